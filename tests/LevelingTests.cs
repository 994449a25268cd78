/*
 * Checks the BalanceSettings leveling math on a hand-built table, then the first-start move to the
 * new curve. The pure tests build a fresh table each time, set NewLevelSystem where needed and
 * check exact thresholds. The last test goes through the save folder instead: it writes a distance
 * record before creating a BalanceSettings, so that the new settings see it on start, and reads
 * the result from ActiveSettings.
 */
using Alrenix.Baseball;
using UnityEngine;
using Xunit;
using Leveling = Alrenix.Baseball.BalanceSettings.BalanceVersion._Leveling;

namespace Alrenix.Tests
{
    /// The level curve, bat strength and currency bonus of BalanceSettings, and the one-time move from the
    /// old level curve to the new one.
    public class LevelingTests : SaveFolderTest
    {
        /// <summary>
        /// Five entries make level 4 the last listed level, at 1000. Every level above it is
        /// computed, from the increments or from the old multiplier.
        /// </summary>
        static Leveling Table()
        {
            return new Leveling
            {
                DistanceForLevel = new[] { 0, 0, 250, 500, 1000 },
                DefaultIncrement = 500, AdditionalIncrement = 100, PerAmountLevels = 5,
                StartCurrencyBonus = 1, CurrencyIncrementPerLevel = 0.1f,
                StartBatStrength = 10, BatStrengthIncrementPerLevel = 1, BatStrengthIncrementDecrease = 0.2f,
                BatStrengthPerAmountLevels = 5, BatStrengthMinimumIncrement = 0.5f
            };
        }

        /// <summary>
        /// Each level's distance must be its exact threshold: reaching that distance gives the
        /// level, and one meter less gives the level below. Going up to 60 covers the listed levels
        /// and many computed blocks.
        /// </summary>
        static void AssertInverse(Leveling leveling)
        {
            for (int level = 2; level <= 60; level++)
            {
                int distance = leveling.GetDistanceForLevel(level);
                Assert.Equal(level, leveling.GetLevelForDistance(distance));
                Assert.Equal(level - 1, leveling.GetLevelForDistance(distance - 1));
            }
        }

        [Fact]
        public void OldCurveMultipliesTheLastEntry()
        {
            Leveling leveling = Table();
            Assert.False(leveling.NewLevelSystem);
            Assert.Equal(250, leveling.GetDistanceForLevel(2));
            // Past the table, the old curve multiplies the last entry: 1000 x 2 at level 5 and
            // 1000 x 3 at level 6.
            Assert.Equal(2000, leveling.GetDistanceForLevel(5));
            Assert.Equal(3000, leveling.GetDistanceForLevel(6));
            Assert.Equal(1, leveling.GetLevelForDistance(249));
            Assert.Equal(5, leveling.GetLevelForDistance(2500));
            AssertInverse(leveling);
        }

        [Fact]
        public void NewCurveGrowsItsIncrementEveryFewLevels()
        {
            Leveling leveling = Table();
            leveling.NewLevelSystem = true;
            // The first level past the table adds DefaultIncrement 500, so level 5 is at 1500.
            // From level 6 on, each step is 600.
            Assert.Equal(500, leveling.GetDistanceForLevel(3));
            Assert.Equal(1500, leveling.GetDistanceForLevel(5));
            Assert.Equal(2100, leveling.GetDistanceForLevel(6));
            Assert.Equal(4500, leveling.GetDistanceForLevel(10));   // 2100 + 4 x 600
            Assert.Equal(5200, leveling.GetDistanceForLevel(11));   // then 700 a level
            Assert.Equal(4, leveling.GetLevelForDistance(1499));
            Assert.Equal(5, leveling.GetLevelForDistance(1500));
            AssertInverse(leveling);
        }

        [Fact]
        public void BatStrengthGrowsByShrinkingStepsAndCurrencyBonusLinearly()
        {
            Leveling leveling = Table();
            Assert.Equal(10f, leveling.GetBatStrength(1), 4);
            Assert.Equal(14f, leveling.GetBatStrength(5), 4);      // first block: levels 2-5 at +1
            Assert.Equal(19.2f, leveling.GetBatStrength(12), 4);   // then 6-10 at +0.8, 11-12 at +0.6
            // Levels 11-15 at +0.6 reach 21. Levels 16-20 would add 0.4 each but are held at 0.5,
            // reaching 23.5. Levels 21-40 then add 20 x 0.5.
            Assert.Equal(33.5f, leveling.GetBatStrength(40), 4);   // the step never falls below 0.5

            // The bonus is 1 plus 0.1 for each level above 1, so level 11 gives 1 + 10 x 0.1.
            Assert.Equal(1f, leveling.GetCurrencyBonus(1), 4);
            Assert.Equal(2f, leveling.GetCurrencyBonus(11), 4);
        }

        [Fact]
        public void FirstStartMovesTheOldRecordLevelToAFloor()
        {
            // The record is written before the settings start, because the move reads it at that
            // point.
            ES2.Save(2500f, "DistanceRecord");
            Make<BalanceSettings>("BalanceSettings");
            Leveling leveling = BalanceSettings.ActiveSettings.levelingProperties;

            Assert.True(leveling.NewLevelSystem);
            Assert.Equal(7, leveling.MinLevel);                     // 2500 on the old curve (last entry 1000)
            Assert.Equal(9, leveling.GetLevelForDistance(2500));     // the new curve from now on
            // The floor lifts low distances to level 7, and above it the new curve rules. On the
            // loaded table the steps are 1000, 1400, 1900, 2400 and 2900, so 2900 is level 10.
            Assert.Equal(7, leveling.GetLevelForDistanceWithMin(0));
            Assert.Equal(10, leveling.GetLevelForDistanceWithMin(2900));

            ES2.Save(10000f, "DistanceRecord");                     // the next start does not move it again
            Make<BalanceSettings>("BalanceSettings");
            Assert.Equal(7, BalanceSettings.ActiveSettings.levelingProperties.MinLevel);
        }
    }
}
