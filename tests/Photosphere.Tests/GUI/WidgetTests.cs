using System.Collections.Generic;
using DorreMex.Framework.GUITools;
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Photosphere.Tests.GUI.Kit;
using C = UnityEngine.RuntimeAnimatorController;

namespace Photosphere.Tests.GUI
{
    /// <summary>A game's coin spawner: the framework leaves the class open for one.</summary>
    public class CoinSpawner : MiniMoneyzSpawner
    {
        public readonly List<int> m_Arrived = new List<int>();

        public override void MoneyzReachedDestination(MiniMoneyz money)
        {
            m_Arrived.Add(money.MoneyValue);
            base.MoneyzReachedDestination(money);
        }
    }

    [Collection("Engine")]
    public class WidgetTests
    {
        [Fact]
        public void CountingTextCountsOverFramesToTheValue()
        {
            Start();
            var text = UI("Score").AddComponent<Text>();
            var counter = text.gameObject.AddComponent<CountingText>();
            counter.CountUp(200, 1f);
            EngineLoop.RunFrames(15);
            Assert.InRange(int.Parse(text.text), 90, 110);
            EngineLoop.RunFrames(16);
            Assert.Equal(("200", false), (text.text, counter.enabled));
            counter.SetStringModifier(v => v + " pts");
            counter.CountDown(50, 0.1f);
            EngineLoop.RunFrames(5);
            Assert.Equal("0 pts", text.text);
        }

        [Fact]
        public void FloatingTextsPopFromThePoolOneAtATimeUnlessStacked()
        {
            Start();
            var spawnerGo = UI("Spawner", null, false);
            var template = UI("Text", spawnerGo, false);
            var text = template.AddComponent<Text>();
            template.AddComponent<ScreenSpaceFloatingText>().m_Duration = 0.5f;
            var spawner = spawnerGo.AddComponent<ScreenSpaceFloatingTextSpawner>();
            Set(spawner, "m_Template", template);
            Set(spawner, "m_PoolCount", 2);
            spawnerGo.SetActive(true);
            spawner.Pop("+1");
            spawner.Pop("+2");
            EngineLoop.RunFrames(8);
            var shown = spawnerGo.GetComponentsInChildren<Text>();
            Assert.Equal("+1", Assert.Single(shown).text);
            Assert.InRange(text.color.a, 0.4f, 0.6f);
            Assert.Equal(spawnerGo.transform.position.y + 1f, text.transform.position.y);
            EngineLoop.RunFrames(8);
            Assert.Equal("+2", Assert.Single(spawnerGo.GetComponentsInChildren<Text>()).text);
            NoExceptions();
        }

        [Fact]
        public void CoinBurstSpawnsCoinsSummingToTheAmountThatFlyToTheTarget()
        {
            Start();
            var canvas = UI("Canvas");
            canvas.AddComponent<Canvas>();
            var wallet = UI("Wallet", canvas);
            wallet.Rect().anchoredPosition = new Vector2(400, 800);
            var coin = GameObject.CreatePrefab("Coin");
            var mm = coin.AddComponent<MiniMoneyz>();
            mm.m_TrailSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
            mm.m_TrailScaleCurve = AnimationCurve.Linear(0, 1, 1, 1);
            mm.m_InitialDisplacementCurve = AnimationCurve.Linear(0, 1, 1, 0);
            mm.m_Duration = 0.5f;
            mm.m_Velocity = 50;
            var poolGo = UI("Pool", canvas, false);
            var pool = poolGo.AddComponent<ObjectPool>();
            pool.m_PooledObject = coin;
            pool.m_InitialCount = 5;
            poolGo.SetActive(true);
            var spawner = UI("Spawner", canvas, false).AddComponent<CoinSpawner>();
            Set(spawner, "m_DestinationTransform", wallet.transform);
            Set(spawner, "m_MiniMoneyzPool", pool);
            Set(spawner, "m_MinimumValue", 1);
            Set(spawner, "m_MaximumValue", 100);
            Set(spawner, "m_MinimumSpawnCount", 1);
            Set(spawner, "m_MaximumSpawnCount", 10);
            spawner.gameObject.SetActive(true);

            spawner.SpawnBurst(37, new Vector3(100, 100, 0));
            var coins = poolGo.GetComponentsInChildren<MiniMoneyz>();
            Assert.Equal(new[] { 10, 9, 9, 9 }, System.Array.ConvertAll(coins, c => c.MoneyValue));
            EngineLoop.RunFrames(8);
            Assert.InRange(Vector3.Distance(wallet.transform.position, coins[0].transform.position), 500f, 1500f);
            EngineLoop.RunFrames(8);
            Assert.Equal(new[] { 9, 9, 9, 10 }, spawner.m_Arrived);
            Assert.Empty(poolGo.GetComponentsInChildren<MiniMoneyz>());
            Assert.InRange(Vector3.Distance(wallet.transform.position, coins[0].transform.position), 0f, 150f);
            NoExceptions();
        }

