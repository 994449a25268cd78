/*
 * Drives the subscription offer panel. Open fills in the daily gem count, shows the holder and
 * toggles subscriber and non-subscriber content. Close rewinds the slide-in tweens and hides the
 * holder once the longest has finished, then runs the stored close callback. Buying through
 * IAPManager switches the panel to its subscribed state and flags new subscription items in the
 * HUD. Awake must run before Open, because it captures the template text and the persisted shown
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using I2.Loc;

namespace Alrenix.Baseball
{
    public class SubscriptionScreen : MonoBehaviour
    {
        public static SubscriptionScreen instance;
        public Transform holder;
        public Transform enableOnSubscription;
        public Transform disableOnSubscription;
        public DOTweenAnimation[] moveAnimations;
        UnityAction closeAction;
        public Text dailyGemText;
        public Text buttonText;
        string dailyGemTextBase;
        bool forceShownScreen;

        void Awake()
        {
            // Restores the persisted flag; the ForceShownScreen setter writes the same key, so the
            // value survives restarts.
            forceShownScreen = PlayerPrefs.GetInt("SubscriptionScreenShown", 0) == 1;

            instance = this;
            dailyGemTextBase = dailyGemText.text;
        }

        public bool ForceShownScreen 
        { 
            get 
            {
                return forceShownScreen;
            } 
            set 
            {
                PlayerPrefs.SetInt("SubscriptionScreenShown", value ? 1 : 0);
                forceShownScreen = value;
            }
        }

        public void Open(UnityAction closeAction = null)
        {
            if (!GameSettings.Features.Subscription)
                return;
            // Substitutes into the template saved in Awake, so every Open replaces the placeholder
            // afresh instead of finding it already gone.
            dailyGemText.text = dailyGemTextBase.Replace("[value]", BalanceSettings.ActiveSettings.generalSettings.FreeGemsCount.ToString());

            holder.gameObject.SetActive(true);
            this.closeAction = closeAction;

            if (IAPManager.IsSubscribed)
            {
                if(enableOnSubscription)
                    enableOnSubscription.gameObject.SetActive(true);
                if (disableOnSubscription)
                    disableOnSubscription.gameObject.SetActive(false);
            }
            else
            {
                if (enableOnSubscription)
                    enableOnSubscription.gameObject.SetActive(false);
                if (disableOnSubscription)
                    disableOnSubscription.gameObject.SetActive(true);
            }

            // Only returning subscribers get the button relabelled, and a missing translation
            // falls back to the term key itself. Otherwise the label keeps whatever text it
            // already had.
            if(IAPManager.instance.HasSubscribedBefore())
            {
                var text = LocalizationManager.GetTermTranslation("purchase");
                if (string.IsNullOrEmpty(text))
                    text = "purchase";
                buttonText.text = text;
            }

        }
        public void Close ()
        {
            var maxTime = 0f;

            for (int i = 0; i < moveAnimations.Length; i++)
            {
                moveAnimations[i].DOPlayBackwards();
                // The longest delay plus duration decides the wait; for example, tweens of 0.2+0.5
                // and 0+0.4 give 0.7 seconds.
                maxTime = Mathf.Max(maxTime, moveAnimations[i].delay + moveAnimations[i].duration);
            }

            //Delay hiding the whole thing until all animations completed
            Invoke("DelayClose", maxTime);

        }
        /// <summary>
        /// Called by name through Invoke in Close, so renaming it would leave the panel visible.
        /// </summary>
        void DelayClose()
        {
            holder.gameObject.SetActive(false);
            if (closeAction != null)
                closeAction();

            // If the extra HUD panel is still shown, its tab-open handling runs again after this
            // panel hides.
            if (HUDExpandedPanelExtra.Instance.isShown)
            {
                HUDExpandedPanelExtra.Instance.SimulateTabOpen();
            }
        }

        public void OnSubscriptionButton()
        {
            IAPManager.instance.PurchaseSubscription(OnSubscriptionBought);
        }
        public void OnSubscriptionBought()
        {
            if (enableOnSubscription)
                enableOnSubscription.gameObject.SetActive(true);
            if (disableOnSubscription)
                disableOnSubscription.gameObject.SetActive(false);

            HUDExpandedPanel.newSubscriptionBalls = true;
            HUDExpandedPanel.newSubscriptionBats = true;
            HUDExpandedPanel.newSubscriptionBoys = true;
            HUDExpandedPanel.instance.UpdateExpandedPanel(false);

            IAPStore.Instance.HideNoAdsIAP();
        }

        public void OnTermsPress()
        {
            NPBinding.Utility.OpenStoreLink(Application.identifier);
        }


        public void OnPrivacyPressed()
        {
            Application.OpenURL("https://www.publisher.example/?open=privacy-policy");
        }
    }
}
