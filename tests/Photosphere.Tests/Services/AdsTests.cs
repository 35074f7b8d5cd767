/*
 * Exercises AdManager against HeyzapAds, which records the ads shown and the banner state. Each
 * test calls Fresh(), places a manager with chosen switches through Ads(...), runs engine frames
 * so ads can load, and then checks what ShowAd returns, what HeyzapAds records, the callbacks, how
 * removed ads persist, and the seen and clicked counts. Frame timing matters throughout: a show
 * requested before the loading frame has run is refused, and a shown ad reports its close only
 * after more frames.
 */
using System.Collections.Generic;
using DorreMex.Framework.Ads;
using DorreMex.Framework.Save;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Photosphere.Tests.Services.ServiceScene;

namespace Photosphere.Tests.Services
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, which these tests need because
    /// they share static state such as HeyzapAds.shown and Application.platform.
    /// </summary>
    [Collection("Engine")]
    public class AdsTests
    {
        private const AdManager.AdType Static = AdManager.AdType.StaticInterstitial;
        private const AdManager.AdType Video = AdManager.AdType.VideoInterstitial;
        private const AdManager.AdType Rewarded = AdManager.AdType.RewardedVideo;

        [Fact]
        public void InterstitialsLoadShowAndReload()
        {
            Fresh();
            AdManager ads = Ads(a => { a.m_EnableStaticInterstitials = true; a.m_EnableVideoInterstitials = true; });
            int closed = 0;
            ads.SetInterstitialCallback(() => closed++);

            // No frame has run yet, so nothing has loaded and the show is refused.
            Assert.False(ads.ShowAd(Static));
            EngineLoop.RunFrame();
            // The tag does not change what is recorded as shown, which stays
            // "interstitial:default"; it does reach the analytics events.
            Assert.True(ads.ShowAd(Static, "menu"));
            // Two frames let the ad close and fire the interstitial callback once.
            EngineLoop.RunFrames(2);
            Assert.Equal(1, closed);
            EngineLoop.RunFrame();
            Assert.True(ads.ShowAd(Video));
            EngineLoop.RunFrames(2);

            Assert.Equal(new[] { "interstitial:default", "video:default" }, HeyzapAds.shown);
            // One callback serves both static and video interstitials, so closed counts both
            // closes.
            Assert.Equal(2, closed);
            // After its show the static slot has loaded again, so the debug info reports it ready.
            Assert.Contains("[StaticInterstitial] Ready: True", ads.GetDebugInfo());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void CooldownEveryNAndMaxCountRules()
        {
            Fresh();
            // With m_FirstFullScreenRegardlessOfTime the first ad ignores the 60 s gap, but the
            // next request within that gap is refused.
            AdManager ads = Ads(a => { a.m_EnableStaticInterstitials = true; a.m_TimeBetweenFullScreenAds = 60f; a.m_FirstFullScreenRegardlessOfTime = true; });
            EngineLoop.RunFrame();
            Assert.True(ads.ShowAd(Static));
            EngineLoop.RunFrames(3);
            Assert.False(ads.ShowAd(Static));

            Fresh();
            // With m_StaticInterstitialEvery = 3 only every third request goes through. The first
            // two return false and the third shows, even though the switch to skip the gap is off.
            // The fourth request then falls inside the 60 s gap.
            ads = Ads(a => { a.m_EnableStaticInterstitials = true; a.m_TimeBetweenFullScreenAds = 60f; a.m_StaticInterstitialEvery = 3; });
            EngineLoop.RunFrame();
            Assert.False(ads.ShowAd(Static));
            Assert.False(ads.ShowAd(Static));
            Assert.True(ads.ShowAd(Static));
            EngineLoop.RunFrames(3);
            Assert.False(ads.ShowAd(Static));

            Fresh();
            // m_StaticInterstitialMaxCount = 2 caps the number of shows, so the third request is
            // refused.
            ads = Ads(a => { a.m_EnableStaticInterstitials = true; a.m_StaticInterstitialMaxCount = 2; });
            // In each round one frame lets the ad load, the ad is shown, and two frames let it
            // close.
            for (int i = 0; i < 2; i++)
            {
                EngineLoop.RunFrame();
                Assert.True(ads.ShowAd(Static));
                EngineLoop.RunFrames(2);
            }
            EngineLoop.RunFrame();
            Assert.False(ads.ShowAd(Static));
            Assert.Equal(2, HeyzapAds.shown.Count);
        }

        [Fact]
        public void FailedLoadIsRetriedAfterTenSeconds()
        {
            Fresh();
            // failFetches makes the first load fail; fetches work again once it is cleared.
            HeyzapAds.failFetches = true;
            AdManager ads = Ads(a => a.m_EnableStaticInterstitials = true);
            EngineLoop.RunFrame();
            HeyzapAds.failFetches = false;
            // The test name gives a ten-second retry. The ad is still not ready after 280 frames
            // and is ready after 25 more, so the retry lands between those two counts.
            EngineLoop.RunFrames(280);
            Assert.False(ads.ShowAd(Static));
            EngineLoop.RunFrames(25);
            Assert.True(ads.ShowAd(Static));
        }

        [Fact]
        public void RewardOnlyForCompletedViews()
        {
            Fresh();
            AdManager ads = Ads(a => a.m_EnableRewardedAds = true);
            var rewards = new List<bool>();
            // The reward callback runs for every rewarded view with whether it counts: true for a
            // completed view and false for one ended early.
            ads.SetRewardCallback(rewards.Add);
            EngineLoop.RunFrame();
            Assert.True(ads.ShowAd(Rewarded, "bonus"));
            EngineLoop.RunFrames(3);
            // endViewsEarly makes the next view end before it completes.
            HeyzapAds.endViewsEarly = true;
            Assert.True(ads.ShowAd(Rewarded));
            EngineLoop.RunFrames(3);
            Assert.Equal(new[] { true, false }, rewards);
        }

        [Fact]
        public void RewardedNotReadyWarnsAndLoadsForTheNextTap()
        {
            Fresh();
            HeyzapAds.failFetches = true;
            AdManager ads = Ads(a => a.m_EnableRewardedAds = true);
            EngineLoop.RunFrame();
            HeyzapAds.failFetches = false;
            // A refused rewarded show opens an "Ad Error" popup and starts a new load, so one
            // frame later the next tap can show.
            Assert.False(ads.ShowAd(Rewarded));
            Assert.Equal("Ad Error", AndroidDevice.openPopup.title);
            EngineLoop.RunFrame();
            Assert.True(ads.ShowAd(Rewarded));
        }

        [Fact]
        public void BannerShowsOnLoadHidesAndShowsAgain()
        {
            Fresh();
            // m_ShowBannerOnLoad shows the banner at the bottom as soon as it loads on the first
            // frame.
            AdManager ads = Ads(a => { a.m_EnableBanners = true; a.m_ShowBannerOnLoad = true; });
            EngineLoop.RunFrame();
            Assert.True(Heyzap.HZBannerAd.showing);
            Assert.Equal("bottom", Heyzap.HZBannerAd.position);
            ads.HideAd(AdManager.AdType.Banner);
            Assert.False(Heyzap.HZBannerAd.showing);
            // ShowAd returns true at once, but the banner is visible again only after the next
            // frame.
            Assert.True(ads.ShowAd(AdManager.AdType.Banner));
            EngineLoop.RunFrame();
            Assert.True(Heyzap.HZBannerAd.showing);
        }

        [Fact]
        public void RemovedAdsStayRemovedOnTheNextRun()
        {
            Fresh();
            var noAds = new GameObject("NoAds");
            // Objects in m_NoAdsElements are turned off when ads are removed.
            AdManager ads = Ads(a => { a.m_EnableBanners = true; a.m_ShowBannerOnLoad = true; a.m_EnableStaticInterstitials = true; a.m_EnableRewardedAds = true; a.m_NoAdsElements.Add(noAds); });
            EngineLoop.RunFrame();
            // RemoveAds hides the banner and the no-ads objects at once and blocks interstitials,
            // but rewarded ads can still be shown.
            ads.RemoveAds();
            Assert.False(Heyzap.HZBannerAd.showing);
            Assert.False(noAds.activeSelf);
            Assert.False(ads.ShowAd(Static));
            Assert.True(ads.ShowAd(Rewarded));

            // The removal holds after the reset: AdsRemoved is true, the banner stays hidden, and
            // the debug info is empty.
            EngineLoop.Reset();
            noAds = new GameObject("NoAds");
            ads = Ads(a => { a.m_EnableBanners = true; a.m_ShowBannerOnLoad = true; a.m_EnableStaticInterstitials = true; a.m_NoAdsElements.Add(noAds); });
            EngineLoop.RunFrames(2);
            Assert.True(ads.AdsRemoved);
            Assert.False(Heyzap.HZBannerAd.showing);
            Assert.False(noAds.activeSelf);
            Assert.Equal("", ads.GetDebugInfo());
        }

        [Fact]
        public void SeenAndClickedCountsReachProfileAnalyticsAndAdTest()
        {
            Fresh();
            AdManager ads = Ads(a => { a.m_EnableStaticInterstitials = true; a.m_EnableBanners = true; a.m_ShowBannerOnLoad = true; });
            var testGo = new GameObject("AdTest");
            // Unity does not wake a component added to an inactive object, so m_Text is set before
            // AdTest starts.
            testGo.SetActive(false);
            var adTest = testGo.AddComponent<AdTest>();
            adTest.m_Text = new GameObject("Status").AddComponent<Text>();
            testGo.SetActive(true);
            BasePlayerProfile profile = BasePlayerProfile.Instance;

            EngineLoop.RunFrame();
            ads.ShowAd(Static, "menu");
            EngineLoop.RunFrame();
            // The first click lands on the interstitial that is showing. The second click, made
            // after it closes, lands on the banner, which matches the order of the analytics
            // events.
            Assert.True(HeyzapAds.ClickAd());
            EngineLoop.RunFrame();
            Assert.True(HeyzapAds.ClickAd());

            Assert.Equal(1, profile.InterstitialsSeenLifetime);
            Assert.Equal(1, profile.InterstitialsClickedLifetime);
            Assert.Equal(1, profile.BannersSeenLifetime);
            Assert.Equal(1, profile.BannersClickedLifetime);
            var names = UnityEngine.Analytics.Analytics.events.ConvertAll(e => e.Key);
            Assert.Equal(new[] { "ad_banner_shown", "ad_interstitial_shown", "ad_interstitial_clicked", "ad_banner_clicked" }, names);
            // events[2] is the interstitial click, and it carries the "menu" tag given to ShowAd.
            Assert.Equal("menu", UnityEngine.Analytics.Analytics.events[2].Value["tag"]);
            // AdTest copies the manager's debug info into its Text.
            Assert.Equal(ads.GetDebugInfo(), adTest.m_Text.text);
        }
    }
}
