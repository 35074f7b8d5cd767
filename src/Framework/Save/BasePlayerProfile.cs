/*
 * Every counter lives only in PlayerPrefs under its own key. The getters read it back on each
 * call, so the object holds no copy and a key never written reads as 0. Only the session guard is
 * kept in memory, so each run counts at most one session. Counters are written without a flush;
 * RemoveAds alone calls PlayerPrefs.Save, so its flag reaches disk at once.
 */
using DorreMex.Framework.PatternsAndStructures;
using UnityEngine;

namespace DorreMex.Framework.Save
{
    /// <summary>
    /// The player's profile, kept in PlayerPrefs across runs: the session count, whether ads were
    /// removed, and how many ads of each kind were seen and clicked over the player's lifetime.
    /// Initialize counts this run's session once; AdManager expects it to have run before its Awake.
    /// </summary>
    public class BasePlayerProfile : Singleton<BasePlayerProfile>
    {
        /// <summary>
        /// Changing any key string orphans the values already stored under the old one.
        /// </summary>
        private const string c_SessionsKey = "Profile_Sessions";
        private const string c_AdsRemovedKey = "Profile_AdsRemoved";
        private const string c_BannersSeenKey = "Profile_BannersSeen";
        private const string c_BannersClickedKey = "Profile_BannersClicked";
        private const string c_InterstitialsSeenKey = "Profile_InterstitialsSeen";
        private const string c_InterstitialsClickedKey = "Profile_InterstitialsClicked";
        private const string c_RewardedVideosSeenKey = "Profile_RewardedVideosSeen";
        private const string c_RewardedVideosClickedKey = "Profile_RewardedVideosClicked";

        private bool m_IsInitialized;

        public bool IsInitialized { get { return m_IsInitialized; } }

        public void Initialize()
        {
            // The guard makes repeated calls in one run harmless: a second Initialize returns
            // without counting another session.
            if (m_IsInitialized)
            {
                return;
            }
            Increment(c_SessionsKey);
            m_IsInitialized = true;
        }

        public int Sessions { get { return PlayerPrefs.GetInt(c_SessionsKey); } }

        #region Ads

        /// <summary>
        /// Any non-zero stored int counts as removed, not only the 1 that RemoveAds writes.
        /// </summary>
        public bool AdsRemoved { get { return PlayerPrefs.GetInt(c_AdsRemovedKey) != 0; } }

        public void RemoveAds()
        {
            PlayerPrefs.SetInt(c_AdsRemovedKey, 1);
            PlayerPrefs.Save();
        }

        public int BannersSeenLifetime { get { return PlayerPrefs.GetInt(c_BannersSeenKey); } }
        public int BannersClickedLifetime { get { return PlayerPrefs.GetInt(c_BannersClickedKey); } }
        public int InterstitialsSeenLifetime { get { return PlayerPrefs.GetInt(c_InterstitialsSeenKey); } }
        public int InterstitialsClickedLifetime { get { return PlayerPrefs.GetInt(c_InterstitialsClickedKey); } }
        public int RewardedVideosSeenLifetime { get { return PlayerPrefs.GetInt(c_RewardedVideosSeenKey); } }
        public int RewardedVideosClickedLifetime { get { return PlayerPrefs.GetInt(c_RewardedVideosClickedKey); } }

        public void SeenBanner()
        {
            Increment(c_BannersSeenKey);
        }

        public void ClickedBanner()
        {
            Increment(c_BannersClickedKey);
        }

        public void SeenInterstitial()
        {
            Increment(c_InterstitialsSeenKey);
        }

        public void ClickedInterstitial()
        {
            Increment(c_InterstitialsClickedKey);
        }

        public void SeenRewardedVideo()
        {
            Increment(c_RewardedVideosSeenKey);
        }

        public void ClickedRewardedVideo()
        {
            Increment(c_RewardedVideosClickedKey);
        }

        #endregion

        /// <summary>
        /// GetInt yields 0 for a missing key, so the first call stores 1, and a key at 4 becomes 5.
        /// </summary>
        private static void Increment(string key)
        {
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
        }
    }
}
