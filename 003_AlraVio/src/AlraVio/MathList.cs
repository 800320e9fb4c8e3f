namespace Alravio
{
    /// <summary>
    /// The parsed formulas of the worksheet (ListTools.gridList) or of one box (Box.BoxMathList).
    /// It holds two token chains linked by next, each behind an empty head token: the terms and
    /// the constants. A term is a formula; its subList is the first token of the formula's
    /// expression, and Calculator reads the result into the term token. Names are defined by term
    /// tokens: a later token of the same name is an overload (ProCalc.CheckOverload), and a token
    /// with the IsPrefix option is a unit prefix. The constants hold the system functions under
    /// their upper-case names. The Parser fills both chains.
    /// </summary>
    public class MathList
    {
        private Box owner;
        private Token terms = new Token();
        private Token consts = new Token();

        /// <summary>
        /// owner is the box whose list this is; null for the worksheet's list.
        /// </summary>
        public MathList(Box owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Where a name not found here is looked up next: a box's list falls back to the
        /// worksheet's list, which has no parent.
        /// </summary>
        public MathList parent
        {
            get { return owner != null ? ListTools.gridList : null; }
        }

        /// <summary>
        /// The empty head of the terms; the first term is its next.
        /// </summary>
        public Token GetFirstTerm()
        {
            return terms;
        }

        /// <summary>
        /// The empty head of the constants; the first constant is its next.
        /// </summary>
        public Token GetFirstConst()
        {
            return consts;
        }

        public Token SearchToken(string name)
        {
            return SearchToken(name, false);
        }

        /// <summary>
        /// The first term token named name that is a unit prefix if isPrefix is set and is not one
        /// otherwise, so a prefix and a name spelled alike (m for milli and m for metre) are told
        /// apart; null if none.
        /// </summary>
        public Token SearchToken(string name, bool isPrefix)
        {
            for (Token t = terms.next; t != null; t = t.next)
            {
                if (t.name == name && ((t.options & NumberOptionsFlagSet.IsPrefix) != 0) == isPrefix)
                {
                    return t;
                }
            }
            return null;
        }

        public Token SearchToken(TChar[] name)
        {
            return SearchToken(ListTools.XToStr(name), false);
        }

        public Token SearchToken(TChar[] name, bool isPrefix)
        {
            return SearchToken(ListTools.XToStr(name), isPrefix);
        }

        /// <summary>
        /// After a calculation has been shown, drops the expressions of the terms; the terms keep
        /// their results, which the boxes read until the next calculation.
        /// </summary>
        public void FreeNeedless()
        {
            for (Token t = terms.next; t != null; t = t.next)
            {
                t.subList = null;
            }
        }

        /// <summary>
        /// Drops every term before a new calculation, which the Parser then fills anew. The
        /// constants stay.
        /// </summary>
        public void FreeTermList()
        {
            terms.next = null;
        }
    }
}
