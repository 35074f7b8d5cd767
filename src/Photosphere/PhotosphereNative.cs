/*
 * Wraps platform calls behind one singleton: opening URLs, the store rating page, a quit
 * confirmation, and status bar visibility set through Screen.fullScreen.
 */
using UnityEngine;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.NativeTools;

namespace DorreMex.Photosphere
{
    public class PhotosphereNative : SingletonMonoBehaviour<PhotosphereNative>
    {
        // Constant variables
        private const string c_iTunesAppID = "YOUR_ITUNES_APP_ID";
        private const string c_PlayStoreAppID = "YOUR_PLAY_STORE_APP_ID";

        private const string c_iTunesAppURL = "https://itunes.apple.com/us/app/photosphere-viewer/idYOUR_ITUNES_APP_ID";
        private const string c_PlayStoreAppUrl = "https://play.google.com/store/apps/details?id=YOUR_PLAY_STORE_APP_ID";

        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        public void Rate()
        {
            Application.OpenURL("market://details?id=" + c_PlayStoreAppID);
        }

        public void DisplayQuitPopup()
        {
            // Application.Quit runs only on "Yes".
            PrimitiveNative.Instance.Popups.ShowPopup("Quit Photosphere?", "Do you want to leave the application?", "Yes", () => Application.Quit(), "No", () => { });
        }

        public void ShowStatusBar()
        {
            // Leaving full-screen mode makes the status bar visible again.
            Screen.fullScreen = false;
        }

        public void HideStatusBar()
        {
            Screen.fullScreen = true;
        }

        public void ToggleStatusBar(bool toggle)
        {
            // The argument true shows the status bar and false hides it.
            if(toggle) { ShowStatusBar(); }
            else { HideStatusBar(); }
        }
    }
}
