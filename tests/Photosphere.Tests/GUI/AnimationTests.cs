using System.Collections.Generic;
using DorreMex.Framework.GUITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Photosphere.Tests.GUI.Kit;
using Type = DorreMex.Framework.GUITools.UIAnimation.AnimationType;

namespace Photosphere.Tests.GUI
{
    [Collection("Engine")]
    public class AnimationTests
    {
        GameObject m_Canvas;
        CanvasGroup m_Group;

        UIAnimationController Controller(params UIAnimationData[] data)
        {
            var cam = new GameObject("Camera").AddComponent<Camera>();
            cam.orthographicSize = 960;
            m_Canvas = UI("Canvas", null, false);
            Canvas canvas = m_Canvas.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = cam;
            var c = m_Canvas.AddComponent<UIAnimationController>();
            c.m_AnimationsData = new List<UIAnimationData>(data);
            m_Group = m_Canvas.GetComponent<CanvasGroup>();
            return c;
        }

        GameObject Target(string name, bool active = true)
        {
            var go = m_Canvas.transform.Find(name);
            return go != null ? go.gameObject : UI(name, m_Canvas, active);
        }

        static UIAnimationDescription Step(Type type, GameObject target, float duration, bool withPrevious = false, float delay = 0f)
        {
            return new UIAnimationDescription
            {
                m_AnimationType = type, m_TargetTransform = target == null ? null : target.Rect(), m_Duration = duration,
                m_StartWithPrevious = withPrevious, m_Delay = delay,
                m_StartAnimationAction = new UnityEvent(), m_EndAnimationAction = new UnityEvent()
            };
        }

        static UIAnimationDescription Ref(string name, bool withPrevious = false)
        {
            var d = Step(Type.Show, null, 0f, withPrevious);
            d.m_IsOtherAnimation = true;
            d.m_OtherAnimationName = name;
            return d;
        }

        static UIAnimationData Data(string name, string linkedEvent, params UIAnimationDescription[] steps)
        {
            return new UIAnimationData
            {
                m_AnimationName = name, m_LinkedEvents = linkedEvent == null ? new List<string>() : new List<string> { linkedEvent },
                m_AnimationDescriptions = new List<UIAnimationDescription>(steps)
            };
        }

        [Fact]
        public void EventsSlideScaleFillAndShowWithChainedEventsQueued()
        {
            Start();
            Controller();
            var shop = Target("Shop");
            shop.Rect().sizeDelta = new Vector2(400, 400);
            var main = Target("Main");
            var bar = Target("Bar").AddComponent<Image>();
            var badge = Target("Badge", false);
            var fill = Step(Type.Fill, bar.gameObject, 0.3f);
            fill.m_AdditionalIntArguments = new List<int> { (int)Image.FillMethod.Horizontal, 1 };
            var ctl = m_Canvas.GetComponent<UIAnimationController>();
            ctl.m_AnimationsData.Add(Data("ShowShop", "ShowShop", Step(Type.FromRight, shop, 0.5f)));
            ctl.m_AnimationsData.Add(Data("HideShop", "HideShop", Step(Type.ToRight, shop, 0.5f)));
            ctl.m_AnimationsData.Add(Data("ShowMain", "ShowMain", Step(Type.ScaleUp, main, 0.2f), fill, Step(Type.Show, badge, 0.1f, true)));
            ctl.m_AnimationsData.Add(Data("Blink", "Blink", Step(Type.Show, badge, 0f)));
            m_Canvas.SetActive(true);
            EngineLoop.RunFrame();

            // The canvas is centred on its camera at 1 world unit a pixel: FromRight starts with the
            // shop's left edge (740 - 200) on the canvas's right edge (0 + 540).
            ctl.FireEvent("ShowShop");
            Assert.Equal(new Vector3(740, 0, 0), shop.transform.position);
            Assert.False(m_Group.interactable);
            EngineLoop.RunFrames(16);
            Assert.Equal(Vector3.zero, shop.transform.position);
            Assert.True(m_Group.interactable);

            var trigger = UI("Hide", m_Canvas, false);
            trigger.AddComponent<UIAnimationTriggerButton>().m_EventToFire = "HideShop;ShowMain";
            trigger.SetActive(true);
            trigger.GetComponent<Button>().Click();
            EngineLoop.RunFrames(8);
            Assert.InRange(shop.transform.position.x, 1f, 739f);
            Assert.Equal(Vector3.one, main.transform.localScale);
            Assert.True(EngineLoop.RunUntil(() => badge.activeSelf, 30));
            Assert.Equal((740f, Vector3.one), (shop.transform.position.x, main.transform.localScale));
            Assert.Equal((Image.FillMethod.Horizontal, 1, 0f), (bar.fillMethod, bar.fillOrigin, bar.fillAmount));
            Assert.False(m_Group.interactable);
            EngineLoop.RunFrames(10);
            Assert.Equal(1f, bar.fillAmount);
            Assert.True(m_Group.interactable);

            // Parts with nothing registered let the queue go on.
            ctl.FireEvent("HideMain;Nothing;ShowShop");
            EngineLoop.RunFrames(16);
            Assert.Equal(Vector3.zero, shop.transform.position);
            // An exclusive button released in the frame the last animation ends gives input back.
            var only = UI("Only", m_Canvas).AddComponent<Button>();
            ctl.SetObjectAsExclusive(only.gameObject);
            ctl.FireEvent("Blink");
            ctl.ReleaseExclusiveObject();
            EngineLoop.RunFrame();
            Assert.True(m_Group.interactable);

            var single = UI("Single", m_Canvas).AddComponent<UISingleAnimationComponent>();
            single.m_Animation = Step(Type.ScaleDown, null, 0.1f);
            single.StartAnimation();
            EngineLoop.RunFrames(4);
            Assert.Equal(Vector3.zero, single.transform.localScale);
            NoExceptions();
        }

