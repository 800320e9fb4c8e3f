using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;

namespace Alravio
{
    /// <summary>
    /// Turns the scanner's stream (MainWindow.scanner.stream, tokens separated by Scanner.cut) into
    /// the terms of ListTools.gridList. A ':' outside brackets starts a new formula, and the '='
    /// signs outside brackets and parentheses split it into segments. "x = expr" defines the
    /// variable x, a term with id Variable whose subList is the expression; "name = ƒ(a, b) =
    /// expr" or "ƒname(a, b) = expr" defines a user function (id Function, list = the parameter
    /// names as text, subList = the body). A formula ending in '=' asks for its value, and so
    /// does the scanner's virtual result variable alone, "@N = expr": that term is flagged
    /// IsResult and stands at the last '=', where Display places the result. In a chain
    /// "@1 = x = expr =" @1 goes: x is the expression and the shown result. A formula without
    /// '=' is calculated but not shown. Each expression token takes col, row and box from its first
    /// character; a name is written as ListTools.XToStr reads names, a symbol (Greek) cell as Esc
    /// plus its base character (Tools.TxToAscii), and a string as the grid shows it.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// Names of Tools.functions whose symbol is not the SymbolIdent of the same name: the angle
        /// functions take an optional deg/rad argument (the X forms), the others are
        /// abbreviations. Every other table name is looked up as a SymbolIdent of that name.
        /// </summary>
        private static readonly Dictionary<string, SymbolIdent> functionIds = new Dictionary<string, SymbolIdent>
        {
            { "acos", SymbolIdent.ACosX }, { "acosh", SymbolIdent.ACoshX }, { "acot", SymbolIdent.ACotX },
            { "acoth", SymbolIdent.ACothX }, { "acsc", SymbolIdent.ACscX }, { "acsch", SymbolIdent.ACschX },
            { "asec", SymbolIdent.ASecX }, { "asech", SymbolIdent.ASechX }, { "asin", SymbolIdent.ASinX },
            { "asinh", SymbolIdent.ASinhX }, { "atan", SymbolIdent.ATanX }, { "atanh", SymbolIdent.ATanhX },
            { "cos", SymbolIdent.CosX }, { "cosh", SymbolIdent.CoshX }, { "cot", SymbolIdent.CotX },
            { "coth", SymbolIdent.CothX }, { "csc", SymbolIdent.CscX }, { "csch", SymbolIdent.CschX },
            { "sec", SymbolIdent.SecX }, { "sech", SymbolIdent.SechX }, { "sin", SymbolIdent.SinX },
            { "sinc", SymbolIdent.SincX }, { "sinh", SymbolIdent.SinhX }, { "tan", SymbolIdent.TanX },
            { "tanh", SymbolIdent.TanhX },
            { "aver", SymbolIdent.Average }, { "big", SymbolIdent.BigNumber }, { "chol", SymbolIdent.Cholesky },
            { "clrcol", SymbolIdent.ClrColumn }, { "clrrect", SymbolIdent.ClrSquare }, { "complex", SymbolIdent.ComplexFx },
            { "factorial", SymbolIdent.Factoial }, { "factorialln", SymbolIdent.FactoialLn },
            { "gmean", SymbolIdent.GeoMean }, { "grad", SymbolIdent.Gradient }, { "hmean", SymbolIdent.HarmonicMean },
            { "ibeta", SymbolIdent.BetaInc }, { "im", SymbolIdent.Imaginary }, { "imag", SymbolIdent.Imaginary },
            { "invm", SymbolIdent.Invx }, { "ipsi", SymbolIdent.DigammaInv }, { "iquart", SymbolIdent.InterquartileRange },
            { "len", SymbolIdent.Length }, { "linrange", SymbolIdent.LinearRange }, { "linspace", SymbolIdent.LinearSpace },
            { "lotri", SymbolIdent.LowerTriangle }, { "lquart", SymbolIdent.Quart1 }, { "max", SymbolIdent.SMax },
            { "min", SymbolIdent.SMin }, { "mnpc", SymbolIdent.Multinomial }, { "mnpd", SymbolIdent.Minod },
            { "norm1", SymbolIdent.NormL1 }, { "norm2", SymbolIdent.NormL2 }, { "plotfiven", SymbolIdent.PlotFiveNum },
            { "power", SymbolIdent.Pow }, { "psi", SymbolIdent.DiGamma }, { "qran", SymbolIdent.QRange },
            { "re", SymbolIdent.Real }, { "recon", SymbolIdent.Reconstruct }, { "rms", SymbolIdent.RootMeanSquare },
            { "rndf", SymbolIdent.RndFloat }, { "sstdev", SymbolIdent.SStdDev }, { "stdev", SymbolIdent.StdDev },
            { "svari", SymbolIdent.SVariance }, { "trans", SymbolIdent.Transpose }, { "uptri", SymbolIdent.UpperTriangle },
            { "uquart", SymbolIdent.Quart3 }, { "vari", SymbolIdent.Variance },
            { "xcon", SymbolIdent.Extern },
            { "donut", SymbolIdent.Doughnut }, { "trapez", SymbolIdent.Trapezoid }, { "vector", SymbolIdent.Position }
        };

