using Alravio;
using TelvoVio;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// How the grid stores Greek letters and superscripts and turns them back into characters.
    /// </summary>
    public class SymbolCharacterTests
    {
        [Fact]
        public void GreekLettersAndSuperscriptsRoundTrip()
        {
            TChar alpha = CX.UnicodeToSymbol('α');
            Assert.Equal('a', alpha.baseChar);
            Assert.Equal('α', CX.TCharToUniChar(alpha));
            Assert.Equal('√', CX.SymbolToUnicode('Ö'));
            Assert.Equal('7', CX.SymbolToUnicode('7'));

            TChar square = CX.UnicodeToSymbol('²');
            Assert.Equal('2', square.baseChar);
            Assert.Equal('²', CX.SuperScriptToUnicode(square.baseChar));
        }
    }
}
