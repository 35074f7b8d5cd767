/*
 * Shows a short text that fades, scales and moves vertically over m_Duration seconds, then hides
 * itself. Pop sets the text, anchors the vertical motion to the parent's world height and shows
 * the first frame. Update advances a clock and samples three curves at clock divided by duration.
 * On reaching the duration, it deactivates the object and calls the end callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class ScreenSpaceFloatingText : MonoBehaviour
    {
        //_____________________________________________________
        public float                m_Duration;

        /// <summary>
        /// All three curves take progress from 0 to 1. The defaults fade alpha from 1 to 0, keep
        /// the scale at 1, and keep a constant offset of 1 above the start height.
        /// </summary>
        public AnimationCurve       m_AlphaCurve    = AnimationCurve.Linear(0f, 1f, 1f, 0f);
        public AnimationCurve       m_ScaleCurve    = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        public AnimationCurve       m_YCurve        = AnimationCurve.Linear(0f, 1f, 1f, 1f);

        private Text                m_UIText;
        private bool                m_IsTMP;
        
        private float               m_Clock;
        private float               m_InitialY;
        private Action<ScreenSpaceFloatingText> m_EndCallback;

        //_____________________________________________________
        void Awake()
        {
            m_UIText = GetComponent<Text>();
        }

        //_____________________________________________________
        public void Pop(Transform parent, string text, Action<ScreenSpaceFloatingText> endCallback = null)
        {
            m_EndCallback = endCallback;
            m_Clock = 0f;
            gameObject.SetActive(true);

            m_UIText.text = text;

            // Only the height is taken from the parent; x and z stay where the object already is.
            m_InitialY = parent.position.y;
            UpdateAtProgress(0f);
        }

        //_____________________________________________________
        private MaskableGraphic GetGraphic()
        {
            return m_UIText;
        }

        //_____________________________________________________
        private void Update()
        {
            // Sampled before the clock moves, so the first frame after Pop shows progress 0.
            // Example: a duration of 1 with 0.25 s frames gives 0, 0.25, 0.5 and 0.75, then the
            // object hides.
            float progress = m_Clock / m_Duration;
            UpdateAtProgress(progress);
            
            m_Clock += Time.deltaTime;

            if (m_Clock >= m_Duration)
            {
                // Deactivated before the callback, so a callback that pops this same text again
                // leaves it active.
                gameObject.SetActive(false);

                if (m_EndCallback != null)
                {
                    m_EndCallback(this);
                }
            }
        }

        //_____________________________________________________
        private void UpdateAtProgress(float progress)
        {
            MaskableGraphic graphic = GetGraphic();

            var tmpColor = graphic.color;
            tmpColor.a = m_AlphaCurve.Evaluate(progress);
            graphic.color = tmpColor;
            
            transform.localScale = Vector3.one * m_ScaleCurve.Evaluate(progress);
            var pos = transform.position;
            // The curve value is an offset in world units added to the starting height.
            pos.y = m_InitialY + m_YCurve.Evaluate(progress);
            transform.position = pos;
        }
    }
}
