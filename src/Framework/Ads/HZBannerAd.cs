/*
 * Adapts the Heyzap banner to the shared banner base. Loading marks the banner ready at once
 * without any network request. Showing and hiding call Heyzap with stored position options. A
 * display listener registered in the constructor turns Heyzap's loaded, error and click states
 * into the base success, error and click callbacks.
 */
using Heyzap;
using UnityEngine;

namespace DorreMex.Framework.Ads
{
    public class HZBannerAd : BaseBannerAd
    {
        private HZBannerShowOptions m_ShowOptions;

        /// <summary>
        /// Passes false for request management, so the base Update never schedules a retry after a
        /// load error.
        /// </summary>
        public HZBannerAd(AdManager manager, string position)
            :base(manager, false)
        {
            m_ShowOptions = new HZBannerShowOptions {Position = position };

            //Set display listener immediately
            Heyzap.HZBannerAd.SetDisplayListener(GetDisplayListener());
        }

        public override void Destroy()
        {
            Heyzap.HZBannerAd.Destroy();
        }

        protected override void ProviderLoad(string tag = AdManager.DEFAULT_TAG)
        {
            //Implement "fetch failed" and "available" status....
            //Fire away ready
            m_Ready = true;
        }

        protected override void ProviderShow(string tag = AdManager.DEFAULT_TAG)
        {
            // The tag is written into the one shared options object before each show, so it keeps
            // whichever tag was used last.
            m_ShowOptions.Tag = tag;
            Heyzap.HZBannerAd.ShowWithOptions(m_ShowOptions);
        }

        protected override void ProviderHide()
        {
            Heyzap.HZBannerAd.Hide();
        }

        //Callbacks to internal events
        private Heyzap.HZBannerAd.AdDisplayListener GetDisplayListener()
        {
            return (adState, adTag) =>
            {
                if (adState == "loaded")
                {
                    // A Heyzap banner appears when it loads while shown.
                    if (m_Shown) OnShow();
                    OnLoadSuccess();
                }
                if (adState == "error")
                    OnLoadError("Load error");
                if (adState == "click")
                    OnClick();
            };
        }
    }
    
}
