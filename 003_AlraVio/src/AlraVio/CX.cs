// Callers name this class both CX and TelvoVio.CX.
global using CX = TelvoVio.CX;

namespace TelvoVio
{
    /// <summary>
    /// Holds char constants for superscripts, subscripts, Greek letters, math signs and line
    /// pieces. Its methods convert between Unicode chars and TChar values, whose baseChar and flags
    /// describe the same glyph.
    /// </summary>
    public static class CX
    {
        /// <summary>
        /// Superscript digits and signs. SuperScriptToUnicode returns these for '0'–'9', '+' and
        /// '-', and UnicodeToSymbol maps them back to the plain char with the Super flag.
        /// </summary>
        public const char
            sup1 = '¹',
            sup2 = '²',
            sup3 = '³',
            sup4 = '⁴',
            sup5 = '⁵',
            sup6 = '⁶',
            sup7 = '⁷',
            sup8 = '⁸',
            sup9 = '⁹',
            sup0 = '⁰',
            supPlus = '⁺',
            supMinus = '⁻';

        /// <summary>
        /// Holds the same char as Bullet, so either name gives identical output.
        /// </summary>
        public const char
            mul = '∙';

        /// <summary>
        /// Subscript digits only. There is no subscript sign here, so SubScriptToUnicode leaves '+'
        /// and '-' as they are.
        /// </summary>
        public const char
            sub1 = '₁',
            sub2 = '₂',
            sub3 = '₃',
            sub4 = '₄',
            sub5 = '₅',
            sub6 = '₆',
            sub7 = '₇',
            sub8 = '₈',
            sub9 = '₉',
            sub0 = '₀';

        /// <summary>
        /// Lowercase Greek letters. UnicodeToSymbol stores Greek letters like these as Latin
        /// letters with the Symbol flag, e.g. 'θ' as 'q'. finalSigma has no case there, so it
        /// passes through unflagged.
        /// </summary>
        public const char
            alpha = 'α',
            beta = 'β',
            gamma = 'γ',
            delta = 'δ',
            epsilon = 'ε',
            zeta = 'ζ',
            eta = 'η',
            theta = 'θ',
            iota = 'ι',
            kapa = 'κ',
            lamda = 'λ',
            mu = 'μ',
            nu = 'ν',
            xi = 'ξ',
            omicron = 'ο',
            pi = 'π',
            rho = 'ρ',
            finalSigma = 'ς',
            sigma = 'σ',
            tau = 'τ',
            upsilon = 'υ',
            phi = 'φ',
            chi = 'χ',
            psi = 'ψ',
            omega = 'ω';

        /// <summary>
        /// Uppercase Greek letters. In UnicodeToSymbol the Latin slot does not always follow the
        /// Greek spelling: 'Θ' is stored as 'Q' and 'Χ' as 'C'.
        /// </summary>
        public const char
            Alpha = 'Α',
            Beta = 'Β',
            Gamma = 'Γ',
            Delta = 'Δ',
            Epsilon = 'Ε',
            Zeta = 'Ζ',
            Eta = 'Η',
            Theta = 'Θ',
            Iota = 'Ι',
            Kapa = 'Κ',
            Lamda = 'Λ',
            Mu = 'Μ',
            Nu = 'Ν',
            Xi = 'Ξ',
            Omicron = 'Ο',
            Pi = 'Π',
            Rho = 'Ρ',
            Sigma = 'Σ',
            Tau = 'Τ',
            Upsilon = 'Υ',
            Phi = 'Φ',
            Chi = 'Χ',
            Psi = 'Ψ',
            Omega = 'Ω';

        /// <summary>
        /// Math and arrow signs. Of these, only Root and Slash have cases in UnicodeToSymbol ('Ö'
        /// with Symbol, '¾' with Slash). The rest are stored as their own char with no flags.
        /// </summary>
        public const char
            Root = '√',
            Slash = '─',
            Bullet = '∙',
            Integral = '∫',
            Function = 'ƒ',
            Less = '<',
            Greater = '>',
            Ellipsis = '…',
            NotEqual = '≠',
            Equal = '≡',
            LessOrEqual = '≤',
            GreaterOrEqual = '≥',
            LogicalAnd = '∧',
            LogicalOr = '∨',
            Intersection = '∩',
            Union = '∪',
            Subset = '⊂',
            Superset = '⊃',
            Proportion = '∷',
            Correstponds = '≘',
            MuchLess = '≪',
            MuchGreater = '≫',
            ArrowLeft = '←',
            ArrowUp = '↑',
            ArrowRight = '→',
            ArrowDown = '↓',
            ArrowHeadUp = '˄',
            ArrowHeadDown = '˅',
            ArrowHeadLeft = '˂',
            ArrowHeadRight = '˃',
            Infinity = '∞';

