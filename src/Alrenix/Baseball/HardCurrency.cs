/*
 * Holds the player's hard currency as a Value, persisting its coreValue and coreExponent under two
 * keys and pushing each change to every registered HardCurrencyCounter. The static instance field
 * is set in each Awake, and Start restores the saved amount. Changes made through the
 * HardCurrencyValue property save and notify with both UpdateValue flags false, while the two
 * Immediate methods write the field directly and repeat the save and notify with one flag set.
 */
using Alrenix.Baseball;
using DailyChallenges;
using UnityEngine;

namespace Alrenix.Baseball
{
    public class HardCurrency : MonoBehaviour {

        public static HardCurrency instance;

        #region VARIABLES

        Value hardCurrencyValue;

        #endregion

        #region PROPERTIES

        public Value HardCurrencyValue
        {
            get { return hardCurrencyValue; }
            set

            {
                hardCurrencyValue = value;
                ES2.Save(hardCurrencyValue.coreValue, "HardCurrencyValue");
                ES2.Save(hardCurrencyValue.coreExponent, "HardCurrencyExpo");
                if(HardCurrencyCounter.Instances != null)
                {
                    foreach (HardCurrencyCounter hardCurrencyCounter in HardCurrencyCounter.Instances)
                    {
                        hardCurrencyCounter.UpdateValue(value, false, false);
                    }
                }
            }
        }

        #endregion

        #region CORE

        private void Awake()
        {
            instance = this;
        }

        // Use this for initialization
        void Start () {

            // A missing key leaves that part as set by converting 0, so a first run starts from
            // zero.
            Value v = 0;

            if (ES2.Exists("HardCurrencyValue"))
            {
                v.coreValue = ES2.Load<double>("HardCurrencyValue");
            }

            if (ES2.Exists("HardCurrencyExpo"))
            {
                v.coreExponent = ES2.Load<long>("HardCurrencyExpo");
            }

            // Assigning through the property rather than the field also saves and refreshes the
            // counters.
            HardCurrencyValue = v;

        }

        #endregion

        #region PUBLIC

        public bool CheckCurrency(Value v)
        {
            return HardCurrencyValue >= v;
        }

        /// <summary>
        /// animated
        /// </summary>
        /// <param name="v"></param>
        public void AddCurrency(Value v)
        {
            HardCurrencyValue += v;
        }

        /// <summary>
        /// immediate but no instance generation
        /// </summary>
        public void AddCurrencySetImmediate(Value v)
        {
            // Updating the field bypasses the setter, so the save and counter refresh are done
            // here by hand with the third flag set.
            hardCurrencyValue += v;
            ES2.Save(hardCurrencyValue.coreValue, "HardCurrencyValue");
            ES2.Save(hardCurrencyValue.coreExponent, "HardCurrencyExpo");
            if (HardCurrencyCounter.Instances != null)
            {
                foreach (HardCurrencyCounter hardCurrencyCounter in HardCurrencyCounter.Instances)
                {
                    hardCurrencyCounter.UpdateValue(hardCurrencyValue, false, true);
                }
            }
        }


        /// <summary>
        /// Immediate and will generate the pickup entry point effect
        /// </summary>
        /// <param name="v"></param>
        public void AddCurrencyImmediate(Value v)
        {
            hardCurrencyValue += v;
            ES2.Save(hardCurrencyValue.coreValue, "HardCurrencyValue");
            ES2.Save(hardCurrencyValue.coreExponent, "HardCurrencyExpo");
            if(HardCurrencyCounter.Instances != null)
            {
                foreach (HardCurrencyCounter hardCurrencyCounter in HardCurrencyCounter.Instances)
                {
                    hardCurrencyCounter.UpdateValue(hardCurrencyValue, true, false);
                }
            }

        }

        /// <summary>
        /// animated
        /// </summary>
        /// <param name="v"></param>
        public void RemoveCurrency(Value v)
        {
            // If the balance is short nothing is removed and the caller gets no signal.
            if(CheckCurrency(v))
            {
                HardCurrencyValue -= v;
            }
        }

        public void AddCurrencyPickup(int pickupValue)
        {
            PickupUpgradeManager.PickupUpgrade upgrade = PickupUpgradeManager.Instance.GetPickupUpgrade(PickupUpgradeManager.PickupType.HARD_CURRENCY);
            float upgradeVal = 0f;

            // Level N reads Values[N-1]; at level 0 no bonus applies. For example pickupValue 5 at
            // level 2 with Values[1] of 1.5 adds 6.5.
            if (upgrade.CurrentUpgradeLevel > 0)
            {
                upgradeVal = upgrade.Values[upgrade.CurrentUpgradeLevel - 1];
            }

            AddCurrency(pickupValue + upgradeVal);
            // The challenge stat counts pickups, so it rises by one whatever amount was added.
            DailyChallengeManager.UpdateStat(StatOptions.GemPickup, 1);

        }
        #endregion





    }
}
