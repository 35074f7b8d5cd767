/*
 * Adapts Heyzap video ads to the BaseVideoInterstitialAd flow. The base class decides when to load
 * and show, and calls ProviderLoad and ProviderShow for that. The Heyzap display listener set in
 * the constructor carries each fetch and show result back as a base-class callback.
 */
using UnityEngine;
using Heyzap;

namespace DorreMex.Framework.Ads
{
    public class HZVideoInterstitialAd : BaseVideoInterstitialAd
    {
        public HZVideoInterstitialAd(AdManager manager, int interstitialMaxCount, int interstitialEvery)
            :base(manager, true, interstitialMaxCount, interstitialEvery)
        {
            // Set before any fetch, so a fetch result that arrives before the first show still
            // reaches OnLoadSuccess or OnLoadError.
            HZVideoAd.SetDisplayListener(GetDisplayListener());
        }

        protected override void ProviderLoad(string tag = AdManager.DEFAULT_TAG)
        {
            HZVideoAd.Fetch();
        }

        protected override void ProviderShow(string tag = AdManager.DEFAULT_TAG)
        {
            // Showing is only expected after an "available" state; otherwise it logs and returns,
            // and no callback reaches the base class.
            if (!HZVideoAd.IsAvailable())
            {
                Debug.LogError("Flow error in ad management!");
                return;
            }
            // Only a non-default tag is passed on to Heyzap, through HZShowOptions.
            if(tag == AdManager.DEFAULT_TAG)
                HZVideoAd.Show();
            else
            {
                HZShowOptions outOptions = new HZShowOptions { Tag = tag };
                HZVideoAd.ShowWithOptions(outOptions);
            }
        }

        private HZVideoAd.AdDisplayListener GetDisplayListener()
        {
            // Each state string is checked on its own and adTag is ignored; a state not listed
            // here triggers nothing.
            return (adState, adTag) =>
            {
                if (adState.Equals("show"))
                    OnShow();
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
