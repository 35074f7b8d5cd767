using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using DorreMex.Framework.PatternsAndStructures;

namespace DorreMex.Framework.NativeTools
{
    /// <summary>
    /// IAP manager.
    /// - Handle the purchase of multiple IAP;
    /// - handle -with interaction- or -without- the user restoring purchases
    /// </summary>
    public abstract class IAPManager<T> : SingletonMonoBehaviour<T>, IStoreListener where T:MonoBehaviour
    {

		/// <summary>
		/// Reported through OnRestorePurchase. Only OK carries a restored item count.
		/// </summary>
		public enum RestorePurchaseResult {
			NotInitialized,
			CouldNotVerify,
			UnsupportedPlatform,
			OK
		}

		#region FIELDS

		//-----------------
		// FIELDS
		//-----------------
		public List<GameObject> m_RestorePurchasesButtons;

		private IStoreController m_StoreController;
		private IExtensionProvider m_StoreExtensionProvider;

		private bool m_FromBuyProcess = false;
		private int m_RestoredItemsCount = 0;

		protected System.Action<bool> m_CustomPurchaseCallback;

		#endregion

		#region PURCHASE EVENTS

		//-----------------
		// PURCHASE EVENTS
		//-----------------
		/// <summary>
		/// Called when a purchase is successful.
		/// </summary>
		/// <param name="product">Product.</param>
		/// <param name="isRestore">If set to <c>true</c> is restore.</param>
		protected abstract void OnPurchaseSuccess(Product product, bool isRestore);

		/// <summary>
		/// Called when the purchase failed.
		/// </summary>
		/// <param name="reason">Reason.</param>
		protected abstract void OnPurchaseFailed(PurchaseFailureReason reason);

		/// <summary>
		/// Called when the user restores his purchases
		/// </summary>
		/// <param name="result">See RestorePurchaseResult from this class.</param>
		/// <param name="productRestoredCount">Product restored count.</param>
		protected abstract void OnRestorePurchase(RestorePurchaseResult result, int productRestoredCount);

		#endregion

		#region MONOBEHAVIOUR EVENTS

		//----------------------
		// MONOBEHAVIOUR EVENTS
		//----------------------
		public virtual void Awake()
		{
			// The list must be assigned with no null entries, and the buttons start hidden.
			for (int i = 0; i < m_RestorePurchasesButtons.Count; i++)
			{
				m_RestorePurchasesButtons[i].SetActive(false);
			}
		}

		public virtual void Start()
		{
			InitializePurchasing();
		}

		#endregion

		#region GENERAL INITIALIZATION

