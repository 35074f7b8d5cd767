using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using System;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Clip that drives a CanvasGroup's alpha along the clip curve; the target needs a CanvasGroup.
    /// </summary>
    public class AlphaFading : UTACurveClip<AlphaFadingBehaviour>
    {
        protected override void PrepareReferences(AlphaFadingBehaviour clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
        }
    }

    public class AlphaFadingBehaviour : UTACurvePlayableBehaviour
    {
        private CanvasGroup m_TargetGroup;

        internal override void PrepareAnimation()
        {
            m_TargetGroup = m_AffectedTransform.GetComponent<CanvasGroup>();
        }

        protected override void Start()
        {
            // Activating the object at clip start keeps a fade-in visible even when the object
            // began hidden.
            m_AffectedTransform.gameObject.SetActive(true);
        }

        internal override void Progress(float progress)
        {
            m_TargetGroup.alpha = progress;
        }

        protected override void End()
        {
            // Deactivation happens only when the fade ends at exactly zero, so partial fades leave
            // the object active.
            if (m_TargetGroup.alpha == 0.0f)
            {
                m_AffectedTransform.gameObject.SetActive(false);
            }
        }
    }

    [Serializable]
    public class StringUnityEventDictionary : SerializableDictionary<String, UnityEngine.Events.UnityEvent>
    {

    }
}
