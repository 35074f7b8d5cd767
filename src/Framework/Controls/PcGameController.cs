/*
 * Maps mouse buttons to input ids on each ManualUpdate. The left button, id 0, reports press,
 * release and, while held, a move every frame. The right button, id 1, reports only press and
 * release. The gyroscope attitude is forwarded when enabled.
 */
using UnityEngine;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.Controls
{
    public class PCGameController : BaseGameController
    {
        public PCGameController() : base()
        {
        }

        public override void ManualUpdate()
        {
            // The else-if chain reports at most one event per button per frame, with press checked
            // first.
            if (Input.GetMouseButtonDown(0))
            {
                ControlManager.Instance.NotifyInputPressed(0, Input.mousePosition, Time.realtimeSinceStartup);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                ControlManager.Instance.NotifyInputReleased(0, Input.mousePosition, Time.realtimeSinceStartup);
            }
            else if (Input.GetMouseButton(0))
            {
                ControlManager.Instance.NotifyInputMoved(0, Input.mousePosition, Time.realtimeSinceStartup);
            }

            // The right button gets no move events, so its swipes are found on release only.
            if (Input.GetMouseButtonDown(1))
            {
                ControlManager.Instance.NotifyInputPressed(1, Input.mousePosition, Time.realtimeSinceStartup);
            }
            else if (Input.GetMouseButtonUp(1))
            {
                ControlManager.Instance.NotifyInputReleased(1, Input.mousePosition, Time.realtimeSinceStartup);
            }
            
            if (m_Gyroscope!=null && m_Gyroscope.enabled)
            {
                ControlManager.Instance.NotifyAttitudeChanged(m_Gyroscope.attitude, Time.realtimeSinceStartup);
            }
            
        }
    }
}