        /// <summary>
        /// The scanner's word operators (Scanner.IsOperatorName) that ProCalc calculates.
        /// </summary>
        private static readonly Dictionary<string, SymbolIdent> wordOperators = new Dictionary<string, SymbolIdent>
        {
            { "mod", SymbolIdent.siMod }, { "div", SymbolIdent.Div }, { "and", SymbolIdent.AndBitOp },
            { "or", SymbolIdent.OrBitOp }, { "xor", SymbolIdent.XorBitOp }, { "mulx", SymbolIdent.MatrixMul }
        };

        /// <summary>
        /// Steps of the midpoint sum of an integral (ProCalc.CalcIntegral) when the worksheet
        /// defines no IPRE of its own.
        /// </summary>
        private const int integralSteps = 1000;

        private MathList list;
        private Token tail;
        /// <summary>
        /// A result term made without '=': the scanner moves the '=' of an integral line behind
        /// the integrand, so the next '=' that ends a function term gives its position.
        /// </summary>
        private Token pendingResult;
        /// <summary>
        /// While a flow function's body is read: its head (name and parameters) and the statement
        /// lists, the function's own first and the body of each open While after it.
        /// </summary>
        private List<Token> flowHead;
        private List<List<Token>> blocks;

        /// <summary>
        /// Makes the terms of each flow box's XString (FlowInterpreter.ScannFlow) in the box's
        /// BoxMathList, then appends the terms of MainWindow.scanner.stream to ListTools.gridList.
        /// False on an error, also on one the scanner reported without failing.
        /// </summary>
        public bool ExecParser()
        {
            bool ok = true;
            for (Box b = Box.BoxList; b != null && ok; b = b.next)
            {
                AldeTia.FlowBox flow = b as AldeTia.FlowBox;
                if (flow == null) continue;
                flow.BoxMathList = new MathList(flow);
                ok = ExecParser(flow.XString, flow.BoxMathList);
            }
            // The flow scan leaves its last box as the error page; the worksheet's errors are its
            // own again.
            if (ok) Error.SetErrorMathBox(null);
            return ok && ExecParser(MainWindow.scanner.stream, ListTools.gridList);
        }

