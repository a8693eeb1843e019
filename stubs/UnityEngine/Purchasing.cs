// Stand-in for Unity IAP (UnityEngine.Purchasing). There is no store account behind it: the store
// knows the products it was set up with and answers at the end of the frame. It answers unpaid: a
// purchase is declined and no subscription is active, unless a test sets StandInStore.pays (the
// game never does). A paid non-consumable or subscription keeps its receipt.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public class ProductDefinition
    {
        public string id { get; set; }
        public ProductType type { get; set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; set; }
        public bool hasReceipt => StandInStore.receipts.Contains(definition.id);
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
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
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products);
            Runtime.AtEndOfFrame(() => listener.OnInitialized(store, null));
        }
    }

    /// <summary>The store: it declines every purchase unless a test has set pays.</summary>
    public class StandInStore : IStoreController
    {
        /// <summary>Set only by a test: purchases are paid.</summary>
        public static bool pays;
        /// <summary>The non-consumables and subscriptions bought (paid).</summary>
        public static readonly HashSet<string> receipts = new HashSet<string>();

        readonly IStoreListener listener;
        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection { all = definitions.Select(d => new Product { definition = d }).ToArray() };
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            Runtime.AtEndOfFrame(() =>
            {
                if (product == null || !pays)
                {
                    StandIn.Host.Report("store: purchase of " + productId + " declined");
                    listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                StandIn.Host.Report("store: " + productId + " paid");
                if (product.definition.type != ProductType.Consumable) receipts.Add(productId);
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            });
        }
    }
}
