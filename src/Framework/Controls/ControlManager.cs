/*
 * Routes input from one platform controller to every registered IControllable. Initialize picks
 * the controller, MobileGameController or PCGameController, from Application.isMobilePlatform.
 * ManualUpdate polls it, and the controller reports through the Notify methods on
 * ControlManager.Instance, which pass each event to the controllables in registration order.
 * Setting Lock stops both polling and every notification. Static helpers convert pixel positions
 * to screen fractions or centimetres and test whether a point is over UI.
 */
using DorreMex.Framework.Controls;
using DorreMex.Framework.DebugTools;
using DorreMex.Framework.PatternsAndStructures;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DorreMex.Framework.Controls
{
    public class ControlManager : Singleton<ControlManager>
    {
        /// <summary>
        /// Centimetres per inch, used to turn dpi-based inches into centimetres.
        /// </summary>
        private static float INCH = 2.54f;
        private List<IControllable> m_Controllables;
        private List<BaseGameController> m_EnabledControls;
        private bool m_Initialized = false;
        private bool m_Lock = false;

        public bool Lock
        {
            get { return m_Lock; }
            // The reset runs under the old lock value, and ResetInputs returns early while locked.
            // Inputs are therefore cleared when locking from an unlocked state, but not when
            // unlocking.
            set
            {
                ResetInputs();
                m_Lock = value;
            }
        }

        public ControlManager()
        {
            // Initializes on construction so the lists exist before the first AddControllable.
            Initialize();
        }

        public void AddControllable(IControllable controllable)
        {
            if (!m_Controllables.Contains(controllable))
            {
                m_Controllables.Add(controllable);
                // A newly added controllable starts with no recorded inputs.
                controllable.ResetInputs();
            }
            else
            {
                Debug.LogWarning("Adding an already added controller !");
            }
        }

        public void RemoveControllable(IControllable controllable)
        {
            if (m_Controllables.Contains(controllable))
            {
                m_Controllables.Remove(controllable);
            }
            else
            {
                Debug.LogWarning("Removing an unknown controller !");
            }
        }

        public void Initialize()
        {
            // Calling Initialize again replaces both lists, dropping every registered controllable
            // and building a fresh controller.
            m_Controllables = new List<IControllable>();
            m_EnabledControls = new List<BaseGameController>();
            m_Initialized = true;
            // Clears the lock field directly, so the Lock setter's reset does not run here.
            m_Lock = false;

            // Add required controls
            m_EnabledControls.Add(Application.isMobilePlatform ? (BaseGameController)new MobileGameController() : new PCGameController());
        }

        public void ManualUpdate()
        {
            if (m_Initialized && !m_Lock)
            {
                // Each controller's ManualUpdate reports its events through the Notify methods on
                // ControlManager.Instance.
                for (int i = 0; i < m_EnabledControls.Count; i++)
                {
                    m_EnabledControls[i].ManualUpdate();
                }
            }
        }

        public void EnableGyroscope()
        {
            // Each controller changes the gyroscope only where the device supports one.
            foreach (BaseGameController controls in m_EnabledControls)
            {
                controls.EnableGyroscope();
            }
        }

        public void DisableGyroscope()
        {
            foreach (BaseGameController controls in m_EnabledControls)
            {
                controls.DisableGyroscope();
            }
        }

        public static bool IsPointerOverUIObject(Vector2 position)
        {
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = position;
            List<RaycastResult> results = new List<RaycastResult>();
            // Any hit from the event system's raycasters counts as over UI; a current EventSystem
            // must exist.
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            return results.Count > 0;
        }

        //  Notifications
        public void ResetInputs()
        {
            // While locked, resets are ignored as well as inputs.
            if (m_Lock)
            {
                return;
            }
            for (int i = 0; i < m_Controllables.Count; i++)
            {
                m_Controllables[i].ResetInputs();
            }
        }

        public void NotifyInputPressed(int inputId, Vector2 position, float timeStamp)
        {
            if (m_Lock)
            {
                return;
            }
            // Every controllable receives every event; none can consume an event for the others.
            for (int i = 0; i < m_Controllables.Count; i++)
            {
                m_Controllables[i].NotifyInputPressed(inputId, position, timeStamp);
            }
        }

        public void NotifyInputHeld(int inputId, Vector2 position, float timeStamp)
        {
            if (m_Lock)
            {
                return;
            }
            for (int i = 0; i < m_Controllables.Count; i++)
            {
                m_Controllables[i].NotifyInputHeld(inputId, position, timeStamp);
            }
        }

        public void NotifyInputMoved(int inputId, Vector2 position, float timeStamp)
        {
            if (m_Lock)
            {
                return;
            }
            for (int i = 0; i < m_Controllables.Count; i++)
            {
                m_Controllables[i].NotifyInputMoved(inputId, position, timeStamp);
            }
        }

        public void NotifyInputReleased(int inputId, Vector2 position, float timeStamp)
        {
            if (m_Lock)
            {
                return;
            }
            for (int i = 0; i < m_Controllables.Count; i++)
            {
                m_Controllables[i].NotifyInputReleased(inputId, position, timeStamp);
            }
        }

        public void NotifyAttitudeChanged(Quaternion orientation, float timeStamp)
        {
            if (m_Lock)
            {
                return;
            }
            // Index loop because a handler may add or remove a controllable during the call.
            for (int i = 0; i < m_Controllables.Count; i++)
            {
                m_Controllables[i].NotifyAttitudeChanged(orientation, timeStamp);
            }
        }

        //  Computation utilities
        public static Vector2 GetScreenPosition(Vector2 pixelPosition)
        {
            // Example: (540, 960) on a 1080 by 1920 screen gives (0.5, 0.5).
            return new Vector2(pixelPosition.x / Screen.width, pixelPosition.y / Screen.height);
        }

        public static Vector2 GetCmPosition(Vector2 pixelPosition)
        {
            // Example: 160 pixels at 320 dpi is 0.5 inch, or 1.27 cm.
            return new Vector2(pixelPosition.x, pixelPosition.y) / Screen.dpi * INCH;
        }
    }
}