        /// <summary>
        /// Upper, extension and lower pieces of a tall left or right bracket. UnicodeToSymbol
        /// stores them as 'é', 'ê', 'ë' (left) and 'ù', 'ú', 'û' (right), each with the Symbol
        /// flag.
        /// </summary>
        public const char
            LeftBracketUpper = '⎡',
            LeftBracketExtention = '⎢',
            LeftBracketLower = '⎣',
            RightBracketUpper = '⎤',
            RightBracketExtention = '⎥',
            RightBracketLower = '⎦';

        /// <summary>
        /// Vertical lines in three weights. None has a case in UnicodeToSymbol, so each converts to
        /// a TChar holding the same char.
        /// </summary>
        public const char
            VerticalLight = '│',
            VerticalHeavy = '┃',
            VerticalDouble = '║';

        /// <summary>
        /// Converts a stored TChar back to one displayable char, looking only at the Symbol flag. A
        /// Super TChar for '²' returns '2' and the Slash TChar returns '¾', so the raised or drawn
        /// form is left to callers that read those flags.
        /// </summary>
        public static char TCharToUniChar(TChar tx)
        {
            // Symbol-flagged characters go through TelvoVio.CX.SymbolToUnicode. A zero baseChar
            // becomes a no-break space (U+00A0), so the result is a printable character and not
            // NUL.
            if ((tx.flags & CharFlagSet.Symbol) != 0)
                return TelvoVio.CX.SymbolToUnicode(tx.baseChar);
            else if (tx.baseChar == 0)
                return (char)0x00a0;
            else
                return tx.baseChar;
        }

        /// <summary>
        /// Maps an ASCII digit to its subscript form, e.g. '3' gives '₃'. Any other char, including
        /// '+', '-' and letters, is returned unchanged.
        /// </summary>
        public static char SubScriptToUnicode(char c)
        {
            switch (c)
            {
                case '1': return sub1;
                case '2': return sub2;
                case '3': return sub3;
                case '4': return sub4;
                case '5': return sub5;
                case '6': return sub6;
                case '7': return sub7;
                case '8': return sub8;
                case '9': return sub9;
                case '0': return sub0;
                default: return c;
            }
        }

        /// <summary>
        /// Like SubScriptToUnicode but also covers the signs: '-' gives '⁻', and "12" converted
        /// char by char gives '¹' then '²'. Other chars come back unchanged.
        /// </summary>
        public static char SuperScriptToUnicode(char c)
        {
            switch (c)
            {
                case '1': return sup1;
                case '2': return sup2;
                case '3': return sup3;
                case '4': return sup4;
                case '5': return sup5;
                case '6': return sup6;
                case '7': return sup7;
                case '8': return sup8;
                case '9': return sup9;
                case '0': return sup0;
                case '+': return supPlus;
                case '-': return supMinus;
                default: return c;
            }
        }

        /// <summary>
        /// Thin wrapper over UnicodeToSymbol, so both entry points give the same result for any
        /// char.
        /// </summary>
        public static TChar UniCharToTChar(char c)
        {
            TChar t = UnicodeToSymbol(c);
            return t;
        }

