using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Photosphere
{
    /// <summary>
    /// The bar fills at the slower of elapsed time and manual progress; both must reach 1 before
    /// finishing.
    /// </summary>
    public class LoadingScreenBehaviour : MonoBehaviour
    {
        // Scene references
        public Image m_FillingBar;

        // Variables
        private float m_Progress;
        private Action m_Callback;
        
        // Timing
        private float m_Clock;
        private float m_Duration;
        /// <summary>
        /// The clamp makes time progress exactly 1 once the duration is reached.
        /// </summary>
        private float m_TimeProgress { get { return Mathf.Clamp01(m_Clock / m_Duration); } }

        #region UNITY_CALLBACKS
        private void OnEnable()
        {
            PhotosphereNative.Instance.HideStatusBar();
        }

        private void OnDisable()
        {
            PhotosphereNative.Instance.ShowStatusBar();
        }
        #endregion

        #region INITIALIZERS

        // Initializes the loading screen with a minimum duration
        public void Initialize(Action callback = null)
        {
            SetProgress(0);
            SetManualProgress(0f);
            m_Clock = 0;
            // Left at 0, Update would skip entirely and the callback never fire.
            m_Duration = 0.01f; // 0.01f instead of 0 to allow update in a frame
            m_Callback = callback;
            
        }

        public void Initialize(float duration, Action callback, bool hasManualProgress)
        {
            gameObject.SetActive(true);
            SetProgress(0);
            m_Clock = 0;
            m_Duration = duration;
            m_Callback = callback;

            // Without manual progress, time alone drives completion.
            if(!hasManualProgress) { SetManualProgress(1f); }
            else { SetManualProgress(0f); }
        }

        public void Terminate()
        {
            gameObject.SetActive(false);
        }

        #endregion

        #region SETTER
        
        // Set a progress manually to synchronize the animation with other components
        public void SetManualProgress(float f)
        {
            m_Progress = f;
        }

        // Changes the UI state of the loading screen depending on the given progress value
        // The progress value should be between 0 and 1
        private void SetProgress(float f)
        {
            m_FillingBar.fillAmount = f;          
        }

        #endregion

        #region UNITY_CALLBACKS

        public void Update()
        {
            if (m_Duration > 0)
            {
                m_Clock += Time.deltaTime;
                SetProgress(Mathf.Min(m_TimeProgress, m_Progress));
                // Exact equality holds because both values are clamped or set to exactly 1.
                if(m_TimeProgress + m_Progress == 2f) // If every progress is at 100%
                {
                    if(m_Callback != null)
                    {
                        m_Callback();
                    }
                    // Zeroing the duration stops further updates, so the callback runs once.
                    m_Duration = 0;
                    gameObject.SetActive(false);
                }
            }
        }

        #endregion
    }
}
