/*
 * Displays a fixed soft or hard currency reward with its store price and grants it, either
 * directly through Claim or by handing Claim to the purchase manager as the callback for buyID.
 */
using Alrenix.Baseball;
using UnityEngine;
using UnityEngine.UI;

public class ClaimableItem : MonoBehaviour
{
    [SerializeField]
    Text valueText;
    [SerializeField]
    Text priceText;

    [SerializeField]
    ParticleSystem particleSystem;

    [SerializeField]
    ParticleSystem particleSystemTall;

    [SerializeField]
    [Header("Settings")]

    RewardType rewardType;
    [SerializeField]
    int rewardAmount;
    [SerializeField]
    string buyID; //sku not needed for google play but is for Apple and Amazon

    public enum RewardType { CURRENCY_SOFT, CURRENCY_HARD }

    // Use this for initialization
    void Start()
    {
        SetValue(rewardType, rewardAmount);
        // Price text is set later, when IAPManager runs its registered initialize functions.
        IAPManager.instance.AddInitializeFunction(UpdatePrice);
    }

    void UpdatePrice()
    {
        // Items with no buyID keep their existing price text, as does an item whose price lookup
        // returns null.
        if (!string.IsNullOrEmpty(buyID))
        {
            string price = IAPManager.instance.GetPrice(buyID);
            if(price != null)
            {
                priceText.text = price;
            }
        }
    }

    /// <summary>
    /// Sets up the reward and its value text
    /// </summary>
    /// <param name="type"></param>
    /// <param name="amount"></param>
    public void SetValue(RewardType type, int amount)
    {
        rewardType = type;
        rewardAmount = amount;
        valueText.text = amount.ToString();
    }

    public void Claim()
    {
        switch (rewardType)
        {
            case RewardType.CURRENCY_HARD:
                // Hard rewards skip the animated path and update the counters at once.
                HardCurrency.instance.AddCurrencyImmediate(rewardAmount);
                break;
            case RewardType.CURRENCY_SOFT:
                Currency.instance.AddCurrency(rewardAmount);
                break;
        }

        // The tall particle system is optional; without it, tall layouts fall back to the default
        // one.
        if(GameSettings.GeneralSettings.IsTall && particleSystemTall != null)
        {
            particleSystemTall.Play();
        }
        else
        {
            particleSystem.Play();
        }
        

        AudioController.Play("PickupGemCollected");

    }


    public void BuyClaim()
    {
        AudioController.Play("ButtonPress");
        IAPManager.instance.PurchaseItem(buyID, Claim);
    }
}
