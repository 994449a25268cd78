/*
 * Persisted state for the daily challenges: the active slots, main reward progress and rerolls,
 * which the manager hands to DataController for saving.
 */
using System;
using Alrenix.Baseball;
using UnityEngine;

namespace DailyChallenges
{
    [Serializable]
    public class ChallengeSaveData
    {
        public ActiveChallenge[] activeChallenges;
        
        public bool mainRewardActive = false;
        public MainRewardData currentReward;
        public int mainRewardProgress;
        public double mainRewardAmount = 0;
        public int mainRewardIndex = 0;
        
        public bool reRollsActive = false;
        public int reRollsRemaining = 0;

        /// <summary>
        /// Kept as DateTime.ToBinary because JsonUtility cannot serialize DateTime. The getter and
        /// setter convert it back and forth.
        /// </summary>
        [SerializeField] private long previousReRollResetTime;

        public DateTime GetPreviousRerollTime()
        {
            return DateTime.FromBinary(previousReRollResetTime);
        }

        public void SetLastRerollTime(DateTime resetTime)
        {
            this.previousReRollResetTime = resetTime.ToBinary();
        }
    }
}
