/*
 * Reacts to purchase events from the shared IAPManager base by applying the result and telling the
 * user through native popups. Awake calls the base setup and then caches the popups helper and the
 * AdManager on the same GameObject, which the handlers use later. A success for the "removeads"
 * product removes ads and the ad banner, and then shows a purchase or restore message. Failure and
 * restore results are each mapped to a fixed popup text.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using DorreMex.Framework.Ads;
using DorreMex.Framework.NativeTools;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Photosphere
{
    public class PhotosphereIAP : IAPManager<PhotosphereIAP>
    {
        private IPN_Popups m_PopupsHelper;
        private AdManager m_AdManager;

        /* Overriden Monobehaviour */

        public override void Awake()
        {
            // The base Awake runs first, so the manager is set up before the local references are
            // cached.
            base.Awake();
            m_PopupsHelper = PrimitiveNative.Instance.Popups;
            // The AdManager has to sit on the same GameObject, because GetComponent searches only
            // there.
            m_AdManager = GetComponent<AdManager>();
        }

        /* IAP events */

        protected override void OnPurchaseSuccess(Product product, bool isRestore)
        {
            // Only the "removeads" product is handled. A success for any other product id has no
            // effect and shows no popup.
            if (product.definition.id == "removeads")
            {
                m_AdManager.RemoveAds();
                // The ad banner is removed through the ApplicationController2 singleton,
                // separately from AdManager.RemoveAds.
                SingletonMonoBehaviour<ApplicationController2>.Instance.RemoveAdBanner();
                // Both a new purchase and a restore remove the ads, and only the popup text
                // differs between them.
                if(!isRestore)
                { 
                    m_PopupsHelper.ShowPopup("Purchase success", "All ads are now removed from the application. Thank you for your support!", "OK");
                }
                else
                {
                    m_PopupsHelper.ShowPopup("Restore success", "Your previous purchase has been restored. All ads are removed from the application.", "OK");
                }
            }
        }

        protected override void OnPurchaseFailed(PurchaseFailureReason reason)
        {
            // Each listed reason shows its own popup. A reason without a case here shows nothing.
            switch(reason)
            {
                case PurchaseFailureReason.PurchasingUnavailable:
                    m_PopupsHelper.ShowPopup("Purchase failed", "Sorry, the purchasing service is currently unavailable. Please try again later.", "OK");
                    break;
                case PurchaseFailureReason.ExistingPurchasePending:
                    m_PopupsHelper.ShowPopup("Purchase failed", "A purchase was already in progress when this purchase was requested. Please try again later and contact our support if the problem persists.", "OK");
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    m_PopupsHelper.ShowPopup("Purchase failed", "The requested product is unavailable. Please try again later and contact our support if the problem persists.", "OK");
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    m_PopupsHelper.ShowPopup("Purchase failed", "The validation of your receipt has failed. Please try again later and contact our support if the problem persists.", "OK");
                    break;
                // A cancellation by the user is still reported under the "Purchase failed" title.
                case PurchaseFailureReason.UserCancelled:
                    m_PopupsHelper.ShowPopup("Purchase failed", "Purchase was cancelled.", "OK");
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    m_PopupsHelper.ShowPopup("Purchase failed", "Your payment method was refused.", "OK");
                    break;
                case PurchaseFailureReason.Unknown:
                    m_PopupsHelper.ShowPopup("Purchase failed", "An unknown error has occured. Please try again later and contact our support if the problem persists.", "OK");
                    break;
                
            }
        }

        /// <summary>
        /// A restore can report OK and still find nothing. The product count decides whether
        /// success or failure is shown.
        /// </summary>
        protected override void OnRestorePurchase(RestorePurchaseResult result, int productRestoredCount)
        {
            switch(result)
            {
                case RestorePurchaseResult.NotInitialized:
                    m_PopupsHelper.ShowPopup("Restore purchases failed", "The purchasing system has not been correctly initialized. Please check your internet connection and try again.", "OK");
                    break;
                case RestorePurchaseResult.CouldNotVerify:
                    m_PopupsHelper.ShowPopup("Restore purchases failed", "We could not verify your purchases. Please check your internet connection and try again.", "OK");
                    break;
                case RestorePurchaseResult.UnsupportedPlatform:
                    m_PopupsHelper.ShowPopup("Restore purchases failed", "The platform you are using is not supporting restore purchases.", "OK");
                    break;
                case RestorePurchaseResult.OK:
                    // A count of 0 with an OK result is shown as a failure, because no purchase
                    // was found.
                    if(productRestoredCount == 0)
                    {
                        m_PopupsHelper.ShowPopup("Restore purchases failed", "We could not find purchases linked to this account.", "OK");

                    }
                    else
                    { 
                        m_PopupsHelper.ShowPopup("Restore purchases success", "All products restored!", "OK");
                    }
                    break;
            }
        }
    } 
}
