using System;
using System.Collections.Generic;
using Alrenix.Baseball;
using UnityEngine;
using UnityEngine.Events;

namespace DailyChallenges
{
    /// <summary>
    /// Static entry point for the daily challenge system. Nothing works until
    /// InitializeDailyChallengeManager has run, because challengeSaveData stays null until then.
    /// </summary>
    public static class DailyChallengeManager
    {
        private static ChallengeSaveData challengeSaveData;
        /// <summary>
        /// Keyed by the runtime class name of each registered value, so two instances of the same
        /// class cannot be registered at once. A second Add with that name throws.
        /// </summary>
        private static Dictionary<string, ChallengeCustomValue> customValues = new Dictionary<string, ChallengeCustomValue>();
        private static Dictionary<string, RewardCustomValue> customRewards = new Dictionary<string, RewardCustomValue>();
        private const string firstLaunchKey = "DailyChallengeFirstLaunchKey";
        private static bool initialized = false;

        /// <summary>
        /// Every public method returns early while this is false. The static constructor sets it to
        /// true.
        /// </summary>
        private static bool challengesActive = false;

        static DailyChallengeManager()
        {
            challengesActive = true;
        }

        private static UnityEvent challengeCompletedEvent = new UnityEvent();

        /// <summary>
        /// Loads and initializes the daily challenge manager, this should only ever be called once! 
        /// </summary>
        public static void InitializeDailyChallengeManager()
        {
            // Repeat calls are ignored, so the save data is loaded or created only once per
            // process.
            if(initialized || !challengesActive)
                return;
            
            // The key is written only after a first setup, so its absence means no save data has
            // been written yet on this device.
            if (PlayerPrefs.HasKey(firstLaunchKey))
            {
                LoadChallenges();
            }
            else
            {
               InitChallenges();
            }

            // Set after both branches, so a failed load that falls back to InitChallenges still
            // marks the first launch as done.
            PlayerPrefs.SetInt(firstLaunchKey, 1);
            initialized = true; }

        public static ChallengeSaveData GetSaveData()
        {
            return challengeSaveData;
        }

        /// <summary>
        /// Saves the current challenge data to the save slot
        /// </summary>
        public static void SaveChallengeData()
        {
            if(!challengesActive)
                return;
            
            SaveChallenges();
        }

