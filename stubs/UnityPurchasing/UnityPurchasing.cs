// Stand-in for Unity IAP (UnityEngine.Purchasing): the store's products, the store controller and the
// subscription receipt reader. The stand-in store has no prices and gives no receipts (only a purchase a
// test approved through VoodooIAP gets one). Obfuscator decodes nothing, so the tangle data stays encoded.
using System;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum Result { True, False, Unsupported }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        /// Null: the store stand-in has no prices.
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }

        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id);
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
    }

    internal class StoreController : IStoreController
    {
        public ProductCollection products { get; private set; }

        public StoreController(ProductCollection products)
        {
            this.products = products;
        }
    }

    /// The receipt the stand-in store writes for an approved non-consumable or subscription.
    [Serializable]
    internal class StandInReceipt
    {
        public string Store = "StandInStore";
        public string TransactionID;
        public string productId;
        public string purchaseDate;     // round-trip ("o") UTC dates
        public string expireDate;       // subscriptions only
    }

    public class NullReceiptException : Exception
    {
        public NullReceiptException() : base("The product has no receipt") { }
    }

    public class SubscriptionManager
    {
        private readonly Product product;

        public SubscriptionManager(Product product, string intro_json)
        {
            this.product = product;
        }

        public SubscriptionInfo getSubscriptionInfo()
        {
            if (!product.hasReceipt)
                throw new NullReceiptException();
            StandInReceipt r = JsonUtility.FromJson<StandInReceipt>(product.receipt);
            return new SubscriptionInfo(r.productId == product.definition.id,
                DateTime.Parse(r.expireDate, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
        }
    }

    public class SubscriptionInfo
    {
        private readonly bool subscribed;
        private readonly DateTime expireDate;

        internal SubscriptionInfo(bool subscribed, DateTime expireDate)
        {
            this.subscribed = subscribed;
            this.expireDate = expireDate;
        }

        public Result isSubscribed() { return subscribed && DateTime.UtcNow < expireDate ? Result.True : Result.False; }

        public Result isExpired() { return DateTime.UtcNow >= expireDate ? Result.True : Result.False; }

        /// The stand-in store sells no free trials.
        public Result isFreeTrial() { return Result.False; }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        /// Receipt validation is not part of the stand-in store: the tangle data is never decoded.
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            throw new NotSupportedException("Receipt validation is not available: the stand-in store keeps the tangle data encoded");
        }
    }
}
