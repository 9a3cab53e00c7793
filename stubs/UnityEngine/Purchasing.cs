// Stand-in for Unity IAP (billing): Initialize reports the store ready to the listener; every
// purchase and restore answers unpaid. Only a test's own call to ApprovePurchase makes it approve a
// purchase, to reach the listener's ProcessPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreController { void InitiatePurchase(string productId); }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, ProductType> products = new Dictionary<string, ProductType>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products[id] = type; return this; }
    }

    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener listener;
            internal ConfigurationBuilder builder;

            internal Product Find(string id)
            {
                builder.products.TryGetValue(id, out var type);
                return new Product { definition = new ProductDefinition { id = id, type = type } };
            }

            public void InitiatePurchase(string productId) { listener.OnPurchaseFailed(Find(productId), PurchaseFailureReason.PaymentDeclined); }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            public void RestoreTransactions(Action<bool> callback) { callback(false); }
        }

        static Store _store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            _store = new Store { listener = listener, builder = builder };
            // The listener gets OnInitialized before Initialize returns in this stub; Unity IAP
            // reports it later, once the store has answered.
            listener.OnInitialized(_store, _store);
        }

        /// <summary>For tests only: approves a purchase of the product, as a paid store would.</summary>
        public static PurchaseProcessingResult ApprovePurchase(string productId)
        {
            return _store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = _store.Find(productId) });
        }
    }
}
