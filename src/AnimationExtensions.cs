/*
 * Adds an Animator extension that sets parameters back to the default values stored on each
 * parameter, either all of them or only those of one type. UIFlowScreen uses it to clear pending
 * triggers before firing a transition.
 */
using UnityEngine;

public static class AnimationExtensions
{
    public static void Reset(this Animator animator, AnimatorControllerParameterType? type = null)
    {
        int paramCount = animator.parameterCount;

        for (int j = 0; j < paramCount; j++)
        {
            AnimatorControllerParameter param = animator.GetParameter(j);
            // A null type resets every parameter; a given type, such as Trigger, limits the reset
            // to parameters of that type.
            if (type == null || type.Value == param.type)
            {
                switch (param.type)
                {
                case AnimatorControllerParameterType.Float:
                    animator.SetFloat(param.name, param.defaultFloat);
                    break;
                case AnimatorControllerParameterType.Int:
                    animator.SetInteger(param.name, param.defaultInt);
                    break;
                case AnimatorControllerParameterType.Bool:
                    animator.SetBool(param.name, param.defaultBool);
                    break;
                case AnimatorControllerParameterType.Trigger:
                    // A trigger has no value setter, so a default of true fires it again and false
                    // clears any pending firing.
                    if (param.defaultBool)
                    {
                        animator.SetTrigger(param.name);
                    }
                    else
                    {
                        animator.ResetTrigger(param.name);
                    }
                    break;
                default:
                    break;
                }
            }
        }
    }
}
