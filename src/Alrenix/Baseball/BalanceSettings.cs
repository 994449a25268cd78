/*
 * Holds every balance variant of the game as inspector data and exposes one of them through the
 * static ActiveSettings, chosen by the player's split-test cohort. Awake registers the instance
 * and numbers each version's bats by array position. It also initialises each version's upgrades,
 * then runs a one-time move to the newer leveling formula. The nested _Leveling class turns
 * distances into levels and levels into distances, currency bonuses and bat strength. Its
 * NewLevelSystem and MinLevel values live in PlayerPrefs, so they are shared by all versions and
 * persist between sessions, while the other nested classes are plain data groups read elsewhere.
 */
using System.Linq;
using UnityEngine;

namespace Alrenix.Baseball
{
    public class BalanceSettings : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; ActiveSettings reads through it, so that getter only works once Awake has
        /// run.
        /// </summary>
        private static BalanceSettings Instance;
        public string SplitTestName = "Balance";
        /// <summary>
        /// Index 0 is the fallback version, used when there is no cohort or no ID matches it, so
        /// the array needs at least one entry.
        /// </summary>
        public BalanceVersionHolder[] versions;

        private BalanceVersionHolder _activeHolder = null;

        /// <summary>
        /// Resolved on first read and then cached, so the cohort is looked up once per instance and
        /// a later cohort change is not picked up.
        /// </summary>
        public BalanceVersionHolder activeHolder {
            get {
                if (_activeHolder != null) {
                    return _activeHolder;
                } else {
                    return _activeHolder = GetActiveHolder();
                }
            }
        }

        public static BalanceVersion ActiveSettings {
            get { return Instance.activeHolder.data; }
        }

        /// <summary>
        /// A null cohort goes straight to versions[0]; otherwise the first holder whose ID equals
        /// the cohort string wins, and a miss logs a message and also falls back to versions[0].
        /// </summary>
        private BalanceVersionHolder GetActiveHolder()
        {
            string group = SplitTestManager.GetPlayerCohort();
            if (group == null) {
                return this.versions[0];
            }
            
            BalanceVersionHolder settings = this.versions.FirstOrDefault(x => x.ID == group);
            if (settings == null) {
                Debug.Log("Could not find balance version with name " + group + "! Falling back to default balance version.");
            }
            return settings ?? versions[0];
        }

        private void Awake()
        {
            // Must come before the ActiveSettings reads below, which go through Instance.
            Instance = this;
            for (int i = 0; i < versions.Length; i++) {
            	// Bat IDs are not serialized, so each bat gets its array index here; in a version
            	// with three bats they become 0, 1 and 2.
            	for (int j = 0; j < versions[i].data.batProperties.Bats.Length; j++) {
            		versions[i].data.batProperties.Bats[j].ID = j;
            	}
            	
                versions[i].data.upgradeData.InitUpgrades();
            }

            // One-time migration: while the PlayerPrefs flag is still off, GetLevelForDistance
            // uses the old formula, so the saved record is converted to its old level and kept as
            // MinLevel. After the flag is set the new formula applies, and
            // GetLevelForDistanceWithMin and GetCurrentLevel never report a level below that
            // stored floor.
            if (!ActiveSettings.levelingProperties.NewLevelSystem) {
				float distance = 0;
				// Without a stored record the distance stays 0.
				if (ES2.Exists("DistanceRecord"))
				{
		
					distance = ES2.Load<float>("DistanceRecord");
				}
                // The stored record is a float and is rounded to the nearest whole distance before
                // the lookup.
                ActiveSettings.levelingProperties.MinLevel = ActiveSettings.levelingProperties.GetLevelForDistance(Mathf.RoundToInt(distance));

                ActiveSettings.levelingProperties.NewLevelSystem = true;
            }
        }

        /// <summary>
        /// Pairs a cohort ID with the balance data used for that cohort.
        /// </summary>
        [System.Serializable]
        public class BalanceVersionHolder
        {
            public string ID;
            public BalanceVersion data;
        }

        [System.Serializable]
        public class BalanceVersion
        {
            [System.Serializable]
            public class _GeneralBalanceSettings
            {
                public int StartMoney;
                public int StartHardMoney;
                public int PremiumHardCurrencyDoublePrice;
                public float CurrencyPerDistanceGained;
                public float MinimumOfflineTime;
                public int RunDoublerInterval;

