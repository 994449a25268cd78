using System;
using UnityEngine;
using UnityEngine.Events;
using FenvaZo.IAP;
using UnityEngine.Purchasing;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Manages all IAPs
    /// </summary>
    public class IAPManager : MonoBehaviour
    {
        // private static
        public static IAPManager instance = null;
        /// <summary>
        /// When false, the next IsSubscribed read loads the value from the save file.
        /// </summary>
        private static bool isSubscribedCached;
        private static bool isSubscribed;

        // public
        public UnityAction OnPurchaseCompleteAction;
        public UnityAction OnInitializationCompleteAction;
        public UnityAction OnSubscriptionCompleteAction;

        // public properties
        public bool IsInitialized { get; set; }
        public static bool IsSubscribed { 
            get 
            { 
                if (!isSubscribedCached)
                {
                    // A missing key counts as not subscribed.
                    isSubscribed = ES2.Exists("IAPSubscribed") ? ES2.Load<bool>("IAPSubscribed") : false;
                    isSubscribedCached = true;
                }

                return isSubscribed; 
            } 
            set
            {
                // Reads the getter before the fields are overwritten, so this compares against the
                // previous value. It loads from the save if nothing is cached yet. It is true only
                // on a true-to-false change.
                bool justUnsubscribed = !value && IsSubscribed == true;
                if (!justUnsubscribed)
                {
                    // Not unsubscribing
                    ES2.Save(value, "IAPSubscribed");
                }
                else
                {
                    ES2.Save(value, "IAPSubscribed");
                }
                if (value == true)
                {   
                    // "IAPHasSubscribed" is only ever written as true. HasSubscribedBefore tests
                    // whether the key exists, not its value.
                    ES2.Save(true, "IAPHasSubscribed");     // once we set this to true we never reset it to false
                }
                // Marks the cache as filled so the getter does not reload from the save.
                isSubscribedCached = true;
                isSubscribed = value;

                // The case where we just unsubscribed in app, as notification only happens on resume
                if (justUnsubscribed)
                {
                    // The setter is static but this needs the live instance, so Awake must have
                    // run before any true-to-false set. It runs after the fields update, so
                    // handlers read IsSubscribed as false.
                    instance.OnUnsubscribe();
                }
            }        
        }

        // ids
        public string RemoveAdsID = "com.miterix.ta3.noads";
        public string SubscriptionID = "com.miterix.ta3.subscription";
        public string AppStoreID = "YOUR_APP_STORE_ID";
	
        // Awake is called when the script instance is being loaded.
        private void Awake()
        {
            // Keeps one persistent manager. A duplicate from a reloaded scene is destroyed before
            // it registers a second purchase delegate.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            instance = this;

            // register purchase delegate function
            VoodooSauce.RegisterPurchaseDelegate(new IAPDelegate());

            // add initialization code
            AddInitializeFunction(OnInitialize);
        }

        public void OnInitialize()
        {
            IsSubscribed = CheckSubscription();
        }

        /// <summary>
        /// called by UI button, puchase remove ads
        /// </summary>
        public void PurchaseRemoveAds()
        {
            VoodooSauce.Purchase(RemoveAdsID);
        }

        /// <summary>
        /// Called by UI button, purchase premium
        /// </summary>
        public void PurchaseSubscription(UnityAction onSubscribe = null)
        {
            // Holds one pending callback only. A second call before completion replaces the first.
            OnSubscriptionCompleteAction = onSubscribe;
            VoodooSauce.Purchase(SubscriptionID);
        }

        /// <summary>
        ///     Purchase an item
        /// </summary>
        /// <param name="itemName"> Name of the item </param>
        /// <param name="onPurchase">UnityAction to invoke on purchase</param>
        /// 
        public void PurchaseItem(string itemName, UnityAction onPurchase)
        {
            // Holds one pending callback only. Each call replaces the previous one.
            OnPurchaseCompleteAction = onPurchase;
            VoodooSauce.Purchase(itemName);
        }

        /// <summary>
        ///     Restore purchases
        /// </summary>
        public void Restore()
        {
            VoodooSauce.RestorePurchases();

            IsSubscribed = CheckSubscription();
        }
        
        /// <summary>
        /// Call back - disable ads
        /// </summary>
        public void OnPurchaseRemoveAds()
        {
            AdManager.DisableAds(true);
        }

        /// <summary>
        /// call back - update premium
        /// </summary>
        public void OnPurchaseSubscription(bool forceTrue = false)
        {
            // forceTrue skips the receipt check entirely.
            if (forceTrue)
            {
                IsSubscribed = true;
            }
            else
            {
                IsSubscribed = CheckSubscription();
            }
            
            if (IsSubscribed)
            {
                if (OnSubscriptionCompleteAction != null)
                {
                    OnSubscriptionCompleteAction();
                }

                // Cleared so the callback runs at most once per purchase.
                OnSubscriptionCompleteAction = null;

                AdManager.DisableAds(false);
            }
        }

        /// <summary>
        /// Subscription has expired, clean up
        /// </summary>
        public void OnUnsubscribe()
        {
            CharacterManager.Instance.SwapOutPremium();
            HUDExpandedPanel.instance.UpdateExpandedPanel(false);
            AdManager.ReEnableAds();
            HUDExpandedPanel.newSubscriptionBalls = false; // reset red dot notification
            HUDExpandedPanel.newSubscriptionBats = false; // reset red dot notification
            HUDExpandedPanel.newSubscriptionBoys = false; // reset red dot notification            
        }

        /// <summary>
        ///     Check if the current user is subscribed to our premium subscription. Returns the value if cannot determine
        /// </summary>
        /// <returns>true if subscription is active; false otherwise</returns>
        public bool CheckSubscription()
        {
            // With the feature off this always returns false. Through the setter, that turns a
            // saved true into an unsubscribe.
            if(!GameSettings.Features.Subscription)
            {
                return false;
            }
            
            IStoreController storeController = VoodooIAP.GetStoreController();

            if (storeController == null)
            {
                // If the store controller is not ready, the current value is returned, so the
                // setter sees no change.
                return IsSubscribed;
            }

            Debug.Log("Checking subscription status");

            try
            {
                Product subscriptionProduct = storeController.products.WithID(this.SubscriptionID);

                // If the receipt map is empty or is null then this device has not ever been subscribed.
                string intro_json = null;

                // See https://docs.unity3d.com/Manual/UnityIAPAppleIntroductoryOffers.html regarding Apple introductoryJSON
                // Also see https://docs.unity3d.com/Manual/UnityIAPGooglePlayConfiguration.html#free-trials 
                
                SubscriptionManager manager = new SubscriptionManager(subscriptionProduct, intro_json);

                try
                {
                    SubscriptionInfo info = manager.getSubscriptionInfo();

                    Debug.Log("Subscription status: isSubscribed " + info.isSubscribed() + " isExpired " + info.isExpired());

                    // isSubscribed must be exactly True, so Unsupported counts as not subscribed.
                    // isExpired only blocks on True.
                    return info.isSubscribed() == Result.True && info.isExpired() != Result.True;
                }
                catch (NullReceiptException)
                {
                    Debug.Log("No subscription receipt found.");
                    return false;
                }
            }
            catch
            {
                // Any other error keeps the current value instead of unsubscribing.
                Debug.Log("Error getting subscription status! Retaining active value. " + IsSubscribed);

                // Don't rely on IAP anymore, just retain it's active state
                return IsSubscribed;
            }
        }

        /// <summary>
        /// Check if the current user has purchased the premium subscription before. Used for subscription screen
        /// </summary>
        public bool HasSubscribedBefore()
        {
            if (!GameSettings.Features.Subscription)
            {
                return false;
            }
            
            try
            {
                // There is no null check here. If the controller is missing, the exception reaches
                // the outer catch and falls back to the saved flag.
                Product subscriptionProduct = VoodooIAP.GetStoreController().products.WithID(this.SubscriptionID);

                // If the receipt map is empty or is null then this device has not ever been subscribed.
                string intro_json = null;

                // See https://docs.unity3d.com/Manual/UnityIAPAppleIntroductoryOffers.html regarding Apple introductoryJSON
                // Also see https://docs.unity3d.com/Manual/UnityIAPGooglePlayConfiguration.html#free-trials 

                SubscriptionManager manager = new SubscriptionManager(subscriptionProduct, intro_json);

                try
                {
                    SubscriptionInfo info = manager.getSubscriptionInfo();

                    // Only a receipt that reports not being in a free trial counts as subscribed
                    // before. True or Unsupported return false.
                    if (info.isFreeTrial() == Result.False)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch(NullReceiptException)
                {
                    // If no receipt is availabl; the player has never subscribed; do not grant them the free trial
                    return ES2.Exists("IAPHasSubscribed");
                }
            }
            catch
            {
                return ES2.Exists("IAPHasSubscribed");
            }
        }

        /// <summary>
        ///     Get the price of the product with the given purchaseID
        /// </summary>
        /// <param name="itemName"> Name of the item </param>
        /// <returns> Price of the product </returns>
        public string GetPrice(string itemName)
        {
            // Returns null when the lookup throws, so callers must handle null.
            string price = null;
            try
            {
                price = VoodooIAP.GetLocalizedProductPrice(itemName);
            }
            catch (Exception)
            {
                Debug.LogWarning("Error retrieving prices!");
            }

            return price;
        }

        /// <summary>
        /// Add a function to call when we've got new data from IAP
        /// </summary>
        public void AddInitializeFunction(UnityAction onInitialize)
        {
            // Before initialization the action is queued with +=, so adding it twice runs it
            // twice. After initialization it runs immediately.
            if(!IsInitialized)
                OnInitializationCompleteAction += onInitialize;
            else
                onInitialize();
        }

        /// <summary>
        /// Checks subscription when game resumes
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            // pauseStatus is false when the app resumes.
            if(!pauseStatus)
            {
                IsSubscribed = CheckSubscription();
            }
        }
    }
}