        /// <summary>
        /// Returns true if any of the current challenges have been completed but not collected
        /// </summary>
        /// <returns></returns>
        public static bool ChallengesCompleted()
        {
            if(!challengesActive)
                return false;
            
            if (challengeSaveData == null || challengeSaveData.activeChallenges == null)
                return false;
            
            foreach (var challenge in challengeSaveData.activeChallenges)
            {
                if (challenge.completed && !challenge.collected)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Updates a specific stat and checks if it will complete an active challenge tracking that stat.
        /// 
        /// If the challenge has a second value, the given second value must match it as well
        /// </summary>
        /// <param name="statName">The name of the stat</param>
        /// <param name="value">Value of change</param>
        public static void UpdateStat(StatOptions statName, double value = 1, int secondValue = 0)
        {
            // Stats reported before initialization are dropped, not queued.
            if(!challengesActive || !initialized)
                return;
           
            // Expired cooldowns are swapped for new challenges before progress is applied. This
            // way a stat never counts toward a slot that is about to be replaced.
            UpdateDailyChallenges();
            
            for (int i = 0; i < challengeSaveData.activeChallenges.Length; i++)
            {
                // statType is stored as a string, so it matches only if it equals the enum
                // member's name exactly.
                if (!challengeSaveData.activeChallenges[i].completed && !challengeSaveData.activeChallenges[i].coolDownActive && challengeSaveData.activeChallenges[i].challenge.statType == statName.ToString())
                {
                    // Because && binds tighter than ||, this reads as (hasSecondValue and the
                    // values match) or (no second value). For challenges without a second value,
                    // the secondValue argument is ignored.
                    if (challengeSaveData.activeChallenges[i].challenge.hasSecondValue && challengeSaveData.activeChallenges[i].finalSecondValue == secondValue || !challengeSaveData.activeChallenges[i].challenge.hasSecondValue)
                    {
                        switch (challengeSaveData.activeChallenges[i].challenge.challengeType)
                        {
                            case ChallengeData.ChallengeTypes.Fill:
                                // Fill adds up deltas across calls. For example, 3 then 4 gives 7.
                                challengeSaveData.activeChallenges[i].challengeProgress += value;
                                break;
                            case ChallengeData.ChallengeTypes.Toggle:
                                // Toggle keeps only the latest value. It completes only when a
                                // single report reaches the goal.
                                challengeSaveData.activeChallenges[i].challengeProgress = value;
                                break;
                        }

                        // The goal is truncated to int before comparing. A goal of 4.7 therefore
                        // completes at progress 4.
                        if (challengeSaveData.activeChallenges[i].challengeProgress >= (int)challengeSaveData.activeChallenges[i].finalChallengeGoal)
                        {
                            //Challenge is ready to be collected!
                            challengeSaveData.activeChallenges[i].completed = true;
                            // Progress is clamped to the goal, so any overshoot is thrown away.
                            challengeSaveData.activeChallenges[i].challengeProgress = (int)challengeSaveData.activeChallenges[i].finalChallengeGoal;

                            challengeCompletedEvent.Invoke();
                            
                            Debug.Log("Challenge " + challengeSaveData.activeChallenges[i].challenge.challengeName + " Completed! Waiting till reward is claimed on reward screen!");
                        }
                    }
                }
            }

        }

        /// <summary>
        /// When player wants to collect a reward reward challenge will be reset with a timeout
        /// and the reward will be given
        /// </summary>
        /// <param name="challengeID">The id of the active challenge, range is 0 > amount daily challenges</param>
        public static void CollectDailyChallenge(int challengeID)
        {
            if(!challengesActive)
                return;
            
            // Out-of-range slot ids are ignored silently.
            if (challengeID < 0 || challengeID >= challengeSaveData.activeChallenges.Length)
            {
                return;
            }

            ActiveChallenge challengeWrapper = challengeSaveData.activeChallenges[challengeID];
            // Only completed, uncollected slots pay out. This stops the same reward from being
            // granted twice.
            if (!challengeWrapper.completed || challengeWrapper.collected)
                return;

            Debug.Log("Collecting reward for challenge:" + challengeWrapper.challenge.challengeName);
            // If the reward type has no registered RewardCustomValue, this throws before collected
            // is set, so the slot stays collectable.
            GrantReward(challengeWrapper.challenge.dailyReward.generalRewardData.rewardType, challengeWrapper.finalRewardValue);
            challengeWrapper.collected = true;

            if (ChallengeData.Instance.MainRewardActive())
                GrantMainRewardProgress(challengeWrapper);
            
            // The cooldown is set last. UpdateDailyChallenges replaces a slot only when it is
            // completed, collected and in cooldown.
            SetChallengeTimeout(challengeWrapper);
        }

        /// <summary>
        /// Rerolls a single challenge if not completed. If successfull there will be a new challenge 
        /// </summary>
        /// <param name="challengeID"></param>
        public static void ReRollChallenge(int challengeID)
        {
            if(!challengesActive)
                return;
            
            Debug.Log("Attempting to reroll challenge " + challengeID + " rerolls available:" + challengeSaveData.reRollsRemaining);
            
            if (challengeID < 0 || challengeID >= challengeSaveData.activeChallenges.Length)
            {
                return;
            }

            ActiveChallenge challengeWrapper = challengeSaveData.activeChallenges[challengeID];
            // Completed or collected slots cannot be rerolled, so a reroll never throws away an
            // earned reward.
            if (challengeWrapper.completed || challengeWrapper.collected)
                return;

            if (challengeSaveData.reRollsRemaining < 1)
                return;
            
            challengeSaveData.reRollsRemaining--;
            // The same wrapper object is refilled in place, so references to this slot stay valid.
            GetNewChallenge(challengeWrapper);
            
            Debug.Log("Challenge slot:" + challengeID + " rerolled, new Challenge:" + challengeWrapper.challenge.challengeName + " rerolls remaining:" + challengeSaveData.reRollsRemaining);
        }

        /// <summary>
        /// Updates the current daily challenges to the newly unlocked ones if the reset time is passed 
        /// the current time
        /// </summary>
        public static void UpdateDailyChallenges()
        {
            if(!challengesActive)
                return;
            
            for (int i = 0; i < challengeSaveData.activeChallenges.Length; i++)
            {
                // Null slots can appear in loaded data. They are filled here, so later code may
                // index any slot.
                if (challengeSaveData.activeChallenges[i] == null)
                {
                    challengeSaveData.activeChallenges[i] = new ActiveChallenge();
                    GetNewChallenge(challengeSaveData.activeChallenges[i]);
                }
                
                if (challengeSaveData.activeChallenges[i].coolDownActive && challengeSaveData.activeChallenges[i].completed && challengeSaveData.activeChallenges[i].collected && UnbiasedTime.Instance.Now() >= challengeSaveData.activeChallenges[i].GetResetTime())
                {
                    GetNewChallenge(challengeSaveData.activeChallenges[i]);
                    Debug.Log("Challenge slot:" + i + " updated new Challenge:" + challengeSaveData.activeChallenges[i].challenge.challengeName);
                }
            }
            
            //Reset rerolls when a new day has started
            var endOfDayCheck = UnbiasedTime.Instance.Now().Date - challengeSaveData.GetPreviousRerollTime();
            if(endOfDayCheck.Days > 0)
                ResetRerolls();
        }

        /// <summary>
        /// Registers the custom value to the manager so challenge unlockscan compare to it
        /// </summary>
        /// <param name="type"></param>
        public static void RegisterChallenge(ChallengeCustomValue type)
        {
            if(!challengesActive)
                return;
            
            // Duplicate registration of the same class name throws from Dictionary.Add.
            customValues.Add(type.GetType().Name, type);
            Debug.Log("Registering challenge type:" + type.GetType().Name + " customValueTypes size:" + customValues.Count);
        }

        /// <summary>
        /// Releases the custom value, should be called OnDestroy of a script with a registered 
        /// challenge type to ensure no compare to a destroyed variable is performed
        /// </summary>
        /// <param name="type"></param>
        public static void ReleaseChallenge(ChallengeCustomValue type)
        {
            if(!challengesActive)
                return;
            
            // Releasing by class name also removes an entry registered by a different instance of
            // the same class.
            if (customValues.ContainsKey(type.GetType().Name))
            {
                customValues.Remove(type.GetType().Name);
            }

            Debug.Log("Released challenge type:" + type.GetType().Name + " customValueTypes size:" + customValues.Count);
        }

        /// <summary>
        /// Registers the custom reward value that will be granted to the daily active challenges, would be used
        /// for a game where a special currency or special rewards are used, for example 
        /// skins or recently added content for games that constantly release new
        /// </summary>
        /// <param name="type"></param>
        public static void RegisterReward(RewardCustomValue type)
        {
            if(!challengesActive)
                return;
            
            customRewards.Add(type.GetType().Name, type);
            Debug.Log("Registering reward type:" + type.GetType().Name + " customRewardTypes size:" + customRewards.Count);
        }

        /// <summary>
        /// Releases a custom reward type from the system so it knows it is not active
        /// </summary>
        /// <param name="type"></param>
        public static void ReleaseReward(RewardCustomValue type)
        {
            if(!challengesActive)
                return;
            
            if (customRewards.ContainsKey(type.GetType().Name))
            {
                customRewards.Remove(type.GetType().Name);
            }

            Debug.Log("Released reward type:" + type.GetType().Name + " customRewardTypes size:" + customRewards.Count);
        }
        
        /// <summary>
        /// Gets the remaining rerolls available
        /// </summary>
        /// <returns></returns>
        public static int GetAvailableRerolls()
        {
            if(!challengesActive)
                return 0;
            
            return challengeSaveData.reRollsRemaining;
        }
        
        /// <summary>
        /// Gets the registered reward type by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static RewardCustomValue GetRewardValueByName(string name)
        {
            if(!challengesActive)
                return null;
            
            if (customRewards.ContainsKey(name))
            {
                return customRewards[name];
            }

            return null;
        }

        /// <summary>
        /// Adds a on complete listener to the challeng complete event
        /// </summary>
        /// <param name="call"></param>
        public static void AddOnChallengeCompleteListener(UnityAction call)
        {
            // The listener list is static and lives for the whole process. Subscribers must remove
            // themselves, or the event keeps references to destroyed objects.
            challengeCompletedEvent.AddListener(call);
        }

        /// <summary>
        /// Removes a on complete listener from the challeng complete event
        /// </summary>
        /// <param name="call"></param> 
        public static void RemoveOnChallengeCompleteListener(UnityAction call)
        {
            challengeCompletedEvent.RemoveListener(call);
        }

        /// <summary>
        /// Gets a challenge custom value by the name
        /// </summary>
        /// <param name="valueType"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private static float GetChallengeValueByName(string valueType)
        {
            // Throws instead of returning a default, so a missing scene provider surfaces at
            // challenge generation time.
            ChallengeCustomValue customValue = GetChallengeValueObjectByName(valueType);
            if (customValue == null)
            {
                throw new Exception("Custom challenge value type :" + valueType + " could not be found, must be active in the scene");
            }
            
            return customValue.GetValue();
        }

        /// <summary>
        /// Generates a new challenge by using the available new challenges pool
        /// </summary>
        /// <param name="challengeWrapper"></param>
        private static void GetNewChallenge(ActiveChallenge challengeWrapper)
        {
            // Completion flags and progress are reset first, so a reused wrapper never carries
            // state from the old challenge.
            challengeWrapper.completed = false;
            challengeWrapper.collected = false;
            challengeWrapper.coolDownActive = false;
            challengeWrapper.challengeProgress = 0;
            challengeWrapper.challenge = GetUnlockedChallenge();
            challengeWrapper.finalChallengeGoal = GetVariableValues(challengeWrapper.challenge.goalData);
            
            if (challengeWrapper.challenge.hasSecondValue)
            {
                challengeWrapper.finalSecondValue =  GetVariableValues(challengeWrapper.challenge.specificGoalData);
            }
                
            challengeWrapper.finalRewardValue = GetVariableValues(challengeWrapper.challenge.dailyReward.generalRewardData.variableData);
        }

        /// <summary>
        /// Gets a unlocked challenge from the challenge directory based on the unlock conditions set
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private static Challenge GetUnlockedChallenge()
        {
            List<Challenge> challenges = new List<Challenge>(ChallengeData.Instance.GetAllChallenges());
            // The shuffle makes the first eligible challenge random. Unlock checks stop at the
            // first match.
            challenges.Shuffle();
            for (int i = 0; i < challenges.Count; i++)
            {
                if (ChallengeData.Instance.PreventActiveDuplicates)
                {
                    bool duplicate = false;
                    for (int j = 0; j < challengeSaveData.activeChallenges.Length; j++)
                    {
                        // The slot being replaced still holds its old challenge, so the same
                        // challenge cannot be picked straight back for that slot.
                        if (challengeSaveData.activeChallenges[j] != null && challengeSaveData.activeChallenges[j].challenge != null && challengeSaveData.activeChallenges[j].challenge.challengeName == challenges[i].challengeName)
                        {
                            duplicate = true;
                            break;
                        }
                    }

                    if (duplicate)
                        continue;
                }
                
                if (challenges[i].hasUnlockConditions)
                {
                    bool available = true;
                    foreach (var unlock in challenges[i].unlockConditions)
                    {
                        // Conditions are ANDed. The first failure skips the remaining lookups.
                        if(!available)
                            break;
                        
                        var unlockStat = GetChallengeValueByName(unlock.conditionType);
                        switch (unlock.condition)
                        {
                            case ChallengeData.ConditionType.Equals:
                            {
                                // Exact float equality, so a provider value that is only close to
                                // the condition value fails.
                                if (unlockStat != unlock.conditionValue)
                                {
                                    available = false;
                                }
                                break;
                            }
                            case ChallengeData.ConditionType.GreaterThan:
                            {
                                if (unlockStat <= unlock.conditionValue)
                                {
                                    available = false;
                                }
                                break;
                            }
                            case ChallengeData.ConditionType.LesserThan:
                            {
                                if (unlockStat >= unlock.conditionValue)
                                {
                                    available = false;
                                }
                                break;
                            }
                        }
                    }

                    if (available)
                    {
                        return challenges[i];
                    }
                }
                else
                {
                    return challenges[i];
                }
            }

            // Reached when every challenge is a duplicate or locked. For example, 3 slots with
            // duplicates prevented need at least 3 distinct eligible challenges.
            throw new Exception("No challenge available to unlock, make sure the challenge data settings are valid.");
        }

        /// <summary>
        /// Called when the game is launched for the first time or no valid save data exists.
        ///
        /// This function generates the starting challenges and main reward, sets up the rerolls
        /// and saves the new data.
        /// </summary>
        private static void InitChallenges()
        {
            //Initializes a new save data
            challengeSaveData = new ChallengeSaveData();

            challengeSaveData.mainRewardProgress = 0;
            challengeSaveData.mainRewardIndex = 0;
            challengeSaveData.mainRewardActive = ChallengeData.Instance.MainRewardActive();
            if (challengeSaveData.mainRewardActive)
                challengeSaveData.currentReward = ChallengeData.Instance.mainRewards[0];

            challengeSaveData.reRollsActive = ChallengeData.Instance.DailyRerollsAvailbe;
            if (challengeSaveData.reRollsActive)
            {
                ResetRerolls();
            }

            // The array length comes from the current config. A later rise in the configured count
            // is filled in when the save is loaded.
            challengeSaveData.activeChallenges = new ActiveChallenge[ChallengeData.Instance.AmountOfDailyChallenges];
            for (int i = 0; i < ChallengeData.Instance.AmountOfDailyChallenges; i++)
            {
                // resetTime is set to now, but coolDownActive is false, so it has no effect until
                // the slot is collected.
                challengeSaveData.activeChallenges[i] = new ActiveChallenge(GetUnlockedChallenge(), false, UnbiasedTime.Instance.Now(), i, false, false);
            }

            // Goals and rewards are resolved after all slots exist. The constructor above does not
            // compute them.
            GetChallengeData();
            DebugPrintActiveChallenges();
            SaveChallenges();
        }

        private static void ResetRerolls()
        {
            challengeSaveData.reRollsRemaining = ChallengeData.Instance.RerollsPerDay;
            // The date part only (midnight) is stored, so the next reset happens at the first
            // check after midnight, not 24 hours later.
            challengeSaveData.SetLastRerollTime(UnbiasedTime.Instance.Now().Date); 
        }

        /// <summary>
        /// Gets the targets for the current daily active challenges based on the vairables 
        /// </summary>
        private static void GetChallengeData()
        {
            foreach (var challenge in challengeSaveData.activeChallenges)
            {
                challenge.finalChallengeGoal =  GetVariableValues(challenge.challenge.goalData);
                if (challenge.challenge.hasSecondValue)
                {
                    challenge.finalSecondValue =  GetVariableValues(challenge.challenge.specificGoalData);
                }
                
                challenge.finalRewardValue = GetVariableValues(challenge.challenge.dailyReward.generalRewardData.variableData);
            }

            if (challengeSaveData.mainRewardActive)
            {
                challengeSaveData.mainRewardAmount = GetVariableValues(challengeSaveData.currentReward.generalRewardData.variableData);
            }
        }

        /// <summary>
        /// Sets the next main reward based on the index 
        /// </summary>
        private static void SetNextMainReward()
        {
            MainRewardData nextRewardData = null;
            // Index 0 is checked before advancing. While balls remain locked and index 0 is a ball
            // reward, that reward comes back every time.
            if (ChallengeData.Instance.mainRewards[0].generalRewardData.GetRewardType() == "BallReward" && HUDExpandedPanelExtra.Instance.GetFirstLockedBallID() != -1)
            {
                nextRewardData = ChallengeData.Instance.mainRewards[0];
            }

            //Get a next main reward until the main reward is free or not a ball reward (skip main rewards when all balls are unlocked)
            if (nextRewardData == null)
            {
                // Caps the search at 100 steps, so a list made only of ball rewards cannot loop
                // forever once every ball is unlocked. In that case a ball reward is still
                // returned.
                int loopGuard = 0;
                do
                {
                    // Wraps around. With 3 rewards the index goes 1, 2, 0, 1, and so on.
                    if (challengeSaveData.mainRewardIndex < ChallengeData.Instance.mainRewards.Length - 1)
                    {
                        challengeSaveData.mainRewardIndex++;
                    }
                    else
                    {
                        challengeSaveData.mainRewardIndex = 0;
                    }

                    nextRewardData = ChallengeData.Instance.mainRewards[challengeSaveData.mainRewardIndex];
                    loopGuard++;
                } while (loopGuard < 100 &&
                         nextRewardData.generalRewardData.GetRewardType() == "BallReward" &&
                         HUDExpandedPanelExtra.Instance.GetFirstLockedBallID() == -1);
            }


           challengeSaveData.currentReward = nextRewardData;
        }        

        /// <summary>
        /// Attempts to load the challenge data directory from the save slot
        /// </summary>
        private static void LoadChallenges()
        {
            try
            {
                string dataString = DataController.Load();

                // A parse failure is caught below and leaves challengeSaveData null, which sends
                // the code into regeneration.
                challengeSaveData = JsonUtility.FromJson<ChallengeSaveData>(dataString);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Error loading challenge info!");
            }


            if (challengeSaveData != null && challengeSaveData.activeChallenges != null && challengeSaveData.activeChallenges.Length > 0)
            {
                // A save written with fewer slots than configured gets the missing slots added.
                if (challengeSaveData.activeChallenges.Length < ChallengeData.Instance.AmountOfDailyChallenges)
                {
                    Array.Resize(ref challengeSaveData.activeChallenges, ChallengeData.Instance.AmountOfDailyChallenges);
                }

                //Regenerate any challenge slots that are missing or incomplete in the loaded data
                for (int i = 0; i < ChallengeData.Instance.AmountOfDailyChallenges; i++)
                {
                    // Slots whose challenge lost its name or description are treated as corrupt
                    // and regenerated.
                    if (challengeSaveData.activeChallenges[i] == null ||
                        challengeSaveData.activeChallenges[i].challenge == null ||
                        string.IsNullOrEmpty(challengeSaveData.activeChallenges[i].challenge.challengeName) ||
                        string.IsNullOrEmpty(challengeSaveData.activeChallenges[i].challenge.challengeDescription))
                    {
                        if (challengeSaveData.activeChallenges[i] == null)
                        {
                            challengeSaveData.activeChallenges[i] = new ActiveChallenge();
                            challengeSaveData.activeChallenges[i].challengeID = i;
                        }
                        
                        GetNewChallenge(challengeSaveData.activeChallenges[i]);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Error loading challenges - regenerating challenge data!");
                InitChallenges();
            }
            
            
        }

        /// <summary>
        /// Saves the challenge data directory to the system
        /// </summary>
        private static void SaveChallenges()
        {
            // Reads slot 0, so activeChallenges must be non-empty before any save.
            Debug.Log("Starting SaveChallenges! first challenge:" + challengeSaveData.activeChallenges[0].challenge.challengeName);
            DataController.Save(challengeSaveData);
           

        }

        /// <summary>
        /// Gives the reward of the challenge, identifies the correct reward via the reward type 
        /// </summary>
        /// <param name="customRewardType"></param>
        /// <param name="rewardAmount"></param>
        /// <exception cref="Exception"></exception>
        private static void GrantReward(string customRewardType, double rewardAmount)
        {
            RewardCustomValue reward = GetRewardValueByName(customRewardType);
            if (reward == null)
            {
                // Throws when the reward provider is not registered in the current scene.
                throw new Exception("Custom reward type :" + customRewardType + " could not be found, must be active in the scene");
            }
            
            reward.GrantReward(rewardAmount);
        }

        /// <summary>
        /// Starts the timeout for a challenge, when the timeout is set the challenge will refresh
        /// when started
        /// </summary>
        /// <param name="challengeWrapper"></param>
        private static void SetChallengeTimeout(ActiveChallenge challengeWrapper)
        {
            challengeWrapper.coolDownActive = true;
            // ChallengeResetTime is in minutes. For example, 60 makes the slot refresh one hour
            // after collection.
            challengeWrapper.SetResetTime(UnbiasedTime.Instance.Now().AddMinutes(ChallengeData.Instance.ChallengeResetTime));
            Debug.Log("Challenge timeout set:" + challengeWrapper.GetResetTime() + " currentTime:" + UnbiasedTime.Instance.Now());
        }

        /// <summary>
        /// Grants main reward progress based on the reward data related to the selected challenge
        /// </summary>
        /// <param name="challengeWrapper"></param>
        private static void GrantMainRewardProgress(ActiveChallenge challengeWrapper)
        {
            // Only called when main rewards are active. Each collected challenge adds its own
            // fixed mainRewardProgress.
            challengeSaveData.mainRewardProgress += challengeWrapper.challenge.mainRewardProgress;
            CheckMainRewardProgress();
        }

        /// <summary>
        /// Checks if the main reward is at progress goal, once completed the next main reward is assigned
        /// based on the index. There is no cooldown reset for a main reward
        /// </summary>
        private static void CheckMainRewardProgress()
        {
            // A single collection completes at most one main reward per call. Any surplus carries
            // over, for example progress 12 against goal 10 leaves 2.
            if (challengeSaveData.mainRewardProgress >= challengeSaveData.currentReward.goal)
            {
                Debug.Log("Main reward is completed! Granting reward! Progress:" + challengeSaveData.mainRewardProgress + " goal:" + challengeSaveData.currentReward.goal);
                GrantReward(challengeSaveData.currentReward.generalRewardData.GetRewardType(), challengeSaveData.mainRewardAmount);
                challengeSaveData.mainRewardProgress = challengeSaveData.mainRewardProgress - challengeSaveData.currentReward.goal;
                
                SetNextMainReward();
                
                // The amount is resolved again for the newly chosen reward, because reward amounts
                // can depend on live custom values.
                challengeSaveData.mainRewardAmount = GetVariableValues(challengeSaveData.currentReward.generalRewardData.variableData);

                DailyChallengePrompt.Instance.DoRewardGraphics(challengeSaveData.currentReward.generalRewardData.GetRewardType());
            }
        }

        /// <summary>
        /// Gets variable values and compares them to registered if any, will return a fixed variable for progress
        /// or a custom variable
        /// </summary>
        /// <param name="variableData"></param>
        /// <returns></returns>
        private static double GetVariableValues(VariableData variableData)
        {
            double finalValue = 0;
            switch (variableData.goalType)
            {
                case ChallengeData.GoalType.Set:
                {
                    finalValue = variableData.statValue;
                    break;
                }
                case ChallengeData.GoalType.Variable:
                {
                    // A Variable goal reads a live provider value, so the same config can produce
                    // different goals at different moments.
                    finalValue = GetChallengeValueByName(variableData.variableGoalType);
                    float modifiervalue = variableData.variableModifier;
                    switch (variableData.variableGoalModifierType)
                    {
                        case ChallengeData.ModifierType.Add:
                        {
                            finalValue += modifiervalue;
                            break;
                        }
                        case ChallengeData.ModifierType.Subtract:
                        {
                            finalValue -= modifiervalue;
                            break;
                        }
                        case ChallengeData.ModifierType.Percentage:
                        {
                            // Percentage scales the value. For example, a base of 200 with a
                            // modifier of 150 gives 300.
                            finalValue *= modifiervalue * 0.01f;
                            break;
                        }
                    }
                    break;
                }
            }

            return finalValue;
        }

        /// <summary>
        /// Gets the value object by the name from the custom value types added to the value dictionary
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static ChallengeCustomValue GetChallengeValueObjectByName(string name)
        {
            Debug.Log("Getting challenge custom value: " + name);
            if (customValues.ContainsKey(name))
            {
                return customValues[name];
            }

            return null;
        }
        
        
        public static void DebugPrintActiveChallenges()
        {
            if (challengeSaveData == null || challengeSaveData.activeChallenges == null)
                return;

            foreach (var challenge in challengeSaveData.activeChallenges)
            {
                Debug.Log("Challenge running!:" + challenge.challenge.challengeName + " Progress:" + challenge.challengeProgress + " Goal:" + challenge.finalChallengeGoal + " reward:" + challenge.finalRewardValue + " completed:" + challenge.completed + " collected:" + challenge.collected + " Waiting for timing:" + challenge.coolDownActive + " unlockTime:" + challenge.GetResetTime());
            }
        }
    }
}