                public int CharacterBuyPrice;
                public int CharacterBuyIncrease;

                public int FreeGemsCount;
                public int FreeGemsMax;
            }

            [System.Serializable]
            public class _ChunksProperties
            {
                public string[] Chunks;
                public string[] ImprovedChunks;
                public int ChunkMax;
                public float ChunkStartOffset;
                public float ChunkSize;
            }

            [System.Serializable]
            public class _ForceMeter
            {
                public AnimationCurve curve;
                public float duration;
                public float minAngle;
                public float maxAngle;

                public float minForce;
                public float maxForce; 

                public float minPerfectAngle;
                public float maxPerfectAngle;
            }

            [System.Serializable]
            public class _Leveling
            {
                /// <summary>
                /// Distances for the first levels, indexed by level; the lookups never return level
                /// 0, since they start at 1. Levels past the end of the table are extrapolated from
                /// its last entry.
                /// </summary>
                public int[] DistanceForLevel;
                
                /// <summary>
                /// DefaultIncrement is the distance step for the first levels past the table; every
                /// PerAmountLevels levels the step grows by AdditionalIncrement.
                /// </summary>
                public int DefaultIncrement;
                public int AdditionalIncrement;
                public int PerAmountLevels;

                public float StartCurrencyBonus;
                public float CurrencyIncrementPerLevel;

                public float StartBatStrength;
                public float BatStrengthIncrementPerLevel;
                public float BatStrengthIncrementDecrease;

                public int BatStrengthPerAmountLevels;
                public float BatStrengthMinimumIncrement;

                /// <summary>
                /// Stored under a fixed PlayerPrefs key, so the value is global rather than per
                /// balance version; it switches the distance and level functions between the old
                /// and new formulas.
                /// </summary>
                public bool NewLevelSystem {
                    get { return PlayerPrefs.GetInt("newLevelSystem1", 0) == 1;}
                    set { PlayerPrefs.SetInt("newLevelSystem1", value ? 1 : 0);}
                }

                /// <summary>
                /// Defaults to 1 when nothing has been saved; written by the migration in Awake.
                /// </summary>
                public int MinLevel {
                    get { return PlayerPrefs.GetInt("minLevel", 1);}
                    set { PlayerPrefs.SetInt("minLevel", value);}
                }

                /// <summary>
                /// Past the table, distance grows linearly in multiples of the last entry: with
                /// four entries ending in 30, level 4 gives 30*2=60 and level 5 gives 90.
                /// </summary>
                public int GetDistanceForLevelOld(int level) 
                {
                    if (level < DistanceForLevel.Length) {
                        return DistanceForLevel[level];
                    } else {
                        return DistanceForLevel[DistanceForLevel.Length - 1] * (2 + level - DistanceForLevel.Length);
                    }
                }

                /// <summary>
                /// Returns the first level i from 1 whose next table entry is above the distance,
                /// so anything below DistanceForLevel[2] is level 1. Beyond the table it inverts
                /// the linear rule: with four entries ending in 30, distance 89 gives 89/30+2=4 and
                /// 90 gives 5.
                /// </summary>
                public int GetLevelForDistanceOld(int distance)
                {
                    for (int i = 1; i < DistanceForLevel.Length - 1; i++) {
                        if (DistanceForLevel[i + 1] > distance) {
                            return i;
                        }
                    }
                    return distance / DistanceForLevel[DistanceForLevel.Length - 1] + DistanceForLevel.Length - 2;
                }

                /// <summary>
                /// Walks from the last table level one level at a time, adding the current step;
                /// the block counter starts at the table's last index, so the table levels count
                /// toward the first block. Example: table 0,10,20,30, DefaultIncrement 10,
                /// AdditionalIncrement 5, PerAmountLevels 2, level 5: 30+10=40 (step becomes 15),
                /// then 40+15=55.
                /// </summary>
                public int GetDistanceForLevel(int level)
                {
                    if (!NewLevelSystem) {
                        return GetDistanceForLevelOld(level);
                    }

                    if (level < DistanceForLevel.Length) {
                        return DistanceForLevel[level];
                    } else {
                        int distanceForLevel = DistanceForLevel[DistanceForLevel.Length - 1];
                        int increment = DefaultIncrement;
                        int levelsInBlock = DistanceForLevel.Length - 1;
                        for (int i = DistanceForLevel.Length - 1; i < level; i++) {
                            distanceForLevel += increment;
                            if (++levelsInBlock >= PerAmountLevels) {
                                increment += AdditionalIncrement;
                                levelsInBlock = 0;
                            }
                        }
                        return distanceForLevel;
                    }
                }

