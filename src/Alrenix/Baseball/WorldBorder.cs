using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The sideways limits of the playing field. The ball is reflected back past them and pickups
    /// are placed only between them. The scene's border object sets them in Awake.
    /// </summary>
    public class WorldBorder : MonoBehaviour
    {
        public static float MinX = -30f;
        public static float MaxX = 30f;

        [SerializeField] private float minX = -30f;
        [SerializeField] private float maxX = 30f;

        private void Awake()
        {
            MinX = minX;
            MaxX = maxX;
        }
    }
}
