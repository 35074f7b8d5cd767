/*
 * Builds timelines in code, each on a PlayableDirector with a UTADirector placed under one
 * UTAController, and plays them by name through the controller. The test class registers itself as
 * the controller's status listener and records every status it receives in order. Each test runs
 * frames through EngineLoop and checks the UI poses, the event calls and the recorded statuses. A
 * false status is expected when a timeline starts and a true one once none is playing.
 */
using System.Collections.Generic;
using DorreMex.Framework.UITimelineAnimation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

namespace Photosphere.Tests.Timeline
{
    /// <summary>Timelines built in code as the host does: each on a director (with a UTADirector)
    /// under the UTAController, played by name.</summary>
    [Collection("Engine")]
    public class TimelineTests : UTAController.IStatusChanger
    {
        private readonly List<bool> m_Statuses = new List<bool>();
        private readonly UTAController m_Controller;
        private readonly RectTransform m_Canvas;

        public TimelineTests()
        {
            // The constructor runs before every test, so each test gets a reset engine, a new
            // controller and a new canvas.
            EngineLoop.Reset();
            Debug.printToConsole = false;
            m_Controller = new GameObject("UTA").AddComponent<UTAController>();
            m_Controller.AddStatusChangerListener(this);
            // m_Canvas is still null during this call, so the canvas is not parented to itself.
            m_Canvas = Ui("Canvas");
            m_Canvas.gameObject.AddComponent<Canvas>();
            // One frame lets the controller start before any timeline is added.
            EngineLoop.RunFrame();
        }

        void UTAController.IStatusChanger.OnUTAStatusChanged(bool status) { m_Statuses.Add(status); }

        private RectTransform Ui(string name)
        {
            GameObject go = Object.Instantiate(GameObject.CreatePrefab(name));
            // Every later UI element is placed under the canvas without keeping its world
            // position.
            if (m_Canvas != null) go.transform.SetParent(m_Canvas, false);
            return (RectTransform)go.transform;
        }

        private TimelineAsset Timeline(string name)
        {
            TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            timeline.name = name;
            var go = new GameObject(name);
            // Directors must be children of the controller, which finds them by name; the test
            // below also reaches the UTADirector through GetComponentInChildren.
            go.transform.SetParent(m_Controller.transform);
            go.AddComponent<PlayableDirector>().playableAsset = timeline;
            go.AddComponent<UTADirector>();
            return timeline;
        }

        private static T Clip<T>(TrackAsset track, double start, double duration) where T : PlayableAsset
        {
            TimelineClip clip = track.CreateClip<T>();
            clip.start = start;
            clip.duration = duration;
            return (T)clip.asset;
        }

        private static AlphaFading Fade(TrackAsset track, double duration, RectTransform target, float from, float to)
        {
            AlphaFading fade = Clip<AlphaFading>(track, 0, duration);
            fade.m_AffectedTransform.defaultValue = target;
            // The curve is linear over normalized time 0 to 1, so a 1-to-0.5 fade ends at alpha
            // 0.5 whatever the clip lasts.
            fade.m_AnimationCurve = AnimationCurve.Linear(0, from, 1, to);
            return fade;
        }

        /// <summary>
        /// Gives up after 90 frames, so a timeline that never ends fails the test.
        /// </summary>
        private bool RunUntilStatuses(int count) { return EngineLoop.RunUntil(() => m_Statuses.Count >= count, 90); }

