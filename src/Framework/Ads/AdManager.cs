using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;
using DorreMex.Framework.Analytics;
using DorreMex.Framework.EditorTools;
using DorreMex.Framework.Extensions;
using DorreMex.Framework.PatternsAndStructures;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.Save;
using DorreMex.Framework.Localization;

namespace DorreMex.Framework.Ads
{
    /// <summary>
    /// Main ad manager class
    /// Globally stores and manages all ads of all types for all supported ad platforms
    /// 
    /// Handles activation and persistence of current ad-platform, profiles for ad interactions, custom status receivers and more.
    /// Also acts as a container for all the ads and serves as an independent controller of each - which ad is loaded and showing is entirely up to AdManager
    /// 
    /// Currently supports 4 types of ads - Banner, StaticInterstitial, VideoInterstitial and RewardedVideo
    /// 
    /// For detailed information about individual ad types, see the class definitions. For the ad platform, view HeyzapPlatform.
    /// 
    /// </summary>
    public class AdManager : SingletonMonoBehaviour<AdManager>
    {
        //*******************************************************************
        // Public Members

        // Status receiver for custom code to react to ad events
        public delegate void AdCustomStatusReceiver(AdManager.AdStatus status);

        /// <summary>
        /// Events passed to a custom status receiver; only banners accept a receiver through
        /// SetCustomAdReceiver.
        /// </summary>
        public enum AdStatus
        {
            Show,
            ShowError,
            Hide,
            Click,
            LoadSuccess,
            LoadError
        };

        // All the available ad types
        public enum AdType
        {
           /// <summary>
           /// Banners are the only type that is manually hidden and that shows automatically once
           /// loaded.
           /// </summary>
           Banner,            //Normal static ad
           StaticInterstitial,//Max 1 static full screen ad per commercial break
           VideoInterstitial,//Max 1 video ad per commercial break
           RewardedVideo,    //Rewards user for watching, callback
        };

        internal const string DEFAULT_TAG = "default";

        //*******************************************************************
        // Inspector Settings

        [Header("Global Setup")]

        [Header("Banners")]

        public bool m_EnableBanners;
        /// <summary>
        /// Only takes effect when banners are enabled and ads are not removed.
        /// </summary>
        public bool m_ShowBannerOnLoad;

        [Header("Static Interstitials")]

        public bool m_EnableStaticInterstitials;
        /// <summary>
        /// Zero means no limit on how many static interstitials are shown this session.
        /// </summary>
        public int m_StaticInterstitialMaxCount = 0;
        /// <summary>
        /// Zero or less disables the try-count route, leaving only the time gap to allow a show.
        /// </summary>
        public int m_StaticInterstitialEvery;

        [Header("Video Interstitials")]

        public bool m_EnableVideoInterstitials = false;
        /// <summary>
        /// Zero means no limit on how many video interstitials are shown this session.
        /// </summary>
        public int m_VideoInterstitialMaxCount = 0;
        /// <summary>
        /// Zero or less disables the try-count route, leaving only the time gap to allow a show.
        /// </summary>
        public int m_VideoInterstitialEvery;

        [Header("Rewarded Ads")]

        public bool m_EnableRewardedAds;

        //A timestamp is saved of the last full screen ad shown - total display frequency is controlled by this value
        public float m_TimeBetweenFullScreenAds = 60.0f;

        /// <summary>
        /// Interstitial and rewarded shows both reset the shared timestamp, so one type delays the
        /// other.
        /// </summary>
        [Header("Full Screen Ads")]

        //If true, full screen ads are first shown immediately on app start, if false show is restricted based on timestamp
        public bool m_FirstFullScreenRegardlessOfTime = false;

        [Header("Test")]

        public List<string> m_TestDevices;

        [Header("Remove Ads")]

        public List<GameObject> m_NoAdsElements;

        //*******************************************************************
        // Private Members

        // Active platform - will be determined at awake
        private AdPlatform m_ActivePlatform;

        // Player profile where sau certain player information is saved
        private BasePlayerProfile m_Profile;

        //All of the possible ads
        private BaseBannerAd m_Banner;
        private BaseStaticInterstitialAd m_StaticInterstitial;
        private BaseVideoInterstitialAd m_VideoInterstitial;
        private BaseRewardedVideoAd m_RewardedVideo;

        //*******************************************************************
        // Stats

        private List<BaseAd> m_EnabledAds;

        private int m_BannersSeenThisSession;
        private int m_BannersClickedThisSession;

        private int m_InterstitialsSeenThisSession;
        private int m_InterstitialsClickedThisSession;

        private int m_RewardedVideosSeenThisSession;
        private int m_RewardedVideosClickedThisSession;

