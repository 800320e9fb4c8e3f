/*
 * Holds one calculator value whose kind is recorded in the typeFlag bit set, with the data in the
 * matching backing field: real for Real, dc for Decimal, lg for Long and Index, _infinity with a
 * power-of-ten exponent for Infinity, _complex, _text, or a list of child Numbers that can nest
 * into rows and matrices. The val, dec, nat, big, complex and text getters convert from whichever
 * field is active, and their setters Clear the object and store a single kind. The Read overloads
 * choose the storage kind from the global Mode.mathMode. Most operations follow one path: copy an
 * operand that is this object, send lists to Field for element-wise work, apply the fraction,
 * Endless and complex rules, then do the arithmetic for the current mode, reporting failures
 * through Error rather than throwing. Further groups cover comparisons and list filters, sorting,
 * set operations, statistics, small matrix algebra, bit operations and finance functions built on
 * Microsoft.VisualBasic.Financial.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AlraVio;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Numerics;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using Microsoft.VisualBasic;



namespace AlraVio
{
    /// <summary>
    /// Implements IComparable so that List&lt;Number&gt;.Sort with no comparer, as used by Sort_
    /// and the set functions, orders values through CompareTo.
    /// </summary>
    public class Number : IComparable<Number>
    {
        /// <summary>
        /// Decimal payload. It has meaning only while typeFlag contains Decimal, though OverRead
        /// can set it while other flags are present.
        /// </summary>
        protected decimal dc;
        /// <summary>
        /// Double payload for the Real flag. NaN always lands here whatever the mode, because
        /// Read(double) sends NaN through the val setter.
        /// </summary>
        private double real;
        /// <summary>
        /// Integer payload shared by the Long and Index flags and by the numerator property that
        /// fractions use, so writing a numerator overwrites any long value held here.
        /// </summary>
        protected long lg;
        /// <summary>
        /// Mantissa of an Infinity value. The value it stands for is _infinity times ten to the
        /// power of exponent: 12345 with exponent -2 is 123.45, and the text getter prints it by
        /// inserting a point.
        /// </summary>
        protected BigInteger _infinity;
        /// <summary>
        /// Complex payload, read through its number member by the complex getter. Clone hands this
        /// same object to the copy instead of creating a new one.
        /// </summary>
        protected ComplexNumber _complex;
        /// <summary>
        /// Fraction denominator, paired with numerator (which is lg). index3D reuses the same
        /// field, and Clear does not reset it.
        /// </summary>
        public Int64 denominator;
        /// <summary>
        /// Text payload for the String flag. Clear sets it to an empty string, and that empty
        /// string is what StrAppend(Number) appends when the other operand is not text.
        /// </summary>
        private string _text;
        /// <summary>
        /// Power-of-ten scale for the Infinity kind. It is zero for integers and negative when
        /// there are digits after the point, as ReadBigNum produces. The big setter calls Clear,
        /// which zeroes this field, so code must assign big first and exponent second.
        /// </summary>
        public Int32 exponent;
        /// <summary>
        /// Bit set naming what this value is. Setters and CreateList assign a single flag.
        /// OverRead, SetIndex and the comparison methods OR in extra flags such as Index or
        /// Boolean, so most tests use a bitwise AND rather than equality.
        /// </summary>
        public NumTypeFlagSet typeFlag;
        /// <summary>
        /// Child values while the List flag is set. A child that is itself a list forms a row, so
        /// list[i].list[j] addresses a matrix cell. Most list code looks only at list[0] to decide
        /// whether the whole structure is flat or nested.
        /// </summary>
        public List<Number> list;
        /// <summary>
        /// Per-value options. The finance functions OR CanList onto list arguments before
        /// RealTools.CheckListError runs, and Clear resets every option to zero.
        /// </summary>
        public NumberOptionsFlagSet options;
        /// <summary>
        /// Reset by Clear and copied by Clone. No other code in this class reads it.
        /// </summary>
        public Int32 watch;

        /// <summary>
        /// Computes n0 × n1 + n2 from three arguments in decimal or double arithmetic, depending on
        /// Mode.mathMode; 2, 3 and 4 give 10. In BigNum mode neither branch runs, so this value
        /// stays unchanged but the method still returns true. It returns false when
        /// RealTools.CheckListError rejects the arguments.
        /// </summary>
        public bool DuoTest(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 3))
            {
                if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    decimal d;
                    d = (n[0].dec * n[1].dec) + n[2].dec;
                    this.Read(d);
                }
                else if (Mode.mathMode == MathAccuracyMode.Double)
                {
                    double d;
                    d = (n[0].val * n[1].val) + n[2].val;
                    this.Read(d);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Raises basis to the integer part of exponent by repeated multiplication. The loop starts
        /// at 2, so any exponent below 2, including 0 and negative values, returns basis itself.
        /// For basis 1.5 and exponent 3.9 the loop runs for i = 2 and 3 and returns 3.375.
        /// </summary>
        public double FinancePower(double basis, double exponent)
        {
            double c = basis;
            for (int i = 2; i <= (int)exponent; i++)
            {
                c *= basis;
            }
            return c;
        }

        /// <summary>
        /// Decimal version of the double overload, with the same truncation of exponent, so the
        /// result keeps decimal precision: basis 1.1 and exponent 2 return exactly 1.21.
        /// </summary>
        public decimal FinancePower(decimal basis, decimal exponent)
        {
            decimal c = basis;
            for (int i = 2; i <= (int)exponent; i++)
            {
                c *= basis;
            }
            return c;
        }

        /// <summary>
        /// Double-declining-balance depreciation through Financial.DDB. The arguments are cost,
        /// salvage, life and period, plus an optional factor that defaults to 2; the bounds 4 and 5
        /// go to RealTools.CheckListError. The double result goes through Read(double), so the
        /// stored kind follows Mode.mathMode.
        /// </summary>
        public bool FinanceDDB(List<Number> n)
        {
            if (RealTools.CheckListError(n, 4, 5))
            {
                double cost;
                double salvage;
                double life;
                double period;
                double Factor = 2;

                cost = n[0].val;
                salvage = n[1].val;
                life = n[2].val;
                period = n[3].val;

                if (n.Count > 4) Factor = n[4].val;

                this.Read(Financial.DDB(cost, salvage, life, period, Factor));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Future value through Financial.FV. The arguments are rate, number of periods and
        /// payment, then an optional present value (default 0) and a due flag. Only a due value of
        /// exactly 1 selects the start of each period; any other value, including 2, keeps the end.
        /// </summary>
        public bool FinanceFV(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 5))
            {
                double Rate;
                double NPer;
                double Pmt;
                double PV = 0;
                DueDate Due = DueDate.EndOfPeriod;

                Rate = n[0].val;
                NPer = n[1].val;
                Pmt = n[2].val;

                if (n.Count > 3) PV = n[3].val;
                if (n.Count > 4 && n[4].val == 1) Due = DueDate.BegOfPeriod;

                this.Read(Financial.FV(Rate, NPer, Pmt, PV, Due));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Interest part of one payment through Financial.IPmt. The arguments are rate, period,
        /// number of periods and present value, then an optional future value (default 0) and a due
        /// flag in which only 1 means start of period.
        /// </summary>
        public bool FinanceIPmt(List<Number> n)
        {
            if (RealTools.CheckListError(n, 4, 6))
            {
                double Rate;
                double Per;
                double NPer;
                double PV;
                double FV = 0;
                DueDate Due = DueDate.EndOfPeriod;

                Rate = n[0].val;
                Per = n[1].val;
                NPer = n[2].val;
                PV = n[3].val;

                if (n.Count > 4) FV = n[4].val;
                if (n.Count > 5 && n[5].val == 1) Due = DueDate.BegOfPeriod;

                this.Read(Financial.IPmt(Rate, Per, NPer, PV, FV, Due));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Internal rate of return through Financial.IRR, from a list of cash flows and an optional
        /// guess that defaults to 0.1. Each element is read through val, so text or nested elements
        /// go through val's conversions and error reports.
        /// </summary>
        public bool FinanceIRR(List<Number> n)
        {
            // CanList is set on the first argument before RealTools.CheckListError, so the check
            // already sees the flag when it validates the list. The flag stays on the caller's
            // Number afterwards.
            if (n.Count > 0)
            {
                n[0].options |= NumberOptionsFlagSet.CanList;
            }
            if (RealTools.CheckListError(n, 1, 2))
            {
                double[] range;
                double Guess;

                range = new double[n[0].list.Count];

                for (int i = 0; i < n[0].list.Count; i++)
                {
                    range[i] = n[0].list[i].val;
                }
                Guess = 0.1;
                if (n.Count > 1) Guess = n[1].val;

                // Financial.IRR takes the array by reference, and range is a fresh local array, so
                // the caller's list is not touched by that call.
                this.Read(Financial.IRR(ref range, Guess));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Modified internal rate of return through Financial.MIRR. It takes a list of cash flows,
        /// a finance rate and a reinvestment rate, all three required.
        /// </summary>
        public bool FinanceMIRR(List<Number> n)
        {
            if (n.Count > 0)
            {
                n[0].options |= NumberOptionsFlagSet.CanList;
            }
            if (RealTools.CheckListError(n, 3, 3))
            {
                double[] range;
                double FinanceRate;
                double ReinvestRate;

                range = new double[n[0].list.Count];
                FinanceRate = n[1].val;
                ReinvestRate = n[2].val;

                for (int i = 0; i < n[0].list.Count; i++)
                {
                    range[i] = n[0].list[i].val;
                }
                this.Read(Financial.MIRR(ref range, FinanceRate, ReinvestRate));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Number of periods through Financial.NPer, from rate, payment and present value, with an
        /// optional future value (default 0) and a due flag where 1 means start of period.
        /// </summary>
        public bool FinanceNPer(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 5))
            {
                double Rate;
                double Pmt;
                double PV;
                double FV = 0;
                DueDate Due = DueDate.EndOfPeriod;

                Rate = n[0].val;
                Pmt = n[1].val;
                PV = n[2].val;

                if (n.Count > 3) FV = n[3].val;
                if (n.Count > 4 && n[4].val == 1) Due = DueDate.BegOfPeriod;

                this.Read(Financial.NPer(Rate, Pmt, PV, FV, Due));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Net present value through Financial.NPV. Here the rate comes first and the list of
        /// values second, so CanList goes on the second argument before the count check.
        /// </summary>
        public bool FinanceNPV(List<Number> n)
        {
            if (n.Count > 1)
            {
                n[1].options |= NumberOptionsFlagSet.CanList;
            }
            if (RealTools.CheckListError(n, 2, 2))
            {
                double Rate;
                double[] ValueArray;

                Rate = n[0].val;
                ValueArray = new double[n[1].list.Count];

                for (int i = 0; i < n[1].list.Count; i++)
                {
                    ValueArray[i] = n[1].list[i].val;
                }

                this.Read(Financial.NPV(Rate, ref ValueArray));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Payment per period through Financial.Pmt, from rate, number of periods and present
        /// value, with the same optional future value and due flag as the other annuity functions.
        /// </summary>
        public bool FinancePmt(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 5))
            {
                double Rate;
                double NPer;
                double PV;
                double FV = 0;
                DueDate Due = DueDate.EndOfPeriod;

                Rate = n[0].val;
                NPer = n[1].val;
                PV = n[2].val;

                if (n.Count > 3) FV = n[3].val;
                if (n.Count > 4 && n[4].val == 1) Due = DueDate.BegOfPeriod;

                this.Read(Financial.Pmt(Rate, NPer, PV, FV, Due));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Principal part of one payment through Financial.PPmt. The argument order and defaults
        /// match FinanceIPmt.
        /// </summary>
        public bool FinancePPmt(List<Number> n)
        {
            if (RealTools.CheckListError(n, 4, 6))
            {
                double Rate;
                double Per;
                double NPer;
                double PV;
                double FV = 0;
                DueDate Due = DueDate.EndOfPeriod;

                Rate = n[0].val;
                Per = n[1].val;
                NPer = n[2].val;
                PV = n[3].val;

                if (n.Count > 4) FV = n[4].val;
                if (n.Count > 5 && n[5].val == 1) Due = DueDate.BegOfPeriod;

                this.Read(Financial.PPmt(Rate, Per, NPer, PV, FV, Due));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Present value through Financial.PV, from rate, number of periods and payment, with an
        /// optional future value and due flag.
        /// </summary>
        public bool FinancePV(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 5))
            {
                double Rate;
                double NPer;
                double Pmt;
                double FV = 0;
                DueDate Due = DueDate.EndOfPeriod;

                Rate = n[0].val;
                NPer = n[1].val;
                Pmt = n[2].val;

                if (n.Count > 3) FV = n[3].val;
                if (n.Count > 4 && n[4].val == 1) Due = DueDate.BegOfPeriod;

                this.Read(Financial.PV(Rate, NPer, Pmt, FV, Due));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Interest rate per period through Financial.Rate, from number of periods, payment and
        /// present value. The optional arguments are future value (default 0), due flag (1 means
        /// start) and, in sixth position, a starting guess that defaults to 0.1.
        /// </summary>
        public bool FinanceRate(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 6))
            {
                double NPer;
                double Pmt;
                double PV;
                double FV = 0;
                DueDate Due = DueDate.EndOfPeriod;
                double Guess = 0.1;

                NPer = n[0].val;
                Pmt = n[1].val;
                PV = n[2].val;

                if (n.Count > 3) FV = n[3].val;
                if (n.Count > 4 && n[4].val == 1) Due = DueDate.BegOfPeriod;
                if (n.Count > 5) Guess = n[5].val;

                this.Read(Financial.Rate(NPer, Pmt, PV, FV, Due, Guess));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Straight-line depreciation per period through Financial.SLN from cost, salvage and life.
        /// Cost 10000, salvage 1000 and life 10 store 900.
        /// </summary>
        public bool FinanceSLN(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 3))
            {
                double cost;
                double salvage;
                double life;

                cost = n[0].val;
                salvage = n[1].val;
                life = n[2].val;

                this.Read(Financial.SLN(cost, salvage, life));

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Sum-of-years'-digits depreciation for one period through Financial.SYD, from cost,
        /// salvage, life and period.
        /// </summary>
        public bool FinanceSYD(List<Number> n)
        {
            if (RealTools.CheckListError(n, 4, 4))
            {
                double cost;
                double salvage;
                double life;
                double period;

                cost = n[0].val;
                salvage = n[1].val;
                life = n[2].val;
                period = n[3].val;

                this.Read(Financial.SYD(cost, salvage, life, period));

                return true;
            }
            else return false;
        }

        private void test()
        {
            double v;
            v = Financial.SYD(10000,1000,10,5);
        }

        /// <summary>
        /// Holder for derived data, created only when needed. ListLimits stores the list's minimum,
        /// maximum and widest string here, and Clone copies its display strings. Clear sets it back
        /// to null.
        /// </summary>
        public NumberExtension nex = null;
        //--------------------------------------

        public bool IsListConstant = false;

        /// <summary>
        /// Source position of the value: column here, row and box below. Error messages use it to
        /// point at an operand, often as col + 1. Clear leaves these fields alone, so an error
        /// raised after a reset still points to the same place.
        /// </summary>
        public Int16 col = 0;
        public Int16 row = 0;

        public Box box = null;

        /// <summary>
        /// One slot shared by the unit, mathClass and plotPoint3D properties. Assigning any of them
        /// replaces whatever the slot held, and each getter returns null unless the stored object
        /// is of its own type, so a value carries at most one of the three.
        /// </summary>
        private object uniPtr = null;

        /// <summary>
        /// Empty value with typeFlag 0: val, dec and nat return 0 for it and text returns an empty
        /// string.
        /// </summary>
        public Number()
        {

        }

        /// <summary>
        /// Stores v through Read(double), so the kind depends on Mode.mathMode at construction
        /// time, and an infinite v becomes Endless.
        /// </summary>
        public Number(double v)
        {
            this.Read(v);
        }

        /// <summary>
        /// Copy constructor built on Read(Number). Nested lists are copied element by element and a
        /// unit is cloned, while a mathClass object is shared.
        /// </summary>
        public Number(Number n)
        {
            this.Read(n);
        }

        public Number(string s)
        {
            this.Read(s);
        }

        /// <summary>
        /// Reads v as usual and then ORs the extra flags on top, so a flag such as Boolean sits
        /// beside the numeric kind Read chose.
        /// </summary>
        public Number(double v, NumTypeFlagSet flags)
        {
            this.Read(v);
            typeFlag |= flags;
        }

        /// <summary>
        /// Builds a 3D plot point. The point object goes into the shared uniPtr slot and typeFlag
        /// becomes Point3D alone; no numeric payload is set.
        /// </summary>
        public Number(Point3D point)
        {
            plotPoint3D = new PlotPoint3D(point);
            typeFlag = NumTypeFlagSet.Point3D;
        }

        /// <summary>
        /// Fraction numerator, stored in the same field lg that holds Long values.
        /// </summary>
        public Int64 numerator
        {
            get
            {
                return lg;
            }

            set
            {
                lg = value;
            }
        }

        /// <summary>
        /// Index of a 3D point, kept in the denominator field.
        /// </summary>
        public long index3D
        {
            get
            {
                return denominator;
            }
            set
            {
                denominator = value;
            }
        }

        /// <summary>
        /// Clear assigns null through both unit and mathClass, and either assignment empties the
        /// shared slot.
        /// </summary>
        public Unit unit
        {
            get
            {
                if (uniPtr != null)
                {
                    if (uniPtr is Unit)
                    {
                        return uniPtr as Unit;
                    }
                }
                return null;
            }
            set
            {
                uniPtr = value;
            }
        }

        public MathClass mathClass
        {
            get
            {
                if (uniPtr != null)
                {
                    if (uniPtr is MathClass)
                    {
                        return uniPtr as MathClass;
                    }
                }
                return null;
            }
            set
            {
                uniPtr = value;
            }
        }

        /// <summary>
        /// The name callers use for mathClass.
        /// </summary>
        public MathClass MathClassObj
        {
            get { return mathClass; }
        }

        public PlotPoint3D plotPoint3D
        {
            get
            {
                if (uniPtr != null)
                {
                    if (uniPtr is PlotPoint3D)
                    {
                        return uniPtr as PlotPoint3D;
                    }
                }
                return null;
            }
            set
            {
                uniPtr = value;
            }
        }

        //-------------------

        public BigInteger big
        {
            // Returns the value as a BigInteger mantissa and, as a side effect, writes the
            // matching power of ten into this.exponent. Decimal, Real and String values are
            // converted by the BigNumber helpers and their exponent is copied here. Long and Index
            // give the integer itself with exponent 0. Infinity returns _infinity and leaves the
            // stored exponent as it is. Complex and List report an error and, like every other
            // kind, end with 0.
            get
            {
                if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    Number n = BigNumber.DecimalToInfinity(dc);
                    exponent = n.exponent;
                    return n.big;
                }
                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    Number n = BigNumber.DoubleToInfinity(real);
                    exponent = n.exponent;
                    return n.big;
                }
                else if ((typeFlag & (NumTypeFlagSet.Index | NumTypeFlagSet.Long)) != 0)
                {
                    exponent = 0;
                    return (BigInteger)lg;
                }
                else
                    if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    return _infinity;
                }
                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    Error.UseErrorPos(EN.e496);
                }

                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    Number n = BigNumber.StringToInfinity(_text);
                    exponent = n.exponent;
                    return n.big;
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Error.UseErrorPos(EN.e163);
                }
                return 0;
            }
            // Storing a BigInteger makes this an Infinity value. Clear runs first and zeroes
            // exponent, so callers set exponent afterwards when the value has a fractional part.
            set
            {
                Clear();
                _infinity = value;
                typeFlag = NumTypeFlagSet.Infinity;
            }
        }

        /// <summary>
        /// Integer view of the value. Real and Decimal are cast, which truncates toward zero: 3.9
        /// gives 3 and -3.9 gives -3. Infinity values are truncated by BigNumber.BigTrunc using the
        /// exponent. Text is parsed with Convert.ToInt64, which throws for text that is not an
        /// integer. Complex and List report an error and return 0.
        /// </summary>
        public Int64 nat
        {
            get
            {
                if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                {
                    return lg;
                }
                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    return (Int64)real;
                }
                else
                    if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    return (Int64)dc;
                }
                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    Number n;

                    n = new Number(this);
                    return (Int64)BigNumber.BigTrunc(n.big, (Int32)n.exponent);
                }
                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    Error.UseErrorPos(EN.e496);
                }
                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    return Convert.ToInt64(_text);
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Error.UseErrorPos(EN.e163);
                }
                return 0;
            }
            // Storing an integer makes this a Long value after Clear, whatever the mode. The bit
            // operations and Div/Mod produce their Long results this way.
            set
            {
                Clear();
                lg = value;
                typeFlag = NumTypeFlagSet.Long;
            }

        }

        public double val
        {
            get
            {
                if ((typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    return real;
                }
                else if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    return (double)dc;
                }
                else
                    if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                {
                    return lg;
                }
                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    return BigNumber.InfinityToDouble(this);
                }
                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    Error.UseErrorPos(EN.e496);
                }
                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    return Convert.ToDouble(_text);
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Error.UseErrorPos(EN.e163);
                }
                return 0;
            }
            // Storing a double makes this a Real value after Clear, regardless of Mode.mathMode;
            // Read(double) is the mode-aware way to store one.
            set
            {
                Clear();
                real = value;
                typeFlag = NumTypeFlagSet.Real;
            }
        }

        /// <summary>
        /// The names callers use for val, nat and exponent.
        /// </summary>
        public double Val
        {
            get { return val; }
            set { val = value; }
        }

        public Int64 Long
        {
            get { return nat; }
        }

        public Int32 Exponent
        {
            get { return exponent; }
        }

        /// <summary>
        /// Decimal view of the value, in the same order as val. The cast from a Real throws
        /// OverflowException when the double is NaN, infinite or outside the decimal range.
        /// </summary>
        public decimal dec
        {
            get
            {
                if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    return dc;
                }
                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    return (decimal)real;
                }
                else
                    if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                {
                    return (decimal)lg;
                }
                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    return BigNumber.InfinityToDecimal(this);
                }
                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    Error.UseErrorPos(EN.e496);
                }
                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    return Convert.ToDecimal(_text);
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Error.UseErrorPos(EN.e163);
                }
                return 0;
            }
            // Storing a decimal makes this a Decimal value after Clear.
            set
            {
                Clear();
                dc = value;
                typeFlag = NumTypeFlagSet.Decimal;
            }
        }

        /// <summary>
        /// Complex view. A Complex value returns its stored number; Decimal, Real, Long and Index
        /// become a complex number with zero imaginary part. String and List report errors, and any
        /// other kind returns Complex.Zero.
        /// </summary>
        public System.Numerics.Complex complex
        {
            get
            {
                if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    return _complex.number;
                }
                else if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    return (System.Numerics.Complex)dc;
                }
                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    return (System.Numerics.Complex)real;
                }
                else
                    if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                {
                    return (Complex)lg;
                }
                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    Error.UseErrorPos(EN.e497);
                }
                else
                    if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Error.UseErrorPos(EN.e163);
                }
                return System.Numerics.Complex.Zero;
            }
            // Storing a complex number wraps it in a new ComplexNumber and makes this a Complex
            // value.
            set
            {
                Clear();
                _complex = new ComplexNumber(value.Real, value.Imaginary);
                typeFlag = NumTypeFlagSet.Complex;
            }
        }

        /// <summary>
        /// Text view. Numbers use their default ToString, which follows the current culture for the
        /// decimal separator. For Infinity a point is inserted exponent places from the end of the
        /// digit string: 12345 with exponent -2 gives "123.45", and -12345 gives "-123.45" because
        /// the position is counted from the full string length, sign included.
        /// </summary>
        public string text
        {
            get
            {
                if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    return _text;
                }
                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    return real.ToString();
                }
                else if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    return dc.ToString();
                }
                else if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                {
                    return lg.ToString();
                }
                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    return _complex.number.ToString();
                }
                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    string s = _infinity.ToString();

                    if (exponent != 0)
                    {
                        int l = s.Length + exponent;
                        s = s.Insert(l, ".");
                    }
                    return s;
                }
                else
                    if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Error.UseErrorPos(EN.e163);
                    return "";
                }

                return "";
            }
            // Storing a string makes this a String value after Clear.
            set
            {
                Clear();
                _text = value;
                typeFlag = NumTypeFlagSet.String;
            }
        }

        /// <summary>
        /// Resets every payload, flag, option, list and extension to empty. It does not touch
        /// denominator, col, row or box. unit and mathClass are both set to null, which empties the
        /// shared uniPtr slot. Almost every setter and Read overload starts here, so a value
        /// written afterwards carries exactly one kind flag until something ORs in more.
        /// </summary>
        public void Clear()
        {
            _complex = null;
            dc = decimal.Zero;
            exponent = 0;
            _infinity = BigInteger.Zero;
            lg = 0;
            list = null;
            options = 0;
            real = 0;
            _text = "";
            typeFlag = 0;
            unit = null;
            mathClass = null;
            watch = 0;
            nex = null;
        }

        /// <summary>
        /// Bytes the garbage collector currently counts as allocated. Passing false means no
        /// collection is forced first, so the figure can include garbage.
        /// </summary>
        static public Int64 MemorySize
        {
            get
            {
                return System.GC.GetTotalMemory(false);
            }
        }

        /// <summary>
        /// Scans a list once and stores its smallest and largest numeric values, plus the length of
        /// its longest string, in nex, creating nex if needed. For [3, -1, "abc"] that is -1, 3 and
        /// 3. It returns false and leaves nex untouched for a null or empty list.
        /// </summary>
        public bool ListLimits()
        {
            if (list != null && list.Count >= 1)
            {

                if (nex == null)
                {
                    nex = new NumberExtension();
                }

                // The running minimum starts at Double.MaxValue and the maximum at
                // Double.MinValue, the most negative double, so the first numeric element replaces
                // both. Both bounds are Real Numbers, and the later writes through .val keep them
                // Real whatever the mode.
                nex.minListValue = new Number(Double.MaxValue);
                nex.maxListValue = new Number(Double.MinValue);

                nex.maxStringLen = 0;

                for (int i = 0; i < list.Count; i++)
                {
                    // Only elements whose flag is exactly String count toward the width. Complex
                    // elements contribute their real part, and every other element goes through
                    // val, so a nested list element reports the list error.
                    if (list[i].typeFlag == NumTypeFlagSet.String)
                    {
                        nex.maxStringLen = (Int16)Math.Max((Int32)nex.maxStringLen, list[i].text.Length);
                    }
                    else if (list[i].typeFlag == NumTypeFlagSet.Complex)
                    {
                        nex.maxListValue.val = Math.Max(nex.maxListValue.val, list[i].complex.Real);
                        nex.minListValue.val = Math.Min(nex.minListValue.val, list[i].complex.Real);
                    }
                    else
                    {
                        nex.maxListValue.val = Math.Max(nex.maxListValue.val, list[i].val);
                        nex.minListValue.val = Math.Min(nex.minListValue.val, list[i].val);
                    }

                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Classifies an operand pair by the flags they share. The first shared flag in the order
        /// Boolean, Real, Decimal, Infinity, String decides the result, and a pair with no flag in
        /// common gives ltNil. Two results of Equal in Double mode each carry Real plus Boolean and
        /// therefore give ltBoolean.
        /// </summary>
        public PairType GetPairType(Number a, Number b)
        {
            NumTypeFlagSet n = 0;

            n = (a.typeFlag & b.typeFlag);

            if (n != 0)
            {
                if ((n & NumTypeFlagSet.Boolean) != 0) return PairType.ltBoolean;
                if ((n & NumTypeFlagSet.Real) != 0) return PairType.ltReal;
                if ((n & NumTypeFlagSet.Decimal) != 0) return PairType.ltDecimal;
                if ((n & NumTypeFlagSet.Infinity) != 0) return PairType.ltHigh;
                if ((n & NumTypeFlagSet.String) != 0) return PairType.ltString;
                if (((a.typeFlag & NumTypeFlagSet.Infinity) != 0) && ((b.typeFlag & NumTypeFlagSet.Real) != 0))
                {
                    return PairType.ltHighL;
                }
                if (((b.typeFlag & NumTypeFlagSet.Infinity) != 0) && ((a.typeFlag & NumTypeFlagSet.Real) != 0))
                {
                    return PairType.ltHighR;
                }
            }
            return PairType.ltNil;
        }

        /// <summary>
        /// Clears the value and marks it Nil. CompareTo treats Nil like Endless and String, and the
        /// list filters turn an empty result into Nil.
        /// </summary>
        public void SetNil()
        {
            Clear();
            typeFlag = NumTypeFlagSet.Nil;
        }

        //-----------------------------
        //Assigning Operator
        //-----------------------------

        public void Read(Int64 n)
        {
            // Stores an integer in the form Mode.mathMode selects: double, decimal or BigInteger.
            // It never produces a Long value. A call such as Read(0) with an int literal resolves
            // to this overload.
            this.Clear();
            if (Mode.mathMode == MathAccuracyMode.Double)
            {
                this.val = (double)n;
            }
            else if (Mode.mathMode == MathAccuracyMode.Decimal)
            {
                this.dec = (decimal)n;
            }
            else if (Mode.mathMode == MathAccuracyMode.BigNum)
            {
                this.big = (BigInteger)n;
            }

            if ((options & NumberOptionsFlagSet.withLabel) != 0 && DebugTools.debug.visible)
            {
                DebugTools.debug.SetTraceValue(this);
            }
        }

        /// <summary>
        /// An infinity of either sign becomes the Endless kind. NaN is stored as Real even in
        /// Decimal or BigNum mode, because it goes through the val setter. Other values go to the
        /// mode's storage; in BigNum mode BigNumber.DoubleToInfinity supplies mantissa and
        /// exponent, assigned in that order because the big setter clears the exponent.
        /// </summary>
        public void Read(double n)
        {
            this.Clear();
            if (Double.IsInfinity(n))
            {
                this.SetEndless();
            }
            else if (Double.IsNaN(n))
            {
                this.val = Double.NaN;
            }
            else
            {
                if (Mode.mathMode == MathAccuracyMode.Double)
                {
                    this.val = n;
                }
                else if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    this.dec = (decimal)n;
                }
                else if (Mode.mathMode == MathAccuracyMode.BigNum)
                {
                    Number w = BigNumber.DoubleToInfinity(n);
                    this.big = w.big;
                    this.exponent = w.exponent;
                }
                if ((options & NumberOptionsFlagSet.withLabel) != 0 && DebugTools.debug.visible)
                {
                    DebugTools.debug.SetTraceValue(this);
                }
            }
        }

        /// <summary>
        /// Decimal counterpart of Read(double). In Double mode the value is cast to double and
        /// loses digits beyond double precision; in BigNum mode BigNumber.DecimalToInfinity
        /// supplies mantissa and exponent.
        /// </summary>
        public void Read(decimal n)
        {
            this.Clear();
            if (Mode.mathMode == MathAccuracyMode.Double)
            {
                this.val = (double)n;
            }
            else if (Mode.mathMode == MathAccuracyMode.Decimal)
            {
                this.dec = n;
            }
            else if (Mode.mathMode == MathAccuracyMode.BigNum)
            {
                Number w = BigNumber.DecimalToInfinity(n);
                this.big = w.big;
                this.exponent = w.exponent;
            }
            if ((options & NumberOptionsFlagSet.withLabel) != 0 && DebugTools.debug.visible)
            {
                DebugTools.debug.SetTraceValue(this);
            }
        }

        /// <summary>
        /// Complex values are stored as Complex in every mode. The flag assignment repeats what the
        /// complex setter has already done.
        /// </summary>
        public void Read(System.Numerics.Complex n)
        {
            this.Clear();
            this.complex = n;
            typeFlag = NumTypeFlagSet.Complex;

            if ((options & NumberOptionsFlagSet.withLabel) != 0 && DebugTools.debug.visible)
            {
                DebugTools.debug.SetTraceValue(this);
            }
        }

        /// <summary>
        /// Copies this through the copy constructor and then overwrites the fields directly, so the
        /// copy also gets box, col, row and watch, which Read does not copy.
        /// </summary>
        public Number Clone()
        {
            Number s = new Number(this);

            s.exponent = exponent;
            s.box = box;
            s.col = col;
            s._complex = _complex;
            s.dc = dc;
            s._infinity = _infinity;
            s.lg = lg;
            // This replaces the deep-copied list with the original List object, so the clone
            // shares its elements with this value, and _complex is shared the same way.
            s.list = list;
            s.options = options;
            s.real = real;
            s.row = row;
            s._text = _text;
            s.typeFlag = typeFlag;
            // Assigning unit writes the shared uniPtr slot. A mathClass that Read copied is
            // therefore replaced by this value's unit, which is null when this holds a mathClass.
            s.unit = unit;
            s.watch = watch;

            // Only the display strings of nex are copied. The list limits from ListLimits are not.
            if (nex != null)
            {
                s.nex = new NumberExtension();
                s.nex.resultString = nex.resultString;
                s.nex.exponentString = nex.exponentString;
                s.nex.postResultString = nex.postResultString;
                s.nex.resultLength = nex.resultLength;
                s.nex.unitString = nex.unitString;
            }

            return s;
        }

        /// <summary>
        /// Variant of Read(Number). Only the list branch clears first, so a copied String or
        /// Fraction keeps whatever other fields and flags this object already had. Values of other
        /// kinds are converted according to Mode.mathMode instead of keeping their own kind. It
        /// clones the unit but does not copy a mathClass.
        /// </summary>
        public void Read150714(Number n)
        {

            if (CalcTools.UserBreak()) throw new Exception("User break");

            try
            {
                if ((n.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    this.Clear();
                    list = new List<Number>(new Number[n.list.Count]);
                    typeFlag = NumTypeFlagSet.List;
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = new Number();
                        list[i].Read(n.list[i]);
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    _text = n._text;
                    typeFlag |= NumTypeFlagSet.String;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    numerator = n.numerator;
                    denominator = n.denominator;
                    typeFlag = NumTypeFlagSet.Fraction;
                }
                else
                {
                    if (Mode.mathMode == MathAccuracyMode.Double)
                    {
                        this.val = n.val;
                    }
                    else if (Mode.mathMode == MathAccuracyMode.Decimal)
                    {
                        this.dec = n.dec;
                    }
                    else if (Mode.mathMode == MathAccuracyMode.BigNum)
                    {
                        this.big = n.big;
                        this.exponent = n.exponent;
                    }
                    if (n.typeFlag == NumTypeFlagSet.Boolean)
                    {
                        this.typeFlag = (this.typeFlag & ~NumTypeFlagSet.Infinity & ~NumTypeFlagSet.Decimal & ~NumTypeFlagSet.Real);
                        this.typeFlag |= NumTypeFlagSet.Boolean;
                    }
                    else if (n.typeFlag == NumTypeFlagSet.Endless)
                    {
                        this.typeFlag = (this.typeFlag & ~NumTypeFlagSet.Infinity & ~NumTypeFlagSet.Decimal & ~NumTypeFlagSet.Real);
                        this.typeFlag |= NumTypeFlagSet.Endless;
                    }
                }
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(3025.ToString("#:") + ex.Message);
            }
            if ((options & NumberOptionsFlagSet.withLabel) != 0 && DebugTools.debug != null)
            {
                DebugTools.debug.SetTraceValue(this);
            }

            if (n.unit != null)
            {
                this.unit = n.unit.Clone();
            }
        }

        /// <summary>
        /// Deep copy of another Number into this one; it is the main assignment used throughout the
        /// class. A pending user break throws before anything changes. The source kind is kept:
        /// Real stays Real, Decimal stays Decimal, Infinity keeps mantissa and exponent, and lists
        /// are copied through recursive Read calls. Only kinds without any of these flags, such as
        /// Long, Index or an empty value, are converted according to Mode.mathMode.
        /// </summary>
        public void Read(Number n)
        {
            if (CalcTools.UserBreak()) throw new Exception("User break");

            try
            {
                this.Clear();


                // Nil is checked first, so a value flagged Nil together with anything else copies
                // as plain Nil with payload 0.
                if ((n.typeFlag & NumTypeFlagSet.Nil) != 0)
                {
                    val = 0;
                    typeFlag = NumTypeFlagSet.Nil;
                }
                else if ((n.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    // Each element is copied through Read, so nested lists are copied to any
                    // depth, and a user break can interrupt the copy of a large list between
                    // elements.
                    list = new List<Number>(new Number[n.list.Count]);
                    typeFlag = NumTypeFlagSet.List;
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = new Number();
                        list[i].Read(n.list[i]);
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    _text = n._text;
                    // The String flag is ORed onto the flags Clear left, which are none, so this
                    // is a plain String afterwards.
                    typeFlag |= NumTypeFlagSet.String;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    numerator = n.numerator;
                    denominator = n.denominator;
                    typeFlag = NumTypeFlagSet.Fraction;
                }
                else
                    if ((n.typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    val = n.val;
                    typeFlag = NumTypeFlagSet.Real;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    dec = n.dec;
                    typeFlag = NumTypeFlagSet.Decimal;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    big = n.big;
                    exponent = n.exponent;
                    typeFlag = NumTypeFlagSet.Infinity;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.complex = new System.Numerics.Complex(n.complex.Real, n.complex.Imaginary);
                    typeFlag = NumTypeFlagSet.Complex;
                }
                else
                {
                    // Long, Index and flagless values land here. In Double mode a Long 7 becomes
                    // Real 7.0, so the Long kind does not survive a copy.
                    if (Mode.mathMode == MathAccuracyMode.Double)
                    {
                        val = n.val;
                        typeFlag = NumTypeFlagSet.Real;
                    }
                    else if (Mode.mathMode == MathAccuracyMode.Decimal)
                    {
                        dec = n.dec;
                        typeFlag = NumTypeFlagSet.Decimal;
                    }
                    else if (Mode.mathMode == MathAccuracyMode.BigNum)
                    {
                        big = n.big;
                        exponent = n.exponent;
                        typeFlag = NumTypeFlagSet.Infinity;
                    }
                }
                // A source flagged exactly Boolean or exactly Endless has its numeric flag
                // replaced by that flag. For an Endless source in Double mode, n.val is 0, so val
                // = 0 sets Real; Real is then removed and Endless set, giving an Endless value
                // with payload 0.
                if (n.typeFlag == NumTypeFlagSet.Boolean)
                {
                    this.typeFlag = (this.typeFlag & ~NumTypeFlagSet.Infinity & ~NumTypeFlagSet.Decimal & ~NumTypeFlagSet.Real);
                    this.typeFlag |= NumTypeFlagSet.Boolean;
                }
                else if (n.typeFlag == NumTypeFlagSet.Endless)
                {
                    this.typeFlag = (this.typeFlag & ~NumTypeFlagSet.Infinity & ~NumTypeFlagSet.Decimal & ~NumTypeFlagSet.Real);
                    this.typeFlag |= NumTypeFlagSet.Endless;
                }
            }
            catch (Exception ex)
            {
                // Any exception during the copy becomes an error message: the "#:" format turns
                // the number into "3025:", followed by the exception text. This object keeps
                // whatever was written before the failure.
                Error.UseErrorTextPos(3025.ToString("#:") + ex.Message);
            }
            if ((options & NumberOptionsFlagSet.withLabel) != 0 && DebugTools.debug != null)
            {
                DebugTools.debug.SetTraceValue(this);
            }

            // The unit is cloned, so later changes to either value's unit do not affect the other.
            // The mathClass object is shared by reference.
            if (n.unit != null)
            {
                this.unit = n.unit.Clone();
            }

            if (n.mathClass != null) mathClass = n.mathClass;

        }

        /// <summary>
        /// Stores a decimal as Decimal regardless of Mode.mathMode, unlike Read(decimal), after
        /// checking for a user break.
        /// </summary>
        public void ReadDecimal(decimal d)
        {
            if (CalcTools.UserBreak()) throw new Exception("User break");

            this.Clear();
            this.dec = d;
            typeFlag = NumTypeFlagSet.Decimal;
        }

        /// <summary>
        /// Stores a double as Real regardless of Mode.mathMode. Infinities and NaN are kept as they
        /// are rather than turned into Endless.
        /// </summary>
        public void ReadDouble(double d)
        {
            if (CalcTools.UserBreak()) throw new Exception("User break");

            this.Clear();
            this.val = d;
            typeFlag = NumTypeFlagSet.Real;
        }

        /// <summary>
        /// Parses decimal text into an Infinity value. The point is removed and exponent becomes
        /// minus the number of digits that followed it: in "123.45" the point is at index 3, the
        /// joined text "12345" has length 5, so exponent is 3 - 5 = -2. Parse failures are caught
        /// and reported with the prefix "3026:".
        /// </summary>
        public void ReadBigNum(string s)
        {
            int i = 0;

            try
            {
                this.Clear();
                i = s.IndexOf('.');
                if (i > 0)
                {
                    s = s.Substring(0, i) + s.Substring(i + 1);
                    this.exponent = i - s.Length;
                }
                this._infinity = BigInteger.Parse(s);
                this.typeFlag = NumTypeFlagSet.Infinity;
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(3026.ToString("#:") + ex.Message);
            }
        }

        /// <summary>
        /// Text is stored as String in every mode.
        /// </summary>
        public void Read(string s)
        {
            this.Clear();
            this._text = s;
            this.typeFlag = NumTypeFlagSet.String;
            if ((options & NumberOptionsFlagSet.withLabel) != 0 && DebugTools.debug.visible)
            {
                DebugTools.debug.SetTraceValue(this);
            }
        }

        /// <summary>
        /// Appends to the text in place. On a value that is not a String it reports e221 and leaves
        /// the value unchanged.
        /// </summary>
        public void StrAppend(string s)
        {
            if ((this.typeFlag & NumTypeFlagSet.String) != 0)
            {
                this._text += s;
            }
            else Error.UseErrorPos(EN.e221);
        }

        /// <summary>
        /// Appends the other operand's raw _text field, which is empty for anything not stored as
        /// text. Callers therefore pass numbers through their text property first, as ConnectString
        /// does.
        /// </summary>
        public void StrAppend(Number a)
        {
            if ((this.typeFlag & NumTypeFlagSet.String) != 0)
            {
                this._text += a._text;
            }
            else Error.UseErrorPos(EN.e221);
        }

        /// <summary>
        /// Copies n's elements over t1's, position by position. Positions n does not have become
        /// Nil and extra elements of n are ignored, so t1 keeps its length. Both are passed by ref,
        /// but neither reference is reassigned.
        /// </summary>
        public void _ReplaceContent(ref Number t1, ref Number n)
        {
            for (int i = 0; i < t1.list.Count; i++)
            {
                if (i < n.list.Count)
                {
                    t1.list[i].Read(n.list[i]);
                }
                else
                {
                    t1.list[i].SetNil();
                }
            }
        }

        /// <summary>
        /// Writes n into position idx of this list. A one-element list takes n itself at position
        /// 0, without a copy, whatever idx is. A flat list copies n into list[idx] through Read. A
        /// nested list is filled level by level: row idx gets n's elements, then both sides descend
        /// through their first element until a level has no sublist.
        /// </summary>
        public void ReplaceContent(int idx, Number n)
        {
            if (list.Count == 1)
            {
                list[0] = n;
            }
            else
            {
                Number fi = list[0];
                if (fi.list == null)
                {
                    list[idx].Read(n);
                }
                else
                {
                    Number q = list[idx];
                    while (q.list != null)
                    {
                        _ReplaceContent(ref q, ref n);
                        q = q.list[0];
                        n = n.list[0];
                    }
                }
            }
        }

        /// <summary>
        /// Sets the double payload and ORs in Real without clearing, so existing flags and payloads
        /// stay. A value can then hold, say, both Long and Real, and each getter reads whichever
        /// field its fixed order reaches first: val prefers Real, nat prefers Long.
        /// </summary>
        public void OverRead(double n)
        {
            this.real = n;
            this.typeFlag |= NumTypeFlagSet.Real;
        }

        public void OverRead(int n)
        {
            this.lg = n;
            this.typeFlag |= NumTypeFlagSet.Long;
        }

        public void OverRead(decimal n)
        {
            this.dc = n;
            this.typeFlag |= NumTypeFlagSet.Decimal;
        }

        /// <summary>
        /// Marks this value with an index: lg holds it and the Index flag is ORed in. Index(Number)
        /// later reports it as a 1-based position, so SetIndex(2) followed by Index gives 3.
        /// </summary>
        public void SetIndex(int a)
        {
            this.lg = a;
            this.typeFlag |= NumTypeFlagSet.Index;
        }

        /// <summary>
        /// Resizes the list to len entries. The first min(len, old count) are deep copies of the
        /// old entries and the rest are new, flagless Numbers, which callers such as Join11 then
        /// overwrite with zeros. typeFlag is not changed.
        /// </summary>
        public void SetLength(int len)
        {
            List<Number> nl;
            nl = new List<Number>(new Number[len]);
            for (int i = 0; i < len; i++)
            {
                nl[i] = new Number();
            }
            if (list != null)
            {
                for (int i = 0; i < Math.Min(len, list.Count); i++)
                {
                    nl[i].Read(list[i]);
                }
                list = nl;
            }
            list = nl;
        }

        //-------------------------------
        //Compare Operators Low Level
        //-------------------------------

        static public bool IsNull(Number n)
        {
            // Zero test through val. Nil, Endless and Fraction values count as zero because val
            // returns 0 for them, and text is parsed as a number.
            return n.val == 0;
        }

        static public bool XX_IsNull(Number n)
        {
            // Kind-aware zero test that reads each payload directly. Endless is never zero, and
            // kinds it does not list, such as String or Nil, report false.
            if ((n.typeFlag & NumTypeFlagSet.Real) != 0)
            {
                return n.val == 0;
            }
            else if ((n.typeFlag & NumTypeFlagSet.Decimal) != 0)
            {
                return n.dec == decimal.Zero;
            }
            else
                if ((n.typeFlag & NumTypeFlagSet.Infinity) != 0)
            {
                return n._infinity.IsZero;
            }
            else if ((n.typeFlag & NumTypeFlagSet.Endless) != 0)
            {
                return false;
            }
            else
                if ((n.typeFlag & NumTypeFlagSet.Long) != 0)
            {
                return n.nat == 0;
            }
            return false;
        }

        static public bool IsNotNull(Number n)
        {
            return !Number.IsNull(n);
        }

        /// <summary>
        /// Set by CalcTools.UserBreak once the user has stopped the calculation, and cleared when
        /// the next one starts; the calculation loops test it to end early.
        /// </summary>
        static public bool IsUserBreak { get; set; }

        static public bool IsList(Number n)
        {
            return (n.typeFlag & NumTypeFlagSet.List) != 0;
        }

        static public bool IsString(Number n)
        {
            return (n.typeFlag & NumTypeFlagSet.String) != 0;
        }

        /// <summary>
        /// A single number that Display writes as a value (Real, Long, Infinity or Decimal); not a
        /// list, text, complex, boolean or endless value.
        /// </summary>
        static public bool IsValue(Number n)
        {
            return (n.typeFlag & (NumTypeFlagSet.Number | NumTypeFlagSet.Decimal)) != 0;
        }

        //
        // Extended operator with comparation Reseult
        //

        public int CompareTo(Number n)
        {
            // Ordering for List.Sort. null sorts first, then all Endless, Nil and String values,
            // which compare equal to each other, then numbers compared as decimal or double
            // according to Mode.mathMode; BigNum falls back to double. Because the non-numeric
            // values tie, List.Sort, which is not stable, may reorder them among themselves.
            if (n == null)
            {
                return 1;
            }
            else
                if ((typeFlag & (NumTypeFlagSet.Endless | NumTypeFlagSet.Nil | NumTypeFlagSet.String)) != 0)
            {
                if ((n.typeFlag & (NumTypeFlagSet.Endless | NumTypeFlagSet.Nil | NumTypeFlagSet.String)) != 0)
                {
                    return 0;
                }
                else return -1;
            }
            else
            {
                if ((n.typeFlag & (NumTypeFlagSet.Endless | NumTypeFlagSet.Nil | NumTypeFlagSet.String)) != 0)
                {
                    return 1;
                }
                else
                {
                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                            {
                                return this.val.CompareTo(n.val);
                            }
                        case MathAccuracyMode.Decimal:
                            {
                                return this.dec.CompareTo(n.dec);
                            }
                    }
                    return this.val.CompareTo(n.val);
                }
            }
        }

        //Text Part


        public string GetString()
        {
            string c = "";

            return c;
        }


        public string GetString(int radix, int Limit)
        {
            string c = "";

            return c;
        }

        public void GetString(int radix, int Limit, ref string nbase, ref int expo)
        {
        }


        public void GetString(int radix, int Limit, ref string nbase, ref string expo)
        {
        }

        //-------------------------------
        //Conversion Low-Level
        //-------------------------------

        public void CreateList(Int64 len)
        {
            // Turns this into a list of len fresh, flagless Numbers. Clear runs first, so if this
            // was also the source of an operation its data is gone; callers copy such operands
            // before calling.
            Clear();
            this.list = new List<Number>(new Number[len]);
            for (int i = 0; i < len; i++)
            {
                this.list[i] = new Number();
            }
            typeFlag = NumTypeFlagSet.List;
        }

        /// <summary>
        /// Makes this a list of the given values, e.g. the data MathNet.Numerics.Generate returns.
        /// </summary>
        public void DblListToNumber(double[] d)
        {
            // Each element goes through Read(double), so its kind follows Mode.mathMode and
            // infinities become Endless.
            CreateList(d.Length);
            for (int i = 0; i < d.Length; i++)
            {
                list[i].Read(d[i]);
            }
        }

        /// <summary>
        /// Arguments: count, start, end. Makes this a list of count evenly spaced values from start
        /// to end, both included; for example 5, 0, 2 gives 0, 0.5, 1, 1.5, 2.
        /// </summary>
        public bool LinearSpace(List<Number> n)
        {
            if (RealTools.ParameterCounter(n, 3, 3))
            {
                // The count is truncated through nat. MathNet.Numerics.Generate.LinearSpaced
                // returns the array that DblListToNumber copies into this list.
                DblListToNumber(MathNet.Numerics.Generate.LinearSpaced((int)n[0].nat, n[1].val, n[2].val));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the first four arguments as two points, (n0, n1) and (n2, n3).
        /// </summary>
        static public void TwoPairLoader(List<Number> n, ref Number x1, ref Number y1, ref Number x2, ref Number y2)
        {
            x1.Read(n[0]);
            y1.Read(n[1]);
            x2.Read(n[2]);
            y2.Read(n[3]);
        }

        /// <summary>
        /// Drops the list and clears typeFlag. The other payload fields keep their values.
        /// </summary>
        public void DestroyField()
        {
            if ((NumTypeFlagSet.List | typeFlag) != 0)
            {
                list = null;
                typeFlag = 0;
            }
        }

        //-------------------------------
        //Field-Operations Low-Level
        //-------------------------------

        public bool Superposed(Number a, Number b, OpId si)
        {
            // Combines two lists position by position. l and r hold the row length of each list's
            // first element, or 0 when that element is not a list, so both 0 means two flat lists.
            // Flat lists are paired up to the shorter length: [1,2,3] + [10,20] gives [11,22] and
            // drops the 3. Nested lists whose first rows have equal length recurse row by row. Any
            // other mix, including a flat list against a matrix, reports e177. A user break
            // returns false.
            int l = 0;
            int r = 0;
            bool x = false;

            if (a.list != null && a.list.Count > 0)
            {
                if (a.list[0].list != null)
                {
                    l = a.list[0].list.Count;
                }
                else l = 0;
            }

            if (b.list != null && b.list.Count > 0)
            {
                if (b.list[0].list != null)
                {
                    r = b.list[0].list.Count;
                }
                else r = 0;
            }

            if (l == 0 && r == 0)
            {
                l = a.list.Count;
                r = b.list.Count;

                int max = Math.Min(l, r);
                this.list = new List<Number>(new Number[max]);
                for (int i = 0; i < max; i++)
                {
                    if (CalcTools.UserBreak()) return false;
                    this.list[i] = new Number();
                    switch (si)
                    {
                        case OpId.Add:
                            this.list[i].Add(a.list[i], b.list[i]);
                            break;
                        case OpId.Sub:
                            this.list[i].Sub(a.list[i], b.list[i]);
                            break;
                        case OpId.Mul:
                            this.list[i].Mul(a.list[i], b.list[i]);
                            break;
                        case OpId.ShiftLeft:
                            this.list[i].ShiftLeft(a.list[i], b.list[i]);
                            break;
                        case OpId.ShiftRight:
                            this.list[i].ShiftRight(a.list[i], b.list[i]);
                            break;
                        case OpId.AndBit:
                            this.list[i].AndBit(a.list[i], b.list[i]);
                            break;
                        case OpId.OrBit:
                            this.list[i].OrBit(a.list[i], b.list[i]);
                            break;
                        case OpId.XorBit:
                            this.list[i].XorBit(a.list[i], b.list[i]);
                            break;
                        case OpId.Slash:
                            this.list[i].Slash(a.list[i], b.list[i]);
                            break;
                        case OpId.Div:
                            this.list[i].Div(a.list[i], b.list[i]);
                            break;
                        case OpId.Mod:
                            this.list[i].Mod(a.list[i], b.list[i]);
                            break;
                        case OpId.Exclude:
                            this.list[i].Excl(a.list[i], b.list[i]);
                            break;
                        case OpId.Include:
                            this.list[i].Incl(a.list[i], b.list[i]);
                            break;
                        case OpId.Power:
                            this.list[i].Power(a.list[i], b.list[i]);
                            break;
                    }
                }
                x = true;
            }
            else
            {
                if (l == r)
                {
                    // Rows are paired up to the smaller row count, and each pair recurses into
                    // Superposed. The loop stops at the first row that returns false, and that
                    // value becomes the result.
                    this.list = new List<Number>(new Number[Math.Min(a.list.Count, b.list.Count)]);
                    for (int i = 0; i < Math.Min(a.list.Count, b.list.Count); i++)
                    {
                        this.list[i] = new Number();
                        x = this.list[i].Superposed(a.list[i], b.list[i], si);
                        typeFlag |= NumTypeFlagSet.List;
                        if (x == false)
                        {
                            break;
                        }
                    }
                }
                else Error.UseErrorPos(EN.e177);
            }
            typeFlag = NumTypeFlagSet.List;
            return x;
        }

        /// <summary>
        /// Applies the operator between the scalar a and each element of list b, keeping a as the
        /// left operand, so Sub with 5 and [1,2] gives [4,3]. Elements that are themselves lists
        /// reach the element operation, which calls Field again and so handles deeper levels.
        /// Operators missing from the switch report e190 for each element.
        /// </summary>
        public bool FieldBOnly(Number a, Number b, OpId si)
        {


            this.list = new List<Number>(new Number[b.list.Count]);
            for (int i = 0; i < b.list.Count; i++)
            {
                if (CalcTools.UserBreak()) return false;
                this.list[i] = new Number();
                switch (si)
                {
                    case OpId.Add:
                        this.list[i].Add(a, b.list[i]);
                        break;
                    case OpId.Sub:
                        this.list[i].Sub(a, b.list[i]);
                        break;
                    case OpId.Mul:
                        this.list[i].Mul(a, b.list[i]);
                        break;
                    case OpId.Slash:
                        this.list[i].Slash(a, b.list[i]);
                        break;
                    case OpId.Div:
                        this.list[i].Div(a, b.list[i]);
                        break;
                    case OpId.Mod:
                        this.list[i].Mod(a, b.list[i]);
                        break;
                    case OpId.Power:
                        this.list[i].Power(a, b.list[i]);
                        break;
                    case OpId.AndBit:
                        this.list[i].AndBit(a, b.list[i]);
                        break;
                    case OpId.OrBit:
                        this.list[i].OrBit(a, b.list[i]);
                        break;
                    case OpId.XorBit:
                        this.list[i].XorBit(a, b.list[i]);
                        break;
                    case OpId.ShiftLeft:
                        this.list[i].ShiftLeft(a, b.list[i]);
                        break;
                    case OpId.ShiftRight:
                        this.list[i].ShiftRight(a, b.list[i]);
                        break;
                    case OpId.Include:
                        this.list[i].Incl(a, b.list[i]);
                        break;
                    case OpId.Exclude:
                        this.list[i].Excl(a, b.list[i]);
                        break;
                    default:
                        Error.UseErrorPos(EN.e190);
                        break;
                }
            }
            typeFlag = NumTypeFlagSet.List;
            return true;
        }

        /// <summary>
        /// Mirror of FieldBOnly for a list a and a scalar b, with b as the right operand: [4,6] Sub
        /// 1 gives [3,5]. The switch lists the same operators in a different order.
        /// </summary>
        public bool FieldAOnly(Number a, Number b, OpId si)
        {
            this.list = new List<Number>(new Number[a.list.Count]);
            for (int i = 0; i < a.list.Count; i++)
            {
                if (CalcTools.UserBreak()) return false;
                this.list[i] = new Number();
                switch (si)
                {
                    case OpId.Add:
                        this.list[i].Add(a.list[i], b);
                        break;
                    case OpId.AndBit:
                        this.list[i].AndBit(a.list[i], b);
                        break;
                    case OpId.Div:
                        this.list[i].Div(a.list[i], b);
                        break;
                    case OpId.Exclude:
                        this.list[i].Excl(a.list[i], b);
                        break;
                    case OpId.Include:
                        this.list[i].Incl(a.list[i], b);
                        break;
                    case OpId.Mod:
                        this.list[i].Mod(a.list[i], b);
                        break;
                    case OpId.Mul:
                        this.list[i].Mul(a.list[i], b);
                        break;
                    case OpId.OrBit:
                        this.list[i].OrBit(a.list[i], b);
                        break;
                    case OpId.Power:
                        this.list[i].Power(a.list[i], b);
                        break;
                    case OpId.ShiftLeft:
                        this.list[i].ShiftLeft(a.list[i], b);
                        break;
                    case OpId.ShiftRight:
                        this.list[i].ShiftRight(a.list[i], b);
                        break;
                    case OpId.Slash:
                        this.list[i].Slash(a.list[i], b);
                        break;
                    case OpId.Sub:
                        this.list[i].Sub(a.list[i], b);
                        break;
                    case OpId.XorBit:
                        this.list[i].XorBit(a.list[i], b);
                        break;
                    default:
                        Error.UseErrorPos(EN.e190);
                        break;
                }
            }
            typeFlag = NumTypeFlagSet.List;
            return true;
        }

        /// <summary>
        /// Outer combination of two flat lists: row i, column j holds a[i] op b[j], so [1,2] Mul
        /// [10,20,30] gives [[10,20,30],[20,40,60]]. Field chooses this only when
        /// NumberTools.newDimension is set; otherwise two lists are paired by Superposed.
        /// </summary>
        public bool FieldAB(Number a, Number b, OpId si)
        {
            this.list = new List<Number>(new Number[a.list.Count]);
            for (int i = 0; i < a.list.Count; i++)
            {
                this.list[i] = new Number();
                this.list[i].list = new List<Number>(new Number[b.list.Count]);
                for (int j = 0; j < b.list.Count; j++)
                {
                    if (CalcTools.UserBreak()) return false;
                    this.list[i].list[j] = new Number();
                    switch (si)
                    {
                        case OpId.Add:
                            this.list[i].list[j].Add(a.list[i], b.list[j]);
                            break;
                        case OpId.Sub:
                            this.list[i].list[j].Sub(a.list[i], b.list[j]);
                            break;
                        case OpId.Mul:
                            this.list[i].list[j].Mul(a.list[i], b.list[j]);
                            break;
                        case OpId.Slash:
                            this.list[i].list[j].Slash(a.list[i], b.list[j]);
                            break;
                        case OpId.Div:
                            this.list[i].list[j].Div(a.list[i], b.list[j]);
                            break;
                        case OpId.Mod:
                            this.list[i].list[j].Mod(a.list[i], b.list[j]);
                            break;
                        case OpId.Power:
                            this.list[i].list[j].Power(a.list[i], b.list[j]);
                            break;
                        case OpId.AndBit:
                            this.list[i].list[j].AndBit(a.list[i], b.list[j]);
                            break;
                        case OpId.OrBit:
                            this.list[i].list[j].OrBit(a.list[i], b.list[j]);
                            break;
                        case OpId.XorBit:
                            this.list[i].list[j].XorBit(a.list[i], b.list[j]);
                            break;
                        case OpId.ShiftLeft:
                            this.list[i].list[j].ShiftLeft(a.list[i], b.list[j]);
                            break;
                        case OpId.ShiftRight:
                            this.list[i].list[j].ShiftRight(a.list[i], b.list[j]);
                            break;
                        case OpId.Include:
                            this.list[i].list[j].Incl(a.list[i], b.list[j]);
                            break;
                        case OpId.Exclude:
                            this.list[i].list[j].Excl(a.list[i], b.list[j]);
                            break;
                        default:
                            Error.UseErrorPos(EN.e190);
                            break;
                    }
                }
                this.list[i].typeFlag = NumTypeFlagSet.List;
            }
            typeFlag = NumTypeFlagSet.List;
            return true;
        }

        /// <summary>
        /// Dispatcher for binary list operations. It returns false when neither operand is a list,
        /// so the caller continues with scalar arithmetic. With a list a: text b reports e215; a
        /// list b is paired by Superposed unless NumberTools.newDimension is set; a nested a goes
        /// to FieldMultiLevelA; a nested b goes to FieldMultiLevelB and a flat b to FieldAB; a
        /// scalar b goes to FieldAOnly. A scalar a with a list b goes to FieldBOnly.
        /// </summary>
        public bool Field(Number a, Number b, OpId si)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    // After e215 the false result sends the caller to its Error.IsError check,
                    // which skips the scalar path.
                    Error.UseErrorPos(EN.e215);
                    return false;
                }
                else
                    if ((b.typeFlag & NumTypeFlagSet.List) != 0 && NumberTools.newDimension == false)
                {
                    return Superposed(a, b, si);
                }
                else
                    if (((a.list != null) && (a.list.Count != 0) && (((a.list[0].typeFlag & NumTypeFlagSet.List) != 0))))
                {
                    return FieldMultiLevelA(a, b, si);
                }
                else if ((b.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    if ((b.list != null) && b.list.Count != 0 && (b.list[0].typeFlag & NumTypeFlagSet.List) != 0)
                    {
                        return FieldMultiLevelB(a, b, si);
                    }
                    else return FieldAB(a, b, si);
                }
                else
                    return FieldAOnly(a, b, si);
            }
            else
                if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                return FieldBOnly(a, b, si);
            }
            return false;
        }

        /// <summary>
        /// Unary counterpart of Field. It applies the operation to each element of list a and
        /// stores the results in this list; nested elements recurse because each element operation
        /// calls Field again. It returns false for a non-list, so the caller computes the scalar
        /// result. OpId.Phase is served by Arg.
        /// </summary>
        public bool Field(Number a, OpId si)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                // When a is this object its list is updated in place. The methods of this class
                // first replace a with a copy when it is this, so normally a fresh list is built
                // here.
                if (a != this)
                {
                    list = new List<Number>(new Number[a.list.Count]);
                }
                for (int i = 0; i < a.list.Count; i++)
                {
                    if (CalcTools.UserBreak()) return false;
                    if (list[i] == null) list[i] = new Number();
                    switch (si)
                    {
                        case OpId.Abs:
                            this.list[i].Abs(a.list[i]);
                            break;
                        case OpId.Add:
                            this.list[i].Add(a.list[i]);
                            break;
                        case OpId.ArcCos:
                            this.list[i].ArcCos(a.list[i]);
                            break;
                        case OpId.ArcSin:
                            this.list[i].ArcSin(a.list[i]);
                            break;
                        case OpId.ArcTan:
                            this.list[i].ArcTan(a.list[i]);
                            break;
                        case OpId.Ceil:
                            this.list[i].Ceil(a.list[i]);
                            break;
                        case OpId.Cos:
                            this.list[i].Cos(a.list[i]);
                            break;
                        case OpId.Cosh:
                            this.list[i].Cosh(a.list[i]);
                            break;
                        case OpId.Cot:
                            this.list[i].Cot(a.list[i]);
                            break;
                        case OpId.Deg:
                            this.list[i].Deg(a.list[i]);
                            break;
                        case OpId.Exp:
                            this.list[i].Exp(a.list[i]);
                            break;
                        case OpId.Floor:
                            this.list[i].Floor(a.list[i]);
                            break;
                        case OpId.Frac:
                            this.list[i].Frac(a.list[i]);
                            break;
                        case OpId.Int:
                            this.list[i].Int(a.list[i]);
                            break;
                        case OpId.Log:
                            this.list[i].Log(a.list[i]);
                            break;
                        case OpId.Log2:
                            this.list[i].Log2(a.list[i]);
                            break;
                        case OpId.Log8:
                            this.list[i].Log8(a.list[i]);
                            break;
                        case OpId.Log10:
                            this.list[i].Log10(a.list[i]);
                            break;
                        case OpId.Lg:
                            this.list[i].Lg(a.list[i]);
                            break;
                        case OpId.Log16:
                            this.list[i].Log16(a.list[i]);
                            break;
                        case OpId.Ln:
                            this.list[i].Ln(a.list[i]);
                            break;
                        case OpId.Not:
                            this.list[i].Not(a.list[i]);
                            break;
                        case OpId.Rad:
                            this.list[i].Rad(a.list[i]);
                            break;
                        case OpId.Rnd:
                            this.list[i].Rnd(a.list[i]);
                            break;
                        case OpId.Root:
                            this.list[i].Root(a.list[i]);
                            break;
                        case OpId.Round:
                            this.list[i].Round(a.list[i]);
                            break;
                        case OpId.Sign:
                            this.list[i].Sign(a.list[i]);
                            break;
                        case OpId.Sin:
                            this.list[i].Sin(a.list[i]);
                            break;
                        case OpId.Sinh:
                            this.list[i].Sinh(a.list[i]);
                            break;
                        case OpId.Sqr:
                            this.list[i].Sqr(a.list[i]);
                            break;
                        case OpId.Sqrt:
                            this.list[i].Sqrt(a.list[i]);
                            break;
                        case OpId.Trunc:
                            this.list[i].Trunc(a.list[i]);
                            break;
                        case OpId.Tan:
                            this.list[i].Tan(a.list[i]);
                            break;
                        case OpId.Tanh:
                            this.list[i].Tanh(a.list[i]);
                            break;
                        case OpId.Real:
                            this.list[i].Real(a.list[i]);
                            break;
                        case OpId.Imag:
                            this.list[i].Imag(a.list[i]);
                            break;
                        case OpId.Phase:
                            this.list[i].Arg(a.list[i]);
                            break;
                        case OpId.Magnitude:
                            this.list[i].Magnitude(a.list[i]);
                            break;
                        case OpId.Conjugate:
                            this.list[i].Conjugate(a.list[i]);
                            break;
                        case OpId.Imaginary:
                            this.list[i].Imaginary(a.list[i]);
                            break;
                    }
                    if (a != this) a.list[i] = null;
                }
                typeFlag = NumTypeFlagSet.List;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Concatenates as text when either operand is a String. The String side is copied as it is
        /// and the other side is converted through its text property, so "x" with the Real 3 gives
        /// "x3" and 3 with "x" gives "3x". When neither is text, this object is left unchanged.
        /// </summary>
        public void ConnectString(Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.String) != 0)
            {
                Read(a);
                if ((b.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    StrAppend(b);
                }
                else
                {
                    string c = b.text;
                    StrAppend(c);
                }
            }
            else
                if ((b.typeFlag & NumTypeFlagSet.String) != 0)
            {
                Read(a.text);
                if ((b.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    StrAppend(b);
                }
                else
                {
                    string c = b.text;
                    StrAppend(c);
                }
            }

        }

        //-------------------------------
        //Arithmetic Operations Low-Level
        //-------------------------------

        static public bool IsNull(double n)
        {

            return n == 0;
        }

        static public bool IsNull(decimal n)
        {

            return n == decimal.Zero;
        }

        /// <summary>
        /// If any flag in fs is Endless, Result becomes Endless and the true result tells the
        /// caller to stop. Callers pass the OR of both operands' flags, so Endless plus 5 is
        /// Endless, and so is 0 times Endless.
        /// </summary>
        static public bool CheckEndless(Number Result, NumTypeFlagSet fs)
        {
            if ((fs & NumTypeFlagSet.Endless) != 0)
            {
                SetEndless(Result);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Instance form of the same test, writing the Endless result into this object.
        /// </summary>
        public bool CheckEndless(NumTypeFlagSet fs)
        {
            if ((fs & NumTypeFlagSet.Endless) != 0)
            {
                SetEndless();
                return true;
            }
            return false;
        }


        /// <summary>
        /// Endless carries a zero payload: Read(0) resolves to Read(Int64) and stores zero in the
        /// mode's kind, after which typeFlag is replaced by Endless alone.
        /// </summary>
        static public void SetEndless(Number Result)
        {
            Result.Read(0);
            Result.typeFlag = NumTypeFlagSet.Endless;
        }

        public void SetEndless()
        {
            Read(0);
            typeFlag = NumTypeFlagSet.Endless;
        }

        /// <summary>
        /// Reduces a fraction by the greatest common divisor, found with subtraction-based Euclid
        /// on the absolute values; the loop ends when both are equal or the denominator side
        /// reaches 0. For 6/4: a = 6, b = 4 gives a = 2, then b = 2, then equality, so the divisor
        /// is 2 and the result 3/2. Signs survive because the divisor is positive. A zero numerator
        /// skips the reduction.
        /// </summary>
        static public void CutFraction(Number n)
        {
            if (n.numerator != 0)
            {
                long majorF = 0;
                long a = Math.Abs(n.numerator);
                long b = Math.Abs(n.denominator);
                do
                {
                    if (a == b || b == 0)
                    {
                        majorF = a;
                    }
                    else if (a > b)
                    {
                        a -= b;
                    }
                    else
                    {
                        b -= a;
                    }
                } while (majorF == 0);

                n.numerator /= majorF;
                n.denominator /= majorF;
            }
        }

        /// <summary>
        /// Adds when at least one operand is a fraction, writing into Result. 1/2 + 1/3 gives 5/6
        /// by cross multiplication. A non-fraction operand is taken as its integer part through
        /// nat, so 1/2 + 2.7 gives 5/2. It returns false and leaves Result untouched when neither
        /// operand is a fraction, so Add continues normally.
        /// </summary>
        static public bool AddFraction(Number Result, Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    Result.numerator = (a.numerator * b.denominator) + (b.numerator * a.denominator);
                    Result.denominator = a.denominator * b.denominator;
                }
                else
                {
                    Result.numerator = a.numerator + (b.nat * a.denominator);
                    Result.denominator = a.denominator;
                }
            }
            else if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                Result.numerator = b.numerator + (a.nat * b.denominator);
                Result.denominator = b.denominator;
            }
            else
            {
                return false;
            }

            // The result is reduced before the flag is set, so every fraction this helper leaves
            // behind is in lowest terms.
            CutFraction(Result);
            Result.typeFlag = NumTypeFlagSet.Fraction;
            return true;
        }

        /// <summary>
        /// Subtraction counterpart of AddFraction: 1/2 - 1/3 gives 1/6. It returns false when
        /// neither operand is a fraction.
        /// </summary>
        static public bool SubFraction(Number Result, Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    Result.numerator = ((a.numerator * b.denominator) - (b.numerator * a.denominator));
                    Result.denominator = a.denominator * b.denominator;
                }
                else
                {
                    Result.numerator = a.numerator - (b.nat * a.denominator);
                    Result.denominator = a.denominator;
                }
            }
            else if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                Result.numerator = b.numerator - (a.nat * b.denominator);
                Result.denominator = b.denominator;
            }
            else
            {
                return false;
            }
            CutFraction(Result);
            Result.typeFlag = NumTypeFlagSet.Fraction;
            return true;
        }

        /// <summary>
        /// Multiplies numerators and denominators: 2/3 × 3/4 gives 6/12, reduced to 1/2. An integer
        /// operand multiplies only the numerator.
        /// </summary>
        static public bool MulFraction(Number Result, Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    Result.numerator = a.numerator * b.numerator;
                    Result.denominator = a.denominator * b.denominator;
                }
                else
                {
                    Result.numerator = a.numerator * b.nat;
                    Result.denominator = a.denominator;
                }
            }
            else if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                Result.numerator = b.numerator * a.nat; ;
                Result.denominator = b.denominator;
            }
            else
            {
                return false;
            }
            CutFraction(Result);
            Result.typeFlag = NumTypeFlagSet.Fraction;
            return true;
        }

        /// <summary>
        /// Divides by cross multiplication. Unlike the other fraction helpers it always returns
        /// true, so with fractions enabled every scalar Slash ends here. Two plain numbers become
        /// nat(a)/nat(b), so 6 Slash 4 gives 3/2.
        /// </summary>
        static public bool SlashFraction(Number Result, Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    Result.numerator = a.numerator * b.denominator;
                    Result.denominator = a.denominator * b.numerator;
                }
                else
                {
                    Result.numerator = a.numerator;
                    Result.denominator = a.denominator * b.nat;
                }
            }
            else if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                Result.numerator = a.nat * b.denominator;
                Result.denominator = b.numerator;
            }
            else
            {
                Result.numerator = a.nat;
                Result.denominator = b.nat;
            }

            CutFraction(Result);
            Result.typeFlag = NumTypeFlagSet.Fraction;
            return true;
        }

        /// <summary>
        /// Promotes an operand to Complex through its val. When a is complex only b is converted,
        /// and only if needed; otherwise a is converted. It is called only when at least one
        /// operand is complex, so both are complex afterwards. The ref parameters replace the
        /// caller's local variables, not the caller's original objects.
        /// </summary>
        private void ConvertToComplex(ref Number a, ref Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.Complex) == 0)
                {
                    Number o = new Number();
                    o.complex = b.val;
                    b = o;
                }
            }
            else
            {
                Number o = new Number();
                o.complex = a.val;
                a = o;
            }
        }

        /// <summary>
        /// Adds a and b into this. The steps run in a fixed order: list operands go to Field; a
        /// recorded error stops everything; with fractions enabled AddFraction may take over; an
        /// Endless operand makes the result Endless; a complex operand switches to complex
        /// addition; otherwise the mode chooses double, decimal or BigNumber.BigAdd. Exceptions
        /// become error messages.
        /// </summary>
        public void Add(Number a, Number b)
        {

            // An operand that is this object is copied first, because writing the result into
            // this, for instance while Field builds this.list, would otherwise change the operand
            // before it has been fully read.
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.Add))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (Mode.IsFractionEnabled)
                        {
                            if (AddFraction(this, a, b)) return;
                        }

                        if (CheckEndless(this, (a.typeFlag | b.typeFlag))) return;

                        // A complex operand on either side switches to complex arithmetic in every
                        // mode.
                        if (((a.typeFlag | b.typeFlag) & (NumTypeFlagSet.Complex)) != 0)
                        {
                            ConvertToComplex(ref a, ref b);
                            Read(a.complex + b.complex);
                            return;
                        }

                        // Which arithmetic runs depends on the global Mode.mathMode, not on the
                        // operands' kinds; in Double mode a Decimal operand is simply read through
                        // val.
                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = a.val + b.val;
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = a.dec + b.dec;
                                break;
                            case MathAccuracyMode.BigNum:
                                BigNumber.BigAdd(this, a, b);
                                break;
                        }

                        // The unit is derived only on this plain numeric path. Fraction, Endless
                        // and complex results return earlier without one.
                        unit = UnitTools.CreateUnit(a, b, OpId.Add);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the double in a Number through Read, so its kind follows the mode, and then adds
        /// as usual.
        /// </summary>
        public void Add(Number a, double b)
        {
            if (this == a) a = new Number(this);
            Number c = new Number();
            c.Read(b);
            Add(a, c);
        }

        public void Add(Number a, decimal b)
        {
            if (this == a) a = new Number(this);
            Number c = new Number();
            c.Read(b);
            Add(a, c);
        }

        /// <summary>
        /// this = this + a, using a copy of this as the left operand.
        /// </summary>
        public void Add(Number a)
        {
            Add(new Number(this), a);
        }

        /// <summary>
        /// Subtraction with the same order of checks as Add: lists, error state, fractions,
        /// Endless, complex, then the mode's arithmetic and the unit.
        /// </summary>
        public void Sub(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.Sub))
            {
                if (!Error.IsError)
                {
                    try
                    {
                        if (Mode.IsFractionEnabled)
                        {
                            if (SubFraction(this, a, b)) return;
                        }

                        if (CheckEndless(this, (a.typeFlag | b.typeFlag))) return;

                        if (((a.typeFlag | b.typeFlag) & (NumTypeFlagSet.Complex)) != 0)
                        {
                            ConvertToComplex(ref a, ref b);
                            Read(a.complex - b.complex);
                            return;
                        }

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = a.val - b.val;
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = a.dec - b.dec;
                                break;
                            case MathAccuracyMode.BigNum:
                                BigNumber.BigSub(this, a, b);
                                break;
                        }
                        unit = UnitTools.CreateUnit(a, b, OpId.Sub);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        public void Sub(Number a, double b)
        {
            if (this == a) a = new Number(this);
            Number c = new Number();
            c.Read(b);
            Sub(a, c);
        }

        public void Sub(Number a, decimal b)
        {
            if (this == a) a = new Number(this);
            Number c = new Number();
            c.Read(b);
            Sub(a, c);
        }

        /// <summary>
        /// this = this - a, using a copy of this as the left operand.
        /// </summary>
        public void Sub(Number a)
        {
            Sub(new Number(this), a);
        }

        /// <summary>
        /// Multiplication with the same order of checks as Add. MulFraction handles fractions, and
        /// the instance CheckEndless marks this Endless.
        /// </summary>
        public void Mul(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.Mul))
            {
                if (!Error.IsError)
                {
                    try
                    {

                        if (Mode.IsFractionEnabled)
                        {
                            if (MulFraction(this, a, b)) return;
                        }



                        if (CheckEndless(a.typeFlag | b.typeFlag))
                        {
                            return;
                        }

                        if (((a.typeFlag | b.typeFlag) & (NumTypeFlagSet.Complex)) != 0)
                        {
                            ConvertToComplex(ref a, ref b);
                            Read(a.complex * b.complex);
                            return;
                        }

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = a.val * b.val;
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = a.dec * b.dec;
                                break;
                            case MathAccuracyMode.BigNum:
                                BigNumber.BigMul(this, a, b);
                                break;
                        }

                        unit = UnitTools.CreateUnit(a, b, OpId.Mul);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Division with the same order of checks as Add. Because SlashFraction always succeeds,
        /// with fractions enabled every scalar division ends right there. A zero divisor yields
        /// Endless in every mode instead of an exception; in Double mode 1 Slash 0 is Endless, not
        /// double infinity.
        /// </summary>
        public void Slash(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.Slash))
            {
                if (!Error.IsError)
                {
                    try
                    {
                        if (Mode.IsFractionEnabled)
                        {
                            if (SlashFraction(this, a, b)) return;
                        }

                        if (CheckEndless(a.typeFlag | b.typeFlag))
                        {
                            return;
                        }

                        if (((a.typeFlag | b.typeFlag) & (NumTypeFlagSet.Complex)) != 0)
                        {
                            ConvertToComplex(ref a, ref b);
                            Read(a.complex / b.complex);
                            return;
                        }

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                {
                                    if (b.val != 0)
                                    {
                                        val = a.val / b.val;
                                    }
                                    else
                                    {
                                        SetEndless();
                                        return;
                                    }

                                    break;
                                }
                            case MathAccuracyMode.Decimal:
                                {
                                    if (b.dec != (new decimal(0, 0, 0, false, 1)))
                                    {
                                        dec = a.dec / b.dec;
                                    }
                                    else
                                    {
                                        SetEndless();
                                        return;
                                    }

                                    break;
                                }
                            case MathAccuracyMode.BigNum:
                                {
                                    if (!b.big.IsZero)
                                    {
                                        BigNumber.BigSlash(this, a, b);
                                    }
                                    else
                                    {
                                        SetEndless();
                                        return;
                                    }

                                    break;
                                }
                        }

                        unit = UnitTools.CreateUnit(a, b, OpId.Slash);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Mul and Slash under the names Display calls them by; Token has its own forms for
        /// ProCalc.
        /// </summary>
        public void Mulf(Number a, Number b)
        {
            Mul(a, b);
        }

        public void Slashf(Number a, Number b)
        {
            Slash(a, b);
        }

        /// <summary>
        /// Integer division. In Double and Decimal mode both operands are truncated through nat and
        /// cast to int before Math.DivRem, whose quotient truncates toward zero: 7 Div 2 is 3 and
        /// -7 Div 2 is -3. The result is stored as Long through the nat setter. BigNum mode uses
        /// BigNumber.BigDivRem. A zero divisor gives Endless.
        /// </summary>
        public void Div(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.Div))
            {
                if (!Error.IsError)
                {

                    try
                    {

                        if (CheckEndless(this, (a.typeFlag | b.typeFlag))) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                            case MathAccuracyMode.Decimal:
                                {
                                    if (b.nat != 0)
                                    {
                                        int n;
                                        nat = Math.DivRem((int)(a.nat), (int)(b.nat), out n);
                                    }
                                    else
                                    {
                                        SetEndless();
                                        return;
                                    }
                                    break;
                                }
                            case MathAccuracyMode.BigNum:
                                {
                                    if (!b.big.IsZero)
                                    {
                                        BigNumber.BigDivRem(this, a, b);
                                    }
                                    else
                                    {
                                        SetEndless();
                                        return;
                                    }

                                    break;
                                }
                        }

                        unit = UnitTools.CreateUnit(a, b, OpId.Div);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Remainder of integer division, with the same truncation to int as Div. The sign follows
        /// the dividend, so -7 Mod 3 is -1 and 7 Mod -3 is 1. The result is stored as Long, and a
        /// zero divisor gives Endless.
        /// </summary>
        public void Mod(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.Mod))
            {

                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless((a.typeFlag | b.typeFlag))) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                            case MathAccuracyMode.Decimal:
                                {
                                    if (b.nat != 0)
                                    {
                                        int m;
                                        Math.DivRem((int)(a.nat), (int)(b.nat), out m);
                                        nat = m;
                                    }
                                    else
                                    {
                                        SetEndless();
                                        return;
                                    }

                                    break;
                                }
                            case MathAccuracyMode.BigNum:
                                {
                                    if (!b.big.IsZero)
                                    {
                                        BigNumber.BigMod(this, a, b);
                                    }
                                    else
                                    {
                                        SetEndless();
                                        return;
                                    }

                                    break;
                                }
                        }

                        unit = UnitTools.CreateUnit(a, b, OpId.Mod);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        //-------------------------------
        //Arithmetic Operations Higher-Level
        //-------------------------------

        public void Exp(Number a)
        {

            // Exponential function. Complex input uses Complex.Exp; anything else raises the
            // double literal 2.718281828459045 to val through Math.Pow, and Read stores the result
            // in the mode's kind.
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Exp))
            {

                try
                {
                    if (CheckEndless(a.typeFlag)) return;
                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        Read(Complex.Exp(a.complex));
                    }
                    else
                    {
                        Read(Math.Pow(2.718281828459045, a.val));
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// Power, with the usual list, error and Endless steps. A complex base uses Complex.Pow
        /// with a complex or a real exponent. Double and Decimal mode both compute Math.Pow on
        /// doubles, so a negative base with a fractional exponent, such as -8 to the power 1/3,
        /// gives NaN, which Read stores as Real. BigNum mode uses BigNumber.BigPower.
        /// </summary>
        public void Power(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.Power))
            {

                if (!Error.IsError)
                {
                    try
                    {
                        if (CheckEndless(a.typeFlag | b.typeFlag)) return;


                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            if ((b.typeFlag & NumTypeFlagSet.Complex) != 0)
                            {
                                Read(Complex.Pow(a.complex, b.complex));
                            }
                            else
                            {
                                Read(Complex.Pow(a.complex, b.val));
                            }
                            return;
                        }

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                            case MathAccuracyMode.Decimal:
                                {
                                    Read(Math.Pow(a.val, b.val));

                                    break;
                                }
                            case MathAccuracyMode.BigNum:
                                {
                                    BigNumber.BigPower(this, a, b);
                                    break;
                                }

                        }

                        unit = UnitTools.CreateUnit(a, b, OpId.Power);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Square. Complex values go through Complex.Pow with 2; otherwise it computes a times a in
        /// the mode's arithmetic. The unit is formed as for a times a.
        /// </summary>
        public void Sqr(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Sqr))
            {
                if (!Error.IsError)
                {
                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;


                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Pow(a.complex, 2.0));
                        }
                        else
                        {
                            switch (Mode.mathMode)
                            {
                                case MathAccuracyMode.Double:
                                    val = a.val * a.val;
                                    break;
                                case MathAccuracyMode.Decimal:
                                    dec = a.dec * a.dec;
                                    break;
                                case MathAccuracyMode.BigNum:
                                    BigNumber.BigMul(this, a, a);
                                    break;
                            }
                        }
                        unit = UnitTools.CreateUnit(a, a, OpId.Mul);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Square root. Complex input uses Complex.Sqrt. A non-negative real uses Math.Sqrt on val,
        /// so the result is Real even in Decimal or BigNum mode. A negative real gives a pure
        /// imaginary number.
        /// </summary>
        public void Sqrt(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Sqrt))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            this.complex = System.Numerics.Complex.Sqrt(a.complex);
                        }
                        else if (a.val >= 0)
                        {
                            val = Math.Sqrt(a.val);
                        }
                        else
                        {
                            // Complex.Pow(-4, 0.5) returns about 1.2e-16 + 2i because of rounding
                            // in the polar form, so the number is rebuilt with a real part of
                            // exactly 0, giving 2i.
                            this.complex = Complex.Pow(new Complex(a.val, 0), 0.5);
                            this.complex = new Complex(0, this.complex.Imaginary);
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Same as Sqrt, but through Math.Pow(val, 0.5) and Complex.Pow(z, 0.5). StdDev and SStdDev
        /// take their square roots this way.
        /// </summary>
        public void Root(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Root))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            this.complex = Complex.Pow(a.complex, 0.5);
                        }
                        else if (a.val >= 0)
                        {
                            val = Math.Pow(a.val, 0.5);
                        }
                        else
                        {
                            this.complex = Complex.Pow(new Complex(a.val, 0), 0.5);
                            this.complex = new Complex(0, this.complex.Imaginary);
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        //---------------------

        public void _Power(Number a, Number b)
        {

            // Power as used by Pow(List). A list exponent is rejected with e163 at the column
            // after b. A list base is processed element by element, with this rebuilt through
            // CreateList, which is why this is copied first when it is an operand. Scalars follow
            // Power's rules, and Double and Decimal mode delegate to Power itself.
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Error.SetErrorMsg(EN.e163, b.col + 1, b.row, box);
                return;
            }
            else
                if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    list[i]._Power(a.list[i], b);
                }
            }
            else
            {
                try
                {

                    if (CheckEndless(a.typeFlag | b.typeFlag)) return;


                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        if ((b.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Pow(a.complex, b.complex));
                        }
                        else
                        {
                            Read(Complex.Pow(a.complex, b.val));
                        }
                        return;
                    }

                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                        case MathAccuracyMode.Decimal:
                            {
                                Power(a, b);
                                break;
                            }
                        case MathAccuracyMode.BigNum:
                            {
                                BigNumber.BigPower(this, a, b);
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }


        /// <summary>
        /// Function form: RealTools.ParameterCounter is asked for exactly two arguments, base and
        /// exponent.
        /// </summary>
        public bool Pow(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            _Power(n[0], n[1]);
            return true;
        }

        /// <summary>
        /// Removes the fractional part toward zero: -2.7 gives -2.
        /// </summary>
        public void Trunc(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Trunc))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Math.Truncate(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = Math.Truncate(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                // a.big is evaluated before a.exponent, so for an operand that is
                                // not Infinity the exponent the getter has just written is the one
                                // passed. The result is an integer, hence exponent 0.
                                big = BigNumber.BigTrunc(a.big, (Int32)a.exponent);
                                exponent = 0;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Absolute value. A complex input gives its magnitude as a real number. In BigNum mode the
        /// exponent is copied after big is set, because the big setter clears it.
        /// </summary>
        public void Abs(Number a)
        {

            if (this == a) a = new Number(this);
            if (!Field(a, OpId.Abs))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            this.Read(Complex.Abs(a.complex));
                            return;
                        }

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Math.Abs(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = Math.Abs(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                big = BigInteger.Abs(a.big);
                                exponent = a.exponent;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Integer part: floor at or above zero and ceiling below, which is truncation toward zero,
        /// so -2.7 gives -2 and 2.7 gives 2. BigNum mode uses BigTrunc and keeps the exponent of 0
        /// that the setter left.
        /// </summary>
        public void Int(Number a)
        {

            if (this == a) a = new Number(this);
            if (!Field(a, OpId.Int))
            {

                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                {
                                    if (a.val >= 0.0)
                                    {
                                        val = Math.Floor(a.val);
                                    }
                                    else
                                    {
                                        val = Math.Ceiling(a.val);
                                    }

                                    break;
                                }
                            case MathAccuracyMode.Decimal:
                                {
                                    if (a.dec >= decimal.Zero)
                                    {
                                        dec = Math.Floor(a.dec);
                                    }
                                    else
                                    {
                                        dec = Math.Ceiling(a.dec);
                                    }

                                    break;
                                }
                            case MathAccuracyMode.BigNum:
                                {
                                    big = BigNumber.BigTrunc(a.big, (Int32)a.exponent);
                                    break;
                                }

                        }

                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Fractional part as the value minus its truncation, so the sign follows the input: -2.75
        /// gives -0.75.
        /// </summary>
        public void Frac(Number a)
        {

            if (this == a) a = new Number(this);
            if (!Field(a, OpId.Frac))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = a.val - Math.Truncate(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = a.dec - Math.Truncate(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                BigNumber.BigFrac(this, a);
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Rounds down toward negative infinity: -2.5 gives -3.
        /// </summary>
        public void Floor(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Floor))
            {
                if (!Error.IsError)
                {
                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Math.Floor(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = Math.Floor(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                BigNumber.BigFloor(this, a);
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Rounds up toward positive infinity: -2.5 gives -2.
        /// </summary>
        public void Ceil(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Ceil))
            {
                if (!Error.IsError)
                {
                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Math.Ceiling(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = Math.Ceiling(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                BigNumber.BigCeil(this, a);
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Rounds to the nearest integer with Math.Round's default midpoint rule, which sends
        /// halves to the even neighbour: 2.5 gives 2 and 3.5 gives 4. BigNum mode uses
        /// BigNumber.BigRound.
        /// </summary>
        public void Round(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Round))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Math.Round(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = System.Math.Round(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                BigNumber.BigRound(this, a);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Random integer. The input, truncated to int through nat, is passed as the bound to
        /// Global.random.Next; the mode only decides whether the draw is stored as double, decimal
        /// or BigInteger. An exception from the draw becomes an error message.
        /// </summary>
        public void Rnd(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Rnd))
            {
                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Global.random.Next((int)a.nat);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = (decimal)Global.random.Next((int)a.nat);
                                break;
                            case MathAccuracyMode.BigNum:
                                big = (BigInteger)Global.random.Next((int)a.nat);
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// Fills the list with random values. Any draw that equals an earlier element is repeated,
        /// so the values are distinct. The bound is the larger of the list's maximum and Count.
        /// </summary>
        public void URnd(Number a)
        {

            if (this == a) a = new Number(this);

            Int64 max = 0;
            Number n = new Number();

            // The branch depends on the flag this object holds when called, not on a's flag. For a
            // list branch, a must be a flat list, otherwise e189 is reported.
            if ((typeFlag & NumTypeFlagSet.List) != 0)
            {
                if (a.list[0].list == null)
                {
                    n = new Number();
                    n.Max(a);
                    // max is the larger of the element count and the list maximum truncated
                    // through nat; five elements whose maximum is 3 give a bound of 5.
                    max = Math.Max(a.list.Count, n.nat);

                    Clear();
                    CreateList(a.list.Count);

                    for (int i = 0; i < a.list.Count; i++)
                    {
                        bool nset = false;
                        // Draws repeat until the new value differs from every earlier element
                        // under FEqual, so later elements need more retries as the free values run
                        // out.
                        while (nset == false)
                        {
                            n.Read(max);
                            this.list[i].Rnd(n);
                            nset = true;
                            for (int j = 0; j < i; j++)
                            {
                                if (Number.FEqual(list[j], list[i])) nset = false;
                            }
                        }
                    }
                    n = null;
                }
                else
                {
                    Error.UseErrorPos(EN.e189);
                }
            }
            else
                if ((typeFlag & NumTypeFlagSet.Real) != 0)
            {
                this.Rnd(a);
            }
            else
                if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
            {
                this.Rnd(a);
            }
            else
                if ((typeFlag & NumTypeFlagSet.String) != 0)
            {
                if (a.val == 0)
                {
                    Number b = new Number();
                    b.Read(a.val);
                    this.Rnd(b);
                    b = null;
                }
            }
        }

        /// <summary>
        /// Sign as -1, 0 or 1 in the mode's kind. BigNum mode stores the BigInteger sign with
        /// exponent 0.
        /// </summary>
        public void Sign(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Sign))
            {
                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Math.Sign(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = Math.Sign(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                big = a.big.Sign;
                                exponent = 0;
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Smaller of two values in the mode's arithmetic. BigNum mode compares with ALessB and
        /// copies the chosen operand whole. Two list operands return false without an error report,
        /// and an exception returns false after being reported.
        /// </summary>
        public bool MinValue(Number a, Number b)
        {
            if (a.list != null && b.list != null)
            {
                return false;
            }


            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            try
            {
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        val = Math.Min(a.val, b.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        dec = Math.Min(a.dec, b.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        if (Number.ALessB(a, b))
                        {
                            Read(a);
                        }
                        else
                        {
                            Read(b);
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Larger of two values, like MinValue, except that an Endless operand makes the result
        /// Endless. The non-short-circuit | evaluates both CheckEndless calls.
        /// </summary>
        public bool MaxValue(Number a, Number b)
        {
            if (a.list != null && b.list != null)
            {
                return false;
            }

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            try
            {
                if (this.CheckEndless(a.typeFlag) | this.CheckEndless(b.typeFlag))
                {
                    Number.SetEndless(this);
                    return true;
                }

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        val = Math.Max(a.val, b.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        dec = Math.Max(a.dec, b.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        if (Number.ALessB(a, b))
                        {
                            Read(b);
                        }
                        else
                        {
                            Read(a);
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;

            }
            return true;
        }

        /// <summary>
        /// Converts degrees to radians whatever the current angle mode. BigNum mode goes through a
        /// double and back via BigNumber.DoubleToInfinity, so the result has only double precision.
        /// </summary>
        public void Rad(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Rad))
            {
                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag)) return;

                        if (typeFlag == 0) Read(0);

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Number.DegreeToRadian(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = Number.DegreeToRadian(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                Number n = BigNumber.DoubleToInfinity(Number.DegreeToRadian(a.val));
                                big = n.big;
                                exponent = n.exponent;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Converts radians to degrees, with the same BigNum round trip through double as Rad.
        /// </summary>
        public void Deg(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Deg))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;
                        if (typeFlag == 0) Read(0);

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Number.RadianToDegree(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = Number.RadianToDegree(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                Number n = BigNumber.DoubleToInfinity(Number.RadianToDegree(a.val));
                                big = n.big;
                                exponent = n.exponent;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Converts radians to gradians. DegreeToActual applies it after Rad to reach gradian mode.
        /// </summary>
        public void Gon(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Gon))
            {
                if (!Error.IsError)
                {
                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;
                        if (typeFlag == 0) Read(0);

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                                val = Number.RadianToGradian(a.val);
                                break;
                            case MathAccuracyMode.Decimal:
                                dec = Number.RadianToGradian(a.dec);
                                break;
                            case MathAccuracyMode.BigNum:
                                Number n = BigNumber.DoubleToInfinity(Number.RadianToGradian(a.val));
                                big = n.big;
                                exponent = n.exponent;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Double conversions between angle units: 180 degrees gives π radians, and π radians gives
        /// 200 gradians.
        /// </summary>
        static public double DegreeToRadian(double angle)
        {
            return System.Math.PI * angle / 180.0;
        }

        static public double RadianToDegree(double angle)
        {
            return angle * (180.0 / System.Math.PI);
        }

        static public double RadianToGradian(double angle)
        {
            return angle * (200 / System.Math.PI);
        }

        static public double GradianToRadian(double angle)
        {
            return (System.Math.PI * angle / 200);
        }

        /// <summary>
        /// Decimal counterparts built on fixed decimal literals, so Rad, Deg and Gon in Decimal
        /// mode stay in decimal arithmetic.
        /// </summary>
        static public decimal DegreeToRadian(decimal angle)
        {
            return (new decimal(-412474237, 73145, 0, false, 14)) * angle / (new decimal(1800, 0, 0, false, 1));
        }

        static public decimal RadianToDegree(decimal angle)
        {
            return (angle * (new decimal(577700653, 479627024, 310601043, false, 26)));
        }

        static public decimal RadianToGradian(decimal angle)
        {
            return angle * (new decimal(215054495, 1034221861, -843844595, false, 27));
        }

        static public decimal GradianToRadian(decimal angle)
        {
            return new decimal(-412474237, 73145, 0, false, 14) * angle / 200;
        }





        /// <summary>
        /// Converts an angle given in degrees to the unit of the current Mode.triMode. Radian mode
        /// applies Rad; gradian mode applies Rad and then Gon, so 90 becomes 100 up to rounding;
        /// degree mode returns an unchanged copy. A null input returns null.
        /// </summary>
        static public Number DegreeToActual(Number d)
        {
            if (d != null)
            {
                Number n = new Number(d);
                if (Mode.triMode == TriMode.gradian)
                {
                    n.Rad(d);
                    n.Gon(n);
                }
                else if (Mode.triMode == TriMode.radian)
                {
                    n.Rad(d);
                }
                return n;
            }
            return null;
        }

        /// <summary>
        /// Inverse of DegreeToActual. Gradian values are divided by 400 and multiplied by 360, so
        /// 100 becomes 90; radian values go through Deg; degree values are copied.
        /// </summary>
        static public Number ActualToDegee(Number n)
        {
            Number rn = new Number(n);

            if (Mode.triMode == TriMode.gradian)
            {
                rn.Slash(n, new Number(400));
                rn.Mul(rn, new Number(360));
            }
            else if (Mode.triMode == TriMode.radian)
            {
                rn.Deg(n);
            }
            return rn;
        }

        /// <summary>
        /// Sine of an angle given in degrees, ignoring Mode.triMode.
        /// </summary>
        public void SinFromDegree(double v)
        {
            this.Read(System.Math.Sin(Number.DegreeToRadian(v)));
        }

        public void SinFromDegree(Number n)
        {
            this.Read(System.Math.Sin(Number.DegreeToRadian(n.val)));
        }

        /// <summary>
        /// Converts a radian result into the current angle unit. Gradians are reached through
        /// degrees divided by 0.9, so π/2 becomes 90 and then 100.
        /// </summary>
        public double RadianToTrimode(double v)
        {
            if (Mode.triMode == TriMode.degrees)
            {
                v = Number.RadianToDegree(v);
            }
            else if (Mode.triMode == TriMode.gradian)
            {
                v = Number.RadianToDegree(v);
                v /= 0.9;
            }
            return v;
        }

        /// <summary>
        /// Converts an argument from the current angle unit to radians. Gradians are first
        /// multiplied by 0.9 to give degrees, so 100 becomes 90 and then π/2.
        /// </summary>
        public double TrimodeToRadian(double v)
        {
            if (Mode.triMode == TriMode.degrees)
            {
                v = Number.DegreeToRadian(v);
            }
            else if (Mode.triMode == TriMode.gradian)
            {
                v *= 0.9;
                v = Number.DegreeToRadian(v);
            }
            return v;
        }

        /// <summary>
        /// Sine with the argument in the current angle unit. A complex argument goes straight to
        /// Complex.Sin and is treated as radians.
        /// </summary>
        public void Sin(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Sin))
            {
                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        Read(Complex.Sin(a.complex));
                        return;
                    }
                    double rad = System.Math.Sin(this.TrimodeToRadian(a.val));
                    this.Read(rad);
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }

            }
        }

        /// <summary>
        /// Hyperbolic sine. The real argument is also converted from the current angle unit before
        /// Math.Sinh, while a complex argument is passed to Complex.Sinh unchanged.
        /// </summary>
        public void Sinh(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Sinh))
            {
                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        Read(Complex.Sinh(a.complex));
                        return;
                    }

                    this.Read(Math.Sinh(TrimodeToRadian(a.val)));
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }

            }
        }

        /// <summary>
        /// Cosine in the current angle unit, with an exact zero at quarter turns. In degree mode
        /// ±90 returns exactly 0, where Math.Cos of the double nearest π/2 would give about
        /// 6.1e-17; gradian mode does the same for ±100.
        /// </summary>
        public void Cos(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Cos))
            {

                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Cos(a.complex));
                            return;
                        }

                        double s = a.val;

                        if (Mode.triMode == TriMode.degrees)
                        {
                            if (Math.Abs(s) == 90.0)
                            {
                                Read(0);
                                return;
                            }

                            if (s == 0.0 || s == 180.0)
                            {
                                Read(1);
                                return;
                            }
                            s = Number.DegreeToRadian(s);
                        }
                        else if (Mode.triMode == TriMode.gradian)
                        {
                            if (Math.Abs(s) == 100)
                            {
                                Read(0);
                                return;
                            }

                            if (s == 0.0 || s == 200)
                            {
                                Read(1);
                                return;
                            }
                            s *= 0.9;
                            s = Number.DegreeToRadian(s);
                        }
                        Read(Math.Cos(s));
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Arcsine in the current angle unit. Inputs in [-1, 1] go through Math.Asin and
        /// RadianToTrimode, so 0.5 gives about 30 in degree mode. Outside that range the Free
        /// version reports e113, and other versions return the complex arcsine, which is in
        /// radians.
        /// </summary>
        public void ArcSin(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.ArcSin))
            {

                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Asin(a.complex));
                            return;
                        }

                        double s = a.val;
                        if (s <= 1.0 && s >= -1.0)
                        {
                            s = Math.Asin(s);
                            s = RadianToTrimode(s);
                            Read(s);
                        }
                        else
                        {
                            if (Global.versionCtrl == VersionsControl.Free)
                            {
                                Error.UseErrorPos(EN.e113);
                            }
                            else
                            {
                                Read(Complex.Asin(a.val));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Arccosine with the same domain handling as ArcSin; 0.5 gives about 60 in degree mode.
        /// </summary>
        public void ArcCos(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.ArcCos))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;
                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Acos(a.complex));
                            return;
                        }

                        double s = a.val;
                        if (s <= 1.0 && s >= -1.0)
                        {
                            s = Math.Acos(s);
                            s = RadianToTrimode(s);
                            Read(s);
                        }
                        else
                        {
                            if (Global.versionCtrl == VersionsControl.Free)
                            {
                                Error.UseErrorPos(EN.e113);
                            }
                            else
                            {
                                Read(Complex.Acos(a.val));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Arctangent through Math.Atan2(s, 1), which equals Math.Atan(s) and lies between -π/2 and
        /// π/2 before conversion to the current angle unit; 1 gives about 45 in degree mode.
        /// </summary>
        public void ArcTan(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.ArcTan))
            {

                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Atan(a.complex));
                            return;
                        }
                        double s = a.val;
                        s = Math.Atan2(s, 1);
                        s = RadianToTrimode(s);
                        Read(s);
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Hyperbolic cosine. Like Sinh, the real argument is converted from the current angle unit
        /// first.
        /// </summary>
        public void Cosh(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Cosh))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Cosh(a.complex));
                            return;
                        }

                        double s = a.val;

                        if (Mode.triMode == TriMode.degrees)
                        {
                            s = Number.DegreeToRadian(s);
                        }
                        else if (Mode.triMode == TriMode.gradian)
                        {
                            s *= 0.9;
                            s = Number.DegreeToRadian(s);
                        }

                        Read(Math.Cosh(s));
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Cotangent as 1 / tan. A zero argument gives Endless without calling Math.Tan. Complex
        /// input uses the reciprocal of Complex.Tan and is stored through the complex setter.
        /// </summary>
        public void Cot(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Cot))
            {
                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            this.complex = Complex.Reciprocal(Complex.Tan(a.complex));
                        }
                        else
                        {

                            double s = a.val;
                            if (!Number.IsNull(s))
                            {
                                if (Mode.triMode == TriMode.degrees)
                                {
                                    s = Number.DegreeToRadian(s);
                                }
                                else if (Mode.triMode == TriMode.gradian)
                                {
                                    s = Number.RadianToDegree(s);
                                    s /= 0.9;
                                }
                                s = 1.0 / Math.Tan(s);
                                Read(s);
                            }
                            else
                            {
                                SetEndless();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Tangent in the current angle unit. Math.Tan of the double nearest π/2 is about 1.6e16,
        /// so 90 in degree mode returns that large finite number rather than Endless.
        /// </summary>
        public void Tan(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Tan))
            {
                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Tan(a.complex));
                            return;
                        }

                        this.Read(Math.Tan(TrimodeToRadian(a.val)));
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Hyperbolic tangent, with the real argument converted from the current angle unit like
        /// Sinh and Cosh.
        /// </summary>
        public void Tanh(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Tanh))
            {

                if (!Error.IsError)
                {
                    try
                    {
                        if (CheckEndless(a.typeFlag)) return;

                        if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                        {
                            Read(Complex.Tanh(a.complex));
                            return;
                        }

                        Read(Math.Tanh(TrimodeToRadian(a.val)));
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }


        //--------------------------------
        //Comperators
        //--------------------------------

        static public int Compare(Number a, Number b)
        {
            // Three-way comparison returning a negative number, zero or a positive number. Two
            // strings compare with string.CompareTo, which is culture-sensitive. Otherwise both
            // operands are read as decimal or double according to the mode, so a string against a
            // number is parsed and throws when the text is not numeric. In Double mode NaN is
            // neither greater nor smaller than anything, so it compares equal to every value.
            int r = 0;

            if ((a.typeFlag & NumTypeFlagSet.String) != 0 && (b.typeFlag & NumTypeFlagSet.String) != 0)
            {
                r = a.text.CompareTo(b.text);
            }
            else
            {

                if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    if (a.dec > b.dec) r = 1;
                    if (a.dec < b.dec) r = -1;
                }
                else if (Mode.mathMode == MathAccuracyMode.Double)
                {
                    if (a.val > b.val) r = 1;
                    if (a.val < b.val) r = -1;
                }
                else if (Mode.mathMode == MathAccuracyMode.BigNum)
                {
                    // Reading big first matters: it writes the matching exponent into each
                    // operand, and the next line uses those exponents. Both mantissas are scaled
                    // to the smaller exponent: 123 with exponent 0 against 12345 with exponent -2
                    // uses e = -2, so 12300 is compared with 12345 and the result is negative.
                    BigInteger n = a.big;
                    BigInteger m = b.big;
                    int e = Math.Min(a.exponent, b.exponent);
                    r = BigInteger.Compare(n * BigInteger.Pow(10, a.exponent - e), m * BigInteger.Pow(10, b.exponent - e));
                }
            }
            return r;
        }

        /// <summary>
        /// Boolean shorthands over Compare, used by Min, Max, the set lookups and the BigNum
        /// branches of MinValue and MaxValue.
        /// </summary>
        static public bool AGreaterB(Number a, Number b)
        {
            return Number.Compare(a, b) > 0;
        }

        static public bool ALessB(Number a, Number b)
        {
            return Number.Compare(a, b) < 0;
        }

        static public bool AGreaterEqualB(Number a, Number b)
        {
            return Number.Compare(a, b) >= 0;
        }

        static public bool ALessEqualB(Number a, Number b)
        {
            return Number.Compare(a, b) <= 0;
        }

        static public bool FEqual(Number a, Number b)
        {
            return Number.Compare(a, b) == 0;
        }

        static public bool FNotEqual(Number a, Number b)
        {
            return Number.Compare(a, b) != 0;
        }

        /// <summary>
        /// Filters a list by equality. This becomes a copy of a, then elements that do not compare
        /// equal to b are removed, so [1,2,1,3] with 1 gives [1,1]. In a two-level list whole rows
        /// are kept or dropped by the value in column col, where a negative col means column 0.
        /// Deeper lists report e232. An empty result becomes Nil, while an empty input list stays
        /// an empty list.
        /// </summary>
        public void EqualList(Number a, Number b, int col)
        {
            Read(a);
            int i = 0;

            if (list.Count > 0)
            {
                if (list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i], b) != 0)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                    if (list[0].list.Count > 0 && list[0].list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i].list[Math.Max(col, 0)], b) != 0)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                {
                    Error.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                }
                if (list.Count == 0)
                {
                    SetNil();
                }
            }
        }

        /// <summary>
        /// Equality as 1 or 0, with Boolean added to the mode's numeric kind. If either operand is
        /// complex, both are compared as complex numbers and the result is flagged Boolean and
        /// Real. When either operand is a list, the result is instead the filtered list from
        /// EqualList, with the list passed first.
        /// </summary>
        public void Equal(Number a, Number b)
        {
            if (a == this) a = new Number(this);
            if (b == this) b = new Number(this);

            if (((a.typeFlag | b.typeFlag) & (NumTypeFlagSet.Complex)) != 0)
            {
                ConvertToComplex(ref a, ref b);
                bool Result;
                Result = a.complex == b.complex;

                if (Result) Read(1);
                else Read(0);
                this.typeFlag = NumTypeFlagSet.Boolean | NumTypeFlagSet.Real;
            }
            else

                if (a.list != null)
            {
                EqualList(a, b, -1);
            }
            else if (b.list != null)
            {
                EqualList(b, a, -1);
            }
            else
            {
                if (Number.Compare(a, b) == 0)
                {
                    Read(1);
                }
                else
                {
                    Read(0);
                }
                typeFlag |= NumTypeFlagSet.Boolean;
            }
        }

        /// <summary>
        /// Filter that keeps the elements or rows that differ from b, under the same layout rules
        /// as EqualList.
        /// </summary>
        public void NotEqualList(Number a, Number b, int col)
        {
            Read(a);
            int i = 0;
            if (list.Count > 0)
            {
                if (list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i], b) == 0)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                    if (list[0].list.Count > 0 && list[0].list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i].list[Math.Max(col, 0)], b) == 0)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                {
                    Error.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                }
                if (list.Count == 0)
                {
                    SetNil();
                }
            }
        }

        /// <summary>
        /// Inequality as 1 or 0 with the Boolean flag. A list operand turns it into the
        /// NotEqualList filter.
        /// </summary>
        public void NotEqual(Number a, Number b)
        {
            if (a == this) a = new Number(this);
            if (b == this) b = new Number(this);

            if (a.list != null)
            {
                NotEqualList(a, b, -1);
            }
            else if (b.list != null)
            {
                NotEqualList(b, a, -1);
            }
            else
            {
                if (Number.Compare(a, b) == 0)
                {
                    Read(0);
                }
                else
                {
                    Read(1);
                }
                typeFlag |= NumTypeFlagSet.Boolean;
            }
        }

        /// <summary>
        /// Keeps elements or rows whose value is strictly greater than b, under the same layout
        /// rules as EqualList.
        /// </summary>
        public void GreaterThanList(Number a, Number b, int col)
        {
            Read(a);
            int i = 0;

            if (list.Count > 0)
            {
                if (list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i], b) > 0) i++;
                        else list.RemoveAt(i);
                    }
                }
                else
                    if (list[0].list.Count > 0 && list[0].list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i].list[Math.Max(col, 0)], b) > 0) i++;
                        else list.RemoveAt(i);
                    }
                }
                else
                {
                    Error.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                }
                if (list.Count == 0)
                {
                    SetNil();
                }
            }
        }

        /// <summary>
        /// Greater-than as 1 or 0, or a filter when an operand is a list. When only b is a list,
        /// the test a &gt; element is the same as element &lt; a, so LessThanList(b, a) is used: 5
        /// &gt; [3,7] gives [3].
        /// </summary>
        public void GreaterThan(Number a, Number b)
        {
            if (a == this) a = new Number(this);
            if (b == this) b = new Number(this);

            if (a.list != null)
            {
                GreaterThanList(a, b, -1);
            }
            else if (b.list != null)
            {
                LessThanList(b, a, -1);
            }
            else
            {
                if (Number.Compare(a, b) > 0)
                {
                    Read(1);
                }
                else
                {
                    Read(0);
                }
                typeFlag |= NumTypeFlagSet.Boolean;
            }
        }

        /// <summary>
        /// Keeps elements or rows strictly less than b.
        /// </summary>
        public void LessThanList(Number a, Number b, int col)
        {
            Read(a);
            int i = 0;

            if (list.Count > 0)
            {
                if (list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i], b) < 0) i++;
                        else list.RemoveAt(i);
                    }
                }
                else
                    if (list[0].list.Count > 0 && list[0].list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i].list[Math.Max(col, 0)], b) < 0) i++;
                        else list.RemoveAt(i);
                    }
                }
                else
                {
                    Error.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                }
                if (list.Count == 0)
                {
                    SetNil();
                }
            }
        }

        /// <summary>
        /// Less-than as 1 or 0, or a filter. When only b is a list, GreaterThanList(b, a) keeps the
        /// elements above a, so 5 &lt; [3,7] gives [7].
        /// </summary>
        public void LessThan(Number a, Number b)
        {
            if (a == this) a = new Number(this);
            if (b == this) b = new Number(this);

            if (a.list != null)
            {
                LessThanList(a, b, -1);
            }
            else if (b.list != null)
            {
                GreaterThanList(b, a, -1);
            }
            else
            {
                if ((Number.Compare(a, b) < 0))
                {
                    Read(1);
                }
                else
                {
                    Read(0);
                }
                typeFlag |= NumTypeFlagSet.Boolean;
            }
        }

        /// <summary>
        /// Keeps elements or rows greater than or equal to b.
        /// </summary>
        public void GreaterEqualList(Number a, Number b, int col)
        {
            Read(a);
            int i = 0;

            if (list.Count > 0)
            {
                if (list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i], b) < 0)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                    if (list[0].list.Count > 0 && list[0].list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i].list[Math.Max(col, 0)], b) < 0)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                {
                    Error.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                }
                if (list.Count == 0)
                {
                    SetNil();
                }
            }
        }

        /// <summary>
        /// Greater-or-equal as 1 or 0, or a filter, switching to LessEqualList when only b is a
        /// list.
        /// </summary>
        public void GreaterEqual(Number a, Number b)
        {
            if (a == this) a = new Number(this);
            if (b == this) b = new Number(this);

            if (a.list != null)
            {
                GreaterEqualList(a, b, -1);
            }
            else if (b.list != null)
            {
                LessEqualList(b, a, -1);
            }
            else
            {
                if (!(Number.Compare(a, b) < 0))
                {
                    Read(1);
                }
                else
                {
                    Read(0);
                }
                typeFlag |= NumTypeFlagSet.Boolean;
            }
        }

        /// <summary>
        /// Keeps elements or rows less than or equal to b.
        /// </summary>
        public void LessEqualList(Number a, Number b, int col)
        {
            Read(a);
            int i = 0;

            if (list.Count > 0)
            {
                if (list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i], b) > 0)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                    if (list[0].list.Count > 0 && list[0].list[0].list == null)
                {
                    while (i < list.Count)
                    {
                        if (Number.Compare(list[i].list[Math.Max(col, 0)], b) > 0)
                        {
                            list.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                {
                    Error.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                }
                if (list.Count == 0)
                {
                    SetNil();
                }
            }
        }

        /// <summary>
        /// Less-or-equal as 1 or 0, or a filter, switching to GreaterEqualList when only b is a
        /// list.
        /// </summary>
        public void LessEqual(Number a, Number b)
        {

            if (a == this) a = new Number(this);
            if (b == this) b = new Number(this);

            if (a.list != null)
            {
                LessEqualList(a, b, -1);
            }
            else if (b.list != null)
            {
                GreaterEqualList(b, a, -1);
            }
            else
            {
                if (!(Number.Compare(a, b) > 0))
                {
                    Read(1);
                }
                else
                {
                    Read(0);
                }
                typeFlag |= NumTypeFlagSet.Boolean;
            }
        }

        //
        // Logarithmic functions
        //

        public void Log10(Number a)
        {

            // Base-10 logarithm. Zero gives Endless, and a negative real gives NaN from Math.Log,
            // stored as Real. Double and Decimal mode compute on doubles. In BigNum mode the value
            // is big × 10^exponent, so its logarithm is BigInteger.Log10(big) + exponent: 12345
            // with exponent -2 gives about 4.0915 - 2 = 2.0915, the logarithm of 123.45.
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Log10))
            {
                if (CheckEndless(a.typeFlag)) return;
                try
                {

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(Complex.Log10(a.complex));
                        return;
                    }

                    if (!Number.IsNull(a))
                    {
                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                            case MathAccuracyMode.Decimal:
                                Read(Math.Log(a.val, 10));
                                break;
                            case MathAccuracyMode.BigNum:
                                Read(BigInteger.Log10(a.big) + a.exponent);
                                break;
                        }
                    }
                    else
                    {
                        SetEndless();
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// Base-10 logarithm on doubles in every mode. Complex input uses Complex.Log with base 10,
        /// and zero gives Endless.
        /// </summary>
        public void Log(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Log))
            {

                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(Complex.Log(a.complex, 10));
                        return;
                    }

                    if (Number.IsNotNull(a))
                    {
                        Read(Math.Log(a.val, 10));
                    }
                    else
                    {
                        SetEndless();
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// The same computation as Log under another name.
        /// </summary>
        public void Lg(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Lg))
            {
                try
                {

                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(Complex.Log(a.complex, 10));
                        return;
                    }


                    if (Number.IsNotNull(a))
                    {
                        Read(Math.Log(a.val, 10));
                    }
                    else
                    {
                        SetEndless();
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// Base-2 logarithm through Math.Log(x, 2). Zero gives Endless and complex input uses
        /// Complex.Log with base 2.
        /// </summary>
        public void Log2(Number a)
        {
            if (this == a) a = new Number(this);
            if (!Field(a, OpId.Log2))
            {

                try
                {

                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(Complex.Log(a.complex, 2));
                        return;
                    }

                    if (Number.IsNotNull(a))
                    {
                        Read(Math.Log(a.val, 2));
                    }
                    else
                    {
                        SetEndless();
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }

            }
        }

        /// <summary>
        /// Base-8 logarithm, with the same zero and complex handling as Log2.
        /// </summary>
        public void Log8(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Log8))
            {

                try
                {

                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(Complex.Log(a.complex, 8));
                        return;
                    }

                    if (Number.IsNotNull(a))
                    {
                        Read(Math.Log(a.val, 8));
                    }
                    else
                    {
                        SetEndless();
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// Base-16 logarithm, with the same zero and complex handling as Log2.
        /// </summary>
        public void Log16(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Log16))
            {

                try
                {

                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(Complex.Log(a.complex, 16));
                        return;
                    }

                    if (Number.IsNotNull(a))
                    {
                        Read(Math.Log(a.val, 16));
                    }
                    else
                    {
                        SetEndless();
                    }

                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// Natural logarithm. Zero gives Endless and complex input uses Complex.Log.
        /// </summary>
        public void Ln(Number a)
        {

            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Ln))
            {

                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(Complex.Log(a.complex));
                        return;
                    }

                    if (Number.IsNotNull(a))
                    {
                        Read(Math.Log(a.val));
                    }
                    else
                    {
                        SetEndless();
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        //--------------------
        //Logic Operators
        //--------------------

        public void Not(Number a)
        {

            // Bitwise complement of the integer part. In Double and Decimal mode the value is
            // truncated to int, so Not 5 gives -6 and Not 0 gives -1. BigNum mode complements the
            // truncated BigInteger and sets exponent 0.
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Not))
            {

                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                            val = ~(int)Math.Truncate(a.val);
                            break;
                        case MathAccuracyMode.Decimal:
                            dec = (decimal)(~(int)Math.Truncate(a.dec));
                            break;
                        case MathAccuracyMode.BigNum:
                            big = ~BigNumber.BigTrunc(a.big, (Int32)a.exponent);
                            exponent = 0;
                            break;
                    }

                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// Sets bit number b, counted from 1, in the integer part of a: Incl(0, 3) gives 4 and
        /// Incl(5, 2) gives 7. Bit numbers outside 1 to 31 report e423. A list b is rejected with
        /// e163, and a list a is processed element by element. The result is a Long.
        /// </summary>
        public void Incl(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Error.SetErrorMsg(EN.e163, b.col + 1, b.row, box);
                return;
            }
            else
                if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++) this.list[i].Incl(a.list[i], b);
            }
            else
            {
                try
                {

                    if (CheckEndless(a.typeFlag | b.typeFlag)) return;

                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                        case MathAccuracyMode.Decimal:
                            {
                                if (b.nat > 0 && b.nat < 32)
                                {
                                    nat = ((int)(a.nat)) | (1 << ((int)(b.nat - 1)));
                                }
                                else
                                {
                                    Error.UseErrorPos(EN.e423);
                                }
                                break;
                            }
                        case MathAccuracyMode.BigNum:
                            {
                                BigNumber.BigInclude(this, a, b);
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// Function form: RealTools.ParameterCounter is asked for exactly two arguments, the value
        /// and the bit number.
        /// </summary>
        public bool Incl(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            Incl(n[0], n[1]);
            return true;
        }

        /// <summary>
        /// Clears bit number b, counted from 1: Excl(7, 2) gives 5. It follows the same range and
        /// list rules as Incl.
        /// </summary>
        public void Excl(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Error.SetErrorMsg(EN.e163, b.col + 1, b.row, box);
                return;
            }
            else
                if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++) this.list[i].Excl(a.list[i], b);
            }
            else
            {
                try
                {
                    if (CheckEndless(a.typeFlag | b.typeFlag)) return;

                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                        case MathAccuracyMode.Decimal:
                            {
                                if (b.nat > 0 && b.nat < 32)
                                {
                                    int mask = 1 << ((int)(b.nat - 1));
                                    nat = a.nat & (~mask);
                                }
                                else
                                {
                                    Error.UseErrorPos(EN.e423);
                                }
                                break;
                            }
                        case MathAccuracyMode.BigNum:
                            {
                                BigNumber.BigExclude(this, a, b);
                                break;
                            }

                    }

                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        public bool Excl(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            Excl(n[0], n[1]);
            return true;
        }

        /// <summary>
        /// Tests bit number b, counted from 1, and stores 1 when the bit is set, 0 otherwise:
        /// Imbed(5, 3) gives 1 and Imbed(5, 2) gives 0. BigNum mode builds the mask as a Number and
        /// tests it with BigNumber.BigBitAnd.
        /// </summary>
        public void Imbed(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Error.SetErrorMsg(EN.e163, b.col + 1, b.row, box);
                return;
            }
            else
                if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++) this.list[i].Imbed(a.list[i], b);
            }
            else
            {
                try
                {
                    if (CheckEndless(a.typeFlag | b.typeFlag)) return;

                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                        case MathAccuracyMode.Decimal:
                            {
                                if (b.nat > 0 && b.nat < 32)
                                {
                                    long num;
                                    num = 1 << ((int)(b.nat - 1));
                                    if ((a.nat & num) == 0)
                                    {
                                        nat = 0;
                                    }
                                    else nat = 1;
                                }
                                else
                                {
                                    Error.UseErrorPos(EN.e423);
                                }
                                break;
                            }
                        case MathAccuracyMode.BigNum:
                            {
                                Number n = new Number();
                                n.nat = 1 << ((int)(b.nat - 1));
                                Number m = new Number();
                                BigNumber.BigBitAnd(m, a, n);

                                if (m.nat == 0)
                                {
                                    nat = 0;
                                }
                                else nat = 1;


                                break;
                            }
                    }

                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }

            }
        }

        public bool Imbed(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            Imbed(n[0], n[1]);
            return true;
        }

        /// <summary>
        /// Shifts the integer part of a, truncated to int, left by 0 to 30 bits: 3 shifted by 4
        /// gives 48. Other shift counts report e423. BigNum mode uses BigNumber.BigShiftLeft.
        /// </summary>
        public void ShiftLeft(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Error.SetErrorMsg(EN.e163, b.col + 1, b.row, box);
                return;
            }
            else
                if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++) this.list[i].ShiftLeft(a.list[i], b);
            }
            else
            {
                try
                {
                    if (CheckEndless(a.typeFlag | b.typeFlag)) return;

                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                        case MathAccuracyMode.Decimal:
                            {
                                if (b.nat >= 0 && b.nat < 31)
                                {
                                    nat = ((int)(a.nat)) << ((int)(b.nat));
                                }
                                else
                                {
                                    Error.UseErrorPos(EN.e423);
                                }
                                break;
                            }
                        case MathAccuracyMode.BigNum:
                            {
                                BigNumber.BigShiftLeft(this, a, b);
                                break;
                            }
                    }

                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        public bool Shl(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            ShiftLeft(n[0], n[1]);
            return true;
        }

        /// <summary>
        /// Arithmetic right shift of the int part by 0 to 30 bits, so the sign is kept: -8 shifted
        /// by 1 gives -4.
        /// </summary>
        public void ShiftRight(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Error.SetErrorMsg(EN.e163, b.col + 1, b.row, box);
                return;
            }
            else
                if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++) this.list[i].ShiftRight(a.list[i], b);
            }
            else
            {
                try
                {

                    if (CheckEndless(a.typeFlag | b.typeFlag)) return;

                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                        case MathAccuracyMode.Decimal:
                            {
                                if (b.nat >= 0 && b.nat < 31)
                                {
                                    nat = ((int)(a.nat)) >> ((int)(b.nat));
                                }
                                else
                                {
                                    Error.UseErrorPos(EN.e423);
                                }
                                break;
                            }
                        case MathAccuracyMode.BigNum:
                            {
                                BigNumber.BigShiftRight(this, a, b);
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }

            }
        }

        public bool Shr(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            ShiftRight(n[0], n[1]);
            return true;
        }

        /// <summary>
        /// Bitwise AND on the 64-bit integer parts, which are not cut to int as in the shifts: 12
        /// AND 10 gives 8. Lists go through Field.
        /// </summary>
        public void AndBit(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.AndBit))
            {

                if (!Error.IsError)
                {
                    try
                    {

                        if (CheckEndless(a.typeFlag | b.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                            case MathAccuracyMode.Decimal:
                                {
                                    nat = a.nat & b.nat;
                                    break;
                                }
                            case MathAccuracyMode.BigNum:
                                {
                                    BigNumber.BigBitAnd(this, a, b);
                                    break;
                                }
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Bitwise OR on the 64-bit integer parts: 12 OR 10 gives 14.
        /// </summary>
        public void OrBit(Number a, Number b)
        {

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.OrBit))
            {
                if (!Error.IsError)
                {

                    try
                    {

                        if (CheckEndless(a.typeFlag | b.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                            case MathAccuracyMode.Decimal:
                                {
                                    nat = a.nat | b.nat;
                                    break;
                                }
                            case MathAccuracyMode.BigNum:
                                {
                                    BigNumber.BigBitOr(this, a, b);
                                    break;
                                }
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Bitwise XOR on the 64-bit integer parts: 12 XOR 10 gives 6.
        /// </summary>
        public void XorBit(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (!Field(a, b, OpId.XorBit))
            {
                if (!Error.IsError)
                {

                    try
                    {
                        if (CheckEndless(a.typeFlag | b.typeFlag)) return;

                        switch (Mode.mathMode)
                        {
                            case MathAccuracyMode.Double:
                            case MathAccuracyMode.Decimal:
                                {
                                    nat = a.nat ^ b.nat;
                                    break;
                                }
                            case MathAccuracyMode.BigNum:
                                {
                                    BigNumber.BigBitXOr(this, a, b);
                                    break;
                                }
                        }
                    }
                    catch (Exception ex)
                    {
                        Error.UseErrorTextPos(ex.Message);
                    }
                }
            }
        }

        //----------------------------------
        //Statistics Functions
        //----------------------------------

        public void Sort_(int column, bool text)
        {
            // Sorts this list in place. A nested list with a column below 1 sorts each row on its
            // own. A flat list sorts through CompareTo. A nested list with a column of 1 or more
            // reorders whole rows by that column, passed zero-based to ColumnComparer.
            if (column < 1 && list.Count > 0 && list[0].list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Sort_(column, text);
                }
            }
            else
            {
                if (list[0].list == null)
                {
                    list.Sort();
                }
                else
                {
                    list.Sort(new ColumnComparer(column - 1));
                }
            }
        }

        /// <summary>
        /// Sorts a in place and then copies it into this, so the argument's own list is reordered
        /// too.
        /// </summary>
        public void Sort(Number a, int column)
        {
            a.Sort_(column, false);
            Read(a);
        }

        /// <summary>
        /// Function form: a list and an optional 1-based column. Without a column, -1 is passed, so
        /// each row of a matrix is sorted separately.
        /// </summary>
        public bool Sort(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
            {
                return false;
            }
            Number n1 = n[0];
            int column;
            if (n.Count == 2)
            {
                column = (int)n[1].nat;
            }
            else
            {
                column = -1;
            }
            if (this == n1) n1 = new Number(this);
            Sort(n1, column);
            return true;
        }

        /// <summary>
        /// Descending counterpart of Sort_, using InversComparer and InverseColumnComparer with the
        /// same layout rules.
        /// </summary>
        public void DSort_(int column, bool text)
        {
            if (column < 1 && list.Count > 0 && list[0].list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].DSort_(column, text);
                }
            }
            else
            {
                if (list[0].list == null)
                {
                    list.Sort(new InversComparer());
                }
                else
                {
                    list.Sort(new InverseColumnComparer(column - 1));
                }
            }
        }

        /// <summary>
        /// Sorts a in descending order in place and copies it into this.
        /// </summary>
        public void DSort(Number a, int column)
        {
            a.DSort_(column, false);
            Read(a);
        }

        /// <summary>
        /// Function form of DSort with an optional 1-based column.
        /// </summary>
        public bool DSort(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
            {
                return false;
            }
            Number n1 = n[0];
            int column;
            if (n.Count == 2)
            {
                column = (int)n[1].nat;
            }
            else
            {
                column = -1;
            }
            if (this == n1) n1 = new Number(this);
            DSort(n1, column);
            return true;
        }
        /// <summary>
        /// Converts values to text. A single list argument has its elements converted; otherwise
        /// each argument is converted. Values are read through the text property, so the Real 2.5
        /// becomes "2.5" in the current culture's format.
        /// </summary>
        public bool Text(List<Number> n)
        {
            if (n.Count == 1 && n[0].list != null)
                _Text(n[0].list);
            else
                _Text(n);
            return true;
        }
        /// <summary>
        /// Builds a new flat list of String values. The counter i moves in step with the foreach,
        /// so n[i] is the current element.
        /// </summary>
        private void _Text(List<Number> n)
        {
            int i = 0;
            this.CreateList(0);
            foreach (Number a in n)
            {
                list.Add(new Number { text = n[i].text });
                i++;
            }
        }

        /// <summary>
        /// Text sort under the same layout rules as Sort_, comparing with TextComparer or
        /// ColumnTextComparer.
        /// </summary>
        public void TextSort_(int column)
        {
            if (column < 1 && list.Count > 0 && list[0].list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].TextSort_(column);
                }
            }
            else
            {
                if (list[0].list == null)
                {
                    list.Sort(new TextComparer());
                }
                else
                {
                    list.Sort(new ColumnTextComparer(column - 1));
                }
            }
        }

        public void TextSort(Number a, int column)
        {
            a.TextSort_(column);
            Read(a);
        }

        /// <summary>
        /// Function form of TextSort with an optional 1-based column.
        /// </summary>
        public bool TextSort(List<Number> n)
        {
            if (RealTools.ParameterCounter(n, 1, 2))
            {
                Number n1 = n[0];
                int column;
                if (n.Count == 2)
                {
                    column = (int)n[1].nat;
                }
                else
                {
                    column = -1;
                }
                if (this == n1) n1 = new Number(this);
                TextSort(n1, column);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Descending text sort under the same layout rules.
        /// </summary>
        public void TextDSort_(int column)
        {
            if (column < 1 && list.Count > 0 && list[0].list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].TextDSort_(column);
                }
            }
            else
            {
                if (list[0].list == null)
                {
                    list.Sort(new InverseTextComparer());
                }
                else
                {
                    list.Sort(new InverseColumnTextComparer(column - 1));
                }
            }
        }

        public void TextDSort(Number a, int column)
        {
            a.TextDSort_(column);
            Read(a);
        }

        public bool TextDSort(List<Number> n)
        {
            if (RealTools.ParameterCounter(n, 1, 2))
            {
                Number n1 = n[0];
                int column;
                if (n.Count == 2)
                {
                    column = (int)n[1].nat;
                }
                else
                {
                    column = -1;
                }
                if (this == n1) n1 = new Number(this);
                TextDSort(n1, column);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts leaf values recursively. dec++ reads dec and writes it back through the setter,
        /// so after the first leaf the count is a Decimal whatever the mode; [[1,2],[3]] counts 3.
        /// </summary>
        private void Count_(Number a)
        {
            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Count_(a.list[i]);
                }
                else dec++;
            }
        }

        /// <summary>
        /// Number of leaf values in a list, or 1 for a single value. An empty list gives 0 in the
        /// mode's kind.
        /// </summary>
        public void Count(Number a)
        {

            if (this == a) a = new Number(this);

            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Clear();
                Read(0);
                Count_(a);
            }
            else Read(1);
        }

        /// <summary>
        /// Reports the position stored by SetIndex as a 1-based number. A list without the Index
        /// flag reports e491 and a non-list reports e490.
        /// </summary>
        public void Index(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                if ((a.typeFlag & NumTypeFlagSet.Index) != 0)
                {
                    Read(a.nat + 1);
                }
                else Error.UseErrorPos(EN.e491);
            }
            else Error.UseErrorPos(EN.e490);
        }

        /// <summary>
        /// Stores the nesting depth computed by GetDimensions.
        /// </summary>
        public void Dim(Number a)
        {
            if (this == a) a = new Number(this);

            Read(a.GetDimensions());
        }

        /// <summary>
        /// Depth found by following first elements down: 0 for a single value, 1 for [1,2], 2 for
        /// [[1,2],[3,4]]. Only first elements are inspected, and this value is deep-copied first.
        /// </summary>
        public int GetDimensions()
        {
            Number dm = new Number(this);
            int res = 0;
            while (dm.list != null)
            {
                res++;
                dm = dm.list[0];
            }
            return res;
        }

        /// <summary>
        /// Column count taken from the first row. A non-list reports e159 and returns 0.
        /// </summary>
        static private long Cols_(Number a)
        {
            int l = 0;
            if (a.list != null)
            {
                l = a.list[0].list.Count;
            }
            else Error.UseErrorPos(EN.e159);
            return l;
        }

        public void Cols(Number a)
        {
            if (this == a) a = new Number(this);

            Read(Number.Cols_(a));
        }

        /// <summary>
        /// Number of top-level elements, which is the row count of a matrix.
        /// </summary>
        public void Rows(Number a)
        {
            if (this == a) a = new Number(this);
            Read(a.list.Count);
        }

        static public long Rows_(Number a)
        {
            return a.list.Count;
        }

        /// <summary>
        /// Turns a six-element list (year, month, day, hour, minute, second) into DateTime ticks,
        /// which count 100-nanosecond units; each component is truncated toward zero. A single 0
        /// gives the ticks of the current local time, and anything else reports e218.
        /// </summary>
        public void DTime(Number a)
        {
            if (this == a) a = new Number(this);


            long dim = a.GetDimensions();

            if (dim == 1 && (a.list.Count == 6))
            {
                DateTime tt = new DateTime((int)a.list[0].nat, (int)a.list[1].nat, (int)a.list[2].val, (int)a.list[3].val, (int)a.list[4].val, (int)a.list[5].val);
                Read(tt.Ticks);
            }
            else if (dim == 0 && a.val == 0)
            {
                DateTime tt = DateTime.Now;
                Read(tt.Ticks);
            }
            else
            {
                Error.UseErrorPos(EN.e218);
            }
            return;
        }

        /// <summary>
        /// Inverse of DTime: ticks become a six-element list of year, month, day, hour, minute and
        /// second, and 0 means now. Fractions of a second are dropped.
        /// </summary>
        public void DTimeF(Number a)
        {
            if (this == a) a = new Number(this);

            DateTime d;
            d = new DateTime();
            if (a.nat == 0) d = DateTime.Now;
            else d = new DateTime(a.nat);
            this.CreateList(6);
            this.list[0].Read(d.Year);
            this.list[1].Read(d.Month);
            this.list[2].Read(d.Day);
            this.list[3].Read(d.Hour);
            this.list[4].Read(d.Minute);
            this.list[5].Read(d.Second);
        }

        /// <summary>
        /// Function form: RealTools.ParameterCounter is asked for exactly two arguments, the lists
        /// to join.
        /// </summary>
        public bool Join(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            Join(n[0], n[1]);
            return true;
        }

        /// <summary>
        /// Joins two lists into a matrix. The helper is chosen by whether each list's first element
        /// is itself a list: two flat lists, matrix plus row, row plus matrix, or two matrices. A
        /// non-list operand reports e175, and deeper nesting is rejected inside the helpers with
        /// e166.
        /// </summary>
        public void Join(Number a, Number b)
        {

            this.Clear();

            if (a.list == null || b.list == null)
            {
                Error.UseErrorPos(EN.e175);
            }
            else if (a.list[0].list == null && b.list[0].list == null)
            {
                this.Join11(a, b);
            }
            else if (a.list[0].list != null && b.list[0].list == null)
            {
                this.Join21(a, b);
            }
            else if (a.list[0].list == null && b.list[0].list != null)
            {
                this.Join12(a, b);
            }
            else if (a.list[0].list != null && b.list[0].list != null)
            {
                this.Join22(a, b);
            }
            else Error.UseErrorPos(EN.e166);

        }

        /// <summary>
        /// Two flat lists become a two-row matrix, and the shorter row is padded with zeros:
        /// [1,2,3] and [4] give [[1,2,3],[4,0,0]]. The padding goes through the mode-aware Read, so
        /// the zeros have the mode's kind.
        /// </summary>
        private void Join11(Number a, Number b)
        {
            int l = a.list.Count;
            int r = b.list.Count;
            int max = Math.Max(l, r);

            this.list = new List<Number>(new Number[2]);
            this.list[0] = new Number();
            this.list[1] = new Number();

            this.list[0].Read(a);
            this.list[1].Read(b);
            this.typeFlag = NumTypeFlagSet.List;

            if (l < max)
            {
                this.list[0].SetLength(max);
                for (int i = l; i < max; i++)
                {
                    this.list[0].list[i] = new Number();
                    this.list[0].list[i].Read(0.0);
                }
            }
            else if (r < max)
            {
                this.list[1].SetLength(max);
                for (int j = r; j < max; j++)
                {
                    this.list[1].list[j] = new Number();
                    this.list[1].list[j].Read((long)0);
                }
            }
            return;
        }

        /// <summary>
        /// Appends row b under matrix a and pads with zeros so that all rows have the greater
        /// width: [[1,2],[3,4]] and [5,6,7] give [[1,2,0],[3,4,0],[5,6,7]]. The width of a is taken
        /// from its first row.
        /// </summary>
        private void Join21(Number a, Number b)
        {
            if (a.list[0].list[0].list == null)
            {
                this.list = new List<Number>(new Number[a.list.Count + 1]);
                for (int i = 0; i < a.list.Count; i++)
                {
                    this.list[i] = new Number();
                    if (b.list.Count > a.list[0].list.Count)
                    {
                        this.list[i].Read(a.list[i]);
                        this.list[i].SetLength(b.list.Count);
                        for (int j = a.list[0].list.Count; j < b.list.Count; j++)
                        {
                            this.list[i].list[j] = new Number();
                            this.list[i].list[j].Read(0);
                        }
                    }
                    else
                    {
                        this.list[i].Read(a.list[i]);
                    }
                }
                this.list[this.list.Count - 1] = new Number();
                this.list[this.list.Count - 1].Read(b);
                this.typeFlag = NumTypeFlagSet.List;

                if (b.list.Count < a.list[0].list.Count)
                {
                    this.list[this.list.Count - 1].SetLength(a.list[0].list.Count);
                    for (int i = b.list.Count; i < a.list[0].list.Count; i++)
                    {
                        this.list[this.list.Count - 1].list[i] = new Number();
                        this.list[this.list.Count - 1].list[i].Read(0);
                    }
                }
            }
            else Error.UseErrorPos(EN.e166);
        }

        /// <summary>
        /// Puts row a above matrix b, with the same zero padding as Join21: [1] and [[2,3]] give
        /// [[1,0],[2,3]].
        /// </summary>
        private void Join12(Number a, Number b)
        {
            if (b.list[0].list[0].list == null)
            {
                this.list = new List<Number>(new Number[b.list.Count + 1]);
                this.list[0] = new Number();
                this.list[0].Read(a);
                this.typeFlag = NumTypeFlagSet.List;

                if (a.list.Count < b.list[0].list.Count)
                {
                    this.list[0].SetLength(b.list[0].list.Count);
                    for (int i = a.list.Count; i < b.list[0].list.Count; i++)
                    {
                        this.list[0].list[i] = new Number();
                        this.list[0].list[i].Read(0);
                    }
                }

                for (int i = 1; i <= b.list.Count; i++)
                {
                    this.list[i] = new Number();
                    if (b.list[0].list.Count < a.list.Count)
                    {
                        this.list[i].Read(b.list[i - 1]);
                        this.list[i].SetLength(a.list.Count);
                        for (int j = b.list[0].list.Count; j < a.list.Count; j++)
                        {
                            this.list[i].list[j] = new Number();
                            this.list[i].list[j].Read(0);
                        }
                    }
                    else
                    {
                        this.list[i].Read(b.list[i - 1]);
                    }
                }
            }
            else
            {
                Error.UseErrorPos(EN.e166);
            }
        }

        /// <summary>
        /// Stacks the rows of a above those of b and pads the narrower matrix's rows with zeros to
        /// the wider width: [[1]] and [[2,3]] give [[1,0],[2,3]].
        /// </summary>
        private void Join22(Number a, Number b)
        {
            if (a.list[0].list[0].list == null && b.list[0].list[0].list == null)
            {
                int l = a.list.Count;
                int r = b.list.Count;
                this.list = new List<Number>(new Number[l + r]);
                this.typeFlag = NumTypeFlagSet.List;
                for (int i = 0; i < a.list.Count; i++)
                {
                    this.list[i] = new Number();
                    this.list[i].Read(a.list[i]);
                }
                for (int i = l; i < this.list.Count; i++)
                {
                    this.list[i] = new Number();
                    this.list[i].Read(b.list[i - l]);
                }
                if (a.list[0].list.Count < b.list[0].list.Count)
                {
                    for (int i = 0; i < a.list.Count; i++)
                    {
                        this.list[i].SetLength(b.list[0].list.Count);
                        for (int j = a.list[i].list.Count; j < b.list[0].list.Count; j++)
                        {
                            this.list[i].list[j] = new Number();
                            this.list[i].list[j].Read(0);
                        }
                    }
                }
                if (a.list[0].list.Count > b.list[0].list.Count)
                {
                    for (int i = a.list.Count; i < this.list.Count; i++)
                    {
                        this.list[i].SetLength(a.list[0].list.Count);
                        for (int j = b.list[0].list.Count; j < a.list[0].list.Count; j++)
                        {
                            this.list[i].list[j] = new Number();
                            this.list[i].list[j].Read(0);
                        }
                    }
                }
            }
            else
            {
                Error.UseErrorPos(EN.e166);
            }
            return;
        }

        /// <summary>
        /// Builds a list with the same shape as a in which every leaf is a copy of b: [[1,2],[3]]
        /// and 0 give [[0,0],[0]]. A non-list a simply yields b.
        /// </summary>
        public void Fill(Number a, Number b)
        {

            if (this == a) a = new Number(this);

            if (a.list != null)
            {
                this.CreateList(a.list.Count);
                if (a.list[0].list == null)
                {
                    for (int i = 0; i < this.list.Count; i++)
                    {
                        this.list[i].Read(b);
                    }
                }
                else for (int i = 0; i < a.list.Count; i++)
                    {
                        this.list[i].Fill(a.list[i], b);
                    }
            }
            else Read(b);
        }

        /// <summary>
        /// Function form taking the shape and the fill value, each copied first when it is this
        /// object.
        /// </summary>
        public bool Fill(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            Number n1 = n[0];
            Number n2 = n[1];
            if (this == n1) n1 = new Number(this);
            if (this == n2) n2 = new Number(this);
            Fill(n1, n2);
            return true;
        }

        /// <summary>
        /// Removes one level of nesting by concatenating the rows: [[1,2],[3]] gives [1,2,3]. The
        /// argument must be a non-empty list whose first element is a list, otherwise e230 is
        /// reported. Elements are copied, and deeper lists inside rows stay whole.
        /// </summary>
        public bool Flat(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 1))
            {
                return false;
            }
            Number m = n[0];

            if (m.list == null || m.list.Count == 0 || m.list[0].list == null)
            {
                Error.SetErrorMsg(EN.e230, m.col + 1, m.row, m.box);
                return false;
            }
            {
                this.CreateList(0);
                foreach (Number c in m.list)
                {
                    foreach (Number c2 in c.list)
                    {
                        this.list.Add(new Number(c2));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the first leaf by following list[0] down: [[4,5],[1]] gives 4. Min and Max use it
        /// as their starting value.
        /// </summary>
        public void ReadListVal(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.ReadListVal(a.list[0]);
            }
            else
            {
                this.Read(a);
            }
        }

        /// <summary>
        /// Walks all leaves recursively and keeps the smallest under Compare, stopping as soon as
        /// an error is recorded.
        /// </summary>
        public void Min_(Number a)
        {
            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    this.Min_(a.list[i]);
                }
                else if (Number.AGreaterB(this, a.list[i]))
                {
                    this.Read(a.list[i]);
                }
                if (Error.IsError) return;
            }
        }

        public void Min(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.Clear();
                this.ReadListVal(a);
                this.Min_(a);
            }
            else
            {
                this.Read(a);
            }
        }

        public bool Min(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
            {
                return false;
            }
            else if (n.Count == 1)
            {
                if (n[0].list == null)
                {
                    Error.UseErrorPos(EN.e229);
                    return false;
                }
                else
                {
                    this.Min(n[0]);
                    return true;
                }
            }
            else if (n.Count == 2)
            {
                if (n[0].list != null || n[1].list != null)
                {
                    Error.UseErrorPos(EN.e163);
                    return false;
                }
                else
                {
                    if (Number.Compare(n[0], n[1]) < 0)
                    {
                        this.Read(n[0]);
                    }
                    else
                    {
                        this.Read(n[1]);
                    }
                    return true;
                }
            }
            return false;
        }

        private void Max_(Number a)
        {
            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    this.Max_(a.list[i]);
                }
                else if (Number.ALessB(this, a.list[i]))
                {
                    this.Read(a.list[i]);
                }
                if (Error.IsError) return;
            }
        }

        public void Max(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.Clear();
                this.ReadListVal(a);
                this.Max_(a);
            }
            else
            {
                this.Read(a);
            }
        }

        public bool Max(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
            {
                return false;
            }
            else if (n.Count == 1)
            {
                if (n[0].list == null)
                {
                    Error.UseErrorPos(EN.e229);
                    return false;
                }
                else
                {
                    this.Max(n[0]);
                    return true;
                }
            }
            else if (n.Count == 2)
            {
                if (n[0].list != null || n[1].list != null)
                {
                    Error.UseErrorPos(EN.e163);
                    return false;
                }
                else
                {
                    if (Number.Compare(n[0], n[1]) > 0)
                    {
                        this.Read(n[0]);
                    }
                    else
                    {
                        this.Read(n[1]);
                    }
                    return true;
                }
            }
            return false;
        }

        private void ClipExec(Number a, Number min, Number max)
        {
            if (Number.Compare(a, min) < 0)
            {
                this.Read(min);
            }
            else if (Number.Compare(a, max) > 0)
            {
                this.Read(max);
            }
            else
            {
                this.Read(a);
            }
        }

        public void _Clip(Number a, Number min, Number max)
        {
            if (this == a) a = new Number(this);

            if ((min.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Error.SetErrorMsg(EN.e163, min.col + 1, min.row, box);
            }
            if ((max.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Error.SetErrorMsg(EN.e163, max.col + 1, max.row, box);
            }

            try
            {

                if ((a.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    this.CreateList(a.list.Count);
                    for (int i = 0; i < a.list.Count; i++)
                    {
                        if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                        {
                            this.list[i]._Clip(a.list[i], min, max);
                        }
                        else
                        {
                            this.list[i].ClipExec(a.list[i], min, max);
                        }
                    }
                }
                else
                {
                    this.ClipExec(a, min, max);
                }
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
            }
        }

        public bool Clip(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 3))
            {
                return false;
            }
            Number min = new Number(-1.0);
            Number max = new Number(1.0);
            Number n1 = n[0];
            if (n.Count > 1)
            {
                min.Read(n[1]);
            }
            if (n.Count > 2)
            {
                max.Read(n[2]);
            }
            this._Clip(n1, min, max);
            return true;
        }

        public bool New(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
            {
                return false;
            }
            Number m = n[0];
            if (m.list != null)
            {
                Error.UseErrorPos(EN.e163);
                return false;
            }
            else
            {
                this.CreateList((int)m.nat);
                if (n.Count > 1)
                {
                    for (int i = 0; i < m.nat; i++)
                    {
                        this.list[i] = new Number(n[1]);
                    }
                }
                return true;
            }
        }

        public bool Pick(List<Number> n, MathList list)
        {
            if (!RealTools.ParameterCounter(n, 2, 3))
            {
                return false;
            }
            else if (n[0].list == null)
            {
                Error.SetErrorMsg(EN.e229, n[0].col + 1, n[0].row, n[0].box);
                return false;
            }
            else
            {
                Number n2 = n[1];
                if ((n2.typeFlag & NumTypeFlagSet.String) == 0)
                {
                    Error.SetErrorMsg(EN.e233, n2.col + 1, n2.row, n2.box);
                    return false;
                }
                else
                {
                    int number;
                    if (n.Count == 3)
                    {
                        number = (int)n[2].nat - 1;
                    }
                    else
                    {
                        number = 0;
                    }
                    string s = Tools.RemoveSpace(n2.text);
                    int c = 1;
                    char ch = s[0];
                    if (ch == '#')
                    {
                        ch = s[1];
                        c++;
                    }
                    Error.SetErrorPos(n2.col, n2.row, n2.box);
                    Token m = new Token();
                    m.name = s.Substring(c);
                    try
                    {
                        m.Read(Convert.ToDouble(s.Substring(c)));
                    }
                    catch (Exception)
                    {
                        if (!Global.mathEngine.FindIdentifier(null, list, ref m, false))
                        {
                            Error.SetErrorMsg(EN.e102, n2.col + 2, n2.row + 2, n2.box);
                            return false;
                        }
                    }
                    switch (ch)
                    {
                        case '<':
                            this.LessThanList(n[0], m, number);
                            break;
                        case '>':
                            this.GreaterThanList(n[0], m, number);
                            break;
                        case '≤':
                            this.LessEqualList(n[0], m, number);
                            break;
                        case '≥':
                            this.GreaterEqualList(n[0], m, number);
                            break;
                        case '≡':
                            this.EqualList(n[0], m, number);
                            break;
                        case '≠':
                            this.NotEqualList(n[0], m, number);
                            break;
                        case '≢':
                            break;
                        case '≣':
                            break;
                    }

                    return true;
                }
            }
        }

        public bool Insert(Number v, int ix, Number ins)
        {
            int x = Math.Max(ix - 1, 0);
            x = Math.Min(x, v.list != null ? v.list.Count : 0);
            if (v.list == null)
            {
                Error.UseErrorPos(EN.e229);
                return false;
            }
            else
                if (v.GetDimensions() > 2)
            {
                Error.UseErrorPos(EN.e229);
                return false;
            }
            else
            {
                if (ins.list != null)
                {
                    if (ins.list.Count > 0 && ins.list[0].list != null)
                    {
                        if (v.list.Count > 0 && v.list[0].list != null)
                        {
                            if (v.list[0].list.Count != ins.list[0].list.Count)
                            {
                                Error.UseErrorPos(EN.e230);
                                return false;
                            }
                            else v.list.InsertRange(x, ins.list);
                        }
                        else
                        {
                            Error.UseErrorPos(EN.e230);
                            return false;
                        }
                    }
                    else
                    {
                        if (v.list.Count > 0 && v.list[0].list != null)
                        {

                            while (v.list[0].list.Count > ins.list.Count)
                            {
                                ins.list.Add(new Number(0.0));
                            }
                            if (v.list[0].list.Count < ins.list.Count)
                            {
                                ins.Remove(ins, -1, ins.list.Count - v.list[0].list.Count);
                            }
                            v.list.Insert(x, ins);
                        }
                        else v.list.InsertRange(x, ins.list);
                    }
                }
                else
                {
                    if (v.list.Count > 0 && v.list[0].list != null)
                    {
                        Error.UseErrorPos(EN.e230);
                        return false;
                    }
                    else v.list.Insert(x, ins);
                }
                this.Read(v);
                return true;
            }
        }

        public bool Insert(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 3, 3))
            {
                return false;
            }
            else if (n[1].list != null)
            {
                Error.UseErrorPos(EN.e163);
                return false;
            }

            return Insert(new Number(n[0]), (int)n[1].nat, new Number(n[2]));
        }

        public void Patt(Number a, Number b)
        {
            if (a.list != null)
            {
                this.Clear();
                this.CreateList(a.list.Count);
                int i;
                if (a.list[0].list == null)
                {
                    if (b.list == null)
                    {
                        for (i = 0; i < this.list.Count; i++)
                        {
                            this.list[i].Read(b);
                        }
                    }
                    else
                    {
                        if (b.list[0].list == null)
                        {
                            int j = 0;
                            for (i = 0; i < this.list.Count; i++)
                            {
                                this.list[i].Read(b.list[j]);
                                j++;
                                if (j > b.list.Count - 1) j = 0;
                            }
                        }
                        else
                        {
                            Error.UseErrorPos(EN.e198);
                        }
                    }
                }
                else
                {
                    for (i = 0; i < a.list.Count; i++)
                    {
                        this.list[i].Patt(a.list[i], b);
                    }
                }
            }
            else
            {
                Read(b);
            }
        }

        public bool Patt(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            Number n1 = n[0];
            Number n2 = n[1];
            if (this == n1) n1 = new Number(this);
            if (this == n2) n2 = new Number(this);
            Patt(n1, n2);
            return true;
        }

        public bool Remove(Number a, int idx, int len)
        {
            if (a.list == null)
            {
                Error.UseErrorPos(EN.e229);
                return false;
            }
            else
            {
                Number n = new Number(a);
                if (idx == 0) idx = 1;
                if (len == 0)
                {
                    n.list.RemoveAt(idx - 1);
                }
                else
                {
                    if (idx < 0)
                    {
                        idx = n.list.Count - len;
                        n.list.RemoveRange(idx, len);
                    }
                    else
                    {
                        n.list.RemoveRange(idx - 1, len);
                    }
                }
                Read(n);
                return true;
            }
        }

        public bool Remove(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 3))
            {
                return false;
            }
            int len;
            if (n.Count == 3)
            {
                len = (int)n[2].nat;
            }
            else
            {
                len = 0;
            }
            return this.Remove(n[0], (int)n[1].nat, len);
        }

        public bool Reverse(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 3))
            {
                return false;
            }
            Number n1 = n[0];
            if (n1.list == null)
            {
                Error.UseErrorPos(EN.e229);
                return false;
            }
            if (n.Count == 1)
            {
                n1.list.Reverse();
                this.Read(n1);
            }
            else if (n.Count == 3)
            {
                if (n[1].nat == 0) n[1].nat = 1;
                n1.list.Reverse((int)n[1].nat - 1, (int)n[2].nat);
                this.Read(n1);
            }
            return true;
        }

        public bool Scale(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 3))
            {
                return false;
            }
            Number a = n[0];
            if (a.list == null)
            {
                Error.UseErrorPos(EN.e231);
                return false;
            }
            Number newMin = null;
            Number newMax = null;
            if (n.Count > 2)
            {
                newMin = new Number(n[2]);
                newMax = new Number(n[1]);
            }
            Number min = new Number();
            Number max = new Number();
            Number absMin = new Number();
            Number absMax = new Number();
            Number ratio = new Number();
            min.Min(a);
            max.Max(a);
            absMin.Abs(min);
            absMax.Abs(max);
            if (newMax == null)
            {
                if (ALessB(absMin, absMax))
                {
                    ratio.Read(absMax);
                }
                else
                {
                    ratio.Read(absMin);
                }
                if (newMin != null)
                {
                    ratio.Slash(ratio, newMin);
                }
                _Scale(a, ratio);
            }
            else
            {
                Number fullRange = new Number();
                fullRange.Sub(max, min);
                Number actualRange = new Number();
                actualRange.Sub(newMin, newMax);
                ratio.Slash(fullRange, actualRange);
                _ScaleLimit(a, ratio, newMax, absMin);
            }
            return true;
        }

        private void _ScaleLimit(Number n, Number ratio, Number newMin, Number oldAbsMin)
        {
            Number scaledMin = new Number();
            this.CreateList(n.list.Count);
            for (int i = 0; i < n.list.Count; i++)
            {
                if (n.list[i].list == null)
                {
                    scaledMin.Add(oldAbsMin, n);
                    this.Slash(scaledMin, ratio);
                    this.Add(this, newMin);
                }
                else
                {
                    this.list[i]._ScaleLimit(n.list[i], ratio, newMin, oldAbsMin);
                }
            }
        }

        private void _Scale(Number n, Number ratio)
        {
            this.CreateList(n.list.Count);
            for (int i = 0; i < n.list.Count; i++)
            {
                if (n.list[i].list == null)
                {
                    this.Slash(n, ratio);
                }
                else
                {
                    this.list[i]._Scale(n.list[i], ratio);
                }
            }
        }

        public bool Split(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }
            Number n1 = n[0];
            if (n1.list == null)
            {
                Error.SetErrorMsg(EN.e229, n1.col + 1, n1.row, n1.box);
                return false;
            }
            else if (n[1].list != null)
            {
                Error.SetErrorMsg(EN.e229, n[1].col + 1, n[1].row, n[1].box);
                return false;
            }
            else
            {
                long num = n[1].nat;
                this.CreateList(0);
                for (int i = 0; i < n1.list.Count;)
                {
                    Number m = new Number();
                    m.CreateList(num);
                    this.list.Add(m);
                    for (int j = 0; j < num; j++)
                    {
                        if (i < n1.list.Count)
                        {
                            m.list[j].Read(n1.list[i]);
                        }
                        else
                        {
                            m.list[j].SetNil();
                        }
                        i++;
                    }
                }
                return true;
            }
        }

        public void Sum(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Clear();
                Read(0);
                Sum_(a);
            }
            else
            {
                Read(a);
            }
        }

        private void Sum_(Number a)
        {
            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Sum_(a.list[i]);
                }
                else
                {
                    this.Add(a.list[i]);
                }
                if (Error.IsError)
                {
                    return;
                }
            }
        }

        private void Trim_(Number a, bool sublist, out bool IsTrimed, int remRow)
        {
            IsTrimed = false;
            Number n = new Number(a);
            this.CreateList(n.list.Count);
            if (n.list[0].list != null)
            {
                int i = 0;
                int l = n.list.Count;
                while (i < l)
                {
                    this.list[i].Trim_(n.list[i], true, out IsTrimed, remRow);
                    if (IsTrimed && remRow == 1)
                    {
                        n.list.RemoveAt(i);
                        i--; l--;
                    }
                    i++;
                }
            }
            else
            {
                int i = 0;
                int l = n.list.Count;
                while (i < l)
                {
                    if ((n.list[i].typeFlag & (NumTypeFlagSet.Nil | NumTypeFlagSet.Endless)) != 0)
                    {
                        if (sublist)
                        {
                            n.list[i].Read(0);
                        }
                        else
                        {
                            n.list.RemoveAt(i);
                            i--; l--;
                        }
                        IsTrimed = true;
                    }
                    else
                        if ((n.list[i].typeFlag & NumTypeFlagSet.String) != 0)
                    {

                        try
                        {
                            Convert.ToDouble(n.list[i].text);
                        }
                        catch (Exception)
                        {
                            if (sublist)
                            {
                                n.list[i].Read(0);
                            }
                            else
                            {
                                n.list.RemoveAt(i);
                                i--; l--;
                            }
                            IsTrimed = true;
                        }


                    }
                    i++;
                }
                if (remRow == 0) Read(n);
            }
            if (remRow != 0) Read(n);
        }

        public bool Trim(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
            {
                return false;
            }
            bool IsTrimed;
            Number n1 = n[0];
            if (this == n1)
            {
                n1 = new Number(this);
            }
            if (n.Count == 1)
            {
                this.Trim_(n1, false, out IsTrimed, 0);
            }
            else
            {
                this.Trim_(n1, false, out IsTrimed, (int)n[1].nat); ;
            }
            return true;
        }

        private bool IdentityEx(Number n, List<Number> l)
        {
            foreach (Number n2 in l)
            {
                if (Compare(n, n2) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IdentityEx(Number n, List<Number> l, int c)
        {
            foreach (Number n2 in l)
            {
                if (Compare(n, n2.list[c]) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private bool TestListArgs2_5(List<Number> n, out int col, out int column2)
        {
            col = 0;
            column2 = 0;
            if (!RealTools.ParameterCounter(n, 2, 5))
            {
                return false;
            }
            Number n1 = n[0];
            if (n1.list == null || n1.list.Count == 0)
            {
                Error.SetErrorMsg(EN.e229, n1.col + 1, n1.row, n1.box);
                return false;
            }
            Number n2 = n[1];
            if (n2.list == null || n2.list.Count == 0)
            {
                Error.SetErrorMsg(EN.e229, n2.col + 1, n2.row, n2.box);
                return false;
            }
            if (!(n1.list[0].list == null == (n2.list[0].list == null)))
            {
                Error.SetErrorMsg(EN.e230, n2.col + 1, n2.row, n2.box);
                return false;
            }
            if (n.Count >= 3 && (n[2].typeFlag & (NumTypeFlagSet.Infinity | NumTypeFlagSet.Real | NumTypeFlagSet.Decimal)) != 0)
            {
                Error.SetErrorPos(n[2].col + 1, n[2].row, n[2].box);
                col = (int)n[2].nat - 1;
                column2 = col;
            }
            else
            {
                col = 0;
                column2 = 0;
            }
            if (n.Count == 4 && (n[3].typeFlag & (NumTypeFlagSet.Infinity | NumTypeFlagSet.Real | NumTypeFlagSet.Decimal)) != 0)
            {
                Error.SetErrorPos(n[3].col + 1, n[3].row, n[3].box);
                column2 = (int)n[3].nat - 1;
            }

            return true;
        }

        void ReadSetOptions(List<Number> args, out bool sort, out bool reverse, out bool rows)
        {
            sort = false;
            reverse = false;
            rows = false;

            Number n3 = args[args.Count - 1];

            if ((n3.typeFlag & NumTypeFlagSet.String) == 0) return;

            if (n3.text.IndexOf("asc") >= 0)
                sort = true;

            if (n3.text.IndexOf("dsc") >= 0)
                reverse = true;

            if (n3.text.IndexOf("rows") >= 0)
                rows = true;
        }

        public bool Intersect(List<Number> n)
        {
            int col;
            int column;
            bool rows;
            bool sort;
            bool reverse;

            if (!TestListArgs2_5(n, out col, out column))
            {
                return false;
            }

            // String-Option scannen:
            ReadSetOptions(n, out sort, out reverse, out rows);

            Number n1 = n[0];
            Number n2 = n[1];

            if (n1.list[0].list == null)
            {
                CreateList(0);
                for (int i = 0; i < n1.list.Count; i++)
                {
                    if (!IdentityEx(n1.list[i], list))
                    {
                        if (IdentityEx(n1.list[i], n2.list))
                        {
                            list.Add(new Number(n1.list[i]));
                        }
                    }
                }
            }
            else
            {
                CreateList(0);
                if (rows)
                {
                    column = col;
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i].list[col], list, col))
                        {
                            if (IdentityEx(n1.list[i].list[col], n2.list, column))
                            {
                                list.Add(new Number(n1.list[i]));
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i].list[col], list))
                        {
                            if (IdentityEx(n1.list[i].list[col], n2.list, column))
                            {
                                list.Add(new Number(n1.list[i].list[col]));
                            }
                        }
                    }
                }
            }
            if (sort || reverse)
            {
                // Straight sorting:
                if (list[0].list == null)
                {
                    list.Sort();
                }
                else
                {
                    list.Sort(new ColumnComparer(col));
                }
            }

            // Reverse sorting optional:
            if (reverse) list.Reverse();

            if (list.Count == 0) SetNil();

            return true;
        }

        public bool SetDiff(List<Number> n)
        {
            int col;
            int column;
            bool rows;
            bool sort;
            bool reverse;

            if (!TestListArgs2_5(n, out col, out column))
            {
                return false;
            }

            // String-Option scannen:
            ReadSetOptions(n, out sort, out reverse, out rows);



            Number n1 = n[0];
            Number n2 = n[1];

            if (n1.list[0].list == null)
            {
                CreateList(0);
                for (int i = 0; i < n1.list.Count; i++)
                {
                    if (!IdentityEx(n1.list[i], list))
                    {
                        if (!IdentityEx(n1.list[i], n2.list))
                        {
                            list.Add(new Number(n1.list[i]));
                        }
                    }
                }
            }
            else
            {
                CreateList(0);
                if (rows)
                {
                    column = col;
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i].list[col], list, col))
                        {
                            if (!IdentityEx(n1.list[i].list[col], n2.list, column))
                            {
                                list.Add(new Number(n1.list[i]));
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i].list[col], list))
                        {
                            if (!IdentityEx(n1.list[i].list[col], n2.list, column))
                            {
                                list.Add(new Number(n1.list[i].list[col]));
                            }
                        }
                    }
                }
            }
            if (sort || reverse)
            {
                // Straight sorting:
                if (list[0].list == null)
                {
                    list.Sort();
                }
                else
                {
                    list.Sort(new ColumnComparer(col));
                }
            }

            // Reverse sorting optional:
            if (reverse) list.Reverse();

            if (list.Count == 0) SetNil();

            return true;
        }

        public bool Union(List<Number> n)
        {
            int col;
            int column;
            bool rows;
            bool sort;
            bool reverse;

            if (!TestListArgs2_5(n, out col, out column))
            {
                return false;
            }

            // String-Option scannen:
            ReadSetOptions(n, out sort, out reverse, out rows);

            Number n1 = n[0];
            Number n2 = n[1];

            if (n1.list[0].list == null)
            {
                CreateList(0);
                for (int i = 0; i < n1.list.Count; i++)
                {
                    if (!IdentityEx(n1.list[i], list))
                        list.Add(new Number(n1.list[i]));
                }
                for (int i = 0; i < n2.list.Count; i++)
                {
                    if (!IdentityEx(n2.list[i], list))
                        list.Add(new Number(n2.list[i]));
                }
            }
            else
            {
                CreateList(0);
                if (rows)
                {
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i].list[col], list, col))
                            list.Add(new Number(n1.list[i]));
                    }
                    column = col;
                    for (int i = 0; i < n2.list.Count; i++)
                    {
                        if (!IdentityEx(n2.list[i].list[column], list, column))
                            list.Add(new Number(n2.list[i]));
                    }
                }
                else
                {
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i].list[col], list))
                            list.Add(new Number(n1.list[i].list[col]));
                    }
                    for (int i = 0; i < n2.list.Count; i++)
                    {
                        if (!IdentityEx(n2.list[i].list[column], list))
                            list.Add(new Number(n2.list[i].list[column]));
                    }
                }
            }
            if (sort || reverse)
            {
                // Straight sorting:
                if (list[0].list == null)
                {
                    list.Sort();
                }
                else
                {
                    list.Sort(new ColumnComparer(col));
                }
            }

            // Reverse sorting optional:
            if (reverse) list.Reverse();

            if (list.Count == 0) SetNil();

            return true;
        }

        public bool Unique(List<Number> n)
        {
            bool rows;
            bool sort;
            bool reverse;
            if (!RealTools.ParameterCounter(n, 1, 3))
            {
                return false;
            }

            // String-Option scannen:
            ReadSetOptions(n, out sort, out reverse, out rows);

            Number n1 = n[0];
            int col = 0;
            if (n1.list == null)
            {
                Error.UseErrorPos(EN.e229);
                return false;
            }
            else if (n1.list.Count > 0 && n1.list[0].list != null && n1.list[0].list.Count > 0 && n1.list[0].list[0].list != null)
            {
                Error.UseErrorPos(EN.e232);
                return false;
            }
            else
            {
                if (n.Count >= 2 && n[1].typeFlag != NumTypeFlagSet.String)
                {
                    Error.SetErrorPos(n[1].col + 1, n[1].row, n[1].box);
                    col = (int)n[1].nat - 1;
                }
                Error.SetErrorPos(n1.col + 1, n1.row, n1.box);
                CreateList(0);
                if (n1.list[0].list == null)
                {
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i], list))
                            list.Add(new Number(n1.list[i]));
                    }
                }
                else
                {
                    if (rows)
                    {
                        for (int i = 0; i < n1.list.Count; i++)
                        {
                            if (!IdentityEx(n1.list[i].list[col], list, col))
                                list.Add(new Number(n1.list[i]));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < n1.list.Count; i++)
                        {
                            if (!IdentityEx(n1.list[i].list[col], list))
                                list.Add(new Number(n1.list[i].list[col]));
                        }
                    }
                }
                if (sort || reverse)
                {
                    // Straight sorting:
                    if (list[0].list == null)
                    {
                        list.Sort();
                    }
                    else
                    {
                        list.Sort(new ColumnComparer(col));
                    }
                }

                // Reverse sorting optional:
                if (reverse) list.Reverse();

                if (list.Count == 0) SetNil();


                return true;
            }
        }

        public bool SetXor(List<Number> n)
        {
            int col;
            int column;
            bool rows;
            bool sort;
            bool reverse;

            if (!TestListArgs2_5(n, out col, out column))
            {
                return false;
            }

            // String-Option scannen:
            ReadSetOptions(n, out sort, out reverse, out rows);

            Number n1 = n[0];
            Number n2 = n[1];

            if (n1.list[0].list == null)
            {
                CreateList(0);
                for (int i = 0; i < n1.list.Count; i++)
                {
                    if (!IdentityEx(n1.list[i], list))
                        if (!IdentityEx(n1.list[i], n2.list)) list.Add(new Number(n1.list[i]));
                }
                for (int i = 0; i < n2.list.Count; i++)
                {
                    if (!IdentityEx(n2.list[i], list))
                        if (!IdentityEx(n2.list[i], n1.list)) list.Add(new Number(n2.list[i]));
                }

            }
            else
            {
                CreateList(0);
                if (rows)
                {
                    column = col;
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i].list[col], list, col))
                            if (!IdentityEx(n1.list[i].list[col], n2.list, column))
                            {
                                list.Add(new Number(n1.list[i]));
                            }
                    }
                    for (int i = 0; i < n2.list.Count; i++)
                    {
                        if (!IdentityEx(n2.list[i].list[column], list, col))
                            if (!IdentityEx(n2.list[i].list[column], n1.list, col))
                            {
                                this.list.Add(new Number(n2.list[i]));
                            }
                    }
                }
                else
                {
                    for (int i = 0; i < n1.list.Count; i++)
                    {
                        if (!IdentityEx(n1.list[i].list[col], list))
                            if (!IdentityEx(n1.list[i].list[col], n2.list, column))
                            {
                                list.Add(new Number(n1.list[i].list[col]));
                            }
                    }
                    for (int i = 0; i < n2.list.Count; i++)
                    {
                        if (!IdentityEx(n2.list[i].list[column], list, col))
                            if (!IdentityEx(n2.list[i].list[column], n1.list, col))
                            {
                                list.Add(new Number(n2.list[i].list[column]));
                            }
                    }
                }
            }
            if (sort || reverse)
            {
                // Straight sorting:
                if (list[0].list == null)
                {
                    list.Sort();
                }
                else
                {
                    list.Sort(new ColumnComparer(col));
                }
            }

            // Reverse sorting optional:
            if (reverse) list.Reverse();

            if (list.Count == 0) SetNil();

            return true;
        }

        //-----------------------------
        //Matrix-Operations
        //-----------------------------
        public void Det(Number a)
        {

            if (this == a) a = new Number(this);

            if (a.GetDimensions() == 2 && Number.Rows_(a) == Number.Cols_(a))
            {
                if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    decimal plus, minus;

                    if (Rows_(a) == 2)
                    {
                        plus = a.list[0].list[0].dec * a.list[1].list[1].dec;
                        minus = a.list[1].list[0].dec * a.list[0].list[1].dec;

                        this.Read(plus - minus);

                    }
                    else if (Rows_(a) == 3)
                    {
                        plus = a.list[0].list[0].dec * a.list[1].list[1].dec * a.list[2].list[2].dec;
                        plus += a.list[0].list[1].dec * a.list[1].list[2].dec * a.list[2].list[0].dec;
                        plus += a.list[0].list[2].dec * a.list[1].list[0].dec * a.list[2].list[1].dec;

                        minus = a.list[0].list[2].dec * a.list[1].list[1].dec * a.list[2].list[0].dec;
                        minus += a.list[0].list[1].dec * a.list[1].list[0].dec * a.list[2].list[2].dec;
                        minus += a.list[0].list[0].dec * a.list[1].list[2].dec * a.list[2].list[1].dec;

                        this.Read(plus - minus);

                    }
                    else
                    {
                        Error.UseErrorPos(EN.e195);
                    }
                }
                else
                {
                    double plus, minus;
                    if (Rows_(a) == 2)
                    {
                        plus = a.list[0].list[0].val * a.list[1].list[1].val;
                        minus = a.list[1].list[0].val * a.list[0].list[1].val;

                        this.Read(plus - minus);

                    }
                    else if (Rows_(a) == 3)
                    {
                        plus = a.list[0].list[0].val * a.list[1].list[1].val * a.list[2].list[2].val;
                        plus += a.list[0].list[1].val * a.list[1].list[2].val * a.list[2].list[0].val;
                        plus += a.list[0].list[2].val * a.list[1].list[0].val * a.list[2].list[1].val;

                        minus = a.list[0].list[2].val * a.list[1].list[1].val * a.list[2].list[0].val;
                        minus += a.list[0].list[1].val * a.list[1].list[0].val * a.list[2].list[2].val;
                        minus += a.list[0].list[0].val * a.list[1].list[2].val * a.list[2].list[1].val;

                        this.Read(plus - minus);

                    }
                    else
                    {
                        Error.UseErrorPos(EN.e195);
                    }
                }

            }
            else
            {
                Error.UseErrorPos(EN.e195);
                this.Read(0);
            }
        }

        public void Mean(Number a)
        {
            if (this == a) a = new Number(this);

            Number x = new Number();
            Number y = new Number();
            x.Sum(a);
            y.Count(a);
            this.Slash(x, y);
        }

        public void Median(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null && a.list[0].list == null)
            {
                Number s = new Number();
                Number n2 = new Number();
                n2.Read(2);
                s.Sort(a, -1);
                int xs = (s.list.Count - 1) / 2;
                this.Read(s.list[xs]);
                if ((s.list.Count - 1) % 2 == 1)
                {
                    this.Add(s.list[xs + 1]);
                    this.Slash(new Number(this), n2);

                }
                n2 = null;
                s = null;
            }
            else
            {
                Error.UseErrorPos(EN.e172);
            }

        }

        public void Quartil(Number a, ref Number q1, ref Number q3, out int x1, out int x3)
        {
            if (this == a) a = new Number(this);
            x1 = 0;
            x3 = 0;
            if (a.list != null && a.list[0].list == null)
            {
                Number s = new Number();
                Number n2 = new Number();
                n2.Read(2);
                s.Sort(a, -1);
                int n = s.list.Count;
                x1 = (int)Math.Round(0.25 * (n + 1)); ;
                x3 = (int)Math.Round(0.75 * (n + 1));
                if (q1 != null)
                {
                    q1 = s.list[x1 - 1];
                }
                if (q3 != null)
                {
                    q3 = s.list[x3 - 1];
                }
            }
            else
            {
                Error.UseErrorPos(EN.e182);
            }
        }

        public void QuartilValue(Number a, ref Number q1, ref Number q3)
        {
            if (this == a) a = new Number(this);

            int x1;
            int x3;
            Quartil(a, ref q1, ref q3, out x1, out x3);
        }

        public void QuartilIndex(Number a, out int x1, out int x3)
        {
            if (this == a) a = new Number(this);
            Number q1 = null;
            Number q3 = null;
            Quartil(a, ref q1, ref q3, out x1, out x3);
        }

        public void Quart1(Number a)
        {
            Number n = new Number();
            Number y = null;
            QuartilValue(a, ref n, ref y);
            Read(n);
        }

        public void Quart3(Number a)
        {
            Number y = null;
            Number n = new Number();
            QuartilValue(a, ref y, ref n);
            Read(n);
        }

        public void QRange(Number a)
        {
            if (this == a) a = new Number(this);
            int x1;
            int x3;
            QuartilIndex(a, out x1, out x3);
            Clear();
            list = new List<Number>(new Number[x3 - x1 + 1]);
            int j2;
            int j = x1 - 1;
            for (j2 = 0; j2 <= x3 - x1; j2++)
            {
                list[j2] = new Number();
                list[j2].Read(a.list[j]);
                j++;
            }
            typeFlag |= NumTypeFlagSet.List;
        }

        public void Variance(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                Number m = new Number();
                Number c = new Number();
                Number k = new Number();
                k.Count(a);
                m.Mean(a);
                c.Sub(a, m);
                c.Sqr(c);
                this.Sum(c);
                this.Slash(new Number(this), k);
            }
            else Error.UseErrorPos(EN.e174);
        }

        public void StdDev(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                this.Variance(a);
                this.Root(new Number(this));
            }
            else Error.UseErrorPos(EN.e173);
        }

        public void SVariance(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                Number m = new Number();
                Number c = new Number();
                Number k = new Number();
                k.Count(a);

                if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    k.Sub(k, new decimal(10, 0, 0, false, 1));
                }
                else
                {
                    k.Sub(k, 1.0);
                }

                m.Mean(a);
                c.Sub(a, m);
                c.Sqr(c);
                this.Sum(c);
                this.Slash(new Number(this), k);
            }
            else
            {
                Error.UseErrorPos(EN.e174);
            }
        }

        public void SStdDev(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                this.SVariance(a);
                this.Root(new Number(this));
            }
            else Error.UseErrorPos(EN.e173);
        }

        public void Prod(Number a)
        {
            if (this == a) a = new Number(this);
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Clear();
                Read(1);
                Prod_(a);
            }
            else
            {
                Read(a);
            }
        }

        public void Prod_(Number a)
        {
            if (this == a) a = new Number(this);
            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    this.Prod_(a.list[i]);
                }
                else
                {
                    this.Mul(new Number(this), a.list[i]);
                }
                if (Error.IsError) return;
            }
        }

        public void Cusum(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null && a.list[0].list == null)
            {
                Number m = new Number();
                m.Mean(a);
                CreateList(a.list.Count);

                this.list[0].Sub(a.list[0], m);
                for (int i = 1; i < a.list.Count; i++)
                {
                    this.list[i].Sub(a.list[i], m);
                    this.list[i].Add(this.list[i], this.list[i - 1]);
                }
            }
            else
            {
                Error.UseErrorPos(EN.e168);
            }
        }

        public void Diff(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                if (a.list[0].list == null)
                {
                    DestroyField();
                    CreateList(a.list.Count - 1);
                    for (int i = 0; i < this.list.Count; i++)
                    {
                        this.list[i].Sub(a.list[i + 1], a.list[i]);
                    }
                }
                else
                {
                    Error.UseErrorPos(EN.e170);
                }
            }
            else
            {
                Error.UseErrorPos(EN.e171);
            }
        }

        public void Aver(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                if (a.list[0].list == null)
                {
                    Clear();
                    CreateList(a.list.Count - 1);
                    Number x2 = new Number();
                    x2.Read(2);
                    for (int i = 0; i < this.list.Count; i++)
                    {
                        this.list[i].Add(a.list[i + 1], a.list[i]);
                        this.list[i].Slash(this.list[i], x2);
                    }
                }
                else
                {
                    Error.UseErrorPos(EN.e186);
                }
            }
            else
            {
                Error.UseErrorPos(EN.e187);
            }
        }

        public void MatrixMul(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            int hz, zs;
            int l = 0;
            int r = 0;

            hz = a.list.Count;
            zs = b.list.Count;
            if (hz > 0)
            {
                l = a.list[0].list.Count;
                if (l == 0)
                {
                    Number n = new Number();
                    n.Transpose(a);
                    a.Transpose(n);
                    hz = a.list.Count;
                    l = a.list[0].list.Count;
                }
            }
            if (zs > 0)
            {
                r = b.list[0].list.Count;
                if (r == 0)
                {
                    Number n = new Number();
                    n.Transpose(b);
                    b.Transpose(n);
                    zs = b.list.Count;
                    r = b.list[0].list.Count;
                }
            }
            if (hz > 0 && zs > 0 && l == zs)
            {
                Number product;
                this.Clear();
                this.CreateList(hz);
                for (int i = 0; i < hz; i++)
                {
                    this.list[i].CreateList(r);
                    for (int j = 0; j < r; j++)
                    {
                        this.list[i].list[j] = new Number();
                        this.list[i].list[j].Read(0);
                    }
                }
                for (int i = 0; i < hz; i++)
                {
                    for (int j = 0; j < r; j++)
                    {
                        for (int k = 0; k < l; k++)
                        {
                            product = new Number();
                            product.Mul(a.list[i].list[k], b.list[k].list[j]);
                            list[i].list[j].Add(product);
                        }
                    }
                }
                product = null;
            }
            else
            {
                Error.UseErrorPos(EN.e188);
            }
        }

        public void Transpose(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                if (a.list[0].list != null)
                {
                    if (a.list[0].list.Count > 1)
                    {
                        Clear();
                        typeFlag |= NumTypeFlagSet.List;
                        list = new List<Number>(new Number[a.list[0].list.Count]);
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i] = new Number();
                            list[i].typeFlag |= NumTypeFlagSet.List;
                            list[i].list = new List<Number>(new Number[a.list.Count]);
                        }
                        for (int i = 0; i < list.Count; i++)
                        {
                            for (int j = 0; j < list[0].list.Count; j++)
                            {
                                list[i].list[j] = new Number();
                                list[i].list[j].Read(a.list[j].list[i]);
                            }
                        }
                    }
                    else
                    {
                        CreateList(a.list.Count);
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i].Read(a.list[i].list[0]);
                        }
                    }
                }
                else
                {
                    CreateList(a.list.Count);
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i].CreateList(1);
                        list[i].list[0].Read(a.list[i]);
                    }
                }
            }
            else
            {
                Error.UseErrorPos(EN.e183);
            }
        }

        public void Invx(Number x)
        {

            if (this == x) x = new Number(this);

            Number det = new Number();
            det.Det(x);
            if (!Error.IsError)
            {
                if (!Number.IsNull(det.val))
                {
                    Number num2;
                    Number two;
                    if (Rows_(x) == 2)
                    {
                        two = new Number();
                        num2 = new Number();
                        num2.Read(x);
                        two.Read(-1);
                        num2.list[0].list[0].Read(x.list[1].list[1]);
                        num2.list[0].list[1].Mul(x.list[0].list[1], two);
                        num2.list[1].list[0].Mul(x.list[1].list[0], two);
                        num2.list[1].list[1].Read(x.list[0].list[0]);
                        two.Read(1);
                        det.Slash(two, det);
                        this.Mul(num2, det);
                        two = null;
                        num2 = null;
                    }
                    else if (Rows_(x) == 3)
                    {
                        if (Mode.mathMode == MathAccuracyMode.Decimal)
                        {
                            this.Read(x);
                            decimal xd = (x.list[1].list[1].dec * x.list[2].list[2].dec) - (x.list[1].list[2].dec * x.list[2].list[1].dec);
                            this.list[0].list[0].Read(xd);
                            xd = (x.list[0].list[2].dec * x.list[2].list[1].dec) - (x.list[0].list[1].dec * x.list[2].list[2].dec);
                            this.list[0].list[1].Read(xd);
                            xd = (x.list[0].list[1].dec * x.list[1].list[2].dec) - (x.list[0].list[2].dec * x.list[1].list[1].dec);
                            this.list[0].list[2].Read(xd);
                            xd = (x.list[1].list[2].dec * x.list[2].list[0].dec) - (x.list[1].list[0].dec * x.list[2].list[2].dec);
                            this.list[1].list[0].Read(xd);
                            xd = (x.list[0].list[0].dec * x.list[2].list[2].dec) - (x.list[0].list[2].dec * x.list[2].list[0].dec);
                            this.list[1].list[1].Read(xd);
                            xd = (x.list[0].list[2].dec * x.list[1].list[0].dec) - (x.list[0].list[0].dec * x.list[1].list[2].dec);
                            this.list[1].list[2].Read(xd);
                            xd = (x.list[1].list[0].dec * x.list[2].list[1].dec) - (x.list[1].list[1].dec * x.list[2].list[0].dec);
                            this.list[2].list[0].Read(xd);
                            xd = (x.list[0].list[1].dec * x.list[2].list[0].dec) - (x.list[0].list[0].dec * x.list[2].list[1].dec);
                            this.list[2].list[1].Read(xd);
                            xd = (x.list[0].list[0].dec * x.list[1].list[1].dec) - (x.list[0].list[1].dec * x.list[1].list[0].dec);
                            this.list[2].list[2].Read(xd);
                        }
                        else
                        {
                            this.Read(x);
                            double xd = (x.list[1].list[1].val * x.list[2].list[2].val) - (x.list[1].list[2].val * x.list[2].list[1].val);
                            this.list[0].list[0].Read(xd);
                            xd = (x.list[0].list[2].val * x.list[2].list[1].val) - (x.list[0].list[1].val * x.list[2].list[2].val);
                            this.list[0].list[1].Read(xd);
                            xd = (x.list[0].list[1].val * x.list[1].list[2].val) - (x.list[0].list[2].val * x.list[1].list[1].val);
                            this.list[0].list[2].Read(xd);
                            xd = (x.list[1].list[2].val * x.list[2].list[0].val) - (x.list[1].list[0].val * x.list[2].list[2].val);
                            this.list[1].list[0].Read(xd);
                            xd = (x.list[0].list[0].val * x.list[2].list[2].val) - (x.list[0].list[2].val * x.list[2].list[0].val);
                            this.list[1].list[1].Read(xd);
                            xd = (x.list[0].list[2].val * x.list[1].list[0].val) - (x.list[0].list[0].val * x.list[1].list[2].val);
                            this.list[1].list[2].Read(xd);
                            xd = (x.list[1].list[0].val * x.list[2].list[1].val) - (x.list[1].list[1].val * x.list[2].list[0].val);
                            this.list[2].list[0].Read(xd);
                            xd = (x.list[0].list[1].val * x.list[2].list[0].val) - (x.list[0].list[0].val * x.list[2].list[1].val);
                            this.list[2].list[1].Read(xd);
                            xd = (x.list[0].list[0].val * x.list[1].list[1].val) - (x.list[0].list[1].val * x.list[1].list[0].val);
                            this.list[2].list[2].Read(xd);
                        }
                        two = new Number();
                        num2 = new Number();
                        two.Read(1);
                        num2.Slash(two, det);
                        two.Read(this);
                        this.Mul(two, num2);
                        det = null;
                        two = null;
                        num2 = null;
                    }
                }
                else
                {
                    Error.UseErrorPos(EN.e219);
                }
            }
        }

        public void AndBool(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (this.GetPairType(a, b) == PairType.ltBoolean)
            {
                if (a.val == 1 && b.val == 1)
                {
                    this.Read(1);
                }
                else
                {
                    this.Read(0);
                }
                this.typeFlag = NumTypeFlagSet.Boolean;
            }
            else
            {
                Error.UseErrorPos(EN.e461);
                Read(0);
            }
        }

        public void OrBool(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (this.GetPairType(a, b) == PairType.ltBoolean)
            {
                if (a.val == 1 || b.val == 1)
                {
                    this.Read(1);
                }
                else
                {
                    this.Read(0);
                }
                this.typeFlag = NumTypeFlagSet.Boolean;
            }
            else
            {
                Error.UseErrorPos(EN.e461);
                this.Read(0);
            }
        }

        public void XorBool(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (this.GetPairType(a, b) == PairType.ltBoolean)
            {
                if ((a.val == 1) ^ (b.val == 1))
                {
                    this.Read(1);
                }
                else
                {
                    this.Read(0);
                }
                this.typeFlag = NumTypeFlagSet.Boolean;
            }
            else
            {
                Error.UseErrorPos(EN.e461);
                Read(0);
            }
        }

        public void Real(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Real))
            {

                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(a.complex.Real);
                        return;
                    }

                    this.Read(a);
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        public void Imag(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Imag))
            {
                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(a.complex.Imaginary);
                        return;
                    }

                    this.Read(0);
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }

            }
        }

        public bool FromPolar(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }

            try
            {
                double PolarTheta;
                PolarTheta = TrimodeToRadian(n[1].val);

                this.Read(Complex.FromPolarCoordinates(n[0].val, PolarTheta));
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }

            return true;
        }

        public bool ComplexFx(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
            {
                return false;
            }

            try
            {
                this.Read(new Complex(n[0].val, n[1].val));
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }

            return true;
        }

        public void Arg(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Phase))
            {
                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(RadianToTrimode(a.complex.Phase));
                        return;
                    }

                    this.Read(0);
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }

        }

        public void Magnitude(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Magnitude))
            {
                try
                {
                    if (CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(a.complex.Magnitude);
                        return;
                    }

                    this.Abs(a);
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }

        }

        public void Conjugate(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Conjugate))
            {
                try
                {
                    if (CheckEndless(a.typeFlag)) { return; }

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(Complex.Conjugate(a.complex));
                        return;
                    }

                    this.SetNil();
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }

        }

        public void Imaginary(Number a)
        {
            if (this == a) a = new Number(this);

            if (!Field(a, OpId.Imaginary))
            {
                try
                {
                    if (CheckEndless(a.typeFlag)) { return; }

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        this.Read(a);
                    }
                    else
                    {
                        this.Read(new Complex(0.0, a.val));
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                    return;
                }
            }
        }

        public bool FieldMultiLevelA(Number a, Number b, OpId si)
        {
            int i;
            bool Result = true;
            this.list = new List<Number>(new Number[a.list.Count]);
            for (i = 0; i < a.list.Count; i++)
            {
                this.list[i] = new Number();
                Result = this.list[i].Field(a.list[i], b, si);
                if (Result == false)
                {
                    break;
                }
            }
            this.typeFlag = NumTypeFlagSet.List;
            return Result;

        }

        public bool FieldMultiLevelB(Number a, Number b, OpId si)
        {
            int i;
            bool Result = true;
            this.list = new List<Number>(new Number[b.list.Count]);
            for (i = 0; i < b.list.Count; i++)
            {
                this.list[i] = new Number();
                Result = this.list[i].Field(a, b.list[i], si);
                if (Result == false)
                {
                    break;
                }
            }
            this.typeFlag = NumTypeFlagSet.List;
            return Result;
        }


    }


}
