/*
 * Checks how MathKeyboard turns a virtual key code plus the Shift, Ctrl and Caps Lock states,
 * passed in that order, into a character for the layout chosen by InitKeyboard. Every call depends
 * on the layout set just before it, since the layout is shared static state. Key codes that type
 * nothing give the NUL character.
 */
using Alravio;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// The layout mapping behind MathKeyboard.GetCharFromKey, through GetCharFromKeyCode, which
    /// takes Windows virtual key codes and names no WPF type. The layout is global state, so each
    /// test selects the one it needs.
    /// </summary>
    public class MathKeyboardTests
    {
        /// <summary>
        /// 0x36, 0x37 and 0x41 are the standard codes of the 6, 7 and A keys; the two OEM codes are
        /// named after the German keys at those positions.
        /// </summary>
        const int Key6 = 0x36, Key7 = 0x37, KeyA = 0x41, OemSharpS = 0xdb, OemCaret = 0xdc;

        [Fact]
        public void ShiftedDigitDependsOnTheLayout()
        {
            MathKeyboard.InitKeyboard(KeyboardMode.kmUS);
            Assert.Equal('&', MathKeyboard.GetCharFromKeyCode(Key7, true, false, false));
            Assert.Equal('7', MathKeyboard.GetCharFromKeyCode(Key7, false, false, false));

            MathKeyboard.InitKeyboard(KeyboardMode.kmDE);
            // German Shift+7 gives '/', and '&' moves to Shift+6, matching that layout's printed
            // keys.
            Assert.Equal('/', MathKeyboard.GetCharFromKeyCode(Key7, true, false, false));
            Assert.Equal('&', MathKeyboard.GetCharFromKeyCode(Key6, true, false, false));
        }

        [Fact]
        public void SlashShortcutIsCtrl7InGermanButNotInUs()
        {
            MathKeyboard.InitKeyboard(KeyboardMode.kmDE);
            // With Ctrl held, the German 7 key yields '/', while in US Ctrl changes nothing and
            // the plain digit comes back.
            Assert.Equal('/', MathKeyboard.GetCharFromKeyCode(Key7, false, true, false));

            MathKeyboard.InitKeyboard(KeyboardMode.kmUS);
            Assert.Equal('7', MathKeyboard.GetCharFromKeyCode(Key7, false, true, false));
        }

        [Fact]
        public void PowerShortcutGivesTheLayoutsPowerCharacter()
        {
            MathKeyboard.InitKeyboard(KeyboardMode.kmUS);
            // US Ctrl+6 returns the digit itself, while German Ctrl on the caret key returns '^'.
            Assert.Equal('6', MathKeyboard.GetCharFromKeyCode(Key6, false, true, false));

            MathKeyboard.InitKeyboard(KeyboardMode.kmDE);
            Assert.Equal('^', MathKeyboard.GetCharFromKeyCode(OemCaret, false, true, false));
        }

        [Fact]
        public void GermanKeepsTheUsSquareAndCurlyBracketKeys()
        {
            MathKeyboard.InitKeyboard(KeyboardMode.kmDE);
            // In German the ß key gives '[' and, with Shift, '{', the characters of the US key at
            // that position.
            Assert.Equal('[', MathKeyboard.GetCharFromKeyCode(OemSharpS, false, false, false));
            Assert.Equal('{', MathKeyboard.GetCharFromKeyCode(OemSharpS, true, false, false));
        }

        [Fact]
        public void ItalianLargeBracketsUseTheirOwnKeys()
        {
            MathKeyboard.InitKeyboard(KeyboardMode.kmIT);
            // The Italian key 0xba gives '[' with Ctrl and 'è' alone, so the bracket does not
            // replace the letter.
            Assert.Equal('[', MathKeyboard.GetCharFromKeyCode(0xba, false, true, false));
            Assert.Equal('è', MathKeyboard.GetCharFromKeyCode(0xba, false, false, false));
        }

        [Fact]
        public void LetterCaseFollowsShiftAndCapsLock()
        {
            MathKeyboard.InitKeyboard(KeyboardMode.kmUS);
            Assert.Equal('a', MathKeyboard.GetCharFromKeyCode(KeyA, false, false, false));
            Assert.Equal('A', MathKeyboard.GetCharFromKeyCode(KeyA, true, false, false));
            Assert.Equal('A', MathKeyboard.GetCharFromKeyCode(KeyA, false, false, true));
            // Shift and Caps Lock cancel each other out for letters, giving the lower case again.
            Assert.Equal('a', MathKeyboard.GetCharFromKeyCode(KeyA, true, false, true));
        }

        [Fact]
        public void KeysThatTypeNothingGiveNul()
        {
            MathKeyboard.InitKeyboard(KeyboardMode.kmUS);
            // 0x70 is F1.
            Assert.Equal('\0', MathKeyboard.GetCharFromKeyCode(0x70, false, false, false));
        }
    }
}
