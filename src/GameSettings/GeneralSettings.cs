/*
 * Read-only access to the generalSettings group, plus one derived flag, IsTall, which compares the
 * main camera's pixel aspect against MinimumTallAspectRatio.
 */
using UnityEngine;

namespace GameSettings
{
    public static class GeneralSettings
    {
        private static _GeneralSettings Data { get { return _GameSettings.Data.generalSettings; } }

        public static _GeneralSettings.LocaleSetting Locale { get { return Data.Locale; } }
        public static float CharacterSwingDelay { get { return Data.CharacterSwingDelay; } }
        public static float CurrencyAddDelay { get { return Data.CurrencyAddDelay; } }
        public static float GhostBallLaunchDelay { get { return Data.GhostBallLaunchDelay; } }
        public static float RunEndDelay { get { return Data.RunEndDelay; } }
        public static float OfflineRunsPerHour { get { return Data.OfflineRunsPerHour; } }

        /// <summary>
        /// True on tall screens, e.g. 1125 x 2436 gives 2.17, past 1.75.
        /// </summary>
        public static bool IsTall
        {
            // The height is cast to float before dividing, so integer pixel sizes don't truncate.
            // This needs Camera.main, and because of >=, a screen exactly at the ratio counts as
            // tall.
            get { return (float)Camera.main.pixelHeight / Camera.main.pixelWidth >= Data.MinimumTallAspectRatio; }
        }
    }
}
