using System;
using UnityEngine;

namespace GameSettings
{
    [Serializable]
    public class _BallProperties
    {
        /// <summary>
        /// One ball. Its model is the prefab Resources/Balls/ plus its name; RunData stores the
        /// name, so GhostBall finds the model again by name.
        /// </summary>
        [Serializable]
        public class _BallData
        {
            public int ID;
            public string name;
            public bool isPremium;

            [NonSerialized]
            private GameObject prefab;

            public GameObject ballPrefab
            {
                get
                {
                    if (prefab == null)
                    {
                        prefab = Resources.Load<GameObject>("Balls/" + name);
                    }
                    return prefab;
                }
            }
        }

        public _BallData[] balls;
    }
}