        /// <summary>
        /// Whole-second timestamp of the last full-screen show; zero lets the first one pass the
        /// time check at once.
        /// </summary>
        private int m_LastFullScreenAdTimeStamp;

        //------------------------------------
        // Functions

        internal AdPlatform ActivePlatform { get { return m_ActivePlatform; } }

        // Constructor
        public void Awake()
        {
            //Initialize active platform ad-network
            m_ActivePlatform = GetComponent<AdPlatform>();

            //Initialize player profile (and create a new one if needed)
            LoadAdProfile();

            //Initialize active network
            m_ActivePlatform.Initialize();

            // Only the ad types created below are updated and reported in debug info; the others
            // stay null.
            m_EnabledAds = new List<BaseAd>();

            //Create the specific ad types if they are enabled
            if ((!AdsRemoved) && (m_EnableBanners))
            {
                // Banners and interstitials are skipped when ads are removed, while rewarded video
                // is created regardless, since the player chooses to watch it.
                m_Banner = m_ActivePlatform.CreateBanner(this);
                m_Banner.Load(DEFAULT_TAG);
                // The banner is not ready until its display listener reports loaded, so this
                // usually only marks it to show on load.
                if (m_ShowBannerOnLoad) ShowAd(AdType.Banner);
                m_EnabledAds.Add(m_Banner);
            }
            if ((!AdsRemoved) && (m_EnableStaticInterstitials))
            {
                m_StaticInterstitial = m_ActivePlatform.CreateStaticInterstitial(this, m_StaticInterstitialMaxCount, m_StaticInterstitialEvery);
                m_StaticInterstitial.Load(DEFAULT_TAG);
                m_EnabledAds.Add(m_StaticInterstitial);
            }
            if ((!AdsRemoved) && (m_EnableVideoInterstitials))
            {
                m_VideoInterstitial = m_ActivePlatform.CreateVideoInterstitial(this, m_VideoInterstitialMaxCount, m_VideoInterstitialEvery);
                m_VideoInterstitial.Load(DEFAULT_TAG);
                m_EnabledAds.Add(m_VideoInterstitial);
            }
            if (m_EnableRewardedAds)
            {
                m_RewardedVideo = m_ActivePlatform.CreateRewardedVideo(this);
                m_RewardedVideo.Load(DEFAULT_TAG);
                m_EnabledAds.Add(m_RewardedVideo);
            }

            // Must run after the ads are created; an ad shown before this would have its timestamp
            // overwritten.
            InitializeTimeConditions();

            // Comes last so the test suite opens only after every ad has started loading.
            m_ActivePlatform.PostInitialization();

        }

        /// <summary>
        /// Each enabled ad counts down its retry timer here after a failed load.
        /// </summary>
        private void Update()
        {
            //Order: Update all ads (Banners first right now)
            for (int i = 0; i < m_EnabledAds.Count; i++)
            {
                m_EnabledAds[i].Update();
            }
        }

        //*******************************************************************
        // Functions

        public bool AdsRemoved { get { return m_Profile.AdsRemoved; } }

        //*******************************************************************

        private void LoadAdProfile()
        {
            // If the profile is not initialized here, AdsRemoved is still read later and may be
            // wrong for this session.
            m_Profile = BasePlayerProfile.Instance;
            //CHECK: We could require that player profile needs to be initialized before AdManager.Initialize - 
            //That way it would be guaranteed that they are loaded even if AdManager would become responsible for loading the other
            if (m_Profile.IsInitialized)
            {
                //Once the player profile is initialized, load the values needed by AdManager
                //Current profile values needed:
                //Whether or not ads are removed (and thus, the no-ad elements) as per player request
                if (AdsRemoved)
                {
                    RemoveNoAdsElements();
                }
            }
            else
            {
                Debug.LogError("Trying to load ad profile before player profile is loaded");
            }
        }
        
        //If rewarded       should be ignored for no-ad removal
        //If banners        are      removed right away
        //If static IS      should FIRST be loaded in the current batch and then stop loading

        //Removing ads on the run removes all the banners right away
        public void RemoveAds()
        {
            // Ads that already exist are not destroyed; the AdsRemoved checks in Load, Show and
            // Hide keep them inactive.
            m_Profile.RemoveAds();
            RemoveNoAdsElements();
            // Hides directly rather than through HideAd, because HideAd would now skip the call
            // since ads count as removed.
            if (m_Banner != null) m_Banner.Hide();
            //Hide banners if any
        }

        // Call this in Awake for objects which should be removed when ads are removed
        // e.g. main menu could add the banner as such element
        public void RegisterNoAdsElements(GameObject o)
        {
            // Adding an element after ads are removed does not disable it; only the next
            // RemoveNoAdsElements call does.
            m_NoAdsElements.Add(o);
        }

