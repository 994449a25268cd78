using UnityEngine;

namespace DailyChallenges
{
    /// <summary>
    /// The challenge definitions and rules, loaded once from the "ChallengeData" asset in
    /// Resources.
    /// </summary>
    [CreateAssetMenu(fileName = "ChallengeData", menuName = "Daily Challenges/Challenge Data")]
    public class ChallengeData : ScriptableObject
    {
        /// <summary>
        /// Fill sums every report and Toggle keeps only the latest one. Progress is the same
        /// challenge as Fill: UpdateStat sums it, and the layout shows it with its progress bar.
        /// </summary>
        public enum ChallengeTypes { Fill = 0, Toggle = 1, Progress = Fill }
        public enum GoalType { Set, Variable }
        public enum ModifierType { Add, Subtract, Percentage }
        public enum ConditionType { Equals, GreaterThan, LesserThan }

        private static ChallengeData instance;

        public static ChallengeData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<ChallengeData>("ChallengeData");
                }
                return instance;
            }
        }

        public int AmountOfDailyChallenges = 3;
        /// <summary>
        /// Needs at least AmountOfDailyChallenges + 1 eligible challenges, because a slot being
        /// replaced still holds its old challenge.
        /// </summary>
        public bool PreventActiveDuplicates = true;
        /// <summary>
        /// Minutes a collected slot cools down before a new challenge replaces it.
        /// </summary>
        public int ChallengeResetTime = 60;
        public bool DailyRerollsAvailbe = true;
        public int RerollsPerDay = 3;
        public MainRewardData[] mainRewards;
        [SerializeField] private Challenge[] challenges;

        public bool MainRewardActive()
        {
            return mainRewards != null && mainRewards.Length > 0;
        }

        public Challenge[] GetAllChallenges()
        {
            return challenges;
        }
    }
}
