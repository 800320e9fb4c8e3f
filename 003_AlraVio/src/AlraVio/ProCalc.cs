/*
 * Evaluates an expression stored as a doubly linked list of Token objects and writes its value
 * into a result token. Calc walks the list eight times, one precedence level per pass: functions,
 * names, parentheses and brackets, then power and string joins, then products whose right operand
 * has a unit or prefix, then multiplicative, additive and comparison operators, and finally copies
 * what is left into the result. Each operator reads its nearest neighbours that are not yet
 * consumed, stores its result in its own token and marks itself worked and the operands used, so
 * later operators chain onto it. Parentheses, array brackets, argument lists and variable
 * definitions are evaluated by cutting the list for a moment and calling Calc recursively. Most
 * errors are recorded through Error, and Calc turns Error.IsError into failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;


using EvbeTra;
using System.Speech.Synthesis;

namespace Alravio
{
    /// <summary>
    /// Holds no evaluation state of its own apart from the terminated flag; everything else lives
    /// in the tokens, whose done field moves from csRaw to csWorked (holds a result) or csUsed
    /// (consumed).
    /// </summary>
    public class ProCalc
    {
        /// <summary>
        /// Set by Terminate; Calc checks it after every token and, once it is set, stops, reads 0
        /// into the result and returns false.
        /// </summary>
        public bool terminated = false; // check from outside
        public void Terminate() { terminated = true; }
        /// <summary>
        /// Skips consumed tokens but stops on csWorked ones, because a worked operator token
        /// carries the intermediate result that the next operator must use as its left operand.
        /// </summary>
        public Token PrevNode(Token tk)
        {
            Token p = tk.prev;
            while (p != null && p.done == CalcState.csUsed) p = p.prev;
            return p;
        }
        /// <summary>
        /// Right-hand counterpart of PrevNode: the first following token that is not csUsed, or
        /// null at the end of the list or of a cut sub-list.
        /// </summary>
        public Token NextNode(Token tk)
        {
            Token n = tk.next;
            while (n != null && n.done == CalcState.csUsed) n = n.next;
            return n;
        }
        /// <summary>
        /// Fills p and n with the nearest live neighbours of tk and reports whether both exist; p
        /// or n may still be set when the result is false, which CalcPlus and CalcMinus use to tell
        /// a unary sign from a missing operand.
        /// </summary>
        public bool GetTokenPtrs(Token tk, ref Token p, ref Token n)
        {
            p = PrevNode(tk);
            n = NextNode(tk);
            return p != null && n != null;
        }
        /// <summary>
        /// Shared body of every binary operator that needs both operands. For 8 - 3 - 2 the left
        /// operator runs first in its pass, leaves 5 in its own token and marks 8 and 3 used; the
        /// right operator's PrevNode then skips 3 and finds that worked token, giving 3. Same-level
        /// operators therefore group from the left, and 2 ^ 3 ^ 2 gives 64.
        /// </summary>
        public bool Calculate2(Token tk, OpId id)
        {
            Token p = null;
            Token n = null;

            bool result = true;

            // A token that is not csRaw has already been handled, so the call is a no-op that
            // reports success.
            if (tk.done == CalcState.csRaw)
            {
                result = GetTokenPtrs(tk, ref p, ref n);
                // Without two neighbours nothing is computed and false is returned; no error
                // message is set here.
                if (result)
                {
                    switch (id)
                    {
                        case OpId.Mul: tk.Mulf(p, n); break;
                        case OpId.Slash: tk.Slashf(p, n); break;
                        case OpId.Div: tk.Div(p, n); break;
                        case OpId.Mod: tk.Mod(p, n); break;
                        case OpId.MatrixMul: tk.MatrixMul(p, n); break;
                        case OpId.Power: tk.Powerf(p, n); break;
                        case OpId.StringConnect: tk.ConnectString(p, n); break;
                        case OpId.AndBit: tk.AndBit(p, n);break;
                        case OpId.OrBit: tk.OrBit(p, n); break;
                        case OpId.XorBit: tk.XorBit(p, n); break;
                        case OpId.Equal: tk.Equal(p, n); break;
                        case OpId.NotEqual: tk.NotEqual(p, n); break;
                        case OpId.Greater: tk.GreaterThan(p, n); break;
                        case OpId.GreaterEqual: tk.GreaterEqual(p, n); break;
                        case OpId.Less: tk.LessThan(p, n); break;
                        case OpId.LessEqual: tk.LessEqual(p, n); break;
                    }
                    // Marking the operands used hides them from PrevNode and NextNode, so only tk,
                    // now worked, represents this subexpression in the later passes.
                    p.done = CalcState.csUsed;
                    n.done = CalcState.csUsed;
                    tk.done = CalcState.csWorked;
                    // The operation counts as failed when it left tk without a value (Nil), even
                    // though no exception was raised.
                    result = tk.typeFlag != NumTypeFlagSet.Nil;
                }
            }
            return result;
        }


        /// <summary>
        /// These comparison wrappers only pick the OpId; Calc calls them in its last operator pass,
        /// after all arithmetic has been reduced.
        /// </summary>
        public bool CalcLessEqual(Token tk)
        {
            return Calculate2(tk, OpId.LessEqual);
        }

        public bool CalcLess(Token tk)
        {
            return Calculate2(tk, OpId.Less);
        }

        public bool CalcGreaterEqual(Token tk)
        {
            return Calculate2(tk, OpId.GreaterEqual);
        }
        public bool CalcGreater(Token tk)
        {
            return Calculate2(tk, OpId.Greater);
        }
        public bool CalcNotEqual(Token tk)
        {
            return Calculate2(tk, OpId.NotEqual);
        }
        public bool CalcEqual(Token tk)
        {
            return Calculate2(tk, OpId.Equal);
        }
        /// <summary>
        /// Plus needs special handling because it may also be a unary sign. With both neighbours it
        /// adds; with only a right neighbour, as in + 5 at the start, tk simply takes the value 5;
        /// with no right neighbour the e103 error is set.
        /// </summary>
        public bool CalcPlus(Token tk)
        {
            Token p = null;
            Token n = null;

            bool result = true;

            if (tk.done == CalcState.csRaw)
            {
                result = GetTokenPtrs(tk, ref p, ref n);
                if (result)
                {
                    tk.Addf(p, n);
                    p.done = CalcState.csUsed;
                    n.done = CalcState.csUsed;
                }
                else
                {
                    // Here p exists but n is null, or both are null: a trailing plus such as 3 +
                    // has nothing to add, so tk stays raw and false is returned.
                    if (n != null)
                    {
                        tk.Read(n);
                        n.done = CalcState.csUsed;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e103, tk.col, tk.row, tk.box);
                        return false;
                    }
                }
                tk.done = CalcState.csWorked;
                result = tk.typeFlag != NumTypeFlagSet.Nil;

            }
            return result;
        }
        /// <summary>
        /// Like CalcPlus, but a leading minus is computed as 0 minus the operand, so - 5 first
        /// reads 0 into tk and then subtracts 5, giving -5.
        /// </summary>
        public bool CalcMinus(Token tk)
        {
            Token p = null;
            Token n = null;

            bool result = true;

            if (tk.done == CalcState.csRaw)
            {
                result = GetTokenPtrs(tk, ref p, ref n);
                if (result)
                {
                    tk.Subf(p, n);
                    p.done = CalcState.csUsed;
                    n.done = CalcState.csUsed;
                }
                else
                {
                    if (n != null)
                    {
                        // Reading 0 first turns the unary case into an ordinary subtraction, so
                        // the result keeps whatever type handling Sub applies to its operand.
                        tk.Read(0);
                        tk.Sub(n);
                        n.done = CalcState.csUsed;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e103, tk.col, tk.row, tk.box);
                        return false;
                    }
                }
                tk.done = CalcState.csWorked;
                result = tk.typeFlag != NumTypeFlagSet.Nil;
            }
            return result;
        }

        /// <summary>
        /// Reached from pass 4 for every remaining Times, and from pass 3 only when the right
        /// operand has a unit or a prefix.
        /// </summary>
        public bool CalcTimes(Token tk)
        {
            return Calculate2(tk, OpId.Mul);
        }
        public bool CalcSlash(Token tk)
        {
            return Calculate2(tk, OpId.Slash);
        }
        public bool CalcDiv(Token tk)
        {
            return Calculate2(tk, OpId.Div);
        }
        public bool CalcMod(Token tk)
        {
            return Calculate2(tk, OpId.Mod);
        }
        public bool CalcMatrixMul(Token tk)
        {
            return Calculate2(tk, OpId.MatrixMul);
        }
        public bool CalcPower(Token tk)
        {
            return Calculate2(tk, OpId.Power);
        }
        public bool CalcStringConnector(Token tk)
        {
            return Calculate2(tk, OpId.oiStringConnect);
        }
        

        public bool CalcAndBit(Token tk)
        {
            return Calculate2(tk, OpId.AndBit);
        }
        public bool CalcOrBit(Token tk)
        {
            return Calculate2(tk, OpId.OrBit);
        }
        public bool CalcXorBit(Token tk)
        {
            return Calculate2(tk, OpId.XorBit);
        }

        /// <summary>
        /// Logical and, only for Boolean operands; either operand without the Bool type flag gives
        /// error e461 and leaves all tokens unconsumed.
        /// </summary>
        public bool CalcAndBool(Token tk)
        {
            Token p = null;
            Token n = null;

            bool result = true;

            // The error position is set before the raw check, so any message from AndBool is
            // placed at this operator even if it is reached a second time.
            Error.SetErrorPos(tk.col, tk.row, tk.box);
            if (tk.done == CalcState.csRaw)
            {
                result = GetTokenPtrs(tk, ref p, ref n);
                if (result)
                {
                    // Testing the flag with a bitwise and accepts any operand whose type set
                    // includes Bool, also when other flags are set with it.
                    if ((p.typeFlag & NumTypeFlagSet.Bool) != 0 && (n.typeFlag & NumTypeFlagSet.Bool) != 0)
                    {
                        tk.AndBool(p, n);
                        p.done = CalcState.csUsed;
                        n.done = CalcState.csUsed;
                        tk.done = CalcState.csWorked;
                        result = tk.typeFlag != NumTypeFlagSet.Nil;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e461, tk.col, tk.row, tk.box);
                        result = false;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Logical or with the same operand rule as CalcAndBool, reporting e462 when either side
        /// lacks the Bool flag.
        /// </summary>
        public bool CalcOrBool(Token tk)
        {
            Token p = null;
            Token n = null;

            bool result = true;

            Error.SetErrorPos(tk.col, tk.row, tk.box);
            if (tk.done == CalcState.csRaw)
            {
                result = GetTokenPtrs(tk, ref p, ref n);
                if (result)
                {
                    if ((p.typeFlag & NumTypeFlagSet.Bool) != 0 && (n.typeFlag & NumTypeFlagSet.Bool) != 0)
                    {
                        tk.OrBool(p, n);
                        p.done = CalcState.csUsed;
                        n.done = CalcState.csUsed;
                        tk.done = CalcState.csWorked;
                        result = tk.typeFlag != NumTypeFlagSet.Nil;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e462, tk.col, tk.row, tk.box);
                        result = false;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Handles a range a DotPair b with an optional colon and step c, and leaves in tk the
        /// number of steps between the ends: |b - a| / c, with c taken as 1 when absent. For 1 to 5
        /// that is 4, for 10 down to 4 with step 2 it is 3. CalcInitArray adds this count to the
        /// row length and later fills in the values.
        /// </summary>
        public bool CalcDotPair(MathList list, Token tk, bool pro)
        {
            Token a = null, b = null, c = null;
            bool status = GetTokenPtrs(tk, ref a, ref b);
            if (status)
            {
                // A named end point is resolved in place; a name holding a list is rejected with
                // e163 because a range needs scalar end points, and a parenthesis as an end point
                // gives e201.
                if (a.id == SymbolIdent.Name)
                {
                    status =FindIdentifier(null, list, ref a, pro);
                    if (status && ((a.typeFlag & NumTypeFlagSet.List) != 0))
                    {
                        Error.SetErrorMsg(EN.e163, a.col, a.row, a.box);
                        status = false;
                    }
                }
                else if (a.id == SymbolIdent.ParenthesisL)
                {
                    Error.SetErrorMsg(EN.e201, a.col, a.row, a.box);
                    status = false;
                }
            }

            if (status)
            {
                if (b.id == SymbolIdent.Name)
                {
                    status = FindIdentifier(null, list, ref b, pro);
                    if (status && ((b.typeFlag & NumTypeFlagSet.List) != 0))
                    {
                        Error.SetErrorMsg(EN.e163, b.col, b.row, b.box);
                        status = false;
                    }
                }
                else if (b.id == SymbolIdent.ParenthesisL)
                {
                    Error.SetErrorMsg(EN.e201, b.col, b.row, b.box);
                    status = false;
                }
            }

            if (status)
            {
                // A Colon right after b introduces the step; the token after it must exist and not
                // be the closing bracket, otherwise e478 is reported at the colon.
                if (b != null && b.next != null && b.next.id == SymbolIdent.Colon)
                {
                    c = b.next.next;
                    if (c != null && c.id != SymbolIdent.BracketR)
                    {
                        if (c.id == SymbolIdent.Name)
                        {
                            status = FindIdentifier(null, list, ref c, pro);
                        }
                        // The step token and the colon are consumed here so that neither is later
                        // read as an array element.
                        if (c != null) c.done = CalcState.csUsed;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e478, b.next.col, b.next.row, b.box);
                        status = false;
                    }
                    b.next.done = CalcState.csUsed;
                }
            }


            // When no step was given a fresh token holding 1 is used, so the division below is the
            // same for both forms.
            if (status && c == null)
            {
                c = new Token();
                c.Read(1);
            }
            if (status)
            {
                // The count is formed in tk itself: b - a, then its absolute value, then divided
                // by the step. Using the absolute value lets descending ranges produce a positive
                // count too; the direction is decided later by comparing a and b.
                tk.Subf(b, a);
                tk.Abs(tk);
                tk.Slashf(tk, c);
                // The end points become csWorked, not used, because CalcInitArray still reads them
                // as values: a is stored as the first element and b as the upper limit.
                a.done = CalcState.csWorked;
                b.done = CalcState.csWorked;
            }
            return status;
        }
        /// <summary>
        /// Builds an array literal from the tokens after tk in two passes over the same tokens. The
        /// first pass only measures: rows counts elements in the current row, cols keeps the
        /// longest row and klee counts semicolons. After allocating, the second pass writes the
        /// values. With klee semicolons the result is klee + 1 rows of cols cells; without any it
        /// is a flat list of rows cells. Example: [1,2;3] measures rows 1 and 2, gives a 2 by 2
        /// array and fills it as 1, 2 / 3, 0.
        /// </summary>
        public bool CalcInitArray(MathList list, Token tk, ref Token res, bool pro)
        {
            Token t, nbk, m, nx;
            int rows = 0;
            int cols = 0;
            int klee = 0;
            int depth;

            int p, q, r;
            int y, x;
            bool status = true;

            t = tk.next;
            // The scan ends at the closing bracket, at the end of a list cut by CalcBracket, or
            // once an error has cleared status.
            while (t != null && t.name != "]" && status)
            {
                if (t.id == SymbolIdent.DotPair)
                {
                    status = CalcDotPair(list, t, pro);
                    if (status)
                    {
                        // A range adds its step count. Its lower end was already counted as a
                        // single element, so 1 to 5 contributes 1 + 4 = 5 cells. The upper end,
                        // and the step when there is a colon, are then stepped over so they are
                        // not counted again.
                        rows += (int)t.Long;
                        t = t.next;
                        if (t.next != null && t.next.id == SymbolIdent.Colon)
                        {
                            t = t.next.next;
                        }
                    }
                }
                else if (t.id == SymbolIdent.Comma)
                {
                    t.done = CalcState.csUsed;
                }
                else if (t.id == SymbolIdent.Semicolon)
                {
                    // A semicolon closes the current row: its length updates the widest row and
                    // the counter starts again for the next row.
                    cols = Math.Max(rows, cols);
                    klee++;
                    rows = 0;
                    t.done = CalcState.csUsed;
                }
                else if (t.id == SymbolIdent.ParenthesisL)
                {
                    // A parenthesised expression counts as one element. Here it is only skipped up
                    // to its matching closing parenthesis, tracking nesting in depth; brackets
                    // inside are reported as not allowed. It is evaluated in the second pass.
                    depth = 1;
                    nbk = t;
                    t = t.next;
                    while (t != null && depth > 0)
                    {
                        if (t.id == SymbolIdent.ParenthesisR)
                        {
                            depth--;
                        }
                        else if (t.id == SymbolIdent.ParenthesisL)
                        {
                            depth++;
                        }
                        if (t.id == SymbolIdent.BracketL || t.id == SymbolIdent.BracketR)
                        {
                            RealTools.ArgError(t.col, t.row, t.box,
                            "Datenfelder sind hier nicht erlaubt",
                            "Arrays are not allowed here", t.name);
                        }
                        t = t.next;
                    }
                    // Running off the end without finding the matching parenthesis reports e176 at
                    // the opening one.
                    if (t == null)
                    {
                        Error.SetErrorMsg(EN.e176, nbk.col, nbk.row, nbk.box);
                        status = false;
                        break;
                    }
                    // After the skip t is the token behind the closing parenthesis, which must be
                    // a comma, a semicolon or the closing bracket. A semicolon also ends the row
                    // here, and a range directly after the parenthesis gives e201.
                    rows++;
                    if (t.id == SymbolIdent.Semicolon)
                    {
                        cols = Math.Max(rows, cols);
                        klee++;
                        rows = 0;
                        t.done = CalcState.csUsed;
                    }
                    if (t.id == SymbolIdent.DotPair)
                    {
                        Error.SetErrorMsg(EN.e201, nbk.col, nbk.row, nbk.box);
                        status = false;
                    }
                    if (t.id != SymbolIdent.Comma && t.id != SymbolIdent.Semicolon && t.id != SymbolIdent.BracketR)
                    {
                        Error.SetErrorMsg(EN.e176, t.col, t.row, t.box);
                        status = false;
                    }
                }
                else if (t.id == SymbolIdent.Value || t.id == SymbolIdent.Variable)
                {
                    // A literal or variable holding a list is reported as not allowed, yet it is
                    // still counted as one cell.
                    if ((t.typeFlag & NumTypeFlagSet.List) != 0)
                    {
                        RealTools.ArgError(t.col, t.row, t.box, "Datenfelder sind hier nicht erlaubt",
                            "Arrays are not allowed here", t.name);
                    }
                    t.done = CalcState.csWorked;
                    rows++;
                }
                else if (t.id == SymbolIdent.Name)
                {
                    // A name is resolved into t now, so the second pass can copy its value. A flat
                    // list contributes one cell per element, a list of lists is refused, and an
                    // unknown name is reported both by ArgError and as e157.
                    if (FindIdentifier(null, list, ref t, pro))
                    {
                        t.done = CalcState.csWorked;
                        if ((t.typeFlag & NumTypeFlagSet.List) != 0)
                        {
                            if (t.list != null && (t.list[0].typeFlag & NumTypeFlagSet.List) == 0)
                            {
                                rows += t.list.Count;
                            }
                            else
                            {
                                RealTools.ArgError(t.col, t.row, t.box,
                                "Mehrdimensionale Felder sind hier nicht erlaubt",
                                "Multidimensional fields are not allowed here", t.name);
                            }
                        }
                        else
                        {
                            rows++;
                        }
                    }
                    else
                    {
                        RealTools.ArgError(t.col, t.row, t.box, "Unbekannte Bezeichnung gefunden",
                        "Unknown identifier found", t.name);
                        Error.SetErrorMsg(EN.e157, tk.col, tk.row, tk.box);
                        status = false;
                    }
                }
                else if (t.id == SymbolIdent.Qualifier)
                {
                    // The qualifier and the token after it are consumed together, so the member
                    // name after the qualifier is not counted as a separate element.
                    t.done = CalcState.csUsed;
                    t = t.next;
                    t.done = CalcState.csUsed;
                }
                else
                {
                    // An apostrophe ends the literal, as in an index followed by a second index;
                    // any other token here is reported as e162.
                    if (t.id == SymbolIdent.Apostrophe)
                    {
                        break;
                    }
                    else
                    {
                        status = false;
                        Error.SetErrorMsg(EN.e162, t.col, t.row, t.box);
                        break;
                    }
                }
                t = t.next;
            }
            // The last row has no semicolon after it, so its length is compared with the widest
            // row only here.
            cols = Math.Max(rows, cols);

            if (Error.IsError)
                return false;


            // Only the length of the last row is checked, so [] and also [1;] with a trailing
            // semicolon both leave rows at 0 and give e180.
            if (rows == 0)
            {
                Error.SetErrorMsg(EN.e180,  t.col, t.row, t.box);
                return false;
            }

            // Every cell is created up front, so the second pass can Read into any position and
            // rows shorter than cols can be padded with zeros.
            if (klee > 0)
            {
                res.list = new List<Number>(new Number[klee + 1]);
                res.typeFlag = NumTypeFlagSet.List;
                for (p = 0; p <= klee; p++)
                {
                    res.list[p] = new Number();
                    if (cols > 0)
                    {
                        res.list[p].list = new List<Number>(new Number[cols]);
                        res.list[p].typeFlag = NumTypeFlagSet.List;
                        for (r = 0; r < cols; r++)
                        {
                            res.list[p].list[r] = new Number();
                            if (Number.IsUserBreak) return false;
                        }
                    }
                    else
                    {
                        res.list[p].list = null;
                    }
                }
            }
            else
            {
                // Without semicolons the literal is one flat row, one cell per counted element.
                if (rows > 0)
                {
                    res.list = new List<Number>(new Number[rows]);
                    res.typeFlag = NumTypeFlagSet.List;
                    for (p = 0; p < rows; p++)
                    {
                        res.list[p] = (Number)new Token();
                    }
                }
                else
                {
                    res.list = null;
                }
            }
            // y indexes the row and x the cell within it; the second pass walks the same tokens
            // again and must advance them exactly as the first pass counted them.
            y = 0;
            x = 0;
            t = tk.next;
            while (t != null && t.name != "]" && status)
            {
                // Expands a range into its values: m starts at the lower end, and each of the
                // t.Long steps adds (or subtracts) the step and stores the result. The lower end
                // itself is stored by its own token, so 1 to 5 writes 2, 3, 4, 5 after the 1.
                if (t.id == SymbolIdent.DotPair)
                {
                    m = new Token();
                    m.Read(t.prev);
                    nx = new Token();
                    // With a colon after the upper end, the step is the token after the colon; a
                    // zero step is reported as e110, because the step is also the divisor used in
                    // CalcDotPair.
                    if (t.next.next.id == SymbolIdent.Colon)  // a:b:c
                    {
                        nx.Read(t.next.next.next);
                        if (nx.Val == 0)
                        {
                            Error.SetErrorMsg(EN.e110, (t.next.col + 1), t.next.row, tk.box);
                        }
                    }
                    else
                    {
                        nx.Read(1);
                    }
                    // Ascending when the lower end is below the upper one; otherwise the values go
                    // down, so 10 to 4 with step 2 writes 8, 6, 4 after the 10. Equal ends give a
                    // count of 0 and write nothing.
                    if (Number.ALessB(t.prev, t.next))
                    {
                        if (klee > 0)
                        {
                            for (q = 1; q <= t.Long; q++)
                            {
                                m.Addf(m, nx);
                                res.list[y].list[x].Read(m);
                                res.list[y].list[x].col = t.col;
                                res.list[y].list[x].row = t.row;
                                res.list[y].list[x].box = t.box;
                                x++;
                            }
                        }
                        else
                        {
                            for (q = 1; q <= t.Long; q++)
                            {
                                m.Addf(m, nx);
                                res.list[x].Read(m);
                                res.list[x].col = t.col;
                                res.list[x].row = t.row;
                                res.list[x].box = t.box;
                                x++;
                            }
                        }
                    }
                    else
                    {
                        // The descending branch mirrors the ascending one, but subtracts the step
                        // on each iteration.
                        if (klee > 0)
                        {
                            for (q = 1; q <= t.Long; q++)
                            {
                                m.Subf(m, nx);
                                res.list[y].list[x].Read(m);
                                res.list[y].list[x].col = t.col;
                                res.list[y].list[x].row = t.row;
                                res.list[y].list[x].box = t.box;
                                x++;
                            }
                        }
                        else
                        {
                            for (q = 1; q <= t.Long; q++)
                            {
                                m.Subf(m, nx);
                                res.list[x].Read(m);
                                res.list[x].col = t.col;
                                res.list[x].row = t.row;
                                res.list[x].box = t.box;
                                x++;
                            }
                        }

                    }
                    // Moving t onto the upper end here, and past it at the bottom of the loop,
                    // keeps the upper end from also being stored as a separate element.
                    t.done = CalcState.csUsed;
                    t = t.next;
                    m = null;
                }
                else if (t.id == SymbolIdent.Value || t.id == SymbolIdent.Name)
                {
                    // A list value, such as a name resolved to a list in the first pass, is spread
                    // over consecutive cells, matching the count added in the first pass.
                    if ((t.typeFlag & NumTypeFlagSet.List) != 0)
                    {
                        for (r = 0; r < t.list.Count; r++)
                        {
                            if (klee > 0)
                            {
                                res.list[y].list[x].Read(t.list[r]);
                                res.list[y].list[x].col = t.col;
                                res.list[y].list[x].row = t.row;
                                res.list[y].list[x].box = t.box;
                            }
                            else
                            {
                                res.list[x].Read(t.list[r]);
                                res.list[x].col = t.col;
                                res.list[x].row = t.row;
                                res.list[x].box = t.box;
                            }
                            x++;
                        }
                    }
                    else
                    {
                        if (klee > 0)
                        {
                            res.list[y].list[x].Read(t);
                            res.list[y].list[x].col = t.col;
                            res.list[y].list[x].row = t.row;
                            res.list[y].list[x].box = t.box;
                        }
                        else
                        {
                            res.list[x].Read(t);
                            res.list[x].col = t.col;
                            res.list[x].row = t.row;
                            res.list[x].box = t.box;
                        }
                        x++;
                    }
                }
                else if (t.id == SymbolIdent.ParenthesisL)
                {
                    // The parenthesised element is now evaluated with CalcParenthesis into m and
                    // stored in one cell; a parenthesis already flagged as a list gives e190 and
                    // fills no cell. In a flat literal an element that evaluates to a list is
                    // reported as e191.
                    m = new Token();
                    if ((t.typeFlag & NumTypeFlagSet.List) != 0)
                    {
                        Error.SetErrorMsg(EN.e190, t.col, t.row, t.box);
                    }
                    else
                    {
                        bool comma = false;
                        if (klee > 0)
                        {
                            CalcParenthesis(list, t, ref m, false, ref comma);
                            res.list[y].list[x].Read(m);
                            res.list[y].list[x].col = t.col;
                            res.list[y].list[x].row = t.row;
                            res.list[y].list[x].box = t.box;
                        }
                        else
                        {
                            CalcParenthesis(list, t, ref m, false, ref comma);
                            res.list[x].Read(m);
                            res.list[x].col = t.col;
                            res.list[x].row = t.row;
                            res.list[x].box = t.box;
                            if ((m.typeFlag & NumTypeFlagSet.List) != 0)
                            {
                                Error.SetErrorMsg(EN.e191, t.col, t.row, t.box);
                            }
                        }
                        x++;
                    }
                    // The tokens up to the matching parenthesis are marked used, so none of them
                    // is read again as an element.
                    depth = 1;
                    t = t.next;
                    while (t != null && depth > 0)
                    {
                        if (t.id == SymbolIdent.ParenthesisR)
                        {
                            depth--;
                        }
                        else if (t.id == SymbolIdent.ParenthesisL)
                        {
                            depth++;
                        }
                        t.done = CalcState.csUsed;
                        t = t.next;
                    }
                    m = null;
                    // When a semicolon follows directly, the row ends here. The bottom of the loop
                    // then steps over that semicolon, so the padding branch below does not run for
                    // it.
                    if (t.id == SymbolIdent.Semicolon)
                    {
                        y++;
                        x = 0;
                    }
                }
                else if (t.id == SymbolIdent.Semicolon)
                {
                    // Pads the rest of a shorter row with zeros before moving on to the next row;
                    // in the [1,2;3] example the second row gets its zero after the loop.
                    while (x < cols)
                    {
                        res.list[y].list[x].Read(0);
                        res.list[y].list[x].col = t.col;
                        res.list[y].list[x].row = t.row;
                        res.list[y].list[x].box = t.box;
                        x++;
                    }
                    x = 0;
                    y++;

                }
                else
                {
                    if (t.id == SymbolIdent.Apostrophe)
                    {
                        break;
                    }
                    // A qualifier skips its member token; a colon moves onto the step value, which
                    // the bottom of the loop then consumes.
                    switch (t.id)
                    {
                        case SymbolIdent.Qualifier:
                            t.done = CalcState.csUsed;
                            t = t.next;
                            break;
                        case SymbolIdent.Colon:
                            if (t.next != null)
                            {
                                t = t.next;
                            }
                            break;
                    }
                }
                // t can become null after one of the skips above, when the list ends without a
                // closing bracket.
                if (t == null)
                {
                    Error.UseErrorPos(EN.e110);
                    break;
                }
                t.done = CalcState.csUsed;
                t = t.next;
            }
            if (t != null) t.done = CalcState.csUsed;
            // Pads the last row; its length was never closed by a semicolon.
            while (x < cols)
            {
                res.list[y].list[x].Read(0);
                x++;
            }
            status = !Error.IsError;
            if (status)
            {
                res.typeFlag = NumTypeFlagSet.List;
                // The literal token takes the whole array as its value and becomes csWorked, so
                // Calc sees the bracket as one operand.
                tk.Read(res);
                tk.done = CalcState.csWorked;
            }
            return status;
        }
        /// <summary>
        /// Computes a definite integral as a sum. KWTools.Interpreter first evaluates the function
        /// into n, which then holds sampled values in n.list and the limits under the function's
        /// name plus a and plus b. The result is (b - a) / IPRE times the sum of the samples, with
        /// IPRE looked up in list. Example: limits 0 and 1, IPRE 4, samples 0, 0.25, 0.5, 0.75 give
        /// 0.25 times 1.5 = 0.375.
        /// </summary>
        public bool CalcIntegral(MathList list, ref Token n, Token v)
        {
            int i;
            Token w = new Token();

            Token s = new Token();

            Token a, b;
            string name = "";

            bool success = KWTools.Interpreter(list, ref n, v);

            if (success)
            {
                name = n.name;
                // The limit tokens are found inside n by name, so a function named f uses the
                // entries fa and fb.
                a = ListTools.FindToken(n, name + "a");
                b = ListTools.FindToken(n, name + "b");
                s.Subf(b, a);
                s.Slashf(s, list.SearchToken("IPRE", false));
                w.Read(0);

                for (i = 0; i < n.list.Count; i++)
                {
                    // The running sum is passed in as a new Number built from w, so the left
                    // operand is a separate object from w, the target of Addf.
                    w.Addf(new Number(w), n.list[i]);

                }
                n.Mulf(w, s);
            }


            return success;
        }

        /// <summary>
        /// Evaluates a bracket as an array literal. It scans for the closing bracket or an
        /// apostrophe and cuts the list there, then calls CalcInitArray on the bracket alone.
        /// tk.prev is cleared for the duration, so nothing inside can reach tokens to the left of
        /// the bracket; both links are restored before returning.
        /// </summary>
        public bool CalcBracket(MathList list, Token tk, ref Token res, bool pro)
        {
            Token t, prevt, nextt, lastt;
            bool retvalue = true;

            prevt = tk.prev;
            tk.prev = null;
            lastt = null;
            t = tk.next;
            while (t != null)
            {
                if (t.id == SymbolIdent.BracketR || t.id == SymbolIdent.Apostrophe) break;
                lastt = t;
                t = t.next;
            }
            if (t != null && (t.id == SymbolIdent.BracketR || t.id == SymbolIdent.Apostrophe))
            {
                tk.done = CalcState.csUsed;
                nextt = t.next;
                // Cutting the link after the closing token bounds the two passes of CalcInitArray
                // and its nested calls; nextt restores the link right after.
                t.next = null;
                t.done = CalcState.csUsed;
                retvalue = CalcInitArray(list, tk, ref res, pro);
                t.next = nextt;
            }
            else
            {
                // No closing token: e202 is reported at the last token inside, or at the bracket
                // itself when nothing follows it.
                if (lastt == null) lastt = tk;
                Error.SetErrorMsg(EN.e202, lastt.col, lastt.row, lastt.box);
                retvalue = false;
            }

            tk.prev = prevt;
            return retvalue;
        }
        /// <summary>
        /// Evaluates the tokens between tk and its matching closing parenthesis as an expression of
        /// their own and leaves the value in res. klee counts nesting, so in (a*(b+c)) the scan
        /// stops only at the outer closing parenthesis. As in CalcBracket, the left link is removed
        /// and the right link cut for the duration. retvalue is never changed from true, so callers
        /// learn of failures through Error.IsError.
        /// </summary>
        public bool CalcParenthesis(MathList list, Token tk, ref Token res, bool pro, ref bool comma)
        {
            Token t, prevt, nextt;
            int klee;
            bool retvalue = true;

            prevt = tk.prev;
            tk.prev = null;
            klee = 1;
            t = tk.next;
            while (t != null && klee > 0)
            {
                if (t.id == SymbolIdent.ParenthesisR)
                {
                    klee--;
                }
                else if (t.id == SymbolIdent.ParenthesisL)
                {
                    klee++;
                }
                // t stays on the matching closing parenthesis instead of moving past it, because
                // the link after that token is what gets cut.
                if (klee > 0) t = t.next;
            }
            if (t != null && t.id == SymbolIdent.ParenthesisR)
            {
                tk.done = CalcState.csUsed;
                nextt = t.next;
                // Both parentheses are marked used before evaluating, so the enclosed Calc and
                // every later pass see only the inner tokens.
                t.next = null;
                t.done = CalcState.csUsed;
                // An opener named "[" is tried as an array literal first; only when that attempt
                // fails is the enclosed part evaluated as an ordinary expression by Calc.
                if (tk.name != "[" || !CalcInitArray(list, tk, ref res, pro))
                {
                    Calc(list, tk.next, ref res, pro);
                }
                t.next = nextt;
            }

            tk.prev = prevt;
            return retvalue;
        }
        /// <summary>
        /// Uses the same scan as CalcParenthesis, but while comma is set, the first comma met also
        /// lowers the nesting count. It clears comma and sets comma2, and reaching it while still
        /// nested records e161. With comma2 set the enclosed part is evaluated even when no closing
        /// parenthesis ends the scan.
        /// </summary>
        public bool xxxCalcParenthesis(MathList list, Token tk, ref Token res, bool pro, ref bool comma)
        {
            Token t, prevt, nextt;
            int klee;
            bool comma2 = false;
            bool retvalue = true;

            prevt = tk.prev;
            tk.prev = null;
            klee = 1;
            t = tk.next;
            while (t != null && klee > 0)
            {
                if (t.id == SymbolIdent.ParenthesisR)
                {
                    klee--;
                }
                else if (t.id == SymbolIdent.ParenthesisL)
                {
                    klee++;
                }
                else if (t.id == SymbolIdent.Comma && comma)
                {
                    klee--;
                    comma = false;
                    comma2 = true;
                    if (klee != 0)
                    {
                        Error.SetErrorMsg(EN.e161, t.col, t.row, t.box);
                    }
                }
                if (klee > 0) t = t.next;
            }
            if (t != null && t.id == SymbolIdent.ParenthesisR || comma2)
            {
                tk.done = CalcState.csUsed;
                nextt = t.next;
                t.next = null;
                t.done = CalcState.csUsed;
                if (tk.name != "[" || !CalcInitArray(list, tk, ref res, pro))
                {
                    Calc(list, tk.next, ref res, pro);
                }
                t.next = nextt;
            }

            tk.prev = prevt;
            return retvalue;
        }
        /// <summary>
        /// Applies an index list to the list value v and stores the selection in n. The bracket
        /// after n is evaluated with CalcBracket, and each entry is a 1-based position: with v =
        /// [10, 20, 30], [3, 1] gives [30, 10]. A single index gives the scalar 20 for [2]. A
        /// position below 1 or past the end reports e179 and stops. A non-list v gives e216.
        /// </summary>
        public bool ReadQualifier(MathList list, ref Token n, Token v)
        {
            Token timeout, t, tt, newone;
            Number single;
            bool success = false;
            int i;

            if ((v.typeFlag & NumTypeFlagSet.List) != 0)
            {
                if (n.next != null)
                {
                    timeout = new Token();
                    // Positions are evaluated as an array literal into a temporary token, so
                    // ranges work here too: [1 to 2] selects the first two entries.
                    if (CalcBracket(list, n.next, ref timeout, false))
                    {
                        n.next.done = CalcState.csUsed;
                        n.typeFlag = NumTypeFlagSet.List;
                        n.list = new List<Number>(new Number[timeout.list.Count]);
                        for (i = 0; i < timeout.list.Count; i++)
                        {
                            // Subtracting 1 converts the 1-based index to the 0-based list
                            // position; the range test uses that shifted value, so index 0 is
                            // rejected as well as indices past the end.
                            long lv = timeout.list[i].Long - 1;
                            if (lv < v.list.Count && lv >= 0)
                            {
                                n.list[i] = new Number();
                                n.list[i].Read(v.list[(int)timeout.list[i].Long - 1]);
                            }
                            else
                            {
                                Error.SetErrorMsg(EN.e179, n.col, n.row, n.box);
                                return false;
                            }
                        }
                        success = true;
                        // A one-element selection is collapsed to the element itself through a
                        // separate Number, so n no longer counts as a list.
                        if (n.list.Count == 1)
                        {
                            single = new Number();
                            single.Read(n.list[0]);
                            n.Read(single);
                            single = null;

                        }
                        // Scans past the index bracket for an apostrophe. If a token that is not
                        // yet used directly follows one, t is moved back onto that apostrophe,
                        // which starts a second index list.
                        t = n.next;
                        while (t != null)
                        {
                            if (t.id == SymbolIdent.BracketR) break;
                            t = t.next;
                            if (t.done != CalcState.csUsed && t.prev.id == SymbolIdent.Apostrophe)
                            {
                                t = t.prev;
                                break;
                            }
                        }
                        // For a second index n.next is pointed at the apostrophe for the recursive
                        // call, which then treats the apostrophe as the opener of its index list.
                        // The old links are kept in tt and newone and restored afterwards.
                        if (t != null && t.id == SymbolIdent.Apostrophe)
                        {
                            bool dotrans = false;
                            tt = n.next;
                            n.next = t;
                            newone = t.prev;
                            t.prev = n;
                            timeout = new Token();
                            // A nested selection is transposed before the second index and
                            // transposed back afterwards when the result is still nested, so the
                            // index after the apostrophe selects along the other dimension.
                            if (n.list != null && n.list[0].list != null)
                            {
                                Token testnode = new Token();
                                testnode.Read(n);
                                timeout.Transpose(n);
                                dotrans = true;
                                testnode = null;
                            }
                            else
                            {
                                timeout.Read(n);
                            }
                            success = ReadQualifier(list, ref n, timeout);
                            if (dotrans && (n.list != null) && n.list[0].list != null)
                            {
                                Token inittoken = new Token();
                                inittoken.Read(n);
                                n.Transpose(inittoken);
                                inittoken = null;
                            }
                            timeout = null;
                            n.next = tt;
                            t.prev = newone;
                        }
                    }
                }
            }
            else
            {
                Error.SetErrorMsg(EN.e216, n.col, n.row, n.box);
            }
            return success;
        }
        /// <summary>
        /// Decides which definition a name refers to when the list holds several with the same
        /// name. Prefix tokens skip the check and pass. For the rest, the name is converted to a
        /// TChar array and compared by the overload below.
        /// </summary>
        public bool CheckOverload(ref Token v, Token n)
        {
            TChar[] xs = new TChar[64];
            bool res = false;

            if ((n.flags & TokenFlagSet.IsPrefix) != 0)
            {
                return true;
            }
            if (n != null)
            {
                ListTools.StrToX(n.name, ref xs);
                res = CheckOverload(ref v, xs, n);
            }
            return res;

        }

        /// <summary>
        /// Looks at v and every later token with the same name. A definition flagged System wins:
        /// if exactly one carries the flag, v is moved to it and true is returned. Two System
        /// definitions, or further plain definitions with none flagged System, return false. A name
        /// defined only once returns true unchanged.
        /// </summary>
        public bool CheckOverload(ref Token v, TChar[] xs, Token errPos)
        {
            Token t, pos, next;
            bool res = true;

            if ((v.flags & TokenFlagSet.System) != 0)
            {
                pos = v;
            }
            else
            {
                pos = null;
            }

            // next remembers whether any later same-named token exists at all; the loop itself
            // only tracks System tokens.
            t = ListTools.FindToken(v.next, xs);
            next = t;
            while (t != null)
            {
                if ((t.flags & TokenFlagSet.System) != 0)
                {
                    if (pos != null)
                    {
                        return false;
                    }
                    else
                    {
                        pos = t;
                    }
                }
                t = ListTools.FindToken(t.next, xs);
            }
            if (pos != null)
            {
                v = pos;
            }
            else if (next != null)
            {
                return false;
            }
            return res;
        }
        public bool ReadTextExtention(Box pp, ref Token n)
        {
            bool success = true;
            return success;
        }
        public bool ReadPhpScript(Box pp, MathList list, ref Token n)
        {
            return false;
        }
        /// <summary>
        /// Resolves the name token n to a value and writes it into n. Lookup goes through the
        /// current list, then upper-case system functions among the constants, then the parent
        /// list. A variable is computed on first use, functions and system functions are called,
        /// and box names give access to a box's members. Success or failure is the return value,
        /// with details in Error. pPage is non-null only when resolving a member of another box.
        /// </summary>
        public bool FindIdentifier(Box pPage, MathList list, ref Token n, bool pro)
        {
            Token t, tt;
            string tn = "";
            bool result = false;
            bool ret;
            Box bb;
            string helpxy = "";
            Box helpbox = null;

            t = list.SearchToken(n.name, (n.flags & TokenFlagSet.IsPrefix) != 0);
            if (t == null)
            {
                // The constant table is searched by the upper-case name, and a hit there is kept
                // only when it is a system function.
                tn = n.name.ToUpper();
                t = ListTools.FindToken(list.GetFirstConst(), tn);
                if (t != null && t.id != SymbolIdent.SysFunction) t = null;
            }
            if (t == null && list.parent != null)
            {
                t = list.parent.SearchToken(n.name, (n.options & NumberOptionsFlagSet.IsPrefix) != 0);
            }
            if (t != null)
            {
                // A definition flagged Removed is reported as e118 instead of being used.
                if ((t.flags & TokenFlagSet.Removed) != 0)
                {
                    Error.SetErrorMsg(EN.e118, n.col, n.row, n.box);
                    return false;
                }
                // A forward declaration is replaced by the token it refers to; one that was never
                // filled in gives e472.
                if(t.id == SymbolIdent.Forward)
                {
                    if(t.reference == null)
                    {
                        Error.SetErrorMsg(EN.e472,n.col,0,n.box);
                        return false;
                    }
                    t = t.reference;
                }
                // In the grid list a function name used without the Function flag still gives
                // e493, but resolution continues.
                if (list == ListTools.gridList)
                    if (t.id == SymbolIdent.Function)
                        if ((n.flags & TokenFlagSet.Function) == 0)
                            Error.SetErrorMsg(EN.e493, n.col, n.row, n.box);

                // Duplicate definitions are checked only when pro is false. Outside the Free
                // version CheckOverload may redirect t to the System definition. In the Free
                // version any later definition with the same name is reported as e165.
                if (!pro)
                {
                    if (Global.versionCtrl != VersionsControl.Free)
                    {
                        if (!CheckOverload(ref t, n))
                        {
                            Error.SetErrorMsg(EN.e165, n.col, n.row, n.box);
                            return false;
                        }
                    }
                    else
                    {
                        tt = ListTools.FindToken(t.next, n.name);
                        if (tt != null)
                        {
                            Error.SetErrorMsg(EN.e165, n.col, n.row, n.box);
                            return false;
                        }
                    }
                }
                if (t.id == SymbolIdent.Variable)
                {
                    // Nil means the variable has not been computed yet: its defining tokens in
                    // subList are evaluated now with t itself as the result, so later uses read
                    // the stored value. NumberTools.newDimension is saved in ret and set from the
                    // NoAssign flag only for this evaluation.
                    if (t.typeFlag == NumTypeFlagSet.Nil)
                    {
                        ret = NumberTools.newDimension;

                        NumberTools.newDimension = (t.flags & TokenFlagSet.NoAssign) != 0;
                        t.flags |= TokenFlagSet.Bussy;
                        // blocks variable self-reset ..| a = arccos(a)

                        if (pPage != null)
                        {
                            // While a member of another box is computed, the error page is
                            // switched to that box and restored afterwards, so errors in the
                            // definition are reported against pPage.
                            Error.GetErrorPage(ref helpbox, ref helpxy);
                            Error.SetErrorPage(pPage, pPage.SpaceName);
                        }
                        result = Calc(list, t.subList, ref t, false);
                        if (pPage != null)
                        {
                            Error.SetErrorPage(helpbox, helpxy);
                        }

                        t.flags &= ~TokenFlagSet.Bussy;

                        NumberTools.newDimension = ret;
                    }
                    // A variable holding a class object, followed by a qualifier, is read as a
                    // member access; otherwise a set value is copied into n, or indexed when n
                    // carries the Qualifier flag.
                    if (t.MathClassObj != null && n.next != null && n.next.id == SymbolIdent.Qualifier)
                    {
                        result = ReadClassProperty(ref n, t);
                    }
                    else if (t.typeFlag != NumTypeFlagSet.Nil)
                    {
                        if ((n.flags & TokenFlagSet.Qualifier) != 0)
                        {
                            result = ReadQualifier(list, ref n, t);
                        }
                        else
                        {
                            n.Read(t);
                            result = true;
                        }
                    }
                    else if (t.typ == SymbolType.stDefine)
                    {
                        // A define-type variable with no value reads as 0; any other unset
                        // variable is an unknown value, e157.
                        n.Read(0);
                        result = true;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e157, n.col, n.row, n.box);
                    }
                }
                else if (t.id == SymbolIdent.SysFunction)
                {
                    result = CallSysFunction(list, ref n);
                }
                else if (t.id == SymbolIdent.Function)
                {
                    // A user function is run through the interpreter, or summed by CalcIntegral
                    // when the call is marked Integral; in both cases n becomes worked. A failure
                    // without its own message gets e110 at the current error position.
                    if ((n.flags & TokenFlagSet.Integral) != 0)
                    {
                        result = CalcIntegral(list, ref n, t);
                        n.done = CalcState.csWorked;
                    }
                    else
                    {
                        result = KWTools.Interpreter(list, ref n, t);
                        n.done = CalcState.csWorked;
                    }
                    if (!result)
                    {
                        Error.UseErrorPos(EN.e110);
                    }

                }
            }
            else
            {
                // Not found as a symbol: the name may be a box. A qualifier after a program, class
                // or flow box resolves the member in that box's own math list. A database table or
                // text box is read directly, and any other box type is e199.
                bb = Box.FindNamedBox(n.name);
                if (bb != null)
                {
                    if (n.next != null && n.next.id == SymbolIdent.Qualifier)
                    {
                        if ((bb.boxType == BoxType.Program)
                            || (bb.boxType == BoxType.Class)
                            || (bb.boxType == BoxType.Flow))
                        {
                            if (n.next.next != null)
                            {
                                // The member token points back to the box-name token before the
                                // recursive lookup, which also passes bb as pPage.
                                n.next.next.reference = n;
                                result = FindIdentifier(bb, bb.BoxMathList, ref n.next.next, pro);
                                if (result)
                                {
                                    // On success the box-name token takes the member's value and
                                    // becomes worked, while the qualifier and the member name are
                                    // consumed, so the pair evaluates as one operand.
                                    n.Read(n.next.next);
                                    n.next.next.done = CalcState.csUsed;
                                    n.next.done = CalcState.csUsed;
                                    n.done = CalcState.csWorked;

                                }
                                else
                                {
                                    Error.SetErrorMsg(EN.e102, n.next.next.col, n.next.next.row, n.next.next.box);
                                }
                            }
                        }
                        else if (bb.boxType == BoxType.Php)
                        {
                            result = ReadPhpScript(bb, list, ref n);
                        }
                    }
                    else if (bb.boxType == BoxType.DBTable)
                    {
                        ReadDBTable(bb, ref n);
                        result = true;
                    }
                    else if (bb.boxType == BoxType.Text)
                    {
                        result = ReadTextExtention(bb, ref n);
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e199, n.col, n.row, n.box);
                    }
                }
                else
                {
                    // Last, the name is compared with the registered classes. A class name returns
                    // false without a message here; any other name is e102, unknown identifier.
                    string name = n.name;
                    var classNr = Array.FindIndex(classList.ToArray(), item => item.name == name);
                    if (classNr < 0)
                    {
                        if (list != null && list.parent != null)
                        {
                            Error.SetErrorMsg(EN.e102, n.col, n.row, n.box);
                        }
                        else
                        {
                            // At top level, and for a token on a row other than 0, the error page
                            // is cleared before reporting e102.
                            if (n.row != 0) Error.SetErrorPage(null, "");
                            Error.SetErrorMsg(EN.e102, n.col, n.row, n.box);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The member is matched by exact, case-sensitive name, a symbol (Greek) name by its letter
        /// (α), and an unset member gives Nil. With no token after the qualifier, the method returns
        /// true and leaves n unchanged.
        /// </summary>
        private bool ReadClassProperty(ref Token n, Token v)
        {
            if (n.next.next != null)
            {
                string key = Tools.AsciiToUnicode(n.next.next.name);
                NamedNumber nn = v.MathClassObj.names.Find(x => x.name.Equals(key));
                if (nn != null)
                {
                    if (nn.Value != null)
                    {
                        n.Read(nn.Value);
                    }
                    else
                    {
                        n.SetNil();
                    }
                    // The qualifier and member name are consumed and n is marked worked, so later
                    // passes treat the access as one value.
                    n.next.next.done = CalcState.csUsed;
                    n.next.done = CalcState.csUsed;
                    n.done = CalcState.csWorked;
                }
                else
                {
                    Error.SetErrorMsg(EN.e102, n.next.next.col, n.next.next.row, n.next.next.box);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shared by every ProCalc instance; FindIdentifier only reads it to tell class names from
        /// unknown identifiers.
        /// </summary>
        public static List<RClass> classList = new List<RClass>();
        /// <summary>
        /// Returns the token that ends the current argument: the first comma outside both
        /// parentheses and brackets, or the closing parenthesis of the call, seen as a closing
        /// parenthesis met at nesting 0. For f(a, [1,2], (b,c)) starting after the opening
        /// parenthesis it finds the comma after a; from there it skips the commas inside [ ] and (
        /// ) and stops at the final closing parenthesis. Null means the list ended first.
        /// </summary>
        private Token FindParameterSeperator(Token tk)
        {
            int brackets = 0;
            int parenthesis = 0;
            for (; tk != null; tk = tk.next)
            {
                if (tk.id == SymbolIdent.BracketL)
                {
                    brackets++;
                }
                else if (tk.id == SymbolIdent.BracketR)
                {
                    brackets--;
                }
                else if (tk.id == SymbolIdent.ParenthesisL)
                {
                    parenthesis++;
                }
                else if (tk.id == SymbolIdent.ParenthesisR)
                {
                    if (parenthesis == 0)
                    {
                        return tk;
                    }
                    parenthesis--;
                }
                else if (tk.id == SymbolIdent.Comma && parenthesis == 0 && brackets == 0)
                {
                    return tk;
                }
            }

            return null;
        }

        /// <summary>
        /// Evaluates each argument of a multi-argument function into the list temp, then dispatches
        /// on tk.id, and the called routine writes its result into tk. Each argument is evaluated
        /// by turning its closing comma into ")" for CalcParenthesis, then into "(" so it opens the
        /// next argument. The previous separator is restored to "," on the next round. For f(1,
        /// 2+3), temp becomes [1, 5].
        /// </summary>
        public void CallMultiParameterMathFunction(MathList list, Token tk)
        {
            Token n, o = null, sep = null, last = null, lastsep = null;
            Number lastComma = null;

            // comma is handed to CalcParenthesis by reference; in the version shown it only passes
            // the flag on.
            bool comma = true;
            bool success = true;

            bool tst = true;

            List<Number> temp = new List<Number>();

            if (tk.next != null)
            {
                if (tk.next.id == SymbolIdent.ParenthesisL)
                {
                    // A parenthesis that is already consumed means the arguments were evaluated
                    // before, so collection is skipped and dispatch runs with an empty temp.
                    if (tk.next.done != CalcState.csUsed)
                    {
                        last = tk.next;
                        // Argument collection stops after 20 rounds, so at most 20 arguments are
                        // read; a call with more never reaches its closing parenthesis here.
                        for (int p = 0; p < 20; p++)
                        {
                            sep = last;
                            last = FindParameterSeperator(sep.next);
                            if (last != null)
                            {
                                Token res = new Token();
                                temp.Add(res);
                                if (last.id == SymbolIdent.Comma)
                                {
                                    // Renaming the comma to ")" makes CalcParenthesis stop there
                                    // and evaluate just this argument; the rename to "(" right
                                    // after makes the same token the opener the next round passes
                                    // as sep.
                                    last.id = SymbolIdent.ParenthesisR;
                                    last.name = ")";
                                    success = CalcParenthesis(list, sep, ref res, false, ref comma);
                                    last.id = SymbolIdent.ParenthesisL;
                                    last.name = "(";
                                    // The separator from the previous round is only now restored
                                    // to a comma, because until this round it served as the opener
                                    // of the argument just evaluated.
                                    if (lastsep != null)
                                    {
                                        lastsep.name = ",";
                                        lastsep.id = SymbolIdent.Comma;
                                    }
                                    lastsep = last;
                                    res.col = sep.col;
                                    res.row = sep.row;
                                    res.box = sep.box;
                                    // A copy of the last separator keeps its position for the e234
                                    // message, in case no further separator is found.
                                    lastComma = last.Clone();
                                }
                                else
                                {
                                    success = CalcParenthesis(list, sep, ref res, false, ref comma);
                                    res.col = sep.col;
                                    res.row = sep.row;
                                    res.box = sep.box;
                                    if (lastsep != null)
                                    {
                                        lastsep.name = ",";
                                        lastsep.id = SymbolIdent.Comma;
                                        lastsep = null;
                                    }
                                    // The final argument ends at the real closing parenthesis; o
                                    // is the token after it, where the consumption loop at the end
                                    // stops.
                                    o = last.next;
                                    break;
                                }
                            }
                            else
                            {
                                // No separator found: the argument list is unterminated, and e234
                                // points one column past the last comma, or just past the function
                                // name when there was none.
                                if (lastComma != null)
                                {
                                    Error.SetErrorMsg(EN.e234, lastComma.col + 1, lastComma.row, tk.box);
                                }
                                else
                                {
                                    Error.SetErrorMsg(EN.e234, tk.col + tk.name.Length, tk.row, tk.box);
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        success = true;
                    }

                }
                else
                {
                    Error.SetErrorMsg(EN.e119, tk.col + tk.name.Length, tk.row, tk.box);
                }
                // Moves the error position to just past the opening parenthesis, so messages from
                // the function routines below point into the argument list.
                Error.SetErrorPos(tk.next.col + 1, tk.next.row, tk.next.box);
            }
            else
            {
                // Missing open parenthesis
                Error.SetErrorMsg(EN.e119, tk.col, tk.row, tk.box);
            }
            // Every case writes its result into tk from the argument list. Some routines return a
            // flag that is stored in tst or success, but the method itself returns nothing, so
            // callers rely on Error for failures.
            switch (tk.id)
            {
                case SymbolIdent.RedTest: success = tk.RedTest(temp); break;
                case SymbolIdent.DuoTest: success = tk.DuoTest(temp); break;
                case SymbolIdent.ACosX: tk.ACosX(temp); break;
                case SymbolIdent.ACotX: tk.ACotX(temp); break;
                case SymbolIdent.ACscX: tk.ACscX(temp); break;
                case SymbolIdent.ASecX: tk.ASecX(temp); break;
                case SymbolIdent.ASinX: tk.ASinX(temp); break;
                case SymbolIdent.ATanX: tk.ATanX(temp); break;
                case SymbolIdent.CosX: tk.CosX(temp); break;
                case SymbolIdent.CotX: tk.CotX(temp); break;
                case SymbolIdent.CscX: tk.CscX(temp); break;
                case SymbolIdent.SecX: tk.SecX(temp); break;
                case SymbolIdent.SincX: tk.SincX(temp); break;
                case SymbolIdent.SinX: tk.SinX(temp); break;
                case SymbolIdent.TanX: tk.TanX(temp); break;
                case SymbolIdent.ACoshX: tk.ACoshX(temp); break;
                case SymbolIdent.ACothX: tk.ACothX(temp); break;
                case SymbolIdent.ACschX: tk.ACschX(temp); break;
                case SymbolIdent.ASechX: tk.ASechX(temp); break;
                case SymbolIdent.ASinhX: tk.ASinhX(temp); break;
                case SymbolIdent.ATanhX: tk.ATanhX(temp); break;
                case SymbolIdent.CoshX: tk.CoshX(temp); break;
                case SymbolIdent.CothX: tk.CothX(temp); break;
                case SymbolIdent.CschX: tk.CschX(temp); break;
                case SymbolIdent.SechX: tk.SechX(temp); break;
                case SymbolIdent.SinhX: tk.SinhX(temp); break;
                case SymbolIdent.TanhX: tk.TanhX(temp); break;
                case SymbolIdent.DDB: tst = tk.FinanceDDB(temp); break;
                case SymbolIdent.FV: tst = tk.FinanceFV(temp); break;
                case SymbolIdent.IPmt: tst = tk.FinanceIPmt(temp); break;
                case SymbolIdent.IRR: tst = tk.FinanceIRR(temp); break;
                case SymbolIdent.MIRR: tst = tk.FinanceMIRR(temp); break;
                case SymbolIdent.NPer: tst = tk.FinanceNPer(temp); break;
                case SymbolIdent.NPV: tst = tk.FinanceNPV(temp); break;
                case SymbolIdent.Pmt: tst = tk.FinancePmt(temp); break;
                case SymbolIdent.PPmt: tst = tk.FinancePPmt(temp); break;
                case SymbolIdent.PV: tst = tk.FinancePV(temp); break;
                case SymbolIdent.Rate: tst = tk.FinanceRate(temp); break;
                case SymbolIdent.SLN: tst = tk.FinanceSLN(temp); break;
                case SymbolIdent.SYD: tst = tk.FinanceSYD(temp); break;
                case SymbolIdent.Incl: tk.Incl(temp); break;
                case SymbolIdent.Embed: tk.Embed(temp); break;
                case SymbolIdent.Excl: tk.Excl(temp); break;
                case SymbolIdent.Shl: tk.Shl(temp); break;
                case SymbolIdent.Shr: tk.Shr(temp); break;
                case SymbolIdent.AndBit: tk.AndBitf(temp); break;
                case SymbolIdent.AndBitX: tk.AndBitX(temp); break;
                case SymbolIdent.OrBit: tk.OrBitf(temp); break;
                case SymbolIdent.OrBitX: tk.OrBitX(temp); break;
                case SymbolIdent.XorBit: tk.XorBitf(temp); break;
                case SymbolIdent.XorBitX: tk.XorBitX(temp); break;
                case SymbolIdent.Combi: tk.Combi(temp); break;
                case SymbolIdent.Combir: tk.Combir(temp); break;
                case SymbolIdent.Add2: tk.Add2(temp); break;
                case SymbolIdent.Div2: tk.Div2(temp); break;
                case SymbolIdent.Mul2: tk.Mul2(temp); break;
                case SymbolIdent.Sub2: tk.Sub2(temp); break;
                case SymbolIdent.Pow: tk.Pow(temp); break;
                case SymbolIdent.Rnd: tk.Rnd(temp); break;
                case SymbolIdent.RndFloat: tk.Rndf(temp); break;
                case SymbolIdent.URnd: tk.URnd(temp); break;

                case SymbolIdent.Append: tst = tk.Append(temp); break;
                case SymbolIdent.Clip: tst = tk.Clip(temp); break;
                case SymbolIdent.DSort: tst = tk.DSort(temp); break;
                case SymbolIdent.Join: tst = tk.Join(temp); break;
                case SymbolIdent.Fill: tst = tk.Fill(temp); break;
                case SymbolIdent.Flat: tst = tk.Flat(temp); break;
                case SymbolIdent.GetAt: tst = tk.GetAt(temp); break;
                case SymbolIdent.GetCol: tst = tk.GetCol(temp); break;
                case SymbolIdent.GetRow: tst = tk.GetRow(temp); break;
                case SymbolIdent.GetRect: tst = tk.GetRect(temp); break;
                case SymbolIdent.Insert: tst = tk.Insert(temp); break;
                case SymbolIdent.LowToZero: tst = tk.LowToZero(temp); break;
                case SymbolIdent.SMin: tst = tk.Min(temp); break;
                case SymbolIdent.SMax: tst = tk.Max(temp); break;
                case SymbolIdent.New: tst = tk.New(temp); break;
                case SymbolIdent.Patt: tst = tk.Patt(temp); break;

                case SymbolIdent.RemCol: tst = tk.RemCol(temp); break;
                case SymbolIdent.Remove: tst = tk.Remove(temp); break;
                case SymbolIdent.RemRow: tst = tk.RemRow(temp); break;
                case SymbolIdent.Reverse: tst = tk.Reverse(temp); break;
                case SymbolIdent.Scale: tst = tk.Scale(temp); break;
                case SymbolIdent.SetAt: tst = tk.SetAt(temp); break;
                case SymbolIdent.Sort: tst = tk.Sort(temp); break;
                case SymbolIdent.Split: tst = tk.Split(temp); break;
                case SymbolIdent.Trim: tst = tk.Trim(temp); break;
                case SymbolIdent.Pick: tst = tk.Pick(temp, list); break;
                case SymbolIdent.Text: tst = tk.Text(temp); break;
                case SymbolIdent.TextDSort: tst = tk.TextDSort(temp); break;
                case SymbolIdent.TextSort: tst = tk.TextSort(temp); break;
                case SymbolIdent.Unique: tst = tk.Unique(temp); break;
                case SymbolIdent.Covari: tst = tk.Covari(temp); break;
                case SymbolIdent.Ecd: tst = tk.Ecf(temp); break;
                case SymbolIdent.Ecdf: tst = tk.Ecdf(temp); break;
                case SymbolIdent.Eicd: tst = tk.Eicf(temp); break;
                case SymbolIdent.Eicdf: tst = tk.Eicdf(temp); break;
                case SymbolIdent.MoveAver: tst = tk.MoveAver(temp); break;
                case SymbolIdent.OrderStatistic: tst = tk.OrderStatistic(temp); break;
                case SymbolIdent.SCovari: tst = tk.SCovari(temp); break;


                case SymbolIdent.Impulse: tk.Impulse(temp); break;
                case SymbolIdent.LinearRange: tk.LinearRange(temp); break;
                case SymbolIdent.LinearSpace: tk.LinearSpace(temp); break;
                case SymbolIdent.LogSpace: tk.LogSpace(temp); break;
                case SymbolIdent.Period: tk.Periode(temp); break;
                case SymbolIdent.PeriodPuls: tk.PeriodicImpuls(temp); break;
                case SymbolIdent.RectWave: tk.RectWave(temp); break;
                case SymbolIdent.SawWave: tk.SawWave(temp); break;
                case SymbolIdent.SinWave: tk.SinWave(temp); break;
                case SymbolIdent.Step: tk.Step(temp); break;
                case SymbolIdent.TriWave: tk.TriWave(temp); break;
                case SymbolIdent.Gaussian: tk.Gaussian(temp); break;

                case SymbolIdent.Intersect: tst = tk.Intersect(temp); break;
                case SymbolIdent.SetDiff: tst = tk.SetDiff(temp); break;
                case SymbolIdent.Union: tst = tk.Union(temp); break;
                case SymbolIdent.SetXor: tst = tk.SetXor(temp); break;
                case SymbolIdent.FromPolar: tk.FromPolar(temp); break;
                case SymbolIdent.ComplexFx: tst = tk.ComplexFx(temp); break;
                case SymbolIdent.Cholesky: tk.Cholesky(temp); break;
                case SymbolIdent.ClrColumn: tst = tk.ClrCol(temp); break;
                case SymbolIdent.ClrRow: tst = tk.ClrRow(temp); break;
                case SymbolIdent.ClrSquare: tst = tk.ClrSquare(temp); break;
                case SymbolIdent.Func: tst = tk.Func3D(temp); break;
                case SymbolIdent.LowerTriangle: tk.LowerTriangle(temp); break;
                case SymbolIdent.Matrix: tst = tk.Matrix(temp); break;
                case SymbolIdent.Diag: tst = tk.Diag(temp); break;
                case SymbolIdent.MPower: tst = tk.MPower(temp); break;
                case SymbolIdent.MTimes: tst = tk.MTimes(temp); break;
                case SymbolIdent.UpperTriangle: tk.UpperTriangle(temp); break;
                case SymbolIdent.YawPR: tk.YawPitchRoll(temp); break;
                case SymbolIdent.LU: tst = tk.LU(temp); break;
                case SymbolIdent.QR: tst = tk.QR(temp); break;
                case SymbolIdent.SVD: tst = tk.SVD(temp); break;
                case SymbolIdent.AxisX: PlotTools.SetAxisX(temp); break;
                case SymbolIdent.AxisY: PlotTools.SetAxisY(temp); break;
                case SymbolIdent.Arc: PlotTools.Arc(temp); break;
                case SymbolIdent.Bubble: PlotTools.Bubble(temp); break;
                case SymbolIdent.Dot: PlotTools.Dot(temp); break;
                case SymbolIdent.Ellipse: PlotTools.Ellipse(temp); break;
                case SymbolIdent.Line: PlotTools.Line(temp); break;
                case SymbolIdent.Plot: PlotTools.Plot(temp); break;
                case SymbolIdent.PlotFiveList: PlotTools.PlotFiveList(temp); break;
                case SymbolIdent.PlotFiveNum: PlotTools.PlotFiveNum(temp); break;
                case SymbolIdent.Rect: PlotTools.Rectangle(temp); break;

                case SymbolIdent.RCLoad: tk.RCLoad(temp); break;
                case SymbolIdent.RCTime: tk.RCTime(temp); break;
                case SymbolIdent.RCUnload: tk.RCUnload(temp); break;

                case SymbolIdent.Capa: tk.Capa(temp); break;
                // The three coil variants share one routine and differ only in the mode number
                // passed: 1, 0 and 2.
                case SymbolIdent.Coil: tk.Coil(temp, 1); break;
                case SymbolIdent.Coilz: tk.Coil(temp, 0); break;
                case SymbolIdent.Coilf: tk.Coil(temp, 2); break;
                case SymbolIdent.Lineres: tk.Lineres(temp); break;
                case SymbolIdent.Rectify1: tk.Rectify1(temp); break;
                case SymbolIdent.Rectify2: tk.Rectify2(temp); break;
                case SymbolIdent.Sound: tst = RCBasics.SoundTools.Sound(temp); break;

                case SymbolIdent.Beta: tk.Beta(temp); break;
                case SymbolIdent.BetaInc: tk.BetaInc(temp); break;
                case SymbolIdent.Binomial: tk.Binomial(temp); break;
                case SymbolIdent.BinomialLn: tk.BinomialLn(temp); break;
                case SymbolIdent.Multinomial: tk.Mnpc(temp); break;
                case SymbolIdent.Minod: tk.Mnpd(temp); break;
                case SymbolIdent.BesselI: tk.BesselI(temp); break;
                case SymbolIdent.BesselIe: tk.BesselIe(temp); break;
                case SymbolIdent.BesselK: tk.BesselK(temp); break;
                case SymbolIdent.BesselKe: tk.BesselKe(temp); break;
                case SymbolIdent.BesselJ: tk.BesselJ(temp); break;
                case SymbolIdent.BesselJe: tk.BesselJe(temp); break;
                case SymbolIdent.BesselY: tk.BesselY(temp); break;
                case SymbolIdent.BesselYe: tk.BesselYe(temp); break;
                case SymbolIdent.Struve: tk.Struve(temp); break;

                case SymbolIdent.Extern: tst = tk.Extern(temp); break;

                case SymbolIdent.Angular: tk.Angular(temp); break;
                case SymbolIdent.Distance: tk.Distance(temp); break;
                case SymbolIdent.Gradient: tk.Gradient(temp); break;
                case SymbolIdent.Position: tk.Position(temp); break;
                case SymbolIdent.Taxicap: tk.ManDist(temp); break;


                case SymbolIdent.Circle: tst = tk.Circle(temp); break;
                case SymbolIdent.Cone: tk.Cone(temp); break;
                case SymbolIdent.Cube: tst = tk.Cube(temp); break;
                case SymbolIdent.Cuboid: tst = tk.Cuboid(temp); break;
                case SymbolIdent.Cylinder: tst = tk.Cylinder(temp); break;
                case SymbolIdent.Doughnut: tst = tk.Doughnut(temp); break;
                case SymbolIdent.Pipe: tst = tk.Pipe(temp); break;
                case SymbolIdent.Point: tst = tk.Point(temp); break;
                case SymbolIdent.Pyramid: tk.Pyramid(temp); break;
                case SymbolIdent.Rectangle: tst = tk.Rectan(temp); break;
                case SymbolIdent.Rhombus: tst = tk.Rhombus(temp); break;
                case SymbolIdent.Rhomboid: tst = tk.Rhomboid(temp); break;
                case SymbolIdent.Sector: tst = tk.Sector(temp); break;
                case SymbolIdent.Sphere: tst = tk.Sphere(temp); break;
                case SymbolIdent.Square: tst = tk.Square(temp); break;
                case SymbolIdent.Straight: tst = tk.Straight(temp); break;
                case SymbolIdent.Trapezoid: tst = tk.Trapezoid(temp); break;
                case SymbolIdent.Trigonometry: tst = tk.Trigonometry(temp); break;
                case SymbolIdent.Triangle: tst = tk.Triangle(temp); break;

                case SymbolIdent.Electro: tst = tk.Electro(temp); break;
                case SymbolIdent.ElectroLC: tst = tk.ElectroLC(temp); break;
                case SymbolIdent.ElectroAC: tst = tk.ElectroAC(temp); break;

                case SymbolIdent.Color: tst = tk.Color(temp); break;
                case SymbolIdent.Length: tst = tk.Length(temp); break;
            }
            // tk now stands for the whole call. Every token from the opening parenthesis up to o
            // is consumed; when o is still null, every following token in the list is consumed as
            // well.
            tk.done = CalcState.csWorked;
            n = tk.next;
            while (n != o)
            {
                n.done = CalcState.csUsed;
                n = n.next;
            }

        }

        /// <summary>
        /// Evaluates a one-argument system function. The parenthesised argument is computed with tk
        /// itself as the result token. The argument's surviving token is then the first token after
        /// tk that is not used, and the function reads it and writes the result into tk. For sin(x
        /// + 1) the parentheses, x and 1 are consumed and the worked + token holding x + 1 is the
        /// argument.
        /// </summary>
        public bool CallSysFunction(MathList list, ref Token tk)
        {
            Token a;

            bool comma = false;
            bool success = false;
            if (tk.next != null)
            {
                if (tk.next.id == SymbolIdent.ParenthesisL)
                {
                    if (tk.next.done != CalcState.csUsed)
                    {
                        // tk is passed as the result so the enclosed Calc can report into it; the
                        // function value below then replaces it.
                        success = CalcParenthesis(list, tk.next, ref tk, false, ref comma);
                    }
                    else
                    {
                        success = true;
                    }
                }
                else
                {
                    // Without parentheses only deg, rad and loop are valid; they read as the
                    // constants -1, 1 and 1. Any other name lacks its argument list and gives
                    // e119.
                    switch (tk.name)
                    {
                        case "deg":
                            tk.Read(-1);
                            return true;
                        case "rad":
                            tk.Read(1);
                            return true;
                        case "loop":
                            tk.Read(1);
                            return true;
                    }
                    Error.SetErrorMsg(EN.e119, tk.col + tk.name.Length, tk.row, tk.box);
                }
                Error.SetErrorPos(tk.next.col + 1, tk.next.row, tk.next.box);
            }
            else
            {
                switch (tk.name)
                {
                    case "deg":
                        tk.Read(-1);
                        return true;
                    case "rad":
                        tk.Read(1);
                        return true;
                    case "loop":
                        tk.Read(1);
                        return true;
                }
                Error.SetErrorMsg(EN.e119, tk.col + tk.name.Length, tk.row, tk.box);
                // Missing OpenParenthesis
            }
            if (success)
            {
                // Skipping used tokens passes over the consumed parenthesis and operands and lands
                // on the token that holds the argument's value.
                a = tk.next;
                while (a != null && a.done == CalcState.csUsed) a = a.next;
                if (a != null)
                {
                    // The argument token is consumed so only tk remains as the operand for later
                    // passes.
                    a.done = CalcState.csUsed;
                    switch (tk.id)
                    {
                        case SymbolIdent.BigNumber: tk.ConvertToBig(a); break;
                        case SymbolIdent.Ceil: tk.Ceil(a); break;
                        case SymbolIdent.Floor: tk.Floor(a); break;
                        case SymbolIdent.Frac: tk.Frac(a); break;
                        case SymbolIdent.Int: tk.Integer(a); break;
                        case SymbolIdent.RealNumber: tk.ConvertToSmall(a); break;

                        case SymbolIdent.db10: tk.Db10(a); break;
                        case SymbolIdent.db20: tk.Db20(a); break;
                        case SymbolIdent.rdb10: tk.RDb10(a); break;
                        case SymbolIdent.rdb20: tk.RDb20(a); break;

                        case SymbolIdent.ACos: tk.ACos(a); break;
                        case SymbolIdent.ASin: tk.ASin(a); break;
                        case SymbolIdent.ATan: tk.ATan(a); break;
                        case SymbolIdent.Cos: tk.Cosf(a); break;
                        case SymbolIdent.Deg: tk.Deg(a); break;
                        case SymbolIdent.Rad: tk.Rad(a); break;
                        case SymbolIdent.Sin: tk.Sin(a); break;
                        case SymbolIdent.Tan: tk.Tanf(a); break;
                        case SymbolIdent.Trunc: tk.Trunc(a); break;

                        case SymbolIdent.Log: tk.Log(a); break;
                        case SymbolIdent.Log2: tk.Log2(a); break;
                        case SymbolIdent.Ld: tk.Log2(a); break;
                        case SymbolIdent.Log8: tk.Log8(a); break;
                        case SymbolIdent.Log10: tk.Log10(a); break;
                        case SymbolIdent.Lg: tk.Lg(a); break;
                        case SymbolIdent.Log16: tk.Log16(a); break;
                        case SymbolIdent.Ln: tk.Ln(a); break;

                        case SymbolIdent.Exp: tk.Exp(a); break;
                        case SymbolIdent.Not: tk.Not(a); break;
                        case SymbolIdent.Abs: tk.Abs(a); break;
                        case SymbolIdent.Sqr: tk.Sqr(a); break;
                        case SymbolIdent.Sqrt: tk.Sqrtf(a); break;
                        case SymbolIdent.Root: tk.Root(a); break;
                        case SymbolIdent.Round: tk.Round(a); break;

                        case SymbolIdent.ColSums: tk.ColSums(a); break;
                        case SymbolIdent.RowSums: tk.RowSums(a); break;
                        case SymbolIdent.Det: tk.Det(a); break;
                        case SymbolIdent.GetDiag: tk.GetDiag(a); break;
                        case SymbolIdent.Invx: tk.Invx(a); break;
                        case SymbolIdent.NormL1: tk.Norm1(a); break;
                        case SymbolIdent.NormL2: tk.Norm2(a); break;
                        case SymbolIdent.Reconstruct: tk.Reconstruct(a); break;
                        case SymbolIdent.Transpose: tk.Transpose(a); break;

                        case SymbolIdent.Average: tk.Aver(a); break;
                        case SymbolIdent.Count: tk.Count(a); break;
                        case SymbolIdent.Cusum: tk.Cusum(a); break;
                        case SymbolIdent.Diff: tk.Diff(a); break;
                        case SymbolIdent.Entropy: tk.Entropy(a); break;
                        case SymbolIdent.FiveNum: tk.FiveNum(a); break;
                        case SymbolIdent.GeoMean: tk.GeoMean(a); break;
                        case SymbolIdent.HarmonicMean: tk.HarmonicMean(a); break;
                        case SymbolIdent.InterquartileRange: tk.InterquartileRange(a); break;
                        case SymbolIdent.Kurt: tk.Kurtosis(a); break;
                        case SymbolIdent.Mean: tk.Mean(a); break;
                        case SymbolIdent.MeanStDev: tk.MeanStDev(a); break;
                        case SymbolIdent.MeanVari: tk.MeanVari(a); break;
                        case SymbolIdent.Median: tk.Median(a); break;
                        case SymbolIdent.Prod: tk.Prod(a); break;
                        case SymbolIdent.RootMeanSquare: tk.RootMeanSquare(a); break;
                        case SymbolIdent.SKurt: tk.SKurt(a); break;
                        case SymbolIdent.Skew: tk.Skew(a); break;
                        case SymbolIdent.SSkew: tk.SSkew(a); break;
                        case SymbolIdent.StdDev: tk.StdDev(a); break;
                        case SymbolIdent.SVariance: tk.SVariance(a); break;
                        case SymbolIdent.SStdDev: tk.SStdDev(a); break;
                        case SymbolIdent.Quart1: tk.Quart1(a); break;
                        case SymbolIdent.Quart3: tk.Quart3(a); break;
                        case SymbolIdent.QRange: tk.QRange(a); break;
                        case SymbolIdent.Sum: tk.Sum(a); break;
                        case SymbolIdent.Variance: tk.Variance(a); break;

                        case SymbolIdent.DTime: tk.DTime(a); break;
                        case SymbolIdent.DTimeF: tk.DTimeF(a); break;
                        case SymbolIdent.Index: tk.Index(a); break;
                        case SymbolIdent.Sign: tk.Sign(a); break;

                        case SymbolIdent.Cols: tk.Cols(a); break;
                        case SymbolIdent.Dim: tk.Dim(a); break;
                        case SymbolIdent.Rows: tk.Rows(a); break;
                        case SymbolIdent.Fibonacci: tk.Fibonacci(a); break;
                        case SymbolIdent.StdWave: tk.StdWave(a); break;

                        case SymbolIdent.Real: tk.Real(a); break;
                        case SymbolIdent.Imag: tk.Im(a); break;
                        case SymbolIdent.Arg: tk.Arg(a); break;
                        case SymbolIdent.Magnitude: tk.Magnitudef(a); break;
                        case SymbolIdent.Conjugate: tk.Conjugate(a); break;
                        case SymbolIdent.Imaginary: tk.Imag(a); break;

                        case SymbolIdent.Erf: tk.Erf(a); break;
                        case SymbolIdent.Erfc: tk.Erfc(a); break;
                        case SymbolIdent.Factoial: tk.Factorial(a); break;
                        case SymbolIdent.FactoialLn: tk.FactorialLn(a); break;
                        case SymbolIdent.Ierf: tk.Ierf(a); break;
                        case SymbolIdent.Ierfc: tk.Ierfc(a); break;
                        case SymbolIdent.DiGamma: tk.DiGamma(a); break;
                        case SymbolIdent.DigammaInv: tk.DiGammaInv(a); break;
                        case SymbolIdent.Sigmoid: tk.Sigmoid(a); break;
                        case SymbolIdent.Sigmoid1d: tk.Sigmoid1d(a); break;
                        case SymbolIdent.Logit: tk.Logit(a); break;
                    }
                    tk.done = CalcState.csWorked;
                }
            }
            return success;
        }
        /// <summary>
        /// Reduces the token list starting at tok in eight passes and leaves the value in res. Pass
        /// 0 evaluates functions, names, parentheses and brackets. Pass 1 handles power and string
        /// joins, pass 3 unit and prefix products, pass 4 multiplicative operators and logical and,
        /// pass 5 additive operators and logical or, pass 6 comparisons, and pass 7 collects the
        /// result. Any failure, recorded error or termination reads 0 into res and returns false.
        /// </summary>
        public bool Calc(MathList list, Token tok, ref Token res, bool pro)
        {
            byte j;
            Token t;
            bool success = true;



            // A null start, as from an empty definition, or a pending user break fails at once
            // without touching res.
            if (tok == null || Number.IsUserBreak) return false;
            for (j = 0; j <= 7; j++)
            {
                t = tok;
                while (t != null)
                {
                    // Only raw tokens are acted on, so worked results and consumed operands pass
                    // through every level untouched.
                    if (t.done == CalcState.csRaw)
                    {
                        // Every raw token updates the error position before it is handled, so
                        // messages raised through UseErrorPos point at the token being evaluated.
                        Error.SetErrorPos(t.col, t.row, t.box, t.FlowTextBox);
                        if (j == 0)
                        {
                            // Pass 0 resolves every operand that needs its own evaluation. Later
                            // passes only see plain values and the worked tokens left behind, so
                            // operators never face an unevaluated name or parenthesis.
                            switch (t.id)
                            {
                                case SymbolIdent.Cols: case SymbolIdent.ColSums:
                                case SymbolIdent.Det: case SymbolIdent.DetLn:
                                case SymbolIdent.GetDiag:
                                case SymbolIdent.Invx:
                                case SymbolIdent.Root: case SymbolIdent.Rows:
                                case SymbolIdent.RowSums:
                                case SymbolIdent.Abs:
                                case SymbolIdent.AddOn:
                                case SymbolIdent.ACos: case SymbolIdent.ASin: case SymbolIdent.ATan:
                                case SymbolIdent.Cos: case SymbolIdent.Deg: case SymbolIdent.Rad: case SymbolIdent.Sin:
                                case SymbolIdent.Average: case SymbolIdent.BigNumber:
                                case SymbolIdent.Count: case SymbolIdent.Cusum: case SymbolIdent.Ceil:
                                case SymbolIdent.Conjugate:
                                case SymbolIdent.Diff: case SymbolIdent.Dim:
                                case SymbolIdent.DiGamma:
                                case SymbolIdent.DigammaInv:
                                case SymbolIdent.DTime: case SymbolIdent.DTimeF:

                                case SymbolIdent.db10: case SymbolIdent.db20: case SymbolIdent.rdb10:
                                case SymbolIdent.rdb20:

                                case SymbolIdent.Entropy:
                                case SymbolIdent.Exp: case SymbolIdent.Erf: case SymbolIdent.Erfc:
                                case SymbolIdent.Factoial: case SymbolIdent.FactoialLn:
                                case SymbolIdent.Fibonacci: case SymbolIdent.FiveNum: case SymbolIdent.Frac: case SymbolIdent.Floor:
                                case SymbolIdent.GeoMean:
                                case SymbolIdent.HarmonicMean:
                                case SymbolIdent.Int: case SymbolIdent.Index:
                                case SymbolIdent.Imag: case SymbolIdent.Imaginary:
                                case SymbolIdent.InterquartileRange:
                                case SymbolIdent.Ierf: case SymbolIdent.Ierfc:
                                case SymbolIdent.Kurt:
                                case SymbolIdent.Ld: case SymbolIdent.Lg: case SymbolIdent.Ln:
                                case SymbolIdent.Log: case SymbolIdent.Log2: case SymbolIdent.Log8:
                                case SymbolIdent.Log10: case SymbolIdent.Log16:
                                case SymbolIdent.Logit:
                                case SymbolIdent.Mean: case SymbolIdent.MeanStDev: case SymbolIdent.MeanVari:
                                case SymbolIdent.Median: case SymbolIdent.Magnitude:
                                case SymbolIdent.Not: case SymbolIdent.NormL1: case SymbolIdent.NormL2:
                                case SymbolIdent.Prod:
                                case SymbolIdent.Arg:
                                case SymbolIdent.Quart1: case SymbolIdent.Quart3: case SymbolIdent.QRange:
                                case SymbolIdent.Real: case SymbolIdent.RealNumber: case SymbolIdent.Reconstruct:
                                case SymbolIdent.RootMeanSquare: case SymbolIdent.Round:
                                case SymbolIdent.SKurt:
                                case SymbolIdent.Sigmoid:
                                case SymbolIdent.Sigmoid1d:
                                case SymbolIdent.Sum: case SymbolIdent.Skew:
                                case SymbolIdent.SSkew: case SymbolIdent.Sqr: case SymbolIdent.SStdDev:
                                case SymbolIdent.StdDev: case SymbolIdent.Sqrt: case SymbolIdent.Sign:
                                case SymbolIdent.StdWave:
                                case SymbolIdent.SVariance: case SymbolIdent.Tan: case SymbolIdent.Transpose:
                                case SymbolIdent.Trunc:
                                case SymbolIdent.Variance:
                                case SymbolIdent.Loop:
                                    success = CallSysFunction(list, ref t); break;
                                case SymbolIdent.AndBit:
                                case SymbolIdent.AndBitX:
                                case SymbolIdent.Excl:
                                case SymbolIdent.Incl:
                                case SymbolIdent.OrBit:
                                case SymbolIdent.OrBitX:
                                case SymbolIdent.XorBit:
                                case SymbolIdent.XorBitX:
                                case SymbolIdent.Add2:
                                case SymbolIdent.Angular:
                                case SymbolIdent.Arc:
                                case SymbolIdent.BesselJ: case SymbolIdent.BesselJe:
                                case SymbolIdent.BesselI: case SymbolIdent.BesselIe:
                                case SymbolIdent.BesselK: case SymbolIdent.BesselKe:
                                case SymbolIdent.BesselY: case SymbolIdent.BesselYe:
                                case SymbolIdent.Bubble: case SymbolIdent.Dot:
                                case SymbolIdent.ACoshX: case SymbolIdent.ACothX:
                                case SymbolIdent.ACschX: case SymbolIdent.ASechX:
                                case SymbolIdent.ASinhX: case SymbolIdent.ATanhX:

                                case SymbolIdent.CoshX: case SymbolIdent.CothX:
                                case SymbolIdent.CschX: case SymbolIdent.SechX:
                                case SymbolIdent.SinhX: case SymbolIdent.TanhX:

                                case SymbolIdent.ACosX: case SymbolIdent.ACotX:
                                case SymbolIdent.ACscX: case SymbolIdent.ASecX:
                                case SymbolIdent.ASinX: case SymbolIdent.ATanX:

                                case SymbolIdent.CosX: case SymbolIdent.CotX:
                                case SymbolIdent.CscX: case SymbolIdent.SecX:
                                case SymbolIdent.SincX: case SymbolIdent.SinX:
                                case SymbolIdent.TanX:


                                case SymbolIdent.AxisX: case SymbolIdent.AxisY:
                                case SymbolIdent.Append:
                                case SymbolIdent.Beta: case SymbolIdent.BetaInc:
                                case SymbolIdent.BetaReg:
                                case SymbolIdent.Binomial: case SymbolIdent.BinomialLn:
                                case SymbolIdent.Clip: case SymbolIdent.ClrColumn:
                                case SymbolIdent.ClrRow: case SymbolIdent.ClrSquare:
                                case SymbolIdent.Cholesky:
                                case SymbolIdent.Combi: case SymbolIdent.Combir:
                                case SymbolIdent.Covari:
                                case SymbolIdent.ComplexFx:
                                case SymbolIdent.Diag:
                                case SymbolIdent.Distance:
                                case SymbolIdent.Div2:
                                case SymbolIdent.DSort:
                                case SymbolIdent.Ecdf: case SymbolIdent.Ecd: case SymbolIdent.Eicd:
                                case SymbolIdent.Eicdf:
                                case SymbolIdent.Ellipse:
                                case SymbolIdent.Fill: case SymbolIdent.Flat: case SymbolIdent.FromPolar:
                                case SymbolIdent.Func:
                                case SymbolIdent.Gaussian:
                                case SymbolIdent.GetAt:
                                case SymbolIdent.GetCol: case SymbolIdent.GetRow: case SymbolIdent.GetRect:
                                case SymbolIdent.Gradient:
                                case SymbolIdent.Impulse:
                                case SymbolIdent.Embed:
                                case SymbolIdent.Insert:
                                case SymbolIdent.Intersect:
                                case SymbolIdent.Join:
                                case SymbolIdent.Line:
                                case SymbolIdent.LinearRange: case SymbolIdent.LinearSpace:
                                case SymbolIdent.LogSpace:
                                case SymbolIdent.LowerTriangle:case SymbolIdent.LowToZero:
                                case SymbolIdent.LU:
                                case SymbolIdent.Mul2:
                                case SymbolIdent.Taxicap:
                                case SymbolIdent.Matrix: case SymbolIdent.MoveAver: case SymbolIdent.MPower:
                                case SymbolIdent.MTimes:
                                case SymbolIdent.Multinomial:
                                case SymbolIdent.Minod:
                                case SymbolIdent.YawPR:
                                case SymbolIdent.New:
                                case SymbolIdent.Patt:
                                case SymbolIdent.Pow:
                                case SymbolIdent.Plot: case SymbolIdent.PlotFiveNum: case SymbolIdent.PlotFiveList:
                                case SymbolIdent.Position:
                                case SymbolIdent.OrderStatistic:
                                case SymbolIdent.Period: case SymbolIdent.PeriodPuls:
                                case SymbolIdent.Pick: case SymbolIdent.Quant:
                                case SymbolIdent.QR:
                                case SymbolIdent.Rect: case SymbolIdent.RectWave: case SymbolIdent.RemCol:
                                case SymbolIdent.Remove: case SymbolIdent.RemRow: case SymbolIdent.Reverse:
                                case SymbolIdent.Rnd: case SymbolIdent.RndFloat:
                                case SymbolIdent.RCTime: case SymbolIdent.RCLoad: case SymbolIdent.RCUnload:
                                case SymbolIdent.Rectify1: case SymbolIdent.Rectify2:
                                case SymbolIdent.Scale:
                                case SymbolIdent.SCovari:
                                case SymbolIdent.SetAt: case SymbolIdent.Shl: case SymbolIdent.Shr:
                                case SymbolIdent.SMin: case SymbolIdent.SMax:
                                case SymbolIdent.Sub2:
                                case SymbolIdent.Sound:

                                case SymbolIdent.SawWave: case SymbolIdent.Sort: case SymbolIdent.Step: case SymbolIdent.SinWave:

                                case SymbolIdent.Split: case SymbolIdent.SetDiff: case SymbolIdent.SetXor:

                                case SymbolIdent.Struve:
                                case SymbolIdent.Surface: case SymbolIdent.SVD:
                                case SymbolIdent.Text: case SymbolIdent.TextDSort: case SymbolIdent.TextSort:
                                case SymbolIdent.TriWave:
                                case SymbolIdent.Trim:
                                case SymbolIdent.RedTest: case SymbolIdent.Unique: case SymbolIdent.URnd:
                                case SymbolIdent.Union: case SymbolIdent.UpperTriangle:

                                case SymbolIdent.DDB: case SymbolIdent.FV: case SymbolIdent.IPmt:
                                case SymbolIdent.IRR: case SymbolIdent.MIRR:
                                case SymbolIdent.NPer: case SymbolIdent.NPV: case SymbolIdent.Pmt:
                                case SymbolIdent.PPmt: case SymbolIdent.PV: case SymbolIdent.Rate: case SymbolIdent.SLN:
                                case SymbolIdent.SYD:
                                case SymbolIdent.Capa:
                                case SymbolIdent.Coil: case SymbolIdent.Coilz: case SymbolIdent.Coilf:
                                case SymbolIdent.Lineres:
                                case SymbolIdent.Extern:
                                    // These names take several comma-separated arguments and are
                                    // dispatched through CallMultiParameterMathFunction, which
                                    // reports problems through Error rather than success.
                                    CallMultiParameterMathFunction(list, t); break;
                                case SymbolIdent.Color:
                                case SymbolIdent.Straight:
                                case SymbolIdent.Triangle:
                                case SymbolIdent.Rectangle: case SymbolIdent.Square:
                                case SymbolIdent.Rhombus:
                                case SymbolIdent.Rhomboid: case SymbolIdent.Trapezoid: case SymbolIdent.Pyramid:
                                case SymbolIdent.Circle:
                                case SymbolIdent.Cone:
                                case SymbolIdent.Sector: case SymbolIdent.Sphere:
                                case SymbolIdent.Cylinder: case SymbolIdent.Doughnut:
                                case SymbolIdent.Pipe: case SymbolIdent.Point: case SymbolIdent.Trigonometry:
                                case SymbolIdent.Cube: case SymbolIdent.Cuboid:
                                case SymbolIdent.Length:
                                case SymbolIdent.Electro:
                                case SymbolIdent.ElectroLC: case SymbolIdent.ElectroAC:

                                    CallMultiParameterMathFunction(list, t);
                                    // When the call left a class object on the token, its typeFlag
                                    // is reset to Nil after the call.
                                    if (t.MathClassObj != null)
                                    {
                                        t.typeFlag = NumTypeFlagSet.Nil;
                                    }
                                    break;

                                case SymbolIdent.Function: case SymbolIdent.Name:
                                    success = FindIdentifier(null, list, ref t, pro); break;

                                // A parenthesis inside an array literal or argument list was
                                // consumed by its owner, so only free-standing ones are evaluated
                                // here; the result goes into res.
                                case SymbolIdent.ParenthesisL:
                                    if (t.done != CalcState.csUsed)
                                    {
                                        bool comma = false;
                                        success = CalcParenthesis(list, t, ref res, pro, ref comma);
                                    }
                                    break;
                                case SymbolIdent.BracketL:
                                    if (t.done != CalcState.csUsed)
                                    {
                                        success = CalcBracket(list, t, ref res, pro);
                                    }
                                    break;
                            }
                        }
                        else if (j == 1)
                        {
                            switch (t.id)
                            {
                                // Power has its own pass so it binds tighter than every other
                                // binary operator: 2 * 3 ^ 2 is reduced to 2 * 9 before Times is
                                // seen.
                                case SymbolIdent.Power: success = CalcPower(t); break;
                                // A range or comma still raw at this point was not consumed by a
                                // bracket or argument list in pass 0, so it is reported as e160 or
                                // e161.
                                case SymbolIdent.DotPair:
                                    Error.SetErrorMsg(EN.e160, t.col, t.row, t.box); break;
                                case SymbolIdent.Comma:
                                    Error.SetErrorMsg(EN.e161, t.col, t.row, t.box); break;
                                // A qualifier still raw at this pass joins its neighbours as a
                                // string connector.
                                case SymbolIdent.Qualifier: success = CalcStringConnector(t); break;
                            }
                        }
                        else if (j == 2)
                        {
                            switch (t.id)
                            {
                                case SymbolIdent.siNotBool: break;
                                case SymbolIdent.siNotBit: break;
                            }
                        }
                        else if (j == 3)
                        {
                            switch (t.id)
                            {
                                case SymbolIdent.Times:
                                    if (t.next != null)
                                    {
                                        // A Times whose right operand carries a unit or the
                                        // IsPrefix option is computed in this earlier pass. In 6 /
                                        // 2 * m, with m carrying a unit, 2 * m is formed first and
                                        // the Slash in pass 4 then divides 6 by that product.
                                        if (t.next.unit != null | (t.next.options & EvbeTra.NumberOptionsFlagSet.IsPrefix) == EvbeTra.NumberOptionsFlagSet.IsPrefix)
                                        {
                                            success = CalcTimes(t);
                                        }
                                    }
                                    break;
                            }
                        }
                        else if (j == 4)
                        {
                            // Multiplicative operators share one pass and run left to right, so 8
                            // / 4 * 2 gives 4.
                            switch (t.id)
                            {
                                case SymbolIdent.Times: success = CalcTimes(t); break;
                                case SymbolIdent.Slash: success = CalcSlash(t); break;
                                case SymbolIdent.Div: success = CalcDiv(t); break;
                                case SymbolIdent.AndBitOp: success = CalcAndBit(t); break;
                                case SymbolIdent.siMod: success = CalcMod(t); break;
                                case SymbolIdent.AndBool: success = CalcAndBool(t); break;
                                case SymbolIdent.MatrixMul: success = CalcMatrixMul(t); break;
                            }
                        }
                        else if (j == 5)
                        {
                            switch (t.id)
                            {
                                // Additive operators run after all products, so 1 + 2 * 3 reaches
                                // this pass as 1 + 6.
                                case SymbolIdent.Plus: success = CalcPlus(t); break;
                                case SymbolIdent.Minus: success = CalcMinus(t); break;
                                case SymbolIdent.OrBitOp: success = CalcOrBit(t); break;
                                case SymbolIdent.XorBitOp: success = CalcXorBit(t); break;
                                case SymbolIdent.OrBool: success = CalcOrBool(t); break;
                            }
                        }
                        else if (j == 6)
                        {
                            switch (t.id)
                            {
                                case SymbolIdent.siIn: break;
                                case SymbolIdent.Equal: success = CalcEqual(t); break;
                                case SymbolIdent.NotEqual: success = CalcNotEqual(t); break;
                                case SymbolIdent.Less: success = CalcLess(t); break;
                                case SymbolIdent.LessEqual: success = CalcLessEqual(t); break;
                                case SymbolIdent.Greater: success = CalcGreater(t); break;
                                case SymbolIdent.GreaterEqual: success = CalcGreaterEqual(t); break;

                            }
                        }
                    }

                    // Pass 7 copies every token that was not consumed into res. A fully reduced
                    // expression leaves exactly one such token, and when more remain res ends up
                    // holding the last one.
                    if (j == 7 && t.done != CalcState.csUsed)
                    {
                        res.Read(t);
                    }
                    t = t.next;
                    // Errors recorded anywhere during this token, including inside nested calls,
                    // count as failure even when the handler itself returned true.
                    if (Error.IsError) success = false;
                    if (!success || terminated) break;

                }
                // Failure or termination in any pass abandons the remaining passes, with res set
                // to 0 so callers never see a partial value.
                if (!success || terminated)
                {
                    res.Read(0);
                    return false;
                }
            }

            return success;
        }
        
       
        public bool ReadDBTable(Box pp, ref Token n)
        {
            bool success=false;
            return success;
        }


    }
    
}
