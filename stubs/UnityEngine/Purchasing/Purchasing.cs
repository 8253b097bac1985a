// Stand-in for Unity IAP's (UnityEngine.Purchasing) listener, controller and extension interfaces,
// its enums and purchase arguments: what StoreManager and the horse cards use.
using System;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    /// <summary>
    /// This stub's controller has only products and InitiatePurchase(Product); Unity IAP's also has
    /// ConfirmPendingPurchase, so a Pending result cannot be confirmed here.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product i_tProduct) { purchasedProduct = i_tProduct; }

        public Product purchasedProduct { get; private set; }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>A store module handed to ConfigurationBuilder.Instance.</summary>
    public interface IPurchasingModule { }
}
