/*
 * Holds ball tuning values and a static reference to the Settings component, and picks a distance
 * unit suffix, "ft" or "m", from the game's locale setting. The suffix is worked out on first read
 * and kept in a static field, and IsUS compares against it. Awake sets the static reference.
 */
using System.Globalization;
using GameSettings;
using UnityEngine;

namespace Alrenix.Baseball
{
    public class Settings : MonoBehaviour
    {
		/// <summary>
		/// Set in Awake, so it stays null until a Settings has woken, and the last one to wake
		/// replaces it.
		/// </summary>
		public static Settings instance;
        public bool isRestart;
        public bool isTestingLayers;

        [Header("Ball Settings")]
        public float notMovingMargin = 0.0006f; // this is how far must the ball move so that we are sure it is not moving anymore
        public int amountOfStepsForAvgVel = 10;

        public static string currencyPrefix = "$";
        
        public static string distanceSuffix
        {
            get
            {
                var result = string.Empty;
                // An empty cache means not yet worked out; once filled it is never recomputed, so
                // a later Locale change leaves the suffix as it was.
                if (_distanceSuffix != string.Empty)
                    result = _distanceSuffix;
                else
                {
                    result = GetDistanceSuffix();
                    _distanceSuffix = result;
                }
                return result;
            }
        }
        
        private static string GetDistanceSuffix()
        {
            var automatic = GeneralSettings.Locale == _GeneralSettings.LocaleSetting.Automatic;
            if (automatic)
            {
                CultureInfo currentCulture = CultureInfo.CurrentCulture;
                string name = currentCulture.Name;

                // Only the culture name en-US, in any letter case, gives "ft"; for example "en-GB"
                // gives "m".
                if (name.Equals("en-us", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return "ft";
                }

                return "m";
            }
            else
            {
                switch (GameSettings.GeneralSettings.Locale)
                {
                    case _GeneralSettings.LocaleSetting.US:
                        return "ft";
                    case _GeneralSettings.LocaleSetting.World:
                        return "m";
                }
                // Any other locale value falls back to metres.
                return "m";
            }

        }

        public static bool IsUS()
        {
            // The first call fills the cached suffix.
            return distanceSuffix == "ft";
        }

        void Awake()
        {
            instance = this;
        }

        private static string _distanceSuffix = string.Empty;

		#region METHODS
        public void AddCurrency()
        {
        }
        #endregion
    }
}
