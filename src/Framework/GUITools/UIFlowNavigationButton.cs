using System.Collections;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// This file defines the UIFlowNavigationButton class, which is part of the UI Flow
/// </summary>
namespace DorreMex.Framework.GUITools
{
    public class UIFlowNavigationButton : Button
    {
        public bool m_HideCurrentScreen = true;
        public UIFlowScreen m_ScreenToHide;
        public UIFlowScreen.Transition m_ScreenToHideTransition = UIFlowScreen.Transition.Hide;
        public bool m_IsBackButton;
        public UIFlowScreen m_ScreenToShow;
        public UIFlowScreen.Transition m_ScreenToShowTransition = UIFlowScreen.Transition.Show;
        public bool m_InsertInHistory = true;
        public bool m_WaitOneFrame;

        protected UIFlowController m_FlowController;

        override protected void Awake()
        {
            base.Awake();
            m_FlowController = GetComponentInParent<UIFlowController>();
            onClick.AddListener(Navigate);
        }

        void Navigate()
        {
            // Runs on the controller, so the navigation continues even if this button's object is
            // deactivated mid-coroutine.
            m_FlowController.StartCoroutine(DoNavigation());
        }

        IEnumerator DoNavigation()
        {
            if (m_WaitOneFrame)
            {
                yield return new WaitForEndOfFrame();
            }

            if (m_IsBackButton)
            {
                // Overwrites the serialized target, which keeps the popped screen afterwards.
                m_ScreenToShow = m_FlowController.PopLastScreenInHistory();
            }

            // The controller comes from the target screen, not from this button's parent.
            UIFlowController flowController = m_ScreenToShow.GetController();

            if (m_HideCurrentScreen)
            {
                m_ScreenToHide = flowController.GetCurrentScreen();
            }

            // Back navigation always inserts, putting the screen taken from the history back on
            // top; a null marker there would make the next back stay on the same screen.
            flowController.ChangeScreen(m_ScreenToHide, m_ScreenToHideTransition, m_ScreenToShow, m_ScreenToShowTransition, (m_IsBackButton || m_InsertInHistory));
        }
    }
}
