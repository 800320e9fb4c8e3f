namespace Alravio
{
    /// <summary>
    /// Grid characters the formula router looks for. Compared with baseChar or with dblChar; a
    /// character above U+00FF has a dblChar equal to itself.
    /// </summary>
    public static class Characters
    {
        /// <summary>
        /// The field brackets. Inside an open pair a ':' is a field step and does not end the
        /// formula, as in the scanner.
        /// </summary>
        public const char AussenCstL = '[';
        public const char AussenCstR = ']';

        /// <summary>
        /// Middle piece of the tall integral sign (InitBracket 243, 244, 245); with the Symbol flag
        /// its dblChar is XChar.Integral.
        /// </summary>
        public const char BoxIntegral = (char)(XChar.Integral & 0xff);

        /// <summary>
        /// An '=' past the gap after a formula still belongs to it.
        /// </summary>
        public const char IsEqual = '=';

        /// <summary>
        /// Delimits a string; the router links every column between a pair.
        /// </summary>
        public const char cFrmtStrDelem = '"';

        /// <summary>
        /// Nothing in the program writes these flow characters into a cell, and their codes are
        /// not recorded, so they take private-use code points that no key or symbol pad
        /// produces. The router's branches for them stay inert until a writer exists.
        /// </summary>
        public const char cGotoChar = '\uE000';
        public const char cIf = '\uE001';
        public const char cIfElse = '\uE002';
        public const char cMulRes = '\uE003';
    }
}
