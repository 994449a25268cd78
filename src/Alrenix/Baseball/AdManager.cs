using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Whether interstitials, rewarded videos and cross-promos are off. Remove-ads turns them off
    /// for good; a subscription turns them off until ReEnableAds when it ends.
    /// </summary>
    public static class AdManager
    {
        private const string removedKey = "AdsRemoved";
        private const string subscriptionKey = "AdsDisabledBySubscription";

        public static bool AdsDisabled()
        {
            return PlayerPrefs.GetInt(removedKey, 0) == 1 || PlayerPrefs.GetInt(subscriptionKey, 0) == 1;
        }

        /// <param name="permanent">True for the remove-ads purchase, false for a subscription.</param>
        public static void DisableAds(bool permanent)
        {
            PlayerPrefs.SetInt(permanent ? removedKey : subscriptionKey, 1);
        }

        /// <summary>
        /// Called when the subscription ends. A remove-ads purchase keeps ads off.
        /// </summary>
        public static void ReEnableAds()
        {
            PlayerPrefs.SetInt(subscriptionKey, 0);
        }
    }
}
