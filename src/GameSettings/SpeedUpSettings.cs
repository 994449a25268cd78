/*
 * Pass-through view of the speedUpSettings group: a strength-level gate, a target time scale, and
 * acceleration and deceleration curves, each with its own duration.
 */
using UnityEngine;

namespace GameSettings
{
    /// <summary>
    /// The speed-up button: from which strength level it shows, and its time-scale ramps.
    /// </summary>
    public static class SpeedUpSettings
    {
        private static _SpeedUpSettings Data { get { return _GameSettings.Data.speedUpSettings; } }

        /// <summary>
        /// An int threshold, set in whole levels like Upgrade.level.
        /// </summary>
        public static int requiredStrengthLevel { get { return Data.requiredStrengthLevel; } }
        public static float acceleratedTimeScale { get { return Data.acceleratedTimeScale; } }
        public static AnimationCurve accelerationCurve { get { return Data.accelerationCurve; } }
        public static float accelerationDuration { get { return Data.accelerationDuration; } }
        public static AnimationCurve decelerationCurve { get { return Data.decelerationCurve; } }
        public static float decelerationDuration { get { return Data.decelerationDuration; } }
    }
}