        private void RemoveNoAdsElements()
        {
            //Disable all the registered no-ad elements
            for(int i = 0; i < m_NoAdsElements.Count; ++i)
            {
                m_NoAdsElements[i].SetActive(false);
            }
        }

        /// <summary>
        /// Each call goes to a field that is null when that type was disabled in the inspector or
        /// ads were removed at start.
        /// </summary>
        public void LoadAd(AdType adType, string tag=DEFAULT_TAG)
        {
            switch(adType)
            {
                //Apparently can be ignored according to Heyzap PM, Show actually does the job
                case AdType.Banner:
                    if (!AdsRemoved) m_Banner.Load(tag);
                    break;
                case AdType.StaticInterstitial:
                    if (!AdsRemoved) m_StaticInterstitial.Load(tag);
                    break;
                case AdType.VideoInterstitial:
                    if (!AdsRemoved) m_VideoInterstitial.Load(tag);
                    break;
                case AdType.RewardedVideo:
                    m_RewardedVideo.Load(tag);
                    break;
                default:
                    break;
            }
        }

        public bool ShowAd(AdType adType, string tag = DEFAULT_TAG)
        {
            switch (adType)
            {
                case AdType.Banner:
                    // Any non-rewarded type returns false while ads are removed.
                    if (!AdsRemoved) return m_Banner.Show(tag);
                    break;
                case AdType.StaticInterstitial:
                    if (!AdsRemoved) return m_StaticInterstitial.Show(tag);
                    break;
                case AdType.VideoInterstitial:
                    if (!AdsRemoved) return m_VideoInterstitial.Show(tag);
                    break;
                case AdType.RewardedVideo:
                     // Rewarded video ignores ad removal.
                     return m_RewardedVideo.Show(tag);
                default:
                    break;
            }
            return false;
        }

        public void HideAd(AdType adType)
        {
            switch (adType)
            {
                case AdType.Banner:
                    // After ads are removed this returns early, so a banner already showing can
                    // only be hidden through RemoveAds.
                    if (!AdsRemoved) m_Banner.Hide();
                    break;
                case AdType.StaticInterstitial:
                    if (!AdsRemoved) m_StaticInterstitial.Hide();
                    break;
                case AdType.VideoInterstitial:
                    if (!AdsRemoved) m_VideoInterstitial.Hide();
                    break;
                case AdType.RewardedVideo:
                    m_RewardedVideo.Hide();
                    break;
                default:
                    break;
            }
        }

        //Alternative interfaces for outside use
        //Specified to inspector as links - these can be attached to Button.onClick
        [EnumAction(typeof(AdType))]
        public void LoadAd(int adType)
        {
            // An int that matches no AdType hits the default branch and does nothing.
            LoadAd((AdType)adType, DEFAULT_TAG);
        }
        [EnumAction(typeof(AdType))]
        public void ShowAd(int adType)
        {
            ShowAd((AdType)adType, DEFAULT_TAG);
        }
        [EnumAction(typeof(AdType))]
        public void HideAd(int adType)
        {
            HideAd((AdType)adType);
        }

        /// <summary>
        /// Restarts the try counter of both interstitials, so a show of either type also delays the
        /// other's try-count route.
        /// </summary>
        internal void NotifyFullScreenAdDisplayed(int offset = 0)
        {
            if (m_StaticInterstitial != null)
                m_StaticInterstitial.ResetInterstitialEvery();
            if (m_VideoInterstitial != null)
                m_VideoInterstitial.ResetInterstitialEvery();

            // A positive offset moves the last-show time into the future, lengthening the next
            // wait; a negative one shortens it.
            m_LastFullScreenAdTimeStamp = DateTime.Now.ToTimestamp() + offset;
        }

        internal bool CheckFullScreenTimeCondition()
        {
            // Strictly greater, so with a 60-second gap a show exactly 60 seconds later is refused
            // and 61 seconds later is allowed.
            return DateTime.Now.ToTimestamp() - m_LastFullScreenAdTimeStamp > m_TimeBetweenFullScreenAds;
        }


        private void InitializeTimeConditions()
        {
            //If show immediately, set timestamp to 0 - that way all full screen ads will start right away if allowed
            //Else, use current time as "last ad timestamp" - full screens ads have to wait for "m_TimeBetweenFullScreenAds"
            if (m_FirstFullScreenRegardlessOfTime)
                m_LastFullScreenAdTimeStamp = 0;
            else
                m_LastFullScreenAdTimeStamp = DateTime.Now.ToTimestamp();
        }


