/*
 * Shows native Android popups and routes each button press back to a C# action. Every Show method
 * calls the native dialog and then fills the three callback slots in button order, setting unused
 * slots to null. The native side reports the pressed button's index to AP_PopupCallback, which
 * runs the matching slot. The loader dialog uses no callbacks and is shown and hidden by separate
 * calls.
 */
using System;
using UnityEngine;

namespace DorreMex.Framework.NativeTools
{
    public class AP_Popups : APFeature, IPN_Popups
    {
        public override string m_FeatureName => "Popups";
        
        private Action m_PopupResultCallback0;
        private Action m_PopupResultCallback1;
        private Action m_PopupResultCallback2;
        
        /// <summary>
        /// Slots 1 and 2 are set to null so that a callback left over from an earlier multi-button
        /// popup cannot fire for this one.
        /// </summary>
        public void ShowPopup(string title, string message, string button0Text, Action callback0 = null)
        {
            m_Object.Call("DisplayOneButtonPopup", title, message, button0Text);
            m_PopupResultCallback0 = callback0;
            m_PopupResultCallback1 = null;
            m_PopupResultCallback2 = null;
        }

        public void ShowPopup(string title, string message, string button0Text, Action callback0,
                              string button1Text, Action callback1)
        {
            m_Object.Call("DisplayTwoButtonPopup", title, message, button0Text, button1Text);
            m_PopupResultCallback0 = callback0;
            m_PopupResultCallback1 = callback1;
            m_PopupResultCallback2 = null;
        }

        public void ShowPopup(string title, string message, string button0Text, Action callback0, string button1Text,
                              Action callback1, string button2Text, Action callback2)
        {
            m_Object.Call("DisplayThreeButtonPopup", title, message, button0Text, button1Text, button2Text);
            m_PopupResultCallback0 = callback0;
            m_PopupResultCallback1 = callback1;
            m_PopupResultCallback2 = callback2;
        }

        public void ShowLoaderPopup(string title, string message)
        {
            m_Object.Call("DisplayLoaderDialog", title, message);
        }

        public void HideLoaderPopup()
        {
            m_Object.Call("HideLoaderDialog");
        }

        /// <summary>
        /// The rate popup's buttons map to slot 0 for rated, slot 1 for never and slot 2 for later.
        /// </summary>
        public void ShowRatePopup(string appBundleID, string title, string message, string ratedText,
                                  Action ratedCallback, string neverText, Action neverCallback, string laterText,
                                  Action laterCallback)
        {
            m_Object.Call("DisplayRatePopup", appBundleID, title, message, ratedText, neverText, laterText);
            m_PopupResultCallback0 = ratedCallback;
            m_PopupResultCallback1 = neverCallback;
            m_PopupResultCallback2 = laterCallback;
        }
        
        /// <summary>
        /// The result is parsed as a button index; for example, "1" runs slot 1. int.Parse throws
        /// on non-numeric text. Indexes outside 0 to 2, and empty slots, do nothing.
        /// </summary>
        private void AP_PopupCallback(string res)
        {
            int result = int.Parse(res);
            switch (result)
            {
                case 0:
                    if (m_PopupResultCallback0 != null)
                    {
                        m_PopupResultCallback0();
                    }                   
                    break;

                case 1:
                    if (m_PopupResultCallback1 != null)
                    {
                        m_PopupResultCallback1();
                    }
                    break;

                case 2:
                    if (m_PopupResultCallback2 != null)
                    {
                        m_PopupResultCallback2();
                    }
                    break;
            }
        }
    }
}
