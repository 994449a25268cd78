/*
 * Pairs a reward amount, resolved by the manager's GetVariableValues, with the name of the
 * registered RewardCustomValue type that grants it.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace DailyChallenges
{
    [Serializable]
    public class GeneralRewardData
    {
        [SerializeField] [HideLabel]
        public VariableData variableData;
        
        [SerializeField][ValueDropdown("GetRewardTypes")]
        public string rewardType;

        public string GetRewardType()
        {
            return rewardType;
        }
    }
}
