using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace Alrenix.Tests
{
    /// The selection and challenge rules the jobs rest on, played from the start program with prepared saves.
    public class RuleTests
    {
        /// The lines under a menu panel such as "[BatSteel]" on the last screen, up to the next item.
        static string Panel(string output, string name)
        {
            int at = output.LastIndexOf("  [" + name + "]", StringComparison.Ordinal);
            Assert.True(at >= 0, name + " not shown:\n" + output);
            int end = output.IndexOf("  [", at + 3, StringComparison.Ordinal);
            return output.Substring(at, (end < 0 ? output.Length : end) - at);
        }

        // Issue 4: a run that lifts the record from level 2 (249 m) past 250 m (level 3, Aluminium's UnlockLevel)
        // unlocks Aluminium after the run, whose unlock sequence selects it; Steel (level 5) stays locked and
        // can't be selected.
        [Fact]
        public void RunReachingABatsLevelUnlocksItAndHigherBatsStayLocked()
        {
            using var game = GameProcess.Steady();
            game.Save("DistanceRecord", 249);
            game.Save("UpgradeLevel_strength", 11);                                  // a run of about 350 m
            string output = game.Play("wait 3", "tap", "wait 30", "press CharactersButton", "wait 1", "press BatSteel", "wait 1", "screen");
            Assert.InRange(int.Parse(GameProcess.Last(output, "Level")), 3, 4);
            string aluminium = Panel(output, "BatAluminium");
            Assert.DoesNotContain("QuestionMark", aluminium);
            Assert.Contains("Selected: selected", aluminium);
            Assert.Equal("1", game.Saved("BatID"));
            string steel = Panel(output, "BatSteel");
            Assert.Contains("QuestionMark: ?", steel);
            Assert.DoesNotContain("Selected", steel);
        }

        // Issue 4: with random chosen for bats, characters and balls, only item 0 is unlocked and allowed: the
        // others are locked, and the premium ones are saved as unlocked but there is no subscription. Each start
        // picks at random, so three starts must all pick item 0.
        [Fact]
        public void RandomChoiceNeverPicksALockedOrPremiumItemWithoutSubscription()
        {
            using var game = new GameProcess();
            foreach (string kind in new[] { "Bat", "Character", "Ball" })
                game.Save(kind + "Random", "True");
            game.Save("CharacterUnlocked4", "True");                                 // Astronaut, premium
            game.Save("BallUnlocked5", "True");                                      // Golden, premium
            for (int start = 0; start < 3; start++)
            {
                game.Save("BatID", 4);
                game.Save("CharacterID", 3);
                game.Save("BallID", 4);
                string output = game.Play("wait 3", "press CharactersButton", "wait 1", "screen");
                Assert.Equal("0", game.Saved("BatID"));
                Assert.Equal("0", game.Saved("CharacterID"));
                Assert.Equal("0", game.Saved("BallID"));
                Assert.Contains("Selected: selected", Panel(output, "BatRandom"));
            }
        }

        // Issues 4 and 5: claiming the completed Perfect Collector pays its ball reward (the first locked ball,
        // Beach, as Tennis is unlocked) and adds 3 to the main reward's 2, reaching its goal of 5: the main reward
        // (a ball) unlocks the next locked ball, Soccer, and the progress starts again. The claim button goes and
        // a second press pays nothing.
        [Fact]
        public void ClaimPaysOnceAndAMainRewardReachingItsGoalUnlocksTheFirstLockedBall()
        {
            using var game = new GameProcess();
            game.Save("BallUnlocked1", "True");
            game.SaveChallenges(2, 3, ("Perfect Collector", ChallengeSlot.Completed, DateTime.Now), ("Gem Collector", ChallengeSlot.Open, DateTime.Now),
                ("Long Haul", ChallengeSlot.Open, DateTime.Now));
            string output = game.Play("wait 3", "press Challenges", "wait 1", "press Claim1", "press Claim1", "wait 4", "screen");
            Assert.Equal("True", game.Saved("BallUnlocked2"));
            Assert.Equal("True", game.Saved("BallUnlocked3"));
            Assert.Null(game.Saved("BallUnlocked4"));
            Assert.Equal("0/5", GameProcess.Last(output, "MainRewardProgress"));
            Assert.Equal("New Ball", GameProcess.Last(output, "MainRewardTitle"));   // balls are left to win
            Assert.DoesNotContain("[Claim1]", output.Substring(output.LastIndexOf("---- screen", StringComparison.Ordinal)));
            Assert.StartsWith("00:59:", GameProcess.Last(output, "ChallengeNextIn1"));   // ChallengeResetTime 60
        }

        // A save written with two slots, while three are configured, gets a new third challenge on start,
        // different from the other two; its reroll changes that slot and no other.
        [Fact]
        public void SaveWithFewerSlotsThanConfiguredGetsTheMissingSlot()
        {
            using var game = new GameProcess();
            game.SaveChallenges(0, 3, ("Long Haul", ChallengeSlot.Open, DateTime.Now), ("Gem Collector", ChallengeSlot.Open, DateTime.Now));
            string[] s = GameProcess.Screens(game.Play("wait 3", "press Challenges", "wait 1", "screen", "press Reroll3", "wait 1", "screen"));
            string added = GameProcess.Last(s[0], "ChallengeName3");
            Assert.DoesNotContain(added, new[] { null, "Long Haul", "Gem Collector" });
            Assert.Equal("Long Haul", GameProcess.Last(s[1], "ChallengeName1"));
            Assert.DoesNotContain(GameProcess.Last(s[1], "ChallengeName3"), new[] { null, added, "Long Haul", "Gem Collector" });
        }

        // Issue 5: on start a collected challenge whose reset time has passed is replaced by a new, different
        // challenge that can be rerolled; one whose reset time is still ahead shows the time left.
        [Fact]
        public void CollectedChallengeIsReplacedOnlyAfterItsResetTime()
        {
            using var game = new GameProcess();
            game.SaveChallenges(0, 3, ("Long Haul", ChallengeSlot.Cooling, DateTime.Now.AddMinutes(-1)),
                ("Gem Collector", ChallengeSlot.Cooling, DateTime.Now.AddMinutes(30)), ("Perfect Batter", ChallengeSlot.Open, DateTime.Now));
            string output = game.Play("wait 3", "press Challenges", "wait 1", "screen");
            string name = GameProcess.Last(output, "ChallengeName1");
            Assert.DoesNotContain(name, new[] { null, "Long Haul", "Gem Collector", "Perfect Batter" });
            Assert.Contains("[Reroll1]", output);
            Assert.Null(GameProcess.Last(output, "ChallengeNextIn1"));
            Assert.StartsWith("00:29:", GameProcess.Last(output, "ChallengeNextIn2"));
        }
    }
}
