// Stand-in for Unity IAP (UnityEngine.Purchasing and UnityEngine.Purchasing.Security). No store is
// reached. The store answers unpaid (OnPurchaseFailed with PaymentDeclined); only a test's own call
// may set UnityPurchasing.paid, and then a purchase is processed with a receipt that the stand-in signs
// for the product and the app identifier. The validator accepts only such receipts for its app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
        public string receipt;
        public Product(ProductDefinition definition, string receipt = null) { this.definition = definition; this.receipt = receipt; }
    }

    public class ProductCollection
    {
        internal List<Product> all;
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class UnityPurchasing
    {
        // Unpaid unless a test's own call sets it.
        public static bool paid;

        /// <summary>
        /// OnInitialized is called at once, before this method returns, with every added product.
        /// Unity IAP answers later and may call OnInitializeFailed instead.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product(d)).ToList());
            listener.OnInitialized(store, store);
        }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;
        public ProductCollection products { get; }

        public Store(IStoreListener listener, List<Product> all)
        {
            this.listener = listener;
            products = new ProductCollection { all = all };
        }

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.paid)
            {
                Engine.Say("store: payment declined for " + product.definition.id);
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = Receipts.Issue(product.definition.id, Application.identifier);
            Engine.Say("store: paid for " + product.definition.id);
            // The value ProcessPurchase returns is ignored here. In Unity IAP, Pending leaves the
            // purchase open until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(IStoreExtension)this; }

        // Nothing was bought before, so nothing is restored.
        public void RestoreTransactions(Action<bool> callback) { callback(true); }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    internal class Receipts : IPurchaseReceipt
    {
        private static readonly byte[] storeKey = RandomNumberGenerator.GetBytes(32);
        public string productID { get; set; }

        internal static string Issue(string productId, string appId) { return productId + "|" + appId + "|" + Sign(productId, appId); }

        internal static string Sign(string productId, string appId)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(storeKey, Encoding.UTF8.GetBytes(productId + "|" + appId)));
        }
    }

    public class CrossPlatformValidator
    {
        private readonly string appId;

        /// <summary>
        /// The key and certificate are ignored. Unity's validator checks receipts against them,
        /// while this one checks only the app identifier and its own signature.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { appId = appBundleId; }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string[] parts = (unityIAPReceipt ?? "").Split('|');
            if (parts.Length != 3 || parts[1] != appId || parts[2] != Receipts.Sign(parts[0], parts[1]))
                throw new IAPSecurityException();
            return new IPurchaseReceipt[] { new Receipts { productID = parts[0] } };
        }
    }

    // Placeholders: the real classes are generated from the store's keys.
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
