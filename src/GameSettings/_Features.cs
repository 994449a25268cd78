/*
 * Feature switches that JsonUtility reads. A switch missing from the JSON stays false.
 */
using System;

namespace GameSettings
{
    [Serializable]
    public class _Features
    {
        public bool GhostBall;
        public bool RunEndDoubler;
        public bool Subscription;
        public bool UnbiasedTime;
    }
}
