/*
 * Base for animator state behaviours that gives them the flow controller above the animated object
 * and the UIFlowScreen on that object.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    public abstract class UIFlowStateBehaviour : StateMachineBehaviour
    {
        protected UIFlowController GetUIFlowController(Animator animator)
        {
            return animator.GetComponentInParent<UIFlowController>();
        }

        protected UIFlowScreen GetUIFlowScreen(Animator animator)
        {
            return animator.GetComponent<UIFlowScreen>();
        }
    }
}
