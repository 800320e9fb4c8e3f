using Alravio;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// The radix text of the octal display mode.
    /// </summary>
    public class DisplayTests
    {
        [Fact]
        public void HexToOctWritesTheWholeNumberInBaseEight()
        {
            Assert.Equal("37", Display.HexToOct("1F"));
        }
    }
}
