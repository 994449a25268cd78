/*
 * Manages the pickup upgrade menu, which holds four upgrade panels, one per pickup type. Start
 * assigns each panel its type, and Update refreshes all four once per second so affordability
 * follows the hard-currency balance; ForceUpdateUI refreshes them at once after a purchase. Show
 * and Hide play the open tweens forwards or backwards, with extra sliding panels only in the
 * non-tall layout, and set or clear the NoUpgradeMenu swing bit around the menu's lifetime. The
 * static Instance is set in Awake so the panels can reach this menu.
 */
using System.Collections.Generic;
using Alrenix.Baseball;
using DG.Tweening;
using UnityEngine;

namespace Alrenix.Baseball
{
    public class PickupUpgradeUI : MonoBehaviour
    {
        [SerializeField] PickupUpgradePanel bouncerUpgradePanel;
        [SerializeField] PickupUpgradePanel softCurrencyUpgradePanel;
        [SerializeField] PickupUpgradePanel hardCurrencyUpgradePanel;
        [SerializeField] PickupUpgradePanel luckUpgradePanel;

        /// <summary>
        /// True if any panel could afford its next cost at its last refresh, so it can lag the
        /// balance by up to a second.
        /// </summary>
        public bool UpgradeAvailable
        {
            get
            {
                return bouncerUpgradePanel.UpgradeAvailable
                    || softCurrencyUpgradePanel.UpgradeAvailable
                    || hardCurrencyUpgradePanel.UpgradeAvailable
                    || luckUpgradePanel.UpgradeAvailable;
            }
        }
        
        [SerializeField]
        private List<DOTweenAnimation> hideablePanels;

        [SerializeField] DOTweenAnimation panel;
        public GameObject panelGameObject;
		
        private const float updateInterval = 1f;
        /// <summary>
        /// Counts down to the next refresh; starting at zero makes the first Update refresh at
        /// once.
        /// </summary>
        private float timer;
        /// <summary>
        /// Time the menu last opened, used by Hide to size the close delay.
        /// </summary>
        private float openTimer;

        public static PickupUpgradeUI Instance;
        public bool isVisible {get; set;}

        void Awake()
        {
            // The last instance to wake is the one the panels reach for ForceUpdateUI.
            Instance = this;
        }

        void Start()
        {
            bouncerUpgradePanel.Initialize(PickupUpgradeManager.PickupType.BOUNCER);
            softCurrencyUpgradePanel.Initialize(PickupUpgradeManager.PickupType.SOFT_CURRENCY);
            hardCurrencyUpgradePanel.Initialize(PickupUpgradeManager.PickupType.HARD_CURRENCY);
            luckUpgradePanel.Initialize(PickupUpgradeManager.PickupType.LUCK);
            // Keeps the panel object active for three seconds after start, then hides it unless
            // Show has opened the menu first.
            Invoke("DisablePanelDelayed", 3);
        }

        void DisablePanelDelayed()
        {
            panelGameObject.SetActive(false);
        }

        void Update()
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                timer = updateInterval;
                bouncerUpgradePanel.UpdateUI(false);
                softCurrencyUpgradePanel.UpdateUI(false);
                hardCurrencyUpgradePanel.UpdateUI(false);
                luckUpgradePanel.UpdateUI(false);
            }
        }

        public void ForceUpdateUI()
        {
            // A negative timer makes this Update refresh at once and restart the interval, even
            // when the frame's delta time is zero.
            timer = -1;
            Update();
        }

        public void ToggleVisiblity()
        {
            AudioController.Play("ButtonPress");
            if (isVisible)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void Show()
        {
            // When the HUD refuses the menu, nothing changes and the menu stays closed.
            if (!TopHUD.Instance.CanOpenMenu())
            {
                return;
            }
            // Blocks swinging while the menu is up; OnDelayHide clears the bit.
            CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.SetBit(eCanSwing.NoUpgradeMenu);
            if (GameSettings.GeneralSettings.IsTall)
            {
            	panel.DORestartById("openTall");
            }
            else
            {
                panel.DORestartById("open");
                foreach(var h in hideablePanels)
                {
                    h.DORestartById("move");
                }
            }

            TopHUD.Instance.OnOpenMenu(TopHUD.MenuType.Upgrade);
            
            // Cancels the start-up hide so it cannot close a menu opened within the first three
            // seconds.
            CancelInvoke("DisablePanelDelayed");
            panelGameObject.SetActive(true);
            openTimer = Time.time;

            isVisible = true;
            AudioController.Play("HUDOpen");
        }

        public void Hide()
        {
            if (GameSettings.GeneralSettings.IsTall)
            {
                panel.DOPlayBackwardsById("openTall");
                // Waits only as long as the backward tween can run: closing 0.2 seconds after
                // opening with a 0.5 second tween waits 0.2 seconds, since only that much was
                // played forwards.
                Invoke("OnDelayHide", Mathf.Min(panel.duration, Time.time - openTimer));
            }
            else
            {
                panel.DOPlayBackwardsById("open");
                foreach(var h in hideablePanels)
                {
                    h.DOPlayBackwardsById("move");
                }
                Invoke("OnDelayHide", Mathf.Min(panel.duration, Time.time - openTimer));
            }
            
            // The HUD is told of the close at once, although the object is deactivated later.
            TopHUD.Instance.OnCloseMenu(TopHUD.MenuType.Upgrade);

            isVisible = false;
            AudioController.Play("HUDClose");
        }

        void OnDelayHide()
        {
            panelGameObject.SetActive(false);
            CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.UnsetBit(eCanSwing.NoUpgradeMenu);
        }
        
        public void ShowButton()
        {
            // Playing the hide tween backwards brings the menu button back; HideButton replays it
            // forwards.
            DOTween.PlayBackwards(gameObject, "hide");
        }

        public void HideButton()
        {
            DOTween.Restart(gameObject, "hide");
        }
    }
}
