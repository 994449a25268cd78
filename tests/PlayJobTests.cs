using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Alrenix.Tests
{
    /// The jobs of JOBS.md played through the start program: piped commands, the screens it prints, the save folder.
    /// A run: `tap` swings, the ball stops about 11 s later and the next swing is possible at about 13.5 s.
    public class PlayJobTests
    {
        static readonly string[] FiveRuns = Enumerable.Repeat(new[] { "tap", "wait 14" }, 5).SelectMany(c => c).ToArray();

        /// The number in a screen text such as "$1,320", "+$28" or "96m".
        static double Num(string text)
        {
            return double.Parse(new string(text.Where(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);
        }

        static void Cohort(GameProcess game, string cohort)
        {
            game.Save("voodoosauce.json", "{\"cohort\":\"" + cohort + "\",\"gdprConsent\":false}");
        }

        static JsonElement Meter => JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "BalanceSettings.json")))
            .RootElement.GetProperty("versions")[0].GetProperty("data").GetProperty("forceMeter");
        static double MeterDuration => Meter.GetProperty("duration").GetDouble();

        /// The wait before a tap in the perfect range. The needle sweeps minAngle..maxAngle and back, one way per
        /// duration, from the scene's start (about when the program reads its first command, 1 s in). Going back
        /// it is mid-perfect at duration x (2 - f).
        static string PerfectTap
        {
            get
            {
                JsonElement meter = Meter;
                double min = meter.GetProperty("minAngle").GetDouble(), max = meter.GetProperty("maxAngle").GetDouble();
                double mid = (meter.GetProperty("minPerfectAngle").GetDouble() + meter.GetProperty("maxPerfectAngle").GetDouble()) / 2;
                return FormattableString.Invariant($"wait {MeterDuration * (2 - (mid - min) / (max - min)) - 1:0.00}");
            }
        }

        [Theory]
        [InlineData("")]                 // Preload moves on at once
        [InlineData("ImprovedChunks")]   // Preload waits for the chunks and character parts
        public void Job01_StartReachesTheGameSceneWithTheSavedRecord(string cohort)
        {
            using var game = new GameProcess();
            Cohort(game, cohort);
            game.Save("DistanceRecord", 120);
            string output = game.Play("screen");
            Assert.Contains("---- screen (Game,", output);
            Assert.Equal("120m", GameProcess.Last(output, "BestDistance"));
        }

        [Fact]
        public void Job02_SwingInThePerfectRangeIsPerfectAndHitsFartherThanAtTheMeterEnd()
        {
            double edgeAt = MeterDuration - 1;

            using var perfect = GameProcess.Steady();
            string hit = perfect.Play(PerfectTap, "tap", "screen", "wait 20", "screen");
            using var edge = GameProcess.Steady();
            string miss = edge.Play(FormattableString.Invariant($"wait {edgeAt:0.00}"), "tap", "screen", "wait 15", "screen");

            Assert.Equal("PERFECT!", GameProcess.Last(GameProcess.Screens(hit)[0], "Perfect"));
            Assert.Null(GameProcess.Last(GameProcess.Screens(miss)[0], "Perfect"));
            double missed = Num(GameProcess.Last(miss, "BestDistance"));
            Assert.True(missed > 0);
            Assert.True(Num(GameProcess.Last(hit, "BestDistance")) > missed);
        }

        [Fact]
        public void Job03_BallFliesBouncesJumpsOnATapAtTheGroundAndSpeedsUpWhileHeld()
        {
            using var plain = GameProcess.Steady();
            double plainDistance = Num(GameProcess.Last(plain.Play("tap", "wait 14", "screen"), "BestDistance"));
            // The saved run: launch, every ground contact, the rest point (frames of 0.02 s after the launch).
            JsonElement run = JsonDocument.Parse(File.ReadAllText(Path.Combine(plain.Saves, "BestRunGhost"))).RootElement;
            int[] frames = run.GetProperty("ballHitsInt").EnumerateArray().Select(f => f.GetInt32()).ToArray();
            JsonElement[] hits = run.GetProperty("ballHitHits").EnumerateArray().ToArray();
            double Z(int i) => hits[i].GetProperty("position").GetProperty("z").GetDouble();
            double Vy(int i) => hits[i].GetProperty("velocity").GetProperty("y").GetDouble();
            Assert.True(Enumerable.Range(1, hits.Length - 1).Count(i => Vy(i) > 0) >= 2);      // bounces up again
            Assert.True(Enumerable.Range(1, hits.Length - 1).All(i => Z(i) > Z(i - 1)));       // always forward

            // The same swing again, tapping while it rolls on the ground (first zero-up contact until it stops).
            int rolling = Array.FindIndex(hits, 1, h => h.GetProperty("velocity").GetProperty("y").GetDouble() == 0);
            double launch = 0.25 + 0.5;   // CharacterSwingDelay, then the pitch path
            double from = launch + frames[rolling] * 0.02 + 0.1, taps = (frames[^1] - frames[rolling]) * 0.02 / 0.1 - 3;
            using var jumping = GameProcess.Steady();
            string[] commands = new[] { "tap", FormattableString.Invariant($"wait {from:0.00}") }
                .Concat(Enumerable.Repeat("tap", (int)taps)).Concat(new[] { "wait 12", "screen" }).ToArray();
            Assert.True(Num(GameProcess.Last(jumping.Play(commands), "BestDistance")) > plainDistance);

            // Strength level 3 (GameSettings speedUpSettings.requiredStrengthLevel) shows the speed-up button.
            using var fast = new GameProcess();
            fast.Save("UpgradeLevel_strength", 3);
            string[] screens = GameProcess.Screens(fast.Play("tap", "wait 1", "screen", "hold SpeedUp", "wait 1", "screen", "release SpeedUp", "wait 1", "screen", "wait 1", "screen"));
            double[] time = screens.Select(s => Num(s.Substring(s.IndexOf("time"), 12))).ToArray();
            Assert.Contains("[SpeedUp] (hold)", screens[0]);
            Assert.True(time[1] - time[0] > 2.5);                  // held: time runs 3x (acceleratedTimeScale)
            Assert.InRange(time[3] - time[2], 0.95, 1.05);         // released: back to normal
        }

        // Past 2500 m up the world root shifts back by whole steps of 10,000 with the ball, batter and camera on it,
        // so a far perfect hit still lands and ends its run.
        [Fact]
        public void Job03_FarOutTheWholeWorldShiftsSoAVeryLongHitLands()
        {
            using var game = GameProcess.Steady();
            game.Save("UpgradeLevel_strength", 200);
            game.Save("UpgradeLevel_speed", 200);
            string output = game.Play(PerfectTap, "tap", "wait 240", "screen");   // it lands after about 190 s
            Assert.True(Num(GameProcess.Last(output, "BestDistance")) > 10000);
        }

        [Fact]
        public void Job04_RunEndShowsAndSavesTheRecordThenPaysAfterTheDelay()
        {
            using var game = GameProcess.Steady();
            string[] screens = GameProcess.Screens(game.Play(new[] { "tap" }.Concat(Enumerable.Repeat(new[] { "wait 0.5", "screen" }, 26).SelectMany(c => c)).ToArray()));
            int end = Array.FindIndex(screens, s => GameProcess.Last(s, "BestDistance") != "0m");
            Assert.True(end > 0);
            double record = double.Parse(File.ReadAllText(Path.Combine(game.Saves, "DistanceRecord")), CultureInfo.InvariantCulture);
            Assert.Equal(Math.Floor(record) + "m", GameProcess.Last(screens[end], "BestDistance"));
            double before = Num(GameProcess.Last(screens[end], "SoftCurrency"));
            Assert.Equal(Num(GameProcess.Last(screens[end - 1], "SoftCurrency")), before);   // not paid at once
            double gained = Num(GameProcess.Last(screens[end], "CurrencyGained"));
            Assert.InRange(gained, record * 0.5 - 1, record * 0.5 + 1);                     // CurrencyPerDistanceGained, level 1 bonus 1
            Assert.InRange(Num(GameProcess.Last(screens[^1], "SoftCurrency")), before + gained - 1, before + gained + 1);   // texts are rounded

            Assert.Equal(GameProcess.Last(screens[end], "BestDistance"), GameProcess.Last(game.Play("screen"), "BestDistance"));
        }

        [Fact]
        public void Job04_EveryFifthRunOpensTheRunEndScreenAndCollectPays()
        {
            using var game = GameProcess.Steady();
            string[] screens = GameProcess.Screens(game.Play(FiveRuns.Concat(new[] { "screen", "press RunEndCollect", "wait 3", "screen" }).ToArray()));
            double amount = Num(GameProcess.Last(screens[0], "RunEndCollectAmount"));
            Assert.True(amount > 0);
            double paid = Num(GameProcess.Last(screens[1], "SoftCurrency")) - Num(GameProcess.Last(screens[0], "SoftCurrency"));
            Assert.InRange(paid, amount - 1, amount + 1);   // the texts are rounded
            Assert.Null(GameProcess.Last(screens[1], "RunEndCollectAmount"));
        }

        [Theory]
        [InlineData("", true)]
        [InlineData("UpgradeablePickups", false)]   // only unlocked kinds: coins (first stage unlocked), no gems
        public void Job05_FlightCollectsPickups(string cohort, bool gems)
        {
            using var game = new GameProcess();
            Cohort(game, cohort);
            string output = game.Play("tap", "wait 7", "screen");
            Assert.Equal("0m", GameProcess.Last(output, "BestDistance"));   // still flying: nothing paid yet
            double gemCount = Num(GameProcess.Last(output, "Gems")), coins = Num(GameProcess.Last(output, "SoftCurrency"));
            Assert.True(gemCount + coins > 0);
            if (!gems) Assert.Equal(0, gemCount);
        }

        [Fact]
        public void Job08_BalancesAreSavedAndShownOnTheNextStart()
        {
            using var game = new GameProcess();
            game.AwayAnHour();
            game.Save("HardCurrencyValue", 15);
            game.Save("HardCurrencyExpo", 0);
            game.Save("playerprefs.json", "{\"AdsRemoved\":[\"i\",\"1\"]}");   // no video: the prompt offers doubling for gems
            string first = game.Play("wait 2", "press OfflineDoubleGems", "wait 1", "screen");
            Assert.Equal("5", GameProcess.Last(first, "Gems"));   // 15 - PremiumHardCurrencyDoublePrice 10
            Assert.Equal(Num(GameProcess.Last(first, "OfflineDoubleGemsAmount")), Num(GameProcess.Last(first, "SoftCurrency")));

            string next = game.Play("screen");
            Assert.Equal(GameProcess.Last(first, "SoftCurrency"), GameProcess.Last(next, "SoftCurrency"));
            Assert.Equal("5", GameProcess.Last(next, "Gems"));
        }

        [Fact]
        public void Job09_OfflinePromptOffersTheEarningsOfTheHourAwayAndCollectPays()
        {
            using var game = new GameProcess();
            game.AwayAnHour();
            string output = game.Play("wait 3", "screen", "press OfflineCollect", "wait 1", "screen");
            string[] screens = GameProcess.Screens(output);
            // record 200 x CurrencyPerDistanceGained 0.5 x level-2 bonus 1.1 x OfflineRunsPerHour 6 x 1 h
            double earnings = Num(GameProcess.Last(screens[0], "OfflineEarnings"));
            Assert.InRange(earnings, 659, 662);
            Assert.Equal("$0", GameProcess.Last(screens[0], "SoftCurrency"));
            Assert.Equal(earnings, Num(GameProcess.Last(screens[1], "SoftCurrency")));
            // Job 21: the prompt asks for a cross promo once its container is ready, and takes it down on closing.
            Assert.True(output.IndexOf("[cross promo] shown", StringComparison.Ordinal) < output.IndexOf("> screen", StringComparison.Ordinal));
            Assert.Contains("[cross promo] hidden", output);
        }

        [Fact]
        public void Job14_LevelFollowsTheRecordOnTheNewCurve()
        {
            // DistanceForLevel ends at 1000 (level 6); then +400 -> 1400 (7), the increment grows by 100 after
            // PerAmountLevels -> 1900 (8), 2400 (9). The old curve would give 2000 / 1000 + 5 = 7.
            using var game = new GameProcess();
            game.Save("DistanceRecord", 2000);
            string output = game.Play("screen");
            Assert.Equal("8", GameProcess.Last(output, "Level"));
            Assert.Equal("9", GameProcess.Last(output, "NextLevel"));
            Assert.Equal("20%", GameProcess.Last(output, "LevelProgress"));
        }

        [Fact]
        public void Job17_InterstitialAfterRunsOnceAllowedAndRewardedVideoDoublesTheRunEarnings()
        {
            using var game = GameProcess.Steady();
            string output = game.Play(FiveRuns.Concat(new[] { "screen", "press RunEndDouble", "wait 3", "screen" }).ToArray());
            // No interstitial in the first 30 s (display conditions) nor after the tutorial run: the 3rd run shows one.
            int third = Enumerable.Range(0, 3).Aggregate(-1, (at, _) => output.IndexOf("> tap", at + 1, StringComparison.Ordinal));
            int ad = output.IndexOf("[ad] interstitial shown", StringComparison.Ordinal);
            Assert.True(ad > third && ad < output.IndexOf("> tap", third + 1, StringComparison.Ordinal));
            Assert.Contains("[ad] rewarded video watched to the end", output);
            string[] screens = GameProcess.Screens(output);
            double paid = Num(GameProcess.Last(screens[1], "SoftCurrency")) - Num(GameProcess.Last(screens[0], "SoftCurrency"));
            double collect = Num(GameProcess.Last(screens[0], "RunEndCollectAmount"));
            Assert.InRange(paid, 2 * collect - 1, 2 * collect + 1);   // the texts are rounded
        }

        [Fact]
        public void Job18_BestRunIsSavedForTheGhostAndItsMarkerShowsOnTheNextRun()
        {
            using var game = GameProcess.Steady();
            string[] screens = GameProcess.Screens(game.Play("screen", "tap", "wait 14", "tap", "wait 1", "screen"));
            Assert.Null(GameProcess.Last(screens[0], "GhostBestRun"));
            Assert.Equal("best run", GameProcess.Last(screens[1], "GhostBestRun"));
            JsonElement last = JsonDocument.Parse(File.ReadAllText(Path.Combine(game.Saves, "BestRunGhost"))).RootElement
                .GetProperty("ballHitHits").EnumerateArray().Last();
            double restZ = last.GetProperty("position").GetProperty("z").GetDouble();
            Assert.Equal(double.Parse(File.ReadAllText(Path.Combine(game.Saves, "DistancePosition")), CultureInfo.InvariantCulture), restZ, 2);
            Assert.Equal(0, last.GetProperty("velocity").GetProperty("z").GetDouble());
        }

        [Fact]
        public void Job19_OnlyABurningBallDestroysWhatItPasses()
        {
            using var perfect = GameProcess.Steady();
            perfect.Log = true;
            string burning = perfect.Play(PerfectTap, "tap", "wait 20");
            using var edge = GameProcess.Steady();
            edge.Log = true;
            string plain = edge.Play(FormattableString.Invariant($"wait {MeterDuration - 1:0.00}"), "tap", "wait 15");

            Assert.Contains("Ball on fire: True", burning);
            Assert.Contains("[sound] CarDestroyed", burning);
            Assert.DoesNotContain("[sound] CarDestroyed", plain);
        }
    }
}
