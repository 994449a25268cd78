/*
 * Opens and closes the settings menu from its button, keeping the batter from swinging while it is
 * open and telling TopHUD which menu is showing. ToggleMenu chooses by isOpen. Open first asks
 * TopHUD whether a menu may open, then shows the menu, sets the NoSettingsMenu bit on CanSwing and
 * reports the open. Close undoes each of those steps, without that check. HideHUD and ShowHUD only
 * hide or show the button.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The settings menu (audio toggle, privacy button), opened from its top-bar button like the
    /// other menus. Its button hides while another menu is open.
    /// </summary>
    public class HUDSettingsPanel : MonoBehaviour
    {
        public static HUDSettingsPanel instance;

        public GameObject menu;
        public GameObject openButton;

        private bool isOpen;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The settings button's handler.
        /// </summary>
        public void ToggleMenu()
        {
            AudioController.Play("ButtonPress");
            if (isOpen)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        private void Open()
        {
            // When refused, isOpen stays false, so the next press tries again; the button sound
            // has already played.
            if (!TopHUD.Instance.CanOpenMenu())
                return;

            isOpen = true;
            menu.SetActive(true);
            // SetBit returns a new value, so it must be assigned back.
            CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.SetBit(eCanSwing.NoSettingsMenu);
            TopHUD.Instance.OnOpenMenu(TopHUD.MenuType.Settings);
            AudioController.Play("HUDOpen");
        }

        private void Close()
        {
            isOpen = false;
            menu.SetActive(false);
            CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.UnsetBit(eCanSwing.NoSettingsMenu);
            TopHUD.Instance.OnCloseMenu(TopHUD.MenuType.Settings);
            AudioController.Play("HUDClose");
        }

        public void HideHUD()
        {
            openButton.SetActive(false);
        }

        public void ShowHUD()
        {
            openButton.SetActive(true);
        }
    }
}
