// Stand-in for Unity IAP (UnityEngine.Purchasing) and its store. The store takes its products'
// prices from catalog.txt beside the program and answers every purchase as not paid
// (OnPurchaseFailed). Only a test's own call to StandInStore.AnswerPaid switches it to paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IPurchasingModule { }
    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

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

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata { public decimal localizedPrice; }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool hasReceipt;
        public string transactionID;
    }

    public class ProductCollection { public Product[] all; }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class IDs
    {
        internal readonly Dictionary<string, string[]> ids = new Dictionary<string, string[]>();
        public void Add(string id, string[] stores) => ids[id] = stores;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)this;
        public void SetPublicKey(string key) { }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products);
            if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(store, store);
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider
    {
        static bool paid;
        /// <summary>For a test's own call only: no option, setting or file reaches it.</summary>
        public static void AnswerPaid(bool value) => paid = value;

        readonly IStoreListener listener;
        public ProductCollection products { get; }
        int transactions;

        internal StandInStore(IStoreListener listener, List<ProductDefinition> wanted)
        {
            this.listener = listener;
            string file = Path.Combine(AppContext.BaseDirectory, "catalog.txt");
            var prices = File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 2)
                .ToDictionary(p => p[0], p => decimal.Parse(p[1]));
            products = new ProductCollection
            {
                all = wanted.Where(d => prices.ContainsKey(d.id))
                    .Select(d => new Product { definition = d, metadata = new ProductMetadata { localizedPrice = prices[d.id] } }).ToArray()
            };
        }

        public void InitiatePurchase(string productId)
        {
            var product = products.all.FirstOrDefault(p => p.definition.id == productId);
            if (product == null) { listener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId, storeSpecificId = productId } }, PurchaseFailureReason.ProductUnavailable); return; }
            if (!paid)
            {
                Engine.Print($"store: {productId} ({product.metadata.localizedPrice}円) not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            Engine.Print($"store: {productId} ({product.metadata.localizedPrice}円) paid");
            var bought = new Product { definition = product.definition, metadata = product.metadata, hasReceipt = true, transactionID = "standin-" + (++transactions) };
            listener.ProcessPurchase(new PurchaseEventArgs(bought));
        }

        public T GetExtension<T>() where T : IStoreExtension => default;
    }
}