                /// <summary>
                /// Mirrors GetDistanceForLevel: table lookup first, then the same stepped walk
                /// until the running threshold passes the distance. With the example table above,
                /// distance 50 passes 40, then 55 &gt; 50 at i=1, giving 1+3=4, matching level 4 at
                /// 40 and level 5 at 55. The walk is capped at 99999 steps and returns 99999 if it
                /// never passes.
                /// </summary>
                public int GetLevelForDistance(int distance)
                {
                    if (!NewLevelSystem) {
                        return GetLevelForDistanceOld(distance);
                    }

                    for (int i = 1; i < DistanceForLevel.Length - 1; i++) {
                        if (DistanceForLevel[i + 1] > distance) {
                            return i;
                        }
                    }

                    int maxDistance = DistanceForLevel[DistanceForLevel.Length - 1];
                    int increment = DefaultIncrement;
                    int levelsInBlock = DistanceForLevel.Length - 1;
                    for (int i = 0; i < 99999; i++) {
                        maxDistance += increment;
                        if (maxDistance > distance) {
                            return i + DistanceForLevel.Length - 1;
                        }

                        if (++levelsInBlock >= PerAmountLevels) {
                            increment += AdditionalIncrement;
                            levelsInBlock = 0;
                        }
                    }
                    return 99999;
                }

                /// <summary>
                /// Applies the floor saved by the migration in Awake.
                /// </summary>
                public int GetLevelForDistanceWithMin(int distance) {
                    return Mathf.Max(MinLevel, GetLevelForDistance(distance));
                }

                public int GetCurrentLevel() {
                    // Reads the current record from DistanceManager, rounded to a whole distance,
                    // and applies the MinLevel floor.
                    return Mathf.Max(MinLevel, GetLevelForDistance(Mathf.RoundToInt(DistanceManager.Instance.DistanceRecord)));
                }

                public float GetCurrencyBonus(int level)
                {
                    // Linear in level with level 1 at the start value: start 1, increment 0.1 and
                    // level 5 give 1.4.
                    return StartCurrencyBonus + CurrencyIncrementPerLevel * (level - 1);
                }

                /// <summary>
                /// Adds strength in blocks of BatStrengthPerAmountLevels levels; after each block
                /// the per-level increment shrinks by BatStrengthIncrementDecrease, but never below
                /// BatStrengthMinimumIncrement. The first block is one level shorter because level
                /// 1 already has the start value. Example: start 1, increment 0.5, decrease 0.1,
                /// block 3, minimum 0.2, level 8: 1+0.5*2=2, then 2+0.4*3=3.2, then the 2 remaining
                /// levels add 0.3 each for 3.8.
                /// </summary>
                public float GetBatStrength(int level)
                {
                    int count = 0;
                    int levelsLeft = level - 1;
                    float batStrength = StartBatStrength;
                    float increment = BatStrengthIncrementPerLevel;
                    int until = BatStrengthPerAmountLevels - 1;

                    while (levelsLeft >= until) {
                        // A block length of 0 would never reduce levelsLeft; this guard ends
                        // the loop.
                        if (++count >= 1000) {
                            break;
                        }

                        batStrength += increment * until;
                        levelsLeft -= until;
                        increment -= BatStrengthIncrementDecrease;
                        until = BatStrengthPerAmountLevels;

                        if (increment < BatStrengthMinimumIncrement) {
                            increment = BatStrengthMinimumIncrement;
                        }
                    }
                    batStrength += increment * levelsLeft;
                                        
                    return batStrength;
                }
            }

