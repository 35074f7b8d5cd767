/*
 * Connects the shared static interstitial flow to Heyzap's interstitial ads. A fetch starts
 * loading, and a show runs only if Heyzap reports an ad available. The constructor's listener maps
 * Heyzap state strings to the base show, hide, click and load callbacks.
 */
using UnityEngine;
using Heyzap;


namespace DorreMex.Framework.Ads
{
    public class HZStaticInterstitialAd : BaseStaticInterstitialAd
    {
        public HZStaticInterstitialAd(AdManager manager, int interstitialMaxCount, int interstitialEvery)
            :base(manager, true, interstitialMaxCount, interstitialEvery)
        {
            HZInterstitialAd.SetDisplayListener(GetDisplayListener());
        }

        protected override void ProviderLoad(string tag = AdManager.DEFAULT_TAG)
        {
            // Unlike the rewarded fetch, no tag is passed here; the tag reaches Heyzap only at
            // show time.
            HZInterstitialAd.Fetch();
        }

        protected override void ProviderShow(string tag = AdManager.DEFAULT_TAG)
        {
            if (!HZInterstitialAd.IsAvailable())
            {
                Debug.LogError("Flow error in ad management!");
                return;
            }
            // The default tag uses the plain show call; any other tag is sent through show
            // options.
            if(tag == AdManager.DEFAULT_TAG)
                HZInterstitialAd.Show();
            else
            {
                HZShowOptions outOptions = new HZShowOptions { Tag = tag };
                HZInterstitialAd.ShowWithOptions(outOptions);
            }
        }

        private HZInterstitialAd.AdDisplayListener GetDisplayListener()
        {
            return (adState, adTag) =>
            {
                if (adState.Equals("show"))
                    OnShow();
                // The base hide handler clears the ready flag and loads again, so the next fetch
                // begins once this ad closes.
                if (adState.Equals("hide"))
                    OnHide();
                if (adState.Equals("click"))
                    OnClick();
                if (adState.Equals("failed"))
                    OnShowError("Show error");
                if (adState.Equals("available"))
                    OnLoadSuccess();
                if (adState.Equals("fetch_failed"))
                    OnLoadError("Load error");
            };
        }
    }
}
