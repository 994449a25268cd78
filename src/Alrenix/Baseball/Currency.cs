using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The soft currency: earned from runs, pickups and rewards, spent on stat upgrades. Saved in
    /// two parts like HardCurrency and shown on its counter.
    /// </summary>
    public class Currency : MonoBehaviour
    {
        public static Currency instance;

        public Text counterText;

        Value currencyValue;

        /// <summary>
        /// Every assignment saves both parts and refreshes the counter.
        /// </summary>
        Value CurrencyValue
        {
            get { return currencyValue; }
            set
            {
                currencyValue = value;
                ES2.Save(currencyValue.coreValue, "CurrencyValue");
                ES2.Save(currencyValue.coreExponent, "CurrencyExpo");
                if (counterText)
                {
                    counterText.text = Settings.currencyPrefix + currencyValue.ValueString;
                }
            }
        }

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // A first launch starts with the balance's StartMoney.
            Value v = BalanceSettings.ActiveSettings.generalSettings.StartMoney;

            if (ES2.Exists("CurrencyValue"))
            {
                v = 0;
                v.coreValue = ES2.Load<double>("CurrencyValue");
                v.coreExponent = ES2.Load<long>("CurrencyExpo");
            }

            CurrencyValue = v;
        }

        public bool CheckCurrency(Value v)
        {
            return CurrencyValue >= v;
        }

        public void AddCurrency(Value v)
        {
            CurrencyValue += v;
        }

        /// <summary>
        /// Does nothing when the balance is short.
        /// </summary>
        public void RemoveCurrency(Value v)
        {
            if (CheckCurrency(v))
            {
                CurrencyValue -= v;
            }
        }

        /// <summary>
        /// Adds the amount after delay seconds of scaled time, when the run-end animation lands.
        /// </summary>
        public void AddCurrencyWithDelay(Value v, float delay)
        {
            StartCoroutine(AddCurrencyDelayed(v, delay));
        }

        IEnumerator AddCurrencyDelayed(Value v, float delay)
        {
            yield return new WaitForSeconds(delay);
            AddCurrency(v);
        }

        /// <summary>
        /// A coin pickup is worth the cheapest stat upgrade's price divided by a random divider
        /// between minValueDivider and maxValueDivider, times the pickup upgrade's factor (level n
        /// uses Values[n - 1], level 0 factor 1). Price 60 with divider 6 and factor 1.5 gives 15.
        /// </summary>
        public void AddCurrencyPickup()
        {
            BalanceSettings.BalanceVersion balance = BalanceSettings.ActiveSettings;
            Upgrade[] upgrades = balance.upgradeData.Upgrades;

            Value cheapest = upgrades[0].CurrentPrice;
            for (int i = 1; i < upgrades.Length; i++)
            {
                if (upgrades[i].CurrentPrice < cheapest)
                {
                    cheapest = upgrades[i].CurrentPrice;
                }
            }

            BalanceSettings.BalanceVersion._SoftCurrencyPickupProperties pickup = balance.pickupProperties.softCurrencyPickupProperties;
            int divider = Random.Range(pickup.minValueDivider, pickup.maxValueDivider + 1);

            PickupUpgradeManager.PickupUpgrade upgrade = PickupUpgradeManager.Instance.GetPickupUpgrade(PickupUpgradeManager.PickupType.SOFT_CURRENCY);
            float factor = upgrade.CurrentUpgradeLevel > 0 ? upgrade.Values[upgrade.CurrentUpgradeLevel - 1] : 1f;

            Value amount = cheapest / divider * factor;
            AddCurrency(amount);

            if (SoftCurrencyAnimateObject.Instance)
            {
                SoftCurrencyAnimateObject.Instance.CallAnimation(amount);
            }
        }
    }
}
