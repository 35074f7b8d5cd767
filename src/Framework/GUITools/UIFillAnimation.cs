/*
 * Fill animation that drives an Image's fillAmount directly from animation progress. It is
 * registered under AnimationType.Fill and reads the Image on the target transform once, in the
 * constructor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class UIFillAnimation : UIAnimation
    {
        Image.FillMethod m_FillMethod;
        int m_FillOrigin;

        Image m_TargetImage;

        public UIFillAnimation(UIAnimationController controller, UIAnimationDescription animationDescription, int fillMethod, int fillOrigin) : base(controller, animationDescription)
        {
            // The int is cast to Image.FillMethod, so 0 gives Horizontal and 4 gives Radial360.
            m_FillMethod = (Image.FillMethod) fillMethod;
            m_FillOrigin = fillOrigin;

            // The target must carry an Image, because every Core step writes to this reference.
            m_TargetImage = TargetTransform.GetComponent<Image>();
        }

        public static void RegisterTransitionTypes()
        {
            RegisterTransitionType(AnimationType.Fill, new TransitionCallStruct(typeof(UIFillAnimation)));
        }

        override protected void CoreStart(float progress)
        {
            // Method and origin are applied once at start; after that only the amount changes.
            m_TargetImage.fillMethod = m_FillMethod;
            m_TargetImage.fillOrigin = m_FillOrigin;
            CoreUpdate(progress);
        }

        override protected void CoreUpdate(float progress)
        {
            // Progress maps one to one onto fillAmount, so 0.25 shows a quarter of the image.
            m_TargetImage.fillAmount = progress;
        }

        override protected void CoreEnd(float progress)
        {
            CoreUpdate(progress);
        }
    }
}
