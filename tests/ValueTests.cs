/*
 * Checks Value, which stores a number as a mantissa (coreValue) and a power of ten (coreExponent)
 * kept at a multiple of three. It covers implicit conversion from plain numbers, arithmetic,
 * comparison and text, plus the Exponent table whose rows give the suffixes.
 */
using System;
using System.Globalization;
using Alrenix.Baseball;
using Xunit;

namespace Alrenix.Tests
{
    /// The game's big-number type (currency, prices, rewards) and its suffix table.
    public class ValueTests
    {
        /// <summary>
        /// The exponent must match exactly, but the double mantissa is compared to 9 decimals to
        /// allow rounding.
        /// </summary>
        static void AssertValue(double mantissa, long exponent, Value v)
        {
            Assert.Equal(exponent, v.coreExponent);
            Assert.Equal(mantissa, v.coreValue, 9);
        }

        [Fact]
        public void ArithmeticKeepsTheExponentAMultipleOfThree()
        {
            AssertValue(2.5, 6, 2500000);
            AssertValue(2.5, 3, (Value)2000 + 500);              // exponents aligned before adding
            // The smaller exponent 9 is aligned to 12, so 1 + 0.001 gives 1.001 at exponent 12.
            AssertValue(1.001, 12, (Value)1e12 + 1e9);
            AssertValue(500, 0, (Value)2e6 - 1999500);          // falls back below a thousand
            AssertValue(1.5, 6, (Value)2e6 - 5e5);
            AssertValue(15, 0, (Value)60 / 6 * 1.5);            // a coin pickup: cheapest price / divider * factor
            // Mantissas multiply and exponents add: 3 * 2 = 6, 6 + 3 = 9.
            AssertValue(6, 9, (Value)3e6 * 2e3);
        }

        [Fact]
        public void ComparisonAcrossExponents()
        {
            Assert.True((Value)999 < 1500);
            Assert.False((Value)999 > 1500);
            Assert.True((Value)2e6 > 999999);
            Assert.True((Value)1e6 >= 1e6);
            Assert.False((Value)29.9 >= 30);
            Assert.True((Value)40.5 > 30);
        }

        [Fact]
        public void FormatsWithThousandsSeparatorOrSuffix()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("999", ((Value)999).ValueString);
            // A thousands value is written in full with a separator; from millions on, three
            // decimals and a suffix are used.
            Assert.Equal("1,234", ((Value)1234).ValueString);
            Assert.Equal("2.500M", ((Value)2500000).ValueString);
            Assert.Equal("3.000Qt", ((Value)3e15).ValueString);
            Assert.Equal("12.50", ((Value)12.5).ValueStringDecimal);
            Assert.Equal("2.500M", ((Value)2500000).ValueStringDecimal);
        }

        [Fact]
        public void ExponentTableHasOneRowPerThreeDigits()
        {
            Assert.Equal(Exponent.ExponentMax / 3, Exponent.Exponents.Length - 1);
            for (int n = 0; n < Exponent.Exponents.Length; n++)
                Assert.Equal(3 * n, Exponent.Exponents[n].digits);

            // Exponents 7 and 8 fall in the millions row, and 2 gets an empty suffix, as numbers
            // below a thousand carry none.
            Assert.Equal("M", Exponent.GetExponent(7).abbr);
            Assert.Equal("Million", Exponent.GetExponent(8).name);
            Assert.Equal(string.Empty, Exponent.GetExponent(2).abbr);
            // ExponentMax itself is accepted, matching row 103; one past it or a negative value
            // throws a plain Exception.
            Assert.Equal(Exponent.Exponents[103].abbr, Exponent.GetExponent(Exponent.ExponentMax).abbr);
            Assert.Throws<Exception>(() => Exponent.GetExponent(Exponent.ExponentMax + 1));
            Assert.Throws<Exception>(() => Exponent.GetExponent(-1));
        }
    }
}