            [System.Serializable]
            public class _BatProperties
            {
                [System.Serializable]
                public class Bat 
                {
                    /// <summary>
                    /// Filled with the array index in BalanceSettings.Awake rather than loaded from
                    /// data.
                    /// </summary>
                    [System.NonSerialized]
            		public int ID;
                    public string Name;
                    public int UnlockLevel;
                    [SerializeField]
                    private int unlockDistance;
                    public Sprite PreviewImage;
                    public Color Color;
                    public GameObject BatObject;
                    public float BatStrength;
                    public float BatCurrencyBonus;
                    public bool isPremium;

                    /// <summary>
                    /// Read-only access to the serialized unlockDistance, so it cannot be assigned
                    /// at runtime through this property.
                    /// </summary>
                    public int UnlockDistance {
                        get {
                            return unlockDistance;
                        }
                    }
                }

                public Bat[] Bats;
                public Color LockedColor;
            }

            [System.Serializable]
            public class _JumpProperties
            {
                public int JumpCount;
                public float[] JumpStrength;
                public float MinimumJumpDelay;
                public float BounceUpgradeEffect;
            }

            [System.Serializable]
            public class _UpgradeData
            {
                public Upgrade[] Upgrades;

                /// <summary>
                /// Matches by exact upgradeName; when nothing matches it logs a warning and returns
                /// null, so callers must handle null.
                /// </summary>
                public Upgrade GetUpgrade(string name)
                {
                    Upgrade upgrade = Upgrades.FirstOrDefault(x => x.upgradeName == name);
                    if (upgrade == null) {
                        Debug.LogWarning("Could not find upgrade with name " + name + "!");
                    }
                    return upgrade;
                }

                /// <summary>
                /// Called for each balance version from BalanceSettings.Awake.
                /// </summary>
                public void InitUpgrades()
                {
                    for (int i = 0; i < Upgrades.Length; i++) {
                        Upgrades[i].Init();
                    }
                }
            }

            [System.Serializable]
            public class _UpgradeProperties
            {
                public int RunInterval;
                public int IgnoreMax;
                public int MinUpgradeLevel;
                public float OfflineTimeCap;
            }

            [System.Serializable]
            public class _PickupUpgradeStage {
                public int Cost;
                public float Value;
            }

            [System.Serializable]
            public class _PickupUpgrade {

                public string Name;
                public string Description;
                public bool FirstStageUnlocked;
                public _PickupUpgradeStage[] UpgradeValues;
            }

            [System.Serializable]
            public class _PickupUpgradeProperties {
                public _PickupUpgrade BouncerPickupUpgrades, SoftCurrencyPickupUpgrades, HardCurrencyPickupUpgrades, LuckPickupUpgrades;
            }

            [System.Serializable]
            public class _PickupProperties
            {
                public int GroundPickupInterval;
                public int AirPickupInterval;
                public int AirPickupStartDistance;
                public int AirPickupMinimumDistance;
                public int AirPickupMinimumDistancePerfect;
                public int AirPickupMinimumHeight;
                public int AirPickupMax;

                public GameObject[] GroundPickups;
                public GameObject[] AirPickups;

                public bool enableBouncerPickup;
                public bool enableSoftCurrencyPickup;

                public _BouncerPickupProperties bouncerPickupProperties;
                public _SoftCurrencyPickupProperties softCurrencyPickupProperties;
                public _PickupUpgradeProperties pickupUpgradeProperties;
            }

            [System.Serializable]
            public class _BouncerPickupProperties {
                /// <summary>
                /// Ball.DoBouncerJump turns this into a launch direction by dividing it by 90: 0
                /// pushes along z only, 90 straight up.
                /// </summary>
                [Range(0,90)]
                public float bounceAngle;
                public float bounceStrength;
            }

            [System.Serializable]
            public class _SoftCurrencyPickupProperties {
                public int minValueDivider;
                public int maxValueDivider;
            }

            public _GeneralBalanceSettings generalSettings;
            public _ChunksProperties chunksProperties;
            public _ForceMeter forceMeter;
            public _Leveling levelingProperties;
            public _BatProperties batProperties;
            public _JumpProperties jumpProperties;
            public _UpgradeData upgradeData;
            public _UpgradeProperties upgradeProperties;
            public _PickupProperties pickupProperties;
        }
    }
}