        [Fact]
        public void PlayAnimation_PlaysTheNamedTimelineToItsEndPose()
        {
            RectTransform panel = Ui("Options");
            panel.anchoredPosition = new Vector2(0, -200);
            panel.localScale = new Vector3(0.2f, 0.5f, 1);
            CanvasGroup group = panel.gameObject.AddComponent<CanvasGroup>();
            Image image = panel.gameObject.AddComponent<Image>();
            // The panel starts inactive, and playing the show timeline must activate it.
            panel.gameObject.SetActive(false);
            RectTransform bar = Ui("Bar");

            TimelineAsset show = Timeline("ShowPanoramaOptions");
            Fade(show.CreateTrack<UTAPlayableTrack>(), 0.5, panel, 0, 1);
            Scale scale = Clip<Scale>(show.CreateTrack<UTAPlayableTrack>(), 0, 0.5);
            scale.m_AffectedTransform.defaultValue = panel;
            // Only the X scale is animated: 0.2 becomes 1 while Y keeps its 0.5.
            scale.m_DisableYScale = true;
            Fill fill = Clip<Fill>(show.CreateTrack<UTAPlayableTrack>(), 0.1, 0.3);
            fill.m_AffectedTransform.defaultValue = panel;
            fill.m_FillMethod = Image.FillMethod.Horizontal;
            fill.m_FillOrigin = 1;
            Clip<OutOfScreenTranslation>(show.CreateTrack<UTAPlayableTrack>(), 0, 0.5).m_AffectedTransform.defaultValue = panel;
            FromToTranslation move = Clip<FromToTranslation>(show.CreateTrack<UTAPlayableTrack>(), 0, 0.5);
            move.m_AffectedTransform.defaultValue = bar;
            move.m_To = new Vector2(0, 300);

            m_Controller.PlayAnimation("ShowPanoramaOptions");
            // After eight frames every clip is partway through: alpha between 0.3 and 0.6, the
            // panel still right of its place, and the bar between 90 and 180 on its way to 300.
            EngineLoop.RunFrames(8);
            Assert.True(panel.gameObject.activeSelf);
            Assert.InRange(group.alpha, 0.3f, 0.6f);
            Assert.InRange(panel.anchoredPosition.x, 100f, 1000f);
            Assert.InRange(bar.anchoredPosition.y, 90f, 180f);

            Assert.True(RunUntilStatuses(2));
            Assert.Equal(1f, group.alpha);
            Assert.Equal(new Vector3(1, 0.5f, 1), panel.localScale);
            Assert.Equal(1f, image.fillAmount);
            Assert.Equal(Image.FillMethod.Horizontal, image.fillMethod);
            Assert.Equal(1, image.fillOrigin);
            // The out-of-screen clip brings the panel back to the (0, -200) it started from.
            Assert.Equal(new Vector2(0, -200), panel.anchoredPosition);
            Assert.Equal(new Vector2(0, 300), bar.anchoredPosition);
            Assert.Equal(new[] { false, true }, m_Statuses);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void EventClip_InvokesItsStoredEventWhenPlaybackReachesIt()
        {
            TimelineAsset timeline = Timeline("DisplayDeleteConfirmation");
            // The clip is created one second long at 0.31 s.
            Clip<UTAEvent>(timeline.CreateTrack<UTAEventTrack>(), 0.31, 1).m_EventUUID = "confirm";
            int calls = 0;
            m_Controller.GetComponentInChildren<UTADirector>().AddEvent("confirm").AddListener(() => calls++);

            m_Controller.PlayAnimation("DisplayDeleteConfirmation");
            // Ten frames are not enough to reach 0.31 s, and the eleventh is.
            EngineLoop.RunFrames(10);
            Assert.Equal(0, calls);
            EngineLoop.RunFrames(1);
            Assert.Equal(1, calls);
            Assert.True(RunUntilStatuses(2));
            // The track snapped the clip back to the event's 0.2 s.
            Assert.Equal(0.51, timeline.duration, 3);
        }

        [Fact]
        public void Status_FalseWhenOneStarts_TrueOnlyOnceNonePlays()
        {
            Clip<FromToTranslation>(Timeline("ShowViewerOptions").CreateTrack<UTAPlayableTrack>(), 0, 0.2).m_AffectedTransform.defaultValue = Ui("A");
            Clip<FromToTranslation>(Timeline("HideViewerOptions").CreateTrack<UTAPlayableTrack>(), 0, 0.5).m_AffectedTransform.defaultValue = Ui("B");

            // Starting the first timeline reports false at once.
            m_Controller.PlayAnimation("ShowViewerOptions");
            Assert.Equal(new[] { false }, m_Statuses);
            // Starting a second timeline while one plays adds no second false.
            m_Controller.PlayAnimation("HideViewerOptions");
            EngineLoop.RunFrames(10);
            Assert.Equal(new[] { false }, m_Statuses);
            // True arrives only after the longer 0.5 s timeline has also ended, and a few more
            // frames add nothing.
            Assert.True(RunUntilStatuses(2));
            EngineLoop.RunFrames(5);
            Assert.Equal(new[] { false, true }, m_Statuses);

            // An unknown name adds no status, and once the listener is removed a real play reports
            // nothing either, so the count stays at 2.
            m_Controller.PlayAnimation("NoSuchTimeline");
            m_Controller.RemoveStatusChangerListener(this);
            m_Controller.PlayAnimation("ShowViewerOptions");
            EngineLoop.RunFrames(10);
            Assert.Equal(2, m_Statuses.Count);
        }

        [Fact]
        public void AlphaFading_HidesTheTargetOnlyWhenItEndsAtZero()
        {
            RectTransform gone = Ui("Gone");
            CanvasGroup goneGroup = gone.gameObject.AddComponent<CanvasGroup>();
            RectTransform dimmed = Ui("Dimmed");
            CanvasGroup dimmedGroup = dimmed.gameObject.AddComponent<CanvasGroup>();
            TimelineAsset hide = Timeline("HidePanoramaOptions");
            Fade(hide.CreateTrack<UTAPlayableTrack>(), 0.3, gone, 1, 0);
            Fade(hide.CreateTrack<UTAPlayableTrack>(), 0.3, dimmed, 1, 0.5f);

            m_Controller.PlayAnimation("HidePanoramaOptions");
            Assert.True(RunUntilStatuses(2));
            Assert.Equal(0f, goneGroup.alpha);
            // Reaching alpha 0 deactivates the target, while ending at 0.5 leaves it active.
            Assert.False(gone.gameObject.activeSelf);
            Assert.Equal(0.5f, dimmedGroup.alpha);
            Assert.True(dimmed.gameObject.activeSelf);
        }

        [Fact]
        public void OtherAnimation_ChainsTheNamedTimelineAndLastsAsLongAsIt()
        {
            RectTransform panel = Ui("Options");
            CanvasGroup group = panel.gameObject.AddComponent<CanvasGroup>();
            TimelineAsset hide = Timeline("HidePanoramaOptions");
            // 0.41234 s is the duration the chaining clip will take, rounded.
            Fade(hide.CreateTrack<UTAPlayableTrack>(), 0.41234, panel, 1, 0);
            OutOfScreenTranslation slideOut = Clip<OutOfScreenTranslation>(hide.CreateTrack<UTAPlayableTrack>(), 0, 0.3);
            slideOut.m_AffectedTransform.defaultValue = panel;
            // With m_Reverse set, the panel ends off screen.
            slideOut.m_Reverse = true;

            TimelineAsset chain = Timeline("DisplayDeleteConfirmation");
            UTAPlayableTrack track = chain.CreateTrack<UTAPlayableTrack>();
            Clip<FromToTranslation>(track, 0, 0.2).m_AffectedTransform.defaultValue = Ui("Bar");
            TimelineClip other = track.CreateClip<OtherAnimation>();
            ((OtherAnimation)other.asset).m_OtherAnimation = hide;
            // This duration of 3 is replaced by the chained timeline's length when the graph is
            // built.
            other.duration = 3;
            // A clip with no timeline to chain just plays out its second.
            chain.CreateTrack<UTAPlayableTrack>().CreateClip<OtherAnimation>();

            m_Controller.PlayAnimation("DisplayDeleteConfirmation");
            // After nine frames the chain has reached the other clip, so the chained director is
            // playing and the fade is partway.
            EngineLoop.RunFrames(9);
            Assert.Equal(PlayState.Playing, GameObject.Find("HidePanoramaOptions").GetComponent<PlayableDirector>().state);
            Assert.InRange(group.alpha, 0.01f, 0.99f);

            Assert.True(RunUntilStatuses(2));
            // Rounded to whole milliseconds, and started after the move.
            Assert.Equal(0.412, other.duration, 6);
            Assert.Equal(0.2, other.start, 6);
            Assert.Equal(new[] { false, true }, m_Statuses);
            Assert.False(panel.gameObject.activeSelf);
            // Out past the canvas's right edge by the canvas and its own width.
            Assert.Equal(new Vector2(1080 + 100, 0), panel.anchoredPosition);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void EventClip_FiresOncePerPass_AndACopiedClipGetsAnEventOfItsOwn()
        {
            // Both event clips start without ids.
            UTAEventTrack track = Timeline("ShowPanoramaOptions").CreateTrack<UTAEventTrack>();
            UTAEvent first = Clip<UTAEvent>(track, 0, 0.2);
            UTAEvent copy = Clip<UTAEvent>(track, 0.3, 0.2);
            UTADirector director = m_Controller.GetComponentInChildren<UTADirector>();

            m_Controller.PlayAnimation("ShowPanoramaOptions");
            Assert.True(RunUntilStatuses(2));
            // The first build gave the clip an id and an event.
            UnityEvent stored = director.GetEvent(first.m_EventUUID);
            Assert.NotNull(stored);
            int calls = 0;
            stored.AddListener(() => calls++);
            // The copy now shares the first clip's id, as a duplicated clip would.
            copy.m_EventUUID = first.m_EventUUID;

            m_Controller.PlayAnimation("ShowPanoramaOptions");
            // On the second pass the stored event runs once, and the copy is given a new id with
            // its own event instead of sharing the first one.
            Assert.True(RunUntilStatuses(4));
            Assert.Equal(1, calls);
            Assert.Same(stored, director.GetEvent(first.m_EventUUID));
            Assert.NotEqual(first.m_EventUUID, copy.m_EventUUID);
            Assert.NotNull(director.GetEvent(copy.m_EventUUID));
            // An event asset destroyed before any graph was built has nothing to remove.
            ScriptableObject.CreateInstance<UTAEvent>().OnDestroy();
        }
    }
}
