using FenvaZo.IAP;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The purchase listener IAPManager registers with the SDK: routes each completed purchase to
    /// IAPManager and marks it initialised when the store is ready.
    /// </summary>
    public class IAPDelegate : IPurchaseDelegate
    {
        public void OnInitializeSuccess()
        {
            IAPManager manager = IAPManager.instance;
            manager.IsInitialized = true;
            // Queued actions run once; later ones run at once through AddInitializeFunction.
            UnityEngine.Events.UnityAction queued = manager.OnInitializationCompleteAction;
            manager.OnInitializationCompleteAction = null;
            if (queued != null)
            {
                queued();
            }
        }

        public void OnPurchaseComplete(string productId, bool restored)
        {
            IAPManager manager = IAPManager.instance;
            Debug.Log("Purchase complete: " + productId + (restored ? " (restored)" : ""));
            if (productId == manager.RemoveAdsID)
            {
                manager.OnPurchaseRemoveAds();
            }
            else if (productId == manager.SubscriptionID)
            {
                manager.OnPurchaseSubscription();
            }
            else if (manager.OnPurchaseCompleteAction != null)
            {
                // The pending item callback runs once, for the purchase it was set for.
                UnityEngine.Events.UnityAction action = manager.OnPurchaseCompleteAction;
                manager.OnPurchaseCompleteAction = null;
                action();
            }
        }

        public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
        {
            Debug.Log("Purchase failed: " + productId + " " + reason);
            // The purchase the pending item callback waited for is over.
            IAPManager.instance.OnPurchaseCompleteAction = null;
        }
    }
}
