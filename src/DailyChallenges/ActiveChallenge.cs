/*
 * Holds the runtime state of one challenge slot: the chosen challenge, its progress and completion
 * flags, its cooldown reset time, and the goal, reward and second values resolved for it. The name
 * and description text is built from the challenge's localization terms, with the resolved numbers
 * substituted in, so those values should be assigned before the text is read.
 */
using System;
using I2.Loc;
using UnityEngine;

namespace DailyChallenges
{
    /// <summary>
    /// Per-slot runtime state, serialized to JSON as part of ChallengeSaveData.
    /// </summary>
    [Serializable]
    public class ActiveChallenge
    {
        public bool coolDownActive;
        public Challenge challenge;
        /// <summary>
        /// Stored as a DateTime.ToBinary long because JsonUtility cannot serialize DateTime.
        /// </summary>
        [SerializeField]
        private long resetTime;
        public int challengeID;
        public bool completed;
        public bool collected;
        public double challengeProgress;
        public double finalChallengeGoal;
        public double finalRewardValue;
        public double finalSecondValue;

        /// <summary>
        /// Leaves every field at its default. A resetTime of 0 decodes to DateTime.MinValue, so the
        /// slot counts as already past its reset.
        /// </summary>
        public ActiveChallenge()
        {
            
        }
        
        /// <summary>
        /// Progress and the three final values stay 0 here and must be resolved separately.
        /// </summary>
        public ActiveChallenge(Challenge challenge, bool coolDownActive, DateTime resetTime, int challengeID, bool completed, bool collected)
        {
            this.challenge = challenge;
            this.coolDownActive = coolDownActive;
            // ToBinary keeps the DateTime Kind, so GetResetTime returns a local or UTC time as it
            // was stored.
            this.resetTime = resetTime.ToBinary();
            this.challengeID = challengeID;
            this.completed = completed;
            this.collected = collected;
        }

        public void SetResetTime(DateTime resetTime)
        {
            this.resetTime = resetTime.ToBinary();
        }

        public DateTime GetResetTime()
        {
            return DateTime.FromBinary(resetTime);
        }
        
        public string GetChallengeName()
        {
            string fullName = challenge.challengeName;
            // Falls back to the raw name when the localization term has no translation.
            var loc = LocalizationManager.GetTermTranslation(challenge.challengeName);
            if (!string.IsNullOrEmpty(loc))
            {
                fullName = loc;
            }
            
            // Both placeholder styles are replaced with the resolved goal. {Y} is filled only when
            // the challenge has a second value.
            fullName = fullName.Replace("[value]", finalChallengeGoal.ToString());
            fullName = fullName.Replace("{X}", finalChallengeGoal.ToString());
            if (challenge.hasSecondValue)
            {
                // Without a second value, a {Y} left in the text stays as literal text.
                fullName = fullName.Replace("{Y}", finalSecondValue.ToString());
            }
            
            return fullName;
        }
        
        /// <summary>
        /// Uses the same lookup, fallback and placeholder rules as GetChallengeName, applied to the
        /// description term.
        /// </summary>
        public string GetChallengeDescription()
        {
            string fullDescription = challenge.challengeDescription;
            var loc = LocalizationManager.GetTermTranslation(challenge.challengeDescription);
            if (!string.IsNullOrEmpty(loc))
            {
                fullDescription = loc;
            }
            
         
            fullDescription = fullDescription.Replace("[value]", finalChallengeGoal.ToString());
            fullDescription = fullDescription.Replace("{X}", finalChallengeGoal.ToString());
            if (challenge.hasSecondValue)
            {
                fullDescription = fullDescription.Replace("{Y}", finalSecondValue.ToString());
            }

            return fullDescription;
        }
    }
}
