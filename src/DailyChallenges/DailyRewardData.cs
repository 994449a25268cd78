/*
 * Wraps the reward a single challenge grants on collection; the manager reads its
 * generalRewardData.
 */
using System;
using Alrenix.Baseball;
using Sirenix.OdinInspector;

namespace DailyChallenges
{
    [Serializable]
    public class DailyRewardData
    {
        [FoldoutGroup("$FullNameString")]
        [HideLabel]
        public GeneralRewardData generalRewardData;

    }
}
