/*
 * Holds one challenge definition as set up in the inspector. The manager draws one per slot, turns
 * its goal, second value and reward into that slot's final numbers, and matches stat updates to it
 * by statType.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace DailyChallenges
{
    [Serializable]
    public class Challenge
    {
        [FoldoutGroup("$FullChallengeString")]
        public string challengeName;
        [FoldoutGroup("$FullChallengeString")]
        public string challengeDescription;
        
        /// <summary>
        /// Compared with the StatOptions name passed to UpdateStat, so it must spell an enum member
        /// exactly.
        /// </summary>
        [FoldoutGroup("$FullChallengeString")]
        [ValueDropdown("GetOptions")]
        public string statType;
        
        /// <summary>
        /// Fill adds each update to progress, while Toggle replaces progress with the latest value.
        /// </summary>
        [FoldoutGroup("$FullChallengeString")]
        public ChallengeData.ChallengeTypes challengeType;

        [FoldoutGroup("$FullChallengeString")]
        [HideLabel]
        public VariableData goalData;
        
        [FoldoutGroup("$FullChallengeString")]
        [Tooltip("Enable if stat has a second value that must be matched.")]
        public bool hasSecondValue = false;
        [FoldoutGroup("$FullChallengeString")]
        [ShowIf("hasSecondValue", true)]
        [HideLabel]
        public VariableData specificGoalData;
        
        [FoldoutGroup("$FullChallengeString")]
        [Header("Reward")]
        [HideLabel]
        public DailyRewardData dailyReward;
        
        [FoldoutGroup("$FullChallengeString")]
        [ShowIf("MainRewardActive", true)]
        public int mainRewardProgress;

        [FoldoutGroup("$FullChallengeString")]
        [Header("Unlock Condition")]
        public bool hasUnlockConditions = false;
        /// <summary>
        /// The challenge can only be drawn when every condition passes. A condition naming an
        /// unregistered custom value throws.
        /// </summary>
        [FoldoutGroup("$FullChallengeString")]
        [ShowIf("hasUnlockConditions", true)]
        public UnlockCondition[] unlockConditions;
    }
}
