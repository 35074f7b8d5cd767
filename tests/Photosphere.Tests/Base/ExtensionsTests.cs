using System;
using System.Collections.Generic;
using System.Globalization;
using DorreMex.Framework.Extensions;
using DorreMex.Framework.Math;
using UnityEngine;
using Xunit;

namespace Photosphere.Tests.Base;

public class StringAndNumberExtensionsTests
{
    [Fact]
    public void Extensions_RoundTripAndConvert()
    {
        var data = new List<IntVector2> { new IntVector2(3, -4) };
        Assert.Equal(data, (List<IntVector2>)data.Binarise().Debinarise());
        Assert.Equal("héllo", "héllo".ToBytes().FromBytes());
        Assert.False("FALSE".ToBool());
        Assert.Equal(150f, 5f.Remap(0f, 10f, 100f, 200f));
        Assert.Equal("01:02:05", 3725.ToCountdownString(true));
        Assert.Equal(86400, new DateTime(1970, 1, 2).ToTimestamp());
        Assert.True((SpatialMath.Rotate(Vector2.right, 90f) - new Vector2(0f, 1f)).magnitude < 1e-5f);
        var filled = new int[3];
        filled.Populate(7);
        Assert.Equal(new[] { 7, 7, 7 }, filled);
    }

    [Fact]
    public void Parsing_IgnoresTheDeviceCultureAndOnlyFalseIsFalse()
    {
        CultureInfo before = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            Assert.Equal(1.5f, "1.5".ToFloat());
            Assert.Equal(0, "".ToInt());
        }
        finally { CultureInfo.CurrentCulture = before; }
        Assert.Throws<FormatException>(() => " ".ToInt());
        Assert.Throws<NullReferenceException>(() => ((string)null).ToInt());
        Assert.True("no".ToBool());
    }

    [Fact]
    public void Remap_ClampsTheInputAndTheIntFormTruncates()
    {
        Assert.Equal(200f, 15f.Remap(0f, 10f, 100f, 200f));
        Assert.Equal(100f, (-5f).Remap(0f, 10f, 100f, 200f));
        Assert.Equal(3, 1.Remap(0, 3, 0, 10));
        Assert.Equal(10, 9.Remap(0, 3, 0, 10));
    }

    [Fact]
    public void MoneyAndCountdownStrings_FollowTheirOptions()
    {
        CultureInfo before = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("$1,234.50", 1234.5f.ToMoneyString("$", 2));
            Assert.Equal("1,234 €", 1234.ToMoneyString("€", 0, NumberExtensions.CurrencySymbolPosition.SpaceAfter));
            Assert.Equal("£ 7", 7.ToMoneyString("£", 0, NumberExtensions.CurrencySymbolPosition.SpaceBefore));
        }
        finally { CultureInfo.CurrentCulture = before; }
        Assert.Equal("62:05", 3725.ToCountdownString(false));
        Assert.InRange(DateTime.Now.AddSeconds(100.5).SecondsAfterNow(), 99, 100);
    }
}

public class EngineExtensionsTests
{
    public EngineExtensionsTests() { EngineLoop.Reset(); }

    [Fact]
    public void TransformAndCamera_PathsClearingAndCulling()
    {
        var canvas = new GameObject("Canvas").transform;
        var panel = new GameObject("Panel").transform;
        panel.SetParent(canvas);
        var button = new GameObject("Button").transform;
        button.SetParent(panel);
        Assert.Equal("/Canvas/Panel/Button", button.GetPath());

        canvas.ClearChildren();
        Assert.Equal(1, canvas.childCount);
        EngineLoop.RunFrame();
        Assert.Equal(0, canvas.childCount);
        Assert.True(button.gameObject == null);

        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        cam.cullingMask = 0;
        cam.AddCulling("UI");
        Assert.Equal(1 << 5, cam.cullingMask);
        Assert.Equal(new Vector2(0.5f, 0.75f), cam.GetNormalizedScreenPosition(new Vector3(0f, 2.5f, 0f)));
    }

    [Fact]
    public void Culling_AddingOrRemovingTwiceKeepsTheOtherLayers()
    {
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        cam.cullingMask = 1;
        cam.AddCulling("UI");
        cam.AddCulling("UI");
        Assert.Equal(1 | 1 << 5, cam.cullingMask);
        cam.RemoveCulling("UI");
        cam.RemoveCulling("UI");
        Assert.Equal(1, cam.cullingMask);

        cam.cullingMask = -1;
        cam.RemoveCulling("UI");
        Assert.Equal(~(1 << 5), cam.cullingMask);
        cam.AddCulling("UI");
        Assert.Equal(-1, cam.cullingMask);
    }
}
