using System;
using System.Collections;
using DailyChallenges;
using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Game start-up and session bookkeeping: starts the daily challenges, counts runs, keeps the
    /// first launch date, and pays offline earnings on start and on resume.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance;

        public OfflineEarningsPrompt offlineEarningsPrompt;

        /// <summary>
        /// Runs played, counted when a swing starts.
        /// </summary>
        public int PlayCount
        {
            get { return PlayerPrefs.GetInt("PlayCount", 0); }
            private set { PlayerPrefs.SetInt("PlayCount", value); }
        }

        public DateTime FirstLaunchDate { get; private set; }

        bool wasPlaying;

        void Awake()
        {
            Instance = this;

            if (!ES2.Exists("FirstLaunchDate"))
            {
                ES2.Save(DateTime.Now.Ticks, "FirstLaunchDate");
            }
            FirstLaunchDate = new DateTime(ES2.Load<long>("FirstLaunchDate"));
        }

        void Start()
        {
            StartCoroutine(StartUp());
        }

        /// <summary>
        /// Waits one frame, so every Start has run: the challenge values and rewards have
        /// registered and the currencies are loaded.
        /// </summary>
        IEnumerator StartUp()
        {
            yield return null;

            DailyChallengeManager.InitializeDailyChallengeManager();
            DailyChallengePrompt.Instance.UpdateChallengeIndicators.Invoke();
            // Once the store has answered, so a lapsed subscription no longer counts.
            IAPManager.instance.AddInitializeFunction(CheckOfflineEarnings);
        }

        void Update()
        {
            bool playing = CharacterManager.Instance.IsPlaying();
            if (playing && !wasPlaying)
            {
                PlayCount++;
            }
            wasPlaying = playing;
        }

        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                SaveLeaveTime();
            }
            else
            {
                CheckOfflineEarnings();
            }
        }

        void OnApplicationQuit()
        {
            SaveLeaveTime();
        }

        /// <summary>
        /// The time the player left, and the challenge progress made since the last save.
        /// </summary>
        void SaveLeaveTime()
        {
            ES2.Save(GetCurrentTime().Ticks, "LeaveTime");
            DailyChallengeManager.SaveChallengeData();
        }

        /// <summary>
        /// Opens the prompt when the player was away at least MinimumOfflineTime seconds and
        /// earned something.
        /// </summary>
        void CheckOfflineEarnings()
        {
            if (!ES2.Exists("LeaveTime") || offlineEarningsPrompt.gameObject.activeSelf)
            {
                return;
            }

            double secondsAway = (GetCurrentTime() - new DateTime(ES2.Load<long>("LeaveTime"))).TotalSeconds;
            if (secondsAway < BalanceSettings.ActiveSettings.generalSettings.MinimumOfflineTime)
            {
                return;
            }

            Value earnings = GetOfflineEarnings(secondsAway);
            if (earnings > 0)
            {
                offlineEarningsPrompt.ShowOfflineEarnings(earnings);
            }
        }

        /// <summary>
        /// OfflineRunsPerHour record-distance runs per hour away, at most OfflineTimeCap seconds.
        /// A record of 200 paid at 0.5 x 1.2, 6 runs an hour, 30 minutes away: 200 x 0.6 x 3 = 360.
        /// </summary>
        Value GetOfflineEarnings(double secondsAway)
        {
            BalanceSettings.BalanceVersion balance = BalanceSettings.ActiveSettings;

            double hours = Math.Min(secondsAway, balance.upgradeProperties.OfflineTimeCap) / 3600.0;
            int level = balance.levelingProperties.GetCurrentLevel();
            double runEarnings = DistanceManager.Instance.DistanceRecord * balance.generalSettings.CurrencyPerDistanceGained
                * balance.levelingProperties.GetCurrencyBonus(level);

            return runEarnings * GameSettings.GeneralSettings.OfflineRunsPerHour * hours;
        }

        /// <summary>
        /// The same clock as the shop gift, so moving the device clock gains nothing when
        /// UnbiasedTime is on.
        /// </summary>
        DateTime GetCurrentTime()
        {
            if (GameSettings.Features.UnbiasedTime)
                return UnbiasedTime.Instance.Now();
            return DateTime.Now;
        }
    }
}
