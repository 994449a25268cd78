/*
 * Read-only static view of the cameraProperties group in the shared settings. Each property reads
 * through _GameSettings.Data on every access, so the first read loads and parses the GameSettings
 * text asset, and later reads see that same parsed object.
 */
using UnityEngine;

namespace GameSettings
{
    /// <summary>
    /// Ball-follow camera of the old camera version.
    /// </summary>
    public static class CameraProperties
    {
        /// <summary>
        /// Nothing is cached here: after the first call, _GameSettings.Data returns the object it
        /// already parsed, so this lookup stays cheap.
        /// </summary>
        private static _CameraProperties Data { get { return _GameSettings.Data.cameraProperties; } }

        public static Vector3 ballFollowOffset { get { return Data.ballFollowOffset; } }
        public static Vector3 ballFollowRotation { get { return Data.ballFollowRotation; } }
        public static Vector3 ballFollowMaxRotation { get { return Data.ballFollowMaxRotation; } }
        public static float cameraLerpSpeed { get { return Data.cameraLerpSpeed; } }
        public static float ballFollowRotationHeight { get { return Data.ballFollowRotationHeight; } }
        public static float ballFollowRotationMaxHeight { get { return Data.ballFollowRotationMaxHeight; } }

        public static float nearClipMin { get { return Data.nearClipMin; } }
        public static float nearClipMax { get { return Data.nearClipMax; } }
        public static float nearClipMinHeight { get { return Data.nearClipMinHeight; } }
        public static float nearClipMaxHeight { get { return Data.nearClipMaxHeight; } }
    }
}
