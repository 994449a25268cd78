/*
 * One test of a registered custom value against conditionValue that must pass before a challenge
 * is drawn.
 */
using System;
using Sirenix.OdinInspector;

namespace DailyChallenges
{
    [Serializable]
    public class UnlockCondition
    {
        [ValueDropdown("GetChallengeTypes")] 
        public string conditionType;
        public ChallengeData.ConditionType condition;
        public float conditionValue;
    }
}
