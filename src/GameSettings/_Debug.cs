/*
 * Three debug switches that JsonUtility reads from the debug entry of GameSettings.
 */
using System;

namespace GameSettings
{
    [Serializable]
    public class _Debug
    {
        public bool CustomUI;
        public bool DisableAds;
        public bool DisableUI;
    }
}
