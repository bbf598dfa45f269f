/*
 * Checks both directions of the number/code conversion on fixed pairs, and that an out-of-range or
 * non-digit number or a malformed code gives "-1" instead of an error.
 */
using Xunit;

namespace Prinonia.Tests
{
    public class NumberConversionTests
    {
        private readonly SA_NummerKonvertering conversion = new SA_NummerKonvertering();

        [Theory]
        [InlineData("005", "005")]
        [InlineData("31527", "XI7")]
        [InlineData("1000", "9Y8")]
        [InlineData("1064", "A00")]
        public void NumberAndCodeConvertBothWays(string number, string code)
        {
            // Leading zeros are kept, as 005 shows.
            Assert.Equal(code, conversion.NR_til_SANR(number));
            Assert.Equal(number, conversion.SANR_til_NR(code));
        }

        [Theory]
        [InlineData("31528")]
        [InlineData("12a")]
        public void IllegalNumberGivesMinusOne(string number)
        {
            // 31528 is refused although 31527 converts.
            Assert.Equal("-1", conversion.NR_til_SANR(number));
        }

        [Theory]
        [InlineData("1X7")]
        [InlineData("xi7")]
        [InlineData("XI")]
        public void IllegalCodeGivesMinusOne(string code)
        {
            // Codes are checked case by case: "xi7" fails where "XI7" converts, and a code of two
            // characters fails.
            Assert.Equal("-1", conversion.SANR_til_NR(code));
        }
    }
}
