using UnityEngine;

namespace DailyChallenges
{
    /// <summary>
    /// Base for a live value that challenge goals and unlock conditions compare against. Each
    /// instance registers with the manager under its class name while it lives in the scene.
    /// </summary>
    public abstract class ChallengeCustomValue : MonoBehaviour
    {
        public abstract float GetValue();

        private void Awake()
        {
            // Registers in Awake, so the value is there before challenges are generated in Start.
            DailyChallengeManager.RegisterChallenge(this);
        }

        private void OnDestroy()
        {
            // Unregisters so the manager never compares against a destroyed value.
            DailyChallengeManager.ReleaseChallenge(this);
        }
    }
}
