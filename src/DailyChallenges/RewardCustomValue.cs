/*
 * Base for reward kinds: each subclass implements GrantReward. Each instance is registered with
 * DailyChallengeManager from Start until it is destroyed, so it can only be found while alive.
 */
using UnityEngine;

namespace DailyChallenges
{
    public abstract class RewardCustomValue : MonoBehaviour
    {
        public Sprite rewardIcon;
        public abstract void GrantReward(double amount);

        private void Start()
        {
            RegisterToManager();
        }

        public void RegisterToManager()
        {
            DailyChallengeManager.RegisterReward(this);
        }

        private void OnDestroy()
        {
            DailyChallengeManager.ReleaseReward(this);
        }


    }

}
