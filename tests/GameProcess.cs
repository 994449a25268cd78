using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using DailyChallenges;
using UnityEngine;

namespace Alrenix.Tests
{
    /// A challenge slot as saved: open, completed, or collected and cooling down until its reset time.
    public enum ChallengeSlot { Open, Completed, Cooling }

    /// <summary>
    /// Plays the game as a player would: the built start program in its own process, with its own save folder,
    /// the commands piped in. The game keeps static state, so each play is a fresh process.
    /// </summary>
    public sealed class GameProcess : IDisposable
    {
        public readonly string Saves = Path.Combine(Path.GetTempPath(), "alrenix-job-" + Guid.NewGuid().ToString("N"));
        /// The game's own log lines (and the sounds it plays) go to the output too.
        public bool Log;

        /// A play whose runs repeat exactly: bouncer pickups (a random ground pickup kind that changes a run's path)
        /// are left out, in the UpgradeablePickups cohort with the bouncer not unlocked.
        public static GameProcess Steady()
        {
            var game = new GameProcess();
            game.Save("voodoosauce.json", "{\"cohort\":\"UpgradeablePickups\",\"gdprConsent\":false}");
            game.Save("upgradeLevel_BOUNCER", 0);
            return game;
        }

        /// Runs the commands (then quits) and returns what the game printed.
        public string Play(params string[] commands)
        {
            var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Alrenix.Example.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.Environment["ALRENIX_SAVES"] = Saves;
            info.Environment["ALRENIX_LOG"] = Log ? "1" : "0";
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(300000)) { process.Kill(true); throw new TimeoutException(output); }
                return output + error.Result;
            }
        }

        /// Writes a save file (an ES2 key, playerprefs.json, voodoosauce.json) before the play.
        public void Save(string key, object value)
        {
            Directory.CreateDirectory(Saves);
            File.WriteAllText(Path.Combine(Saves, key), Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// A record of 200 m (level 2) and a leave time one hour back: the start offers offline earnings.
        public void AwayAnHour()
        {
            Save("DistanceRecord", 200);
            Save("LeaveTime", DateTime.Now.AddHours(-1).Ticks);
        }

        /// A save file's text, or null when the game wrote none.
        public string Saved(string key)
        {
            string file = Path.Combine(Saves, key);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }

        /// A challenge save as the game writes it (through its own DataController): the slots in order, the
        /// first main reward at the given progress, rerolls left today.
        public void SaveChallenges(int mainRewardProgress, int rerolls, params (string name, ChallengeSlot state, DateTime reset)[] slots)
        {
            Save("playerprefs.json", "{\"DailyChallengeFirstLaunchKey\":[\"i\",\"1\"]}");
            ChallengeData data = ChallengeData.Instance;
            var save = new ChallengeSaveData
            {
                mainRewardActive = true, currentReward = data.mainRewards[0], mainRewardAmount = 1, mainRewardProgress = mainRewardProgress,
                reRollsActive = true, reRollsRemaining = rerolls,
            };
            save.SetLastRerollTime(DateTime.Now.Date);
            save.activeChallenges = slots.Select((slot, i) =>
            {
                Challenge c = data.GetAllChallenges().First(x => x.challengeName == slot.name);
                bool done = slot.state != ChallengeSlot.Open;
                return new ActiveChallenge(c, slot.state == ChallengeSlot.Cooling, slot.reset, i, done, slot.state == ChallengeSlot.Cooling)
                {
                    finalChallengeGoal = c.goalData.statValue, challengeProgress = done ? c.goalData.statValue : 0,
                    finalRewardValue = c.dailyReward.generalRewardData.variableData.statValue,
                };
            }).ToArray();
            EngineHost.PersistentDataPath = Saves;
            DataController.Save(save);
        }

        /// The printed screens in order.
        public static string[] Screens(string output)
        {
            return output.Split("---- screen (").Skip(1).ToArray();
        }

        /// The text after "Name: " on the last screen printed, or null.
        public static string Last(string output, string name)
        {
            int at = output.LastIndexOf("  " + name + ": ", StringComparison.Ordinal);
            if (at < 0) return null;
            int start = at + name.Length + 4;
            int end = output.IndexOf('\n', start);
            return output.Substring(start, (end < 0 ? output.Length : end) - start).Trim();
        }

        public void Dispose()
        {
            if (Directory.Exists(Saves)) Directory.Delete(Saves, true);
        }
    }
}
