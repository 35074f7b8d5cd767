/*
 * Button that steps through a serialized list of control methods on each click, showing the chosen
 * method's name and SVG icon and invoking its UnityEvent. A click goes through OnPointerClick to
 * Cycle, which advances the index with wrap-around and calls SetCurrentMethod with events enabled.
 * ResetVisuals jumps back to index 0 without firing any event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SVGImporter;

namespace DorreMex.Photosphere
{
    /// <summary>
    /// A button used to cycle between modular behaviour on a specific control input. ie: joystick behaviour for movement OR moving a sphere
    /// </summary>
    public class ControlWidget : Button
    {
        [Serializable]
        public struct ControlMethod
        {
            public string Name;
            public SVGAsset Image;
            public UnityEvent EnableEvent;
        }

        [SerializeField]
        List<ControlMethod> m_ControlMethods;

        [SerializeField]
        string m_ControlPrefix;

        [SerializeField]
        SVGImage m_ControlImage;

        [SerializeField]
        Text m_ControlText;

        int m_CurrentMethod;

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        public void ResetVisuals()
        {
            SetCurrentMethod(0);
        }


        /// <summary>
        /// Updates the label and the icon for the given index. The method's event fires only when
        /// triggerEvent is true.
        /// </summary>
        void SetCurrentMethod(int method, bool triggerEvent = false)
        {
            m_CurrentMethod = method;
            ControlMethod currentControlMethod = m_ControlMethods[method];

            m_ControlText.text = m_ControlPrefix + ": " + currentControlMethod.Name;
            m_ControlImage.vectorGraphics = currentControlMethod.Image;
            m_ControlImage.SetNativeSize();

            if (triggerEvent)
            {
                currentControlMethod.EnableEvent.Invoke();
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            Cycle();
        }

        public void Cycle()
        {
            // Wraps to 0 after the last entry: with three methods, index 2 becomes (2+1)%3 = 0.
            m_CurrentMethod = (m_CurrentMethod + 1) % m_ControlMethods.Count;
            SetCurrentMethod(m_CurrentMethod, true);
        }	
    }
}
