/*
 * Shows one pickup type's upgrade track and buys its next level with hard currency. Initialize
 * sets the type, after which UpdateUI reads the upgrade record from PickupUpgradeManager to fill
 * in the localized name and description, the next cost, the level indicators and a checkmark at
 * the top level. Levels run from 0 to Costs.Length, and the step from level n to n + 1 costs
 * Costs[n]. PurchaseNextLevel charges that cost, raises the level and refreshes this panel with
 * animations, then every panel through PickupUpgradeUI, which also reads UpgradeAvailable.
 */
using Alrenix.Baseball;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PickupUpgradePanel : MonoBehaviour
{
    [SerializeField] private Text pickupName;
    [SerializeField] private Text description;
    [SerializeField] private Button purchaseButton;
    [SerializeField] private Text purchaseCost;
    [SerializeField] private GameObject[] upgradeLevelIndicators;
    [SerializeField] private GameObject checkmarkIcon;

    /// <summary>
    /// Set by UpdateUI from whether the hard-currency balance covers the shown cost.
    /// </summary>
    public bool UpgradeAvailable { get; private set; }

    /// <summary>
    /// Holds the enum's default until Initialize sets it.
    /// </summary>
    private PickupUpgradeManager.PickupType pickupType;

    public void Initialize(PickupUpgradeManager.PickupType pickupType)
    {
        this.pickupType = pickupType;
    }

    public void PurchaseNextLevel()
    {
        AudioController.Play("ButtonPress");
        PickupUpgradeManager.PickupUpgrade upgrade = PickupUpgradeManager.Instance.GetPickupUpgrade(pickupType);
        // At level Costs.Length every level is bought, so there is nothing left to buy.
        if (upgrade.CurrentUpgradeLevel >= upgrade.Costs.Length)
        {
            return;
        }
        int cost = upgrade.Costs[upgrade.CurrentUpgradeLevel];
        if (HardCurrency.instance.CheckCurrency(cost))
        {
            HardCurrency.instance.AddCurrencyImmediate(-cost);
            PickupUpgradeManager.Instance.IncreaseUpgradeLevel(pickupType);
            // Passing true plays the unlock tween for the newly lit level indicator instead of
            // jumping it to a fixed point.
            UpdateUI(true);
            // Spending hard currency changes what the other panels can afford, so all four refresh
            // now rather than on the next one-second tick.
            Alrenix.Baseball.PickupUpgradeUI.Instance.ForceUpdateUI();
            DOTween.Restart(purchaseButton.gameObject, "buttonDown");
        }
    }

    public void UpdateUI(bool boughtPickup = false)
    {
        // Localize pickup name and description.
        PickupUpgradeManager.PickupUpgrade upgrade = PickupUpgradeManager.Instance.GetPickupUpgrade(pickupType);
        string pickupNameText = upgrade.Name;
        // Falls back to the untranslated term when the lookup returns nothing.
        string pickupNameTranslation = I2.Loc.LocalizationManager.GetTermTranslation(pickupNameText, true, 0, true, false, null, null);
        if (!string.IsNullOrEmpty(pickupNameTranslation))
        {
            pickupNameText = pickupNameTranslation;
        }
        pickupName.text = pickupNameText;

        // Level n shows the value it bought, Values[n - 1]: level 3 with three Values shows
        // Values[2]. Level 0 shows no value.
        int valueIndex = Mathf.Min(upgrade.Values.Length - 1, upgrade.CurrentUpgradeLevel - 1);
        // Level 0 has no value yet, so a fixed unlock prompt replaces the description.
        if (upgrade.CurrentUpgradeLevel == 0)
        {
            string descriptionText = "buy to unlock";
            string descriptionTranslationText = I2.Loc.LocalizationManager.GetTermTranslation(descriptionText, true, 0, true, false, null, null);
            description.text = !string.IsNullOrEmpty(descriptionTranslationText) ? descriptionTranslationText : descriptionText;
        }
        else
        {
            string descriptionText = upgrade.Description;
            string descriptionTranslationText = I2.Loc.LocalizationManager.GetTermTranslation(descriptionText, true, 0, true, false, null, null);
            if (!string.IsNullOrEmpty(descriptionTranslationText))
            {
                descriptionText = descriptionTranslationText;
            }
            // The "[value]" placeholder in the description is replaced by the value bought at the
            // current level.
            description.text = descriptionText.Replace("[value]", upgrade.Values[valueIndex].ToString());
        }

        // The clamp keeps the index in range at the top level: with three costs, level 3 shows
        // Costs[2].
        int costIndex = Mathf.Min(upgrade.Costs.Length - 1, upgrade.CurrentUpgradeLevel);
        int cost = upgrade.Costs[costIndex];
        purchaseCost.text = cost.ToString();
        
        UpgradeAvailable = HardCurrency.instance.CheckCurrency(cost);
        purchaseButton.interactable = UpgradeAvailable;

        // Indicator i is lit when i is below the level, so level 2 lights indicators 0 and 1;
        // indicators past Values.Length are not touched.
        for (int i = 0; i < upgrade.Values.Length; i++)
        {
            bool startActive = upgradeLevelIndicators[i].activeSelf;
            bool endActive = i < upgrade.CurrentUpgradeLevel;
            upgradeLevelIndicators[i].SetActive(endActive);

            // Only indicators that switch on during this call animate; ones already on are left as
            // they are.
            if (!startActive && endActive)
            {
                if (boughtPickup)
                {
                    DOTween.Restart(upgradeLevelIndicators[i], "upgrade");
                }
                else
                {
                    DOTween.Goto(upgradeLevelIndicators[i], 0.49f); // use 0.49f on purpose to fix some rounding issue
                }
            }
        }

        // The activeSelf check makes the top-level celebration run once; later refreshes skip it.
        if (upgrade.CurrentUpgradeLevel == upgrade.Costs.Length && !checkmarkIcon.activeSelf)
        {
            checkmarkIcon.SetActive(true);
            DOTween.Restart(purchaseButton.gameObject, "allUpgradesUnlocked");
            // IsInvoking prevents a second scheduled removal, and the short delay lets the unlock
            // tween start before the button disappears.
            if (!IsInvoking("DelayRemoveButton") && purchaseButton.gameObject.activeSelf)
            {
	            Invoke("DelayRemoveButton", 0.3f);
	        }
        }
    }

    void DelayRemoveButton()
    {
        purchaseButton.gameObject.SetActive(false);
    }

    public void PlayCelebrationSound()
    {
        AudioController.Play("Celebrate");
    }
}