		//-----------------------
		// GENERAL INITIALIZATION
		//-----------------------
		/// <summary>
		/// Initializes the purchasing.
		/// </summary>
		public void InitializePurchasing()
		{
			if (IsInitialized)
			{
				return;
			}

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			foreach (ProductCatalogItem item in ProductCatalog.LoadDefaultCatalog().allProducts)
			{
				// Products with store-specific IDs register each of them; otherwise the catalog id
				// is used on every store.
				if (item.allStoreIDs.Count > 0)
				{
					var ids = new IDs();
								
					foreach (StoreID storeId in item.allStoreIDs) 
					{
						ids.Add(storeId.id, storeId.store);
					}
								
					builder.AddProduct(item.id, item.type, ids);
				}
				else
				{
					builder.AddProduct(item.id, item.type);
				}
			}

			// Initialization is asynchronous; the outcome arrives in OnInitialized or
			// OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Is the manager initialized ?
		/// </summary>
		public bool IsInitialized
		{
			get { return m_StoreController != null && m_StoreExtensionProvider != null; }
		}

		#endregion

		#region RESTORE PURCHASE

		//------------------------
		// RESTORE PURCHASE
		//------------------------
		/// <summary>
		/// Call to restore purchases.
		/// </summary>
		public void RestorePurchases()
		{
			// If we haven't set up the Unity Purchasing reference
			if (!IsInitialized)
			{
				// ... we are not initialized.
				InitializePurchasing();

				// Initialization has only just been started, so the caller is told NotInitialized
				// right away and has to retry later.
				Debug.LogError("RestorePurchases FAIL. Not initialized.", null);
				OnRestorePurchase(RestorePurchaseResult.NotInitialized, 0);
				return;
			}

			// If we are running on an Apple device ... (from unity doc)
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				// Reset before the restore because ProcessPurchase counts each transaction
				// replayed while m_FromBuyProcess is false.
				m_RestoredItemsCount = 0;

				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions(RestoreTransactions);
			}
			else
			{
				Debug.LogError("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, null);
				OnRestorePurchase(RestorePurchaseResult.UnsupportedPlatform, 0);
			}
		}

		/// <summary>
		/// RestoreTransactions
		/// </summary>
		/// <param name="result">If set to <c>true</c> result.</param>
		void RestoreTransactions(bool result) {
			// OK can carry a count of 0 when nothing was restored.
			if (result)
			{
				OnRestorePurchase(RestorePurchaseResult.OK, m_RestoredItemsCount);
			}
			else
			{
				OnRestorePurchase(RestorePurchaseResult.CouldNotVerify, 0);
			}
		}

		#endregion

		#region PURCHASE

		//-----------------
		// PURCHASE
		//-----------------
		/// <summary>
		/// To be called from button click (from the code) to make an IAP.
		/// </summary>
		/// <param name="productId">The ID of the product we would like to buy.</param>
		public void BuyProduct(string productId)
		{
			BuyProduct(productId, null);
		}

		/// <summary>
		/// To be called from button click (from the code) to make an IAP.
		/// </summary>
		/// <param name="productId">The ID of the product we would like to buy.</param>
		/// <param name="customPurchaseCallback">Custom purchase callback (can be null).</param>
		public void BuyProduct(string productId, System.Action<bool> customPurchaseCallback)
		{
			// Set before any check so the next ProcessPurchase is treated as a purchase, not a
			// restore. Both failure branches below go through OnPurchaseFailed, which clears it
			// again.
			m_FromBuyProcess = true;
			m_CustomPurchaseCallback = customPurchaseCallback;

			if (IsInitialized)
			{
				// Do we know about the product ?
				Product product = m_StoreController.products.WithID(productId);
								
				if (product != null && product.availableToPurchase)
				{
					// Initiate the purchase flow to buy the product
					m_StoreController.InitiatePurchase(product);
				}
				else
				{
					OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				}
			}
			else
			{
				OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
			}
		}

		/// <summary>
		/// Gets the price from the store.
		/// </summary>
		/// <returns>The price.</returns>
		/// <param name="productID">Product ID.</param>
		public string GetPrice(string productID)
		{
			if (!IsInitialized) {
				Debug.LogWarning("Can't get price of product " + productID + " - System not initialized", null);
				// An empty string stands for an unknown price, both before initialization and for
				// unknown ids.
				return string.Empty;
			}

			var product = m_StoreController.products.WithID(productID);

			if (product == null) {
				Debug.LogError("Unknown product: " + productID, null);
				return string.Empty;
			}

			return product.metadata.localizedPriceString;
		}

		#endregion

		#region STORE LISTENER

		//-----------------
		// STORE LISTENER
		//-----------------
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{

			// Purchasing has succeeded initializing. Collect our Purchasing references.			
			if (!IsInitialized)
			{
				m_StoreController = controller;
				m_StoreExtensionProvider = extensions;
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{

			// Purchasing set-up has failed
			Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error, null);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{

			// restoring purchases
			if (!m_FromBuyProcess)
			{
				// This count is what RestoreTransactions reports on success.
				m_RestoredItemsCount++;
				OnPurchaseSuccess(args.purchasedProduct, true);
			}
			else
			{
				OnPurchaseSuccess(args.purchasedProduct, false);
				// Analytics is logged for new purchases only, not for restores.
				Analytics.Analytics.LogPurchaseEvent(args.purchasedProduct);
				m_FromBuyProcess = false;
			}

			// Complete tells Unity IAP the transaction is finished and will not be delivered
			// again, so OnPurchaseSuccess has to grant the product before returning.
			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Store callback. BuyProduct also calls it with a null product when the purchase cannot
		/// start.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// back to general purchase failed
			OnPurchaseFailed(failureReason);

			m_FromBuyProcess = false;
		}

		#endregion
	}
}
