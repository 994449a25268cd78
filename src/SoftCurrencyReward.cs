/*
 * Grants a challenge reward as soft currency, converting the double amount to Value.
 */
using DailyChallenges;
using UnityEngine;
using Alrenix.Baseball;

public class SoftCurrencyReward : RewardCustomValue
{
    public override void GrantReward(double amount)
    {
        Currency.instance.AddCurrency((Value)amount);
    }
}
