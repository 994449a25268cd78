/*
 * Read-only static view of the cameraPropertiesAlternate group, built the same pass-through way as
 * CameraProperties, so no value is copied. Next to the follow and near-clip values it adds the
 * character-menu move: a target point and rotation, an IPhoneX variant of each, three per-axis
 * curves, a rotation curve and a duration. It also adds min/max pairs for lerp speed and axis
 * bend, each with its own min and max height.
 */
using UnityEngine;

namespace GameSettings
{
    /// <summary>
    /// The new camera version: the character-menu slide and the height-driven ball follow.
    /// </summary>
    public static class CameraPropertiesAlternate
    {
        /// <summary>
        /// This reads a different group of the same settings object, so both camera versions load
        /// from the one text asset.
        /// </summary>
        private static _CameraPropertiesAlternate Data { get { return _GameSettings.Data.cameraPropertiesAlternate; } }

        public static Vector3 rotatedPoint { get { return Data.rotatedPoint; } }
        public static Vector3 rotatedRotation { get { return Data.rotatedRotation; } }
        public static Vector3 rotatedPointIPhoneX { get { return Data.rotatedPointIPhoneX; } }
        public static Vector3 rotatedRotationIPhoneX { get { return Data.rotatedRotationIPhoneX; } }
        /// <summary>
        /// The curves come back by reference, since AnimationCurve is a class. Changing keys on a
        /// returned curve changes it for every later reader in the session.
        /// </summary>
        public static AnimationCurve moveCurveX { get { return Data.moveCurveX; } }
        public static AnimationCurve moveCurveY { get { return Data.moveCurveY; } }
        public static AnimationCurve moveCurveZ { get { return Data.moveCurveZ; } }
        public static AnimationCurve rotationCurve { get { return Data.rotationCurve; } }
        public static float moveDuration { get { return Data.moveDuration; } }

        public static AnimationCurve interpolationCurve { get { return Data.interpolationCurve; } }
        public static Vector3 ballFollowOffset { get { return Data.ballFollowOffset; } }
        public static Vector3 ballFollowRotation { get { return Data.ballFollowRotation; } }
        public static Vector3 ballFollowMaxRotation { get { return Data.ballFollowMaxRotation; } }
        public static float cameraLerpSpeed { get { return Data.cameraLerpSpeed; } }
        /// <summary>
        /// The lerp-speed range has its own pair of heights, separate from the rotation, near-clip
        /// and axis-bend heights.
        /// </summary>
        public static float cameraLerpSpeedMax { get { return Data.cameraLerpSpeedMax; } }
        public static float cameraLerpSpeedMinHeight { get { return Data.cameraLerpSpeedMinHeight; } }
        public static float cameraLerpSpeedMaxHeight { get { return Data.cameraLerpSpeedMaxHeight; } }
        public static float ballFollowRotationHeight { get { return Data.ballFollowRotationHeight; } }
        public static float ballFollowRotationMaxHeight { get { return Data.ballFollowRotationMaxHeight; } }

        public static float nearClipMin { get { return Data.nearClipMin; } }
        public static float nearClipMax { get { return Data.nearClipMax; } }
        public static float nearClipMinHeight { get { return Data.nearClipMinHeight; } }
        public static float nearClipMaxHeight { get { return Data.nearClipMaxHeight; } }

        public static float axisBendMin { get { return Data.axisBendMin; } }
        public static float axisBendMax { get { return Data.axisBendMax; } }
        public static float axisBendMinHeight { get { return Data.axisBendMinHeight; } }
        public static float axisBendMaxHeight { get { return Data.axisBendMaxHeight; } }
    }
}
