namespace GameSettings
{
    public static class StoreSettings
    {
        /// <summary>
        /// The shop's free gift: wait time and the range of its gem amount.
        /// </summary>
        public static class StoreGiftSettings
        {
            private static _StoreSettings._StoreGiftSettings Data { get { return _GameSettings.Data.storeSettings.storeGiftSettings; } }

            public static float secondsToClaimReward { get { return Data.secondsToClaimReward; } }
            public static float hardCurrencyMin { get { return Data.hardCurrencyMin; } }
            public static float hardCurrencyMax { get { return Data.hardCurrencyMax; } }
        }

        /// <summary>
        /// When the subscription screen is forced after a record.
        /// </summary>
        public static class SubscriptionSettings
        {
            private static _StoreSettings._SubscriptionSettings Data { get { return _GameSettings.Data.storeSettings.subscriptionSettings; } }

            public static int PlaysTillForceShow { get { return Data.PlaysTillForceShow; } }
            public static float DaysTillForceShow { get { return Data.DaysTillForceShow; } }
        }
    }
}
