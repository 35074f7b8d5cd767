/*
 * Drives one UI screen through a shared animator controller loaded from Resources. The screen
 * registers with the flow controller above it and, if it starts visible, becomes the first history
 * entry and the current screen. Transitions fire an animator trigger named after the Transition
 * value. State behaviours call ShowScreen and HideScreen, which pass the event to registered
 * listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorreMex.Framework.EditorTools;

namespace DorreMex.Framework.GUITools
{
    [RequireComponent(typeof(Animator))]
    public class UIFlowScreen : MonoBehaviour
    {
        public bool m_InitiallyVisible;

        public enum Transition
        {
            None,
            Show,
            ShowFromLeft,
            ShowFromRight,
            ShowFromTop,
            ShowFromBottom,
            ShowScaleUp,
            Hide,
            HideToLeft,
            HideToRight,
            HideToTop,
            HideToBottom,
            HideScaleDown,
        }

        const string c_RootObjectString = "Root";
        const string c_InitiallyVisibleString = "InitiallyVisible";
        const string c_InitializationTriggerString = "Initialization";

        Animator m_Animator;
        UIFlowController m_FlowController;

        Transform m_Root;
        bool m_HasBeenInitialized;

        List<IScreenStateListener> m_StateListeners = new List<IScreenStateListener>();

        public void Awake()
        {
            m_Animator = GetComponent<Animator>();
            // Every screen uses the controller asset named ScreenAnimationController, so the
            // trigger and bool names used below must exist in it.
            m_Animator.runtimeAnimatorController = (RuntimeAnimatorController) Resources.Load("ScreenAnimationController");
            
            // The search starts at the parent, so a controller on the screen object itself is not
            // picked up.
            m_FlowController = transform.parent.GetComponentInParent<UIFlowController>();
            m_FlowController.RegisterScreen(name, this);

            // Expects a child named Root, whose active state stands for whether the screen is
            // visible.
            m_Root = transform.Find(c_RootObjectString);
            m_Root.gameObject.SetActive(true);

            // A screen that starts visible sits at the bottom of the history and becomes the
            // screen that the two-argument ChangeScreen hides.
            if (m_InitiallyVisible)
            {
                m_FlowController.AddScreenToHistory(this);
                m_FlowController.SetCurrentScreen(this);
                transform.SetAsLastSibling();
            }
        }

        public void OnEnable()
        {
            // Each enable restarts the animator from the Initialization trigger with the stored
            // visibility.
            m_Animator.SetBool(c_InitiallyVisibleString, m_InitiallyVisible);
            m_Animator.SetTrigger(c_InitializationTriggerString);
            StartCoroutine(Initialize());
        }

        public void OnDisable()
        {
            if (m_HasBeenInitialized)
            {
                // Stores whether Root is active so the next enable starts in the same state;
                // before the first end of frame this is skipped, leaving the configured value in
                // place.
                m_InitiallyVisible = m_Root.gameObject.activeSelf;
            }
        }

        public void ApplyTransition(Transition transition)
        {
            if (transition != Transition.None)
            {
                // Clears leftover triggers first, so an earlier unconsumed transition cannot fire
                // after this one.
                m_Animator.Reset(AnimatorControllerParameterType.Trigger);
                // Hide becomes the trigger "Hide", so the controller needs one trigger per enum
                // name.
                m_Animator.SetTrigger(transition.ToString());
                // Updating with zero time lets the animator take the trigger at once without
                // moving time forward.
                m_Animator.Update(0);
            }
        }

        public UIFlowController GetController()
        {
            return m_FlowController;
        }

        [EnumAction(typeof(Transition))]
        public void ApplyTransition(int transition)
        {
            ApplyTransition((Transition) transition);
        }

        IEnumerator Initialize()
        {
            // Initialization counts as done only after the first end of frame following enable.
            yield return new WaitForEndOfFrame();
            m_HasBeenInitialized = true;
        }

        public void AddListener(IScreenStateListener l)
        {
            m_StateListeners.Add(l);
        }

        public void RemoveListener(IScreenStateListener l)
        {
            m_StateListeners.Remove(l);
        }

        public void ShowScreen()
        {
            for (int i = 0; i < m_StateListeners.Count; i++)
            {
                m_StateListeners[i].OnScreenShown(this);
            }
        }

        public void HideScreen()
        {
            for (int i = 0; i < m_StateListeners.Count; i++)
            {
                m_StateListeners[i].OnScreenHidden(this);
            }
        }
    }
}
