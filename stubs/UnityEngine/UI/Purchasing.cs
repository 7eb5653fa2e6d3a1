// The billing stand-in (Unity Purchasing): every purchase answers unpaid (cancelled) unless a test approves it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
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
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string currencyCode)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
        }

        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// This is fixed at true here, while in Unity it reflects whether the store offers the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products;

        internal ProductCollection(List<Product> products) { m_Products = products; }

        public Product WithID(string id) { return m_Products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule s_Instance;

        public static StandardPurchasingModule Instance()
        {
            return s_Instance ?? (s_Instance = new StandardPurchasingModule());
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored here, while Unity uses them to choose the store that the
            // builder configures.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly List<string> s_Approved = new List<string>();
        static int s_TransactionCount;

        // Initialization succeeds on the next frame with the builder's products, priced as Unity's editor store prices them.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d, new ProductMetadata("$0.01", "USD"))).ToList();
            var store = new StandaloneStore(listener, new ProductCollection(products));
            EngineLoop.Post(() => listener.OnInitialized(store, store));
        }

        // For tests only: the next purchase of this product is paid, with a receipt in Unity's unified format.
        public static void ApproveNextPurchase(string productId)
        {
            lock (s_Approved) s_Approved.Add(productId);
        }

        internal static bool TakeApproval(string productId)
        {
            lock (s_Approved) return s_Approved.Remove(productId);
        }

        internal static string NextTransactionId()
        {
            return "transaction-" + (++s_TransactionCount);
        }
    }

    class StandaloneStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener m_Listener;
        readonly ProductCollection m_Products;

        public StandaloneStore(IStoreListener listener, ProductCollection products)
        {
            m_Listener = listener;
            m_Products = products;
        }

        public ProductCollection products { get { return m_Products; } }

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.TakeApproval(product.definition.id))
            {
                EngineLoop.Post(() => m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled));
                return;
            }
            string transactionId = UnityPurchasing.NextTransactionId();
            string json = JsonConvert.SerializeObject(new { orderId = transactionId, productId = product.definition.storeSpecificId, purchaseState = 0 });
            string payload = JsonConvert.SerializeObject(new { json = json, signature = "" });
            product.receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = transactionId, Payload = payload });
            // The listener's result is dropped here, so returning Pending changes nothing; in
            // Unity a Pending result keeps the transaction open until ConfirmPendingPurchase is
            // called.
            EngineLoop.Post(() => m_Listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        /// <summary>
        /// This has an empty body, while Unity finishes the pending transaction with the store
        /// here.
        /// </summary>
        public void ConfirmPendingPurchase(Product product) { }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        // Nothing is ever deferred.
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
    }
}
