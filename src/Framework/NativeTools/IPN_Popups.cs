/*
 * Native popups in three forms: message popups with one to three buttons, each button paired with
 * its own Action; a loader popup that ShowLoaderPopup and HideLoaderPopup open and close as a
 * pair; and a rate popup with three answers.
 */
using System;

namespace DorreMex.Framework.NativeTools
{
    /// <summary>
    /// Native popups; the callback of the pressed button runs when the platform answers.
    /// </summary>
    public interface IPN_Popups
    {
        /// <summary>
        /// callback0 defaults to null, so a single-button popup may just close.
        /// </summary>
        void ShowPopup(string title, string message, string button0Text, Action callback0 = null);

        void ShowPopup(string title, string message, string button0Text, Action callback0,
                       string button1Text, Action callback1);

        void ShowPopup(string title, string message, string button0Text, Action callback0, string button1Text,
                       Action callback1, string button2Text, Action callback2);

        void ShowLoaderPopup(string title, string message);

        void HideLoaderPopup();

        void ShowRatePopup(string appBundleID, string title, string message, string ratedText,
                           Action ratedCallback, string neverText, Action neverCallback, string laterText,
                           Action laterCallback);
    }
}
