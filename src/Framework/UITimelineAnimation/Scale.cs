using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class Scale : UTACurveClip<ScaleBehaviour>
    {
        /// <summary>
        /// Copied into every behaviour this clip creates, like the other clip settings.
        /// </summary>
        public bool m_DisableXScale;
        public bool m_DisableYScale;

        protected override void PrepareReferences(ScaleBehaviour clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
            clone.m_DisableXScale = m_DisableXScale;
            clone.m_DisableYScale = m_DisableYScale;
        }
    }
}
