/*
 * Supplies a custom challenge value that is always 15, whatever the challenge.
 */
using UnityEngine;

namespace DailyChallenges
{
    public class BaseballChallengeData1 : ChallengeCustomValue
    {

        public override float GetValue()
        {
            return 15f;
        }
    }
}
