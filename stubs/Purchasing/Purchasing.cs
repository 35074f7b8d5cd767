// Stand-in for the Unity IAP billing service (not Unity's code): no store is reached. It
// initializes with the products the app configures, priced from the IAP catalogue, and answers
// on a later frame. It answers unpaid: a purchase fails and a restore finds nothing, unless a
// test's own call sets paymentsAccepted (or adds to ownedProducts).
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public partial interface IPurchasingModule { }
    public abstract partial class AbstractPurchasingModule : IPurchasingModule { }
    public partial interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }

    public partial class StandardPurchasingModule : AbstractPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public partial class IDs
    {
        internal readonly Dictionary<string, string> m_ByStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) m_ByStore[s] = id; }
    }

    public partial class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored in this stub, unlike Unity IAP, where they supply the store that
        /// the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The storeIDs argument is dropped in this stub, unlike Unity IAP, which keeps the
            // per-store ids for the product; only the id and type are kept here.
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public partial class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public partial class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public partial class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public partial class ProductCollection
    {
        internal readonly List<Product> m_Products = new List<Product>();
        public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
    }

    public partial class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public partial interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public partial interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public partial interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public partial interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public abstract partial class UnityPurchasing
    {
        /// <summary>Stand-in only, for tests: while false (the default) the store refuses every
        /// payment with refusalReason; while true a purchase is paid and joins ownedProducts.</summary>
        public static bool paymentsAccepted;
        public static PurchaseFailureReason refusalReason = PurchaseFailureReason.PaymentDeclined;
        /// <summary>Stand-in only: the ids this store account has paid for; a restore finds them.</summary>
        public static readonly HashSet<string> ownedProducts = new HashSet<string>();

        static UnityPurchasing()
        {
            EngineLoop.OnReset += () =>
            {
                paymentsAccepted = false;
                refusalReason = PurchaseFailureReason.PaymentDeclined;
                ownedProducts.Clear();
            };
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            var prices = new Dictionary<string, string>();
            foreach (ProductCatalogItem item in ProductCatalog.LoadDefaultCatalog().allProducts) prices[item.id] = item.price;
            foreach (ProductDefinition d in builder.m_Products)
            {
                prices.TryGetValue(d.id, out string price);
                // The price text comes from the catalogue, or is empty if the catalogue lists no
                // price, and every product is available, unlike Unity IAP, where both come from
                // the store's answer.
                store.products.m_Products.Add(new Product { definition = d, availableToPurchase = true, metadata = new ProductMetadata { localizedPriceString = price ?? "" } });
            }
            ServiceAnswers.Post(() => listener.OnInitialized(store, store));
        }

        private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener m_Listener;
            public Store(IStoreListener listener) { m_Listener = listener; }
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                ServiceAnswers.Post(() =>
                {
                    if (!paymentsAccepted) { m_Listener.OnPurchaseFailed(product, refusalReason); return; }
                    ownedProducts.Add(product.definition.id);
                    // The result of ProcessPurchase is ignored in this stub, unlike Unity IAP,
                    // where Pending leaves the transaction open until ConfirmPendingPurchase is
                    // called on the controller.
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

            public void RestoreTransactions(Action<bool> callback)
            {
                ServiceAnswers.Post(() =>
                {
                    foreach (Product p in products.m_Products)
                        if (ownedProducts.Contains(p.definition.id)) m_Listener.ProcessPurchase(new PurchaseEventArgs(p));
                    callback(true);
                });
            }
        }
    }
}