        /// <summary>
        /// Turns a Unicode char into the stored TChar form. Greek letters, the root sign and the
        /// bracket pieces become a Latin or Latin-1 baseChar with the Symbol flag. The box line
        /// becomes '¾' with Slash, and superscripts become the plain digit or sign with Super.
        /// SymbolToUnicode builds its reverse table by calling this method, so a new Symbol case
        /// added here reaches that table only if its Unicode char is among the candidates scanned
        /// there.
        /// </summary>
        public static TChar UnicodeToSymbol(char c)
        {
            switch (c)
            {
                case 'Α': return new TChar { baseChar = 'A', flags = CharFlagSet.Symbol };
                case 'Β': return new TChar { baseChar = 'B', flags = CharFlagSet.Symbol };
                case 'Χ': return new TChar { baseChar = 'C', flags = CharFlagSet.Symbol };
                case 'Δ': return new TChar { baseChar = 'D', flags = CharFlagSet.Symbol };
                case 'Ε': return new TChar { baseChar = 'E', flags = CharFlagSet.Symbol };
                case 'Φ': return new TChar { baseChar = 'F', flags = CharFlagSet.Symbol };
                case 'Γ': return new TChar { baseChar = 'G', flags = CharFlagSet.Symbol };
                case 'Η': return new TChar { baseChar = 'H', flags = CharFlagSet.Symbol };
                case 'Ι': return new TChar { baseChar = 'I', flags = CharFlagSet.Symbol };
                // 'ϑ' (theta symbol) and 'ϕ' (phi symbol) fill the 'J' and 'j' slots. The ordinary
                // 'Θ'/'θ' and 'Φ'/'φ' take 'Q'/'q' and 'F'/'f'.
                case 'ϑ': return new TChar { baseChar = 'J', flags = CharFlagSet.Symbol };
                case 'Λ': return new TChar { baseChar = 'L', flags = CharFlagSet.Symbol };
                case 'Μ': return new TChar { baseChar = 'M', flags = CharFlagSet.Symbol };
                case 'Ν': return new TChar { baseChar = 'N', flags = CharFlagSet.Symbol };
                case 'Ο': return new TChar { baseChar = 'O', flags = CharFlagSet.Symbol };
                case 'Π': return new TChar { baseChar = 'P', flags = CharFlagSet.Symbol };
                case 'Θ': return new TChar { baseChar = 'Q', flags = CharFlagSet.Symbol };
                case 'Ρ': return new TChar { baseChar = 'R', flags = CharFlagSet.Symbol };
                case 'Σ': return new TChar { baseChar = 'S', flags = CharFlagSet.Symbol };
                case 'Τ': return new TChar { baseChar = 'T', flags = CharFlagSet.Symbol };
                case 'Υ': return new TChar { baseChar = 'U', flags = CharFlagSet.Symbol };
                // 'Ϛ' fills the 'V' slot and 'ϖ' the 'v' slot. Both fall inside the range
                // SymbolToUnicode scans, so SymbolToUnicode('V') gives 'Ϛ'.
                case 'Ϛ': return new TChar { baseChar = 'V', flags = CharFlagSet.Symbol };
                case 'Ω': return new TChar { baseChar = 'W', flags = CharFlagSet.Symbol };
                case 'Ξ': return new TChar { baseChar = 'X', flags = CharFlagSet.Symbol };
                case 'Ψ': return new TChar { baseChar = 'Y', flags = CharFlagSet.Symbol };
                case 'Ζ': return new TChar { baseChar = 'Z', flags = CharFlagSet.Symbol };
                case 'α': return new TChar { baseChar = 'a', flags = CharFlagSet.Symbol };
                case 'β': return new TChar { baseChar = 'b', flags = CharFlagSet.Symbol };
                case 'χ': return new TChar { baseChar = 'c', flags = CharFlagSet.Symbol };
                case 'δ': return new TChar { baseChar = 'd', flags = CharFlagSet.Symbol };
                case 'ε': return new TChar { baseChar = 'e', flags = CharFlagSet.Symbol };
                case 'φ': return new TChar { baseChar = 'f', flags = CharFlagSet.Symbol };
                case 'γ': return new TChar { baseChar = 'g', flags = CharFlagSet.Symbol };
                case 'η': return new TChar { baseChar = 'h', flags = CharFlagSet.Symbol };
                case 'ι': return new TChar { baseChar = 'i', flags = CharFlagSet.Symbol };
                case 'ϕ': return new TChar { baseChar = 'j', flags = CharFlagSet.Symbol };
                case 'κ': return new TChar { baseChar = 'k', flags = CharFlagSet.Symbol };
                case 'λ': return new TChar { baseChar = 'l', flags = CharFlagSet.Symbol };
                case 'μ': return new TChar { baseChar = 'm', flags = CharFlagSet.Symbol };
                case 'ν': return new TChar { baseChar = 'n', flags = CharFlagSet.Symbol };
                case 'ο': return new TChar { baseChar = 'o', flags = CharFlagSet.Symbol };
                case 'π': return new TChar { baseChar = 'p', flags = CharFlagSet.Symbol };
                case 'θ': return new TChar { baseChar = 'q', flags = CharFlagSet.Symbol };
                case 'ρ': return new TChar { baseChar = 'r', flags = CharFlagSet.Symbol };
                case 'σ': return new TChar { baseChar = 's', flags = CharFlagSet.Symbol };
                case 'τ': return new TChar { baseChar = 't', flags = CharFlagSet.Symbol };
                case 'υ': return new TChar { baseChar = 'u', flags = CharFlagSet.Symbol };
                case 'ϖ': return new TChar { baseChar = 'v', flags = CharFlagSet.Symbol };
                case 'ω': return new TChar { baseChar = 'w', flags = CharFlagSet.Symbol };
                case 'ξ': return new TChar { baseChar = 'x', flags = CharFlagSet.Symbol };
                case 'ψ': return new TChar { baseChar = 'y', flags = CharFlagSet.Symbol };
                case 'ζ': return new TChar { baseChar = 'z', flags = CharFlagSet.Symbol };

                // '√' lies outside the Greek range, so SymbolToUnicode can map 'Ö' back to it only
                // because its candidates string lists it.
                case '√': return new TChar { baseChar = 'Ö', flags = CharFlagSet.Symbol };

                // Flagged Slash, not Symbol, so SymbolToUnicode never maps '¾' back to '─', and
                // TCharToUniChar returns '¾' for this TChar.
                case '─': return new TChar { baseChar = '¾', flags = CharFlagSet.Slash };

                // These six are also listed in SymbolToUnicode's candidates string, so its reverse
                // table maps 'é' to '⎡', 'û' to '⎦' and so on.
                case '⎡': return new TChar { baseChar = 'é', flags = CharFlagSet.Symbol };
                case '⎢': return new TChar { baseChar = 'ê', flags = CharFlagSet.Symbol };
                case '⎣': return new TChar { baseChar = 'ë', flags = CharFlagSet.Symbol };
                case '⎤': return new TChar { baseChar = 'ù', flags = CharFlagSet.Symbol };
                case '⎥': return new TChar { baseChar = 'ú', flags = CharFlagSet.Symbol };
                case '⎦': return new TChar { baseChar = 'û', flags = CharFlagSet.Symbol };

                // Superscripts keep the ASCII digit or sign, and only the Super flag marks them
                // raised. SuperScriptToUnicode turns such a baseChar back into these chars.
                case '¹': return new TChar { baseChar = '1', flags = CharFlagSet.Super }; // '0xB9'
                case '²': return new TChar { baseChar = '2', flags = CharFlagSet.Super };
                case '³': return new TChar { baseChar = '3', flags = CharFlagSet.Super };
                case '⁴': return new TChar { baseChar = '4', flags = CharFlagSet.Super };
                case '⁵': return new TChar { baseChar = '5', flags = CharFlagSet.Super };
                case '⁶': return new TChar { baseChar = '6', flags = CharFlagSet.Super };
                case '⁷': return new TChar { baseChar = '7', flags = CharFlagSet.Super };
                case '⁸': return new TChar { baseChar = '8', flags = CharFlagSet.Super };
                case '⁹': return new TChar { baseChar = '9', flags = CharFlagSet.Super };
                case '⁰': return new TChar { baseChar = '0', flags = CharFlagSet.Super };
                case '⁺': return new TChar { baseChar = '+', flags = CharFlagSet.Super };
                case '⁻': return new TChar { baseChar = '-', flags = CharFlagSet.Super };

                // A space is stored as a TChar with no fields set, rather than with baseChar ' '.
                case ' ': return new TChar();
                // Every other char passes through as baseChar with no flags. A plain 'q' and the
                // Symbol 'q' for 'θ' therefore differ only in their flags.
                default: return new TChar { baseChar = c };
            }

        }

