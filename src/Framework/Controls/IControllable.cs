using UnityEngine;

namespace DorreMex.Framework.Controls
{
    /// <summary>
    /// Receives the input notifications that ControlManager fans out from the enabled controllers.
    /// </summary>
    public interface IControllable
    {
        void ResetInputs();
        void NotifyInputPressed(int inputId, Vector2 position, float timeStamp);
        void NotifyInputHeld(int inputId, Vector2 position, float timeStamp);
        void NotifyInputMoved(int inputId, Vector2 position, float timeStamp);
        void NotifyInputReleased(int inputId, Vector2 position, float timeStamp);
        void NotifyAttitudeChanged(Quaternion orientation, float timeStamp);
    }
}