        [Fact]
        public void LayoutsStackGridAndSizeChildrenFirst()
        {
            Start();
            var list = UI("List");
            list.AddComponent<CustomVerticalLayout>().m_Spacing = 10;
            list.AddComponent<AutoSize>();
            var title = UI("Title", list);
            title.Rect().sizeDelta = new Vector2(300, 40);
            var grid = UI("Grid", list);
            var g = grid.AddComponent<CustomGridLayout>();
            g.m_CellSize = new Vector2(100, 50);
            g.m_Spacing = new Vector2(10, 10);
            g.m_RowOrColumnCount = 3;
            grid.AddComponent<AutoSize>();
            for (int i = 0; i < 5; i++) UI("Cell" + i, grid).Rect().sizeDelta = new Vector2(100, 50);
            UI("Hidden", list).SetActive(false);
            UI("Foot", list).Rect().sizeDelta = new Vector2(200, 30);
            var unlinked = UI("Unlinked", list).AddComponent<AutoSize>();
            Object.DestroyImmediate(unlinked.GetComponent<BaseCustomLayoutHelper>());
            UI("Child", unlinked.gameObject);

            CustomLayoutSystem.BuildLayout(list.GetComponent<BaseCustomLayoutHelper>());
            Assert.Equal(new Vector2(110, -30), grid.transform.GetChild(2).gameObject.Rect().anchoredPosition);
            Assert.Equal(new Vector2(0, -90), grid.transform.GetChild(4).gameObject.Rect().anchoredPosition);
            Assert.Equal(new Vector2(320, 110), grid.Rect().sizeDelta);
            Assert.Equal(new Vector2(0, -50), grid.Rect().anchoredPosition);
            Assert.Equal(new Vector2(0, -170), list.transform.Find("Foot").gameObject.Rect().anchoredPosition);
            Assert.Equal(new Vector2(100, 100), unlinked.GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(new Vector2(320, 310), list.Rect().sizeDelta);
        }

        [Fact]
        public void GroupedTogglesKeepOneOnAndMultiStateButtonCycles()
        {
            Start();
            var group = UI("Tabs").AddComponent<ToggleGroup>();
            var tabs = new List<ExtendedToggle>();
            var clicks = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                var go = UI("Tab" + i, group.gameObject, false);
                var t = go.AddComponent<ExtendedToggle>();
                t.m_TargetGraphics.Add(UI("Icon", go).AddComponent<Image>());
                t.m_ColorTransition = true;
                t.m_ColorTransitionCurve = AnimationCurve.Linear(0, 0, 1, 1);
                t.m_OffColor = Color.black;
                t.m_OnColor = Color.white;
                t.m_FadeDuration = 0.2f;
                int k = i;
                t.onClickEvent.AddListener(() => clicks.Add(k));
                go.SetActive(true);
                tabs.Add(t);
            }
            tabs[0].isOn = true;
            EngineLoop.RunFrames(8);
            tabs[1].Click();
            tabs[1].Click();
            EngineLoop.RunFrames(8);
            Assert.Equal(new[] { false, true, false }, tabs.ConvertAll(t => t.isOn));
            Assert.Equal(new[] { 0f, 1f, 0f }, tabs.ConvertAll(t => Mathf.Round(t.m_TargetGraphics[0].color.r)));
            Assert.Equal(new[] { 1 }, clicks);
            // Switched off and back on within one fade, a tab still ends with the on look.
            tabs[0].isOn = true;
            tabs[1].isOn = true;
            EngineLoop.RunFrames(16);
            Assert.Equal(new[] { 0f, 1f, 0f }, tabs.ConvertAll(t => Mathf.Round(t.m_TargetGraphics[0].color.r)));
            tabs[1].isOn = false;
            Assert.True(tabs[1].isOn);

            var custom = UI("Custom", null, false).AddComponent<CustomToggle>();
            custom.TargetObject = UI("Panel");
            int opened = 0;
            custom.onClickEvent.AddListener(() => opened++);
            custom.gameObject.SetActive(true);
            custom.Click();
            Assert.True(custom.TargetObject.activeSelf);
            custom.Click();
            Assert.Equal((false, 1), (custom.TargetObject.activeSelf, opened));

            var multi = UI("Multi", null, false).AddComponent<MultiStateButton>();
            var image = UI("Image", multi.gameObject).AddComponent<Image>();
            multi.m_AffectedImage = image;
            multi.m_ButtonColors = new List<Color> { Color.red, Color.green, Color.blue };
            multi.m_ButtonEvents = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
            var log = new List<string>();
            multi.m_ButtonEvents[1].AddListener(() => log.Add("state 1"));
            multi.onClick.AddListener(() => log.Add("click " + multi.m_ButtonState));
            multi.gameObject.SetActive(true);
            for (int i = 0; i < 3; i++) multi.Click();
            Assert.Equal((0, Color.red), (multi.m_ButtonState, image.color));
            Assert.Equal(new[] { "click 0", "state 1", "click 1", "click 2" }, log);
        }

