/*
 * Exposes the ball pool and shot angle settings through a static instance set in Awake.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    public class BallShotManager : MonoBehaviour
    {
        public static BallShotManager instance;

        public ObjectPool ballPool;
        public MinMax xAngle;
        public float yAngle, zAngle = 300;

        void Awake ()
        {
            instance = this;
        }
    }
}