        [Fact]
        public void ChainsStartOnEndOrWithPreviousAfterTheirDelaysAndSpliceReferences()
        {
            Start();
            var log = new List<string>();
            Controller();
            UIAnimationDescription Logged(string name, Type type, float duration, bool withPrevious = false, float delay = 0f)
            {
                var d = Step(type, Target(name), duration, withPrevious, delay);
                d.m_StartAnimationAction.AddListener(() => log.Add(Time.frameCount + " start " + name));
                d.m_EndAnimationAction.AddListener(() => log.Add(Time.frameCount + " end " + name));
                return d;
            }
            var ctl = m_Canvas.GetComponent<UIAnimationController>();
            ctl.m_AnimationsData.Add(Data("Pair", null, Logged("P1", Type.ScaleUp, 0.25f), Logged("P2", Type.ScaleUp, 0.25f, true)));
            ctl.m_AnimationsData.Add(Data("Chain", "Go",
                Logged("A", Type.ScaleUp, 0.5f),
                Logged("B", Type.ScaleUp, 0.25f, true, 0.25f),
                Ref("Pair"),
                Logged("C", Type.Hide, 0f, true)));
            m_Canvas.SetActive(true);
            Time.frameStep = 0.125f;
            EngineLoop.RunFrame();
            ctl.FireEvent("Go");
            Assert.True(EngineLoop.RunUntil(() => m_Group.interactable, 20));
            Assert.Equal(new[]
            {
                "1 start A", "4 start B", "6 end B", "6 start P1", "6 start P2", "6 start C", "6 end A",
                "7 end C", "9 end P2", "9 end P1"
            }, log);
            Assert.Equal(9, Time.frameCount);
            Assert.False(Target("C").activeSelf);
            NoExceptions();

            // The next scene's controller registers the animation types again.
            Start();
            Controller(Data("Again", "Go", Step(Type.MoveTo, UI("Late"), 0.1f)), Data("Bad", null, Ref("Missing")));
            m_Canvas.SetActive(true);
            Assert.Equal("Unknown animation reference with name Missing", Assert.Single(EngineLoop.Exceptions).Message);
        }

        [Fact]
        public void LoopsScaleRotateAndTranslateAndRestoreWhenDisabled()
        {
            Start();
            UILoopAnimation Loop(UILoopAnimation.AnimationType type, System.Action<UILoopAnimation> setup)
            {
                var go = UI(type.ToString(), null, false);
                var l = go.AddComponent<UILoopAnimation>();
                l.m_AnimationType = type;
                l.m_CurvePeriod = 1f;
                setup(l);
                go.SetActive(true);
                return l;
            }
            var scale = Loop(UILoopAnimation.AnimationType.Scale, l => l.m_CurveAmplitude = 0.5f);
            var spin = Loop(UILoopAnimation.AnimationType.RotationVelocity, l => l.m_RotationSpeed = 90f);
            var move = Loop(UILoopAnimation.AnimationType.Translate, l =>
            {
                l.m_LoopCurve = UILoopAnimation.LoopCurve.Linear;
                l.m_CurveAmplitude = 30f;
                l.m_PeriodDelay = 0.5f;
            });
            EngineLoop.RunFrames(8);
            Assert.Equal(1.5f, scale.transform.localScale.x, 2);
            Assert.Equal(24f, spin.transform.eulerAngles.z, 2);
            Assert.Equal(8f, move.transform.position.y, 2);
            EngineLoop.RunFrames(25);
            Assert.Equal(0f, move.transform.position.y, 2);
            EngineLoop.RunFrames(17);
            Assert.Equal(4f, move.transform.position.y, 2);
            foreach (var l in new[] { scale, spin, move }) l.enabled = false;
            Assert.Equal((Vector3.one, 0f, 0f), (scale.transform.localScale, spin.transform.eulerAngles.z, move.transform.position.y));
            // A phase steps each loop ahead when it is enabled; disabling still restores the start.
            foreach (var l in new[] { scale, spin, move }) { l.m_CurvePhase = 0.25f; l.enabled = true; l.enabled = false; }
            Assert.Equal((Vector3.one, 0f, 0f), (scale.transform.localScale, spin.transform.eulerAngles.z, move.transform.position.y));
        }
    }
}
