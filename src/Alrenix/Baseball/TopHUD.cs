/*
 * Coordinates the top HUD buttons when a menu opens or closes. Opening hides every other menu's
 * HUD element and raises the opened menu's object above the overlapping ones, and closing shows
 * the others again. Each element is reached through its own singleton and skipped when that
 * singleton does not exist. CanOpenMenu reports whether none of the menu-blocking bits are set on
 * the character's swing state. A single isOpen flag pairs each close with an earlier open, so
 * repeated closes do nothing.
 */
using DailyChallenges;

using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    public class TopHUD : MonoBehaviour
    {
        public static TopHUD Instance;
        private bool isOpen;

        private void Awake()
        {
            Instance = this;
        }

        public bool CanOpenMenu()
        {
            eCanSwing state = CharacterManager.Instance.CanSwing;
            // Any one of the five menu-blocking bits is enough to refuse; for example, with only
            // NoIAPMenu set the result is still false.
            if (state.GetBit(eCanSwing.NoSettingsMenu) ||
                state.GetBit(eCanSwing.NoIAPMenu) ||
                state.GetBit(eCanSwing.NoUpgradeMenu) ||
                state.GetBit(eCanSwing.NoChallengeMenu) ||
                state.GetBit(eCanSwing.NoCharacterMenu))
                return false;

            return true;
        }

        public void OnOpenMenu(MenuType activeMenu)
        {
            isOpen = true;
            // Every existing element except the opened menu's own is hidden, so with MenuType.None
            // all five are hidden.
            if (activeMenu != MenuType.Settings && HUDSettingsPanel.instance)
                HUDSettingsPanel.instance.HideHUD();

            if (activeMenu != MenuType.IAPStore && IAPStore.Instance)
                IAPStore.Instance.HideButton();

            if (activeMenu != MenuType.Upgrade && PickupUpgradeUI.Instance)
                PickupUpgradeUI.Instance.HideButton();

            if (activeMenu != MenuType.Challenge && DailyChallengePrompt.Instance)
                DailyChallengePrompt.Instance.HideHUD();

            if (activeMenu != MenuType.Character && HUDExpandedPanelExtra.Instance)
                HUDExpandedPanelExtra.Instance.HideHUD();

            // This will re order which button is in front of another (as some overlap and we always want the open on on top)
            int activeSiblingIndex = Mathf.Max
            (
                HUDSettingsPanel.instance ? HUDSettingsPanel.instance.transform.parent.GetSiblingIndex() : -1,
                IAPStore.Instance ? IAPStore.Instance.transform.GetSiblingIndex() : -1,
                PickupUpgradeUI.Instance ? PickupUpgradeUI.Instance.transform.GetSiblingIndex() : -1,
                DailyChallengePrompt.Instance ? DailyChallengePrompt.Instance.transform.parent.GetSiblingIndex() : -1
            );
            // The highest sibling index among the four elements (-1 for a missing one) becomes the
            // opened menu's index, shifting the others down by one: with settings at 3, upgrade at
            // 4 and store at 5, opening settings gives upgrade 3, store 4 and settings 5. Nothing
            // moves if all four are missing.
            if (activeSiblingIndex >= 0)
            {
                // The character panel and None take no part in the reordering.
                switch (activeMenu)
                {
                    case MenuType.Settings:
                        HUDSettingsPanel.instance.transform.parent.SetSiblingIndex(activeSiblingIndex);
                        break;
                    case MenuType.IAPStore:
                        IAPStore.Instance.transform.SetSiblingIndex(activeSiblingIndex);
                        break;
                    case MenuType.Upgrade:
                        PickupUpgradeUI.Instance.transform.SetSiblingIndex(activeSiblingIndex);
                        break;
                    case MenuType.Challenge:
                        DailyChallengePrompt.Instance.transform.parent.SetSiblingIndex(activeSiblingIndex);
                        break;
                }
            }
        }

        public void OnCloseMenu(MenuType activeMenu)
        {
            // Only the first close after an open restores the HUD; a second close without a new
            // open returns here.
            if (isOpen)
                isOpen = false;
            else
                return;
            // Mirrors OnOpenMenu: each existing element except the closed menu's own is shown
            // again.
            if (activeMenu != MenuType.Settings && HUDSettingsPanel.instance)
                HUDSettingsPanel.instance.ShowHUD();

            if (activeMenu != MenuType.IAPStore && IAPStore.Instance)
                IAPStore.Instance.ShowButton();

            if (activeMenu != MenuType.Upgrade && PickupUpgradeUI.Instance)
                PickupUpgradeUI.Instance.ShowButton();

            if (activeMenu != MenuType.Challenge && DailyChallengePrompt.Instance)
                DailyChallengePrompt.Instance.ShowHUD(false);

            if (activeMenu != MenuType.Character && HUDExpandedPanelExtra.Instance)
                HUDExpandedPanelExtra.Instance.ShowHUD();
        }

        /// <summary>
        /// Identifies which menu is opening or closing, so that its own HUD element is left alone.
        /// </summary>
        public enum MenuType
        {
            None,
            Settings,
            IAPStore,
            Upgrade,
            Challenge,
            Character
        }
    }
}
