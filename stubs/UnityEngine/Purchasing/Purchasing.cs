// Stand-in for Unity IAP: products come from the builder, billing answers unpaid unless a test approves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PayoutType { Other, Currency, Item, Resource }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class PayoutDefinition
    {
        public PayoutDefinition(string typeString, string subtype, double quantity, string data)
        {
            this.typeString = typeString;
            this.subtype = subtype;
            this.quantity = quantity;
            this.data = data;
        }

        public PayoutType type { get { return Enum.TryParse(typeString, true, out PayoutType t) ? t : PayoutType.Other; } }
        public string typeString { get; private set; }
        public string subtype { get; private set; }
        public double quantity { get; private set; }
        public string data { get; private set; }
    }

    public class IDs
    {
        // Store-specific ids matter only to a real store.
        public void Add(string id, params string[] stores) { }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type, IEnumerable<PayoutDefinition> payouts)
        {
            this.id = id;
            this.type = type;
            this.payouts = payouts ?? new PayoutDefinition[0];
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
        public IEnumerable<PayoutDefinition> payouts { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs, IEnumerable<PayoutDefinition> payouts)
        {
            products.Add(new ProductDefinition(id, type, payouts));
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls OnInitialized before returning and never OnInitializeFailed; Unity IAP reports one
        /// of them later. Prices come from the catalog entry with the same id, or are null.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var catalog = ProductCatalog.LoadDefaultCatalog().allValidProducts;
            var all = builder.products.Select(d => new Product { definition = d,
                metadata = new ProductMetadata { localizedPriceString = catalog.FirstOrDefault(c => c.id == d.id)?.price } });
            var store = new StandInStore(listener, all.ToArray());
            listener.OnInitialized(store, store);
        }
    }

    // The store behind UnityPurchasing: no payment ever goes through, save one a test approves.
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool approveNext;
        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, Product[] all)
        {
            this.listener = listener;
            products = new ProductCollection { all = all };
        }

        // For tests only: the next InitiatePurchase goes to ProcessPurchase instead of failing.
        public static void ApproveNextPurchase() { approveNext = true; }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            var product = Array.Find(products.all, p => p.definition.id == productId);
            // Each call uses up the test approval, found or not; an unknown id then fails with
            // ProductUnavailable and a null product, any other unapproved id with PaymentDeclined.
            bool approved = approveNext && product != null;
            approveNext = false;
            Action deliver = () =>
            {
                // The returned result is ignored, so Pending holds nothing open as Unity IAP
                // would.
                if (approved)
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else
                    listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            };
            // Billing answers asynchronously, as the real store does: the result comes on a later frame.
            if (listener is MonoBehaviour mb) mb.StartCoroutine(NextFrame(deliver)); else deliver();
        }

        static IEnumerator NextFrame(Action deliver) { yield return null; deliver(); }

        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

        /// <summary>
        /// Reports success at once and restores no purchase through ProcessPurchase, unlike a real
        /// Apple store.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback(true); }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // IAPStore imports this namespace; receipt validation is not used.
    public class IAPSecurityException : Exception { }
}
