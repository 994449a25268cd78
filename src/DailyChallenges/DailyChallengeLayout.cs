/*
 * Shows the current daily challenge on two interchangeable panels and handles their claim and
 * reroll buttons. UpdateLayout stores the challenge and its prompt, then puts the primary panel
 * into one of three states: reward ready to claim, cooldown countdown, or progress with an
 * optional reroll. Both button handlers act on the challenge stored by that call, so UpdateLayout
 * must run before either button is pressed. A claim starts a timer that holds the claim view. A
 * reroll swaps the panels for an animation, and FinishSwap swaps them back afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace DailyChallenges
{
    public class DailyChallengeLayout : MonoBehaviour
    {
        [Serializable]
        public class ContentPanel
        {
            public Text challengeName;

            public Text challengeDescription;

            public GameObject challengeProgressParent;
            public Text challengeProgress;
            public Slider challengeProgressSlider;

            public Text resetTimer;

            public Text rewardAmount;

            public Text mainRewardAmount;
            public GameObject[] claimRewardObjects;

            public Button claimRewardButton;
            public Transform claimRewardIndicator;

            public Button rerollButton;

            public Image rewardImage;
            public GameObject challengeInfoParent;
            public GameObject challengeTimerParent;

            public DailyChallengePrompt parent;
            public GameSpecificLayout[] gameSpecificLayouts;
        }
       


        public ContentPanel primaryPanel;
        public ContentPanel secondaryPanel;
        /// <summary>
        /// Set only by UpdateLayout; the button handlers and FinishSwap read it.
        /// </summary>
        ActiveChallenge activeChallenge;

        /// <summary>
        /// Seconds the claim view stays up after a claim; for example, 2 is about 120 frames at 60
        /// fps.
        /// </summary>
        public float collectRewardTime = 2;

        /// <summary>
        /// While this is above zero, UpdateLayout shows the claim view whatever the challenge
        /// state.
        /// </summary>
        float collectRewardTimer;

        /// <summary>
        /// True from a reroll press until FinishSwap, which blocks a second reroll during the
        /// animation.
        /// </summary>
        bool isSwapping;



        // Start is called before the first frame update
        void Start()
        {
            // Both panels feed the same handlers, because either panel can sit in the primary slot
            // during a swap.
            primaryPanel.claimRewardButton.onClick.AddListener(ClaimRewardPressed);
            primaryPanel.rerollButton.onClick.AddListener(RerollChallengePressed);
            
            secondaryPanel.claimRewardButton.onClick.AddListener(ClaimRewardPressed);
            secondaryPanel.rerollButton.onClick.AddListener(RerollChallengePressed);

        }

        void ClaimRewardPressed()
        {
            if(activeChallenge.collected)
            {
                return;
            }

            AudioController.Play("ButtonPress");


            // The in-progress view switches this indicator on and the claim hides it just below,
            // so the game-specific effects play only if it was still showing.
            if (primaryPanel.claimRewardIndicator.gameObject.activeSelf)
            {
                for (int i = 0; i < primaryPanel.gameSpecificLayouts.Length; i++)
                {
                    primaryPanel.gameSpecificLayouts[i].ClaimRewardPressed(this.activeChallenge);
                }
            }

            primaryPanel.claimRewardButton.gameObject.SetActive(false);
            primaryPanel.claimRewardIndicator.gameObject.SetActive(false);
            // StartCoroutine runs CollectRewardDelay up to its first yield at once, so
            // collectRewardTimer is already set when the prompt refreshes below, and the claim
            // view holds.
            StartCoroutine(CollectRewardDelay());
            DailyChallengeManager.CollectDailyChallenge(activeChallenge.challengeID);
            primaryPanel.parent.UpdatePrompt();
        }

     
        IEnumerator CollectRewardDelay()
        {
            // Each claim resets the countdown to the full collectRewardTime.
            collectRewardTimer = collectRewardTime;
            while (collectRewardTimer > 0)
            {
                collectRewardTimer -= Time.deltaTime;
                yield return null;
            }

            // Runs once the timer is at or below zero, so this refresh no longer forces the claim
            // view.
            primaryPanel.parent.UpdatePrompt();
           
        }

        void RerollChallengePressed()
        {
            if(isSwapping)
            {
                return;
            }

            AudioController.Play("ButtonPress");

            isSwapping = true;

            // The secondary panel is about to take the primary slot, so its info is shown before
            // both tweens start.
            secondaryPanel.challengeInfoParent.SetActive(true);

            //Swap panels
            ContentPanel tempPanel = primaryPanel;
            primaryPanel = secondaryPanel;
            secondaryPanel = tempPanel;

            primaryPanel.challengeInfoParent.GetComponent<DOTweenAnimation>().DORestartById("skipChallenge");
            secondaryPanel.challengeInfoParent.GetComponent<DOTweenAnimation>().DORestartById("skipChallenge");

            // FinishSwap fires when the new primary's tween ends; for example, a delay of 0.2 plus
            // a duration of 0.5 gives 0.7 seconds.
            Invoke("FinishSwap", primaryPanel.challengeInfoParent.GetComponent<DOTweenAnimation>().delay + primaryPanel.challengeInfoParent.GetComponent<DOTweenAnimation>().duration);

            // tempPanel is the old primary, whose parent UpdateLayout already set. This fills the
            // new primary with the challenge as it stood before the reroll.
            UpdateLayout(activeChallenge, tempPanel.parent);
            for (int i = 0; i < primaryPanel.gameSpecificLayouts.Length; i++)
            {
                primaryPanel.gameSpecificLayouts[i].RerollChallengePressed(this.activeChallenge);
            }


            // The reroll is requested only after the new primary panel has been filled with the
            // current challenge.
            DailyChallengeManager.ReRollChallenge(activeChallenge.challengeID);
            primaryPanel.parent.UpdatePrompt();
        }

        void FinishSwap()
        {
            // Swaps back so the original panel is primary again, refilled with whatever challenge
            // the latest UpdateLayout stored.
            ContentPanel tempPanel = primaryPanel;
            primaryPanel = secondaryPanel;
            secondaryPanel = tempPanel;
            UpdateLayout(activeChallenge, tempPanel.parent);
            // Rewinding both tweens returns them to their start, ready for the next reroll.
            primaryPanel.challengeInfoParent.GetComponent<DOTweenAnimation>().DORewind();
            secondaryPanel.challengeInfoParent.GetComponent<DOTweenAnimation>().DORewind();
            secondaryPanel.challengeInfoParent.SetActive(false);
            isSwapping = false;
        }

        public void UpdateLayout(ActiveChallenge challenge, DailyChallengePrompt parent)
        {
            primaryPanel.parent = parent;
            activeChallenge = challenge;

            //Challenge has been completed and awaits claim of reward
            if (challenge.completed && !challenge.coolDownActive || collectRewardTimer > 0)
            {
                if(!primaryPanel.challengeInfoParent.activeSelf)
                {
                    primaryPanel.challengeInfoParent.SetActive(true);
                }

                if(primaryPanel.challengeTimerParent.activeSelf)
                {
                    primaryPanel.challengeTimerParent.SetActive(false);
                }
   

                SetupActiveChallengeData(challenge);

                primaryPanel.rerollButton.gameObject.SetActive(false);
                primaryPanel.claimRewardButton.gameObject.SetActive(true);
                primaryPanel.challengeProgressParent.SetActive(false);
                    
                foreach(GameObject obj in primaryPanel.claimRewardObjects)
                {
                    obj.SetActive(true);
                }
            }
            //Challenge has been completed and is on cooldown
            else if(challenge.completed && challenge.coolDownActive)
            {
                if(primaryPanel.challengeInfoParent.activeSelf)
                {
                    primaryPanel.challengeInfoParent.SetActive(false);
                }


                if (!primaryPanel.challengeTimerParent.activeSelf)
                {
                    primaryPanel.challengeTimerParent.SetActive(true);
                }

                // Time left until reset, shown as hh:mm:ss; for example, 5 h 3 min 9 s shows as
                // 05:03:09.
                TimeSpan diff = challenge.GetResetTime() - UnbiasedTime.Instance.Now();
                primaryPanel.resetTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", diff.Hours, diff.Minutes, diff.Seconds);

                primaryPanel.rerollButton.gameObject.SetActive(false);
                primaryPanel.claimRewardButton.gameObject.SetActive(false);
                primaryPanel.challengeProgressParent.SetActive(false);

                foreach (GameObject obj in primaryPanel.claimRewardObjects)
                {
                    obj.SetActive(false);
                }
            }
            else
            {
                if (!primaryPanel.challengeInfoParent.activeSelf)
                {
                    primaryPanel.challengeInfoParent.SetActive(true);
                }

                if (primaryPanel.challengeTimerParent.activeSelf)
                {
                    primaryPanel.challengeTimerParent.SetActive(false);
                }


                SetupActiveChallengeData(challenge);

                // Reroll is offered only when rerolls are enabled in the challenge data and the
                // manager reports at least one left.
                if (ChallengeData.Instance.DailyRerollsAvailbe && DailyChallengeManager.GetAvailableRerolls() > 0)
                {
                    primaryPanel.rerollButton.gameObject.SetActive(true);
                }
                else
                {
                    primaryPanel.rerollButton.gameObject.SetActive(false);
                }

                // Switched on here so that a later claim press plays the game-specific effects.
                primaryPanel.claimRewardIndicator.gameObject.SetActive(true);
                
                primaryPanel.claimRewardButton.gameObject.SetActive(false);

                foreach (GameObject obj in primaryPanel.claimRewardObjects)
                {
                    obj.SetActive(false);
                }

               
            }
        }

        void SetupActiveChallengeData(ActiveChallenge challenge)
        {
            if (primaryPanel.challengeName != null)
            {
                primaryPanel.challengeName.text = challenge.GetChallengeName();
            }

            if (primaryPanel.challengeDescription != null)
            {
                primaryPanel.challengeDescription.text = challenge.GetChallengeDescription();
            }


            // For this stat under US settings, the word meters becomes feet in the shown text. The
            // match is case-sensitive, so Meters is left as it is.
            if (challenge.challenge.statType == "MetersTraveled" && Alrenix.Baseball.Settings.IsUS())
            {
                if (primaryPanel.challengeName != null)
                {
                    primaryPanel.challengeName.text = primaryPanel.challengeName.text.Replace("meters", "feet");
                }

                if (primaryPanel.challengeDescription != null)
                {
                    primaryPanel.challengeDescription.text = primaryPanel.challengeDescription.text.Replace("meters", "feet");
                }

            }

            if (primaryPanel.rewardImage != null)
            {
                // Icons come from reward components registered by name. A missing one only logs a
                // warning and leaves the previous sprite in place.
                RewardCustomValue rewardValue = DailyChallengeManager.GetRewardValueByName(challenge.challenge.dailyReward.generalRewardData.rewardType);

                if (rewardValue == null)
                {
                    Debug.LogWarning("Custom reward type :" + challenge.challenge.dailyReward.generalRewardData.rewardType + " could not be found, must be active in the scene");
                }
                else
                {
                    primaryPanel.rewardImage.sprite = rewardValue.rewardIcon;
                }
            }

            // Only the Progress and Toggle types change the progress area; any other type leaves
            // it as it was.
            if (challenge.challenge.challengeType == ChallengeData.ChallengeTypes.Progress)
            {
                primaryPanel.challengeProgressParent.SetActive(true);
                // Progress is rounded and capped at one below the goal; for example, 9.6 of 10
                // rounds to 10 and shows 9/10. Math.Round takes halves to even, so 2.5 shows as 2.
                primaryPanel.challengeProgress.text = Math.Min(Math.Round(challenge.challengeProgress), challenge.finalChallengeGoal-1) + "/" + challenge.finalChallengeGoal;
                // The slider gets the raw fraction; for example, 9.6 of 10 gives 0.96.
                primaryPanel.challengeProgressSlider.value = (float)(challenge.challengeProgress / challenge.finalChallengeGoal);
            }
            else if (challenge.challenge.challengeType == ChallengeData.ChallengeTypes.Toggle)
            {
                primaryPanel.challengeProgress.text = string.Empty;
                primaryPanel.challengeProgressParent.SetActive(false);
            }

            primaryPanel.rewardAmount.text = (challenge.finalRewardValue).ToString();
            primaryPanel.mainRewardAmount.text = challenge.challenge.mainRewardProgress.ToString();

        }
    }
}
