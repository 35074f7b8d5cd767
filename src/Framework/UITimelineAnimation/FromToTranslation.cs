using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Clip that moves the target's anchored position from one point to another along the curve.
    /// </summary>
    public class FromToTranslation : UTACurveClip<FromToTranslationBehaviour>
    {
        public Vector2 m_From;
        public Vector2 m_To;

        protected override void PrepareReferences(FromToTranslationBehaviour clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
            clone.m_From = m_From;
            clone.m_To = m_To;
        }
    }

    public class FromToTranslationBehaviour : UTACurvePlayableBehaviour
    {
        internal Vector2 m_From;
        internal Vector2 m_To;

        internal override void PrepareAnimation()
        {
        }

        protected override void Start()
        {
            m_AffectedTransform.gameObject.SetActive(true);
        }

        internal override void Progress(float progress)
        {
            // Unclamped, so a curve that overshoots moves past the end point and back.
            m_AffectedTransform.anchoredPosition = Vector2.LerpUnclamped(m_From, m_To, progress);
        }
    }
}
