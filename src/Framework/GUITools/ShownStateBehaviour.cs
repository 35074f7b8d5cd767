/*
 * When the animator enters the shown state, the flow controller is notified first, then the screen
 * passes the event on to its listeners.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    public class ShownStateBehaviour : UIFlowStateBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            UIFlowController flowController = GetUIFlowController(animator);
            UIFlowScreen flowScreen = GetUIFlowScreen(animator);
            flowController.GetNotifiedScreenShown(flowScreen);
            flowScreen.ShowScreen();
        }
    }
}
