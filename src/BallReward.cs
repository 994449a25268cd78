/*
 * Grants a challenge reward by unlocking the first locked ball; the amount is ignored and a
 * negative ID unlocks nothing.
 */
using DailyChallenges;
using UnityEngine;
using Alrenix.Baseball;

public class BallReward : RewardCustomValue
{
    public override void GrantReward(double amount)
    {
        int ballID = HUDExpandedPanelExtra.Instance.GetFirstLockedBallID();

        if (ballID >= 0)
        {
            HUDExpandedPanelExtra.Instance.UnlockBall(ballID);
        }

    }
}
