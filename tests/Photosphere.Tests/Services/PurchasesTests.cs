/*
 * Checks IAPManager's purchase and restore flows through RecordingShop, an app store subclass that
 * records each reported outcome as a string. The shop initializes over its first frames, so calls
 * made before then fail differently from later ones. UnityPurchasing.paymentsAccepted decides
 * whether a buy succeeds, ownedProducts decides what a restore finds, and Application.platform
 * decides whether restore is supported.
 */
using System.Collections.Generic;
using DorreMex.Framework.NativeTools;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Photosphere.Tests.Services.ServiceScene;

namespace Photosphere.Tests.Services
{
    /// <summary>An app's store: records the outcomes IAPManager reports.</summary>
    public class RecordingShop : IAPManager<RecordingShop>
    {
        /// <summary>
        /// Outcomes in report order, for example "bought removeads", "failed PaymentDeclined" or
        /// "restore OK 1".
        /// </summary>
        public readonly List<string> outcomes = new List<string>();

        protected override void OnPurchaseSuccess(Product product, bool isRestore) { outcomes.Add((isRestore ? "restored " : "bought ") + product.definition.id); }
        protected override void OnPurchaseFailed(PurchaseFailureReason reason) { outcomes.Add("failed " + reason); }
        protected override void OnRestorePurchase(RestorePurchaseResult result, int count) { outcomes.Add("restore " + result + " " + count); }

        public static RecordingShop Open()
        {
            var go = new GameObject("Shop");
            // Unity does not wake a component added to an inactive object, so
            // m_RestorePurchasesButtons is set before the shop starts on activation.
            go.SetActive(false);
            RecordingShop shop = go.AddComponent<RecordingShop>();
            shop.m_RestorePurchasesButtons = new List<GameObject>();
            go.SetActive(true);
            return shop;
        }
    }

    [Collection("Engine")]
    public class PurchasesTests
    {
        [Fact]
        public void PurchaseIsPricedFromTheCatalogueAndRefusedUnpaid()
        {
            Fresh();
            RecordingShop shop = RecordingShop.Open();
            // Two frames finish initialization, after which the price comes from the catalogue.
            EngineLoop.RunFrames(2);
            Assert.True(shop.IsInitialized);
            Assert.Equal("$1.99", shop.GetPrice("removeads"));

            shop.BuyProduct("removeads");
            EngineLoop.RunFrame();
            // Without paymentsAccepted the buy is declined.
            Assert.Equal(new[] { "failed PaymentDeclined" }, shop.outcomes);
        }

        [Fact]
        public void PurchaseOutcomes()
        {
            Fresh();
            RecordingShop shop = RecordingShop.Open();
            // A buy made before initialization fails with PurchasingUnavailable; after
            // initialization an unknown id fails with ProductUnavailable.
            shop.BuyProduct("removeads");
            EngineLoop.RunFrames(2);
            shop.BuyProduct("unknown");
            UnityPurchasing.paymentsAccepted = true;
            shop.BuyProduct("removeads");
            EngineLoop.RunFrame();
            Assert.Equal(new[] { "failed PurchasingUnavailable", "failed ProductUnavailable", "bought removeads" }, shop.outcomes);
        }

        [Fact]
        public void RestoreOutcomes()
        {
            Fresh();
            RecordingShop shop = RecordingShop.Open();
            // Restore before initialization reports NotInitialized. After it, restore is
            // unsupported on the platform left by Fresh() and succeeds on iPhone: the count is 0
            // with nothing owned, then removeads is restored and counted as 1.
            shop.RestorePurchases();
            EngineLoop.RunFrames(2);
            shop.RestorePurchases();
            Application.platform = RuntimePlatform.IPhonePlayer;
            shop.RestorePurchases();
            EngineLoop.RunFrame();
            UnityPurchasing.ownedProducts.Add("removeads");
            shop.RestorePurchases();
            EngineLoop.RunFrame();
            Assert.Equal(new[] { "restore NotInitialized 0", "restore UnsupportedPlatform 0", "restore OK 0", "restored removeads", "restore OK 1" }, shop.outcomes);
        }
    }
}
