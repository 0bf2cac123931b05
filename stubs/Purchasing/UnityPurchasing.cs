// Stand-in for Unity IAP (UnityEngine.Purchasing); no app store is available here. Initialization
// succeeds at once; a purchase answers unpaid (OnPurchaseFailed with UserCancelled), unless a test has
// set UnityPurchasing.TestPaid.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        /// <summary>
        /// Only NonConsumable is defined; Unity IAP also has Consumable and Subscription.
        /// </summary>
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        UserCancelled
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    /// <summary>Store name for IDs entries.</summary>
    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>A product's ids per store: store name to store-specific id.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public readonly string id;

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public readonly ProductDefinition definition;

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        /// <summary>The product with this id, or null.</summary>
        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IPurchasingModule
    {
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
        /// The type and storeIDs are dropped, so a product is known only by this id. Unity IAP
        /// keeps the store IDs and uses each store's own id for the product there.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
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
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// When true, a purchase is answered paid (ProcessPurchase). Only test code sets this;
        /// nothing in the game, the host or the other stand-ins may set it.
        /// </summary>
        public static bool TestPaid;

        /// <summary>Calls listener.OnInitialized at once with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener);
            foreach (ProductDefinition definition in builder.products)
            {
                controller.products.all.Add(new Product(definition));
            }
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        class ExtensionProvider : IExtensionProvider
        {
        }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            readonly ProductCollection collection = new ProductCollection();

            public StoreController(IStoreListener listener)
            {
                this.listener = listener;
            }

            public ProductCollection products
            {
                get { return collection; }
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.Log("Unity IAP stand-in: unknown product, purchase failed");
                    return;
                }
                if (TestPaid)
                {
                    // ProcessPurchase's returned value is not read. This stub's
                    // PurchaseProcessingResult has only Complete, whereas Unity IAP keeps a
                    // purchase answered Pending open.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Debug.Log("Unity IAP stand-in: purchase of " + product.definition.id + " answered unpaid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
            }
        }
    }
}