        //*******************************************************************
        // Custom Ad Receiver

        public void SetCustomAdReceiver(AdType adType, AdCustomStatusReceiver receiver)
        {
            switch (adType)
            {
                case AdType.Banner:
                    // Only banners accept a receiver; every other type ignores the request
                    // silently.
                    if (!AdsRemoved) m_Banner.SetCustomStatusReceiver(receiver);
                    break;
                default:
                    break;
            }
       
        }

        public void SetRewardCallback(Action<bool> rewardCallback)
        {
            // Throws if rewarded ads were not enabled, because the field stays null.
            m_RewardedVideo.SetRewardCallback(rewardCallback);
        }

        /// <summary>
        /// One callback is shared by both interstitial types and replaces any earlier one.
        /// </summary>
        public void SetInterstitialCallback(Action callback)
        {
            if (m_StaticInterstitial != null)
                m_StaticInterstitial.SetCallback(callback);

            if (m_VideoInterstitial != null)
                m_VideoInterstitial.SetCallback(callback);
        }


        //*******************************************************************
        // Stat Registry

        internal void AdSeen(AdType type, string tag = DEFAULT_TAG)
        {
            // Static and video interstitials share the same counters and analytics event.
            switch (type)
            {
                case AdType.Banner:
                    m_BannersSeenThisSession++;
                    m_Profile.SeenBanner();
                    Analytics.Analytics.LogAdBannerShown(tag,
                        m_Profile.Sessions,
                        m_BannersSeenThisSession,
                        m_Profile.BannersSeenLifetime);
                    break;
                case AdType.StaticInterstitial:
                    m_InterstitialsSeenThisSession++;
                    m_Profile.SeenInterstitial();
                    Analytics.Analytics.LogAdInterstitialShown(tag,
                        m_Profile.Sessions,
                        m_InterstitialsSeenThisSession,
                        m_Profile.InterstitialsSeenLifetime);
                    break;
                case AdType.VideoInterstitial:
                    m_InterstitialsSeenThisSession++;
                    m_Profile.SeenInterstitial();
                    Analytics.Analytics.LogAdInterstitialShown(tag,
                        m_Profile.Sessions,
                        m_InterstitialsSeenThisSession,
                        m_Profile.InterstitialsSeenLifetime);
                    break;
                case AdType.RewardedVideo:
                    m_RewardedVideosSeenThisSession++;
                    m_Profile.SeenRewardedVideo();
                    Analytics.Analytics.LogAdRewardedShown(tag,
                       m_Profile.Sessions,
                       m_RewardedVideosSeenThisSession,
                       m_Profile.RewardedVideosSeenLifetime);
                    break;
                default:
                    break;
            }
        }

        internal void AdClicked(AdType type, string tag = DEFAULT_TAG)
        {
            switch (type)
            {
                case AdType.Banner:
                    m_BannersClickedThisSession++;
                    m_Profile.ClickedBanner();
                    Analytics.Analytics.LogAdBannerClicked(tag,
                     m_Profile.Sessions,
                     m_BannersClickedThisSession,
                     m_Profile.BannersClickedLifetime);
                    break;
                case AdType.StaticInterstitial:
                    m_InterstitialsClickedThisSession++;
                    m_Profile.ClickedInterstitial();
                    Analytics.Analytics.LogAdInterstitialClicked(tag,
                        m_Profile.Sessions,
                        m_InterstitialsClickedThisSession,
                        m_Profile.InterstitialsClickedLifetime);
                    break;
                case AdType.VideoInterstitial:
                    m_InterstitialsClickedThisSession++;
                    m_Profile.ClickedInterstitial();
                    Analytics.Analytics.LogAdInterstitialClicked(tag,
                        m_Profile.Sessions,
                        m_InterstitialsClickedThisSession,
                        m_Profile.InterstitialsClickedLifetime);
                    break;
                case AdType.RewardedVideo:
                    m_RewardedVideosClickedThisSession++;
                    m_Profile.ClickedRewardedVideo();
                    Analytics.Analytics.LogAdRewardedClicked(tag,
                      m_Profile.Sessions,
                      m_RewardedVideosClickedThisSession,
                      m_Profile.RewardedVideosClickedLifetime);
                    break;
                default:
                    break;
            }
        }

        //*******************************************************************
        // DEBUG

        //Fairly horrible
        public string GetDebugInfo()
        {
            StringBuilder builder = new StringBuilder();
            // Ad types that are not enabled do not appear in the output.
            foreach(BaseAd a in m_EnabledAds)
            {
                builder.Append(a.GetDebugInfo());
            }
            return builder.ToString();
        }
    }


}
