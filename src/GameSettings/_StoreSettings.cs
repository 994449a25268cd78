/*
 * Two nested groups read from the storeSettings entry. Each nested class carries [Serializable] so
 * that JsonUtility fills it.
 */
using System;

namespace GameSettings
{
    [Serializable]
    public class _StoreSettings
    {
        [Serializable]
        public class _StoreGiftSettings
        {
            public float secondsToClaimReward;
            /// <summary>
            /// The gift's gem range is stored as floats, not ints.
            /// </summary>
            public float hardCurrencyMin;
            public float hardCurrencyMax;
        }

        [Serializable]
        public class _SubscriptionSettings
        {
            public int PlaysTillForceShow;
            public float DaysTillForceShow;
        }

        public _StoreGiftSettings storeGiftSettings;
        public _SubscriptionSettings subscriptionSettings;
    }
}
