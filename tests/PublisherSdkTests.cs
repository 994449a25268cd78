using System.Linq;
using Alrenix.Baseball;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

namespace Alrenix.Tests
{
    /// Ads and purchases through the publisher SDK facade, reaching the project's own DalmevanAds,
    /// RewardedVideoAd, IAPManager and IAPDelegate. The SDK starts once per process, so these tests only
    /// rely on its clock having run less than the 30 s before the first interstitial when they begin
    /// (the other test classes run no frames).
    public class PublisherSdkTests : SaveFolderTest
    {
        static int InterstitialsShown()
        {
            return GameAnalytics.DesignEvents.Count(e => e == "Ads:Interstitial:Shown");
        }

        [Fact]
        public void InterstitialIsHeldBackUntilItsDisplayConditionsAreMet()
        {
            int completions = 0;
            VoodooSauce.ShowInterstitial(() => completions++);
            EngineHost.RunSeconds(1.5f);                        // the ad has loaded
            int shown = InterstitialsShown();

            VoodooSauce.ShowInterstitial(() => completions++);
            Assert.Equal(shown, InterstitialsShown());          // too soon after start
            EngineHost.RunSeconds(31);
            VoodooSauce.ShowInterstitial(() => completions++);
            Assert.Equal(shown + 1, InterstitialsShown());
            EngineHost.RunSeconds(1.5f);

            VoodooSauce.ShowInterstitial(() => completions++);
            Assert.Equal(shown + 1, InterstitialsShown());      // too soon after the last one
            for (int i = 0; i < 3; i++)
                VoodooSauce.OnGameFinished(100);
            VoodooSauce.ShowInterstitial(() => completions++);
            Assert.Equal(shown + 2, InterstitialsShown());      // enough games since the last one
            Assert.Equal(5, completions);                       // the caller always gets its callback
        }

        [Fact]
        public void RewardedVideoPaysOnlyWhenWatched()
        {
            bool? watched = null;
            VoodooSauce.IsRewardedVideoAvailable();
            EngineHost.RunSeconds(1.5f);
            Assert.True(VoodooSauce.IsRewardedVideoAvailable());
            VoodooSauce.ShowRewardedVideo(w => watched = w);
            Assert.True(watched);

            VoodooSauce.ShowRewardedVideo(w => watched = w);    // the next one has not loaded yet
            Assert.False(watched);
        }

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
            Assert.False(gems || subscribed || IAPManager.IsSubscribed || AdManager.AdsDisabled());

            VoodooIAP.ApproveNextPurchaseForTest = true;
            manager.PurchaseItem("com.miterix.ta3.gems1", () => gems = true);
            Assert.True(gems);

            VoodooIAP.ApproveNextPurchaseForTest = true;
            manager.PurchaseSubscription(() => subscribed = true);
            Assert.True(subscribed && IAPManager.IsSubscribed && AdManager.AdsDisabled());

            VoodooIAP.ApproveNextPurchaseForTest = true;
            manager.PurchaseRemoveAds();
            AdManager.ReEnableAds();                            // the subscription ends; remove-ads stays
            Assert.True(AdManager.AdsDisabled());
        }
    }
}
