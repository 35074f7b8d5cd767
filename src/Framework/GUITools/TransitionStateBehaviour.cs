/*
 * Marks the screen as moving with its flow controller while the animator stays in this state. The
 * mark is cleared on exit, and the controller uses these marks to block input until no screen is
 * moving.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    public class TransitionStateBehaviour : UIFlowStateBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            UIFlowController flowController = GetUIFlowController(animator);
            flowController.GetNotifiedScreenInTransition(GetUIFlowScreen(animator));
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            UIFlowController flowController = GetUIFlowController(animator);
            flowController.GetNotifiedScreenOutOfTransition(GetUIFlowScreen(animator));
        }
    }
}
