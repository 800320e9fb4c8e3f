using System;
using System.Collections.Generic;
using DMatrix = MathNet.Numerics.LinearAlgebra.Matrix<double>;

namespace AlraVio
{
    /// <summary>
    /// One element of a parsed term: a Number that also knows its place in the token chain, its
    /// symbol and how far the calculation has used it. ProCalc writes every intermediate result
    /// into the token of the operator or function that produced it. The functions ProCalc
    /// dispatches to stand in the partial files Token.*.cs; each reads its arguments from temp
    /// (the evaluated argument list) or a (the evaluated single argument) and stores its result in
    /// this token, as Number's own methods store into this.
    /// </summary>
    public partial class Token : Number
    {
        public Token next;
        public Token prev;
        /// <summary>
        /// First token of the expression that a term, variable or function evaluates.
        /// </summary>
        public Token subList;
        /// <summary>
        /// The entry a forward declaration stands for; a box member found through box.member
        /// points back to the name token.
        /// </summary>
        public Token reference;
        public SymbolIdent id;
        public string name;
        public CalcState done;
        public TokenFlagSet flags;
        public SymbolType typ;
        /// <summary>
        /// The flow box field the token was read from (TChar.FlowTextBox), where its error shows.
        /// </summary>
        public System.Windows.Controls.TextBox FlowTextBox;
        /// <summary>
        /// Result box whose table Display copies into the math box right of this token.
        /// </summary>
        public ResultBox result;
        public FormUndock formUndock;

        #region result table events

        /// <summary>
        /// Attached by Display.IncreaseMathBox: a resized math box gets the result table copied
        /// in again.
        /// </summary>
        public void MathBox_SizeChanged(object sender, EventArgs e)
        {
            Display.RefreshTable(this);
        }

        /// <summary>
        /// Attached by Display.IncreaseMathBox. The reset clears the result cells of the boxes,
        /// so the token lets go of its table and of both events.
        /// </summary>
        public void MainWindow_ResetCalculator(object sender, EventArgs e)
        {
            if (box is MathBox)
            {
                (box as MathBox).MathBoxSizeChanged -= MathBox_SizeChanged;
            }
            MainWindow.ResetCalculator -= MainWindow_ResetCalculator;
            result = null;
        }

        #endregion

        #region binary operators

