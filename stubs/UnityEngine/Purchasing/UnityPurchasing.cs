// Stand-in for Unity IAP's entry points (UnityEngine.Purchasing): StandardPurchasingModule,
// ConfigurationBuilder and UnityPurchasing.Initialize, with the billing service behind them. A service:
// it prints what reaches it ([store] ...). It initialises with the products it is given, priced from
// UnityPurchasing.localizedPrices (the store console's catalogue, filled by the host; no entry, empty
// price). A purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) unless a test has set
// UnityPurchasing.testPurchasesPass; then ProcessPurchase is called and the product has a receipt.
// Answers come in the next frame's Update, as the store answers from outside the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule ms_tInstance = new StandardPurchasingModule();

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return ms_tInstance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_tProducts = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!m_tProducts.Exists(p => p.id == id)) m_tProducts.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store console's catalogue, filled by the host: product id (any case) to localized price string.</summary>
        public static readonly Dictionary<string, string> localizedPrices = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Off by default; only a test sets it, to let purchases be paid.</summary>
        public static bool testPurchasesPass;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            ProductDefinition[] tDefinitions = builder.m_tProducts.ToArray();
            Console.WriteLine(string.Format("[store] initialize {0}", string.Join(", ", tDefinitions.Select(d => d.id + " (" + d.type + ")"))));
            StoreCallbacks.Post(listener, () =>
            {
                if (tDefinitions.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Product[] tProducts = tDefinitions.Select(d =>
                    new Product(d, new ProductMetadata(localizedPrices.TryGetValue(d.id, out string sPrice) ? sPrice : ""))).ToArray();
                StoreController tController = new StoreController(listener, new ProductCollection(tProducts));
                listener.OnInitialized(tController, tController);
            });
        }

        /// <summary>For the host or a test: purchases unpaid again and the catalogue empty.</summary>
        public static void Reset()
        {
            testPurchasesPass = false;
            localizedPrices.Clear();
        }
    }

    sealed class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static int ms_iTransactions;
        readonly IStoreListener m_tListener;
        Product m_tPending;

        internal StoreController(IStoreListener i_tListener, ProductCollection i_tProducts)
        {
            m_tListener = i_tListener;
            products = i_tProducts;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            string sId = product == null ? null : product.definition.id;
            PurchaseFailureReason eReason = PurchaseFailureReason.PaymentDeclined;
            if (product == null || products.WithID(sId) != product || !product.availableToPurchase) eReason = PurchaseFailureReason.ProductUnavailable;
            else if (m_tPending != null) eReason = PurchaseFailureReason.ExistingPurchasePending;
            else
            {
                m_tPending = product;
                if (UnityPurchasing.testPurchasesPass)
                {
                    string sTransaction = "transaction-" + ++ms_iTransactions;
                    Console.WriteLine(string.Format("[store] purchase {0} at '{1}': paid, {2}", sId, product.metadata.localizedPriceString, sTransaction));
                    StoreCallbacks.Post(m_tListener, () =>
                    {
                        m_tPending = null;
                        product.transactionID = sTransaction;
                        product.m_sReceipt = string.Format("{{\"Store\":\"GooglePlay\",\"TransactionID\":\"{0}\",\"Payload\":\"{1}\"}}", sTransaction, sId);
                        m_tListener.ProcessPurchase(new PurchaseEventArgs(product));
                    });
                    return;
                }
            }
            Console.WriteLine(string.Format("[store] purchase {0}: {1} ({2})", sId, eReason == PurchaseFailureReason.PaymentDeclined ? "unpaid" : "refused", eReason));
            StoreCallbacks.Post(m_tListener, () =>
            {
                if (eReason == PurchaseFailureReason.PaymentDeclined) m_tPending = null;
                m_tListener.OnPurchaseFailed(product, eReason);
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T tExtension ? tExtension : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[store] restore transactions");
            StoreCallbacks.Post(m_tListener, () => callback(true));
        }
    }

    /// <summary>Delivers the store's answers in the next Update, not to a listener that was destroyed.</summary>
    sealed class StoreCallbacks : MonoBehaviour
    {
        static StoreCallbacks ms_tInstance;
        readonly Queue<Action> m_tPending = new Queue<Action>();

        internal static void Post(IStoreListener i_tListener, Action i_tAnswer)
        {
            if (ms_tInstance == null)
            {
                GameObject tObject = new GameObject("StoreCallbacks");
                DontDestroyOnLoad(tObject);
                ms_tInstance = tObject.AddComponent<StoreCallbacks>();
            }
            ms_tInstance.m_tPending.Enqueue(() =>
            {
                if (!(i_tListener is Object tObject) || tObject != null) i_tAnswer();
            });
        }

        private void Update()
        {
            for (int i = m_tPending.Count; i > 0; i--) m_tPending.Dequeue()();
        }
    }
}
