// Stand-in for the publisher SDK's billing (VoodooIAP and the FenvaZo.IAP purchase delegate) over the Unity IAP
// stand-in. The store connects a moment after the SDK starts, with the catalog from VoodooSettings.json, no
// prices and no receipts. It answers every purchase unpaid (failed), unless a test approved it first through
// VoodooIAP.ApproveNextPurchaseForTest.
using System;
using System.Globalization;
using FenvaZo;
using FenvaZo.IAP;
using UnityEngine;
using UnityEngine.Purchasing;

namespace FenvaZo.IAP
{
    /// The game's purchase listener, registered through VoodooSauce.RegisterPurchaseDelegate.
    public interface IPurchaseDelegate
    {
        /// The store is ready: VoodooIAP.GetStoreController() now returns its controller.
        void OnInitializeSuccess();

        /// A purchase completed (restored is true when it came from RestorePurchases).
        void OnPurchaseComplete(string productId, bool restored);

        /// A purchase did not complete.
        void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
    }
}

public static class VoodooIAP
{
    /// TEST ONLY: when a test sets this, the next purchase is completed (paid) instead of declined; it resets itself.
    public static bool ApproveNextPurchaseForTest;

    const float ConnectSeconds = 1f;
    const int SubscriptionDays = 7;

    static IPurchaseDelegate purchaseDelegate;
    static StoreController store;
    static int transactions;

    internal static void Initialize(VoodooSettings.ProductSetting[] catalog)
    {
        Product[] products = Array.ConvertAll(catalog ?? new VoodooSettings.ProductSetting[0], p =>
        {
            ProductType type;
            if (!Enum.TryParse(p.type, out type))
                type = ProductType.Consumable;
            return new Product(new ProductDefinition(p.id, type));
        });

        DalmevanSauceBehaviour.InvokeAfter(() =>
        {
            store = new StoreController(new ProductCollection(products));
            Console.WriteLine("[store] connected: " + products.Length + " products, no prices");
            if (purchaseDelegate != null)
                purchaseDelegate.OnInitializeSuccess();
        }, ConnectSeconds);
    }

    internal static void RegisterPurchaseDelegate(IPurchaseDelegate listener)
    {
        purchaseDelegate = listener;
        if (store != null && listener != null)
            listener.OnInitializeSuccess();
    }

    /// Null until the store has connected.
    public static IStoreController GetStoreController()
    {
        return store;
    }

    /// Null: the product is unknown, the store is not connected, or (always here) the store gave no price.
    public static string GetLocalizedProductPrice(string productId)
    {
        Product product = store == null ? null : store.products.WithID(productId);
        return product == null ? null : product.metadata.localizedPriceString;
    }

    public static void Purchase(string productId)
    {
        Product product = store == null ? null : store.products.WithID(productId);
        if (store == null)
            Fail(productId, PurchaseFailureReason.PurchasingUnavailable);
        else if (product == null)
            Fail(productId, PurchaseFailureReason.ProductUnavailable);
        else if (!ApproveNextPurchaseForTest)
            Fail(productId, PurchaseFailureReason.PaymentDeclined);
        else
        {
            ApproveNextPurchaseForTest = false;
            product.transactionID = "standin-" + (++transactions);
            if (product.definition.type != ProductType.Consumable)
                product.receipt = WriteReceipt(product);
            Console.WriteLine("[store] purchase of " + productId + " paid (approved by a test)");
            if (purchaseDelegate != null)
                purchaseDelegate.OnPurchaseComplete(productId, false);
        }
    }

    /// Hands every owned non-consumable and subscription (those with a receipt) to the delegate again.
    public static void RestorePurchases()
    {
        if (store == null)
        {
            Console.WriteLine("[store] restore purchases: store not connected");
            return;
        }

        Product[] owned = Array.FindAll(store.products.all, p => p.hasReceipt);
        Console.WriteLine("[store] restore purchases: " + owned.Length + " restored");
        foreach (Product product in owned)
            if (purchaseDelegate != null)
                purchaseDelegate.OnPurchaseComplete(product.definition.id, true);
    }

    static void Fail(string productId, PurchaseFailureReason reason)
    {
        Console.WriteLine("[store] purchase of " + productId + " failed: " + reason);
        if (purchaseDelegate != null)
            purchaseDelegate.OnPurchaseFailure(productId, reason);
    }

    static string WriteReceipt(Product product)
    {
        DateTime now = DateTime.UtcNow;
        StandInReceipt receipt = new StandInReceipt
        {
            TransactionID = product.transactionID,
            productId = product.definition.id,
            purchaseDate = now.ToString("o", CultureInfo.InvariantCulture),
            expireDate = product.definition.type == ProductType.Subscription ? now.AddDays(SubscriptionDays).ToString("o", CultureInfo.InvariantCulture) : null
        };
        return JsonUtility.ToJson(receipt);
    }
}
