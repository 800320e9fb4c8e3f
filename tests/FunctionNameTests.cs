using Alravio;
using EvbeTra;
using TelvoVio;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// Names that reach the engine, and the error of the functions whose meaning the program does
    /// not record. Token and Number make WPF objects, so the function bodies are tried in the
    /// program instead.
    /// </summary>
    public class FunctionNameTests
    {
        [Fact]
        public void GreekNameStaysApartFromItsLatinLetter()
        {
            TChar[] alpha = { CX.UnicodeToSymbol('α'), new TChar() };
            TChar[] a = { new TChar { baseChar = 'a' }, new TChar() };

            Assert.Equal("\u001Ba", ListTools.XToStr(alpha));
            Assert.NotEqual(ListTools.XToStr(a), ListTools.XToStr(alpha));
        }

        [Fact]
        public void PiFromThePadIsTheCellTheParserReadsAsPi()
        {
            // Parser.ExecParser makes the one-cell name of code 368 the constant π; the symbols
            // pad and Ctrl+P write CX's π cell, and a Latin p stays a name.
            Assert.Equal(368, CX.UnicodeToSymbol('π').dblChar);
            Assert.NotEqual(368, new TChar { baseChar = 'p' }.dblChar);
        }

        [Fact]
        public void FunctionWithoutMeaningReportsMissingImplementation()
        {
            Assert.Equal("Missing implementation", Error.t[(int)EN.e428]);
        }
    }
}
