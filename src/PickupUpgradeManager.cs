/*
 * Keeps one saved upgrade level per pickup kind in ES2, under the key prefix followed by the enum
 * name. Start seeds any missing key with level 1 when the balance data unlocks the first stage,
 * and with 0 otherwise. GetPickupUpgrade pairs the saved level with that kind's balance data in a
 * PickupUpgrade value. IncreaseUpgradeLevel saves the next level and makes PickupManager rebuild
 * its pickups.
 */
using System.Linq;
using UnityEngine;
using Alrenix.Baseball;

public class PickupUpgradeManager : MonoBehaviour
{
    public static PickupUpgradeManager Instance;

    /// <summary>
    /// Combined with PickupType.ToString(), which gives keys such as upgradeLevel_LUCK.
    /// </summary>
    private const string ES2_SAVEKEY = "upgradeLevel_";

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Initialize();
    }

    #region PUBLIC

    /// <summary>
    /// Only keys that are absent are filled in, so saved levels persist across sessions.
    /// </summary>
    void Initialize()
    {
        if (!ES2.Exists(ES2_SAVEKEY + PickupType.BOUNCER.ToString()))
        {
            ResetPickupData(PickupType.BOUNCER);
        }

        if (!ES2.Exists(ES2_SAVEKEY + PickupType.SOFT_CURRENCY.ToString()))
        {
            ResetPickupData(PickupType.SOFT_CURRENCY);
        }

        if (!ES2.Exists(ES2_SAVEKEY + PickupType.HARD_CURRENCY.ToString()))
        {
            ResetPickupData(PickupType.HARD_CURRENCY);
        }

        if (!ES2.Exists(ES2_SAVEKEY + PickupType.LUCK.ToString()))
        {
            ResetPickupData(PickupType.LUCK);
        }
    }

    public void IncreaseUpgradeLevel(PickupType pickup)
    {
        SetUpgradeLevel(pickup, GetCurrentUpgradeLevel(pickup) + 1);
        // Rebuilds the pickup types at once, so the new level affects filtering, intervals and the
        // replayed batch straight away.
        PickupManager.Instance.ResetCurrentPickups();
    }

    public void SetUpgradeLevel(PickupType pickup, int level)
    {
        ES2.Save(level, ES2_SAVEKEY + pickup.ToString());
    }

    public PickupUpgrade GetPickupUpgrade(PickupType pickup)
    {
        // Builds a fresh snapshot on every call; the snapshot does not reflect later level
        // changes.
        return new PickupUpgrade(GetPickupUpgradeData(pickup), GetCurrentUpgradeLevel(pickup));
    }

    #endregion

    #region HELPERS

    int GetCurrentUpgradeLevel(PickupType pickup)
    {
        return ES2.Load<int>(ES2_SAVEKEY + pickup.ToString());
    }

    void ResetPickupData(PickupType pickup)
    {
        // Unlock the first stage, base value
        var unlocked = GetPickupUpgradeData(pickup).FirstStageUnlocked;

        SetUpgradeLevel(pickup, unlocked ? 1 : 0);
    }

    BalanceSettings.BalanceVersion._PickupUpgrade GetPickupUpgradeData(PickupType pickup)
    {
        switch (pickup)
        {
            default:
                return null;
            case PickupType.BOUNCER:
                return BalanceSettings.ActiveSettings.pickupProperties.pickupUpgradeProperties.BouncerPickupUpgrades;
            case PickupType.SOFT_CURRENCY:
                return BalanceSettings.ActiveSettings.pickupProperties.pickupUpgradeProperties.SoftCurrencyPickupUpgrades;
            case PickupType.HARD_CURRENCY:
                return BalanceSettings.ActiveSettings.pickupProperties.pickupUpgradeProperties.HardCurrencyPickupUpgrades;
            case PickupType.LUCK:
                return BalanceSettings.ActiveSettings.pickupProperties.pickupUpgradeProperties.LuckPickupUpgrades;
        }
    }

    #endregion

    #region SUBTYPES

    public enum PickupType
    {
        BOUNCER,
        SOFT_CURRENCY,
        HARD_CURRENCY,
        LUCK
    }

    public struct PickupUpgrade
    {
        public int CurrentUpgradeLevel { get; private set; }
        public int[] Costs { get; private set; }
        public float[] Values { get; private set; }
        public string Name;
        public string Description;

        public PickupUpgrade(BalanceSettings.BalanceVersion._PickupUpgrade upgradeData, int currentLevel) : this()
        {
            CurrentUpgradeLevel = currentLevel;
            // Costs and Values are built from the same list in the same order, so index i holds
            // the cost and value of level i + 1.
            Costs = upgradeData.UpgradeValues.Select(item => item.Cost).ToArray();
            Values = upgradeData.UpgradeValues.Select(item => item.Value).ToArray();
            Name = upgradeData.Name;
            Description = upgradeData.Description;
        }
    }

    #endregion
}
