/*
 * Base for per-platform input pollers: it takes the device gyroscope when one is supported, starts
 * with it disabled, and leaves polling to the subclasses' ManualUpdate.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.Controls
{
    public abstract class BaseGameController
    {
        protected Gyroscope m_Gyroscope;

        public BaseGameController()
        {
            if (SystemInfo.supportsGyroscope)
            {
                // Stays null where no gyroscope is supported.
                m_Gyroscope = Input.gyro;
            }
            DisableGyroscope();
        }

        public void EnableGyroscope()
        {
            if (SystemInfo.supportsGyroscope)
            {
                m_Gyroscope.enabled = true;
                // Requests attitude updates every 0.01 seconds.
                m_Gyroscope.updateInterval = .01f;
            }
        }

        public void DisableGyroscope()
        {
            if (SystemInfo.supportsGyroscope)
            {
                m_Gyroscope.enabled = false;
            }
        }

        public abstract void ManualUpdate();
    }
}
