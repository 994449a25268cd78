using Alrenix.Baseball;
using Xunit;

namespace Alrenix.Tests
{
    /// Buying a stat upgrade with soft currency.
    public class UpgradeTests : SaveFolderTest
    {
        [Fact]
        public void UpgradeIsBoughtOnlyWithEnoughCurrencyAndKeepsItsLevel()
        {
            Make<BalanceSettings>("BalanceSettings");
            Currency currency = Make<Currency>();
            Upgrade strength = BalanceSettings.ActiveSettings.upgradeData.GetUpgrade("strength");
            Assert.Equal(1, strength.level);
            Assert.Equal(30f, strength.CurrentPrice.ToFloat(), 3);

            currency.CurrencyValue = 29;
            strength.DoUpgrade();
            Assert.Equal(1, strength.level);
            Assert.Equal(29f, currency.CurrencyValue.ToFloat(), 3);

            currency.CurrencyValue = 50;
            strength.DoUpgrade();
            Assert.Equal(2, strength.level);
            Assert.Equal(20f, currency.CurrencyValue.ToFloat(), 3);
            Assert.Equal(40.5f, strength.CurrentPrice.ToFloat(), 3);   // 30 x 1.35
            Assert.Equal(1.1f, strength.CurrentValue.ToFloat(), 3);

            Make<BalanceSettings>("BalanceSettings");                   // a later start reads the saved level
            Assert.Equal(2, BalanceSettings.ActiveSettings.upgradeData.GetUpgrade("strength").level);
        }

        [Fact]
        public void IncreasePercentageIsTheNextLevelsChangeWithItsSign()
        {
            Upgrade rising = new Upgrade { startValue = 1, valueIncrement = 0.1f, level = 3 };
            Upgrade falling = new Upgrade { startValue = 1, valueIncrement = -0.05f, level = 3 };
            Assert.Equal(10, rising.GetIncreasePercentage());
            Assert.Equal(-5, falling.GetIncreasePercentage());
        }
    }
}
