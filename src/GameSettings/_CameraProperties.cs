/*
 * Field group that JsonUtility fills from the cameraProperties entry of the GameSettings text
 * asset. A field missing there keeps its default of zero.
 */
using System;
using UnityEngine;

namespace GameSettings
{
    [Serializable]
    public class _CameraProperties
    {
        public Vector3 ballFollowOffset;
        public Vector3 ballFollowRotation;
        public Vector3 ballFollowMaxRotation;
        public float cameraLerpSpeed;
        public float ballFollowRotationHeight;
        public float ballFollowRotationMaxHeight;

        public float nearClipMin;
        public float nearClipMax;
        public float nearClipMinHeight;
        public float nearClipMaxHeight;
    }
}
