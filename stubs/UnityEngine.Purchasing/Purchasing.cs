// Stands in for Unity IAP (UnityEngine.Purchasing), plainly: the store knows the products the
// ConfigurationBuilder names and answers unpaid. A purchase ends in the listener's OnPurchaseFailed
// unless a test has called StandInStore.SucceedNextPurchase(receipt); then ProcessPurchase gets the
// product with that receipt.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public static class AmazonApps { public const string Name = "AmazonApps"; }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public static class MacAppStore { public const string Name = "MacAppStore"; }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    // Store-specific ids of a product: { id, store names... }.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) _byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _byStore.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The product type and store ids are dropped here; Unity IAP keeps them on the
            // ProductDefinition as type and storeSpecificId.
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }

        public string id { get; private set; }
    }

    /// <summary>
    /// Only the localized price string is known here; Unity IAP's metadata also gives the price,
    /// currency code, title and description.
    /// </summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, string price, string receipt)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedPriceString = price };
            this.receipt = receipt;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; private set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }

        public Product[] all { get; private set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    /// <summary>
    /// Empty here; Unity IAP's IExtensionProvider gives store extensions through GetExtension.
    /// </summary>
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        // Answers at once: the listener's OnInitialized gets a controller over the builder's products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Unity IAP answers later, once the store has replied, and may call OnInitializeFailed
            // instead; this stub never fails.
            var store = new StandInStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    // The store behind IStoreController; its static members are the test hooks.
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        // The price every product shows unless Prices names one for its id.
        public const string DefaultPrice = "0,99 €";

        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        // Products whose transaction the game has completed (ProcessPurchase answered Complete, or
        // ConfirmPendingPurchase), in order.
        public static readonly List<Product> Confirmed = new List<Product>();

        private static string _nextReceipt;

        // Makes the next InitiatePurchase succeed with this receipt (Unity IAP's JSON receipt:
        // {"Store":..., "TransactionID":..., "Payload":...}).
        public static void SucceedNextPurchase(string receipt) { _nextReceipt = receipt; }

        private readonly IStoreListener _listener;

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            _listener = listener;
            // Every product starts without a receipt, so hasReceipt is false even for owned
            // non-consumables, whereas Unity IAP restores receipts of owned products.
            products = new ProductCollection(definitions.Select(d => new Product(d, PriceOf(d.id), null)).ToArray());
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId, string payload)
        {
            var product = products.all.FirstOrDefault(p => p.definition.id == productId);
            var receipt = _nextReceipt;
            _nextReceipt = null;
            if (product == null) _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            else if (receipt == null) _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            else
            {
                var bought = new Product(product.definition, product.metadata.localizedPriceString, receipt);
                if (_listener.ProcessPurchase(new PurchaseEventArgs(bought)) == PurchaseProcessingResult.Complete) Confirmed.Add(bought);
            }
        }

        public void ConfirmPendingPurchase(Product product) { Confirmed.Add(product); }

        private static string PriceOf(string id)
        {
            string price;
            return Prices.TryGetValue(id, out price) ? price : DefaultPrice;
        }
    }
}
