/*
 * Restores and applies the sound setting: Start either mutes and hides the toggle for the
 * withoutAudio cohort or, if the saved preference is 0, turns the toggle off, while SetAudio
 * writes one value to a static flag, PlayerPrefs and the controller's mute.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    public class HUDSettingsAudio : MonoBehaviour
    {
        public Toggle audioToggle;

        public static bool audioEnabled;

        private void Start()
        {
            if (SplitTestManager.IsInCohort("withoutAudio"))
            {
                // hide audio toggle
                AudioController.Instance.soundMuted = true;
                audioToggle.gameObject.SetActive(false);
                return;
            }

            if (PlayerPrefs.GetInt("audioEnabled", 1) == 0)
            {
                audioToggle.isOn = false;
                SetAudio(false);
            }
        }

        public void SetAudio(bool enable)
        {
            audioEnabled = enable;

            PlayerPrefs.SetInt("audioEnabled", audioEnabled ? 1 : 0);
            AudioController.Instance.soundMuted = !audioEnabled;

            // The press sound plays only when turning audio on, since it would be muted otherwise.
            if (audioEnabled) { AudioController.Play("ButtonPress"); }
        }
    }
}