        static C.Transition Go(string from, string to, string trigger = null)
        {
            var when = trigger == null ? new C.Condition[0] : new[] { new C.Condition { parameter = trigger, mode = C.ConditionMode.If } };
            return new C.Transition { from = from, to = to, conditions = when, hasExitTime = trigger == null };
        }

        static AnimatorControllerParameter Param(string name, AnimatorControllerParameterType type, float value = 0f)
        {
            return new AnimatorControllerParameter { name = name, type = type, defaultFloat = value };
        }

        [Fact]
        public void BackKeyFlashSiblingEventsAndSmallHelpers()
        {
            Start();
            var canvas = UI("Canvas").AddComponent<CanvasGroup>();
            var back = UI("Back", canvas.gameObject).AddComponent<Button>();
            int backs = 0;
            back.onClick.AddListener(() => backs++);
            var key = UI("Key", canvas.gameObject, false);
            key.AddComponent<AndroidBackButton>().m_ButtonToClick = back;
            key.SetActive(true);
            Input.PressKey(KeyCode.Escape);
            EngineLoop.RunFrames(2);
            canvas.interactable = false;
            Input.PressKey(KeyCode.Escape);
            EngineLoop.RunFrame();
            Assert.Equal(1, backs);

            // A flash controller as a scene would hold it: a mirror flash moves a deep child
            // through an animation event.
            var controller = new C
            {
                parameters = new[]
                {
                    Param("Flash", AnimatorControllerParameterType.Trigger), Param("MirrorFlash", AnimatorControllerParameterType.Trigger),
                    Param("Speed", AnimatorControllerParameterType.Float, 1f), Param("Reset", AnimatorControllerParameterType.Bool)
                },
                states = new[]
                {
                    new C.State { name = "Idle" },
                    new C.State { name = "Mirror", length = 0.5f, events = new[] { new C.Event { time = 0.25f, function = "SetSiblingIndex", stringParameter = "Deep" } } }
                },
                transitions = new[] { Go("Idle", "Mirror", "MirrorFlash") }
            };
            var layer = UI("Layer");
            var flashGo = UI("Flash", layer, false);
            UI("Above", layer);
            var animator = flashGo.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            var flash = flashGo.AddComponent<FlashEffect>();
            flashGo.AddComponent<AnimatorSiblingIndexSetter>();
            var deep = UI("Deep", UI("Group", flashGo));
            UI("First", deep.transform.parent.gameObject).transform.SetAsFirstSibling();
            flashGo.SetActive(true);
            EngineLoop.RunFrame();

            flash.Flash(2f);
            Assert.Equal((1, 2f, true), (flashGo.transform.GetSiblingIndex(), animator.GetFloat("Speed"), animator.GetBool("Reset")));
            flash.WaitMirrorFlash();
            Assert.False(animator.GetBool("Reset"));
            EngineLoop.RunFrames(20);
            Assert.Equal(0, deep.transform.GetSiblingIndex());
            flash.ResetFlash();
            Assert.True(animator.GetBool("Reset"));

            animator.SetTrigger("Flash");
            animator.SetFloat("Speed", 5f);
            animator.Reset(AnimatorControllerParameterType.Trigger);
            Assert.Equal((false, 5f, true), (animator.GetBool("Flash"), animator.GetFloat("Speed"), animator.GetBool("Reset")));
            animator.Reset();
            Assert.Equal((1f, false), (animator.GetFloat("Speed"), animator.GetBool("Reset")));

            var bar = UI("Scrollbar", null, false).AddComponent<Scrollbar>();
            bar.gameObject.AddComponent<ScrollbarHandleSizeHack>().m_ForcedSize = 0.1f;
            bar.gameObject.SetActive(true);
            bar.size = 0.7f;
            bar.value = 0.5f;
            Assert.Equal(0.1f, bar.size);
            var tint = UI("Tint").AddComponent<Image>();
            tint.gameObject.AddComponent<SpriteColorChanger>().ChangeColor("FF000080");
            Assert.Equal(new Color32(255, 0, 0, 128), (Color32)tint.color);
            var catcher = UI("Catcher").AddComponent<NonDrawingGraphic>();
            var hits = new List<RaycastResult>();
            new GameObject("Events").AddComponent<EventSystem>().RaycastAll(new PointerEventData(null), hits);
            Assert.Contains(hits, h => h.gameObject == catcher.gameObject);
            NoExceptions();
        }

