using System;
using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// One stat upgrade (strength, speed, bounciness) bought with soft currency. Levels start at
    /// 1. The price grows by priceMultiplier per level; the value grows by valueIncrement per
    /// level from startValue. The level is saved under the upgrade's name, so every balance
    /// version shares it.
    /// </summary>
    [Serializable]
    public class Upgrade
    {
        public string upgradeName;
        [Tooltip("Localization term; [value] is replaced with GetIncreasePercentage")]
        public string description;

        [Tooltip("Price of going from level 1 to 2")]
        public double startPrice;
        public float priceMultiplier;
        [Tooltip("Value at level 1")]
        public float startValue;
        public float valueIncrement;

        [NonSerialized]
        public int level;

        private string SaveKey { get { return "UpgradeLevel_" + upgradeName; } }

        /// <summary>
        /// The price of the next level. With start 30 and multiplier 1.5, level 3 costs 67.5.
        /// </summary>
        public Value CurrentPrice
        {
            get { return startPrice * Math.Pow(priceMultiplier, level - 1); }
        }

        public Value CurrentValue
        {
            get { return GetValue(level); }
        }

        public void Init()
        {
            level = ES2.Exists(SaveKey) ? ES2.Load<int>(SaveKey) : 1;
        }

        /// <summary>
        /// Pays the price in soft currency and raises the level; does nothing when the balance is
        /// short.
        /// </summary>
        public void DoUpgrade()
        {
            Value price = CurrentPrice;
            if (!Currency.instance.CheckCurrency(price))
            {
                return;
            }

            Currency.instance.RemoveCurrency(price);
            DoUpgradeFree();
        }

        public void DoUpgradeFree()
        {
            level++;
            ES2.Save(level, SaveKey);
        }

        /// <summary>
        /// The change the next level brings, in percent of the base effect: strength 1.1 to 1.2
        /// gives 10. A value that falls gives a negative number.
        /// </summary>
        public int GetIncreasePercentage()
        {
            return Mathf.RoundToInt((GetValue(level + 1) - GetValue(level)) * 100f);
        }

        private float GetValue(int atLevel)
        {
            return startValue + valueIncrement * (atLevel - 1);
        }
    }
}
