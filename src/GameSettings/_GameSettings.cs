using System;
using UnityEngine;

namespace GameSettings
{
    /// <summary>
    /// Every settings group, read once from the text asset Resources/GameSettings on first use.
    /// The static settings classes read their values from here.
    /// </summary>
    [Serializable]
    public class _GameSettings
    {
        public _GeneralSettings generalSettings;
        public _Features features;
        public _Debug debug;
        public _DestructionSettings destructionSettings;
        public _PerfectHitSettings perfectHitSettings;
        public _SpeedUpSettings speedUpSettings;
        public _StoreSettings storeSettings;
        public _CameraProperties cameraProperties;
        public _CameraPropertiesAlternate cameraPropertiesAlternate;
        public _CharacterProperties characterProperties;
        public _BallProperties ballProperties;

        private static _GameSettings data;

        public static _GameSettings Data
        {
            get
            {
                if (data == null)
                {
                    data = JsonUtility.FromJson<_GameSettings>(Resources.Load<TextAsset>("GameSettings").text);
                }
                return data;
            }
        }
    }
}
