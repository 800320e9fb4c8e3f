using Alravio;
using TelvoVio;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// Names that reach the engine.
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
    }
}
