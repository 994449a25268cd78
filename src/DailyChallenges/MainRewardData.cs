/*
 * One main reward in the cycle, granted once accumulated progress reaches goal.
 */
using System;
using Alrenix.Baseball;
using Sirenix.OdinInspector;
using UnityEngine;

namespace DailyChallenges
{
    [Serializable]
    public class MainRewardData
    {
        [FoldoutGroup("$FullNameString")]
        public int goal;

        [FoldoutGroup("$FullNameString")]
        public string rewardTitle;
        
        [FoldoutGroup("$FullNameString")]
        public string rewardDecription;
        
        [FoldoutGroup("$FullNameString")]
        [HideLabel]
        public GeneralRewardData generalRewardData;
        
    }
}
