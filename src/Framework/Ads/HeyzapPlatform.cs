/*
 * Serves as the Heyzap implementation of the ad platform. It starts the Heyzap SDK with the
 * serialized publisher ID, optionally opens the mediation test suite after AdManager has created
 * its ads, and builds the ad object for each type. Heyzap has no API key or ad unit IDs, so those
 * getters log a warning and return an empty string.
 */
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public class HeyzapPlatform : AdPlatform
    {
        [Header("Publisher")]

        [SerializeField]
        private string             m_PublisherID = "YOUR_HEYZAP_PUBLISHER_ID";

        //Debug
        [SerializeField]
        private bool               m_DisplayTestSuite = false;

        public override void Initialize()
        {
            // Consent is set before Start, so the SDK starts with consent already declared as not
            // given.
            Heyzap.HeyzapAds.SetGdprConsent(false);
            Heyzap.HeyzapAds.Start(m_PublisherID, 1);
        }

        public override void PostInitialization()
        {
            if (m_DisplayTestSuite)
                DisplayTestSuite();
        }

        public override string GetAPIKey()
        {
            Debug.LogWarning("GetAPIKey has no effect with Heyzap");
            return string.Empty;
        }

        public override string GetAdUnitID(AdManager.AdType adType)
        {
            Debug.LogWarning("GetAdUnitID has no effect with Heyzap");
            return string.Empty;
        }

        public void DisplayTestSuite()
        {
            Heyzap.HeyzapAds.ShowMediationTestSuite();
        }

        //*******************************************************************
        // Create Commands

        public override BaseBannerAd             CreateBanner(AdManager m)
        {
            // Banners are always placed at the bottom of the screen.
            return new HZBannerAd(m, "bottom");
        }

        public override BaseRewardedVideoAd      CreateRewardedVideo(AdManager m)
        {
            return new HZRewardedVideoAd(m);
        }

        public override BaseStaticInterstitialAd CreateStaticInterstitial(AdManager m, int interstitialMaxCount, int interstitialEvery)
        {
            return new HZStaticInterstitialAd(m, interstitialMaxCount, interstitialEvery);
        }

        public override BaseVideoInterstitialAd  CreateVideoInterstitial(AdManager m, int interstitialMaxCount, int interstitialEvery)
        {
            return new HZVideoInterstitialAd(m, interstitialMaxCount, interstitialEvery);
        }
    }
}
