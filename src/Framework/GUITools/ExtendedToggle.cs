/*
 * A Toggle that animates the color and scale of a list of graphics between off and on, and that a
 * click can only switch on. Awake joins the nearest ToggleGroup above and snaps the graphics to
 * the current state. After that, each value change starts a fade, driven by a clock that Update
 * advances every frame. Progress 0 is the off look and 1 is the on look, and each curve maps
 * progress to the value applied.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using System.Collections.Generic;

namespace DorreMex.Framework.GUITools
{
    //_____________________________________________________
    public class ExtendedToggle : Toggle
    {
        //_____________________________________________________
        public List<Graphic>    m_TargetGraphics = new List<Graphic>();
        public UnityEvent       onClickEvent;
        
        /// <summary>
        /// Seconds per fade; 0 makes each change apply at once.
        /// </summary>
        public float            m_FadeDuration;
        
        public bool             m_ColorTransition;
        public AnimationCurve   m_ColorTransitionCurve;
        public Color            m_OffColor;
        public Color            m_OnColor;

        public bool             m_ScaleTransition;
        public AnimationCurve   m_ScaleTransitionCurve;

        /// <summary>
        /// Seconds counted from the fade's start point: upward from 0 for a fade to off, downward
        /// from the duration for a fade to on.
        /// </summary>
        private float           m_Clock;
        private bool            m_FadeToOffInProgress;
        private bool            m_FadeToOnInProgress;

        //_____________________________________________________
        protected override void Awake()
        {
            base.Awake();
            onValueChanged.AddListener(Toggle);
            // May be null when no ToggleGroup is found above.
            group = GetComponentInParent<ToggleGroup>();
            
            if (isOn)
                UpdateAt(1.0f);
            else
                UpdateAt(0.0f);
        }
        //_____________________________________________________
        public override void OnPointerClick(PointerEventData eventData)
        {
            // A click on a toggle that is already on is ignored, so a click can never turn it off.
            if ( !isOn && IsInteractable () )
            {
                base.OnPointerClick(eventData);
                // Raised after the base click has switched the toggle on.
                onClickEvent.Invoke();
            }
        }

        //_____________________________________________________
        private void Toggle(bool enabled)
        {
            // Turning off runs FadeToOff, which moves progress from 1 down to 0. Turning on runs
            // FadeToOn, which moves it from 0 up to 1.
            if (!enabled)
                FadeToOff ();
            else
                FadeToOn ();
        }
        
        //_____________________________________________________
        private void FadeToOff()
        {
            m_Clock = 0f;
            m_FadeToOffInProgress = true;
            // A fade still running the other way is dropped, so this one sets the end state.
            m_FadeToOnInProgress = false;
            
            if (m_FadeDuration == 0f)
            {
                // With no duration, Update runs now, so the end look applies in this same call
                // instead of on the next frame.
                Update();
            }
        }

        //_____________________________________________________
        private void FadeToOn()
        {
            m_Clock = m_FadeDuration;
            m_FadeToOnInProgress = true;
            m_FadeToOffInProgress = false;
            
            if (m_FadeDuration == 0f)
            {
                Update();
            }
        }

        //_____________________________________________________
        void Update()
        {
            if (m_FadeToOnInProgress || m_FadeToOffInProgress)
            {
                // A zero duration would divide by zero, so the end value is picked directly.
                // Example: with duration 0.5, fading on, a clock of 0.2 gives progress 0.6.
                float progress = m_FadeDuration > 0f
                    ? Mathf.Clamp01(1.0f - m_Clock / m_FadeDuration)
                    : (m_FadeToOnInProgress ? 1.0f : 0.0f);
                UpdateAt(progress);
                
                // The flag clears once the clock crosses the far end of its range; after that,
                // Update no longer touches the graphics.
                if (m_FadeToOnInProgress)
                {
                    m_Clock -= Time.deltaTime;
                    
                    if (m_Clock < 0)
                        m_FadeToOnInProgress = false;
                }
                else
                {
                    m_Clock += Time.deltaTime;
                
                    if (m_Clock > m_FadeDuration)
                        m_FadeToOffInProgress = false;
                }
            }
        }

        //_____________________________________________________
        private void UpdateAt ( float progress )
        {
            for (int i = 0; i < m_TargetGraphics.Count; i++)
            {
                if (m_ColorTransition)
                {
                    // The color curve's output is the blend weight: 0 gives m_OffColor and 1 gives
                    // m_OnColor.
                    m_TargetGraphics[i].color = Color.Lerp(m_OffColor, m_OnColor, m_ColorTransitionCurve.Evaluate(progress));
                }

                if (m_ScaleTransition)
                {
                    // The scale curve's output is used as a uniform scale factor on all three
                    // axes.
                    m_TargetGraphics[i].transform.localScale = Vector3.one * m_ScaleTransitionCurve.Evaluate(progress);
                }
            }
        }
    }
}
