/*
 * Checks that the daily challenges' save goes through DataController. With no save, Load gives an
 * empty string. A saved ChallengeSaveData goes to data.txt in the test's folder with no field or
 * challenge names in plain text. Loading it back through JsonUtility keeps every checked field,
 * including the reset and reroll times.
 */
using System;
using System.IO;
using DailyChallenges;
using UnityEngine;
using Xunit;

namespace Alrenix.Tests
{
    /// The daily challenges' save file: encrypted JSON through DataController.
    public class ChallengeSaveTests : SaveFolderTest
    {
        [Fact]
        public void NoSaveLoadsEmpty()
        {
            Assert.Equal(string.Empty, DataController.Load());
        }

        [Fact]
        public void SaveFileIsEncryptedAndRoundTrips()
        {
            Challenge definition = ChallengeData.Instance.GetAllChallenges()[0];
            // Assert.Equal on a DateTime compares ticks, so the reset time must survive the round
            // trip down to the second.
            DateTime resetTime = new DateTime(2030, 5, 6, 7, 8, 9, DateTimeKind.Local);
            ChallengeSaveData data = new ChallengeSaveData
            {
                activeChallenges = new[] { new ActiveChallenge(definition, true, resetTime, 4, true, false) { challengeProgress = 12.5 } },
                mainRewardActive = true, mainRewardProgress = 3, reRollsActive = true, reRollsRemaining = 2
            };
            data.SetLastRerollTime(resetTime.Date);

            // A first save with 9 rerolls left lets the later check for 2 prove the second save
            // replaced it.
            DataController.Save(new ChallengeSaveData { reRollsRemaining = 9 });
            DataController.Save(data);                                   // replaces the earlier save

            string file = File.ReadAllText(Path.Combine(folder, "data.txt"));
            // In plain JSON this field name and the challenge name would appear as text, so their
            // absence shows the file is encoded.
            Assert.DoesNotContain("reRollsRemaining", file);
            Assert.DoesNotContain(definition.challengeName, file);

            ChallengeSaveData loaded = JsonUtility.FromJson<ChallengeSaveData>(DataController.Load());
            Assert.Equal(2, loaded.reRollsRemaining);
            Assert.True(loaded.mainRewardActive);
            Assert.Equal(3, loaded.mainRewardProgress);
            Assert.Equal(resetTime.Date, loaded.GetPreviousRerollTime());
            ActiveChallenge slot = Assert.Single(loaded.activeChallenges);
            Assert.Equal(resetTime, slot.GetResetTime());
            Assert.Equal(4, slot.challengeID);
            // The constructor's true, 4, true, false come back as coolDownActive, challengeID,
            // completed and not collected.
            Assert.True(slot.coolDownActive && slot.completed && !slot.collected);
            Assert.Equal(12.5, slot.challengeProgress);
            Assert.Equal(definition.challengeName, slot.challenge.challengeName);
            Assert.Equal(definition.statType, slot.challenge.statType);
            Assert.Equal(definition.goalData.statValue, slot.challenge.goalData.statValue);
            Assert.Equal(definition.dailyReward.generalRewardData.rewardType, slot.challenge.dailyReward.generalRewardData.rewardType);
        }
    }
}
