/*
 * Show and hide animation that switches the target object on or off at start. It is registered
 * under AnimationType.Show with true and AnimationType.Hide with false, and it first moves the
 * target back to the position kept by a UIPositionStorer when one is present.
 */
using UnityEngine;

namespace DorreMex.Framework.GUITools
{
    public class UIHideShowAnimation : UIAnimation
    {
        bool m_Show;

        public UIHideShowAnimation(UIAnimationController controller, UIAnimationDescription transitionDescription, bool show) : base(controller, transitionDescription)
        {
            m_Show = show;
        }

        public static void RegisterTransitionTypes()
        {
            RegisterTransitionType(AnimationType.Show, new TransitionCallStruct(typeof(UIHideShowAnimation), true));
            RegisterTransitionType(AnimationType.Hide, new TransitionCallStruct(typeof(UIHideShowAnimation), false));
        }

        override protected void CoreStart(float progress)
        {
            UIPositionStorer pos = TargetTransform.GetComponent<UIPositionStorer>();
            if (pos != null)
            {
                // Restores the stored position before activation changes, so a screen moved by
                // another animation comes back in place.
                TargetTransform.position = pos.StoredPosition;
            }

            TargetTransform.gameObject.SetActive(m_Show);
        }

        /// <summary>
        /// Progress is ignored; the whole effect happens in CoreStart.
        /// </summary>
        override protected void CoreUpdate(float progress)
        {
            
        }

        override protected void CoreEnd(float progress)
        {
        }
    }
}