        /// <summary>
        /// Reverse table from a Symbol baseChar to its Unicode char. It is null until the first
        /// SymbolToUnicode call fills it, and it is kept after that.
        /// </summary>
        static System.Collections.Generic.Dictionary<char, char> symbolToUnicode;

        /// <summary>
        /// The inverse of UnicodeToSymbol for symbol-flagged characters: 'a' gives 'α' and 'Ö'
        /// gives '√'. A character with no symbol form comes back unchanged.
        /// </summary>
        public static char SymbolToUnicode(char c)
        {
            // Built once; every later call goes straight to the lookup.
            if (symbolToUnicode == null)
            {
                symbolToUnicode = new System.Collections.Generic.Dictionary<char, char>();
                // Chars outside the Greek range whose Symbol forms must also map back: the root
                // sign and the six bracket pieces.
                string candidates = "√⎡⎢⎣⎤⎥⎦";
                // Appends every char from U+0391 'Α' through U+03DA 'Ϛ', which spans both Greek
                // cases and the variants ϑ, ϕ and ϖ. Chars with no case in UnicodeToSymbol come
                // back unflagged and are skipped below.
                for (char u = 'Α'; u <= 'Ϛ'; u++) candidates += u;
                foreach (char u in candidates)
                {
                    TChar t = UnicodeToSymbol(u);
                    // Only Symbol results are kept, so superscripts and the Slash '─' never enter
                    // the table. If two chars shared a baseChar, the later one in candidates would
                    // win.
                    if ((t.flags & CharFlagSet.Symbol) != 0) symbolToUnicode[t.baseChar] = u;
                }
            }
            char result;
            // Chars not in the table, such as '1', '¾' or a plain space, are returned as given.
            return symbolToUnicode.TryGetValue(c, out result) ? result : c;
        }

        /// <summary>
        /// Unlike the consts above, this is a mutable static field. Any code can change the char it
        /// holds ('i'), and every reader then sees the new value.
        /// </summary>
        public static char Complex = 'i';
    }
}
