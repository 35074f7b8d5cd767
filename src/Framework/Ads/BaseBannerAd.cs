using UnityEngine;
using UnityEngine.Assertions;

namespace DorreMex.Framework.Ads
{
    /// <summary>
    /// A banner can be shown or hidden repeatedly; Show before it is ready is remembered and
    /// carried out on load.
    /// </summary>
    public abstract class BaseBannerAd : BaseAd
    {
        protected bool m_Shown = false;

        //NOTE: Test this, since this comes from AdMob
        //If shown was called before it was loaded, show it right away when it loads
        private bool m_ShowOnLoad = false;

        public bool Shown { get { return m_Shown; } }

        public BaseBannerAd(AdManager manager, bool shouldManageRequests)
            : base(manager, AdManager.AdType.Banner, shouldManageRequests)
        {
        }

        protected abstract void ProviderLoad(string tag = AdManager.DEFAULT_TAG);

        protected abstract void ProviderShow(string tag = AdManager.DEFAULT_TAG);

        protected abstract void ProviderHide();

        public abstract void Destroy();

        protected override void _Load(string tag = AdManager.DEFAULT_TAG)
        {
            //To prevent Ad platform logic (eg Heyzap) from handling something that's loading or loaded - eg. banners exclusion
            if (m_LoadInProgress || m_Ready) return;

            // The tag is not passed on, so the platform load always uses the default tag.
            ProviderLoad();
            m_LoadInProgress = true;
        }

        //Returns whether or not ad is shown
        protected override bool _Show(string tag = AdManager.DEFAULT_TAG)
        {
            
            if (!m_Shown)
            {
                if (m_Ready)
                {
                    m_Shown = true;
                    m_ShowOnLoad = false;
                    // Passes no tag, so the tag stored by Show is not forwarded to the platform.
                    ProviderShow();
                    return true;
                }
                else
                {
                    // Returns false even though the banner will appear later once it loads.
                    m_ShowOnLoad = true;
                }
            }
            return false;

        }
        protected override void _Hide()
        {
            if (m_Shown)
            {
                ProviderHide();
                m_Shown = false;
            }
            else if (m_ShowOnLoad)
            {
                // A hide before the banner loads cancels the show it had queued.
                m_ShowOnLoad = false;
            }
        }

        // Ready is actually not a thing - handled 
        protected override void OnLoadSuccess()
        {
            base.OnLoadSuccess();

            //If banner is to be shown immediately, show it upon load
            if (m_ShowOnLoad)
            {
                // The show request from before the load is repeated here with the default tag.
                Show();
            }

            
        }

        //Banners don't really need load errors, they theoretically always work?

        // Debug
        public override string GetDebugInfo()
        {
            return "[" + m_AdType + "] Ready: " + m_Ready + "| Shown: " + m_Shown + " | LoadInProgress: " + m_LoadInProgress + "(" + m_WaitForRequestClock.ToString("F2") + ")\n";
        }
    }
}
