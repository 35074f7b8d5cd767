using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace DorreMex.Framework.Ads
{
    /// <summary>
    /// A show needs the ad to be ready, under the session maximum, and either past the time gap or
    /// at the try count.
    /// </summary>
    public abstract class BaseInterstitialAd : BaseAd
    {
        // 0 means no max count or every
        // e.g. show full screen ad after 2 presses
        protected int m_InterstitialMaxCount;
        protected int m_InterstitialEvery;

        // Counters
        // Internal resets in every for != 0 once such ad is shown
        protected int m_InterstitialsShown;
        protected int m_InterstitialTriesSinceLast;

        protected bool m_IsVideo;

        protected Action m_Callback = null;
        //Very similar to bannerads - pretty much except load fails are possible....

        protected abstract void ProviderLoad(string tag = AdManager.DEFAULT_TAG);

        protected abstract void ProviderShow(string tag = AdManager.DEFAULT_TAG);

        public BaseInterstitialAd(AdManager manager, AdManager.AdType adType, bool shouldManageRequests, bool isVideoInterstitial, int interstitialMaxCount, int interstitialEvery)
            :base(manager, adType, shouldManageRequests)
        { 
            m_InterstitialMaxCount = interstitialMaxCount;
            m_InterstitialEvery    = interstitialEvery;

            m_IsVideo              = isVideoInterstitial;
        }

        public void SetCallback(Action callback)
        {
            m_Callback = callback;
        }

        protected override void _Load(string tag = AdManager.DEFAULT_TAG)
        {
            //Don't load if there is a load in progress, definetly don't load if we're ready
            if (m_LoadInProgress || m_Ready)
                return;

            ProviderLoad();
            m_LoadInProgress = true;
        }

        protected override bool _Show(string tag = AdManager.DEFAULT_TAG)
        {
            if (m_Ready)
            {
                // Because of short-circuiting, the try counter only rises when the count check
                // passes and the time check fails; with Every 3 and the gap not reached, the third
                // such try shows the ad.
                if (CheckViewCountCondition() && (CheckTimeCondition() || CheckInterstitialEveryCondition()))
                {
                    // Counted when the show is requested, even if the platform then fails to
                    // display it.
                    m_InterstitialsShown++;
                    m_Manager.NotifyFullScreenAdDisplayed();
                    ProviderShow();
                    return true;
                }
            }
            return false;
        }

        protected override void _Hide()
        {
            //Re: Not needed, only Banners are manually hideable
            Debug.LogWarning("Interstitials cannot be manually hidden");
        }

        //** Conditions 

        internal void ResetInterstitialEvery()
        {
            m_InterstitialTriesSinceLast = 0;
        }

        protected bool CheckViewCountCondition()
        {
            return (m_InterstitialMaxCount == 0) || (m_InterstitialsShown < m_InterstitialMaxCount);
        }

        protected bool CheckInterstitialEveryCondition()
        {
            m_InterstitialTriesSinceLast++;

            // The counter is not reset here; NotifyFullScreenAdDisplayed resets it once an ad is
            // shown.
            return (m_InterstitialEvery > 0) && (m_InterstitialTriesSinceLast >= m_InterstitialEvery);
        }

        protected bool CheckTimeCondition()
        {
            return m_Manager.CheckFullScreenTimeCondition();
        }

        protected override void OnHide()
        {
            base.OnHide();

            //Unhides cannot be detected, both Interstitial types will end up here if shown successfully

            if (m_Callback != null) m_Callback();

            // Clearing ready before Load lets the load guard pass, so the next ad is fetched
            // straight away.
            m_Ready = false;
            Load(m_Tag);
        }


    }
}
