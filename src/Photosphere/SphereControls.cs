using UnityEngine;
using DorreMex.Framework.Controls;

namespace DorreMex.Photosphere
{
    /// <summary>
    /// Turns the viewer camera inside the sphere: a drag turns it by the distance moved, and the
    /// device's attitude sets it directly while the gyroscope is enabled.
    /// </summary>
    public class SphereControls : Controllable
    {
        // A drag across the whole screen width turns the camera by this many degrees.
        private const float c_DegreesPerScreenWidth = 180.0f;
        private const float c_MaxPitch = 89.0f;

        private Transform m_Camera;
        private float m_Yaw;
        private float m_Pitch;

        public SphereControls(Transform camera)
        {
            m_Camera = camera;
        }

        public override void NotifyInputMoved(int inputId, Vector2 position, float timeStamp)
        {
            Vector2 previous = m_RecordedInputs.ContainsKey(inputId) ? m_RecordedInputs[inputId].Position : position;
            base.NotifyInputMoved(inputId, position, timeStamp);

            // Dragging the picture right turns the view left, as if the sphere were moved.
            Vector2 delta = (position - previous) * c_DegreesPerScreenWidth / Screen.width;
            m_Yaw -= delta.x;
            m_Pitch = Mathf.Clamp(m_Pitch + delta.y, -c_MaxPitch, c_MaxPitch);
            m_Camera.rotation = Quaternion.Euler(m_Pitch, m_Yaw, 0);
        }

        public override void NotifyAttitudeChanged(Quaternion orientation, float timeStamp)
        {
            // The device's right-handed attitude, turned into the engine's left-handed space with
            // the device held upright.
            m_Camera.rotation = Quaternion.Euler(90, 0, 0) * new Quaternion(orientation.x, orientation.y, -orientation.z, -orientation.w);
        }
    }
}
