/*
 * Shows a speed-up button while a game is running and the ball is in play. EnableSpeedup and
 * DisableSpeedup ramp Time.timeScale between 1 and an accelerated value. Update polls the game
 * state each frame; on a change it either shows the button, or hides it and calls Reset, which
 * snaps time back to normal and blocks toggling until the button shows again. SpeedupRoutine runs
 * the ramps one at a time, sharing curveProgress so that reversing mid-ramp resumes from the
 * matching point on the other curve. Without isEnabled, which Start copies from debugForceEnable,
 * the button never shows and no ramp changes the time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Alrenix.Baseball
{
    public class SpeedUp : MonoBehaviour
    {
        public static SpeedUp instance;
        public Transform buttonTransform;
        public DOTweenAnimation[] buttonAnimations;
        public DOTweenAnimation outAnimation;
        public Transform arrowAnimation;
        /// <summary>
        /// Starts at -1 so the first Update always sees a change and sets the button's initial
        /// state; after that it is 0 or 1.
        /// </summary>
        private int isActive = -1;
        private bool isEnabled;
        /// <summary>
        /// Set by Reset and cleared on the next state change; while it is set, EnableSpeedup and
        /// DisableSpeedup do nothing.
        /// </summary>
        private bool resetState;

        [Header("Editor only")]
        public bool debugForceEnable;
        private bool speedupEnabled;

        /// <summary>
        /// Fraction of the current ramp already done, from 0 to 1, where 1 means the last ramp
        /// finished.
        /// </summary>
        private float curveProgress = 1;

        private void Awake()
        {
            instance = this;
            buttonTransform.gameObject.SetActive(false);
        }

        private void Start()
        {
            isEnabled = debugForceEnable;
            arrowAnimation.gameObject.SetActive(false);
        }

        private void Update()
        {
            // Controls Button appearance/disappearance
            int newActive = (CharacterManager.Instance.CanSwing.GetBit(eCanSwing.NoGameInProgress) && Ball.Instance.isActive) ? 1 : 0;
            if (newActive != isActive)
            {
                resetState = false;
                isActive = newActive;
                // The button also needs isEnabled and a strength upgrade level at least as high as
                // the configured requirement.
                bool activateButton = isActive > 0 && isEnabled && BalanceSettings.ActiveSettings.upgradeData.GetUpgrade("strength").level >= GameSettings.SpeedUpSettings.requiredStrengthLevel;
                if (activateButton)
                {
                    // A hide still waiting on its out animation must not disable the button again.
                    CancelInvoke("DisableButton");
                    buttonTransform.gameObject.SetActive(activateButton);
                    outAnimation.DORestart();

                    for (int i = 0; i < buttonAnimations.Length; i++)
                    {
                        buttonAnimations[i].DORewind();
                    }
                }
                else
                {
                    // The object is turned off only after the out animation's delay plus duration,
                    // so its reversed playback stays visible.
                    Invoke("DisableButton", outAnimation.delay + outAnimation.duration);
                    outAnimation.DOPlayBackwards();
                    Reset();
                }
            }
        }

        private void DisableButton()
        {
            buttonTransform.gameObject.SetActive(false);
        }

        public void DisableSpeedup()
        {
            if (resetState)
                return;

            // A slow-down ramp starts only when the game is sped up, but the button animations
            // reverse either way.
            if (speedupEnabled)
            {
                StopAllCoroutines();
                StartCoroutine(SpeedupRoutine(true));
            }

            for (int i = 0; i < buttonAnimations.Length; i++)
            {
                buttonAnimations[i].DOPlayBackwards();
            }

            speedupEnabled = false;
        }

        public void EnableSpeedup()
        {
            if (resetState)
                return;

            if (!speedupEnabled)
            {
                // StopAllCoroutines ensures that only one ramp writes Time.timeScale at a time.
                StopAllCoroutines();
                StartCoroutine(SpeedupRoutine(false));
            }

            for (int i = 0; i < buttonAnimations.Length; i++)
            {
                buttonAnimations[i].DORestart();
            }

            speedupEnabled = true;
        }

        public void Reset()
        {
            // Reset does nothing when the feature is not enabled.
            if (!isEnabled)
                return;

            StopAllCoroutines();
            speedupEnabled = false;

            // Return to normal speed at once instead of ramping down, as a finished ramp leaves it,
            // so the next acceleration starts from the beginning of its curve.
            Time.timeScale = 1;
            curveProgress = 1;
            resetState = true;
            arrowAnimation.gameObject.SetActive(false);

            for (int i = 0; i < buttonAnimations.Length; i++)
            {
                buttonAnimations[i].DOPlayBackwards();
            }
        }

        IEnumerator SpeedupRoutine(bool reverse = false)
        {
            if (!isEnabled)
                yield break;

            arrowAnimation.gameObject.SetActive(!reverse);
            // Flipping the progress resumes a reversed ramp from the mirror point: an acceleration
            // stopped at 0.3 starts the deceleration with its timer at 0.7 of its duration, while
            // after a finished ramp (progress 1) the next one starts from 0.
            curveProgress = 1 - curveProgress;
            float startSpeed = 1;
            float targetSpeed = GameSettings.SpeedUpSettings.acceleratedTimeScale;
            AnimationCurve curve = reverse ? GameSettings.SpeedUpSettings.decelerationCurve : GameSettings.SpeedUpSettings.accelerationCurve;
            float duration = reverse ? GameSettings.SpeedUpSettings.decelerationDuration : GameSettings.SpeedUpSettings.accelerationDuration;
            float timer = curveProgress * duration;
            while (timer < duration)
            {
                // Both curves drive the same lerp from 1 toward the accelerated scale, so on the
                // deceleration curve lower values mean speeds closer to normal.
                Time.timeScale = Mathf.Lerp(startSpeed, targetSpeed, curve.Evaluate(timer / duration));
                // Time.deltaTime is scaled by the time scale being set, so at higher speeds the
                // ramp also advances faster in real time.
                timer += Time.deltaTime;
                curveProgress = timer / duration;
                yield return waitForEndOfFrame;
            }

            // The end value is set exactly, whatever the curve's last sample was.
            Time.timeScale = reverse ? startSpeed : targetSpeed;
            curveProgress = 1;
        }

        /// <summary>
        /// One cached instance is yielded by every ramp iteration instead of a new one being
        /// allocated each frame.
        /// </summary>
        private static WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
    }
}
