/*
 * Base for input consumers that register with ControlManager through StartControls and
 * StopControls. Each input id is tracked in a dictionary from press to release, keeping both its
 * start point and its latest point. Move and release events are measured against the start to
 * detect swipes in centimetres and taps in pixels. Each tap is then compared with the previous tap
 * to detect a double tap. Subclasses override the empty gesture hooks and may also override the
 * Notify methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorreMex.Framework.Controls
{
    public abstract class Controllable : IControllable
    {
        /// <summary>
        /// Record of one press: start position and time, plus the latest ones.
        /// </summary>
        protected class TouchInput
        {
            public int Id;
            public Vector2 InitialPosition;
            public float InitialTimestamp;
            public Vector2 Position;
            public float Timestamp;
            /// <summary>
            /// Set once a swipe has been reported, so the same press never reports a second swipe.
            /// </summary>
            public bool InputUsedSwipe;
            /// <summary>
            /// Only NotifyInputPressed can set this; records created on hold or move start with
            /// false.
            /// </summary>
            public bool PressOnUI;

            public TouchInput(int id, Vector2 position, float timestamp, bool pressOnUI = false)
            {
                Id = id;
                InitialPosition = position;
                InitialTimestamp = timestamp;
                Position = position;
                Timestamp = timestamp;
                InputUsedSwipe = false;
                PressOnUI = pressOnUI;
            }

            public Vector2 CmPosition
            { get { return ControlManager.GetCmPosition(Position); } }

            public void Move(Vector2 position, float timestamp)
            {
                Position = position;
                Timestamp = timestamp;
            }

            public void UseSwipe()
            {
                InputUsedSwipe = true;
            }
        }

        protected Dictionary<int, TouchInput> m_RecordedInputs; // Indexed by inputId
        // For double tap detection
        private TouchInput m_LastTapInput;
        /// <summary>
        /// Tap limits are in pixels and seconds; the double-tap limits are measured from the
        /// previous tap's start.
        /// </summary>
        private const float c_TapMaxPixelDistance = 10.0f;
        private const float c_TapMaxDelay = .2f;
        private const float c_DoubleTapMaxPixelDistance = 30.0f;
        private const float c_DoubleTapMaxDelay = .5f;
        private bool m_SwipeOnMove;
        /// <summary>
        /// Squared centimetres: 0.6 is about 0.77 cm. Swipes on move are off by default, so swipes
        /// are found on release only.
        /// </summary>
        private float m_SwipeMinCmDistanceSqr = .6f;
        private float m_SwipeTimeThreshold = .25f;

        public Controllable()
        {
            m_RecordedInputs = new Dictionary<int, TouchInput>();
        }

        public void StartControls()
        {
            ControlManager.Instance.AddControllable(this);
        }

        public void StopControls()
        {
            ControlManager.Instance.RemoveControllable(this);
        }

        /// <summary>
        /// The distance is compared with a squared length in centimetres, so it must be given
        /// squared.
        /// </summary>
        public void SetSwipeThresholds(float distance, float time, bool swipeOnMove)
        {
            m_SwipeMinCmDistanceSqr = distance;
            m_SwipeTimeThreshold = time;
            m_SwipeOnMove = swipeOnMove;
        }

        public virtual void ResetInputs()
        {
            m_RecordedInputs.Clear();
        }

        public virtual void NotifyInputPressed(int inputId, Vector2 position, float timeStamp)
        {
            if (m_RecordedInputs.ContainsKey(inputId))
            {
                Debug.LogWarning("An input with id " + inputId + " was already recorded");
            }
            // Overwrites any record left under the same id, noting whether the press landed on UI.
            m_RecordedInputs[inputId] = new TouchInput(inputId, position, timeStamp, ControlManager.IsPointerOverUIObject(position));
        }

        public virtual void NotifyInputHeld(int inputId, Vector2 position, float timeStamp)
        {
            if (!m_RecordedInputs.ContainsKey(inputId))
            {
                Debug.LogWarning("Holding an unknown input with id " + inputId + ". Creating new one");
                // A hold or move for an unknown id starts a new record at the current point.
                m_RecordedInputs[inputId] = new TouchInput(inputId, position, timeStamp);
            }
            else
            {
                m_RecordedInputs[inputId].Move(position, timeStamp);
            }
        }

        public virtual void NotifyInputMoved(int inputId, Vector2 position, float timeStamp)
        {
            if (!m_RecordedInputs.ContainsKey(inputId))
            {
                Debug.LogWarning("Moving an unknown input with id " + inputId + ". Creating new one");
                m_RecordedInputs[inputId] = new TouchInput(inputId, position, timeStamp);
            }
            else
            {
                TouchInput input = m_RecordedInputs[inputId];
                if (m_SwipeOnMove && !input.InputUsedSwipe)
                {
                    // Example at 320 dpi: moving 100 pixels within 0.25 s is about 0.79 cm,
                    // squared 0.63. That reaches 0.6, so a swipe is reported.
                    float timeInterval = timeStamp - input.InitialTimestamp;
                    if (timeInterval <= m_SwipeTimeThreshold)
                    {
                        Vector2 diff = position - input.InitialPosition;
                        if (ControlManager.GetCmPosition(diff).sqrMagnitude >= m_SwipeMinCmDistanceSqr)
                        {
                            // We have a swipe !
                            NotifySwipeInput(diff, timeStamp);
                            m_RecordedInputs[inputId].UseSwipe();
                        }
                    }
                }
                // The record moves after the test, so distance is always measured from the start
                // point.
                m_RecordedInputs[inputId].Move(position, timeStamp);
            }
        }

        public virtual void NotifyInputReleased(int inputId, Vector2 position, float timeStamp)
        {
            if (!m_RecordedInputs.ContainsKey(inputId))
            {
                Debug.LogWarning("Releasing an unknown input with id " + inputId);
            }
            else
            {
                TouchInput input = m_RecordedInputs[inputId];
                bool releasedOnUI = ControlManager.IsPointerOverUIObject(position);
                // Gestures are skipped only when both the press and the release are over UI.
                if (!input.PressOnUI || !releasedOnUI)
                {
                    // A swipe not yet reported on move can still be reported here, with the same
                    // limits.
                    if (!input.InputUsedSwipe)
                    {
                        float timeInterval = timeStamp - input.InitialTimestamp;
                        if (timeInterval <= m_SwipeTimeThreshold)
                        {
                            Vector2 diff = position - input.InitialPosition;
                            if (ControlManager.GetCmPosition(diff).sqrMagnitude >= m_SwipeMinCmDistanceSqr)
                            {
                                // We have a swipe !
                                NotifySwipeInput(diff, timeStamp);
                            }
                        }
                    }
                    // Example: a press at (100, 100) released at (105, 105) after 0.15 s gives
                    // squared distance 50, under 100, so it is a tap. A release at (106, 108)
                    // gives exactly 100, which is not a tap.
                    if ((Vector2.SqrMagnitude(position - input.InitialPosition) < c_TapMaxPixelDistance * c_TapMaxPixelDistance)
                        && timeStamp - input.InitialTimestamp < c_TapMaxDelay)
                    {
                        // We have a tap
                        NotifyTapInput(position, timeStamp);
                        // Stored after NotifyTapInput runs, so the double-tap test compares
                        // against the previous tap.
                        m_LastTapInput = input;
                    }
                }
                // The record is removed whether or not a gesture was found.
                m_RecordedInputs.Remove(inputId);
            }
        }

        public virtual void NotifyTapInput(Vector2 position, float timeStamp)
        {
            // Heres the double tap detection
            if (m_LastTapInput != null)
            {
                // Example: the previous tap started at (100, 100) at 1.0 s, and the current
                // release is at (120, 110) at 1.4 s. The squared distance 500 is under 900 and 0.4
                // s is under 0.5 s, so this is a double tap.
                if ((Vector2.SqrMagnitude(position - m_LastTapInput.InitialPosition) < c_DoubleTapMaxPixelDistance * c_DoubleTapMaxPixelDistance)
                        && timeStamp - m_LastTapInput.InitialTimestamp < c_DoubleTapMaxDelay)
                {
                    NotifyDoubleTapInput(position, timeStamp);
                }
            }
        }

        public virtual void NotifyDoubleTapInput(Vector2 position, float timeStamp)
        {

        }

        /// <summary>
        /// The direction is the raw pixel offset from the press point, not normalized.
        /// </summary>
        public virtual void NotifySwipeInput(Vector2 direction, float timeStamp)
        {

        }

        public virtual void NotifyAttitudeChanged(Quaternion orientation, float timeStamp)
        {

        }
    }
}
