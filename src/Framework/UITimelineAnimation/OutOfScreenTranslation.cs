using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace DorreMex.Framework.UITimelineAnimation
{
    /// <summary>
    /// Clip that slides the target between its home position and a point out of the canvas.
    /// </summary>
    public class OutOfScreenTranslation : UTACurveClip<OutOfScreenTranslationBehaviour>
    {
        /// <summary>
        /// Points from the off-screen start toward the screen: (-1, 0) comes in from the right.
        /// </summary>
        public Vector2 m_Direction = new Vector2(-1, 0);
        /// <summary>
        /// Plays the same path backwards, from home to out of the screen.
        /// </summary>
        public bool m_Reverse;

        protected override void PrepareReferences(OutOfScreenTranslationBehaviour clone, IExposedPropertyTable resolver)
        {
            base.PrepareReferences(clone, resolver);
            clone.m_Direction = m_Direction;
            clone.m_Reverse = m_Reverse;
        }
    }

    public class OutOfScreenTranslationBehaviour : UTACurvePlayableBehaviour
    {
        /// <summary>
        /// A target's home is its anchored position the first time it is slid, so it is laid out
        /// in place and every later slide comes back to the same point.
        /// </summary>
        private static Dictionary<RectTransform, Vector2> s_HomePositions = new Dictionary<RectTransform, Vector2>();

        internal Vector2 m_Direction;
        internal bool m_Reverse;

        private Vector2 m_HomePosition;
        private Vector2 m_OutPosition;

        internal override void PrepareAnimation()
        {
        }

        protected override void Start()
        {
            if (!s_HomePositions.TryGetValue(m_AffectedTransform, out m_HomePosition))
            {
                m_HomePosition = m_AffectedTransform.anchoredPosition;
                s_HomePositions[m_AffectedTransform] = m_HomePosition;
            }

            // A canvas and a target size further along the direction leaves the target fully out
            // of the canvas, wherever home is on it.
            Vector2 canvasSize = ((RectTransform)m_AffectedTransform.GetComponentInParent<Canvas>().transform).rect.size;
            Vector2 size = m_AffectedTransform.rect.size;
            m_OutPosition = m_HomePosition - new Vector2(m_Direction.x * (canvasSize.x + size.x), m_Direction.y * (canvasSize.y + size.y));

            if (!m_Reverse)
            {
                m_AffectedTransform.gameObject.SetActive(true);
            }
        }

        internal override void Progress(float progress)
        {
            if (m_Reverse)
            {
                progress = 1 - progress;
            }
            m_AffectedTransform.anchoredPosition = Vector2.LerpUnclamped(m_OutPosition, m_HomePosition, progress);
        }
    }
}
