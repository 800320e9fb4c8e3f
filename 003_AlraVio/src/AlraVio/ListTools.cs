using System.Globalization;

namespace Alravio
{
    /// <summary>
    /// The worksheet's token list and the helpers to find a token by name and to convert names
    /// between grid characters (TChar arrays, ended by an empty char) and strings.
    /// </summary>
    public static class ListTools
    {
        /// <summary>
        /// Numbers are written and parsed with '.' as decimal point, whatever the user's culture.
        /// </summary>
        public static CultureInfo culture = CultureInfo.InvariantCulture;

        /// <summary>
        /// The worksheet's list; Mode.IsUnitsEnabled creates it at start-up and anew on each
        /// switch of the units, and the Parser fills it on each calculation.
        /// </summary>
        public static MathList gridList;

        /// <summary>
        /// The first token from t on (t included) along next whose name is name; null if none.
        /// </summary>
        public static Token FindToken(Token t, string name)
        {
            while (t != null && t.name != name)
            {
                t = t.next;
            }
            return t;
        }

        public static Token FindToken(Token t, TChar[] name)
        {
            return FindToken(t, XToStr(name));
        }

        /// <summary>
        /// The characters of x up to its end mark (or the end of the array), e.g. the chars x, 1
        /// of a subscripted x₁ give "x1", as the Scanner names it; a symbol (Greek) character is
        /// Esc plus its base character (Tools.TxToAscii), so α gives "\u001Ba" and not "a".
        /// </summary>
        public static string XToStr(TChar[] x)
        {
            return Tools.TxToAscii(x);
        }

        /// <summary>
        /// Writes s into x, one char per element, followed by the end mark. A string as long as x
        /// or longer fills x without end mark, and the rest of s is dropped.
        /// </summary>
        public static void StrToX(string s, ref TChar[] x)
        {
            int i;
            for (i = 0; i < s.Length && i < x.Length; i++)
            {
                x[i] = new TChar();
                x[i].baseChar = s[i];
            }
            if (i < x.Length)
            {
                x[i] = new TChar();
            }
        }
    }
}
