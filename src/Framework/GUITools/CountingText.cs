/*
 * Animates a UI Text from one integer to another over a set time. CountUp and CountDown store the
 * start value, the target and a clock equal to the duration, then enable the component. Update
 * runs the clock down, shows the interpolated number and disables itself once the clock passes
 * zero. An optional TextModifier turns each number into the displayed string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class CountingText : MonoBehaviour
    {
        //_____________________________________________________
        public delegate string TextModifier(int value);
        
        //_____________________________________________________
        private Text                m_Text;
        private bool                m_IsTMPText;
        
        private int                 m_BaseValue = 0;
        private int                 m_TargetValue = 0;
        private float               m_Duration = 0f;
        private float               m_Clock = 0f;
        /// <summary>
        /// When this is null, SetText shows the plain number.
        /// </summary>
        private TextModifier        m_StringModifier;

        //_____________________________________________________
        void Awake()
        {
            m_Text = GetComponent<Text>();
        }

        //_____________________________________________________
        private void SetText ( int value )
        {
            m_Text.text = m_StringModifier != null ? m_StringModifier(value) : value.ToString();
        }

        //_____________________________________________________
        public void SetStringModifier(TextModifier stringModifier)
        {
            m_StringModifier = stringModifier;
        }

        //_____________________________________________________
        public void CountUp(int value, float duration)
        {
            m_BaseValue = 0;
            m_TargetValue = value;
            
            m_Duration = duration;
            m_Clock = duration;
            
            enabled = true;
        }

        //_____________________________________________________
        public void CountDown(int value, float duration)
        {
            m_BaseValue = value;
            m_TargetValue = 0;
            
            m_Duration = duration;
            m_Clock = duration;

            enabled = true;
        }

        //_____________________________________________________
        void Update()
        {
            m_Clock -= Time.deltaTime;

            // Example: CountUp(100, 2) leaves the clock at 1.5 after 0.5 s, so progress is 0.25
            // and 25 is shown.
            float progress = Mathf.Clamp01(1.0f - m_Clock / m_Duration);
                
            // The cast drops the fraction, so 24.9 shows as 24.
            SetText(((int)Mathf.Lerp(m_BaseValue, m_TargetValue, progress)));

            // On the frame that takes the clock below zero, progress clamps to 1, so the exact
            // target is shown before the component stops.
            if (m_Clock < 0)
                enabled = false;
        }
    }
}
