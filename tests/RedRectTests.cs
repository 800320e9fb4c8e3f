using Alravio;
using Xunit;

namespace AlraVio.Tests
{
    public class RedRectTests
    {
        [Fact]
        public void SizeCountsCellsWithBothBoundsInclusive()
        {
            // Columns 2 to 4 of one row, as a one-row selection in the grid.
            RedRect row = new RedRect { left = 2, right = 4, top = 1, bottom = 1 };
            Assert.Equal(3, row.Width);
            Assert.Equal(1, row.Height);

            // A fraction selection spans rows 0 to 2, which CrabClipboard tests as Height 3.
            RedRect fraction = new RedRect { left = 5, right = 5, top = 0, bottom = 2 };
            Assert.Equal(1, fraction.Width);
            Assert.Equal(3, fraction.Height);
        }
    }
}
