/*
 * Checks GetIncreasePercentage with start value 1 at level 3.
 */
using Alrenix.Baseball;
using Xunit;

namespace Alrenix.Tests
{
    /// A stat upgrade's shown change per level.
    public class UpgradeTests : SaveFolderTest
    {
        [Fact]
        public void IncreasePercentageIsTheNextLevelsChangeWithItsSign()
        {
            Upgrade rising = new Upgrade { startValue = 1, valueIncrement = 0.1f, level = 3 };
            Upgrade falling = new Upgrade { startValue = 1, valueIncrement = -0.05f, level = 3 };
            // An increment of 0.1 on a value of 1 reads as 10 percent; a negative increment of
            // -0.05 keeps its sign, giving -5.
            Assert.Equal(10, rising.GetIncreasePercentage());
            Assert.Equal(-5, falling.GetIncreasePercentage());
        }
    }
}
