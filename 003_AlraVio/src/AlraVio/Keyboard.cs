/*
 * Maps key presses to the characters they type, for a US, German, Italian or Brazilian layout. An
 * InitKeyboard method fills the shared static chord set (bracket, power and slash chords) and
 * picks a character table. GetCharFromKey then reads the live Shift, Ctrl and Caps Lock state and
 * passes the virtual key code to GetCharFromKeyCode. That method tries the chords first, then
 * letters, keypad and space, then the chosen table. All state is static and shared by every
 * caller, so a later InitKeyboard call changes the result for everyone. The class also holds
 * modifier and subscript/superscript flags that other code sets.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Xps.Serialization;

namespace Alravio
{
    public static class MathKeyboard
    {
	    /// <summary>
	    /// US bracket keys. Br1 uses 0x39 and 0x30, which the US table maps to "9(" and "0)". Br2
	    /// and Br3 use 0xdb and 0xdd, mapped to "[{" and "]}". The S and L variants share a key;
	    /// InitKeyboardUS tells them apart by the Shift and Ctrl state it assigns.
	    /// </summary>
	    const byte usBr1SOpen = 0x39;
        const byte usBr1SClose = 0x30;
	    const byte usBr1LOpen = 0x39;
        const byte usBr1LClose = 0x30;

        const byte usBr2SOpen = 0xdb;
        const byte usBr2SClose = 0xdd;
        const byte usBr2LOpen = 0xdb;
        const byte usBr2LClose = 0xdd;

        const byte usBr3SOpen = 0xdb;
        const byte usBr3SClose = 0xdd;
        const byte usBr3LOpen = 0xdb;
        const byte usBr3LClose = 0xdd;

        /// <summary>
        /// 54 is 0x36, the key usLayout maps to "6^". usSlash 0xbf is the key usLayout maps to
        /// "/?".
        /// </summary>
        const byte usPower = 54;
        const byte usSlash = 0xbf;
        public const string kbNameUS = "US default";

        /// <summary>
        /// German round brackets move to 0x38 and 0x39, where deLayout has "8(" and "9)". dePower
        /// 220 is 0xdc, mapped to "^°", and deSlash 0x37 is mapped to "7/".
        /// </summary>
        const byte deBr1SOpen = 0x38;
        const byte deBr1SClose = 0x39;
        const byte deBr1LOpen = 0x38;
        const byte deBr1LClose = 0x39;
        const byte dePower = 220;
        const byte deSlash = 0x37;
        public const string kbNameDE = "German";

        /// <summary>
        /// Italian Br1 matches the German keys. The large Br2 and Br3 chords use 0xba ("èé") and
        /// 0xbb ("+*"). itPower 221 is 0xdd, whose shifted character in itLayout is '^'; itSlash
        /// 0x37 is "7/".
        /// </summary>
        const byte itBr1SOpen = 0x38;
        const byte itBr1SClose = 0x39;
        const byte itBr1LOpen = 0x38;
        const byte itBr1LClose = 0x39;
        const byte itBr2LOpen = 0xba;
        const byte itBr2LClose = 0xbb;
        const byte itBr3LOpen = 0xba;
        const byte itBr3LClose = 0xbb;
        const byte itPower = 221;
        const byte itSlash = 0x37;
        public const string kbNameIT = "Italian";

        /// <summary>
        /// Brazilian round brackets keep the US codes. Br2 and Br3 sit on 0xdd, which pobLayout
        /// maps to "[{", and on 0xdc, mapped to "]}". pobPower 0xde is "~^" and pobSlash 0xbb is
        /// "=+".
        /// </summary>
        const byte pobusBr1SOpen = 0x39;
        const byte pobBr1SClose = 0x30;
        const byte pobBr1LOpen = 0x39;
        const byte pobBr1LClose = 0x30;
        const byte pobBr2SOpen = 0xdd;
        const byte pobBr2SClose = 0xdc;
        const byte pobBr2LOpen = 0xdd;
        const byte pobBr2LClose = 0xdc;
        const byte pobBr3SOpen = 0xdd;
        const byte pobBr3SClose = 0xdc;
        const byte pobBr3LOpen = 0xdd;
        const byte pobBr3LClose = 0xdc;
        const byte pobPower = 0xde;
        const byte pobSlash = 0xbb;
        public const string kbNamePTB = "BRAZIL";
        public const string kbNameFR = "FRENCH";

        /// <summary>
        /// The active chord set, rewritten in place by the InitKeyboard methods and read by
        /// GetCharFromKeyCode. Each entry holds a key code, the exact Shift and Ctrl state it
        /// needs, and a character. The small and large variants of a bracket give the same
        /// character, so either chord types it.
        /// </summary>
        public static KeyCode br1SmallOpen;
        public static KeyCode br1LargeOpen;
        public static KeyCode br1SmallClose;
        public static KeyCode br1LargeClose;
        public static KeyCode br2SmallOpen;
        public static KeyCode br2LargeOpen;
        public static KeyCode br2SmallClose;
        public static KeyCode br2LargeClose;
        public static KeyCode br3SmallOpen;
        public static KeyCode br3LargeOpen;
        public static KeyCode br3SmallClose;
        public static KeyCode br3LargeClose;
        /// <summary>
        /// GetCharFromKeyCode returns power.ch for the power chord. For the slash chord it returns
        /// a literal '/' rather than slash.ch.
        /// </summary>
        public static KeyCode power;
        public static KeyCode slash;

        /// <summary>
        /// A pending subscript or superscript: set when the toggle finds no character to change,
        /// so the characters typed next get the flag, and cleared by the next toggle.
        /// </summary>
        public static bool SubMode = false;
        public static bool SuperMode = false;

        /// <summary>
        /// True while the key being handled is the keypad's decimal key, which types '.' whatever
        /// the layout says.
        /// </summary>
        public static bool IsNumberDot = false;

        /// <summary>
        /// The Ctrl state a virtual keyboard click sends along; it counts as a held Ctrl key.
        /// </summary>
        public static bool IsVirtualControlKey = false;

        /// <summary>
        /// The Shift state a virtual keyboard click sends along; it counts as a held Shift key.
        /// </summary>
        public static bool IsVirtualShiftKey = false;

        /// <summary>
        /// Virtual and physical state are ORed. While IsVirtualShiftKey is true, Shift counts as
        /// held whatever the real keys do, until other code resets it.
        /// </summary>
        public static bool IsShiftKey
        {
            get { return IsVirtualShiftKey || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift); }
        }

        /// <summary>
        /// Same rule as IsShiftKey: IsVirtualControlKey alone is enough for Ctrl to count as held.
        /// </summary>
        public static bool IsControlKey
        {
            get { return IsVirtualControlKey || Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl); }
        }

        /// <summary>
        /// Physical keys only, since no virtual Alt flag exists.
        /// </summary>
        public static bool IsAltKey
        {
            get { return Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt); }
        }

        /// <summary>
        /// The digit row and punctuation keys of each layout, by virtual key code: the first
        /// character without shift, the second with shift. Letters, the keypad and the space bar
        /// type the same in every layout. The tables follow the Windows layouts, so a key code
        /// already stands for the key labelled with that letter or digit.
        /// </summary>
        static readonly Dictionary<int, string> usLayout = new Dictionary<int, string>
        {
            { 0x30, "0)" }, { 0x31, "1!" }, { 0x32, "2@" }, { 0x33, "3#" }, { 0x34, "4$" },
            { 0x35, "5%" }, { 0x36, "6^" }, { 0x37, "7&" }, { 0x38, "8*" }, { 0x39, "9(" },
            { 0xba, ";:" }, { 0xbb, "=+" }, { 0xbc, ",<" }, { 0xbd, "-_" }, { 0xbe, ".>" },
            { 0xbf, "/?" }, { 0xc0, "`~" }, { 0xdb, "[{" }, { 0xdc, "\\|" }, { 0xdd, "]}" },
            { 0xde, "'\"" }, { 0xe2, "\\|" }
        };

        /// <summary>
        /// Same key codes as usLayout with German characters. For example, 0xe2 gives "&lt;&gt;"
        /// here but "\\|" in US.
        /// </summary>
        static readonly Dictionary<int, string> deLayout = new Dictionary<int, string>
        {
            { 0x30, "0=" }, { 0x31, "1!" }, { 0x32, "2\"" }, { 0x33, "3§" }, { 0x34, "4$" },
            { 0x35, "5%" }, { 0x36, "6&" }, { 0x37, "7/" }, { 0x38, "8(" }, { 0x39, "9)" },
            { 0xba, "üÜ" }, { 0xbb, "+*" }, { 0xbc, ",;" }, { 0xbd, "-_" }, { 0xbe, ".:" },
            { 0xbf, "#'" }, { 0xc0, "öÖ" }, { 0xdb, "ß?" }, { 0xdc, "^°" }, { 0xdd, "´`" },
            { 0xde, "äÄ" }, { 0xe2, "<>" }
        };

        /// <summary>
        /// Italian characters on the same key codes. 0xbf gives "ù§" here where US has "/?".
        /// </summary>
        static readonly Dictionary<int, string> itLayout = new Dictionary<int, string>
        {
            { 0x30, "0=" }, { 0x31, "1!" }, { 0x32, "2\"" }, { 0x33, "3£" }, { 0x34, "4$" },
            { 0x35, "5%" }, { 0x36, "6&" }, { 0x37, "7/" }, { 0x38, "8(" }, { 0x39, "9)" },
            { 0xba, "èé" }, { 0xbb, "+*" }, { 0xbc, ",;" }, { 0xbd, "-_" }, { 0xbe, ".:" },
            { 0xbf, "ù§" }, { 0xc0, "òç" }, { 0xdb, "'?" }, { 0xdc, "\\|" }, { 0xdd, "ì^" },
            { 0xde, "à°" }, { 0xe2, "<>" }
        };

        /// <summary>
        /// Brazilian ABNT2; 0xc1 is its extra '/' key.
        /// </summary>
        static readonly Dictionary<int, string> pobLayout = new Dictionary<int, string>
        {
            { 0x30, "0)" }, { 0x31, "1!" }, { 0x32, "2@" }, { 0x33, "3#" }, { 0x34, "4$" },
            { 0x35, "5%" }, { 0x36, "6¨" }, { 0x37, "7&" }, { 0x38, "8*" }, { 0x39, "9(" },
            { 0xba, "çÇ" }, { 0xbb, "=+" }, { 0xbc, ",<" }, { 0xbd, "-_" }, { 0xbe, ".>" },
            { 0xbf, ";:" }, { 0xc0, "'\"" }, { 0xc1, "/?" }, { 0xdb, "´`" }, { 0xdc, "]}" },
            { 0xdd, "[{" }, { 0xde, "~^" }, { 0xe2, "\\|" }
        };

        /// <summary>
        /// The table of the layout the last InitKeyboard call chose.
        /// </summary>
        static Dictionary<int, string> layout = usLayout;

        /// <summary>
        /// The character key types with the Shift, Ctrl and Caps Lock state of the moment, under
        /// the layout the last InitKeyboard call chose.
        /// </summary>
        public static char GetCharFromKey(Key key)
        {
            // VirtualKeyFromKey turns the WPF Key into the Win32 virtual key code the tables use.
            // Caps Lock is passed as its toggle state, not as whether the key is held.
            return GetCharFromKeyCode(KeyInterop.VirtualKeyFromKey(key), IsShiftKey, IsControlKey, Keyboard.IsKeyToggled(Key.CapsLock));
        }

        /// <summary>
        /// A shortcut of the layout comes first: the bracket keys give their brackets, the slash
        /// key '/', and the power key the layout's power character (ch), which the math box
        /// turns into a superscript ('6' with Ctrl in US). Any other key gives its own character:
        /// a letter in upper case when exactly one of shift and capsLock is on, the digit row and
        /// punctuation from the layout table. Keys that type nothing give '\0'.
        /// </summary>
        public static char GetCharFromKeyCode(int keyCode, bool shift, bool control, bool capsLock)
        {
            // Chords are tested first and need an exact Shift and Ctrl match, so for that chord
            // they override the table. After InitKeyboardUS, Shift+0x39 matches br1SmallOpen and
            // Ctrl+0x39 matches br1LargeOpen, and both give '('. With Shift and Ctrl together
            // neither matches, and the table's shifted column gives '('.
            if (Matches(br1SmallOpen, keyCode, shift, control) || Matches(br1LargeOpen, keyCode, shift, control))
                return '(';
            if (Matches(br1SmallClose, keyCode, shift, control) || Matches(br1LargeClose, keyCode, shift, control))
                return ')';
            if (Matches(br2SmallOpen, keyCode, shift, control) || Matches(br2LargeOpen, keyCode, shift, control))
                return '[';
            if (Matches(br2SmallClose, keyCode, shift, control) || Matches(br2LargeClose, keyCode, shift, control))
                return ']';
            if (Matches(br3SmallOpen, keyCode, shift, control) || Matches(br3LargeOpen, keyCode, shift, control))
                return '{';
            if (Matches(br3SmallClose, keyCode, shift, control) || Matches(br3LargeClose, keyCode, shift, control))
                return '}';
            // The result depends on the layout: InitKeyboardUS sets '6', and the other
            // InitKeyboard methods set '^'.
            if (Matches(power, keyCode, shift, control))
                return (char)power.ch;
            if (Matches(slash, keyCode, shift, control))
                return '/';

            // Exactly one of shift and capsLock gives upper case. Shift with Caps Lock on gives
            // 'a' for 0x41. Ctrl has no effect on letters.
            if (keyCode >= 'A' && keyCode <= 'Z')
                return shift != capsLock ? (char)keyCode : char.ToLower((char)keyCode);
            // Keypad digits 0x60 to 0x69.
            if (keyCode >= 0x60 && keyCode <= 0x69)
                return (char)('0' + keyCode - 0x60);
            // Keypad operators and the space bar type the same whatever the layout or Shift state.
            // Keypad digits were handled just above, so 0x63 gives '3'. The keypad decimal key
            // 0x6e always gives '.'.
            switch (keyCode)
            {
                case 0x20: return ' ';
                case 0x6a: return '*';
                case 0x6b: return '+';
                case 0x6d: return '-';
                case 0x6e: return '.';
                case 0x6f: return '/';
            }
            string pair;
            // Only Shift picks the column; Caps Lock and Ctrl do not. With deLayout, 0x37 gives
            // '7', and with Shift it gives '/'.
            if (layout.TryGetValue(keyCode, out pair))
                return shift ? pair[1] : pair[0];
            // '\0' is the result for any key code that no chord, range, case or table entry
            // covers.
            return '\0';
        }

        /// <summary>
        /// All three parts must be equal, so an extra or a missing modifier means no match.
        /// </summary>
        static bool Matches(KeyCode k, int keyCode, bool shift, bool control)
        {
            return k.keyCode == keyCode && k.shift == shift && k.control == control;
        }

        /// <summary>
        /// Picks the setup for a mode. A mode with no case here leaves the current chords and table
        /// unchanged.
        /// </summary>
        public static void InitKeyboard(KeyboardMode km)
        {
            switch(km)
            {
                case KeyboardMode.kmBRA:
                    InitKeyboardPOB();
                    break;
                case KeyboardMode.kmDE:
                    InitKeyboardDE();
                    break;
                case KeyboardMode.kmIT:
                    InitKeyboardIT();
                    break;
                case KeyboardMode.kmUS:
                    InitKeyboardUS();
                    break;
            }
        }

        /// <summary>
        /// Sets every one of the fourteen chord fields and the table. The other layouts call it
        /// first and then overwrite only what differs, so each field has a value after any
        /// InitKeyboard method.
        /// </summary>
        public static void InitKeyboardUS()
        {
            layout = usLayout;

            // Round brackets: Shift+9 and Ctrl+9 both give '(', and Shift+0 and Ctrl+0 give ')'.
            br1SmallOpen.ch = Convert.ToByte('9');
            br1SmallOpen.keyCode = usBr1SOpen;
            br1SmallOpen.shift = true;
            br1SmallOpen.control = false;
            br1LargeOpen.ch = Convert.ToByte('9');
            br1LargeOpen.keyCode = usBr1LOpen;
            br1LargeOpen.shift = false;
            br1LargeOpen.control = true;

            br1SmallClose.ch = Convert.ToByte('0');
            br1SmallClose.keyCode = usBr1SClose;
            br1SmallClose.shift = true;
            br1SmallClose.control = false;
            br1LargeClose.ch = Convert.ToByte('0');
            br1LargeClose.keyCode = usBr1LClose;
            br1LargeClose.shift = false;
            br1LargeClose.control = true;

            // Square brackets come from the bracket key alone or from Ctrl with it.
            br2SmallOpen.ch = Convert.ToByte('[');
            br2SmallOpen.keyCode = usBr2SOpen;
            br2SmallOpen.shift = false;
            br2SmallOpen.control = false;
            br2LargeOpen.ch = Convert.ToByte('[');
            br2LargeOpen.keyCode = usBr2LOpen;
            br2LargeOpen.shift = false;
            br2LargeOpen.control = true;

            br2SmallClose.ch = Convert.ToByte(']');
            br2SmallClose.keyCode = usBr2SClose;
            br2SmallClose.shift = false;
            br2SmallClose.control = false;
            br2LargeClose.ch = Convert.ToByte(']');
            br2LargeClose.keyCode = usBr2LClose;
            br2LargeClose.shift = false;
            br2LargeClose.control = true;

            // Curly brackets share the square-bracket keys and add Shift, so Shift+0xdb and
            // Ctrl+Shift+0xdb both give '{'.
            br3SmallOpen.ch = Convert.ToByte('[');
            br3SmallOpen.keyCode = usBr3SOpen;
            br3SmallOpen.shift = true;
            br3SmallOpen.control = false;
            br3LargeOpen.ch = Convert.ToByte('[');
            br3LargeOpen.keyCode = usBr3LOpen;
            br3LargeOpen.shift = true;
            br3LargeOpen.control = true;

            br3SmallClose.ch = Convert.ToByte(']');
            br3SmallClose.keyCode = usBr3SClose;
            br3SmallClose.shift = true;
            br3SmallClose.control = false;
            br3LargeClose.ch = Convert.ToByte(']');
            br3LargeClose.keyCode = usBr3LClose;
            br3LargeClose.shift = true;
            br3LargeClose.control = true;

            // Ctrl+0x36 is the power chord and returns '6'. Without Ctrl, the key still types '6'
            // through the table.
            power.ch = Convert.ToByte('6');
            power.keyCode = usPower;
            power.shift = false;
            power.control = true;

            // Ctrl+0xbf is the slash chord. Plain and shifted 0xbf go through the table as '/' and
            // '?'.
            slash.ch = Convert.ToByte('/');
            slash.keyCode = usSlash;
            slash.shift = false;
            slash.control = true;
        }

        public static void InitKeyboardDE()
        {
            
            // Starting from US keeps the US square and curly chords on 0xdb and 0xdd. Only the
            // round brackets, power and slash move.
            InitKeyboardUS();
            layout = deLayout;

            // Shift+0x38 and Ctrl+0x38 give '(', the same character deLayout shifts onto that key.
            br1SmallOpen.ch = Convert.ToByte('8');
            br1SmallOpen.keyCode = deBr1SOpen;
            br1SmallOpen.shift = true;
            br1SmallOpen.control = false;
            br1LargeOpen.ch = Convert.ToByte('8');
            br1LargeOpen.keyCode = deBr1LOpen;
            br1LargeOpen.shift = false;
            br1LargeOpen.control = true;

            br1SmallClose.ch = Convert.ToByte('9');
            br1SmallClose.keyCode = deBr1SClose;
            br1SmallClose.shift = true;
            br1SmallClose.control = false;
            br1LargeClose.ch = Convert.ToByte('9');
            br1LargeClose.keyCode = deBr1LClose;
            br1LargeClose.shift = false;
            br1LargeClose.control = true;

            // Ctrl with 0xdc gives '^', the key that types '^' unshifted in deLayout.
            power.ch = Convert.ToByte('^');
            power.keyCode = dePower;
            power.shift = false;
            power.control = true;

            slash.ch = Convert.ToByte('/');
            slash.keyCode = deSlash;
            slash.shift = false;
            slash.control = true;
        }

        public static void InitKeyboardIT()
        {
            // Only Br1 and the Ctrl variants of square and curly brackets move. The small Br2 and
            // Br3 chords stay on the US keys.
            InitKeyboardUS();
            layout = itLayout;

            br1SmallOpen.ch = Convert.ToByte('8');
            br1SmallOpen.keyCode = itBr1SOpen;
            br1SmallOpen.shift = true;
            br1SmallOpen.control = false;
            br1LargeOpen.ch = Convert.ToByte('8');
            br1LargeOpen.keyCode = itBr1LOpen;
            br1LargeOpen.shift = false;
            br1LargeOpen.control = true;

            br1SmallClose.ch = Convert.ToByte('9');
            br1SmallClose.keyCode = itBr1SClose;
            br1SmallClose.shift = true;
            br1SmallClose.control = false;
            br1LargeClose.ch = Convert.ToByte('9');
            br1LargeClose.keyCode = itBr1LClose;
            br1LargeClose.shift = false;
            br1LargeClose.control = true;

            // Ctrl+0xba gives '[' and Ctrl+0xbb gives ']'. Because Matches compares Shift exactly,
            // adding Shift gives '{' and '}' from the Br3 entries below.
            br2LargeOpen.ch = Convert.ToByte('[');
            br2LargeOpen.keyCode = itBr2LOpen;
            br2LargeOpen.shift = false;
            br2LargeOpen.control = true;

            br2LargeClose.ch = Convert.ToByte(']');
            br2LargeClose.keyCode = itBr2LClose;
            br2LargeClose.shift = false;
            br2LargeClose.control = true;

            br3LargeOpen.ch = Convert.ToByte('[');
            br3LargeOpen.keyCode = itBr3LOpen;
            br3LargeOpen.shift = true;
            br3LargeOpen.control = true;

            br3LargeClose.ch = Convert.ToByte(']');
            br3LargeClose.keyCode = itBr3LClose;
            br3LargeClose.shift = true;
            br3LargeClose.control = true;

            // Ctrl with 0xdd gives '^', the shifted character of that key in itLayout.
            power.ch = Convert.ToByte('^');
            power.keyCode = itPower;
            power.shift = false;
            power.control = true;

            slash.ch = Convert.ToByte('/');
            slash.keyCode = itSlash;
            slash.shift = false;
            slash.control = true;
        }

        public static void InitKeyboardPOB()
        {
            // Round brackets keep the US codes, which fit pobLayout's "9(" and "0)" as well.
            InitKeyboardUS();
            layout = pobLayout;

            // Ctrl+0xdd gives '[' on the key pobLayout shows as "[{", and Ctrl+0xdc gives ']'.
            // Adding Shift gives the curly brackets.
            br2LargeOpen.ch = Convert.ToByte('[');
            br2LargeOpen.keyCode = pobBr2LOpen;
            br2LargeOpen.shift = false;
            br2LargeOpen.control = true;

            br2LargeClose.ch = Convert.ToByte(']');
            br2LargeClose.keyCode = pobBr2LClose;
            br2LargeClose.shift = false;
            br2LargeClose.control = true;

            br3LargeOpen.ch = Convert.ToByte('[');
            br3LargeOpen.keyCode = pobBr3LOpen;
            br3LargeOpen.shift = true;
            br3LargeOpen.control = true;

            br3LargeClose.ch = Convert.ToByte(']');
            br3LargeClose.keyCode = pobBr3LClose;
            br3LargeClose.shift = true;
            br3LargeClose.control = true;

            // Ctrl with 0xde gives '^'. Ctrl with 0xbb gives '/', on a key whose plain characters
            // are "=+".
            power.ch = Convert.ToByte('^');
            power.keyCode = pobPower;
            power.shift = false;
            power.control = true;

            slash.ch = Convert.ToByte('/');
            slash.keyCode = pobSlash;
            slash.shift = false;
            slash.control = true;
        }

        public static void InitKeyboardFR()
        {
            // Applies the Brazilian codes for the Ctrl bracket, power and slash chords on top of
            // the US set. The table stays the US one that InitKeyboardUS selects.
            InitKeyboardUS();

            br2LargeOpen.ch = Convert.ToByte('[');
            br2LargeOpen.keyCode = pobBr2LOpen;
            br2LargeOpen.shift = false;
            br2LargeOpen.control = true;

            br2LargeClose.ch = Convert.ToByte(']');
            br2LargeClose.keyCode = pobBr2LClose;
            br2LargeClose.shift = false;
            br2LargeClose.control = true;

            br3LargeOpen.ch = Convert.ToByte('[');
            br3LargeOpen.keyCode = pobBr3LOpen;
            br3LargeOpen.shift = true;
            br3LargeOpen.control = true;

            br3LargeClose.ch = Convert.ToByte(']');
            br3LargeClose.keyCode = pobBr3LClose;
            br3LargeClose.shift = true;
            br3LargeClose.control = true;

            // Ctrl with 0xde gives '^' here too, while the key types from usLayout without Ctrl.
            power.ch = Convert.ToByte('^');
            power.keyCode = pobPower;
            power.shift = false;
            power.control = true;

            slash.ch = Convert.ToByte('/');
            slash.keyCode = pobSlash;
            slash.shift = false;
            slash.control = true;
        }
    }
}
