using Alravio;
using CalbeLia;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// The grid marks cells under one name and the router, scanner and calculator read them under
    /// another: each pair must be one flag, or tall brackets, drawn fractions and circular
    /// definitions are missed.
    /// </summary>
    public class FlagJoinTests
    {
        [Fact]
        public void RouterAndScannerReadTheFlagsTheGridSets()
        {
            Assert.Equal(CharFlagSet.Star, CharFlagSet.cfMatrixDem);
            Assert.Equal(CharFlagSet.Rism, CharFlagSet.cfMatrixWithBracket);
            Assert.Equal(CharFlagSet.Numerator, CharFlagSet.cfUpper);
            Assert.Equal(CharFlagSet.Denominator, CharFlagSet.cfBottom);
            Assert.Equal(CharFlagSet.cfSlashEnd, CharFlagSet.cfFractionBar);
        }

        [Fact]
        public void RemarkAndEscCellsStayOutOfTheRoute()
        {
            // TextGrid.Cell reads Esc and Rem cells as empty; the router leaves out cfMacroChar
            // and cfFunctionalChar cells, so a remark next to a formula is not calculated.
            Assert.Equal(CharFlagSet.Esc, CharFlagSet.cfMacroChar);
            Assert.Equal(CharFlagSet.Rem, CharFlagSet.cfFunctionalChar);
        }

        [Fact]
        public void AVariableBeingCalculatedIsRefused()
        {
            Assert.Equal(TokenFlagSet.Bussy, TokenFlagSet.Removed);
        }
    }
}
