using System.Globalization;
using NinjaTrader.NinjaScript.Indicators;
using Xunit;

namespace SelmeRen.Tests
{
    public class IMToolsTests
    {
        public IMToolsTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Theory]
        [InlineData(9999L, "9999")]
        [InlineData(12345L, "12.35k")]
        [InlineData(250000L, "250k")]
        [InlineData(1500000L, "1.5M")]
        [InlineData(123456789L, "123.5M")]
        [InlineData(1234567890L, "1.23B")]
        [InlineData(123456789012L, "123.5B")]
        [InlineData(-12345L, "-12.35k")]
        public void FormatNumberShortensBigNumbersWithKiloFormat(long volume, string expected)
        {
            Assert.Equal(expected, volume.FormatNumber(true, false));
        }

        [Fact]
        public void FormatNumberKeepsAllDigitsWithoutKiloFormatAndNeverSuffixesCrypto()
        {
            Assert.Equal("12345", 12345L.FormatNumber(false, false));
            // 250000000000 units of 10^-8 are 2500 coins: no "k", although 2500 is above 1000.
            Assert.Equal("2500", 250000000000L.FormatNumber(true, true));
            Assert.Equal("0.0001", 12345L.FormatNumber(true, true));
            Assert.Equal("0.00012345", 12345L.FormatNumber(false, true));
        }

        [Fact]
        public void TicksIsTheRoundedDistanceInTicksEitherWay()
        {
            Assert.Equal(2, IMTools.Ticks(100.00, 100.50, 0.25));
            Assert.Equal(2, IMTools.Ticks(100.50m, 100.00, 0.25));
            Assert.Equal(0, IMTools.Ticks(100.10m, 100.00m, 0.25));
            Assert.Equal(1, IMTools.Ticks(100.20m, 100.00m, 0.25));
        }
    }
}
