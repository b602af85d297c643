// Stand-in for Unity IAP (UnityEngine.Purchasing): no store. Initialize reports the configured products at
// once, and every purchase answers unpaid (PaymentDeclined). Only tests may make a purchase paid, through
// UnityPurchasing.TestPayment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP also has NonConsumable and Subscription; only Consumable exists here.
    /// </summary>
    public enum ProductType
    {
        Consumable
    }

    /// <summary>
    /// Unity IAP lists reasons such as PurchasingUnavailable and NoProductsAvailable; here there
    /// are none, and OnInitializeFailed is never called.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    /// <summary>
    /// Unity IAP also has Pending, which keeps a purchase open until it is confirmed; only Complete
    /// exists here.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }

        /// <summary>With no store there is no real price; every product shows the same test price.</summary>
        public ProductMetadata metadata { get; } = new ProductMetadata("$0.99");
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored; in Unity IAP it selects the store the configuration is
        /// built for.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (Products.All(p => p.id != id))
            {
                Products.Add(new ProductDefinition(id, type));
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// For tests only: when set and it returns true for a product, that purchase is paid and processed
        /// instead of declined. Nothing outside the tests may set it.
        /// </summary>
        internal static Func<Product, bool> TestPayment { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new ProductCollection(builder.Products.Select(d => new Product(d)).ToArray());
            Debug.Log($"IAP: initialised with {products.all.Length} products");
            listener.OnInitialized(new StoreController(listener, products), new Extensions());
        }

        private sealed class Extensions : IExtensionProvider
        {
        }

        private sealed class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.LogWarning("IAP: no such product to purchase");
                    return;
                }
                if (TestPayment != null && TestPayment(product))
                {
                    Debug.Log($"IAP: {product.definition.id} paid");
                    // The PurchaseProcessingResult the listener returns is ignored here, whereas
                    // Unity IAP leaves a Pending purchase unfinished until it is confirmed.
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Debug.Log($"IAP: {product.definition.id} declined");
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
