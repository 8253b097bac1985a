/*
 * Wraps Unity IAP for the configured product list. Update keeps starting initialization while the
 * store is not ready and the network is reachable. OnInitialized stores the controller and
 * extension provider, which together mark the store as ready, and raises m_tStoreEvent for each
 * purchasable product. BuyProduct stores one pending callback and Purchase looks the product up by
 * its lower-cased id. HandleResult delivers the outcome once and then clears it, whether the
 * outcome comes at once or later from ProcessPurchase or OnPurchaseFailed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Events;

public class StoreManager : MonoBehaviour, IStoreListener
{
    [Serializable]
    public struct TIapProduct
    {
        public ProductType m_eProductType;
        public string m_sIapName;
    }

    [Serializable]
    public class StoreEvent : UnityEvent<Product> { }

    [SerializeField] public TIapProduct[] m_tIapProducts;
    [SerializeField] public StoreEvent m_tStoreEvent;

    /// <summary>
    /// Set in Awake, so if a second StoreManager wakes it replaces the first as Instance.
    /// </summary>
    public static StoreManager Instance { get; private set; }
    private IExtensionProvider m_tExtensionProvider;
    private IStoreController m_tStoreController;

    private bool m_bIsInitializing;
    /// <summary>
    /// Holds at most one pending callback; a later BuyProduct overwrites an unreported one, so only
    /// the latest caller hears a result.
    /// </summary>
    private Action<EStoreResult> m_tCallback;

    void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // An empty product list never starts initialization. OnInitializeFailed clears the
        // initializing flag, so a failed attempt is retried on the next frame with network access.
        if(!IsInitialized() && !IsInitializing() && m_tIapProducts.Length > 0 && Application.internetReachability != NetworkReachability.NotReachable)
            Initialize();
    }

    void Initialize()
    {
        if (!IsInitialized())
        {
            var module = StandardPurchasingModule.Instance();

            var builder = ConfigurationBuilder.Instance(module);

            for(int i=0; i< m_tIapProducts.Length; i++)
            {
                // Names are lower-cased here and again in Purchase, so "Coins" and "coins" map to
                // the same product id; the ids registered with the store must match that
                // lower-case form.
                builder.AddProduct(m_tIapProducts[i].m_sIapName.ToLower(), m_tIapProducts[i].m_eProductType);
                Debug.Log(string.Format("IAP: Adding {0}.", m_tIapProducts[i].m_sIapName));
            }
            // Clearing both keeps IsInitialized false until OnInitialized supplies fresh ones.
            m_tExtensionProvider = null;
            m_tStoreController = null;
            UnityPurchasing.Initialize(this, builder);

            // This flag stops Update from starting a second initialization while this one is
            // pending.
            m_bIsInitializing = true;
            Debug.Log("IAP: Initializing...");
        }
    }

    public void RestorePurchases()
    {
        if (IsInitialized())
        {
            // Restore runs only on iPhone and macOS players; on any other platform it only logs an
            // error.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            { 
                Debug.Log("IAP: Restoring purchases...");   

                var apple = m_tExtensionProvider.GetExtension<IAppleExtensions>();

                apple.RestoreTransactions((bool bResult) =>
                {
                    if(!bResult)
                        Debug.Log("IAP: Restoring purchases complete.");
                });
            }
            else
            {
                Debug.LogError("IAP: Fail. Platform not supported");
            }
        }
        else
        {
            Debug.LogError("IAP: Fail. Not initialized.");
        }   
    }
    #region Buy
    public void BuyProduct(string i_sIapName, Action<EStoreResult> i_tCallback)
    {
        Debug.Log(string.Format("IAP: Attempting to purchase: {0}.", i_sIapName));
        m_tCallback = i_tCallback;

        Purchase(i_sIapName);
    }
    public void BuyProduct(string i_sIapName)
    {
        Debug.Log(string.Format("IAP: Attempting to purchase: {0}.", i_sIapName));
        // Clearing the field keeps a callback from an earlier call from receiving this purchase's
        // result.
        m_tCallback = null;

        Purchase(i_sIapName);
    }
    void Purchase(string i_sIapName)
    {
        try
        {
            if (IsInitialized())
            {
                //Reformat name to ios identifier
                var sIapId = i_sIapName.ToLower();

                // DEBUG
                var test = m_tStoreController.products;
                // Logs the ids of every product known to the controller, for diagnosis only.
                foreach (var product in test.all)
                {
                    Debug.Log("Found iap transaction id = " + product.transactionID);
                    Debug.Log("Found iap store specific id = " + product.definition.storeSpecificId);
                    Debug.Log("Found iap id = " + product.definition.id);
                }

                Product tProduct = m_tStoreController.products.WithID(sIapId);
                // A null product means the lower-cased name was not registered in Initialize.
                if (tProduct != null && tProduct.availableToPurchase)
                {
                    //Check we have not already bought item if non-consumable
                    if (!tProduct.hasReceipt)
                    {
                        Debug.Log(string.Format("IAP: Purchasing product: {0}.", tProduct.definition.id));

                        // The outcome arrives later through ProcessPurchase or OnPurchaseFailed,
                        // and both of those call HandleResult.
                        m_tStoreController.InitiatePurchase(tProduct);
                    }
                    else
                    {
                        // A receipt already held is reported straight away, without contacting the
                        // store.
                        HandleResult(EStoreResult.AlreadyPurchased);
                    }
                }
                else
                {
                    Debug.LogError("IAP: Fail. Product does not exist or was not available to purchase.");
                    HandleResult(EStoreResult.Failed);
                }
            }
            else
            {
                Debug.LogError("IAP: Fail. Not initialized.");
                HandleResult(EStoreResult.Failed);
            }
        }
        catch(Exception e)
        {
            // Any exception during lookup or InitiatePurchase becomes Failed, so the caller's
            // callback still fires.
            Debug.LogError(string.Format("IAP: Fail. Exception during purchase: {0}.", e));
            HandleResult(EStoreResult.Failed);
        }
    }
    #endregion
    #region IStoreListener
    public void OnInitialized(IStoreController i_tStoreController, IExtensionProvider i_tExtensionProvider)
    {
        Debug.Log("IAP: Initialize success.");
        m_tExtensionProvider = i_tExtensionProvider;
        m_tStoreController = i_tStoreController;

        //Check available products and add to wrapper
        foreach (Product product in m_tStoreController.products.all)
        {
			if (product.availableToPurchase) {
				Debug.Log (string.Format ("IAP: Product saved = {0} - {1} - {2} - {3} - {4}.", 
					product.definition.id, 
					product.metadata.localizedTitle,
					product.metadata.localizedDescription,
					product.metadata.localizedPriceString,
					product.hasReceipt));

				// Fired once per available product, so listeners can show its localized title and
				// price.
				if (m_tStoreEvent != null)
					m_tStoreEvent.Invoke (product);
			} else {
				Debug.LogError (string.Format ("IAP: Product {0} not available to purchase.", product.definition.id));
			}
        }
        // Cleared only after every product has been reported to listeners.
        m_bIsInitializing = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("IAP: Initialize fail.");
        m_bIsInitializing = false;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs i_tArgs)
    {
        Debug.Log(string.Format("IAP: Success. {0}.", i_tArgs.purchasedProduct.definition.id));
        // The Success result goes to whatever callback is pending. A purchase the store delivers
        // without a BuyProduct call finds no callback, or finds the callback of a different
        // pending purchase.
        HandleResult(EStoreResult.Success);

        // Complete tells Unity IAP the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i_tProduct, PurchaseFailureReason i_eReason)
    {
        Debug.LogError(string.Format("IAP: Fail. {0}. Reason = {1}.", i_tProduct.definition.id, i_eReason));
        HandleResult(EStoreResult.Failed);
    }
    #endregion
    #region Helper Functions
    private void HandleResult(EStoreResult i_eStoreResult)
    {
        if (m_tCallback != null)
            m_tCallback(i_eStoreResult);

        // Clearing the callback after calling it means each callback fires at most once.
        m_tCallback = null;
    }

    public bool IsInitialized()
    {
        // Both references are non-null only after OnInitialized has run for the current attempt.
        return m_tStoreController != null && m_tExtensionProvider != null;
    }

    public bool IsInitializing()
    {
        return m_bIsInitializing;
    }
    #endregion
}