        private bool ExecParser(List<TChar> stream, MathList list)
        {
            List<TChar[]> segs = new List<TChar[]>();
            List<Token> term = new List<Token>();
            TokenFlagSet callFlags = 0;
            Token integral = null;
            int parens = 0, brackets = 0;
            int start = 0;
            bool ok = true;

            this.list = list;
            tail = list.GetFirstTerm();
            while (tail.next != null) tail = tail.next;
            pendingResult = null;
            blocks = null;
            AddSliderTerms();

            // Empty tokens are kept: the one after '"' is the text of an empty string.
            for (int i = 0; i <= stream.Count; i++)
            {
                if (i == stream.Count || stream[i].dblChar == Scanner.cut)
                {
                    segs.Add(stream.GetRange(start, i - start).ToArray());
                    start = i + 1;
                }
            }

            for (int j = 0; j < segs.Count && ok; j++)
            {
                TChar[] s = segs[j];
                if (s.Length == 0 || s[0].dblChar == 0 || s[0].baseChar == ' ') continue;
                TChar c = s[0];
                int code = c.dblChar;
                if ((code == ':' || code == '\n') && (brackets == 0 || (c.flags & CharFlagSet.cfNewExpression) != 0))
                {
                    ok = blocks != null ? Statement(term) : Build(term);
                    term = new List<Token>();
                    parens = 0;
                    brackets = 0;
                    continue;
                }
                Token prev = term.Count > 0 ? term[term.Count - 1] : null;
                Token t = NewToken(c);

                if (code == '"')
                {
                    j++;
                    t.Read(j < segs.Count ? Tools.TxToUnicode(segs[j]) : "");
                    Set(t, SymbolIdent.Value, SymbolType.stValue);
                }
                else if ((code >= '0' && code <= '9') || (code == '.' && s.Length > 1))
                {
                    ok = ReadNumber(t, Text(s));
                    Set(t, SymbolIdent.Value, SymbolType.stValue);
                }
                else if (c.symbol == SymbolIdent.Complex)
                {
                    // The scanner writes the complex unit after a number: 3i.
                    if (prev != null && prev.id == SymbolIdent.Value && (prev.typeFlag & NumTypeFlagSet.String) == 0)
                    {
                        prev.Read(new Complex(0, prev.val));
                        continue;
                    }
                    t.Read(Complex.ImaginaryOne);
                    Set(t, SymbolIdent.Value, SymbolType.stValue);
                }
                else if (IsLetter(code) || code == '@' || code == '!')
                {
                    string name = Text(s);
                    string low = name.ToLower();
                    SymbolIdent id;
                    t.name = name;
                    if (wordOperators.TryGetValue(low, out id))
                    {
                        Set(t, id, SymbolType.stOperator);
                    }
                    else if (s.Length == 1 && code == 339)
                    {
                        Set(t, SymbolIdent.Sum, SymbolType.stSysFunction);     // Σ
                    }
                    else if (s.Length == 1 && code == 368)
                    {
                        // π (SymbolIdent.siPi) is the constant; as a value it is an operand wherever a number is.
                        t.Read(Math.PI);
                        Set(t, SymbolIdent.Value, SymbolType.stValue);
                    }
                    else if ((c.flags & CharFlagSet.NoFunction) == 0 && FunctionId(low, out id))
                    {
                        Set(t, id, SymbolType.stSysFunction);
                    }
                    else
                    {
                        Set(t, SymbolIdent.Name, SymbolType.stName);
                        t.flags |= callFlags;
                        if ((c.flags & CharFlagSet.FunctionCall) != 0) t.flags |= TokenFlagSet.Function;
                    }
                    callFlags = 0;
                }
                else
                {
                    t.name = Text(s);
                    switch (code)
                    {
                        case '+': Set(t, SymbolIdent.Plus, SymbolType.stOperator); break;
                        case '-': Set(t, SymbolIdent.Minus, SymbolType.stOperator); break;
                        case '*':
                        case TelvoVio.CX.mul: Set(t, SymbolIdent.Times, SymbolType.stOperator); break;
                        case '/':
                        case XChar.Slash: Set(t, SymbolIdent.Slash, SymbolType.stOperator); break;
                        case '^': Set(t, SymbolIdent.Power, SymbolType.stOperator); break;
                        case '<': Set(t, SymbolIdent.Less, SymbolType.stOperator); break;
                        case '>': Set(t, SymbolIdent.Greater, SymbolType.stOperator); break;
                        case TelvoVio.CX.NotEqual: Set(t, SymbolIdent.NotEqual, SymbolType.stOperator); break;
                        case TelvoVio.CX.Equal: Set(t, SymbolIdent.Equal, SymbolType.stOperator); break;
                        case TelvoVio.CX.LessOrEqual: Set(t, SymbolIdent.LessEqual, SymbolType.stOperator); break;
                        case TelvoVio.CX.GreaterOrEqual: Set(t, SymbolIdent.GreaterEqual, SymbolType.stOperator); break;
                        case '=':
                            // Inside a group '=' compares; outside it separates the segments.
                            Set(t, parens == 0 && brackets == 0 ? SymbolIdent.Assign : SymbolIdent.Equal, SymbolType.stOperator);
                            break;
                        case '(':
                        case 487:
                        case 493:
                            parens++;
                            Set(t, SymbolIdent.ParenthesisL, SymbolType.stSymbol);
                            break;
                        case ')':
                        case 503:
                        case 509:
                            if (parens == 0)
                            {
                                // The scanner closes the group of a √(...) once more with a
                                // virtual ')'; an unmatched typed ')' is an error.
                                if ((c.flags & CharFlagSet.cfVirtual) != 0) continue;
                                Error.SetErrorMsg(EN.e129, c.col, c.row, t.box);
                                ok = false;
                            }
                            parens--;
                            Set(t, SymbolIdent.ParenthesisR, SymbolType.stSymbol);
                            break;
                        case '[':
                            brackets++;
                            Set(t, SymbolIdent.BracketL, SymbolType.stSymbol);
                            // x[...] indexes x (ProCalc.ReadQualifier).
                            if (prev != null && prev.id == SymbolIdent.Name) prev.flags |= TokenFlagSet.Qualifier;
                            break;
                        case ']':
                            brackets--;
                            Set(t, SymbolIdent.BracketR, SymbolType.stSymbol);
                            break;
                        case ',': Set(t, SymbolIdent.Comma, SymbolType.stSymbol); break;
                        case XChar.Semicolon: Set(t, SymbolIdent.Semicolon, SymbolType.stSymbol); break;
                        case ':': Set(t, SymbolIdent.Colon, SymbolType.stSymbol); break;
                        case 188: Set(t, SymbolIdent.DotPair, SymbolType.stSymbol); break;
                        case '\'': Set(t, SymbolIdent.Apostrophe, SymbolType.stSymbol); break;
                        case '.': Set(t, SymbolIdent.Qualifier, SymbolType.stSymbol); break;
                        case XChar.Root: Set(t, SymbolIdent.Root, SymbolType.stSysFunction); break;
                        case XChar.Integral:
                            // The integral's function name follows; ProCalc.CalcIntegral runs it.
                            callFlags = TokenFlagSet.Function | TokenFlagSet.Integral;
                            integral = t;
                            continue;
                        case XChar.FunctionDef:
                            // ƒ( starts the parameters of a definition, ƒname calls a function.
                            int k = j + 1;
                            while (k < segs.Count && segs[k].Length == 0) k++;
                            if (k < segs.Count && segs[k][0].dblChar == '(')
                            {
                                Set(t, SymbolIdent.siFuncDef, SymbolType.stSymbol);
                                break;
                            }
                            callFlags = TokenFlagSet.Function;
                            continue;
                        case 255:
                            // A flow box's words: "Function f ( x )", its statements up to End
                            // (Statement), and the comparisons; the module's own name after
                            // Program is skipped, and Do only ends a While's condition.
                            if (c.symbol == SymbolIdent.Function)
                            {
                                callFlags = TokenFlagSet.Function;
                                continue;
                            }
                            if (c.symbol == SymbolIdent.Program) j++;
                            if (c.symbol == SymbolIdent.Program || c.symbol == SymbolIdent.Do) continue;
                            if (c.symbol == SymbolIdent.Less || c.symbol == SymbolIdent.LessEqual || c.symbol == SymbolIdent.Greater
                                || c.symbol == SymbolIdent.GreaterEqual || c.symbol == SymbolIdent.Equal || c.symbol == SymbolIdent.NotEqual)
                            {
                                Set(t, c.symbol, SymbolType.stOperator);
                                break;
                            }
                            if ((blocks != null || term.Count > 0) && (c.symbol == SymbolIdent.Result || c.symbol == SymbolIdent.Define
                                || c.symbol == SymbolIdent.Let || c.symbol == SymbolIdent.Next || c.symbol == SymbolIdent.While || c.symbol == SymbolIdent.End))
                            {
                                if (blocks == null)
                                {
                                    flowHead = term;
                                    term = new List<Token>();
                                    blocks = new List<List<Token>> { new List<Token>() };
                                }
                                if (c.symbol == SymbolIdent.End)
                                {
                                    ok = End();
                                    continue;
                                }
                                Set(t, c.symbol, SymbolType.stKeyWord);
                                break;
                            }
                            goto default;
                        default:
                            Error.SetErrorMsg(EN.e162, c.col, c.row, t.box);
                            ok = false;
                            break;
                    }
                }
                term.Add(t);
            }
            if (ok) ok = Build(term);

            if (ok && integral != null && list.SearchToken("IPRE") == null)
            {
                Token v = new Token();
                Place(v, integral);
                v.Read(integralSteps);
                Set(v, SymbolIdent.Value, SymbolType.stValue);
                Token ipre = NewTerm(integral, "IPRE", SymbolIdent.Variable, SymbolType.stName);
                ipre.SetNil();
                ipre.subList = v;
            }
            return ok && !Error.IsError;
        }

