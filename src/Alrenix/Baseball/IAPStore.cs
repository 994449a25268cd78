using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The IAP store view
    /// </summary>
    public class IAPStore : MonoBehaviour
    {
        // public
        public static IAPStore Instance;
        /// <summary>
        /// Stays true while submenus such as the premium screen are open.
        /// </summary>
        public bool isVisible { get; private set; }
        public GiftController GiftController { get { return giftController; } }

        // private
        [SerializeField] private GiftController giftController;

        [SerializeField] private List<DOTweenAnimation> hideablePanels;

        [SerializeField] private DOTweenAnimation panel;
        
        [SerializeField] private Transform hudPanel;

        [SerializeField] private Text premiumPriceText;
        [SerializeField] private Transform hardCurrencyCounter;
        public Transform noAdsIAP;

        private float openTimer;

        /// <summary>
        /// Called when scene loads
        /// </summary>
        private void Awake()
        {
            // save reference
            Instance = this;
        }

        /// <summary>
        /// Called after scene loads, after awake
        /// </summary>
        private void Start()
        {
            // initialize the gift controller
            giftController.Initialize();

            // add listener to update price when we return IAP data
            IAPManager.instance.AddInitializeFunction(UpdatePrice);

            // The tall layout never shows this counter.
            if(hardCurrencyCounter != null && GameSettings.GeneralSettings.IsTall)
            {
                hardCurrencyCounter.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Updates prices 
        /// </summary>
        private void UpdatePrice()
        {
            if(premiumPriceText)
            {
                // This text shows the remove-ads product price.
                string price = IAPManager.instance.GetPrice(IAPManager.instance.RemoveAdsID);

                // A null price leaves the text as it already was.
                if (price != null)
                {
                    premiumPriceText.text = price;
                }
            }
        }

        /// <summary>
        /// Toggle IAP visiblity
        /// </summary>
        public void ToggleVisiblity()
        {
            AudioController.Play("ButtonPress");
            if(isVisible)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Show the IAP store
        /// </summary>
        public void Show()
        {
            // Checked before any state changes, so a refused open leaves everything untouched.
            if (!TopHUD.Instance.CanOpenMenu())
                return;

            hudPanel.gameObject.SetActive(true);
            // Blocks swinging while the store is up. The bit is cleared only in OnDelayHide.
            CharacterManager.Instance.CanSwing = eCanSwingExtension.SetBit(CharacterManager.Instance.CanSwing, eCanSwing.NoIAPMenu);

            // The tall layout plays a single tween, and hideablePanels are not animated in that
            // layout.
            if(GameSettings.GeneralSettings.IsTall)
            {
                panel.DORestartById("openTall");
            }
            else
            {
                // animate the home screen open
                panel.DORestartById("open");

                // animate each of the other panels, on the shop screen
                foreach (DOTweenAnimation dot in hideablePanels)
                {
                    dot.DORestartById("move");
                }
            }

            // notify the top hud we are visible, so it can coordinate buttons
            TopHUD.Instance.OnOpenMenu(TopHUD.MenuType.IAPStore);

            // show; for submenus as well (premium screen)
            isVisible = true;

            // store the time we started the animation, so we can start a coroutine long enough to fully disable
            openTimer = Time.time;

            AudioController.Play("HUDOpen");

            // Subscribers never see the no-ads offer.
            if (IAPManager.IsSubscribed)
                noAdsIAP.gameObject.SetActive(false);
            else
                noAdsIAP.gameObject.SetActive(true);
        }

        public void HideNoAdsIAP()
        {
            noAdsIAP.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hide th IAP store
        /// </summary>
        public void Hide()
        {
            // animate close
            if (GameSettings.GeneralSettings.IsTall)
            {
                panel.DOPlayBackwardsById("openTall");
                // The wait is the shorter of the full duration and the time since opening. A close
                // 0.2 s after opening a 0.5 s panel waits 0.2 s, matching how far the open tween
                // got.
                Invoke("OnDelayHide", Mathf.Min(panel.duration, Time.time - openTimer));
            }
            else
            {
                // Invoke only schedules the call, so placing it before the tweens does not shorten
                // the delay.
                Invoke("OnDelayHide", Mathf.Min(panel.duration, Time.time - openTimer));

                panel.DOPlayBackwardsById("open");

                // animate each of the other panels, on the shop screen
                foreach (DOTweenAnimation dot in hideablePanels)
                {
                    dot.DOPlayBackwardsById("move");
                }
            }

            // notifty top HUD
            TopHUD.Instance.OnCloseMenu(TopHUD.MenuType.IAPStore);

            // hide; for submenus as well (premium screen)
            isVisible = false;

            AudioController.Play("HUDClose");
        }

        /// <summary>
        /// Called after IAP has been shown to disable nicely
        /// </summary>
        private void OnDelayHide()
        {
            // Swinging is allowed again only once the close delay has elapsed.
            CharacterManager.Instance.CanSwing = eCanSwingExtension.UnsetBit(CharacterManager.Instance.CanSwing, eCanSwing.NoIAPMenu);
            // fully disable the shop; putting this back to active will solve all scene load issues with the screen (for now)
            hudPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the IAP button
        /// </summary>
        public void ShowButton()
        {
            // The object is activated first so the reversed "hide" tween is visible, and a pending
            // disable from HideButton is dropped.
            CancelInvoke("DisableGameObject");
            gameObject.SetActive(true);
            DOTween.PlayBackwards(gameObject, "hide");
        }

        /// <summary>
        /// hides the IAP button
        /// </summary>
        public void HideButton()
        {
            // The 0.3 s delay should be at least the "hide" tween length, or the object disappears
            // mid-animation.
            DOTween.Restart(gameObject, "hide");

            // delay the disabling of the gameobject, so IAP can animate properly
            Invoke("DisableGameObject", 0.3f);
        }

        /// <summary>
        /// disables this game object
        /// </summary>
        private void DisableGameObject()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Called from button
        /// </summary>
        public void OnSubscriptionButton()
        {
            SubscriptionScreen.instance.Open();
        }
    }
}
