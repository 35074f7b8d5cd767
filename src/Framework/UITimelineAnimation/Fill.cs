/*
 * A timeline clip that drives an Image's fill. The clip copies its fill method and origin onto its
 * behaviour, which finds the Image on the affected transform, applies method and origin when it
 * starts, and writes each progress value into fillAmount.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace DorreMex.Framework.UITimelineAnimation
{
    public class Fill : UTACurveClip<FillBehaviour>
    {
        public Image.FillMethod m_FillMethod;
        /// <summary>
        /// Hidden in the inspector but still saved and copied. What the integer means depends on
        /// the fill method.
        /// </summary>
        [HideInInspector]
        public int m_FillOrigin;

        protected override void PrepareReferences(FillBehaviour clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
            clone.m_FillMethod = m_FillMethod;
            clone.m_FillOrigin = m_FillOrigin;
        }
    }

    public class FillBehaviour : UTACurvePlayableBehaviour
    {
        internal Image.FillMethod m_FillMethod;
        internal int m_FillOrigin;

        private Image m_TargetImage;

        internal override void PrepareAnimation()
        {
            m_TargetImage = m_AffectedTransform.GetComponent<Image>();
        }

        protected override void Start()
        {
            m_TargetImage.fillMethod = m_FillMethod;
            m_TargetImage.fillOrigin = m_FillOrigin;
        }

        internal override void Progress(float progress)
        {
            m_TargetImage.fillAmount = progress;
        }
    }
}
