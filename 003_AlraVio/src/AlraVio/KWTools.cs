using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Runs user-defined functions for ProCalc. The Parser stores "f = ƒ(x, y) = body" as a term
    /// with id Function whose list holds the parameter names as text and whose subList is the
    /// body: an expression, or a flow function's statements (Parser.Statement). A call is the name
    /// token followed by its '(' argument list.
    /// </summary>
    public static class KWTools
    {
        /// <summary>
        /// Calls function t for the call token n: evaluates the comma-separated arguments after n
        /// in list, binds them by position to the parameters in a list of their own whose parent
        /// is the worksheet's list, evaluates a copy of the body there (a body can be called many
        /// times, and ProCalc uses up the tokens it evaluates) and reads the result into n. The
        /// argument tokens are consumed. For an integral the argument is the list of sample points,
        /// so n becomes the list of samples. Too few or too many arguments are e155 or e154, and a
        /// call of the function from its own body is e118, as the body has no condition to end it.
        /// </summary>
        public static bool Interpreter(MathList list, ref Token n, Token t)
        {
            List<Token> args = new List<Token>();
            Token close = n;
            int count = t.list != null ? t.list.Count : 0;
            bool ok = true;

            if ((t.flags & TokenFlagSet.Bussy) != 0)
            {
                Error.SetErrorMsg(EN.e118, n.col, n.row, n.box);
                return false;
            }
            if (n.next != null && n.next.id == SymbolIdent.ParenthesisL && n.next.done != CalcState.csUsed)
            {
                ok = ReadArguments(list, n.next, args, out close);
                if (close == null) close = n;
            }
            if (ok && args.Count != count)
            {
                Error.SetErrorMsg(args.Count < count ? EN.e155 : EN.e154, n.col, n.row, n.box);
                ok = false;
            }
            if (ok)
            {
                MathList local = new MathList(t.box);
                for (int i = 0; i < count; i++)
                {
                    Local(local, t.list[i].text, args[i]).Read(args[i]);
                }
                bool done = false;
                t.flags |= TokenFlagSet.Bussy;
                if (t.subList != null && t.subList.typ == SymbolType.stKeyWord)
                    ok = Run(local, t.subList, ref n, ref done, false);
                else
                    ok = Global.mathEngine.Calc(local, Copy(t.subList), ref n, false);
                t.flags &= ~TokenFlagSet.Bussy;
            }
            for (Token a = n.next; a != null && a != close.next; a = a.next)
            {
                a.done = CalcState.csUsed;
            }
            n.done = CalcState.csWorked;
            return ok;
        }

        /// <summary>
        /// The variable name of the call's list: a parameter or local found there, else a new one
        /// placed at at.
        /// </summary>
        private static Token Local(MathList local, string name, Token at)
        {
            Token last = local.GetFirstTerm();
            for (; last.next != null; last = last.next)
            {
                if (last.next.name == name) return last.next;
            }
            Token p = new Token();
            p.name = name;
            p.id = SymbolIdent.Variable;
            p.typ = SymbolType.stParameter;
            p.col = at.col;
            p.row = at.row;
            p.box = at.box;
            p.prev = last;
            last.next = p;
            return p;
        }

        /// <summary>
        /// Runs a flow function's statements from s on in the call's list. Result gives n its
        /// value and ends the call (done). Define and Let give a parameter or local, made on first
        /// use, or an element of one a value. Next gives its parameter or local the value, or one
        /// more without a value, and in a While's body (loop) ends this pass. While runs its body
        /// as long as its condition is not 0.
        /// </summary>
        private static bool Run(MathList local, Token s, ref Token n, ref bool done, bool loop)
        {
            bool ok = true;
            for (; s != null && ok && !done; s = s.next)
            {
                Token v = new Token();
                if (s.id == SymbolIdent.Result)
                {
                    done = true;
                    return Global.mathEngine.Calc(local, Copy(s.subList), ref n, false);
                }
                if (s.id == SymbolIdent.While)
                {
                    while (!done && (ok = Global.mathEngine.Calc(local, Copy(s.subList), ref v, false)) && Number.IsNotNull(v))
                    {
                        ok = Run(local, s.reference, ref n, ref done, true);
                        v = new Token();
                    }
                    continue;
                }
                Token x = s.id == SymbolIdent.Next ? local.SearchToken(s.name) : Local(local, s.name, s);
                if (x == null) return Fail(EN.e102, s);
                if (s.subList != null || s.id != SymbolIdent.Next) ok = Global.mathEngine.Calc(local, Copy(s.subList), ref v, false);
                else v.Add(x, 1.0);
                if (ok && s.reference != null) ok = SetElement(local, x, s, v);
                else if (ok) x.Read(v);
                if (s.id == SymbolIdent.Next && loop) return ok;
            }
            return ok;
        }

        /// <summary>
        /// Let x[i] = v: the elements that the index brackets name, counted from 1 as
        /// ProCalc.ReadQualifier reads them, take v.
        /// </summary>
        private static bool SetElement(MathList local, Token x, Token s, Token v)
        {
            Token index = new Token();
            if (!Global.mathEngine.CalcBracket(local, Copy(s.reference), ref index, false)) return false;
            if (x.list == null) return Fail(EN.e216, s);
            foreach (Number i in index.list)
            {
                if (i.Long < 1 || i.Long > x.list.Count) return Fail(EN.e179, s);
                x.list[(int)i.Long - 1].Read(v);
            }
            return true;
        }

        /// <summary>
        /// The error at the statement's target, in the flow box field it was read from.
        /// </summary>
        private static bool Fail(EN e, Token at)
        {
            Error.SetErrorPos(at.col, at.row, at.box, at.FlowTextBox);
            Error.SetErrorMsg(e, at.col, at.row, at.box);
            return false;
        }

        /// <summary>
        /// Evaluates each argument between open and its ')' into args; commas inside parentheses
        /// or brackets do not split. "()" gives no argument, and a list without ')' is e185.
        /// </summary>
        private static bool ReadArguments(MathList list, Token open, List<Token> args, out Token close)
        {
            Token first = open.next;
            Token t;
            int depth = 0;
            bool ok = true;

            for (t = open.next; t != null && ok; t = t.next)
            {
                if (t.id == SymbolIdent.ParenthesisL || t.id == SymbolIdent.BracketL)
                {
                    depth++;
                }
                else if (t.id == SymbolIdent.ParenthesisR || t.id == SymbolIdent.BracketR)
                {
                    if (depth == 0) break;
                    depth--;
                }
                else if (t.id == SymbolIdent.Comma && depth == 0)
                {
                    ok = Evaluate(list, first, t, args);
                    first = t.next;
                }
            }
            close = t;
            if (t == null)
            {
                Error.SetErrorMsg(EN.e185, open.col, open.row, open.box);
                return false;
            }
            if (ok && (first != t || args.Count > 0))
            {
                ok = Evaluate(list, first, t, args);
            }
            return ok;
        }

        /// <summary>
        /// Evaluates the tokens from first up to (not including) end, cut off from the rest of the
        /// chain while Calc runs, as ProCalc.CalcParenthesis does.
        /// </summary>
        private static bool Evaluate(MathList list, Token first, Token end, List<Token> args)
        {
            Token res = new Token();
            res.col = end.col;
            res.row = end.row;
            res.box = end.box;
            args.Add(res);
            if (first == end)
            {
                Error.SetErrorMsg(EN.e155, end.col, end.row, end.box);
                return false;
            }
            Token before = first.prev;
            Token lastArg = end.prev;
            first.prev = null;
            lastArg.next = null;
            bool ok = Global.mathEngine.Calc(list, first, ref res, false);
            first.prev = before;
            lastArg.next = end;
            res.col = first.col;
            res.row = first.row;
            res.box = first.box;
            return ok;
        }

        /// <summary>
        /// A fresh chain of the parsed tokens from t on; only literals carry a value.
        /// </summary>
        private static Token Copy(Token t)
        {
            Token head = null, last = null;
            for (; t != null; t = t.next)
            {
                Token c = new Token();
                if (t.id == SymbolIdent.Value) c.Read(t);
                c.id = t.id;
                c.typ = t.typ;
                c.name = t.name;
                c.flags = t.flags;
                c.col = t.col;
                c.row = t.row;
                c.box = t.box;
                c.FlowTextBox = t.FlowTextBox;
                c.prev = last;
                if (last != null) last.next = c; else head = c;
                last = c;
            }
            return head;
        }
    }
}
