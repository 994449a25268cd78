/*
 * Time-scale ramp values read by JsonUtility. Each curve is paired with its own duration field.
 */
using System;
using UnityEngine;

namespace GameSettings
{
    [Serializable]
    public class _SpeedUpSettings
    {
        public int requiredStrengthLevel;
        public float acceleratedTimeScale;
        public AnimationCurve accelerationCurve;
        public float accelerationDuration;
        public AnimationCurve decelerationCurve;
        public float decelerationDuration;
    }
}
