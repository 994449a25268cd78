/*
 * Shows a prompt offering the player their offline earnings, either as the plain amount or doubled
 * through a rewarded video, a subscription or a hard-currency payment. ShowOfflineEarnings sets
 * the amounts and activates the object, which runs OnEnable to pick the buttons for the player's
 * subscription and ad state and to start polling for a cross-promotion that enlarges the panel.
 * Each collect path credits currency, locks the canvas group, then schedules PlayMoveOut so the
 * move-in tweens play backwards just before Disable hides the object. While open, the prompt sets
 * the NoUIBlock swing bit, and Disable clears it unless the free gems screen opens next.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Alrenix.Baseball;

namespace Alrenix.Baseball
{
    public class OfflineEarningsPrompt : MonoBehaviour
    {
        // UI properties
        public Text earningAmountText;
        public Text buttonEarningAmountText;
        public Text doubleEarningAmountText;
        public Text doubleEarningAmountTextHardCurrency;

        public Transform singleButton;
        public Transform doubleButton;
        public Transform doubleHardCurrencyButton;
        public Transform loadingIndicator;

        public Image videoIcon;

        /// <summary>
        /// Amount credited by Collect; set by ShowOfflineEarnings and reset to zero once collected.
        /// </summary>
        public Value totalEarnings;
        /// <summary>
        /// Twice totalEarnings, credited by the video, subscription and hard-currency paths.
        /// </summary>
        private Value doubleEarnings;
        public ParticleSystem singleParticles;
        public ParticleSystem doubleParticles;

        public RectTransform panel;
        public CanvasGroup offlineEarningsCanvasGroup;

        public DOTweenAnimation[] moveInAnimations;

        /// <summary>
        /// Panel heights: tallSize once a cross-promotion is shown, smallSize when ads are disabled
        /// or the promotion fails to show.
        /// </summary>
        public float tallSize = 1475.5f;
        public float smallSize = 1012.3f;

        // Settings
        public float disableDelay = 1.5f;
        /// <summary>
        /// Longest wait, in scaled seconds, for a rewarded video to load after the player asks for
        /// one.
        /// </summary>
        public float rewardButtonDelay = 6;

        // Misc.
        private bool                        waitingForAd;
        /// <summary>
        /// Set in OnEnable from the balance settings when the hard-currency button is considered;
        /// CollectForHardCurrency charges this amount.
        /// </summary>
        private int                         doubleHardCurrencyPrice;

        private Coroutine                   crossPromoCoroutine;
        /// <summary>
        /// Set once a promotion has shown, which ends the retry loop; cleared on failure and on
        /// disable.
        /// </summary>
        private bool                        isShowingCrossPromo;
        private bool                        isSubscribed;
        /// <summary>
        /// Set by ShowOfflineEarnings before activation and cleared in PlayMoveOut; the cross-promo
        /// loop runs only while it is true.
        /// </summary>
        private bool                        isOpen;

        private void OnEnable()
        {
            // Cached here and in Disable; WatchVideoToDoubleReward reads this copy to decide
            // whether to skip the ad.
            isSubscribed = IAPManager.IsSubscribed;

            // Every collect path turns interaction off, so it is restored on each open.
            offlineEarningsCanvasGroup.interactable = true;

            // Reset any buttons we might've disabled
            for (int i = 0; i < moveInAnimations.Length; i++)
            {
                // Rewinding first makes the slide-in start from the beginning even after
                // PlayMoveOut left the tweens played backwards.
                moveInAnimations[i].DORewind();
                moveInAnimations[i].DOPlay();
            }
            
            if (CharacterManager.Instance)
            {
                // Blocks swinging while the prompt is up; Disable clears the bit.
                CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.SetBit(eCanSwing.NoUIBlock);
            }
            
            // Subscribers get only the double button, which claims the doubled amount without an
            // ad.
            if (isSubscribed)
            {
                singleButton.gameObject.SetActive(false);
                videoIcon.gameObject.SetActive(false);
                doubleHardCurrencyButton.gameObject.SetActive(false);
                doubleButton.gameObject.SetActive(true);
            }
            else
            {
                // Check if the player can watch a rewarded ad to double the earnings
                if (!RewardedVideoEnabled())
                {
                    singleButton.gameObject.SetActive(true);
                    videoIcon.gameObject.SetActive(true);
                    doubleButton.gameObject.SetActive(false);

                    // Don't show the double hard currency button, if they don't have enough currency
                    doubleHardCurrencyPrice = BalanceSettings.ActiveSettings.generalSettings.PremiumHardCurrencyDoublePrice;
                    // With ads disabled and no subscription, the video double button is hidden,
                    // and the hard-currency button appears only when the balance reaches the
                    // price, so a price of 50 needs a balance of at least 50.
                    doubleHardCurrencyButton.gameObject.SetActive(HardCurrency.instance.HardCurrencyValue >= doubleHardCurrencyPrice);
                }
                else
                {
                    singleButton.gameObject.SetActive(true);
                    videoIcon.gameObject.SetActive(true);
                    doubleHardCurrencyButton.gameObject.SetActive(false);
                }
            }
            
            // Cross-promotions ride on the ad system, so with ads off the panel is fixed at the
            // small height and no polling starts.
            if (!AdManager.AdsDisabled())
            {                            
                // Stopping any earlier coroutine keeps a single polling loop per open.
                if (crossPromoCoroutine != null) StopCoroutine(crossPromoCoroutine);
                crossPromoCoroutine = StartCoroutine(_COShowCrossPromo());
            }
            else
            {
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, smallSize);
            }
        }

        IEnumerator _COShowCrossPromo()
        {
            // Cross-promos are added to ads, so skip them if the user has removed them
            if (AdManager.AdsDisabled())
                yield break;

            // Retries once per real-time second, unaffected by time scale, until a promotion shows
            // or the prompt starts closing; since StartCoroutine runs to the first yield at once,
            // isOpen must already be true when OnEnable runs.
            while (!isShowingCrossPromo && isOpen)
            {
                VoodooSauce.ShowCrossPromo(ShowCrossPromoSuccess, ShowCrossPromoFailure);
                yield return new WaitForSecondsRealtime(1f);
            }
        }

        void ShowCrossPromoSuccess(FenvaZo.CrossPromo.Models.AssetModel am)
        {
            isShowingCrossPromo = true;
            // A shown promotion needs the taller panel to make room for it.
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, tallSize);
        }

        void ShowCrossPromoFailure()
        {
            isShowingCrossPromo = false;
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, smallSize);
        }    

        private void OnDisable()
        {
            // Stops polling and hides any promotion so none stays on screen after the prompt
            // closes.
            if (crossPromoCoroutine != null)
                StopCoroutine(crossPromoCoroutine);
            
            isShowingCrossPromo = false;
            VoodooSauce.HideCrossPromo();
        }

        public void ShowOfflineEarnings(Value earnings)
        {
            // With the debug UI switch on, nothing is shown and nothing is credited.
            if (GameSettings.Debug.DisableUI)
            {
                return;
            }
            // Must come before SetActive, which triggers OnEnable and the cross-promo loop that
            // checks isOpen.
            isOpen = true;
            gameObject.SetActive(true);
            totalEarnings = earnings;
            // Earnings of 120 give a doubled amount of 240, shown on both doubling buttons.
            doubleEarnings = earnings * 2;
            earningAmountText.text = Settings.currencyPrefix + totalEarnings.ValueString;
            buttonEarningAmountText.text = Settings.currencyPrefix + totalEarnings.ValueString;
            doubleEarningAmountText.text = Settings.currencyPrefix + doubleEarnings.ValueString;
            doubleEarningAmountTextHardCurrency.text = doubleEarningAmountText.text;

            AudioController.Play("PromptOpen");
        }

        public void WatchVideoToDoubleReward()
        {
            AudioController.Play("ButtonPress");
            // Subscribers get the doubled reward straight away with no video.
            if (isSubscribed)
            {
                WatchVideoToDoubleRewardFinish(true);    
            }
            else
            {
                StartCoroutine(WatchVideoToDoubleRewardCoroutine());
            }
        }

        private IEnumerator WatchVideoToDoubleRewardCoroutine()
        {
            // If a video is ready it plays at once; otherwise the player waits behind a loading
            // indicator.
            if (!VoodooSauce.IsRewardedVideoAvailable())
            {
                waitingForAd = true;
                loadingIndicator.gameObject.SetActive(true);

                // Measured in scaled time: with rewardButtonDelay 6 the wait ends 6 seconds after
                // this stamp, or sooner if a video loads.
                float timeStamp = Time.time;

                // Wait max rewardButtonDelay for the reward video to appear, otherwise give up
                yield return new WaitUntil(() => VoodooSauce.IsRewardedVideoAvailable() || Time.time > timeStamp + rewardButtonDelay);

                loadingIndicator.gameObject.SetActive(false);

                // Clearing this lets Collect respond again, since it ignores taps while an ad is
                // awaited.
                waitingForAd = false;

                // No video was loaded
                if (!VoodooSauce.IsRewardedVideoAvailable())
                {
                    // No reward is granted on this path; the prompt stays open so the player can
                    // still collect the plain amount.
                    string alertTitle = "No Video Available";
                    string alertMessage = "Please try again later.";
                    string okButtonText = "OK";

                    NPBinding.UI.ShowAlertDialogWithSingleButton(alertTitle, alertMessage, okButtonText, OnRequestAnswer);
                    yield break;
                }
            }

            // The ad service reports through WatchVideoToDoubleRewardFinish whether the video
            // earned the reward.
            VoodooSauce.ShowRewardedVideo(WatchVideoToDoubleRewardFinish);
        }
        
        /// <summary>
        /// Callback for the alert; its single button needs no handling.
        /// </summary>
        private void OnRequestAnswer(string answer) { }

        private void WatchVideoToDoubleRewardFinish(bool success)
        {
            if (success)
            {
                AudioController.Play("CurrencyClaim");
                doubleParticles.Play();
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AdShown:RewardedVideo:OfflineDoubler");

                // Locking the canvas group stops a second claim during the close delay.
                offlineEarningsCanvasGroup.interactable = false;
                Currency.instance.AddCurrency(doubleEarnings);

                // Starts the backward tweens early so they end as Disable runs: with disableDelay
                // 1.5 and a 0.5 second first tween, move-out begins at 1.0 seconds and the object
                // hides at 1.5.
                Invoke("PlayMoveOut", disableDelay - moveInAnimations[0].duration);
                Invoke("Disable", disableDelay);
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AdFailed:RewardedVideo:OfflineDoubler");
                // A failed or skipped video still pays the plain amount through Collect, which
                // also queues an interstitial.
                Collect();
            }
        }

        private void DelayInterstitial()
        {
            // Skipped when ads are off either by the debug setting or by the ad manager.
            if (!GameSettings.Debug.DisableAds && !AdManager.AdsDisabled())
            {
                VoodooSauce.ShowInterstitial(OnInterstitial);
            }
        }

        private void OnInterstitial()
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AdShown:Interstitial:OfflineEarnings");
        }

        public void Collect()
        {
            // Ignores taps while a rewarded video is still loading, so the plain amount cannot be
            // claimed mid-wait.
            if (waitingForAd)
                return;

            AudioController.Play("ButtonPress");
            AudioController.Play("CurrencyClaim");
            singleParticles.Play();

            offlineEarningsCanvasGroup.interactable = false;
            Currency.instance.AddCurrency(totalEarnings);
            // Cleared after crediting so the amounts do not carry over to the next
            // ShowOfflineEarnings.
            totalEarnings = 0;
            doubleEarnings = 0;

            // Interstitial will show disableDelay seconds after the button has been clicked
            Invoke("PlayMoveOut", disableDelay - moveInAnimations[0].duration);
            Invoke("Disable", disableDelay);
            // Timed with Disable so the interstitial appears as the prompt closes.
            Invoke("DelayInterstitial", disableDelay);
        }

        public void CollectForHardCurrency()
        {
            // The price check is repeated here because the balance may have changed since
            // OnEnable.
            if (HardCurrency.instance.HardCurrencyValue >= doubleHardCurrencyPrice)
            {
                // Charges the price by adding its negative.
                HardCurrency.instance.AddCurrencyImmediate(-doubleHardCurrencyPrice);

                AudioController.Play("ButtonPress");
                AudioController.Play("CurrencyClaim");
                doubleParticles.Play();
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AdShown:RewardedVideo:OfflineDoubler");

                offlineEarningsCanvasGroup.interactable = false;
                Currency.instance.AddCurrency(doubleEarnings);

                Invoke("PlayMoveOut", disableDelay - moveInAnimations[0].duration);
                Invoke("Disable", disableDelay);
            }
        }
        
        private void PlayMoveOut()
        {
            // Clearing isOpen stops the cross-promo loop from retrying during the close.
            isOpen = false;
            AudioController.Play("PromptClose");
            for (int i = 0; i < moveInAnimations.Length; i++)
            {
                moveInAnimations[i].DOPlayBackwards();
            }
            VoodooSauce.HideCrossPromo();
        }

        public void Disable()
        {       
            isSubscribed = IAPManager.IsSubscribed;
            // Cancelling both pending calls lets Disable be called directly without a scheduled
            // call firing later.
            CancelInvoke("Disable");
            CancelInvoke("PlayMoveOut");
            gameObject.SetActive(false);
            // When the free gems screen opens, the NoUIBlock bit is left set here.
            if (FreeGemsScreen.instance.ShouldShow())
            {
                FreeGemsScreen.instance.Open();
            }
            else if (CharacterManager.Instance)
            {
                CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.UnsetBit(eCanSwing.NoUIBlock);
            }
        }

        private bool RewardedVideoEnabled()
        {
            return !AdManager.AdsDisabled();
        }
    }
}