        [Fact]
        public void TallScreensSwapAndMoveElementsAndStoredHomesFollowTheRatio()
        {
            Start();
            try
            {
                foreach (int height in new[] { 1920, 2436 })
                {
                    Start();
                    Screen.width = 1125;
                    Screen.height = height;
                    var canvas = UI("Canvas", null, false);
                    canvas.AddComponent<Canvas>();
                    var plain = UI("Plain", canvas);
                    var notched = UI("Notched", canvas);
                    var activator = canvas.AddComponent<iPhoneXActivator>();
                    activator.m_NoniPhoneXObjects = new List<Transform> { plain.transform };
                    activator.m_iPhoneXObjects = new List<Transform> { notched.transform };
                    var menu = UI("Menu", canvas, false);
                    var storer = menu.AddComponent<UIPositionStorer>();
                    storer.StoredPosition = new Vector3(500, 900, 0);
                    var mover = menu.AddComponent<iPhoneXReplacer>();
                    mover.m_Vector3Parameter = new Vector3(0, -90, 0);
                    var title = UI("Title", canvas, false).AddComponent<Text>();
                    var aligner = title.gameObject.AddComponent<iPhoneXReplacer>();
                    aligner.m_PlacingAction = iPhoneXReplacer.PlacingAction.TextAlignment;
                    aligner.m_TextAlignmentParameter = TextAnchor.LowerCenter;
                    menu.SetActive(true);
                    title.gameObject.SetActive(true);
                    canvas.SetActive(true);
                    EngineLoop.RunFrame();
                    bool tall = height > 2 * 1125;
                    Assert.Equal((!tall, tall), (plain.activeInHierarchy, notched.activeInHierarchy));
                    Assert.Equal(tall ? -90f : 0f, menu.Rect().anchoredPosition.y);
                    Assert.Equal(tall ? 810f : 900f, storer.StoredPosition.y);
                    Assert.Equal(tall ? TextAnchor.LowerCenter : TextAnchor.UpperLeft, title.alignment);
                    Assert.Null(menu.GetComponent<iPhoneXReplacer>());
                }

                // A home kept near the right edge stays near it when the screen turns.
                Start();
                var root = UI("Canvas");
                root.AddComponent<Canvas>();
                var button = UI("Button", root);
                button.Rect().anchorMin = button.Rect().anchorMax = new Vector2(1, 0);
                button.Rect().anchoredPosition = new Vector2(-100, 100);
                var home = button.AddComponent<UIPositionStorer>();
                home.StoredPosition = button.transform.position;
                button.Rect().anchoredPosition = new Vector2(500, 100);
                Screen.width = 1920;
                Screen.height = 1080;
                home.UpdateToRatio();
                Assert.Equal(new Vector3(1820, 100, 0), home.StoredPosition);
            }
            finally
            {
                Screen.width = 1080;
                Screen.height = 1920;
            }
        }
    }
}