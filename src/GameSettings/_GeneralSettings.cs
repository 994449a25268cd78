using System;

namespace GameSettings
{
    [Serializable]
    public class _GeneralSettings
    {
        public enum LocaleSetting
        {
            Automatic,
            US,
            World
        }

        public LocaleSetting Locale;
        public float CharacterSwingDelay;
        public float CurrencyAddDelay;
        public float GhostBallLaunchDelay;
        public float RunEndDelay;
        /// <summary>
        /// Offline earnings per hour away, in record-distance runs.
        /// </summary>
        public float OfflineRunsPerHour;
        /// <summary>
        /// Height / width from which the screen counts as tall, as the older PickupUpgradeUI uses.
        /// </summary>
        public float MinimumTallAspectRatio;
    }
}
