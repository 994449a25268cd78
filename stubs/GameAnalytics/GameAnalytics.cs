// Stand-in for the GameAnalytics SDK: design events are logged.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        /// <summary>
        /// Only logged here; the real SDK sends it.
        /// </summary>
        public static void NewDesignEvent(string eventName) => Record(eventName);

        public static void NewDesignEvent(string eventName, float eventValue) => Record(eventName + "=" + eventValue.ToString(CultureInfo.InvariantCulture));

        static void Record(string text)
        {
            Debug.Log("GameAnalytics design event: " + text);
        }
    }
}
