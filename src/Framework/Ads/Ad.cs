using DorreMex.Framework.Ads;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;

namespace DorreMex.Framework.Ads
{
    /// <summary>
    /// One platform component must sit on the same GameObject as AdManager, which reads it with
    /// GetComponent in Awake.
    /// </summary>
    public abstract class AdPlatform : MonoBehaviour
    {
        public abstract  void                         Initialize();
        public abstract void                          PostInitialization();

        public abstract string                        GetAPIKey();
        public abstract string                        GetAdUnitID(AdManager.AdType adType);

        public abstract BaseBannerAd                  CreateBanner(AdManager m);
        public abstract BaseStaticInterstitialAd      CreateStaticInterstitial(AdManager m, int interstitialMaxCount, int interstitialEvery);
        public abstract BaseVideoInterstitialAd       CreateVideoInterstitial(AdManager m, int interstitialMaxCount, int interstitialEvery);
        public abstract BaseRewardedVideoAd           CreateRewardedVideo(AdManager m);
    }

    /// <summary>
    /// Load state machine: the ad is idle until Load sets in-progress, a success sets ready, and a
    /// failure starts the retry timer.
    /// </summary>
    public abstract class BaseAd
    {

        //Requests wait time
        //Start from time :Last load time - wait for some time to request again
        //Succeeds: Then request is done
        //Fails: Request new ads with some time, wait for next call to request
        private const float s_TimeBetweenRequests = 10f;

        protected AdManager m_Manager;

        protected AdManager.AdType m_AdType;

        //Currently might not even be used, not sure applies to every ad
        protected bool m_Ready = false;

        protected bool m_LoadInProgress = false;

        protected float m_WaitForRequestClock = 0f;
        private bool m_ShouldManageRequests;

        protected AdManager.AdCustomStatusReceiver m_CustomStatusReceiver;

        protected string m_Tag = AdManager.DEFAULT_TAG;

        /// <summary>
        /// shouldManageRequests decides whether Update retries a failed load on its own.
        /// </summary>
        public BaseAd(AdManager manager, AdManager.AdType adType, bool shouldManageRequests)
        {
            m_Manager = manager;
            m_AdType = adType;
            m_ShouldManageRequests = shouldManageRequests;
        }

        /// <summary>
        /// The timer only runs while above zero, so it is idle until the first load error.
        /// </summary>
        public virtual void Update()
        {
            //Only handles wait requests - calls Load not ready (a timer expires)
            //And managing should be handled in derived classes
            if(m_ShouldManageRequests && !m_LoadInProgress && m_WaitForRequestClock > 0f)
            {
                m_WaitForRequestClock -= Time.deltaTime;
                if(m_WaitForRequestClock <= 0f)
                {
                    // Loads with the default tag, not the tag from the failed request.
                    Load();
                }
            }
        }

        protected void WaitForNextRequest()
        {
            m_WaitForRequestClock = s_TimeBetweenRequests;
        }


        // Should ovveride instead of new
        // Proper way of casting now mostly for editor purposes - if we ever create actual subtypes

        public void Load(string tag = AdManager.DEFAULT_TAG)
        {
            _Load(tag);
        }

        public bool Show(string tag = AdManager.DEFAULT_TAG)
        {
            // Stored before the show so the callbacks that follow report analytics under this tag.
            m_Tag = tag;
            return _Show(tag);
        }

        public void Hide()
        {
            _Hide();
        }

        public void SetCustomStatusReceiver(AdManager.AdCustomStatusReceiver receiver)
        {
            m_CustomStatusReceiver = receiver;
        }

        protected abstract void _Load(string tag = AdManager.DEFAULT_TAG);
        protected abstract bool _Show(string tag = AdManager.DEFAULT_TAG);
        protected abstract void _Hide();

        protected virtual void SendAdStatusNotification(AdManager.AdStatus status)
        {
            if (m_CustomStatusReceiver != null)
                m_CustomStatusReceiver(status);
        }


        // These probably could actually go protected and settled within the Platform most likely

        protected virtual void OnShow()
        {
            // Counts the view only when the platform reports the show, not when Show is requested.
            m_Manager.AdSeen(m_AdType, m_Tag);
            SendAdStatusNotification(AdManager.AdStatus.Show);
        }

        protected virtual void OnShowError(string error)
        {
            // Failed show is a tricky one - show might fail in UI if there is badly timed code for it, so no need to assert here
            // If show cannot be done, a fail might occur - however, this should always mean that we need an ad
            SendAdStatusNotification(AdManager.AdStatus.ShowError);
            Debug.LogError("[BaseAd] Ad " + m_AdType + " show error: " + error);
        }

        protected virtual void OnHide()
        {
            //NOTE: Base doesn't do anything with this
            SendAdStatusNotification(AdManager.AdStatus.Hide);
        }

        protected virtual void OnClick()
        {
            m_Manager.AdClicked(m_AdType, m_Tag);
            SendAdStatusNotification(AdManager.AdStatus.Click);
        }

        protected virtual void OnLoadSuccess()
        {
            m_Ready = true;
            m_LoadInProgress = false;

            SendAdStatusNotification(AdManager.AdStatus.LoadSuccess);
        }

        public virtual string GetDebugInfo()
        {
            return "[" + m_AdType + "] Ready: " + m_Ready + " | LoadInProgress: " + m_LoadInProgress + "(" + m_WaitForRequestClock.ToString("F2") + ")\n";
        }

        /// <summary>
        /// Clears both flags so the retry Load passes the guard in _Load.
        /// </summary>
        protected virtual void OnLoadError(string error)
        {
            m_Ready = false;
            m_LoadInProgress = false;

            SendAdStatusNotification(AdManager.AdStatus.LoadError);
            Debug.LogError("[BaseAd] Ad " + m_AdType + " load error: " + error);
            //NOTE: Handle wait for request here
            WaitForNextRequest();
        }
    }
}
