/*
 * Navigation button that shows whether its target screen is visible. It listens to m_ScreenToShow
 * and switches on when that screen is shown and off when it is hidden. While on, the button cannot
 * be clicked, and its graphic takes the on or off tint or sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    public class UIFlowToggleNavigationButton : UIFlowNavigationButton, IScreenStateListener
    {
        bool _m_IsOn = false;

        public enum ToggleType
        {
            NoChange,
            TintChange,
            SpriteChange
        }

        public ToggleType m_ToggleType;

        public Sprite m_SpriteOn;
        public Sprite m_SpriteOff;
        public Color m_TintOn = Color.white;
        public Color m_TintOff = Color.white;

        public bool m_IsOn
        {
            get
            {
                return _m_IsOn;
            }

            set
            {
                _m_IsOn = value;
                // An on button is disabled, so the button for the screen already showing cannot be
                // clicked again.
                interactable = !value;

                if (targetGraphic != null)
                {
                    // NoChange matches no case, so only interactable changes.
                    switch (m_ToggleType)
                    {
                        case ToggleType.TintChange:
                            {
                                targetGraphic.color = _m_IsOn ? m_TintOn : m_TintOff;
                                break;
                            }
                        case ToggleType.SpriteChange:
                            {
                                ((Image)targetGraphic).sprite = _m_IsOn ? m_SpriteOn : m_SpriteOff;
                                break;
                            }
                    }
                }
            }
        }

        override protected void Awake()
        {
            base.Awake();
            // The button subscribes only when a screen is assigned at Awake.
            if (m_ScreenToShow != null)
            {
                m_ScreenToShow.AddListener(this);
            }
        }

        private void OnDestroy()
        {
            // A screen that outlives this button stops notifying it.
            if (m_ScreenToShow != null)
            {
                m_ScreenToShow.RemoveListener(this);
            }
        }

        public void OnScreenShown(UIFlowScreen screen)
        {
            m_IsOn = true;
        }

        public void OnScreenHidden(UIFlowScreen screen)
        {
            m_IsOn = false;
        }
    }
}
