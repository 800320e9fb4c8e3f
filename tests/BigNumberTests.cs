/*
 * Checks BigNumber.BigRound, which shortens a digit string to a digit limit, rounding half up, and
 * sets its out flag when the carry makes the result one digit longer.
 */
using AlraVio;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// The rounding that keeps BigNum results within their digit limit.
    /// </summary>
    public class BigNumberTests
    {
        [Fact]
        public void BigRoundRoundsHalfUpAndCarriesIntoANewDigit()
        {
            bool overflow;
            Assert.Equal("123", BigNumber.BigRound("12345", 3, out overflow));
            Assert.False(overflow);
            Assert.Equal("124", BigNumber.BigRound("12355", 3, out overflow));
            // 9996 keeps 999, the dropped 6 rounds up, and the carry yields 1000.
            Assert.Equal("1000", BigNumber.BigRound("9996", 3, out overflow));
            Assert.True(overflow);
            Assert.Equal("12", BigNumber.BigRound("12", 3, out overflow));
        }

        [Fact]
        public void BigRoundCarriesPastTheMinusSign()
        {
            bool overflow;
            Assert.Equal("-10", BigNumber.BigRound("-96", 2, out overflow));
            Assert.True(overflow);
        }
    }
}
