/*
 * Plays claim effects for a challenge reward, picking currency particles by reward type name and
 * adding a pickup sound for hard currency. Badge particles are then aimed at the primary panel's
 * badge icon when one is set. Rerolls play nothing.
 */
using DailyChallenges;
using UnityEngine;

public class BaseballSpecificLayout : GameSpecificLayout
{
    public ParticleSystem hardCurrencyParticles;
    public ParticleSystem softCurrencyParticles;
    public ParticleSystem badgeParticles;

    public override void ClaimRewardPressed(ActiveChallenge challenge)
    {
        if (challenge.challenge.dailyReward.generalRewardData.GetRewardType() == "HardCurrencyReward")
        {
            AudioController.Play("PickupGemCollected");
            hardCurrencyParticles.Play();
        }
        else if (challenge.challenge.dailyReward.generalRewardData.GetRewardType() == "SoftCurrencyReward")
        {
            softCurrencyParticles.Play();
        }


        // A missing badge icon compares false, so the particles keep whatever target and trigger
        // collider they had before.
        if (DailyChallengePrompt.Instance.primaryPanel.mainRewardIconChallengeBadge)
        {
            badgeParticles.GetComponent<particleAttractorMove>().target = DailyChallengePrompt.Instance.primaryPanel.mainRewardIconChallengeBadge.transform;
            badgeParticles.trigger.SetCollider(0, DailyChallengePrompt.Instance.primaryPanel.mainRewardIconChallengeBadge.GetComponent<Collider>());
        }

        // Emits one badge particle per point of main reward progress; for example, 3 progress
        // gives 3 particles.
        badgeParticles.Emit( challenge.challenge.mainRewardProgress);
    }

    public override void RerollChallengePressed(ActiveChallenge challenge)
    {
    }
    
}