        private static Token NewToken(TChar c)
        {
            Token t = new Token();
            t.col = (short)c.col;
            t.row = (short)c.row;
            t.box = c.textGrid != null ? c.textGrid.mathBox : c.programBox;
            t.FlowTextBox = c.FlowTextBox;
            return t;
        }

        private static void Place(Token t, Token from)
        {
            t.col = from.col;
            t.row = from.row;
            t.box = from.box;
            t.FlowTextBox = from.FlowTextBox;
        }

        private static void Set(Token t, SymbolIdent id, SymbolType typ)
        {
            t.id = id;
            t.typ = typ;
        }

        private static string Text(TChar[] s)
        {
            return Tools.TxToAscii(s);
        }

        /// <summary>
        /// The letters Scanner.ReadVariable starts a name with: ASCII and symbol (Greek) letters.
        /// </summary>
        private static bool IsLetter(int code)
        {
            return (code >= 'A' && code <= 'Z') || (code >= 'a' && code <= 'z') || (code >= 321 && code <= 346) || (code >= 353 && code <= 378);
        }

        private static bool FunctionId(string low, out SymbolIdent id)
        {
            if (functionIds.TryGetValue(low, out id)) return true;
            Functions f = Tools.functions.Find(x => x.name == low);
            return f != null && !f.IsOperator && Enum.TryParse(low, true, out id);
        }

