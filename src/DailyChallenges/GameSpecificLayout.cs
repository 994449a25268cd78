/*
 * Abstract base whose subclasses handle claim and reroll presses for an ActiveChallenge.
 */
using UnityEngine;

namespace DailyChallenges
{
    public abstract class GameSpecificLayout : MonoBehaviour
    {
        public abstract void ClaimRewardPressed(ActiveChallenge challenge);
        public abstract void RerollChallengePressed(ActiveChallenge challenge);
    }
}
