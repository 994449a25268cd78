/*
 * Shows the end-of-run reward prompt. OpenScreen works out the currency earned from the last run's
 * distance, fills the labels and picks which claim buttons appear from subscription and ad state.
 * When ads are on, it also keeps requesting a cross-promo that resizes the panel. Each claim path
 * (AddCurrency, AddDoubleCurrencyHard, and AddDoubleCurrency through OnShowReward) pays once,
 * guarded by canvasGroup.interactable, then schedules DelayClose. Closing plays the child tweens
 * backwards, and once the longest has had time to finish, DelayDisable triggers the restart and
 * hides the screen. Awake sets the static instance and captures the double button's starting
 * colours for later restoring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GameAnalyticsSDK;

using FenvaZo.CrossPromo.Models;

namespace Alrenix.Baseball
{
    public class RunEndScreen : MonoBehaviour
    {
        public static RunEndScreen instance;

        public Transform runEndScreen;
        public CanvasGroup canvasGroup;
        public Transform singleButton;
        public Transform doubleButton;
        public Transform doubleHardCurrencyButton;
        public Text descriptionText;
        public Text singleText;
        public Text doubleText;
        public Text doubleTextHardCurrency;
        public Text doubleWordText;
        public Text collectText;
        public Text tripleWordText;
        public Text quintWordText;
        public ParticleSystem singleParticles;
        public ParticleSystem doubleParticles;
        /// <summary>
        /// Base reward for the run, set by OpenScreen, with DoubleGainCount set to twice it; the
        /// claim methods read both, so they rely on the screen having been opened first.
        /// </summary>
        private Value CurrencyGainCount;
        private Value DoubleGainCount;
        public float disableDelay = 1.5f;

        public Text[] textList;
        public Image buttonBackground;
        public Image videoIcon;
        public Image arrowIcon;
        /// <summary>
        /// Colours read from textList, buttonBackground and videoIcon in Awake, which
        /// SetDoubleButtonState uses to undo the greyed-out look.
        /// </summary>
        private Color[] textStartColors;
        private Color buttonBackgroundColor;
        private Color videoIconColor;
        public Color disabledButtonColor;
        public Color disabledTextColor;
        /// <summary>
        /// Set only in the ads-off branch of OpenScreen; AddDoubleCurrencyHard compares the balance
        /// against this value and deducts it.
        /// </summary>
        private int doubleHardCurrencyPrice;
        public RectTransform panel;
        public float tallSize = 1475.5f;
        public float smallSize = 1012.3f;
        private Coroutine crossPromoCoroutine;
        /// <summary>
        /// isShowingCrossPromo ends the cross-promo retry loop on success, and isOpen ends it when
        /// the screen closes.
        /// </summary>
        private bool isShowingCrossPromo;
        private bool isOpen;

        private void Awake()
        {
            instance = this;
            GetButtonStartColors();
        }

        public void OpenScreen()
        {
            AudioController.Play("PromptOpen");
            isOpen = true;

            runEndScreen.gameObject.SetActive(true);
            canvasGroup.interactable = true;
            // The base reward is the product of the last distance, the per-distance rate from the
            // balance settings and the bat's currency multiplier.
            CurrencyGainCount = DistanceManager.Instance.LastDistance * BalanceSettings.ActiveSettings.generalSettings.CurrencyPerDistanceGained * CharacterManager.Instance.runProperties.batCurrencyGain;
            // All multiplier labels and the collect label are hidden first, and then only the
            // double label is shown again below.
            doubleWordText.gameObject.SetActive(false);
            tripleWordText.gameObject.SetActive(false);
            quintWordText.gameObject.SetActive(false);
            collectText.gameObject.SetActive(false);

            DoubleGainCount = CurrencyGainCount * 2;

            doubleWordText.gameObject.SetActive(true);


            descriptionText.text = Settings.currencyPrefix + CurrencyGainCount.ValueString;
            singleText.text = Settings.currencyPrefix + CurrencyGainCount.ValueString;
            doubleText.text = Settings.currencyPrefix + DoubleGainCount.ValueString;
            doubleTextHardCurrency.text = doubleText.text;

            // Subscribers get only the double button, enabled and without the video icon, because
            // AddDoubleCurrency pays them without playing a video.
            if (IAPManager.IsSubscribed)
            {
                singleButton.gameObject.SetActive(false);
                videoIcon.gameObject.SetActive(false);
                doubleHardCurrencyButton.gameObject.SetActive(false);
                doubleButton.gameObject.SetActive(true);
                SetDoubleButtonState(true);
            }
            else if (!RewardedVideoEnabled())
            {
                // With ads disabled there is no video to watch, so the double button is hidden and
                // a hard-currency double is offered instead, visible only if the player's balance
                // already covers its price.
                videoIcon.gameObject.SetActive(true);
                singleButton.gameObject.SetActive(true);
                doubleButton.gameObject.SetActive(false);
                doubleHardCurrencyPrice = BalanceSettings.ActiveSettings.generalSettings.PremiumHardCurrencyDoublePrice;
                doubleHardCurrencyButton.gameObject.SetActive(HardCurrency.instance.HardCurrencyValue >= doubleHardCurrencyPrice);
            }
            else
            {
                videoIcon.gameObject.SetActive(true);
                singleButton.gameObject.SetActive(true);
                // With ads on, the double button is greyed out and made non-interactive when no
                // rewarded video is ready.
                SetDoubleButtonState(VoodooSauce.IsRewardedVideoAvailable());
                doubleHardCurrencyButton.gameObject.SetActive(false);
            }

            // Without ads the panel takes its short height straight away; otherwise the
            // cross-promo callbacks set the height.
            if (AdManager.AdsDisabled())
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, smallSize);
            else
            {
                // Stopping the previous loop keeps a reopen from running two request loops side by
                // side.
                if (crossPromoCoroutine != null)
                    StopCoroutine(crossPromoCoroutine);
                crossPromoCoroutine = StartCoroutine(_COShowCrossPromo());
            }
        }

        public void CloseScreen()
        {
            AudioController.Play("PromptClose");
            isOpen = false;

            // The delay is the longest child tween's duration, so the restart waits until every
            // reversed animation is done; for example, tweens of 0.3 s and 0.5 s give a 0.5 s
            // delay, and with no tweens it is 0.
            float longestDuration = 0;
            foreach (DG.Tweening.DOTweenAnimation anim in GetComponentsInChildren<DG.Tweening.DOTweenAnimation>())
            {
                longestDuration = Mathf.Max(longestDuration, anim.duration);
                anim.DOPlayBackwards();
            }

            Invoke("DelayDisable", longestDuration);

            // Clearing isShowingCrossPromo here lets the next OpenScreen start requesting again.
            VoodooSauce.HideCrossPromo();
            isShowingCrossPromo = false;
        }

        private IEnumerator _COShowCrossPromo()
        {
            if (AdManager.AdsDisabled())
                yield break;

            // Requests repeat once per real-time second, unaffected by Time.timeScale, until a
            // success callback sets isShowingCrossPromo or the screen closes.
            while (!isShowingCrossPromo && isOpen)
            {
                VoodooSauce.ShowCrossPromo(ShowCrossPromoSuccess, ShowCrossPromoFailure);
                yield return new WaitForSecondsRealtime(1);
            }
        }

        private void ShowCrossPromoSuccess(AssetModel am)
        {
            isShowingCrossPromo = true;
            // Success makes room for the promo with the tall panel height; failure shrinks the
            // panel back while the loop keeps retrying.
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, tallSize);
        }

        private void ShowCrossPromoFailure()
        {
            isShowingCrossPromo = false;
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, smallSize);
        }

        void GetButtonStartColors()
        {
            // textList needs at least one entry, since SetDoubleButtonState colours the arrow from
            // the first recorded colour.
            textStartColors = new Color[textList.Length];

            for (int i = 0; i < textList.Length; i++)
            {
                textStartColors[i] = textList[i].color;
            }
            buttonBackgroundColor = buttonBackground.color;
            videoIconColor = videoIcon.color;
        }

        void SetDoubleButtonState(bool enabled)
        {
            // Only the button's interactable flag changes state here; the colours are swapped by
            // hand to show it, either restoring the Awake colours or applying the disabled ones.
            doubleButton.GetComponent<Button>().interactable = enabled;
            if (enabled)
            {
                for (int i = 0; i < textList.Length; i++)
                {
                    textList[i].color = textStartColors[i];
                }
                buttonBackground.color = buttonBackgroundColor;
                videoIcon.color = videoIconColor;
                arrowIcon.color = textStartColors[0];
            }
            else
            {
                for (int i = 0; i < textList.Length; i++)
                {
                    textList[i].color = disabledTextColor;
                }
                videoIcon.color = disabledTextColor;
                buttonBackground.color = disabledButtonColor;
                arrowIcon.color = disabledTextColor;
            }
        }

        void DelayDisable()
        {
            // The restart is triggered before the screen object is turned off.
            DistanceManager.Instance.TriggerRestart();
            runEndScreen.gameObject.SetActive(false);
        }

        ///Called by button
        public void AddCurrency()
        {
            // Clearing interactable makes this the only payout per opening; the close is scheduled
            // whether or not this call paid.
            if (canvasGroup.interactable)
            {
                CurrencyGain.CurrencyGainedCount = CurrencyGainCount;
                // The claimed amount is stored in CurrencyGain.CurrencyGainedCount and then added
                // after the configured delay.
                Currency.instance.AddCurrencyWithDelay(CurrencyGain.CurrencyGainedCount, GameSettings.GeneralSettings.CurrencyAddDelay);
                canvasGroup.interactable = false;
                singleParticles.Play();
                AudioController.Play("ButtonPress");
                AudioController.Play("CurrencyClaim");
            }

            Invoke("DelayClose", disableDelay);
        }

        public void AddDoubleCurrencyHard()
        {
            // The price is deducted at once from the hard currency, and the doubled amount is then
            // paid through the same interactable guard as the single claim.
            if (HardCurrency.instance.HardCurrencyValue >= doubleHardCurrencyPrice)
            {
                HardCurrency.instance.AddCurrencyImmediate(-doubleHardCurrencyPrice);
                if (canvasGroup.interactable)
                {
                    CurrencyGain.CurrencyGainedCount = DoubleGainCount;
                    Currency.instance.AddCurrencyWithDelay(CurrencyGain.CurrencyGainedCount, GameSettings.GeneralSettings.CurrencyAddDelay);
                    canvasGroup.interactable = false;
                    singleParticles.Play();
                    AudioController.Play("ButtonPress");
                    AudioController.Play("CurrencyClaim");
                }
            }
            Invoke("DelayClose", disableDelay);
        }

        public void AddDoubleCurrency()
        {
            // Subscribers are rewarded as if a video had succeeded; everyone else gets
            // OnShowReward called back by the rewarded-video call with its result.
            if (IAPManager.IsSubscribed)
            {
                OnShowReward(true);
                return;
            }
            else
                VoodooSauce.ShowRewardedVideo(OnShowReward);
        }

        void OnShowReward(bool success)
        {
            // A successful video pays DoubleGainCount, logs a design event and schedules the
            // close.
            if (success)
            {
                if (canvasGroup.interactable)
                {
                    canvasGroup.interactable = false;
                    CurrencyGain.CurrencyGainedCount = DoubleGainCount;
                    Currency.instance.AddCurrencyWithDelay(CurrencyGain.CurrencyGainedCount, GameSettings.GeneralSettings.CurrencyAddDelay);
                    doubleParticles.Play();
                    AudioController.Play("ButtonPress");
                    AudioController.Play("CurrencyClaim");
                }

                GameAnalytics.NewDesignEvent("AdShown:RewardedVideo:DoubleEarnings");
                Invoke("DelayClose", disableDelay);
            }
            else
            {
                // A failed video still pays the single reward through AddCurrency, which also
                // schedules the close.
                GameAnalytics.NewDesignEvent("AdFailed:RewardedVideo:DoubleEarnings");
                AddCurrency();
            }
        }

        /// <summary>
        /// Reached through Invoke after disableDelay, this passes on to CloseScreen through
        /// DelayCloseScreen.
        /// </summary>
        void DelayClose()
        {
            DelayCloseScreen();
        }

        void DelayCloseScreen()
        {
            CloseScreen();
        }

        bool RewardedVideoEnabled()
        {
            // Rewarded videos count as enabled exactly when ads are not disabled.
            return !AdManager.AdsDisabled();
        }
    }
}
