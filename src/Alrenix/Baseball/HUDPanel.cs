using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The level progress bar: how far the record distance is through the current level's
    /// distance span, with the current and next level numbers.
    /// </summary>
    public class HUDPanel : MonoBehaviour
    {
        public static HUDPanel instance;

        public ProgressBar progressBar;
        public Text currentLevelText;
        public Text nextLevelText;
        /// <summary>
        /// Seconds a full bar stays up after a level-up before the new level's bar shows.
        /// </summary>
        public float levelUpDelay = 0.5f;

        private int shownLevel;
        private bool levelUpShown;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            UpdateLevelProgress();
            progressBar.SetFillValue(GetLevelProgress(shownLevel));
        }

        /// <summary>
        /// Moves the bar to the record's progress after a run. A new level fills the bar first.
        /// </summary>
        public void UpdateProgressBar()
        {
            int level = BalanceSettings.ActiveSettings.levelingProperties.GetCurrentLevel();
            if (level > shownLevel)
            {
                levelUpShown = true;
                progressBar.SetFillValue(1f);
            }
            else
            {
                progressBar.SetFillValue(GetLevelProgress(level));
            }
        }

        /// <summary>
        /// Readies the bar for the next run: after a level-up, the new level's numbers and
        /// progress replace the full bar.
        /// </summary>
        public void Reset()
        {
            if (levelUpShown)
            {
                levelUpShown = false;
                Invoke("ShowNewLevel", levelUpDelay);
            }
        }

        public void UpdateLevelProgress()
        {
            shownLevel = BalanceSettings.ActiveSettings.levelingProperties.GetCurrentLevel();
            currentLevelText.text = shownLevel.ToString();
            nextLevelText.text = (shownLevel + 1).ToString();
        }

        private void ShowNewLevel()
        {
            if (progressBar.filledParticle)
            {
                progressBar.filledParticle.SetActive(false);
            }
            UpdateLevelProgress();
            progressBar.SetFillValue(GetLevelProgress(shownLevel));
        }

        private float GetLevelProgress(int level)
        {
            var leveling = BalanceSettings.ActiveSettings.levelingProperties;
            float start = leveling.GetDistanceForLevel(level);
            float end = leveling.GetDistanceForLevel(level + 1);
            return Mathf.Clamp01((DistanceManager.Instance.DistanceRecord - start) / (end - start));
        }
    }
}
