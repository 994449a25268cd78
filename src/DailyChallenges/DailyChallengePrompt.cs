/*
 * Runs the daily challenge menu: it opens and closes the menu with DOTween animations chosen by
 * screen shape, hides the whole HUD under a nesting counter, and refreshes the main reward panel
 * and one row per challenge every second while the menu is open. OpenPrompt builds the rows on
 * first use and then starts RefreshTimer, which calls UpdatePrompt until promptOpen turns false.
 * Closing plays the same tweens backwards and uses Invoke timers to deactivate the prompt and lift
 * the swing block. When a reward is granted, DoRewardGraphics freezes the panel, and after
 * swapDelay the two ContentPanels trade roles for an animated swap that FinishSwap undoes. The
 * Invoke timers name methods by string, so renaming those methods silently breaks them.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;
using Alrenix.Baseball;
using UnityEngine.Events;

namespace DailyChallenges
{
    public class DailyChallengePrompt : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so a later instance's Awake replaces it.
        /// </summary>
        public static DailyChallengePrompt Instance;

        /// <summary>
        /// Holds the widgets of one reward panel, so primaryPanel and secondaryPanel can be swapped
        /// as whole units during the reward transition.
        /// </summary>
        [Serializable]
        public class ContentPanel
        {
            public GameObject mainReward;
            public Text mainRewardText;
            public Text mainRewardDescription;
            public Text mainRewardProgress;
            public Slider mainRewardSlider;
            public Image mainRewardIconChallengeBadge;
            public Image mainRewardIcon;
            public Transform mainRewardBall;
            public ParticleSystem mainRewardParticles;
        }

        public GameObject Prompt;
        public GameObject mainReward;
        public GameObject openPromptButton;

        public ContentPanel primaryPanel;
        public ContentPanel secondaryPanel;

        public Transform container;
        public GameObject dailyChallengePrefab;

        private List<DailyChallengeLayout> layouts = new List<DailyChallengeLayout>();

        public DOTweenAnimation[] defaultMenuAnimations;
        public DOTweenAnimation[] shortMenuAnimations;
        public DOTweenAnimation[] tallMenuAnimations;
        public DOTweenAnimation[] hideAnimations;

        private bool initialized;
        private bool promptOpen;

        /// <summary>
        /// Counts nested HideHUD calls against ShowHUD calls: each HideHUD adds one and each
        /// ShowHUD removes one. The HUD returns only when the count reaches zero, and the count is
        /// clamped there. While it is one or more, OpenPrompt does nothing.
        /// </summary>
        private int isHiddenCount;
        /// <summary>
        /// Set once the hide animation has started, so a repeated PlayHideAnimation call does not
        /// restart it.
        /// </summary>
        private bool isHidden;

        /// <summary>
        /// Time.time of the last open. ClosePrompt uses it to shorten the delay before promptOpen
        /// and the swing block are cleared.
        /// </summary>
        private float openTimer;

        [HideInInspector]
        public UnityEvent UpdateChallengeIndicators;
        [HideInInspector]
        public UnityEvent DisableChallengeIndicators;

        #region Animation

        /// <summary>
        /// While true, UpdatePrompt shows the reward as complete and leaves the title, description
        /// and icon alone, so the celebration is not overwritten.
        /// </summary>
        private bool disableUpdate;
        public float sliderAddDuration = 0.5f;
        public AnimationCurve sliderAddCurve;

        /// <summary>
        /// Handle of the running slider tween, kept so a new tween can stop it first.
        /// </summary>
        private Coroutine __COUpdateSliderValue;

        /// <summary>
        /// Seconds from the start of the reward celebration to the panel swap.
        /// </summary>
        public float swapDelay = 3.5f;

        /// <summary>
        /// True while the panels animate between rewards. During that time UpdatePrompt does not
        /// start a slider tween.
        /// </summary>
        private bool isSwapping;

        #endregion

        private void Awake()
        {
            Instance = this;
        }

        // Use this for initialization
        private void Start()
        {
            // The menu starts closed, with only its open button visible.
            Prompt.SetActive(false);
            openPromptButton.SetActive(true);
            UpdateChallengeIndicators.Invoke();

            isHidden = false;
        }

        public void OpenPrompt()
        {
            // While the HUD is hidden, the menu cannot open.
            if(isHiddenCount >= 1)
                return;
            
            if (!TopHUD.Instance.CanOpenMenu())
                return;
            
            // Cancels a deactivation still pending from an earlier ClosePrompt. Without this,
            // reopening shortly after closing would switch the prompt off in the middle of its
            // open animation.
            CancelInvoke("DisableAfterAnimation");            

            AudioController.Play("HUDOpen");
            Prompt.SetActive(true);

            // The rows must exist before RefreshTimer starts. Its first UpdatePrompt runs
            // synchronously inside StartCoroutine and indexes layouts.
            if (!initialized)
            {
                InitializeDailyChallengePrompt();
            }

            promptOpen = true;

            // The loop ends once promptOpen is false again.
            StartCoroutine(RefreshTimer());

            initialized = true;

            float duration = 0;
            // Tall screens play only the tall set; other screens play the default and short sets
            // together.
            if (IsTall())
            {
                for (int i = 0; i < tallMenuAnimations.Length; i++)
                {
                    tallMenuAnimations[i].DORestartById(tallMenuAnimations[i].id);
                    duration = Mathf.Max(duration, tallMenuAnimations[i].duration);
                }
            }
            else
            {
                for (int i = 0; i < defaultMenuAnimations.Length; i++)
                {
                    defaultMenuAnimations[i].DORestartById(defaultMenuAnimations[i].id);
                    duration = Mathf.Max(duration, defaultMenuAnimations[i].duration);
                }

                for (int i = 0; i < shortMenuAnimations.Length; i++)
                {
                    shortMenuAnimations[i].DORestartById(shortMenuAnimations[i].id);
                }
            }

            DisableChallengeIndicators.Invoke();

            TopHUD.Instance.OnOpenMenu(TopHUD.MenuType.Challenge);
            // Sets the bit that blocks swinging while this menu is open; OnDelayClosePrompt clears
            // it.
            CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.SetBit(eCanSwing.NoChallengeMenu);

            openTimer = Time.time;
        }

        public void TogglePrompt()
        {
            AudioController.Play("ButtonPress");

            if (promptOpen)
            {
                ClosePrompt();
            }
            else
            {
                OpenPrompt();
            }
        }

        /// <summary>
        /// Plays every open tween backwards and returns the largest delay plus duration, which is
        /// the time until the menu is fully closed. For example, tweens of 0.1+0.3 and 0+0.5 return
        /// 0.5. HideHUD waits this long before hiding.
        /// </summary>
        public float ClosePrompt()
        {
            AudioController.Play("HUDClose");
            float duration = 0;
            if (IsTall())
            {
                for (int i = 0; i < tallMenuAnimations.Length; i++)
                {
                    tallMenuAnimations[i].DOPlayBackwardsById(tallMenuAnimations[i].id);
                    if (tallMenuAnimations[i].delay + tallMenuAnimations[i].duration > duration)
                        duration = tallMenuAnimations[i].delay + tallMenuAnimations[i].duration;
                }
            }
            else
            {
                for (int i = 0; i < defaultMenuAnimations.Length; i++)
                {
                    defaultMenuAnimations[i].DOPlayBackwardsById(defaultMenuAnimations[i].id);
                    if (defaultMenuAnimations[i].delay + defaultMenuAnimations[i].duration > duration)
                        duration = defaultMenuAnimations[i].delay + defaultMenuAnimations[i].duration;
                }

                for (int i = 0; i < shortMenuAnimations.Length; i++)
                {
                    shortMenuAnimations[i].DOPlayBackwardsById(shortMenuAnimations[i].id);
                    if (shortMenuAnimations[i].delay + shortMenuAnimations[i].duration > duration)
                        duration = shortMenuAnimations[i].delay + shortMenuAnimations[i].duration;
                }
            }

            UpdateChallengeIndicators.Invoke();
            CancelInvoke("DisableAfterAnimation");
            // The prompt is deactivated when the longest reverse tween ends.
            Invoke("DisableAfterAnimation", duration);

            TopHUD.Instance.OnCloseMenu(TopHUD.MenuType.Challenge);
            // The release waits for the close length, or for the time the menu has been open if
            // that is shorter. For example, a menu opened 0.2 s ago with a 0.5 s close releases
            // after 0.2 s.
            Invoke("OnDelayClosePrompt", Mathf.Min(duration, Time.time - openTimer));

            return duration;
        }

        /// <summary>
        /// Clearing promptOpen here also ends the RefreshTimer loop at its next check.
        /// </summary>
        private void OnDelayClosePrompt()
        {
            promptOpen = false;
            CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.UnsetBit(eCanSwing.NoChallengeMenu);
        }

        bool IsTall()
        {
            return GameSettings.GeneralSettings.IsTall;
        }

        /// <summary>
        /// Only the first of nested calls acts. An open menu is closed first, and the hide
        /// animation is scheduled for when that close finishes; otherwise the hide animation plays
        /// at once.
        /// </summary>
        public void HideHUD()
        {
            isHiddenCount++;

            Debug.Log("HideHUD!isHiddenCount:" + isHiddenCount);

            if (isHiddenCount == 1)
            {
                
                if (promptOpen)
                {
                    float time = ClosePrompt();
                    CancelInvoke("PlayHideAnimation");
                    Invoke("PlayHideAnimation", time);
                }
                else
                {
                    PlayHideAnimation();
                }
            }
        }

        /// <summary>
        /// Undoes one HideHUD. The HUD reappears only when the count falls to zero or below.
        /// Passing enablePrompt false reactivates the object but leaves the menu panel as it was.
        /// </summary>
        public void ShowHUD(bool enablePrompt = true)
        {
            isHiddenCount--;

            Debug.Log("ShowHUD!isHiddenCount:" + isHiddenCount);

            if (isHiddenCount <= 0)
            {
                isHiddenCount = 0;
                isHidden = false;
                // A hide that is still waiting to play or to deactivate must not undo this show.
                CancelInvoke("PlayHideAnimation");
                CancelInvoke("DisableGameObject");

                gameObject.SetActive(true);

                if (enablePrompt)
                {
                    Prompt.SetActive(true);
                }
                // Reversing the hide tweens brings the HUD back from its hidden pose.
                for (int i = 0; i < hideAnimations.Length; i++)
                {
                    hideAnimations[i].DOPlayBackwardsById(hideAnimations[i].id);
                }

                UpdateChallengeIndicators.Invoke();
            }
        }

        /// <summary>
        /// Restarts every hide tween and deactivates the whole object after the largest delay plus
        /// duration. The isHidden guard makes repeated calls do nothing until ShowHUD resets it.
        /// </summary>
        void PlayHideAnimation()
        {
            if (isHidden)
            {
                return;
            }

            isHidden = true;

            float duration = 0;
            for (int i = 0; i < hideAnimations.Length; i++)
            {
                hideAnimations[i].DORestartById(hideAnimations[i].id);

                if (hideAnimations[i].delay + hideAnimations[i].duration > duration)
                {
                    duration = hideAnimations[i].delay + hideAnimations[i].duration;
                }
            }

            Invoke("DisableGameObject", duration);
        }

        void DisableGameObject()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Switches the menu off for good once its closing tweens have finished.
        /// </summary>
        public void DisableAfterAnimation()
        {
            promptOpen = false;
            Prompt.SetActive(false);
        }

        /// <summary>
        /// Refreshes the open menu once per second. The first refresh happens immediately.
        /// </summary>
        private IEnumerator RefreshTimer()
        {
            while (promptOpen)
            {
                UpdatePrompt();

                yield return new WaitForSeconds(1.0f);
            }
        }

        /// <summary>
        /// Fills the primary panel straight from save data, setting the slider directly without a
        /// tween, and then creates the challenge rows once.
        /// </summary>
        private void InitializeDailyChallengePrompt()
        {
            ChallengeSaveData saveData = DailyChallengeManager.GetSaveData();

            if (saveData.mainRewardActive)
            {
                mainReward.SetActive(true);

                // Shows progress against the goal. For example, 3 of 10 gives "3/10" and a slider
                // value of 0.3.
                primaryPanel.mainRewardProgress.text = saveData.mainRewardProgress + "/" + saveData.currentReward.goal;
                primaryPanel.mainRewardSlider.value = (float)saveData.mainRewardProgress / saveData.currentReward.goal;

                string rewardTitle = saveData.currentReward.rewardTitle;
                // A stored title that is a localization term with a translation shows the
                // translation; otherwise the stored text is shown as it is.
                string rewardTitleTerm = LocalizationManager.GetTermTranslation(rewardTitle);

                if (string.IsNullOrEmpty(rewardTitleTerm) == false)
                {
                    rewardTitle = rewardTitleTerm;
                }

                primaryPanel.mainRewardText.text = rewardTitle;

                string rewardDescription = saveData.currentReward.rewardDecription;
                string rewardDescriptionTerm = LocalizationManager.GetTermTranslation(rewardDescription);

                if (string.IsNullOrEmpty(rewardDescriptionTerm) == false)
                {
                    rewardDescription = rewardDescriptionTerm;
                }

                primaryPanel.mainRewardDescription.text = rewardDescription;
            }
            else
            {
                mainReward.SetActive(false);
            }

            DailyChallengeManager.UpdateDailyChallenges();

            // Creates AmountOfDailyChallenges rows. saveData.activeChallenges must hold at least
            // that many entries, and layouts keeps the rows in the same order so UpdatePrompt can
            // match them by index.
            for (int i = 0; i < ChallengeData.Instance.AmountOfDailyChallenges; i++)
            {
                GameObject challenge = GameObject.Instantiate(dailyChallengePrefab, container);
                challenge.GetComponent<DailyChallengeLayout>().UpdateLayout(saveData.activeChallenges[i], this);
                layouts.Add(challenge.GetComponent<DailyChallengeLayout>());
            }
        }

        /// <summary>
        /// Rereads save data on every call, so the panel always reflects the current challenge
        /// state rather than a cached copy.
        /// </summary>
        public void UpdatePrompt()
        {
            ChallengeSaveData saveData = DailyChallengeManager.GetSaveData();

            DailyChallengeManager.UpdateDailyChallenges();

            if (saveData.mainRewardActive)
            {
                mainReward.SetActive(true);

                int progress = saveData.mainRewardProgress;

                // During the celebration, progress is forced to the goal. With a goal of 10 and
                // progress of 3, the panel shows 10/10.
                if (disableUpdate) progress = saveData.currentReward.goal;

                primaryPanel.mainRewardProgress.text = progress + "/" + saveData.currentReward.goal;

                float newValue = (float)progress / saveData.currentReward.goal;

                // A tween starts only when the value actually changed, so the once-a-second
                // refresh does not restart a tween that is already running.
                if (primaryPanel.mainRewardSlider.value != newValue && !isSwapping)
                {
                    UpdateSliderValue(primaryPanel.mainRewardSlider.value, newValue);
                }

                if (!disableUpdate)
                {
                    string rewardTitle = saveData.currentReward.rewardTitle;
                    string rewardTitleTerm = LocalizationManager.GetTermTranslation(rewardTitle);

                    if (string.IsNullOrEmpty(rewardTitleTerm) == false)
                    {
                        rewardTitle = rewardTitleTerm;
                    }

                    primaryPanel.mainRewardText.text = rewardTitle;

                    string rewardDescription = saveData.currentReward.rewardDecription;
                    string rewardDescriptionTerm = LocalizationManager.GetTermTranslation(rewardDescription);

                    if (string.IsNullOrEmpty(rewardDescriptionTerm) == false)
                    {
                        rewardDescription = rewardDescriptionTerm;
                    }

                    primaryPanel.mainRewardDescription.text = rewardDescription;

                    // Ball rewards show a model of the first locked ball instead of the icon
                    // sprite.
                    if (saveData.currentReward.generalRewardData.GetRewardType() == "BallReward")
                    {
                        int ballID = HUDExpandedPanelExtra.Instance.GetFirstLockedBallID();
                        GameSettings._BallProperties._BallData ball = GameSettings.BallProperties.GetBallByID(ballID);

                        primaryPanel.mainRewardIcon.enabled = false;

                        // The model is rebuilt only when none exists or when the child's name,
                        // which holds the ball ID, differs. Otherwise each refresh reuses the same
                        // instance.
                        if (primaryPanel.mainRewardBall.childCount <= 0 ||
                           primaryPanel.mainRewardBall.GetChild(0).name != ballID.ToString())
                        {
                            if (primaryPanel.mainRewardBall.childCount > 0)
                            {
                                foreach (Transform child in primaryPanel.mainRewardBall)
                                {
                                    GameObject.Destroy(child.gameObject);
                                }
                            }

                            primaryPanel.mainRewardBall.gameObject.SetActive(true);

                            GameObject ballObj = GameObject.Instantiate(ball.ballPrefab, primaryPanel.mainRewardBall);
                            ballObj.transform.localPosition = Vector3.zero;
                            // The name stores the ball ID for the check above.
                            ballObj.name = ballID.ToString();

                            Transform[] trfms = ballObj.GetComponentsInChildren<Transform>(true);
                            for (int i = 0; i < trfms.Length; i++)
                            {
                                // Layer 5 is Unity's built-in UI layer. It is applied to every
                                // child, including inactive ones, because of the true argument.
                                trfms[i].gameObject.layer = 5;

                            }
                        }

                    }
                    else
                    {
                        // Other reward types show a sprite looked up by the reward type name.
                        var rewardValue = DailyChallengeManager.GetRewardValueByName(saveData.currentReward.generalRewardData.rewardType);

                        primaryPanel.mainRewardIcon.enabled = true;
                        primaryPanel.mainRewardIcon.sprite = rewardValue.rewardIcon;
                        primaryPanel.mainRewardBall.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                mainReward.SetActive(false);
            }


            // Rows are refreshed by index, matching the order in which
            // InitializeDailyChallengePrompt created them.
            for (int i = 0; i < ChallengeData.Instance.AmountOfDailyChallenges; i++)
            {
                layouts[i].UpdateLayout(saveData.activeChallenges[i], this);
            }
        }

        #region Animation

        /// <summary>
        /// Stops any running slider tween so two tweens never write the slider at once.
        /// </summary>
        void UpdateSliderValue(float oldValue, float newValue)
        {
            if (__COUpdateSliderValue != null)
            {
                StopCoroutine(__COUpdateSliderValue);
            }

            __COUpdateSliderValue = StartCoroutine(_COUpdateSliderValue(oldValue, newValue));
        }

        /// <summary>
        /// Drives the slider by the curve over normalized time. For example, with a duration of 0.5
        /// and a linear curve, a tween from 0.2 to 0.6 shows 0.4 at 0.25 s. The final assignment
        /// lands exactly on newValue. A duration of zero or less skips the loop.
        /// </summary>
        IEnumerator _COUpdateSliderValue(float oldValue, float newValue)
        {
            float timer = 0.0f;

            while (timer < sliderAddDuration)
            {
                float interpolation = sliderAddCurve.Evaluate(timer / sliderAddDuration);
                primaryPanel.mainRewardSlider.value = oldValue + (newValue - oldValue) * interpolation;
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            primaryPanel.mainRewardSlider.value = newValue;
        }

        /// <summary>
        /// Plays the "rewardAnim" tween on the ball or the icon, starts the particles, and delays
        /// the sound by the particles' start delay. It freezes the panel through disableUpdate
        /// until the follow-up runs after swapDelay.
        /// </summary>
        public void DoRewardGraphics(string rewardType)
        {
            disableUpdate = true;

            if (rewardType == "BallReward")
            {
                primaryPanel.mainRewardBall.GetComponent<DOTweenAnimation>().DORestartById("rewardAnim");
            }
            else
            {
                primaryPanel.mainRewardIcon.GetComponent<DOTweenAnimation>().DORestartById("rewardAnim");
            }

            primaryPanel.mainRewardParticles.Play();
            AudioController.Play("Celebrate", 1, primaryPanel.mainRewardParticles.main.startDelay.constant);

            Invoke("DoRewardGraphicsFollowup", swapDelay);
        }

        /// <summary>
        /// Swaps the references so the panel that was hidden becomes primaryPanel for the new
        /// reward. Its slider is reset to 0, so the following UpdatePrompt tweens it up from empty.
        /// That call runs before isSwapping is set, which lets the tween start. Both panels then
        /// play "nextReward", and FinishSwap is scheduled for the end of that tween.
        /// </summary>
        void DoRewardGraphicsFollowup()
        {
            secondaryPanel.mainReward.SetActive(true);

            ContentPanel temp = primaryPanel;
            primaryPanel = secondaryPanel;
            secondaryPanel = temp;

            disableUpdate = false;

            if (__COUpdateSliderValue != null)
            {
                StopCoroutine(__COUpdateSliderValue);
            }

            primaryPanel.mainRewardSlider.value = 0;

            UpdatePrompt();

            isSwapping = true;

            primaryPanel.mainReward.GetComponent<DOTweenAnimation>().DORestartById("nextReward");
            secondaryPanel.mainReward.GetComponent<DOTweenAnimation>().DORestartById("nextReward");

            Invoke("FinishSwap", primaryPanel.mainReward.GetComponent<DOTweenAnimation>().delay + primaryPanel.mainReward.GetComponent<DOTweenAnimation>().duration);
        }

        /// <summary>
        /// Swaps the references back, so the original panel is primary again, and copies the slider
        /// value the other panel reached. UpdatePrompt then fills the original panel with the new
        /// reward. Rewinding the tweens returns both panels to their start pose before the spare
        /// panel is hidden.
        /// </summary>
        void FinishSwap()
        {
            ContentPanel temp = primaryPanel;
            primaryPanel = secondaryPanel;
            secondaryPanel = temp;

            primaryPanel.mainRewardSlider.value = secondaryPanel.mainRewardSlider.value;

            isSwapping = false;

            UpdatePrompt();

            primaryPanel.mainReward.GetComponent<DOTweenAnimation>().DORewind();
            secondaryPanel.mainReward.GetComponent<DOTweenAnimation>().DORewind();

            secondaryPanel.mainReward.SetActive(false);
        }

        #endregion

    }
}