        /// <summary>
        /// A class result is marked Nil by ProCalc so that no operator reads it as a plain value.
        /// An operand that is Nil therefore makes the result Nil, which Calculate2 and CalcPlus
        /// take as failure, and reports e157 (no value) as FindIdentifier does for a variable
        /// without value.
        /// </summary>
        private bool NilOperand(Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Nil) != 0 || (b.typeFlag & NumTypeFlagSet.Nil) != 0)
            {
                SetNil();
                Error.UseErrorPos(EN.e157);
                return true;
            }
            return false;
        }

        /// <summary>
        /// ProCalc's operator forms. Number's Mulf and Slashf (used by Display) are plain Mul and
        /// Slash; these add the Nil test.
        /// </summary>
        public new void Mulf(Number a, Number b)
        {
            if (!NilOperand(a, b))
            {
                Mul(a, b);
            }
        }

        public new void Slashf(Number a, Number b)
        {
            if (!NilOperand(a, b))
            {
                Slash(a, b);
            }
        }

        public void Powerf(Number a, Number b)
        {
            if (!NilOperand(a, b))
            {
                Power(a, b);
            }
        }

        public void Addf(Number a, Number b)
        {
            if (!NilOperand(a, b))
            {
                Add(a, b);
            }
        }

        public void Subf(Number a, Number b)
        {
            if (!NilOperand(a, b))
            {
                Sub(a, b);
            }
        }

        #endregion

        #region class parameters

        /// <summary>
        /// Reads the arguments of a class function (Electro, Circle, Straight, ...) into the named
        /// entries of its class. A text first argument names the entry that is asked for, and ""
        /// asks for none, so the whole object becomes the result. After it, a text argument names
        /// the entry that receives the argument following it, and any other argument fills the
        /// next entry in list order that is not an alias and has no value yet. Example:
        /// Circle("A", 2) sets r = 2 and asks for A; Electro("", "R", 5, "I", 2) sets R and I. A
        /// name given under an alias reaches the entry the alias stands for. An unknown name is
        /// e102, a name without a value e155, more values than entries e154.
        /// </summary>
        public bool GetMfParms(List<Number> args, ref List<NamedNumber> names, ref NamedNumber ask)
        {
            int i = 0;
            int pos = 0;

            if (args.Count > 0 && IsText(args[0]))
            {
                if (args[0].text != "")
                {
                    ask = FindEntry(names, args[0].text);
                    if (ask == null)
                    {
                        ReportAt(EN.e102, args[0]);
                        return false;
                    }
                }
                i = 1;
            }

            while (i < args.Count)
            {
                NamedNumber nn;
                Number v;

                if (IsText(args[i]))
                {
                    nn = FindEntry(names, args[i].text);
                    if (nn == null)
                    {
                        ReportAt(EN.e102, args[i]);
                        return false;
                    }
                    if (i + 1 >= args.Count)
                    {
                        ReportAt(EN.e155, args[i]);
                        return false;
                    }
                    v = args[i + 1];
                    i += 2;
                }
                else
                {
                    while (pos < names.Count && (names[pos].alias != null || names[pos].Value != null))
                    {
                        pos++;
                    }
                    if (pos >= names.Count)
                    {
                        ReportAt(EN.e154, args[i]);
                        return false;
                    }
                    nn = names[pos];
                    v = args[i];
                    i++;
                }
                nn.Value = new Number(v);
            }
            return true;
        }

        /// <summary>
        /// Exact, case-sensitive match; an alias entry gives the entry it stands for.
        /// </summary>
        private static NamedNumber FindEntry(List<NamedNumber> names, string s)
        {
            NamedNumber nn = names.Find(x => x.name == s);
            if (nn != null && nn.alias != null)
            {
                return nn.alias;
            }
            return nn;
        }

        #endregion

        #region argument helpers

        /// <summary>
        /// RealTools.ParameterCounter reports too few or too many arguments. An empty argument list
        /// is reported there as well but passes, so the count is tested again here before any
        /// argument is read.
        /// </summary>
        private static bool Args(List<Number> n, int min, int max)
        {
            return RealTools.ParameterCounter(n, min, max) && n.Count >= min;
        }

        /// <summary>
        /// Reports the error just after the argument's position, or at the position ProCalc set
        /// for the call when the value has none (a list element made by a calculation).
        /// </summary>
        private static void ReportAt(EN ern, Number a)
        {
            if (a.box != null)
            {
                Error.SetErrorMsg(ern, a.col + 1, a.row, a.box);
            }
            else
            {
                Error.UseErrorPos(ern);
            }
        }

        private static bool IsText(Number a)
        {
            return (a.typeFlag & NumTypeFlagSet.String) != 0;
        }

        /// <summary>
        /// A list where a single value is expected is e163, reported at the argument.
        /// </summary>
        private static bool Scalar(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                ReportAt(EN.e163, a);
                return false;
            }
            return true;
        }

        private static bool Scalars(List<Number> n)
        {
            foreach (Number a in n)
            {
                if (!Scalar(a)) return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a flat list of values. No list is e229 (as in Number.Remove), a nested list e172
        /// (as in Number.Median).
        /// </summary>
        private static bool ReadVector(Number a, out double[] v)
        {
            v = null;
            if ((a.typeFlag & NumTypeFlagSet.List) == 0 || a.list == null)
            {
                ReportAt(EN.e229, a);
                return false;
            }
            v = new double[a.list.Count];
            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    ReportAt(EN.e172, a);
                    v = null;
                    return false;
                }
                v[i] = a.list[i].val;
            }
            return true;
        }

        /// <summary>
        /// Reads a two-dimensional list, one inner list per row. A value or flat list is e230 (as
        /// in Number.Flat), rows of different length are e177 (as in Number.Superposed).
        /// </summary>
        private static bool ReadMatrix(Number a, out DMatrix m)
        {
            m = null;
            if (a.list == null || a.list.Count == 0 || a.list[0].list == null)
            {
                ReportAt(EN.e230, a);
                return false;
            }
            int rows = a.list.Count;
            int cols = a.list[0].list.Count;
            double[,] d = new double[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                if (a.list[i].list == null || a.list[i].list.Count != cols)
                {
                    ReportAt(EN.e177, a);
                    return false;
                }
                for (int j = 0; j < cols; j++)
                {
                    d[i, j] = a.list[i].list[j].val;
                }
            }
            m = DMatrix.Build.DenseOfArray(d);
            return true;
        }

        private static void WriteVector(Number r, IEnumerable<double> v)
        {
            r.CreateList(0);
            foreach (double x in v)
            {
                r.list.Add(new Number(x));
            }
        }

        private static void WriteMatrix(Number r, DMatrix m)
        {
            r.CreateList(m.RowCount);
            for (int i = 0; i < m.RowCount; i++)
            {
                r.list[i].CreateList(m.ColumnCount);
                for (int j = 0; j < m.ColumnCount; j++)
                {
                    r.list[i].list[j].Read(m[i, j]);
                }
            }
        }

        /// <summary>
        /// Stores f(a) in r, element by element for a list of any depth. Endless stays Endless, a
        /// complex value goes to fc (or is e496 through val when fc is null). Exceptions become the
        /// error text, as in Number's functions.
        /// </summary>
        private static void Apply(Number r, Number a, Func<double, double> f, Func<System.Numerics.Complex, System.Numerics.Complex> fc)
        {
            if (r == a) a = new Number(a);

            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                r.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    Apply(r.list[i], a.list[i], f, fc);
                }
            }
            else
            {
                try
                {
                    if (r.CheckEndless(a.typeFlag)) return;

                    if (fc != null && (a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        r.Read(fc(a.complex));
                    }
                    else
                    {
                        r.Read(f(a.val));
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        private static void Apply(Number r, Number a, Func<double, double> f)
        {
            Apply(r, a, f, null);
        }

        /// <summary>
        /// For the functions whose meaning the program does not define. Reports e428 "Missing
        /// implementation" at the function name and leaves the token Nil.
        /// </summary>
        private bool NotAvailable()
        {
            SetNil();
            if (box != null)
            {
                Error.SetErrorMsg(EN.e428, col, row, box);
            }
            else
            {
                Error.UseErrorPos(EN.e428);
            }
            return false;
        }

        #endregion
    }
}
