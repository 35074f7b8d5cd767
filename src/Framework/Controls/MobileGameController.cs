/*
 * Polls Input.touches on each ManualUpdate and turns each touch phase into a ControlManager
 * notification keyed by fingerId and stamped with real time since startup. It then forwards the
 * gyroscope attitude when the gyroscope is enabled.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.Controls
{
    public class MobileGameController : BaseGameController
    {
        public MobileGameController() : base()
        {
        }

        public override void ManualUpdate()
        {
            foreach (Touch touch in Input.touches)
            {
                // Ended and Canceled both count as a release, so the record is removed either way.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    ControlManager.Instance.NotifyInputReleased(touch.fingerId, touch.position, Time.realtimeSinceStartup);
                }
                if (touch.phase == TouchPhase.Began)
                {
                    ControlManager.Instance.NotifyInputPressed(touch.fingerId, touch.position, Time.realtimeSinceStartup);
                }
                if (touch.phase == TouchPhase.Stationary)
                {
                    // A stationary finger is still reported each frame, refreshing its position
                    // and time.
                    ControlManager.Instance.NotifyInputHeld(touch.fingerId, touch.position, Time.realtimeSinceStartup);
                }
                if (touch.phase == TouchPhase.Moved)
                {
                    ControlManager.Instance.NotifyInputMoved(touch.fingerId, touch.position, Time.realtimeSinceStartup);
                }
            }

            // The null check covers devices without a gyroscope.
            if (m_Gyroscope != null && m_Gyroscope.enabled)
            {
                ControlManager.Instance.NotifyAttitudeChanged(m_Gyroscope.attitude, Time.realtimeSinceStartup);
            }
        }
    }
}
