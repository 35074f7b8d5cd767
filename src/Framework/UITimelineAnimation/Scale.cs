/*
 * A timeline clip that sets the affected RectTransform's x and y scale to each progress value.
 * Flags copied from the clip can leave either axis alone, and z scale is never changed.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class Scale : UTACurveClip<ScaleBehaviour>
    {
        public bool m_DisableXScale;
        public bool m_DisableYScale;

        protected override void PrepareReferences(ScaleBehaviour clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
            clone.m_DisableXScale = m_DisableXScale;
            clone.m_DisableYScale = m_DisableYScale;
        }
    }

    public class ScaleBehaviour : UTACurvePlayableBehaviour
    {
        internal bool m_DisableXScale;
        internal bool m_DisableYScale;

        internal override void PrepareAnimation()
        {
        }

        internal override void Progress(float progress)
        {
            // A disabled axis keeps its scale.
            Vector3 scale = m_AffectedTransform.localScale;
            // The value is absolute, not a multiple of the earlier scale, so a progress of 0.5
            // sets the axis to 0.5 whatever it was before.
            if (!m_DisableXScale)
            {
                scale.x = progress;
            }
            if (!m_DisableYScale)
            {
                scale.y = progress;
            }
            m_AffectedTransform.localScale = scale;
        }
    }
}