        /// <summary>
        /// A literal in the number type of the accuracy mode, read with '.' as decimal point.
        /// </summary>
        private static bool ReadNumber(Token t, string s)
        {
            double d;
            decimal m;
            if (NumberTools.MathMode == MathAccuracyMode.BigNum)
            {
                t.Read(BigNumber.StringToInfinity(s));
            }
            else if (NumberTools.MathMode == MathAccuracyMode.Decimal && decimal.TryParse(s, NumberStyles.Float, ListTools.culture, out m))
            {
                t.Read(m);
            }
            else if (NumberTools.MathMode != MathAccuracyMode.Decimal && double.TryParse(s, NumberStyles.Float, ListTools.culture, out d))
            {
                t.Read(d);
            }
            else
            {
                Error.SetErrorMsg(EN.e113, t.col, t.row, t.box);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A value, a name or a closed group: a following '+' or '-' is binary.
        /// </summary>
        private static bool EndsOperand(Token t)
        {
            return t.id == SymbolIdent.Value || t.id == SymbolIdent.Name || t.id == SymbolIdent.ParenthesisR
                || t.id == SymbolIdent.BracketR || t.id == SymbolIdent.Apostrophe;
        }

        private static bool IsName(List<Token> seg)
        {
            return seg.Count == 1 && seg[0].id == SymbolIdent.Name;
        }

        /// <summary>
        /// The scanner's result variable: '@' and digits (Scanner.InsertVirtalVar).
        /// </summary>
        private static bool IsVirtual(List<Token> seg)
        {
            if (!IsName(seg) || seg[0].name.Length < 2 || seg[0].name[0] != '@') return false;
            for (int i = 1; i < seg[0].name.Length; i++)
            {
                if (!char.IsDigit(seg[0].name[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// Links an expression; a ƒ( outside the head of a definition is e162.
        /// </summary>
        private static Token Chain(List<Token> seg)
        {
            for (int i = 0; i < seg.Count; i++)
            {
                if (seg[i].id == SymbolIdent.siFuncDef) Error.SetErrorMsg(EN.e162, seg[i].col, seg[i].row, seg[i].box);
                seg[i].prev = i > 0 ? seg[i - 1] : null;
                seg[i].next = i + 1 < seg.Count ? seg[i + 1] : null;
            }
            return seg.Count > 0 ? seg[0] : null;
        }

        /// <summary>
        /// A slider box's name is a variable of the worksheet: its term holds the slider position
        /// and is the token Calculator.SetSliderValues sets from the slider's reference. So is a
        /// microphone box's name: Calculator.SetMicrophoneValue reads the recognised number into it.
        /// Both are the worksheet's names, not a flow box's.
        /// </summary>
        private void AddSliderTerms()
        {
            for (Box b = Box.BoxList; b != null && list == ListTools.gridList; b = b.next)
            {
                MicrophoneBox mic = b as MicrophoneBox;
                if (mic != null) mic.token = NewTerm(new Token { box = b }, mic.MicrophoneName, SymbolIdent.Variable, SymbolType.stName);
                WpfSliderBox slider = b as WpfSliderBox;
                if (slider == null || string.IsNullOrEmpty(slider.sliderName)) continue;
                slider.token = NewTerm(new Token { box = b }, slider.sliderName, SymbolIdent.Variable, SymbolType.stName);
                slider.token.Read(slider.RedSlider.Value);
            }
        }

        private Token NewTerm(Token at, string name, SymbolIdent id, SymbolType typ)
        {
            Token t = new Token();
            Place(t, at);
            t.name = name;
            Set(t, id, typ);
            t.prev = tail;
            tail.next = t;
            tail = t;
            return t;
        }

        /// <summary>
        /// Signs first: a '+' where an operand is expected is dropped, and such a '-' is folded
        /// into the number after it (unless a power follows, as in -2^2) or becomes -1 *, so that
        /// 2*-3 and [1,-2] work with ProCalc's passes. Then the segments between the '=' signs.
        /// </summary>
        private bool Build(List<Token> toks)
        {
            List<List<Token>> segs = new List<List<Token>>();
            List<Token> seg = new List<Token>();
            Token equal = null;

            segs.Add(seg);
            for (int i = 0; i < toks.Count; i++)
            {
                Token t = toks[i];
                if (t.id == SymbolIdent.Assign)
                {
                    equal = t;
                    seg = new List<Token>();
                    segs.Add(seg);
                    continue;
                }
                if ((t.id == SymbolIdent.Plus || t.id == SymbolIdent.Minus) && (seg.Count == 0 || !EndsOperand(seg[seg.Count - 1])))
                {
                    if (t.id == SymbolIdent.Plus) continue;
                    Token v = i + 1 < toks.Count ? toks[i + 1] : null;
                    if (v != null && v.id == SymbolIdent.Value && (v.typeFlag & NumTypeFlagSet.String) == 0
                        && !(i + 2 < toks.Count && toks[i + 2].id == SymbolIdent.Power))
                    {
                        Number w = new Number(v);
                        v.Read(0);
                        v.Sub(w);
                        continue;
                    }
                    t.Read(-1);
                    Set(t, SymbolIdent.Value, SymbolType.stValue);
                    Token m = new Token();
                    Place(m, t);
                    Set(m, SymbolIdent.Times, SymbolType.stOperator);
                    seg.Add(t);
                    seg.Add(m);
                    continue;
                }
                seg.Add(t);
            }

            bool result = segs.Count > 1 && seg.Count == 0;
            if (result) segs.RemoveAt(segs.Count - 1);
            else equal = null;
            int last = segs.Count - 1;
            if (segs[0].Count == 0)
            {
                if (last == 0) return true;
                Error.SetErrorMsg(EN.e144, toks[0].col, toks[0].row, toks[0].box);
                return false;
            }
            if (last == 0)
            {
                // Calculated for its effect (a plot, a sound), shown when it ends in '='.
                Token a = NewTerm(segs[0][0], "", SymbolIdent.Variable, SymbolType.stName);
                a.subList = Chain(segs[0]);
                if (result) Result(a, equal);
                return true;
            }

            // In "@1 = a = b" @1 goes: a is the shown result when a final '=' asks for one.
            int n = last >= 2 && IsVirtual(segs[0]) && IsName(segs[1]) ? 1 : 0;
            bool first = true;
            while (true)
            {
                List<Token> s = segs[n];
                if (s.Count >= 3 && s[0].id == SymbolIdent.Name && (s[0].flags & TokenFlagSet.Function) != 0)
                {
                    return AddFunction(s[0], s, 1, segs, n + 1, equal);
                }
                if (!IsName(s) || segs[n + 1].Count == 0)
                {
                    Token at = s.Count > 0 ? s[0] : segs[n + 1].Count > 0 ? segs[n + 1][0] : toks[0];
                    Error.SetErrorMsg(EN.e110, at.col, at.row, at.box);
                    return false;
                }
                if (segs[n + 1][0].id == SymbolIdent.siFuncDef)
                {
                    return AddFunction(s[0], segs[n + 1], 1, segs, n + 2, equal);
                }
                Token v = NewTerm(s[0], s[0].name, SymbolIdent.Variable, SymbolType.stName);
                if (first && (result || (last == 1 && IsVirtual(s))))
                {
                    Result(v, equal);
                }
                // No value yet: FindIdentifier calculates it on first use, wherever that is.
                v.SetNil();
                if (n + 1 == last)
                {
                    v.subList = Chain(segs[last]);
                    return true;
                }
                // a = b = expr: a is b, and b is the expression.
                Token r = new Token();
                Place(r, segs[n + 1][0]);
                r.name = segs[n + 1][0].name;
                Set(r, SymbolIdent.Name, SymbolType.stName);
                v.subList = r;
                first = false;
                n++;
            }
        }

        /// <summary>
        /// A shown term stands at its '='. Without one it waits for the next '=' that ends a
        /// function term.
        /// </summary>
        private void Result(Token t, Token equal)
        {
            t.flags |= TokenFlagSet.IsResult;
            if (equal != null)
            {
                Place(t, equal);
            }
            pendingResult = equal == null ? t : null;
        }

        /// <summary>
        /// A function term: head[from] is the '(' of the parameters, which are names separated by
        /// commas, and segs[body] the body, which must be the last segment. In an integral's
        /// function (named '@...') the differential "dx" of its parameter is dropped.
        /// </summary>
        private bool AddFunction(Token name, List<Token> head, int from, List<List<Token>> segs, int body, Token equal)
        {
            List<string> parms = new List<string>();
            bool ok = body == segs.Count - 1 && head.Count > from + 1 && head[from].id == SymbolIdent.ParenthesisL
                && head[head.Count - 1].id == SymbolIdent.ParenthesisR;

            for (int i = from + 1; ok && i < head.Count - 1; i++)
            {
                if ((i - from) % 2 == 1 && head[i].id == SymbolIdent.Name) parms.Add(head[i].name);
                else ok = (i - from) % 2 == 0 && head[i].id == SymbolIdent.Comma && i < head.Count - 2;
            }
            if (!ok)
            {
                Error.SetErrorMsg(EN.e110, name.col, name.row, name.box);
                return false;
            }
            List<Token> b = segs[body];
            if (name.name[0] == '@' && parms.Count == 1)
            {
                DropDifferential(b, parms[0]);
            }

            Token f = NewTerm(name, name.name, SymbolIdent.Function, SymbolType.stFunction);
            f.CreateList(parms.Count);
            for (int i = 0; i < parms.Count; i++)
            {
                f.list[i].Read(parms[i]);
            }
            f.subList = Chain(b);
            if (equal != null && pendingResult != null)
            {
                Place(pendingResult, equal);
                pendingResult = null;
            }
            return true;
        }

        /// <summary>
        /// A statement of a flow function's body, its word first: Result = expr, Define id = expr,
        /// Let target = expr, Next id [= expr] or While condition. The word's token keeps the
        /// expression in subList; for Define, Let and Next it stands at the target, with the
        /// target's name, and an index's brackets in reference. A While opens the list of its
        /// body, which End hands to its reference. KWTools.Interpreter runs the statements.
        /// </summary>
        private bool Statement(List<Token> term)
        {
            if (term.Count == 0) return true;
            Token s = term[0];
            int a = term.FindIndex(x => x.id == SymbolIdent.Assign);
            if (a < 0) a = term.Count;
            if (s.id != SymbolIdent.Result && s.id != SymbolIdent.While)
            {
                Token target = term.Count > 1 ? term[1] : s;
                if (target.id != SymbolIdent.Name)
                {
                    Error.SetErrorMsg(EN.e110, target.col, target.row, target.box);
                    return false;
                }
                Place(s, target);
                s.name = target.name;
                if (a > 2) s.reference = Chain(term.GetRange(2, a - 2));
            }
            if (s.id == SymbolIdent.While) a = 0;
            if (a < term.Count) s.subList = Chain(term.GetRange(a + 1, term.Count - a - 1));
            blocks[blocks.Count - 1].Add(s);
            if (s.id == SymbolIdent.While) blocks.Add(new List<Token>());
            return true;
        }

        /// <summary>
        /// The End of a While gives it its body; the function's own End makes the function term,
        /// whose subList is the first statement.
        /// </summary>
        private bool End()
        {
            List<Token> body = blocks[blocks.Count - 1];
            blocks.RemoveAt(blocks.Count - 1);
            if (blocks.Count > 0)
            {
                List<Token> outer = blocks[blocks.Count - 1];
                outer[outer.Count - 1].reference = Chain(body);
                return true;
            }
            blocks = null;
            return AddFunction(flowHead[0], flowHead, 1, new List<List<Token>> { flowHead, body }, 1, null);
        }

        /// <summary>
        /// Removes a trailing "dx", or "d * x", with the operator before it.
        /// </summary>
        private static void DropDifferential(List<Token> b, string p)
        {
            int n = b.Count;
            if (n > 0 && b[n - 1].id == SymbolIdent.Name && b[n - 1].name == "d" + p)
            {
                n--;
            }
            else if (n > 1 && b[n - 1].id == SymbolIdent.Name && b[n - 1].name == p)
            {
                int m = b[n - 2].id == SymbolIdent.Times ? n - 3 : n - 2;
                if (m < 0 || b[m].id != SymbolIdent.Name || b[m].name != "d") return;
                n = m;
            }
            else
            {
                return;
            }
            if (n > 0 && b[n - 1].id == SymbolIdent.Times) n--;
            b.RemoveRange(n, b.Count - n);
        }
    }
}
