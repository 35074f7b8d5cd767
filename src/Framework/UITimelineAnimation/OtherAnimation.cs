/*
 * A timeline clip that, when it starts, asks UTAController to play another timeline by that
 * timeline's name. It changes nothing while it progresses, and its length follows the nested
 * timeline.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class OtherAnimation : UTABaseClip<OtherAnimationBehaviour>
    {
        public TimelineAsset m_OtherAnimation;

        protected override void PrepareReferences(OtherAnimationBehaviour clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
            clone.m_OtherAnimation = m_OtherAnimation;
        }

        /// <summary>
        /// With no nested timeline the clip lasts one second. Otherwise the nested length is
        /// rounded to the millisecond, so 2.34567 becomes 2345.67, rounds to 2346, and ends as
        /// 2.346.
        /// </summary>
        public override double duration
        {
            get
            {
                if (m_OtherAnimation == null)
                {
                    return 1.0f;
                }
                else
                {
                    return Mathf.Round((float)(m_OtherAnimation.duration * 1000)) / 1000f;
                }
            }
        }
    }

    public class OtherAnimationBehaviour : UTABasePlayableBehaviour
    {
        internal TimelineAsset m_OtherAnimation;

        /// <summary>
        /// There are no components to look up, because all the work happens through the controller.
        /// </summary>
        internal override void PrepareAnimation()
        {
        }

        protected override void Start()
        {
            // Only the asset's name is passed, so the controller finds the animation by name. A
            // clip with no timeline has nothing to start.
            if (m_OtherAnimation != null)
            {
                UTAController.Instance.PlayAnimation(m_OtherAnimation.name);
            }
        }

        internal override void Progress(float progress)
        {
        }
    }
}
