/*
 * Fixes the interstitial base to the StaticInterstitial type with the video flag false, passing
 * both count limits through unchanged.
 */
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public abstract class BaseStaticInterstitialAd : BaseInterstitialAd
    {
        public BaseStaticInterstitialAd(AdManager manager, bool shouldManageRequests, int interstitialMaxCount, int interstitialEvery)
           : base(manager, AdManager.AdType.StaticInterstitial, shouldManageRequests, false, interstitialMaxCount, interstitialEvery)
        {
        }
    }
}
