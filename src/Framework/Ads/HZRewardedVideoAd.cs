/*
 * Connects the shared rewarded-video flow to Heyzap's incentivized ads. Loading fetches by tag,
 * and showing goes through Heyzap only when it reports an ad available. The listener set in the
 * constructor maps Heyzap state strings onto the base show, hide, click, load and reward
 * callbacks.
 */
using UnityEngine;
using Heyzap;

namespace DorreMex.Framework.Ads
{
    public class HZRewardedVideoAd : BaseRewardedVideoAd
    {
        /// <summary>
        /// Passes true, so the base Update reloads about ten seconds after a fetch failure.
        /// </summary>
        public HZRewardedVideoAd(AdManager manager)
            :base(manager, true)
        {
            HZIncentivizedAd.SetDisplayListener(GetDisplayListener());
        }

        protected override void ProviderLoad(string tag = AdManager.DEFAULT_TAG)
        {
            HZIncentivizedAd.Fetch(tag);
        }

        protected override void ProviderShow(string tag = AdManager.DEFAULT_TAG)
        {
            if(!HZIncentivizedAd.IsAvailable())
            {
                Debug.LogError("Flow error in ad management!");
                return;
            }
            if(tag == AdManager.DEFAULT_TAG)
                HZIncentivizedAd.Show();
            else
            {
                HZIncentivizedShowOptions outOptions = new HZIncentivizedShowOptions { Tag = tag };
                HZIncentivizedAd.ShowWithOptions(outOptions);
            }
        }

        private HZIncentivizedAd.AdDisplayListener GetDisplayListener()
        {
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
                // The completion state only sets the reward flag; the reward callback receives
                // that flag later, when the hide state arrives.
                if (adState.Equals("incentivized_result_complete"))
                    OnRewardSuccess();
            };
        }
    }
}
