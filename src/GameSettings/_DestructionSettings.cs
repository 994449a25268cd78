/*
 * A single-field group that JsonUtility reads from the destructionSettings entry.
 */
using System;

namespace GameSettings
{
    [Serializable]
    public class _DestructionSettings
    {
        public float minimumBallVelocity;
    }
}
