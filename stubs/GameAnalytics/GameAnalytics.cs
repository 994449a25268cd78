// Stand-in for the GameAnalytics SDK: design events are recorded in GameAnalytics.DesignEvents and logged.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // "eventName" or "eventName=value", oldest first.
        public static readonly List<string> DesignEvents = new List<string>();

        public static void NewDesignEvent(string eventName) => Record(eventName);

        public static void NewDesignEvent(string eventName, float eventValue) => Record(eventName + "=" + eventValue.ToString(CultureInfo.InvariantCulture));

        static void Record(string text)
        {
            DesignEvents.Add(text);
            Debug.Log("GameAnalytics design event: " + text);
        }
    }
}
