/*
 * Checks how ControlManager turns raw input into Controllable notifications. Start sets the
 * platform, adds an EventSystem and a Driver that calls ManualUpdate every frame, initializes the
 * manager and starts a Recorder. Touch holds one touch for a number of frames and then clears it.
 * The tests compare the recorder's log with the taps, double taps, swipes and attitude changes
 * expected, including inputs that must produce nothing.
 */
using System.Collections.Generic;
using DorreMex.Framework.Controls;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Photosphere.Tests.Services.ServiceScene;

namespace Photosphere.Tests.Services
{
    [Collection("Engine")]
    public class ControlsTests
    {
        /// <summary>
        /// Logs each notification by kind; only the tap handler also calls the base method.
        /// </summary>
        private class Recorder : Controllable
        {
            public readonly List<string> heard = new List<string>();
            public override void NotifyTapInput(Vector2 position, float timeStamp) { heard.Add("tap"); base.NotifyTapInput(position, timeStamp); }
            public override void NotifyDoubleTapInput(Vector2 position, float timeStamp) { heard.Add("double"); }
            public override void NotifySwipeInput(Vector2 direction, float timeStamp) { heard.Add("swipe " + direction.x); }
            public override void NotifyAttitudeChanged(Quaternion orientation, float timeStamp) { heard.Add("attitude"); }
        }

        /// <summary>Reads the controllers each frame, as the app's own Update does.</summary>
        private class Driver : MonoBehaviour
        {
            private void Update() { ControlManager.Instance.ManualUpdate(); }
        }

        private static Recorder Start(RuntimePlatform platform)
        {
            Fresh();
            // The platform is set before Initialize, and the tests rely on it to get touch input
            // (Android) or mouse input (Windows).
            Application.platform = platform;
            var go = new GameObject("EventSystem");
            go.AddComponent<EventSystem>();
            go.AddComponent<Driver>();
            ControlManager.Instance.Initialize();
            var recorder = new Recorder();
            recorder.StartControls();
            EngineLoop.RunFrame();
            return recorder;
        }

        private static void Touch(int finger, float x, TouchPhase phase, int frames = 1)
        {
            // y stays at 500, so only x changes, and x is what a swipe reports.
            Input.SetTouches(new Touch { fingerId = finger, position = new Vector2(x, 500), phase = phase });
            EngineLoop.RunFrames(frames);
            // Clearing the touches afterwards means each phase is seen only during its own frames.
            Input.SetTouches();
        }

        [Fact]
        public void TouchesAndGyroscopeBecomeTapsDoubleTapsSwipesAndAttitude()
        {
            Recorder recorder = Start(RuntimePlatform.Android);
            Touch(0, 100, TouchPhase.Began);
            // A 2 px move is still a tap.
            Touch(0, 102, TouchPhase.Ended);
            Touch(0, 104, TouchPhase.Began);
            // A second quick tap close to the first is reported as a tap and then a double tap.
            Touch(0, 104, TouchPhase.Ended);
            Touch(1, 100, TouchPhase.Began);
            Touch(1, 400, TouchPhase.Moved);
            // The swipe reports its end minus its start, 500 - 100 = 400.
            Touch(1, 500, TouchPhase.Ended);
            // The gyroscope is on for one frame, which gives one attitude notification; once it is
            // disabled, no more follow.
            ControlManager.Instance.EnableGyroscope();
            EngineLoop.RunFrame();
            ControlManager.Instance.DisableGyroscope();
            EngineLoop.RunFrame();
            Assert.Equal(new[] { "tap", "tap", "double", "swipe 400", "attitude" }, recorder.heard);
        }

        [Fact]
        public void MouseDrivesThePcControllerUnlessLocked()
        {
            Recorder recorder = Start(RuntimePlatform.WindowsPlayer);
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame();
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrame();
            // With Lock set, the next click gives no tap.
            ControlManager.Instance.Lock = true;
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame();
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrame();
            Assert.Equal(new[] { "tap" }, recorder.heard);
        }

        [Fact]
        public void SlowFarOrUiInputsAreNoTapsOrSwipes()
        {
            Recorder recorder = Start(RuntimePlatform.Android);
            Touch(0, 100, TouchPhase.Began);
            // A 20 px move is too far for a tap.
            Touch(0, 120, TouchPhase.Ended);
            Touch(0, 100, TouchPhase.Began);
            // A touch held for 10 frames is too slow for a tap.
            Touch(0, 100, TouchPhase.Stationary, 10);
            Touch(0, 100, TouchPhase.Ended);
            Touch(0, 100, TouchPhase.Began);
            // Moving 400 px over 10 frames is too slow for a swipe.
            Touch(0, 500, TouchPhase.Moved, 10);
            Touch(0, 500, TouchPhase.Ended);
            Assert.Empty(recorder.heard);

            Touch(0, 100, TouchPhase.Began);
            Touch(0, 100, TouchPhase.Ended);
            // Twenty idle frames keep the second tap from counting as a double tap.
            EngineLoop.RunFrames(20);
            Touch(0, 100, TouchPhase.Began);
            Touch(0, 100, TouchPhase.Ended);
            Assert.Equal(new[] { "tap", "tap" }, recorder.heard);

            GameObject button = Object.Instantiate(GameObject.CreatePrefab("Button"));
            // A 4000 by 4000 UI image covers the touch point, so the touch goes to the UI and the
            // count stays 2.
            button.AddComponent<UnityEngine.UI.Image>().rectTransform.sizeDelta = new Vector2(4000, 4000);
            Touch(0, 100, TouchPhase.Began);
            Touch(0, 100, TouchPhase.Ended);
            Assert.Equal(2, recorder.heard.Count);
        }
    }
}
