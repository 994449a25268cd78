/*
 * Slow-motion values read by JsonUtility. PerfectHitSettings passes each one through, curves by
 * reference.
 */
using System;
using UnityEngine;

namespace GameSettings
{
    [Serializable]
    public class _PerfectHitSettings
    {
        public float slowedTimeScale;
        public AnimationCurve startCurve;
        public float startDuration;
        public AnimationCurve finishCurve;
        public float finishDuration;
    }
}
