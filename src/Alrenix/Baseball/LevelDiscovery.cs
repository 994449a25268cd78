/*
 * Tracks the player's 1-based level against the Level list in LevelCollection, where each Level
 * holds the Value needed to pass it. LevelDiscovery loads the saved level in Awake unless the game
 * is restarting. At the end of a run, EndRunCheckLevelGoal compares the money earned with the
 * current goal and calls LevelUp to advance, save and refresh the HUD. Once the level reaches the
 * number of listed levels, isMaxLevel is set and the level lookups return null.
 */
using UnityEngine;
namespace Alrenix.Baseball
{
	[System.Serializable]
	public class Level 
	{
		public Value unlockValue = default;

		public Level (Value unlockValue) 
		{
			this.unlockValue = unlockValue;
		}

		/// <summary>
		/// Does the provided value unlock upgrade.
		/// </summary>
		/// <param name="value">Value possessed.</param>
		/// <returns><c>true</c>, if the Value exceeds the cost of the supplied value <c>false</c> otherwise.</returns>
		public bool CanUnlock(Value value)
		{
			return value >= unlockValue;
		}
	}

	public class LevelCollection : MonoBehaviour
	{
		public static LevelCollection instance;

		public Level[] levels = default;

		private void Awake()
		{
			instance = this;
		}
	}

	public class LevelDiscovery : MonoBehaviour
    {
		public static LevelDiscovery instance;
		[HideInInspector]
		public bool isMaxLevel = false;

		public int startLevel = 1;

		[HideInInspector]
		public int currentLevel = 1;

		public string levelText = "level";

		private void Awake()
        {
			instance = this;
			Load();
		}

		private void Load()
        {
			// This runs in Awake and reads Settings.instance and LevelCollection.instance, so both
			// must already be assigned.
			if(ES2.Exists("CurrentLevel") && !Settings.instance.isRestart)
            {
				currentLevel = ES2.Load<int>("CurrentLevel");
				// A saved level at or past the last one is the max level again, as LevelUp left it.
				isMaxLevel = currentLevel >= LevelCollection.instance.levels.Length;
				SetLevel(currentLevel);
            }
            else
            {
				currentLevel = startLevel;
			}
		}

		private void Save()
        {
			ES2.Save(currentLevel, "CurrentLevel");
        }

		private bool CheckAndUnlockLevel(int level)
        {
			return false;
        }

		private void SetLevel(int loadedLevelNr)
        {
			if (!isMaxLevel)
			{
				for (int i = 0; i <= loadedLevelNr; i++)
				{
					CheckAndUnlockLevel(i);
				}
			}
		}

		private int LevelUp()
        {
			if (!isMaxLevel)
			{
				currentLevel = currentLevel + 1;
				bool didUnlockNewLevelItem = CheckAndUnlockLevel(currentLevel);
				Save();
				// Levels are 1-based, so reaching levels.Length marks the maximum; with 5 levels,
				// moving from 4 to 5 sets isMaxLevel.
				if (currentLevel >= LevelCollection.instance.levels.Length)
				{
					isMaxLevel = true;
				}
				Debug.Log(didUnlockNewLevelItem + ", " + currentLevel);
				if (didUnlockNewLevelItem)
				{
					HUDExpandedPanel.instance.ShowExpandedHudLevelUp(currentLevel);
				}
			}
			HUDPanel.instance.UpdateLevelProgress();
			return currentLevel;
		}

		private bool DidPassLevelGoal(Value moneyEarned)
        {
			Level level = GetCurrentLevel();
			// At the maximum, GetCurrentLevel has returned null, so this check must come before
			// level is used.
			if (isMaxLevel)
			{
				return false;
			}
			return moneyEarned >= level.unlockValue;
		}

		public Level GetPreviousLevel()
        {
			if (isMaxLevel)
            {
				return null;
			}
			if(currentLevel <= 1)
            {
				// Level 1 has no earlier entry, so a Level with unlock value 0 is returned.
				return new Level(0);
			}
			// Converts from 1-based: at level 3 the previous entry is levels[1].
			return LevelCollection.instance.levels[currentLevel - 2];
		}

		public Level GetCurrentLevel()
		{
			if (isMaxLevel)
			{
				return null;
			}
			return LevelCollection.instance.levels[currentLevel - 1];
		}

		public int GetCurrentLevelId()
		{
			return currentLevel;
		}

		public int EndRunCheckLevelGoal(Value moneyEarned)
        {
			if (!isMaxLevel && DidPassLevelGoal(moneyEarned))
			{
				return LevelUp();
			}
			// -1 means no level was gained; otherwise the new level number is returned.
			return -1;
        }

		public string GetCurrentLevelName()
		{
			return levelText + " " + currentLevel;
		}

		public string GetNextLevelName()
		{
			return levelText + " " + (currentLevel + 1);
		}
	}
}
