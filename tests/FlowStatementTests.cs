using Alravio;
using AlraVio;
using CalbeLia;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// FlowInterpreter writes a flow box's statements as cells marked cfModul: each word is the
    /// cell 'ÿ' with its SymbolIdent, and ';' ends a token. The Parser reads the words by code 255
    /// and cuts at ';', so the mark must stay out of the code. Token and Number make WPF objects,
    /// so the statements themselves are tried in the program.
    /// </summary>
    public class FlowStatementTests
    {
        [Fact]
        public void StatementWordsAndCutsKeepTheirCodes()
        {
            TChar word = new TChar { baseChar = 'ÿ', flags = CharFlagSet.cfModul, symbol = SymbolIdent.While };
            TChar cut = new TChar { baseChar = ';', flags = CharFlagSet.cfModul };

            Assert.Equal(255, word.dblChar);
            Assert.Equal(Scanner.cut, cut.dblChar);
        }
    }
}
