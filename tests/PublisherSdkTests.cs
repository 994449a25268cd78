/*
 * Checks that IAPManager purchases grant nothing until the store approves them, using the
 * VoodooIAP.ApproveNextPurchaseForTest flag, which the test sets again before each purchase meant
 * to succeed. A manager built by Make needs engine time to connect before it accepts purchases.
 */
using Alrenix.Baseball;
using UnityEngine;
using Xunit;

namespace Alrenix.Tests
{
    /// Purchases through the publisher SDK facade, reaching the project's own IAPManager and IAPDelegate.
    public class PublisherSdkTests : SaveFolderTest
    {
        [Fact]
        public void PurchaseIsGrantedOnlyWhenTheStoreApprovesIt()
        {
            IAPManager manager = Make<IAPManager>();
            EngineHost.RunSeconds(1.5f);                        // the store connects
            Assert.True(manager.IsInitialized);

            bool gems = false, subscribed = false;
            manager.PurchaseItem("com.miterix.ta3.gems1", () => gems = true);
            manager.PurchaseRemoveAds();
            manager.PurchaseSubscription(() => subscribed = true);
            // None of the three unapproved calls runs its callback, marks a subscription or
            // disables ads.
            Assert.False(gems || subscribed || IAPManager.IsSubscribed || AdManager.AdsDisabled());

            VoodooIAP.ApproveNextPurchaseForTest = true;
            manager.PurchaseItem("com.miterix.ta3.gems1", () => gems = true);
            Assert.True(gems);

            VoodooIAP.ApproveNextPurchaseForTest = true;
            manager.PurchaseSubscription(() => subscribed = true);
            // One approved subscription both sets IsSubscribed and turns ads off.
            Assert.True(subscribed && IAPManager.IsSubscribed && AdManager.AdsDisabled());

            VoodooIAP.ApproveNextPurchaseForTest = true;
            manager.PurchaseRemoveAds();
            AdManager.ReEnableAds();                            // the subscription ends; remove-ads stays
            Assert.True(AdManager.AdsDisabled());
        }
    }
}
