// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that connects on a later frame and answers purchases unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Text.Encodings.Web;
using System.Text.Json;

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IPurchasingModule { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored in this stub, while Unity IAP binds the builder to the
        /// module it is given.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
        public string localizedPriceString { get; }

        // The price string uses a culture of that currency (the device's own when it matches).
        internal ProductMetadata(decimal price, string currency)
        {
            localizedPrice = price;
            isoCurrencyCode = currency;
            List<CultureInfo> cultures = new List<CultureInfo> { CultureInfo.CurrentCulture };
            cultures.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
            CultureInfo culture = cultures.Find(c => CurrencyOf(c) == currency);
            localizedPriceString = culture != null ? price.ToString("C", culture)
                : price.ToString("0.00", CultureInfo.InvariantCulture) + " " + currency;
        }

        private static string CurrencyOf(CultureInfo culture)
        {
            try
            {
                return new RegionInfo(culture.Name).ISOCurrencySymbol;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; } = string.Empty;
        public string transactionID { get; internal set; } = string.Empty;
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        private readonly List<Product> items;

        internal ProductCollection(List<Product> items)
        {
            this.items = items;
        }

        public Product WithID(string id) => items.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        // The store connects on a later frame, once the network is reachable.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            FakeStore store = new FakeStore(listener, builder.definitions);
            Console.WriteLine("[IAP] Initialize with " + builder.definitions.Count + " product(s)");
            StoreRunner.Later(() =>
            {
                if (Application.internetReachability == NetworkReachability.NotReachable) return false;
                Console.WriteLine("[IAP] store connected");
                // With no products defined, this stub still reports success, whereas Unity IAP
                // calls OnInitializeFailed with NoProductsAvailable when no product can be
                // retrieved.
                listener.OnInitialized(store, store);
                return true;
            });
        }
    }

    // The store of this machine: no billing service, so a purchase is declined unless a test set PayPurchases.
    public sealed class FakeStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // Set only by a test's own call: purchases are then paid (receipt, ProcessPurchase). Off by default.
        public static bool PayPurchases;

        /// <summary>
        /// Every product gets this one price and currency whatever its id, while a real store
        /// reports each product's own metadata.
        /// </summary>
        private const decimal Price = 3.49m;
        private const string Currency = "USD";
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal FakeStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.ConvertAll(d => new Product
            {
                definition = d, metadata = new ProductMetadata(Price, Currency), availableToPurchase = true
            }));
        }

        public void InitiatePurchase(Product product)
        {
            Console.WriteLine("[IAP] InitiatePurchase " + product.definition.id);
            StoreRunner.Later(() =>
            {
                PurchaseFailureReason? failure = product.hasReceipt && product.definition.type != ProductType.Consumable
                    ? PurchaseFailureReason.DuplicateTransaction
                    : PayPurchases ? null : PurchaseFailureReason.PaymentDeclined;
                if (failure != null)
                {
                    Console.WriteLine("[IAP] purchase failed: " + product.definition.id + " " + failure);
                    listener.OnPurchaseFailed(product, failure.Value);
                    return true;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                string json = JsonSerializer.Serialize(new { productId = product.definition.storeSpecificId, orderId = product.transactionID }, Json);
                // The receipt has the Google Play layout but an empty signature, unlike a real
                // Google Play receipt, which carries the store's signature.
                string payload = JsonSerializer.Serialize(new { json, signature = string.Empty }, Json);
                product.receipt = JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = product.transactionID, Payload = payload }, Json);
                Console.WriteLine("[IAP] purchase paid: " + product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
                return true;
            });
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);

        // No Apple store here: the restore answers false.
        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[IAP] RestoreTransactions: no Apple store");
            StoreRunner.Later(() =>
            {
                callback(false);
                return true;
            });
        }
    }

    // Hidden object that answers the store's calls on later frames.
    internal sealed class StoreRunner : MonoBehaviour
    {
        private static StoreRunner instance;
        private readonly List<(int due, Func<bool> step)> queue = new List<(int, Func<bool>)>();

        // step runs on a later frame, and again each frame while it answers false.
        internal static void Later(Func<bool> step)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[UnityPurchasing]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StoreRunner>();
            }
            instance.queue.Add((Time.frameCount + 1, step));
        }

        private void Update()
        {
            Exception first = null;
            foreach ((int due, Func<bool> step) item in queue.ToArray())
            {
                if (item.due > Time.frameCount) continue;
                try
                {
                    if (!item.step()) continue;
                }
                catch (Exception e)
                {
                    if (first == null) first = e;
                    else Debug.LogException(e);
                }
                queue.Remove(item);
            }
            if (first != null) ExceptionDispatchInfo.Capture(first).Throw();
        }
    }
}
