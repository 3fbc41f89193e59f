// Stand-in for Unity Purchasing (billing): there is no store here. Every product is offered at one placeholder price,
// and every purchase is answered unpaid (failed) on a later frame, unless the host has set purchases paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule
    {
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type argument is dropped, so no product here records its type, unlike Unity's
        /// ProductDefinition, which keeps it.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
        public string receipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(x => x.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        // Host side: true makes the store answer purchases paid, with a Google Play receipt.
        public static bool HostPaid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (ProductDefinition definition in builder.products)
            {
                store.products.all.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = "$0.99" }, availableToPurchase = true });
            }
            Later(listener, () =>
            {
                if (store.products.all.Count == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                    listener.OnInitialized(store, store);
            });
        }

        // The store answers on a later frame, never inside the call; a listener destroyed meanwhile gets nothing.
        internal static void Later(IStoreListener listener, Action answer)
        {
            Action once = null;
            once = () =>
            {
                Loop.OnFrame -= once;
                if (!(listener is Object o) || o != null)
                    answer();
            };
            Loop.OnFrame += once;
        }

        sealed class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            int transactions;

            public Store(IStoreListener listener)
            {
                this.listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                if (!HostPaid)
                {
                    Later(listener, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                    return;
                }
                // The receipt copies the layout of Unity's Google Play receipt, with an order id
                // numbered per store, but its signature is a made-up string, not a signature of
                // the json.
                string order = "GPA.0000-" + ++transactions;
                string json = "{\"orderId\":\"" + order + "\",\"productId\":\"" + product.definition.id + "\",\"purchaseState\":0}";
                string payload = "{\"json\":" + Quote(json) + ",\"signature\":\"signature-" + order + "\"}";
                product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + order + "\",\"Payload\":" + Quote(payload) + "}";
                // ProcessPurchase's result is ignored: only Complete exists here, so a purchase
                // never stays pending as it can in Unity.
                Later(listener, () => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }));
            }

            static string Quote(string s)
            {
                return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            }
        }
    }
}
