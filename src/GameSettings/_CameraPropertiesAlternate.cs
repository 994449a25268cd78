/*
 * Field group that JsonUtility fills from the cameraPropertiesAlternate entry of the GameSettings
 * asset. CameraPropertiesAlternate exposes each field unchanged.
 */
using System;
using UnityEngine;

namespace GameSettings
{
    [Serializable]
    public class _CameraPropertiesAlternate
    {
        /// <summary>
        /// Header attributes only label Inspector sections and do not change serialization, so the
        /// JSON entry stays flat.
        /// </summary>
        [Header("Character menu view")]
        public Vector3 rotatedPoint;
        public Vector3 rotatedRotation;
        /// <summary>
        /// IPhoneX variants of the two fields above, kept as separate fields rather than as an
        /// offset from them.
        /// </summary>
        public Vector3 rotatedPointIPhoneX;
        public Vector3 rotatedRotationIPhoneX;
        public AnimationCurve moveCurveX;
        public AnimationCurve moveCurveY;
        public AnimationCurve moveCurveZ;
        public AnimationCurve rotationCurve;
        public float moveDuration;

        [Header("Ball follow")]
        public AnimationCurve interpolationCurve;
        public Vector3 ballFollowOffset;
        public Vector3 ballFollowRotation;
        public Vector3 ballFollowMaxRotation;
        public float cameraLerpSpeed;
        public float cameraLerpSpeedMax;
        public float cameraLerpSpeedMinHeight;
        public float cameraLerpSpeedMaxHeight;
        public float ballFollowRotationHeight;
        public float ballFollowRotationMaxHeight;

        public float nearClipMin;
        public float nearClipMax;
        public float nearClipMinHeight;
        public float nearClipMaxHeight;

        /// <summary>
        /// The axis-bend values exist only in this alternate group, not in _CameraProperties.
        /// </summary>
        public float axisBendMin;
        public float axisBendMax;
        public float axisBendMinHeight;
        public float axisBendMaxHeight;
    }
}
