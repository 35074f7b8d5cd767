/*
 * Fixes the interstitial base to the VideoInterstitial type with the video flag true, passing the
 * max-count and every arguments through unchanged.
 */
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public abstract class BaseVideoInterstitialAd : BaseInterstitialAd
    {
        public BaseVideoInterstitialAd(AdManager manager, bool shouldManageRequests, int interstitialMaxCount, int interstitialEvery)
                   : base(manager, AdManager.AdType.VideoInterstitial, shouldManageRequests, true, interstitialMaxCount, interstitialEvery)
        {
        }
    }

}
