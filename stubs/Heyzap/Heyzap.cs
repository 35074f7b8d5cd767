// Stand-in for the Heyzap ads service (not Heyzap's code): no ad network is reached. A fetch
// becomes available, and a show is reported, through the ad's display listener on a later frame.
// A show reports "show", then for a rewarded video its result, then "hide". The host or a test
// may make fetches fail, end rewarded views early and click the ad on screen.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static partial class HeyzapAds
    {
        /// <summary>Stand-in only: fetches (and banner loads) report a failure while set.</summary>
        public static bool failFetches;
        /// <summary>Stand-in only: rewarded views end before completion while set.</summary>
        public static bool endViewsEarly;
        /// <summary>Stand-in only: every full-screen ad shown, as "kind:tag" (kind interstitial,
        /// video or incentivized).</summary>
        public static readonly List<string> shown = new List<string>();

        static HeyzapAds()
        {
            EngineLoop.OnReset += () =>
            {
                failFetches = endViewsEarly = false;
                shown.Clear();
                HZInterstitialAd.s_Ad.Clear(); HZVideoAd.s_Ad.Clear(); HZIncentivizedAd.s_Ad.Clear(); HZBannerAd.Clear();
            };
        }

        /// <summary>Makes sure the reset above is registered before any ad is used.</summary>
        internal static void Touch() { }

        public static void Start(string publisherId, int flags) { }
        public static void SetGdprConsent(bool consent) { }
        public static void ShowMediationTestSuite() { }

        /// <summary>Stand-in only: the user taps the ad on screen (the full-screen ad if one is
        /// showing, else the banner); false if none is.</summary>
        public static bool ClickAd()
        {
            foreach (FullScreenAd ad in new[] { HZInterstitialAd.s_Ad, HZVideoAd.s_Ad, HZIncentivizedAd.s_Ad })
                if (ad.onScreen) { ad.Report("click"); return true; }
            if (!HZBannerAd.showing) return false;
            HZBannerAd.s_Listener?.Invoke("click", HZBannerAd.s_Tag);
            return true;
        }
    }

    public partial class HZShowOptions
    {
        public string Tag { get; set; }
    }

    public partial class HZIncentivizedShowOptions : HZShowOptions { }

    public partial class HZBannerShowOptions : HZShowOptions
    {
        public string Position { get; set; }
    }

    /// <summary>One kind of full-screen ad: fetched, available, shown, then hidden.</summary>
    internal sealed class FullScreenAd
    {
        private readonly string m_Kind;
        internal Action<string, string> listener;
        internal bool available, onScreen;
        private string m_Tag = "default";

        internal FullScreenAd(string kind) { m_Kind = kind; HeyzapAds.Touch(); }

        internal void Clear() { listener = null; available = onScreen = false; }
        internal void Report(string state) { listener?.Invoke(state, m_Tag); }

        internal void Fetch(string tag)
        {
            m_Tag = tag ?? "default";
            ServiceAnswers.Post(() =>
            {
                available = !HeyzapAds.failFetches;
                Report(available ? "available" : "fetch_failed");
            });
        }

        internal void Show(string tag)
        {
            m_Tag = tag ?? "default";
            if (!available) { ServiceAnswers.Post(() => Report("failed")); return; }
            available = false;
            HeyzapAds.shown.Add(m_Kind + ":" + m_Tag);
            ServiceAnswers.Post(() =>
            {
                onScreen = true;
                Report("show");
                ServiceAnswers.Post(() =>
                {
                    onScreen = false;
                    if (m_Kind == "incentivized")
                        Report(HeyzapAds.endViewsEarly ? "incentivized_result_incomplete" : "incentivized_result_complete");
                    Report("hide");
                });
            });
        }
    }

    public partial class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static readonly FullScreenAd s_Ad = new FullScreenAd("interstitial");

        public static void SetDisplayListener(AdDisplayListener listener) { s_Ad.listener = listener == null ? null : new Action<string, string>(listener); }
        public static void Fetch() { s_Ad.Fetch(null); }
        public static bool IsAvailable() { return s_Ad.available; }
        public static void Show() { s_Ad.Show(null); }
        public static void ShowWithOptions(HZShowOptions options) { s_Ad.Show(options.Tag); }
    }

    public partial class HZVideoAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static readonly FullScreenAd s_Ad = new FullScreenAd("video");

        public static void SetDisplayListener(AdDisplayListener listener) { s_Ad.listener = listener == null ? null : new Action<string, string>(listener); }
        public static void Fetch() { s_Ad.Fetch(null); }
        public static bool IsAvailable() { return s_Ad.available; }
        public static void Show() { s_Ad.Show(null); }
        public static void ShowWithOptions(HZShowOptions options) { s_Ad.Show(options.Tag); }
    }

    public partial class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static readonly FullScreenAd s_Ad = new FullScreenAd("incentivized");

        public static void SetDisplayListener(AdDisplayListener listener) { s_Ad.listener = listener == null ? null : new Action<string, string>(listener); }
        public static void Fetch(string tag) { s_Ad.Fetch(tag); }
        public static bool IsAvailable() { return s_Ad.available; }
        public static void Show() { s_Ad.Show(null); }
        public static void ShowWithOptions(HZIncentivizedShowOptions options) { s_Ad.Show(options.Tag); }
    }

    /// <summary>The banner loads when shown and reports "loaded" (or "error") on a later frame.</summary>
    public partial class HZBannerAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        internal static Action<string, string> s_Listener;
        internal static string s_Tag;
        private static bool s_Requested;

        /// <summary>Stand-in only: whether a banner is on screen, and where.</summary>
        public static bool showing { get; private set; }
        public static string position { get; private set; }

        internal static void Clear() { s_Listener = null; showing = s_Requested = false; position = s_Tag = null; }

        public static void SetDisplayListener(AdDisplayListener listener) { HeyzapAds.Touch(); s_Listener = listener == null ? null : new Action<string, string>(listener); }
        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            position = options.Position;
            s_Tag = options.Tag ?? "default";
            s_Requested = true;
            ServiceAnswers.Post(() =>
            {
                if (!s_Requested) return;
                showing = !HeyzapAds.failFetches;
                s_Listener?.Invoke(showing ? "loaded" : "error", s_Tag);
            });
        }
        public static void Hide() { showing = s_Requested = false; }
        public static void Destroy() { showing = s_Requested = false; }
    }
}
