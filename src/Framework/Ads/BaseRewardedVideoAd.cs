using DorreMex.Framework.Localization;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.PatternsAndStructures;
using System;
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    /// <summary>
    /// Not subject to the count or try limits; only readiness decides whether it shows.
    /// </summary>
    public abstract class BaseRewardedVideoAd : BaseAd
    {
        private bool m_ShouldReward;

        private Action<bool> m_RewardCallback;

        private const string c_OKText = "text_Native_OK";

        private const string c_RewardedAdSkipped = "text_Native_AdSkipped";
        private const string c_RewardedAdSkippedMessage = "text_Native_AdSkippedMessage";

        private const string c_RewardedAdError = "text_Native_AdError";
        private const string c_RewardedAdErrorMessage = "text_Native_AdErrorMessage";

        public BaseRewardedVideoAd(AdManager manager, bool shouldManageRequests)
            : base(manager, AdManager.AdType.RewardedVideo, shouldManageRequests)
        {
        }

        //NOTE: This does not work without showing ad?
        //Implement load and is available?
        protected abstract void ProviderLoad(string tag = AdManager.DEFAULT_TAG);

        protected abstract void ProviderShow(string tag = AdManager.DEFAULT_TAG);

        protected override void _Load(string tag = AdManager.DEFAULT_TAG)
        {
            if (m_LoadInProgress || m_Ready)
                return;

            ProviderLoad();
            m_LoadInProgress = true;
        }

        protected override bool _Show(string tag = AdManager.DEFAULT_TAG)
        {
            if (m_Ready)
            {
                // A rewarded show also resets the full-screen timer that gates interstitials.
                m_Manager.NotifyFullScreenAdDisplayed();
                ProviderShow();
                return true;
            }
            else
            {
                // Starts a load when the ad is not ready, so a later tap may succeed, and tells
                // the player with a popup.
                _Load(tag);

                string error = "Ad Error";
                string message = "Ad failed to show. Check your internet connection and please try again later.";
                string okText = "OK";

                // The English defaults are kept if localization has not been created.
                if (LocalizationManager.IsCreated())
                {
                    LocalizationManager loc = LocalizationManager.Instance;

                    error = loc.Localize(c_RewardedAdError);
                    message = loc.Localize(c_RewardedAdErrorMessage);
                    okText = loc.Localize(c_OKText);
                }

                PrimitiveNative.Instance.Popups.ShowPopup(error, message, okText);

                return false;
            }
        }

        protected override void _Hide()
        {
            //Re: Not needed, only Banners are manually hideable
            Debug.LogWarning("Rewarded videos cannot be manually hidden");
        }

        public void SetRewardCallback(Action<bool> callback)
        {
            m_RewardCallback = callback;
        }

        //We know the flow now of rewarded videos
        //Load -> Show -> Skip/Not skip -> Did skip -> Hide -> Ready -> Get reward - > Load again
        //There will never be a case where we want to show again without reloading here
        protected override void OnHide()
        {
            base.OnHide();
            //Show the popup in which the code was being used, replacing the current ad overlay
            //Hide is called right after skip, always even

            //If a reward popup is being shown during any possible ad (like MainMenu), reward the user
            if (m_RewardCallback != null) m_RewardCallback(m_ShouldReward);

            // Both flags are cleared before reloading, so the next view starts unrewarded and the
            // load guard passes.
            m_Ready = false;
            m_ShouldReward = false;
            Load(m_Tag);
        }

        //This will be called before Hide, if any
        internal void OnRewardSuccess()
        {
            // Only sets the flag; the reward callback runs on hide.
            m_ShouldReward = true;
        }
    }
}
