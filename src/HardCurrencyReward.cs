/*
 * Grants a challenge reward as hard currency, converting the double amount to Value.
 */
using DailyChallenges;
using UnityEngine;
using Alrenix.Baseball;

public class HardCurrencyReward : RewardCustomValue
{
    public override void GrantReward(double amount)
    {
        HardCurrency.instance.AddCurrency((Value)amount);
    }
}
