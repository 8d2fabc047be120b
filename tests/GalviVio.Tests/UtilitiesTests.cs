/*
 * Checks the station, offset and pay item id helpers in Utilities against fixed inputs.
 */
using System;
using Xunit;

namespace GalviVio.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void StationsConvertBetweenTextAndFeet()
        {
            Assert.Equal(1234.56, Utilities.ConvertStationToDouble("12+34.56"), 6);
            // The palettes fill station boxes with the foot mark; only five characters follow "+".
            Assert.Equal(1234.57, Utilities.ConvertStationToDouble("12+34.57'"), 6);
            // 1234.567 rounds to 34.57 in both formats, and only the palette format adds the foot
            // mark. Text without a plus sign throws.
            Assert.Equal("12+34.57'", Utilities.ConvertDoubleToStationFormat(1234.567));
            Assert.Equal("12+34.57", Utilities.ConvertStationToReportFormat(1234.567));
            Assert.ThrowsAny<Exception>(() => Utilities.ConvertStationToDouble("1234.56"));
        }

        [Theory]
        [InlineData(5.5, "5.50 RT")]
        [InlineData(-5.5, "5.50 LT")]
        [InlineData(0, ".00 LT/RT")]
        public void OffsetsShowTheirSide(double offset, string expected)
        {
            // Negative offsets are on the left. Zero has no side and is written without a leading
            // zero.
            Assert.Equal(expected, Utilities.ConvertDoubleToOffsetFormat(offset));
        }

        [Theory]
        [InlineData("0570 1 2", true)]
        [InlineData("SOD", false)]
        [InlineData("", true)]
        public void PayItemIdsOfDigitsAndSpacesAreNumeric(string payItemId, bool expected)
        {
            // An empty id counts as numeric, as does any mix of digits and spaces.
            Assert.Equal(expected, Utilities.IsNumericPayItemId(payItemId));
        }
    }
}
