// Stand-in for Unity IAP (UnityEngine.Purchasing), written for this project: a billing service that
// initializes with the products of the default catalog (Resources/IAPProductCatalog.json) and their
// prices, and answers every purchase unpaid (it fails with PaymentDeclined). Only a test's own call to
// UnityPurchasing.PayNextPurchase() makes the next purchase go through; it then reaches the listener's
// ProcessPurchase with a receipt, and stays pending until ConfirmPendingPurchase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    /// <summary>What a product gives the player.</summary>
    public class Payout
    {
        public double quantity;
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        /// <summary>
        /// Always the plain id here; Unity IAP can map a product to a different id for each store.
        /// </summary>
        public string storeSpecificId => id;
        public ProductType type { get; internal set; }
        public Payout payout { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        /// <summary>
        /// Only the number with two decimals, so a price of 1.5 gives 1.50; Unity IAP gives the
        /// store's own text, currency sign included.
        /// </summary>
        public string localizedPriceString => localizedPrice.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>
        /// Always true here; in Unity IAP it follows whether the store offers the product.
        /// </summary>
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    /// <summary>The products the game sells, as the IAP catalog lists them.</summary>
    public class ProductCatalog
    {
        public class Item
        {
            public string id;
            public ProductType type;
            public decimal price;
            public string currencyCode;
            public double payout;
        }

        public List<Item> products = new List<Item>();

        public static ProductCatalog LoadDefaultCatalog()
        {
            string file = Path.Combine(Resources.Folder, "IAPProductCatalog.json");
            return File.Exists(file) ? JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(file)) : new ProductCatalog();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            foreach (var item in catalog.products)
                builder.products.all.Add(new Product
                {
                    definition = new ProductDefinition { id = item.id, type = item.type, payout = new Payout { quantity = item.payout } },
                    metadata = new ProductMetadata { localizedPrice = item.price, isoCurrencyCode = item.currencyCode },
                });
        }
    }

    public static class UnityPurchasing
    {
        private static bool payNext;

        /// <summary>Host (tests only): the next purchase is paid instead of declined.</summary>
        public static void PayNextPurchase() => payNext = true;

        internal static void Clear() => payNext = false;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener is called back at once, before Initialize returns; Unity IAP answers
            // later, once the store replies.
            if (builder.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(new StoreController(listener, builder.products), new Extensions());
        }

        private sealed class Extensions : IExtensionProvider { }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener listener;
            private readonly HashSet<string> pending = new HashSet<string>();

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (pending.Contains(product.definition.id)) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending); return; }
                if (!payNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                payNext = false;
                product.transactionID = Guid.NewGuid().ToString("N");
                // Payload is left empty, where a real store puts its own receipt data.
                product.receipt = JsonConvert.SerializeObject(new { Store = "StandInStore", TransactionID = product.transactionID, Payload = "" });
                if (listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Pending)
                    pending.Add(product.definition.id);
            }

            public void ConfirmPendingPurchase(Product product) => pending.Remove(product.definition.id);
        }
    }
}
