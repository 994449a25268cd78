using UnityEngine;

namespace GameSettings
{
    /// <summary>
    /// The slow motion of a perfect hit: ramp down to slowedTimeScale, then back at launch.
    /// </summary>
    public static class PerfectHitSettings
    {
        private static _PerfectHitSettings Data { get { return _GameSettings.Data.perfectHitSettings; } }

        public static float slowedTimeScale { get { return Data.slowedTimeScale; } }
        public static AnimationCurve startCurve { get { return Data.startCurve; } }
        public static float startDuration { get { return Data.startDuration; } }
        public static AnimationCurve finishCurve { get { return Data.finishCurve; } }
        public static float finishDuration { get { return Data.finishDuration; } }
    }
}
