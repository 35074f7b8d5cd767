using System;
using System.Reflection;
using DorreMex.Framework.Math;
using DorreMex.Framework.Physics;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.Rendering;
using UnityEngine;
using Xunit;

namespace Photosphere.Tests.Base;

public class ScreenshotTests
{
    public ScreenshotTests() { EngineLoop.Reset(); }

    [Fact]
    public void TakeScreenshot_GivesTheAskedResolutionAtTheEndOfTheFrame()
    {
        Camera free = new GameObject("Main").AddComponent<Camera>();
        Camera owned = new GameObject("Minimap").AddComponent<Camera>();
        var minimap = new RenderTexture(8, 8, 0);
        owned.targetTexture = minimap;
        MonoBehaviour runner = Scene.Place<ScreenshotPublisherBehaviour>("Publisher");

        Texture2D byCameras = null, byScreen = null;
        runner.StartCoroutine(ScreenshotHelper.TakeScreenshot(new IntVector2(64, 32), ScreenshotHelper.ScreenshotMethod.CamerasToRenderTexture, t => byCameras = t));
        runner.StartCoroutine(ScreenshotHelper.TakeScreenshot(new IntVector2(16, 8), ScreenshotHelper.ScreenshotMethod.ReadScreenToTexture, t => byScreen = t));
        Assert.Null(byCameras);
        EngineLoop.RunFrame();

        Assert.Equal(new[] { 64, 32, 16, 8 }, new[] { byCameras.width, byCameras.height, byScreen.width, byScreen.height });
        Assert.Equal(1, free.renderCount);
        Assert.Equal(1, owned.renderCount);
        Assert.Null(free.targetTexture);
        Assert.Same(minimap, owned.targetTexture);
        Assert.Null(RenderTexture.active);
    }

    [Fact]
    public void ScreenshotRegion_CoversItsRectOnScreenAndKeepsItsTexture()
    {
        ScreenshotRegion Region(RenderMode mode, Vector3 cameraAt = default)
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
            canvas.renderMode = mode;
            canvas.worldCamera = new GameObject("Camera").AddComponent<Camera>();
            canvas.worldCamera.orthographicSize = 15f;
            canvas.worldCamera.transform.position = cameraAt;
            var area = new GameObject("Region", typeof(RectTransform));
            area.transform.SetParent(canvas.transform, false);
            ((RectTransform)area.transform).sizeDelta = new Vector2(200f, 100f);
            return area.AddComponent<ScreenshotRegion>();
        }
        // A camera canvas (orthographic size 15: a 64th of a world unit a pixel) maps back to the same pixels.
        Texture2D onCamera = Region(RenderMode.ScreenSpaceCamera).TakeScreenshot();
        Assert.Equal(new[] { 200, 100 }, new[] { onCamera.width, onCamera.height });
        // So does one whose camera is away from the origin: the region stays centred on the screen.
        ScreenshotRegion moved = Region(RenderMode.ScreenSpaceCamera, new Vector3(64f, -32f, -10f));
        moved.TakeScreenshot();
        Assert.Equal(new Rect(440, 910, 200, 100), typeof(ScreenshotRegion).GetField("m_ScreenshotRect", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(moved));

        ScreenshotRegion region = Region(RenderMode.ScreenSpaceOverlay);
        Texture2D shot = region.TakeScreenshot();
        Assert.Equal(new[] { 200, 100 }, new[] { shot.width, shot.height });
        Assert.Same(shot, region.TakeScreenshot());

        Texture2D later = null;
        region.StartCoroutine(region.TakeScreenshotWithCallback(t => later = t));
        Assert.Null(later);
        EngineLoop.RunFrame();
        Assert.Same(shot, later);
    }
}

public class SpriteAndPhysicsTests
{
    public SpriteAndPhysicsTests() { EngineLoop.Reset(); }

    private static Sprite NamedSprite(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        s.name = name;
        return s;
    }

    private static SpriteRenderer Child(Component parent, Sprite sprite)
    {
        var go = new GameObject("Part");
        go.transform.SetParent(parent.transform);
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = sprite;
        return r;
    }

    [Fact]
    public void RenderingHelpers_SwapSpritesByNameAndSetTheTrailSorting()
    {
        Sprite red = NamedSprite("walk_0_red");
        var sprites = SerializableDictionary<string, Sprite>.New<DorreMex.Framework.Rendering.StringSpriteDictionary>();
        sprites.Add("walk_0", red);
        AnimationSpriteSheetOverride hero = Scene.Place<AnimationSpriteSheetOverride>("Hero", o => o.m_SpriteDictionary = sprites);
        SpriteRenderer body = Child(hero, NamedSprite("walk_0"));
        Sprite idle = NamedSprite("idle");
        SpriteRenderer hat = Child(hero, idle);
        EngineLoop.RunFrame();
        Assert.Same(red, body.sprite);
        Assert.Same(idle, hat.sprite);

        TrailRendererSortingLayer trail = Scene.Place<TrailRendererSortingLayer>("Trail", t => { t.m_SortingLayer = "FX"; t.m_SortingOrder = 3; });
        TrailRenderer renderer = trail.GetComponent<TrailRenderer>();
        Assert.Equal("FX", renderer.sortingLayerName);
        Assert.Equal(3, renderer.sortingOrder);
    }

    [Fact]
    public void SpriteOverride_LogsAMissingDictionaryAndSkipsAnEmptyRenderer()
    {
        AnimationSpriteSheetOverride bare = Scene.Place<AnimationSpriteSheetOverride>("Bare");
        EngineLoop.RunFrame();
        Assert.Equal("Object Bare has no sprite dictionary attached. Please build it in the editor", Debug.messages[Debug.messages.Count - 1].Value);

        Sprite red = NamedSprite("walk_0_red");
        var sprites = SerializableDictionary<string, Sprite>.New<DorreMex.Framework.Rendering.StringSpriteDictionary>();
        sprites.Add("walk_0", red);
        AnimationSpriteSheetOverride hero = Scene.Place<AnimationSpriteSheetOverride>("Hero", o => o.m_SpriteDictionary = sprites);
        Child(hero, null);
        SpriteRenderer body = Child(hero, NamedSprite("walk_0"));
        EngineLoop.RunFrame();
        Assert.Empty(EngineLoop.Exceptions);
        Assert.Same(red, body.sprite);
    }

    [Fact]
    public void WindZone_PushesABodyInItsTriggerAlongItsAngle()
    {
        WindZone2D wind = Scene.Place<WindZone2D>("Wind", w => { Scene.SetField(w, "m_Angle", 90f); Scene.SetField(w, "m_Strength", 2f); });
        var body = new GameObject("Leaf");
        Collider2D collider = body.AddComponent<BoxCollider2D>();
        Rigidbody2D rb = body.AddComponent<Rigidbody2D>();

        wind.SendMessage("OnTriggerStay2D", collider);
        wind.SendMessage("OnTriggerStay2D", collider);
        var stem = new GameObject("Stem");
        stem.transform.SetParent(body.transform);
        wind.SendMessage("OnTriggerStay2D", stem.AddComponent<BoxCollider2D>());
        Assert.True((rb.totalForce - new Vector2(0f, 6f)).magnitude < 1e-5f, rb.totalForce.ToString());
    }

    [Fact]
    public void WindZone_LeavesAColliderWithoutABody()
    {
        WindZone2D wind = Scene.Place<WindZone2D>("Wind", w => Scene.SetField(w, "m_Strength", 1f));
        Collider2D wall = new GameObject("Wall").AddComponent<BoxCollider2D>();
        wind.SendMessage("OnTriggerStay2D", wall);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
