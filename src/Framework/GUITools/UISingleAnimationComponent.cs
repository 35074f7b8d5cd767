/*
 * Points the serialized animation at this object's own RectTransform and passes it to the shared
 * UIAnimationController to play.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class UISingleAnimationComponent : MonoBehaviour
    {
        public UIAnimationDescription m_Animation;

        //ANIMATION COMPONENT
        public void StartAnimation()
        {
            m_Animation.m_TargetTransform = (RectTransform)transform;
            UIAnimationController.Instance.StartAnimation(m_Animation);
        }
    }
}
