/*
 * Drives one selectable tile in the bat, character or ball collection menu. The tile shows a name,
 * a level label or a question mark, and an icon tinted from a material. Selecting an unlocked tile
 * hands it to the expanded HUD panels, but only while CharacterManager's CanSwing NoIsSwinging bit
 * is clear. Unlocks run as coroutines on TopHUD that queue tiles in static lists, wait for the
 * list to stop scrolling, and then play the unlock animation and particles for every queued tile
 * together. A static flag shared by all tiles records whether a tile was tapped during an unlock,
 * which cancels the delayed automatic menu close.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace Alrenix.Baseball
{
    public class DiscoveryPanel : MonoBehaviour
    {
        public PanelType panelType;
        public I2.Loc.Localize discoveryNameTextLoc;
        public Text discoveryNameText;
        public I2.Loc.Localize discoveryValueTextLoc;
        public Text discoveryValueText;
        public Image icon;
        public Image selectionIndicator;
        public GameObject questionMark;
        public Text levelNrText;
        public ParticleSystem discoveryParticle;
        /// <summary>
        /// Cached in Awake from discoveryParticle and left null when no particle is assigned, so
        /// SetColor then only tints the icon.
        /// </summary>
        private ParticleSystemRenderer discoveryParticleRenderer;
        public DOTweenAnimation unlockAnimation;
        private bool isSelected;

        public Button buyButton;
        public Text buyButtonText;
        public Image buyButtonDiamond;
        public bool isUnlocked { get; set; }
        public int ID { get; set; }
        public bool isPremium { get; set; }
        /// <summary>
        /// Shared by every panel. Each unlock coroutine clears it, and the parameterless
        /// OnSelection sets it, so DelayCloseMenu leaves the menu open once a tile has been tapped.
        /// </summary>
        private static bool menuInteraction = false;
        /// <summary>
        /// Tiles unlocked through OnNewUnlock queue here. The first coroutine to pass its scroll
        /// wait finishes every queued tile and empties the list, so later coroutines find nothing
        /// left to finish.
        /// </summary>
        private static List<DiscoveryPanel> UnlockingList = new List<DiscoveryPanel>();
        /// <summary>
        /// Separate queue for OnNewUnlockBall, so ball unlocks are finished apart from the other
        /// queue.
        /// </summary>
        private static List<DiscoveryPanel> UnlockingListBall = new List<DiscoveryPanel>();

        private void Awake()
        {
            if (discoveryParticle != null)
            {
                discoveryParticleRenderer = discoveryParticle.GetComponent<ParticleSystemRenderer>();
            }
        }

        public enum PanelType
        {
            Bat, Boy, Ball,
        }

        /// <summary>
        /// Only the colour goes to the icon, but the whole material is assigned to the particle
        /// renderer, so the burst matches the tile tint.
        /// </summary>
        public void SetColor(Material mat)
        {
            icon.color = mat.color;
            if (discoveryParticleRenderer != null)
            {
                discoveryParticleRenderer.material = mat;
            }
        }

        public void EnableQuestionMark()
        {
            if (questionMark)
            {
                questionMark.SetActive(true);
            }
            if (levelNrText)
            {
                levelNrText.gameObject.SetActive(false);
            }
        }

        public void EnableLevelNr(int levelNr)
        {
            if (questionMark)
            {
                questionMark.SetActive(false);
            }
            if (levelNrText)
            {
                levelNrText.gameObject.SetActive(true);
                levelNrText.text = levelNr.ToString();
            }
        }

        /// <summary>
        /// When a Localize component is present, name is passed as its term as well as written as
        /// text. Otherwise it is only written as text. An empty value clears the value label.
        /// </summary>
        public void SetNameAndValue(string name, string value)
        {
            if (discoveryNameTextLoc)
            {
                discoveryNameText.text = name;
                discoveryNameTextLoc.SetTerm(name);
            }
            else if (discoveryNameText)
            {
                discoveryNameText.text = name;
            }
            if (value != string.Empty)
            {
                if (discoveryValueTextLoc)
                {
                    // Switches to the 'level [value]' term, then replaces the placeholder in
                    // whatever text the label holds afterwards. For example, value 7 turns 'level
                    // [value]' into 'level 7'.
                    discoveryValueTextLoc.SetTerm("level [value]");
                    discoveryValueText.text = discoveryValueText.text.Replace("[value]", value);
                }
                else if (discoveryValueText)
                {
                    discoveryValueText.text = "level " + value;
                }
            }
            else if (discoveryValueText)
            {
                discoveryValueText.text = string.Empty;
            }
        }

        public void PlayParticle()
        {
            discoveryParticle.Play();
            // Every unlock finish goes through here, so each one is accompanied by the Celebrate
            // sound.
            AudioController.Play("Celebrate");
        }

        private void DisableParticle()
        {
            discoveryParticle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Entry point for taps: it marks a player interaction, which suppresses a pending
        /// DelayCloseMenu, and then selects without moving the list.
        /// </summary>
        public void OnSelection()
        {
            menuInteraction = true;
            OnSelection(false);
        }

        /// <summary>
        /// Locked tiles and taps while the NoIsSwinging bit is set are ignored. Only the bat branch
        /// forwards updatePosition; the character and ball branches always pass false.
        /// </summary>
        public void OnSelection(bool updatePosition)
        {
            switch (panelType)
            {
                case PanelType.Bat:
                    if (isUnlocked && !CharacterManager.Instance.CanSwing.GetBit(eCanSwing.NoIsSwinging))
                    {
                        HUDExpandedPanel.instance.selectedPanel = this;
                        HUDExpandedPanel.instance.UpdateBatSelection(updatePosition);
                        AudioController.Play("Select");
                    }
                    break;

                case PanelType.Boy:
                    if (isUnlocked && !CharacterManager.Instance.CanSwing.GetBit(eCanSwing.NoIsSwinging))
                    {
                        HUDExpandedPanelExtra.Instance.selectedBoyPanel = this;
                        HUDExpandedPanelExtra.Instance.UpdateBoySelection(false);
                        AudioController.Play("Select");
                    }
                    break;

                case PanelType.Ball:
                    if (isUnlocked && !CharacterManager.Instance.CanSwing.GetBit(eCanSwing.NoIsSwinging))
                    {
                        HUDExpandedPanelExtra.Instance.selectedBallPanel = this;
                        HUDExpandedPanelExtra.Instance.UpdateBallSelection(false);
                        AudioController.Play("Select");
                    }
                    break;
            }
        }

        public void OnNewUnlock(float delay = 0f)
        {
            // The coroutine runs on TopHUD rather than on this panel, so deactivating this tile
            // does not stop it. The delay is added to the fixed 0.5 s wait.
            TopHUD.Instance.StartCoroutine(OnNewUnlockCoroutine(delay));
        }

        /// <summary>
        /// isUnlocking stays true for the whole sequence, which EnableSelectionIndicator checks
        /// before closing the HUD. After 0.5 s plus delay, the list is moved to this tile and the
        /// tile is selected. Once scrolling stops, the queued tiles are finished, this tile is
        /// marked unlocked in the panel, and isUnlocking clears 0.25 s later.
        /// </summary>
        private IEnumerator OnNewUnlockCoroutine(float delay)
        {
            menuInteraction = false;
            UnlockingList.Add(this);
            HUDExpandedPanel.instance.isUnlocking = true;
            yield return new WaitForSeconds(0.5f + delay);
            HUDExpandedPanel.instance.SetBatPositionToBat(this, panelType);
            OnSelection(false);
            yield return new WaitUntil(() => !HUDExpandedPanel.instance.isScrolling);
            foreach(DiscoveryPanel dp in UnlockingList)
            {
                dp.OnUnlockFinish();
            }
            UnlockingList.Clear();
            HUDExpandedPanel.instance.SetPanelUnlocked(this);
            yield return new WaitForSeconds(0.25f);
            HUDExpandedPanel.instance.isUnlocking = false;
        }

        public void OnUnlockFinish()
        {
            // If the extra panel exists but its open tab does not match this tile's type, nothing
            // animates. Without the extra panel, the effect plays regardless of tab.
            if(HUDExpandedPanelExtra.Instance && !((panelType == PanelType.Bat && HUDExpandedPanelExtra.Instance.openTab == HUDExpandedPanelExtra.OpenTab.Bats)
                || (panelType == PanelType.Boy && HUDExpandedPanelExtra.Instance.openTab == HUDExpandedPanelExtra.OpenTab.Boys)
                || (panelType == PanelType.Ball && HUDExpandedPanelExtra.Instance.openTab == HUDExpandedPanelExtra.OpenTab.Balls)))
            {
                return;
            }
            if (unlockAnimation)
            {
                if(panelType == PanelType.Bat && !isPremium && HUDExpandedPanelExtra.Instance)
                {
                    // Only non-premium bats auto-close the menu, after the animation plus
                    // autoCloseDelay. With delay 0.2, duration 0.8 and autoCloseDelay 1, it closes
                    // after 2s. Without the extra panel there is no menu to close.
                    Invoke("DelayCloseMenu", unlockAnimation.delay + unlockAnimation.duration + HUDExpandedPanelExtra.Instance.autoCloseDelay);
                }
                unlockAnimation.DORestart();
            }
            PlayParticle();
        }

        /// <summary>
        /// Scheduled by OnUnlockFinish. It closes the HUD only when pickups are enabled and no tile
        /// has been tapped since the unlock began.
        /// </summary>
        private void DelayCloseMenu()
        {
            if(PickupManager.Instance.enabled && !menuInteraction)
            {
                HUDExpandedPanelExtra.Instance.DisableHUD();
            }
        }
        
        public void OnNewUnlockBall(float delay = 0f)
        {
            TopHUD.Instance.StartCoroutine(OnNewUnlockCoroutineBall(delay));
        }

        /// <summary>
        /// Follows the same steps as OnNewUnlockCoroutine over the ball queue, but it does not call
        /// SetPanelUnlocked.
        /// </summary>
        private IEnumerator OnNewUnlockCoroutineBall(float delay)
        {
            menuInteraction = false;
            UnlockingListBall.Add(this);
            HUDExpandedPanel.instance.isUnlocking = true;
            yield return new WaitForSeconds(0.5f + delay);
            HUDExpandedPanel.instance.SetBatPositionToBat(this, panelType);
            OnSelection(false);
            yield return new WaitUntil(() => !HUDExpandedPanel.instance.isScrolling);
            foreach (DiscoveryPanel dp in UnlockingListBall)
            {
                dp.OnUnlockFinish();
            }
            UnlockingListBall.Clear();
            yield return new WaitForSeconds(0.25f);
            HUDExpandedPanel.instance.isUnlocking = false;
        }

        /// <summary>
        /// On the first call, the indicator's show tween restarts. On a repeated call for an
        /// already selected tile, the HUD is closed instead, provided pickups are enabled and no
        /// unlock is running. Cancelling the pending hide first stops an earlier
        /// DisableSelectionIndicator from hiding a reselected tile.
        /// </summary>
        public void EnableSelectionIndicator()
        {
            CancelInvoke("DelayDisableSelectionIndicator");
            if (!isSelected)
            {
                var indicatorAnimation = selectionIndicator.GetComponent<DOTweenAnimation>();
                indicatorAnimation.DORestart(true);
            }
            else
            {
                if (PickupManager.Instance.enabled && !HUDExpandedPanel.instance.isUnlocking)
                {
                    HUDExpandedPanelExtra.Instance.DisableHUD();
                }
            }
            selectionIndicator.gameObject.SetActive(true);
            isSelected = true;
        }

        /// <summary>
        /// Plays the show tween backwards and deactivates the indicator after the tween's duration.
        /// For example, a 0.3 s tween hides the object 0.3 s later.
        /// </summary>
        public void DisableSelectionIndicator()
        {
            CancelInvoke("DelayDisableSelectionIndicator");
            isSelected = false;
            var indicatorAnimation = selectionIndicator.GetComponent<DOTweenAnimation>();
            indicatorAnimation.DOPlayBackwards();
            Invoke("DelayDisableSelectionIndicator", indicatorAnimation.duration);
        }

        private void DelayDisableSelectionIndicator()
        {
            var indicatorAnimation = selectionIndicator.GetComponent<DOTweenAnimation>();
            indicatorAnimation.DOComplete();
            selectionIndicator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Buys a character with hard currency when the balance covers GetCharacterPrice(ID);
        /// otherwise only the button sound plays. For example, 40 held against a price of 50
        /// changes nothing. On success, the price is deducted at once and the panel is refreshed.
        /// </summary>
        public void UnlockCharacter()
        {
            AudioController.Play("ButtonPress");
            int cur = HardCurrency.instance.HardCurrencyValue.ToInt();
            int price = HUDExpandedPanelExtra.Instance.GetCharacterPrice(ID);
            if (cur >= price)
            {
                isUnlocked = true;
                HUDExpandedPanelExtra.Instance.UnlockCharacter(ID);
                HardCurrency.instance.AddCurrencySetImmediate(-price);
                // isUnlocked must already be true here, because OnSelection ignores locked tiles.
                OnSelection(false);
                OnUnlockFinish();
                HUDExpandedPanelExtra.Instance.UpdateExpandedPanel(false);
            }
        }
    }
}
