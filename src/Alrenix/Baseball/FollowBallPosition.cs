/*
 * Keeps this object at its starting position except on the chosen axes, which copy the ball's
 * position every frame, so it tracks the ball along those axes only.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    public class FollowBallPosition : MonoBehaviour
    {
        private Vector3 basePos = new Vector3();

        public bool followX = false;
        public bool followY = false;
        public bool followZ = false;

        // Use this for initialization
        void Start()
        {
            // Captured once; unfollowed axes keep this value for good.
            basePos = transform.position;
        }

        // Update is called once per frame
        void Update()
        {
            if(followX)
            {
                basePos.x = Ball.Instance.transform.position.x;
            }
            if (followY)
            {
                basePos.y = Ball.Instance.transform.position.y;
            }
            if (followZ)
            {
                basePos.z = Ball.Instance.transform.position.z;
            }

            transform.position = basePos;
        }
    }
}
