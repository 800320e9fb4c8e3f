using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Runs user-defined functions for ProCalc. The Parser stores "f = ƒ(x, y) = body" as a term
    /// with id Function whose list holds the parameter names as text and whose subList is the
    /// body. A call is the name token followed by its '(' argument list.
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
                Token last = local.GetFirstTerm();
                for (int i = 0; i < count; i++)
                {
                    Token p = new Token();
                    p.Read(args[i]);
                    p.name = t.list[i].text;
                    p.id = SymbolIdent.Variable;
                    p.typ = SymbolType.stParameter;
                    p.col = args[i].col;
                    p.row = args[i].row;
                    p.box = args[i].box;
                    p.prev = last;
                    last.next = p;
                    last = p;
                }
                t.flags |= TokenFlagSet.Bussy;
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
                c.prev = last;
                if (last != null) last.next = c; else head = c;
                last = c;
            }
            return head;
        }
    }
}
