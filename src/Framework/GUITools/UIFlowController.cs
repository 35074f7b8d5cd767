/*
 * Keeps track of the UI screens under one canvas group: it looks them up by name, tracks the
 * current screen and keeps a history stack for back navigation. ChangeScreen applies animator
 * transitions to both screens, brings the new one to the front and records it. State behaviours
 * report when screens start and stop moving, and input through the CanvasGroup stays off while any
 * screen is still in transit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorreMex.Framework.GUITools
{
    [RequireComponent(typeof(CanvasGroup))]

    public class UIFlowController : MonoBehaviour
    {
        /// <summary>
        /// Keyed by the screen's GameObject name, which UIFlowScreen registers in Awake.
        /// </summary>
        Dictionary<string, UIFlowScreen> m_ManagedScreens = new Dictionary<string, UIFlowScreen>();
        /// <summary>
        /// Holds the screens shown, with the newest on top; a null entry marks a change made
        /// without recording it in history.
        /// </summary>
        Stack<UIFlowScreen> m_History = new Stack<UIFlowScreen>();

        CanvasGroup m_CanvasGroup;
        /// <summary>
        /// The set ignores repeats, so a screen counts once however many times it is reported.
        /// </summary>
        HashSet<UIFlowScreen> m_ScreensInTransit;

        UIFlowScreen m_CurrentScreen;

        public void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
            m_ScreensInTransit = new HashSet<UIFlowScreen>();
        }

        void AddScreenInTransit(UIFlowScreen screen)
        {
            m_ScreensInTransit.Add(screen);
            // Input is blocked as soon as any screen starts moving.
            m_CanvasGroup.interactable = false;
        }

        void RemoveScreenInTransit(UIFlowScreen screen)
        {
            m_ScreensInTransit.Remove(screen);
            // Input comes back only after the last moving screen has finished.
            if (m_ScreensInTransit.Count == 0)
            {
                m_CanvasGroup.interactable = true;
            }
        }

        /// <summary>
        /// No action is taken for shown or hidden notifications.
        /// </summary>
        public void GetNotifiedScreenShown(UIFlowScreen screen)
        {
        }

        public void GetNotifiedScreenHidden(UIFlowScreen screen)
        {
        }

        public void GetNotifiedScreenInTransition(UIFlowScreen screen)
        {
            AddScreenInTransit(screen);
        }

        public void GetNotifiedScreenOutOfTransition(UIFlowScreen screen)
        {
            RemoveScreenInTransit(screen);
        }

        public void AddScreenToHistory(UIFlowScreen screen)
        {
            m_History.Push(screen);
        }

        public UIFlowScreen PopLastScreenInHistory()
        {
            // Drops the screen being left and skips null markers left by changes made outside
            // history. Returns the new top and removes it too, since the change back to it puts it
            // in again; throws if the history empties.
            m_History.Pop();

            while (m_History.Count > 0 && m_History.Peek() == null)
            {
                m_History.Pop();
            }

            // With history A, null, C (C on top), C is dropped, the null is skipped and A is
            // popped and returned, which leaves the stack empty until the change back to A pushes
            // it again.
            return m_History.Pop();
        }

        public void SetCurrentScreen(UIFlowScreen screen)
        {
            m_CurrentScreen = screen;
        }

        public UIFlowScreen GetCurrentScreen()
        {
            return m_CurrentScreen;
        }

        public void ChangeScreen (UIFlowScreen screenToHide, UIFlowScreen.Transition screenToHideTransition, UIFlowScreen screenToShow, UIFlowScreen.Transition screenToShowTransition, bool insertInHistory)
        {
            // Only a warning is logged; the transitions below run anyway.
            if (!screenToShow.gameObject.activeInHierarchy || !screenToHide.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("The screen to show or hide is disabled, behaviour will be undetermined");
            }

            // Both transitions are applied before history is updated, so the animators switch
            // state within the same call.
            screenToHide.ApplyTransition(screenToHideTransition);
            screenToShow.ApplyTransition(screenToShowTransition);

            // The last sibling draws on top, so the new screen covers the old one.
            screenToShow.transform.SetAsLastSibling();

            if (insertInHistory)
            {
                AddScreenToHistory(screenToShow);
            }
            else
            {
                // A null entry is pushed instead of the screen, so back navigation skips this
                // change.
                AddScreenToHistory(null);
            }

            SetCurrentScreen(screenToShow);
        }

        public void ChangeScreen(UIFlowScreen screenToShow, bool insertInHistory)
        {
            // Hides whichever screen is current, so a current screen must already be set, for
            // example by a screen that is initially visible.
            ChangeScreen(m_CurrentScreen, UIFlowScreen.Transition.Hide, screenToShow, UIFlowScreen.Transition.Show, insertInHistory);
        }

        public void RegisterScreen (string screenName, UIFlowScreen screen)
        {
            // Dictionary.Add throws on a duplicate name, so two screens with the same name under
            // one controller fail.
            m_ManagedScreens.Add(screenName, screen);
        }

        public UIFlowScreen GetScreen (string screenName)
        {
            // An unknown name throws KeyNotFoundException instead of returning null.
            return m_ManagedScreens[screenName];
        }
    }
}
