/*
 * Number is a tagged value. typeFlag selects which backing field holds the value: real, dc, lg,
 * _infinity scaled by exponent, _complex, _text, numerator/denominator or a nested list. The val,
 * dec, nat, big, complex and text getters convert from whichever field the flag selects, and their
 * setters call Clear first, so storing one form discards the others. Read overloads store values
 * in the form chosen by Mode.mathMode. Most operations write their result into this, routing lists
 * through Field and then handling fractions, Endless, complex numbers and the math mode in that
 * order. The static bgWorker lets long loops stop through UserBreak.
 */
using System;
using System.Linq;
using System.Collections.Generic; 
using Microsoft.VisualBasic;
using System.Numerics;

namespace EvbeTra
{
    /// <summary>
    /// Implements IComparable&lt;Number&gt; so that List&lt;Number&gt;.Sort() with no comparer, as
    /// used by Sort_, Intersect, Union and the other set methods, orders elements through CompareTo
    /// below.
    /// </summary>
    public class Number : IComparable<Number>
    {
        /// <summary>
        /// Holds the value while the Decimal flag is set. Clear resets it to zero, so it is only
        /// meaningful after the dec setter, Read in Decimal mode or OverRead(decimal).
        /// </summary>
        protected decimal dc;
        /// <summary>
        /// Holds the value while the Real flag is set. Being private, it is reached only through
        /// val, Read, Clone or OverRead(double), and Read(double) stores NaN here directly.
        /// </summary>
        private double real;
        /// <summary>
        /// Shared storage for three meanings: the Long value behind nat, the Index value set by
        /// SetIndex, and the numerator of a Fraction, whose property reads and writes this field.
        /// </summary>
        protected long lg;
        /// <summary>
        /// Digits of a BigNum value; the number it stands for is _infinity × 10^exponent. For
        /// example, ReadBigNum("12.34") stores 1234 with exponent -2.
        /// </summary>
        protected BigInteger _infinity;
        /// <summary>
        /// Complex value wrapper, set by the complex setter and read through its number member;
        /// Clear sets it to null.
        /// </summary>
        protected ComplexNumber _complex;
        /// <summary>
        /// Denominator of a Fraction and also the storage behind index3D. Clear does not reset it,
        /// so it can keep an old value after the Number changes type.
        /// </summary>
        public long denominator;
        /// <summary>
        /// Text of a String value; Clear sets it to an empty string rather than null.
        /// </summary>
        private string _text;

        // Shared properties
        public int exponent; 
        /// <summary>
        /// Type bits. The value setters assign one flag, while OverRead, SetIndex, the comparison
        /// methods, the flags constructor and Read150714 OR extra bits in. Every getter tests the
        /// bits in its own fixed order, so when several are set the first match wins.
        /// </summary>
        public NumTypeFlagSet typeFlag;
        /// <summary>
        /// Optional range and display data. ListLimits creates it on demand, and Clone copies five
        /// of its members into a new instance.
        /// </summary>
        public NumberExtension nex;
        /// <summary>
        /// Child elements of a List value. A list whose first element is itself a list counts as
        /// one more dimension, which GetDimensions finds by following list[0] downward.
        /// </summary>
        public List<Number> list;
        /// <summary>
        /// Option bits. The list-taking finance functions OR CanList onto an argument before
        /// validation, and Clear resets the bits to None.
        /// </summary>
        public NumberOptionsFlagSet options;

        // Application information
        public int watch; // Timer flags
        public bool IsListConstant; // A list in the array is constant.
        /// <summary>
        /// Passed to NumberErrors.SetErrorMsg and SetErrorPos as the error position; many callers
        /// pass col + 1.
        /// </summary>
        public short col, row; // from screen.x, screen.y
        /// <summary>
        /// Passed alongside col and row when an error position is set. Neither Clear nor
        /// Read(Number) changes it, while Clone copies it.
        /// </summary>
        public object box; // Pointer to source

        // Special pointers.  Mainly there to support assignments from/to an array in custom functions.
        private object uniPtr;

        // Background worker
        public static System.ComponentModel.BackgroundWorker bgWorker;
        #region Duo Test
        /// <summary>
        /// Computes n[0] × n[1] + n[2] and stores it through Read, using decimal arithmetic in
        /// Decimal mode and double arithmetic in Double mode; 2, 3 and 4 give 10. It returns false,
        /// leaving this unchanged, when RealTools.CheckListError rejects the argument list.
        /// </summary>
        public bool DuoTest(List<Number> n)
        {
            // The bounds 3 and 3 match the three arguments read below.
            if (RealTools.CheckListError(n, 3, 3))
            {
                if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    decimal dc = n[0].dec * n[1].dec + n[2].dec;
                    this.Read(dc);
                }
                else if (Mode.mathMode == MathAccuracyMode.Double)
                {
                    double v = n[0].val * n[1].val + n[2].val;
                    this.Read(v);
                }
                return true;
            }
            else
                return false;
        }
        #endregion
        #region Financieel
        /// <summary>
        /// Raises basis to a whole power by repeated multiplication. The exponent is truncated to
        /// int and the loop runs from 2 up to it, so basis 1.1 with exponent 3 gives 1.1 × 1.1 ×
        /// 1.1 = 1.331. Any exponent below 2, including 0 and negative values, returns basis
        /// unchanged.
        /// </summary>
        public double FinancePower(double basis, double exponent)
        {
            double est = basis;
            for (int i = 2; i <= (int)exponent; i++)
                est *= basis;
            return est;
        }
        /// <summary>
        /// Decimal form of FinancePower, with the same truncation of the exponent and the same
        /// result for exponents below 2. Decimal multiplication avoids binary rounding, so 1.1
        /// cubed is exactly 1.331.
        /// </summary>
        public decimal FinancePower(decimal basis, decimal exponent)
        {
            decimal est = basis;
            for (int i = 2; i <= (int)exponent; i++)
                est *= basis;
            return est;
        }
        /// <summary>
        /// Double-declining balance depreciation through Microsoft.VisualBasic.Financial.DDB. Cost,
        /// salvage, life and period are required, and an optional fifth rate factor defaults to 2.
        /// The result goes through Read, so it is stored in the form chosen by the current math
        /// mode.
        /// </summary>
        public bool FinanceDDB(List<Number> n)
        {
            // The bounds 4 and 5 match the four required arguments and the optional factor read
            // below. When RealTools.CheckListError returns false, the method returns false and
            // this stays as it was.
            if (RealTools.CheckListError(n, 4, 5))
            {
                double initial_cost = (double)n[0].val;
                double salvage = (double)n[1].val;
                double years = (double)n[2].val;
                double period = (double)n[3].val;
                double factor = 2;
                if (n.Count > 4)
                    factor = (double)n[4].val;
                // There is no try block here, so an exception from Financial.DDB for invalid
                // arguments leaves this method and reaches the caller.
                Read(Microsoft.VisualBasic.Financial.DDB(initial_cost, salvage, years, period, factor));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Future value. Rate, number of periods and payment are required; present value defaults
        /// to 0, and the payment timing defaults to the end of each period.
        /// </summary>
        public bool FinanceFV(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 5))
            {
                double rate = (double)n[0].val;
                double nper = (double)n[1].val;
                double pmt = (double)n[2].val;
                double pv = 0;
                DueDate due = DueDate.EndOfPeriod;
                if (n.Count > 3)
                    pv = (double)n[3].val;
                // Only a fifth argument exactly equal to 1 selects payment at the beginning of the
                // period; 0, 2 or any other value keeps EndOfPeriod. The other annuity wrappers
                // below use the same rule for their timing argument.
                if (n.Count > 4 && n[4].val == 1)
                   due = DueDate.BegOfPeriod;
                Read(Microsoft.VisualBasic.Financial.FV(rate, nper, pmt, pv, due));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Interest part of payment number per. Rate, per, nper and pv are required, fv defaults to
        /// 0, and a sixth argument of 1 moves payments to the start of each period.
        /// </summary>
        public bool FinanceIPmt(List<Number> n)
        {
            if (RealTools.CheckListError(n, 4, 6))
            {
                double rate = (double)n[0].val;
                double per = (double)n[1].val;
                double nper = (double)n[2].val;
                double pv = (double)n[3].val;
                double fv = 0;
                DueDate due = DueDate.EndOfPeriod;
                if (n.Count > 4)
                    fv = (double)n[4].val;
                if (n.Count > 5 && n[5].val == 1)
                    due = DueDate.BegOfPeriod;
                Read(Microsoft.VisualBasic.Financial.IPmt(rate, per, nper, pv, fv, due));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Internal rate of return for the list of cash flows in n[0], with an optional guess that
        /// defaults to 0.1.
        /// </summary>
        public bool FinanceIRR(List<Number> n)
        {
            // CanList is set on the first argument before RealTools.CheckListError runs, so the
            // check already sees that argument marked as allowed to be a list. The guard on
            // n.Count keeps an empty argument list from indexing n[0].
            if (n.Count > 0)
                n[0].options |= NumberOptionsFlagSet.CanList;
            if (RealTools.CheckListError(n, 1, 2))
            {
                // Cash flows are taken one level deep from n[0].list through each element's val.
                double[] cash = new double[n[0].list.Count];
                double Guess;
                for (int i = 0; i < n[0].list.Count; i++)
                    cash[i] = n[0].list[i].val;
                Guess = 0.1;
                if (n.Count > 1)
                    Guess = n[1].val;
                // Financial.IRR takes the array by reference; only its return value is used.
                Read(Microsoft.VisualBasic.Financial.IRR(ref cash, Guess));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Modified internal rate of return. n[0] is the cash-flow list, n[1] the finance rate and
        /// n[2] the reinvestment rate; all three are required.
        /// </summary>
        public bool FinanceMIRR(List<Number> n)
        {
            if (n.Count > 0)
                n[0].options |= NumberOptionsFlagSet.CanList;
            if (RealTools.CheckListError(n, 3, 3))
            {
                double[] cash = new double[n[0].list.Count];
                double FinanceRate = n[1].val;
                double ReinvestRate = n[2].val;
                for (int i = 0; i < n[0].list.Count; i++)
                    cash[i] = n[0].list[i].val;
                Read(Microsoft.VisualBasic.Financial.MIRR(ref cash, FinanceRate, ReinvestRate));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Number of periods for an annuity. Rate, payment and present value are required, future
        /// value defaults to 0, and a fifth argument of 1 selects payments at the start of each
        /// period.
        /// </summary>
        public bool FinanceNPer(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 5))
            {
                double rate = (double) n[0].val;
                double pmt = (double)n[1].val;
                double pv = (double)n[2].val;
                double fv = 0;
                DueDate due = DueDate.EndOfPeriod;
                if (n.Count > 3)
                    fv = (double)n[3].val;
                if (n.Count > 4 && n[4].val == 1)
                    due = DueDate.BegOfPeriod;
                Read(Microsoft.VisualBasic.Financial.NPer(rate, pmt, pv, fv, due));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Net present value. The rate comes first and the cash-flow list second, so n[1], not
        /// n[0], is marked with CanList before validation.
        /// </summary>
        public bool FinanceNPV(List<Number> n)
        {
            if (n.Count > 1)
                n[1].options |= NumberOptionsFlagSet.CanList;
            if (RealTools.CheckListError(n, 2, 2))
            {
                double rate = (double)n[0].val;
                double[] cash = new double[n[1].list.Count];
                for (int i = 0; i < n[1].list.Count; i++)
                    cash[i] = n[1].list[i].val;
                Read(Microsoft.VisualBasic.Financial.NPV(rate, ref cash));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Periodic payment for a loan or annuity. For rate 0.01, 12 periods and present value 1000
        /// the library returns about -88.85; the sign is negative because money paid out carries
        /// the opposite sign to pv.
        /// </summary>
        public bool FinancePmt(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 5))
            {
                double rate = (double)n[0].val;
                double nper = (double)n[1].val;
                double pv = (double)n[2].val;
                double fv = 0;
                DueDate due = DueDate.EndOfPeriod;
                if (n.Count > 3)
                    fv = (double)n[3].val;
                if (n.Count > 4 && n[4].val == 1)
                    due = DueDate.BegOfPeriod;
                Read(Microsoft.VisualBasic.Financial.Pmt(rate, nper, pv, fv, due));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Principal part of payment number per, with the same argument layout as FinanceIPmt. For
        /// any period, the interest and principal parts add up to the full FinancePmt amount.
        /// </summary>
        public bool FinancePPmt(List<Number> n)
        {
            if (RealTools.CheckListError(n, 4, 6))
            {
                double rate = (double)n[0].val;
                double per = (double)n[1].val;
                double nper = (double)n[2].val;
                double pv = (double)n[3].val;
                double fv = 0;
                DueDate due = DueDate.EndOfPeriod;
                if (n.Count > 4)
                    fv = (double)n[4].val;
                if (n.Count > 5 && n[5].val == 1)
                    due = DueDate.BegOfPeriod;
                Read(Microsoft.VisualBasic.Financial.PPmt(rate, per, nper, pv, fv, due));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Present value. Rate, periods and payment are required; fv defaults to 0, and a fifth
        /// argument of 1 selects start-of-period payments.
        /// </summary>
        public bool FinancePV(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 5))
            {
                double rate = (double)n[0].val;
                double nper = (double)n[1].val;
                double pmt = (double)n[2].val;
                double fv = 0;
                DueDate due = DueDate.EndOfPeriod;
                if (n.Count > 3)
                    fv = (double)n[3].val;
                if (n.Count > 4 && n[4].val == 1)
                    due = DueDate.BegOfPeriod;
                Read(Microsoft.VisualBasic.Financial.PV(rate, nper, pmt, fv, due));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Interest rate per period, found iteratively by Financial.Rate. The sixth argument is the
        /// starting guess, 0.1 when omitted. Unlike the other annuity wrappers, nper comes first
        /// here.
        /// </summary>
        public bool FinanceRate(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 6))
            {
                double nper = (double)n[0].val;
                double pmt = (double)n[1].val;
                double pv = (double)n[2].val;
                double fv = 0;
                DueDate due = DueDate.EndOfPeriod;
                double guess = 0.1;
                if (n.Count > 3)
                    fv = (double)n[3].val;
                if (n.Count > 4 && n[4].val == 1)
                    due = DueDate.BegOfPeriod;
                if (n.Count > 5)
                    guess = n[5].val;
                Read(Microsoft.VisualBasic.Financial.Rate(nper, pmt, pv, fv, due, guess));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Straight-line depreciation per period, (cost - salvage) / life, so cost 10000, salvage
        /// 1000 and life 10 give 900.
        /// </summary>
        public bool FinanceSLN(List<Number> n)
        {
            if (RealTools.CheckListError(n, 3, 3))
            {
                double cost = (double)n[0].val;       // Cost of asset.
                double salvage = (double)n[1].val;    // Salvage cost of asset.
                double life = (double)n[2].val;       // Periods in life of asset
                Read(Microsoft.VisualBasic.Financial.SLN(cost, salvage, life));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Sum-of-years'-digits depreciation for one period. For cost 10000, salvage 1000, life 10
        /// and period 5, (cost - salvage) × (life - period + 1) × 2 / (life × (life + 1)) gives
        /// 9000 × 6 × 2 / 110 ≈ 981.82.
        /// </summary>
        public bool FinanceSYD(List<Number> n)
        {
            if (RealTools.CheckListError(n, 4, 4))
            {
                double cost = (double)n[0].val;       // Cost of asset.
                double salvage = (double)n[1].val;    // Salvage cost of asset.
                double life = (double)n[2].val;       // Life (periods) of asset
                double period = (double)n[3].val; ;     // Desired period.
                Read(Microsoft.VisualBasic.Financial.SYD(cost, salvage, life, period));
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Evaluates the SYD example with 10000, 1000, 10 and 5 into a local variable and does
        /// nothing further with it.
        /// </summary>
        private void test()
        {
            double sumOfYearsDigits = Microsoft.VisualBasic.Financial.SYD(10000, 1000, 10, 5);
        }
        #endregion
        #region Public
        // Constructors
        public Number()
        {
        }
        public Number(double v)
        {
            // The double is stored in the form chosen by Mode.mathMode, so in Decimal mode new
            // Number(2.5) holds a Decimal, not a Real.
            Read(v);
        }
        public Number(Number n)
        {
            // Copying goes through Read(Number), which copies value, type, unit and mathClass but
            // not col, row, box or watch; Clone also carries those.
            Read(n);
        }
        public Number(string s)
        {
            Read(s);
        }
        /// <summary>
        /// Read sets the main flag first, and the extra flags are ORed in afterwards because Read's
        /// Clear would otherwise wipe them.
        /// </summary>
        public Number(double v, NumTypeFlagSet flags)
        {
            Read(v);
            typeFlag |= flags;
        }

        // Computed properties
        public long numerator
        {
            // The numerator shares lg with the Long value, so setting a numerator on a Long Number
            // changes its nat value too.
            set { lg = value; }
            get { return lg; }
        }
        public long index3D
        {
            // index3D is another name for denominator, so a Number can use only one of the two
            // meanings at a time.
            set { denominator = value; }
            get { return denominator; }
        }

        public EvbeTra.Units.Unit unit
        {
            // unit and mathClass share uniPtr, so storing one drops the other. Each getter returns
            // null when uniPtr holds the other kind.
            set { uniPtr = value; }
            get
            {
                if (uniPtr != null && uniPtr is EvbeTra.Units.Unit)
                    return uniPtr as EvbeTra.Units.Unit;
                else
                    return null;
            }
        }

        public MathClass mathClass
        {
            set { uniPtr = value; }
            get
            {
                if (uniPtr != null && uniPtr is MathClass)
                    return uniPtr as MathClass;
                else
                    return null;
            }
        }

        /// <summary>
        /// BigNum view of the value: a BigInteger of digits, read together with the exponent field.
        /// </summary>
        public BigInteger big 
        {
            // Setting big clears the whole Number, exponent included, so callers assign exponent
            // after big, as the BigNum branches of Read(double) and Read(decimal) do. Reversing
            // the order would reset the exponent to 0.
            set
            {
                Clear();
                _infinity = value;
                typeFlag = NumTypeFlagSet.Infinity;
            }
            // Reading big has a side effect. For Decimal, Real and String values the conversion
            // overwrites this.exponent with the converted exponent, and for Long or Index values
            // it sets exponent to 0. Callers therefore read a.big before a.exponent, as
            // Read(Number) and Trunc do.
            get 
            {
                if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    Number dly = BigNumber.DecimalToInfinity(this.dc);
                    this.exponent = dly.exponent;
                    return dly.big;

                }
                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    Number tnj = BigNumber.DoubleToInfinity(this.real);
                    this.exponent = tnj.exponent;
                    return tnj.big;
                }
                else if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                {
                    this.exponent = 0;
                    return lg;
                }
                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    // An Infinity value is returned as stored, and its exponent is left untouched.
                    return this._infinity;
                }
                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    // A complex value has no BigInteger form, so the error is reported and the
                    // method drops through to return 0.
                    NumberErrors.UseErrorPos(EN.e496);
                }
                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    Number tny = BigNumber.StringToInfinity(this._text);
                    this.exponent = tny.exponent;
                    return tny.big;
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e163);
                }
                // Values whose flags match none of the branches, such as None, Nil, Fraction or
                // Endless, yield 0 without an error.
                return 0;
            }
        }
        /// <summary>
        /// Integer view. Long and Index return lg directly. Real and Decimal truncate toward zero
        /// through the cast, so 3.7 gives 3 and -3.7 gives -3. Infinity values are truncated by
        /// BigNumber.BigTrunc on a copy of this.
        /// </summary>
        public long nat 
        {
            get 
            {
                if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                    return this.lg;

                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                    return (long)this.real;

                else if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                    return (long)this.dc;

                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    Number tuc = new Number(this);
                    // tuc.big is read before tuc.exponent, so the pair passed to
                    // BigNumber.BigTrunc matches.
                    return (long)BigNumber.BigTrunc(tuc.big, tuc.exponent);
                }

                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e496);
                }
                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    // Convert.ToInt64 accepts only whole-number text: "42" gives 42, while "4.2"
                    // throws a FormatException. The getter has no try block, so the exception
                    // reaches the caller's handler.
                    return Convert.ToInt64(this._text);
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e163);
                }
                return 0;
            }
            // Stores a Long after clearing every other representation, unit included. Div, Mod and
            // the bit operations write their results through this setter, so those results are
            // Long in Double and Decimal modes.
            set
            {
                Clear();
                lg = value;
                typeFlag = NumTypeFlagSet.Long;
            }
        }
        /// <summary>
        /// Double view. Real is tested before Decimal and Long, so after OverRead(2.5) on a Long 3
        /// the flags are Long | Real; val returns 2.5, while nat, which tests Long first, returns
        /// 3.
        /// </summary>
        public double val 
        {
            get 
            {
                if ((typeFlag & NumTypeFlagSet.Real) != 0)
                    return this.real;

                else if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                    return (double)this.dc;

                else if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                    return this.lg;

                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                    return BigNumber.InfinityToDouble(this);

                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e496);
                    
                }
                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    return Convert.ToDouble(this._text);
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e163);
                }
                return 0;
            }
            // Clear runs before the value is stored, so any unit attached earlier is gone; for
            // that reason the arithmetic methods assign this.unit only after setting the value.
            set 
            {
                Clear();
                real = value;
                typeFlag = NumTypeFlagSet.Real;
            }
        }
        /// <summary>
        /// Decimal view. Casting a double that is outside the decimal range, or NaN, throws an
        /// OverflowException; Long values convert exactly.
        /// </summary>
        public decimal dec 
        {
            get 
            {
                if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                    return this.dc;

                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                    return (decimal)this.real;

                else if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                    return this.lg;

                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    return BigNumber.InfinityToDecimal(this);
                }
                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e496);
                }
                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    return Convert.ToDecimal(this._text);
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e163);
                }
                return 0;
            }
            set 
            {
                Clear();
                dc = value;
                typeFlag = NumTypeFlagSet.Decimal;
            }
        }
        /// <summary>
        /// Complex view. Decimal, Real, Long and Index values become a complex number with zero
        /// imaginary part. Values matching no branch, such as Nil or None, give Complex.Zero
        /// without reporting an error.
        /// </summary>
        public Complex complex 
        {
            get 
            {
                if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                    return this._complex.number;

                else if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                    return (Complex)this.dc;

                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                    return (Complex)this.real;

                else if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                    return this.lg;

                else if ((typeFlag & NumTypeFlagSet.String) != 0)
                {
                    // Text cannot become complex, so this getter reports an error where the
                    // numeric getters instead try to parse the text.
                    NumberErrors.UseErrorPos(EN.e497);
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e163);
                }
                return Complex.Zero;
            }
            set 
            {
                Clear();
                // The real and imaginary parts are wrapped in a new ComplexNumber, and the getter
                // returns them through its number member.
                this._complex = new ComplexNumber(value.Real, value.Imaginary);
                typeFlag = NumTypeFlagSet.Complex;
            }
        }

        /// <summary>
        /// Text view. Numeric values use their default ToString, so Real and Decimal output follows
        /// the current culture.
        /// </summary>
        public string text
        {
            get 
            {
                if ((typeFlag & NumTypeFlagSet.String) != 0)
                    return this._text;

                else if ((typeFlag & NumTypeFlagSet.Real) != 0)
                    return this.real.ToString();

                else if ((typeFlag & NumTypeFlagSet.Decimal) != 0)
                    return this.dc.ToString();

                else if ((typeFlag & (NumTypeFlagSet.Long | NumTypeFlagSet.Index)) != 0)
                    return this.lg.ToString();

                else if ((typeFlag & NumTypeFlagSet.Complex) != 0)
                    return this._complex.number.ToString();

                else if ((typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    string s = this._infinity.ToString();
                    if (this.exponent != 0)
                    {
                        // The decimal point is placed exponent digits from the right: digits 1234
                        // with exponent -2 give index 4 - 2 = 2 and the text 12.34.
                        int idx = (s.Length) + this.exponent;
                        s = s.Insert(idx, ".");
                    }
                    return s;
                }
                else if ((typeFlag & NumTypeFlagSet.List) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e163);
                    return "";
                }
                return "";
            }
            set 
            {
                Clear();
                // Setting text turns the Number into a String and discards any numeric value and
                // unit.
                this._text = value;
                typeFlag = NumTypeFlagSet.String;
            }
        }
        #endregion
        // Subroutines !!
        public void Clear()
        {
            // Clear resets every representation together with unit, mathClass, nex, options and
            // watch. It leaves denominator, col, row, box and IsListConstant alone, so those
            // survive a type change.
            _complex = null;
            dc = 0;
            exponent = 0;
            _infinity = 0;
            lg = 0;
            list = null; 
            options = NumberOptionsFlagSet.None;
            real = 0;
            _text = "";
            typeFlag = NumTypeFlagSet.None;
            unit = null;
            mathClass = null;
            watch = 0;
            nex = null;
        }
        public static long MemorySize
        {
            get 
            {
                // GC.GetTotalMemory(false) returns the managed heap size the collector currently
                // knows of, in bytes, without forcing a collection first, so the figure can
                // include garbage not yet collected.
                return System.GC.GetTotalMemory(false); 
            }
        }
        #region Limits
        /// <summary>
        /// Records into nex the smallest and largest numeric value and the longest string among the
        /// direct elements of list. The minimum starts at double.MaxValue and the maximum at
        /// double.MinValue, the most negative double, so the first numeric element replaces both.
        /// Complex elements contribute their real part. Returns false and leaves nex untouched for
        /// a null or empty list.
        /// </summary>
        public bool ListLimits()
        {
            if (this.list != null && this.list.Count >= 1)
            {
                if (this.nex == null)
                    this.nex = new NumberExtension();
                this.nex.minListValue = new Number(double.MaxValue);
                this.nex.maxListValue = new Number(double.MinValue);
                this.nex.maxStringLen = 0;
                for (int i = 0; i < this.list.Count; i++)
                {
                    // The type test uses == rather than a mask, so an element flagged String
                    // together with another bit falls through to the numeric branch below.
                    if (this.list[i].typeFlag == NumTypeFlagSet.String)
                    {
                        // The length is kept in a short: Math.Max works in int, and the result is
                        // cast back.
                        this.nex.maxStringLen = (short)Math.Max((int)this.nex.maxStringLen, this.list[i].text.Length);
                    }
                    else if (this.list[i].typeFlag == NumTypeFlagSet.Complex)
                    {
                        // Assigning through the val setter clears the stored limit Number and
                        // makes it Real each time, so the limits stay in double form whatever the
                        // math mode.
                        this.nex.maxListValue.val = Math.Max(this.nex.maxListValue.val, this.list[i].complex.Real);
                        this.nex.minListValue.val = Math.Min(this.nex.minListValue.val, this.list[i].complex.Real);
                    }
                    else
                    {
                        this.nex.maxListValue.val = Math.Max(this.nex.maxListValue.val, this.list[i].val);
                        this.nex.minListValue.val = Math.Min(this.nex.minListValue.val, this.list[i].val);
                    }
                }
                return true;
            }
            return false;
        }
        #endregion
        #region Reads
        #region Pair type
        /// <summary>
        /// Classifies a pair of operands by the flags they share, checked in a fixed order. A pair
        /// sharing both Boolean and Real, as Equal produces, is classified ltBoolean. A pair with
        /// no common flag, such as a String with a Real, gives ltNil. AndBool, OrBool and XorBool
        /// accept only ltBoolean.
        /// </summary>
        public PairType GetPairType(Number a, Number b)
        {
            NumTypeFlagSet tfs = a.typeFlag & b.typeFlag;
            if (tfs != 0)
            {
                if ((tfs & NumTypeFlagSet.Boolean) != 0)
                {
                    return PairType.ltBoolean;
                }
                if ((tfs & NumTypeFlagSet.Real) != 0)
                {
                    return PairType.ltReal;
                }
                if ((tfs & NumTypeFlagSet.Decimal) != 0)
                {
                    return PairType.ltDecimal;
                }
                if ((tfs & NumTypeFlagSet.Infinity) != 0)
                {
                    return PairType.ltHigh;
                }
                if ((tfs & NumTypeFlagSet.String) != 0)
                {
                    return PairType.ltString;
                }
                if ((a.typeFlag & NumTypeFlagSet.Infinity) != 0 && (b.typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    return PairType.ltHighL;
                }
                if ((b.typeFlag & NumTypeFlagSet.Infinity) != 0 && (a.typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    return PairType.ltHighR;
                }
            }
            return PairType.ltNil;
        }
        #endregion
        #region Read (n)
        public void SetNil()
        {
            // Nil is set after Clear, so the value fields are zero and the flag is exactly Nil.
            this.Clear();
            typeFlag = NumTypeFlagSet.Nil;
        }
        /// <summary>
        /// Stores a whole number in the form chosen by Mode.mathMode. If the mode is none of the
        /// three handled here, the Number is left cleared with flag None.
        /// </summary>
        public void Read(long n)
        {
            Clear();
            if (Mode.mathMode == MathAccuracyMode.Double)
                val = n;
            else if (Mode.mathMode == MathAccuracyMode.Decimal)
                dec = n;
            else if (Mode.mathMode == MathAccuracyMode.BigNum)
                big = n;
            // The debug trace is updated only when the debugInitialized option is set and the
            // debug view reports itself visible.
            if ((options & NumberOptionsFlagSet.debugInitialized) != 0 && DebugTools.debug.visible)
                DebugTools.debug.SetTraceValue(this);
        }
        public void Read(double n)
        {
            this.Clear();
            // Positive and negative infinity both become Endless, so the sign is lost. NaN is
            // stored as a Real NaN in every math mode, bypassing the mode switch below.
            if (double.IsInfinity(n))
            {
                SetEndless();
                return;
            }
            else if (double.IsNaN(n))
            {
                this.val = double.NaN;
                return;
            }   

            if (Mode.mathMode == MathAccuracyMode.Double)
                val = n;
            else if (Mode.mathMode == MathAccuracyMode.Decimal)
                dec = (decimal)n;
            else if (Mode.mathMode == MathAccuracyMode.BigNum)
            {
                // In BigNum mode the double is split into digits and exponent. big is assigned
                // before exponent because the big setter clears the exponent.
                Number nk = BigNumber.DoubleToInfinity(n);
                this.big = nk.big;
                this.exponent = nk.exponent;
            }

            if ((options & NumberOptionsFlagSet.debugInitialized) != 0 && DebugTools.debug.visible)
                DebugTools.debug.SetTraceValue(this);
        }
        /// <summary>
        /// Stores a decimal according to the mode. In Double mode the cast can lose digits beyond
        /// double precision; in BigNum mode the value is split into digits and exponent.
        /// </summary>
        public void Read(decimal n)
        {
            this.Clear();
            if (Mode.mathMode == MathAccuracyMode.Double)
                val = (double)n;
            else if (Mode.mathMode == MathAccuracyMode.Decimal)
                dec = n;
            else if (Mode.mathMode == MathAccuracyMode.BigNum)
            {
                Number nk = BigNumber.DecimalToInfinity(n);
                this.big = nk.big;
                this.exponent = nk.exponent;
            }
            if ((options & NumberOptionsFlagSet.debugInitialized) != 0 && DebugTools.debug.visible)
                DebugTools.debug.SetTraceValue(this);
        }
        public void Read(Complex n)
        {
            this.Clear();
            complex = n;
            typeFlag = NumTypeFlagSet.Complex;

            if ((options & NumberOptionsFlagSet.debugInitialized) != 0 && DebugTools.debug.visible)
                DebugTools.debug.SetTraceValue(this);
        }
        /// <summary>
        /// Full copy that, unlike the copy constructor, also carries col, row, box and watch. It
        /// starts from new Number(this) and then overwrites the raw fields directly, so list is
        /// assigned by reference: the clone and the original share the same List object and its
        /// elements. Only five members of nex are copied into a fresh NumberExtension.
        /// </summary>
        public Number Clone()
        {
            Number n = new Number(this);
            n.exponent = this.exponent;
            n.box = this.box;
            n.col = this.col;
            n._complex = this._complex;
            n.dc = this.dc;
            n._infinity = this._infinity;
            n.lg = this.lg;
            n.list = this.list;
            n.options = this.options;
            n.real = this.real;
            n.row = this.row;
            n._text = this._text;
            n.typeFlag = this.typeFlag;
            n.unit = this.unit;
            n.watch = this.watch;
            if (this.nex != null)
            {
                n.nex = new NumberExtension();
                n.nex.resultString = this.nex.resultString;
                n.nex.exponentString = this.nex.exponentString;
                n.nex.postResultString = this.nex.postResultString;
                n.nex.resultLength = this.nex.resultLength;
                n.nex.unitString = this.nex.unitString;
            }
            return n;
        }
        /// <summary>
        /// Variant of Read(Number). Clear runs only in the list branch, and the string branch ORs
        /// String into whatever flags this already had. Plain numbers are converted to the current
        /// math mode, and mathClass is not copied.
        /// </summary>
        public void Read150714(Number n)
        {
            if (UserBreak())
            {
                // The user break is checked before the try block, so this exception is not turned
                // into an error message here; it propagates to whoever started the read.
                throw new Exception("User break");
            }
            try
            {
                // ***************************************************
                //  Read a field + exceptions                        *
                // *************************************************** 
                if ((n.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    // *************************************
                    // Read a field
                    // *************************************
                    this.Clear();
                    // new List<Number>(array) takes its Count from the array, so the list starts
                    // with n.list.Count null slots, which the loop fills with deep copies made by
                    // recursive Read calls.
                    this.list = new List<Number>(new Number[n.list.Count]);
                    typeFlag = NumTypeFlagSet.List;
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = new Number();
                        list[i].Read(n.list[i]);
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    this._text = n._text;
                    typeFlag |= NumTypeFlagSet.String;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    this.numerator = n.numerator;
                    this.denominator = n.denominator;
                    this.typeFlag = NumTypeFlagSet.Fraction;
                }
                else
                {
                    // ***************************************
                    // Read a normal number                  *
                    // ***************************************
                    if (Mode.mathMode == MathAccuracyMode.Double)
                        this.val = n.val;
                    else if (Mode.mathMode == MathAccuracyMode.Decimal)
                        this.dec = n.dec;
                    else if (Mode.mathMode == MathAccuracyMode.BigNum)
                    {
                        this.big = n.big;
                        this.exponent = n.exponent;
                    }
                    if (n.typeFlag == NumTypeFlagSet.Boolean)
                    {
                        this.typeFlag &= ~(NumTypeFlagSet.Decimal | NumTypeFlagSet.Real | NumTypeFlagSet.Infinity);
                        this.typeFlag |= NumTypeFlagSet.Boolean;
                    }
                    else if (n.typeFlag == NumTypeFlagSet.Endless)
                    {
                        this.typeFlag &= ~(NumTypeFlagSet.Decimal | NumTypeFlagSet.Real | NumTypeFlagSet.Infinity);
                        this.typeFlag |= NumTypeFlagSet.Endless;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is prefixed with the number 3025 formatted by the custom format
                // "#:", which prints its digits followed by a colon.
                NumberErrors.UseErrorTextPos(((int)(3025)).ToString("#:") + ex.Message);
            }
            if ((options & NumberOptionsFlagSet.debugInitialized) != 0 && DebugTools.debug != null)
                DebugTools.debug.SetTraceValue(this);

            // The copy receives n.unit.Clone() rather than the same reference.
            if (n.unit != null)
                this.unit = n.unit.Clone();
        }
        /// <summary>
        /// Main copy routine: makes this a copy of n. Plain numbers are converted to the current
        /// math mode, while List, String, Fraction, Real, Decimal, Infinity and Complex values keep
        /// their own form. n must not be this, because Clear runs before n is read; callers such as
        /// Add(Number) pass new Number(this) instead.
        /// </summary>
        public void Read(Number n)
        {
            if (UserBreak())
            {
                // The cancellation check comes first and throws outside the try block below, so
                // the exception is not converted to an error message.
                throw new System.Exception("User break");
            }
            try
            {
                Clear();
                // An Undefined source becomes Nil with a zero value.
                if ((n.typeFlag & NumTypeFlagSet.Undefined) != 0)
                {
                    this.val = 0;
                    typeFlag = NumTypeFlagSet.Nil;
                }
                // ***************************************************
                //  Read a field + exceptions                        *
                // *************************************************** 
                // *************************************
                // Read a field
                // *************************************
                else if ((n.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    // Lists are deep-copied element by element through recursive Read calls. The
                    // array constructor gives the list the right Count, with null slots that the
                    // loop replaces.
                    this.list = new List<Number>(new Number[n.list.Count]);
                    typeFlag = NumTypeFlagSet.List;
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = new Number();
                        list[i].Read(n.list[i]);
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    this._text = n._text;
                    // After Clear the flags are None, so this leaves exactly String.
                    typeFlag |= NumTypeFlagSet.String;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    // Fraction parts are copied raw: numerator writes lg, and denominator is a
                    // plain field.
                    this.numerator = n.numerator;
                    this.denominator = n.denominator;
                    this.typeFlag = NumTypeFlagSet.Fraction;
                }
                // ***************************************
                // Read a normal number                  *
                // ***************************************
                else if ((n.typeFlag & NumTypeFlagSet.Real) != 0)
                {
                    // Explicit source types are tested before the math mode, so a Real stays Real
                    // even in Decimal mode. Only values without one of these flags, such as Long,
                    // Index or Boolean, are converted by the mode branches below; for example, a
                    // Long 5 read in Decimal mode becomes Decimal 5 and loses its Long flag.
                    this.val = n.val;
                    this.typeFlag = NumTypeFlagSet.Real;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Decimal) != 0)
                {
                    this.dec = n.dec;
                    this.typeFlag = NumTypeFlagSet.Decimal;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Infinity) != 0)
                {
                    // big is read and assigned before exponent because the big setter clears
                    // exponent.
                    this.big = n.big;
                    this.exponent = n.exponent;
                    this.typeFlag = NumTypeFlagSet.Infinity;
                }
                else if ((n.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    // A new Complex is built from the parts, so the copy shares no ComplexNumber
                    // wrapper with n.
                    this.complex = new Complex(n.complex.Real, n.complex.Imaginary);
                    this.typeFlag = NumTypeFlagSet.Complex;
                }
                else if (Mode.mathMode == MathAccuracyMode.Double)
                {
                    this.val = n.val;
                    this.typeFlag = NumTypeFlagSet.Real;
                }
                else if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    this.dec = n.dec;
                    this.typeFlag = NumTypeFlagSet.Decimal;
                }
                else if (Mode.mathMode == MathAccuracyMode.BigNum)
                {
                    this.big = n.big;
                    this.exponent = n.exponent;
                    this.typeFlag = NumTypeFlagSet.Infinity;
                }
                // Only a source flagged exactly Boolean or exactly Endless reaches these branches.
                // The numeric flags set above are stripped and replaced, so the copy keeps that
                // special meaning.
                if (n.typeFlag == NumTypeFlagSet.Boolean)
                {
                    this.typeFlag &= ~(NumTypeFlagSet.Decimal | NumTypeFlagSet.Real | NumTypeFlagSet.Infinity);
                    this.typeFlag |= NumTypeFlagSet.Boolean;
                }
                else if (n.typeFlag == NumTypeFlagSet.Endless)
                {
                    this.typeFlag &= ~(NumTypeFlagSet.Decimal | NumTypeFlagSet.Real | NumTypeFlagSet.Infinity);
                    this.typeFlag |= NumTypeFlagSet.Endless;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(((int)(3025)).ToString("#:") + ex.Message);
            }
            if ((options & NumberOptionsFlagSet.debugInitialized) != 0 && DebugTools.debug != null)
                DebugTools.debug.SetTraceValue(this);

            if (n.unit != null)
                this.unit = n.unit.Clone();
            // mathClass is copied by reference. Since unit and mathClass share uniPtr, a source
            // holds at most one of them.
            if (n.mathClass != null)
                this.mathClass = n.mathClass;
        }
        /// <summary>
        /// Stores a decimal as Decimal whatever the math mode, after checking for a user break.
        /// </summary>
        public void ReadDecimal(decimal d)
        {
            if (UserBreak())
            {
                throw new Exception("User break");
            }
            Clear();
            dec = d;
            typeFlag = NumTypeFlagSet.Decimal;
        }
        /// <summary>
        /// Stores a double as Real whatever the math mode. Unlike Read(double), it does not turn
        /// infinity into Endless.
        /// </summary>
        public void ReadDouble(double d)
        {
            if (UserBreak())
            {
                throw new Exception("User break");
            }
            Clear();
            val = d;
            typeFlag = NumTypeFlagSet.Real;
        }
        /// <summary>
        /// Parses decimal text into BigNum digits and exponent. The dot is removed and exponent
        /// becomes its position minus the new length: "12.34" gives kma 2, digits "1234" and
        /// exponent 2 - 4 = -2, and "-1.5" gives digits -15 and exponent -1. Text without a dot, or
        /// with the dot first, is parsed unchanged, so ".5" reaches BigInteger.Parse with its dot
        /// and the parse error is reported.
        /// </summary>
        public void ReadBigNum(string s)
        {
            int kma = 0;
            try
            {
                Clear();
                kma = s.IndexOf('.');
                if (kma > 0)
                {
                    s = s.Substring(0, kma) + s.Substring(kma + 1);
                    this.exponent = kma - s.Length;
                }
                this._infinity = BigInteger.Parse(s);
                typeFlag = NumTypeFlagSet.Infinity;
            }
            catch (Exception ex)
            {
                // A parse failure is reported with the number 3026, formatted as digits and a
                // colon, in front of the exception message; the Number stays cleared.
                NumberErrors.UseErrorTextPos(((int)(3026)).ToString("#:") + ex.Message);
            }
        }
        /// <summary>
        /// Stores the string as is, without parsing it; the numeric getters parse it on demand.
        /// </summary>
        public void Read(string s)
        {
            Clear();
            _text = s;
            typeFlag = NumTypeFlagSet.String;
            if ((options & NumberOptionsFlagSet.debugInitialized) != 0 && DebugTools.debug.visible)
                DebugTools.debug.SetTraceValue(this);
        }
        /// <summary>
        /// Appending is allowed only on a String. For any other type an error is reported and the
        /// value is left unchanged.
        /// </summary>
        public void StrAppend(string s)
        {
            if ((this.typeFlag & NumTypeFlagSet.String) != 0)
            {
                this._text += s;
            }
            else
            {
                NumberErrors.UseErrorPos(EN.e221);
            }
        }
        /// <summary>
        /// Appends the raw _text of a, which is empty unless a is a String; ConnectString passes
        /// a.text for other types instead.
        /// </summary>
        public void StrAppend(Number a)
        {
            if ((this.typeFlag & NumTypeFlagSet.String) != 0)
            {
                this._text += a._text;
            }
            else
            {
                NumberErrors.UseErrorPos(EN.e221);
            }
        }
        /// <summary>
        /// Overwrites the elements of t1 in place with copies of n's elements at the same index.
        /// Positions beyond n's length become Nil, so t1 keeps its length: t1 [a, b, c] with n [x]
        /// gives [x, Nil, Nil].
        /// </summary>
        public void _ReplaceContent(ref Number t1, ref Number n)
        {
            for (int i = 0; i < t1.list.Count; i++)
            {
                if (i < n.list.Count)
                    t1.list[i].Read(n.list[i]);
                else
                    t1.list[i].SetNil();
            }
        }
        /// <summary>
        /// Replaces part of this list with n. A one-element list gets the n object itself, not a
        /// copy. A list of scalars copies n into position idx. A list of lists is walked downward,
        /// refilling one level at a time and descending into the first element of both sides.
        /// </summary>
        public void ReplaceContent(int idx, Number n)
        {
            if (this.list.Count == 1)
            {
                this.list[0] = n;
                return;
            }

            Number t = this.list[0];
            if (t.list == null)
            {
                this.list[idx].Read(n);
                return;
            }

            Number t1 = this.list[idx];
            while (t1.list != null)
            {
                this._ReplaceContent(ref t1, ref n);
                t1 = t1.list[0];
                // n is a value parameter, so moving it to n.list[0] changes only the local
                // reference, not the caller's.
                n = n.list[0];
            }
        }
        /// <summary>
        /// Adds a second representation without clearing: the old value and flag stay and the Real
        /// bit is ORed in, so which value a getter returns depends on its branch order.
        /// </summary>
        public void OverRead(double n)
        {
            this.real = n;
            typeFlag |= NumTypeFlagSet.Real;
        }
        public void OverRead(int n)
        {
            this.lg = n;
            typeFlag |= NumTypeFlagSet.Long;
        }
        public void OverRead(decimal n)
        {
            this.dc = n;
            typeFlag |= NumTypeFlagSet.Decimal;
        }
        /// <summary>
        /// Marks the value as an index by storing it in lg and ORing the Index flag; Index(Number)
        /// later reports it plus one.
        /// </summary>
        public void SetIndex(int a)
        {
            lg = a;
            typeFlag |= NumTypeFlagSet.Index;
        }
        #endregion
        #region Size
        /// <summary>
        /// Resizes list to len elements. Every slot gets a new empty Number, then the first
        /// min(len, old length) slots receive deep copies of the old elements. Growing from 3 to 5
        /// keeps the three values and adds two elements with flag None; shrinking drops the tail.
        /// typeFlag is not touched, and the Join methods overwrite the new slots with zeros.
        /// </summary>
        public void SetLength(int len)
        {
            List<Number> list = new List<Number>(new Number[len]);
            for (int n = 0; n < len; n++)
                list[n] = new Number();
            if (this.list != null)
            {
                for (int n = 0; n < Math.Min(len, this.list.Count); n++)
                    list[n].Read(this.list[n]);
                this.list = list;
            }
            this.list = list;
        }
        #endregion
        #endregion
        #region IsNull
        /// <summary>
        /// Tests for zero through the val getter, so a String "0" also counts as zero.
        /// </summary>
        public static bool IsNull(Number n)
        {
            return n.val == 0;
        }
        /// <summary>
        /// Type-aware zero test: each stored form is compared in its own type, Endless is never
        /// zero, and any other flag combination, such as String or Complex, gives false.
        /// </summary>
        public static bool XX_IsNull(Number n)
        {
            if ((n.typeFlag & NumTypeFlagSet.Real) != 0)
            {
                return (n.val == 0);
            }
            else if ((n.typeFlag & NumTypeFlagSet.Decimal) != 0)
            {
                return (n.dec == decimal.Zero);
            }
            else if ((n.typeFlag & NumTypeFlagSet.Infinity) != 0)
            {
                return (n._infinity.IsZero);
            }
            else if ((n.typeFlag & NumTypeFlagSet.Endless) != 0)
            {
                return false;
            }
            else if ((n.typeFlag & NumTypeFlagSet.Long) != 0)
            {
                return (n.nat == 0);
            }
            return false;
        }
        public static bool IsNotNull(Number n)
        {
            return !IsNull(n);
        }
        #endregion
        #region Compare
        /// <summary>
        /// Ordering used by List.Sort. A null argument sorts first. Undefined, Endless and String
        /// values compare equal to each other and below every plain number, so sorting [3, "x", 1]
        /// gives ["x", 1, 3]. Other values compare by dec in Decimal mode and by val otherwise,
        /// including BigNum mode.
        /// </summary>
        public int CompareTo(Number n)
        {
            if (n == null)
            {
                return 1;
            }
            else if ((this.typeFlag & (NumTypeFlagSet.Undefined | NumTypeFlagSet.Endless | NumTypeFlagSet.String)) != 0)
            {
                if ((n.typeFlag & (NumTypeFlagSet.Undefined | NumTypeFlagSet.Endless | NumTypeFlagSet.String)) != 0)
                    return 0;
                else return -1;
            }
            else if ((n.typeFlag & (NumTypeFlagSet.Undefined | NumTypeFlagSet.Endless | NumTypeFlagSet.String)) != 0)
            {
                return 1;
            }

            switch (Mode.mathMode)
            {
                case MathAccuracyMode.Double:
                    return this.val.CompareTo(n.val);
                case MathAccuracyMode.Decimal:
                    return this.dec.CompareTo(n.dec);
                default:
                    return this.val.CompareTo(n.val);
            }
        }
        #endregion
        #region Get  (n)
        // General
        public static bool UserBreak()
        {
            // When the background worker has a cancellation pending, reports the break as an error
            // and returns true; callers then throw or return false so the current computation
            // stops.
            if (bgWorker != null && bgWorker.CancellationPending)
            {
                NumberErrors.UseErrorPos(EN.e115);
                return true;
            }
            return false;
        }
        public string GetString()
        {
            string s = "";
            return s;
        }
        public string GetString(int radix, int Limit)
        {
            string s = "";
            return s;
        }
        public void GetString(int radix, int Limit, ref string nbase, ref int expo)
        {
        }
        public void GetString(int radix, int Limit, ref string nbase, ref string expo)
        {
        }
        #endregion
        // Memory related things
        public void CreateList(long len)
        {
            // Makes this a List of len new empty Numbers with flag None. The List<Number>(array)
            // constructor gives the list the right Count before the slots are filled, and len 0
            // gives an empty list.
            this.Clear();
            this.list = new List<Number>(new Number[len]);
            for (int i = 0; i < len; i++)
            {
                list[i] = new Number();
            }
            this.typeFlag = NumTypeFlagSet.List;
        }
        public void DestroyField()
        {
            if ((((int)NumTypeFlagSet.List) | ((int)this.typeFlag)) != 0)
            {
                this.list = null;
                this.typeFlag = NumTypeFlagSet.None;
            }
        }
        #region Superposition
        /// <summary>
        ///  SUPERPOSED - WITH DIFFERENTLY SIZED ARRAYS
        ///  A simple field will simple be added with another there will be no size conflicts
        ///  A multidimensional array a will be multiplied with a multidimensional array b.
        ///  If there are larger or smaller arrays, the result will be limited in the dimensions, because
        ///  a simple multiplication of array a and array b will give a result with the dimensions
        ///  of the array with the largest dimensions. This procedure will prevent that by limiting these dimension to the
        ///  dimensions of the smallest array.
        /// </summary>
        /// <param name="si"></param>
        public bool Superposed(Number a, Number b, OpId si)
        {
            // DimSizeA and DimSizeB hold the length of each operand's first element when that
            // element is itself a list, and 0 for a flat list. Both 0 means two 1-D lists; equal
            // non-zero sizes mean both are nested and are combined level by level; any other mix
            // is reported as an error.
            int DimSizeA = 0, DimSizeB = 0;
            bool done = false;
            if (a.list != null)
            {
                if (a.list.Count > 0)
                {
                    if (a.list[0].list != null)
                        DimSizeA = a.list[0].list.Count;
                    else DimSizeA = 0;
                }

            }
            if (b.list != null)
            {
                if (b.list.Count > 0)
                {
                    if (b.list[0].list != null)
                        DimSizeB = b.list[0].list.Count;
                    else DimSizeB = 0;
                }
            }
            /*********************************************
             * 1-D & 1-D                                 *
             *********************************************/
            if (DimSizeA == 0 && DimSizeB == 0)
            {
                DimSizeA = a.list.Count;
                DimSizeB = b.list.Count;
                // We limit the size of the testresult till the smallest (a or b) of them
                int MinimalSizeResult = Math.Min(DimSizeA, DimSizeB);
                list = new List<Number>(new Number[MinimalSizeResult]);
                for (int n = 0; n < MinimalSizeResult; n++)
                {
                    if (UserBreak())
                    {
                        // On a user break the method returns false with the remaining slots still
                        // null.
                        return false;
                    }
                    list[n] = new Number();
                    // An operator with no case in this switch leaves the element as an empty
                    // Number with flag None.
                    switch (si)
                    {
                        case OpId.Add:
                            list[n].Add(a.list[n], b.list[n]);
                            break;
                        case OpId.Sub:
                            list[n].Sub(a.list[n], b.list[n]);
                            break;
                        case OpId.Mul:
                            list[n].Mul(a.list[n], b.list[n]);
                            break;
                        case OpId.ShiftLeft:
                            list[n].ShiftLeft(a.list[n], b.list[n]);
                            break;
                        case OpId.ShiftRight:
                            list[n].ShiftRight(a.list[n], b.list[n]);
                            break;
                        case OpId.AndBit:
                            list[n].AndBit(a.list[n], b.list[n]);
                            break;
                        case OpId.OrBit:
                            list[n].OrBit(a.list[n], b.list[n]);
                            break;
                        case OpId.XorBit:
                            list[n].XorBit(a.list[n], b.list[n]);
                            break;
                        case OpId.Slash:
                            list[n].Slash(a.list[n], b.list[n]);
                            break;
                        case OpId.Div:
                            list[n].Div(a.list[n], b.list[n]);
                            break;
                        case OpId.Mod:
                            list[n].Mod(a.list[n], b.list[n]);
                            break;
                        case OpId.Exclude:
                            list[n].Excl(a.list[n], b.list[n]);
                            break;
                        case OpId.Include:
                            list[n].Incl(a.list[n], b.list[n]);
                            break;
                        case OpId.Power:
                            list[n].Power(a.list[n], b.list[n]);
                            break;
                        default:
                            break;
                    }
                }
                done = true;
            }
            else if (DimSizeA == DimSizeB)
            {
                /*********************************************
                 * n-D & n-D                                 *
                 *********************************************/
                list = new List<Number>(new Number[Math.Min(a.list.Count, b.list.Count)]);
                // Nested lists are paired row by row over the shorter outer length, recursing into
                // Superposed for each pair. The first failing row stops the loop.
                for (int n = 0; n < Math.Min(a.list.Count, b.list.Count); n++)
                {
                    list[n] = new Number();
                    done = list[n].Superposed(a.list[n], b.list[n], si);
                    typeFlag |= NumTypeFlagSet.List;
                    if (!done)
                        break;
                }
            }
            else
            {
                NumberErrors.UseErrorPos(EN.e177);
            }
            // The result is marked List in every branch, including the error branch.
            typeFlag = NumTypeFlagSet.List;
            return done;
        }

        #endregion
        #region Special case superpositions
        /// <summary>
        /// Combines scalar a with every element of list b, keeping b's length: 10 - [1, 2] gives
        /// [9, 8]. Elements of b that are themselves lists go through the same operator method,
        /// whose own Field call handles them recursively. An operator with no case here reports an
        /// error for each element.
        /// </summary>
        public bool FieldBOnly(Number a, Number b, OpId si)
        {
            list = new List<Number>(new Number[b.list.Count]);
            for (int i = 0; i < b.list.Count; i++)
            {
                if (UserBreak())
                {
                    return false;
                }
                list[i] = new Number();
                switch (si)
                {
                    case OpId.Add:
                        list[i].Add(a, b.list[i]);
                        break;
                    case OpId.Sub:
                        list[i].Sub(a, b.list[i]);
                        break;
                    case OpId.Mul:
                        list[i].Mul(a, b.list[i]);
                        break;
                    case OpId.Slash:
                        list[i].Slash(a, b.list[i]);
                        break;
                    case OpId.Div:
                        list[i].Div(a, b.list[i]);
                        break;
                    case OpId.Mod:
                        list[i].Mod(a, b.list[i]);
                        break;
                    case OpId.Power:
                        list[i].Power(a, b.list[i]);
                        break;
                    case OpId.AndBit:
                        list[i].AndBit(a, b.list[i]);
                        break;
                    case OpId.OrBit:
                        list[i].OrBit(a, b.list[i]);
                        break;
                    case OpId.XorBit:
                        list[i].XorBit(a, b.list[i]);
                        break;
                    case OpId.ShiftLeft:
                        list[i].ShiftLeft(a, b.list[i]);
                        break;
                    case OpId.ShiftRight:
                        list[i].ShiftRight(a, b.list[i]);
                        break;
                    case OpId.Include:
                        list[i].Incl(a, b.list[i]);
                        break;
                    case OpId.Exclude:
                        list[i].Excl(a, b.list[i]);
                        break;
                    default:
                        NumberErrors.UseErrorPos(EN.e190);
                        break;
                }
            }
            typeFlag = NumTypeFlagSet.List;
            return true;
        }
        /// <summary>
        /// Combines every element of list a with scalar b, keeping a's order: [1, 2] × 3 gives [3,
        /// 6]. The cases come in a different order from FieldBOnly but cover the same fourteen
        /// operators.
        /// </summary>
        public bool FieldAOnly(Number a, Number b, OpId si)
        {
            list = new List<Number>(new Number[a.list.Count]);
            for (int i = 0; i < a.list.Count; i++)
            {
                if (UserBreak())
                {
                    return false;
                }
                list[i] = new Number();
                switch (si)
                {
                    case OpId.Add:
                        list[i].Add(a.list[i], b);
                        break;
                    case OpId.AndBit:
                        list[i].AndBit(a.list[i], b);
                        break;
                    case OpId.Div:
                        list[i].Div(a.list[i], b);
                        break;
                    case OpId.Exclude:
                        list[i].Excl(a.list[i], b);
                        break;
                    case OpId.Include:
                        list[i].Incl(a.list[i], b);
                        break;
                    case OpId.Mod:
                        list[i].Mod(a.list[i], b);
                        break;
                    case OpId.Mul:
                        list[i].Mul(a.list[i], b);
                        break;
                    case OpId.OrBit:
                        list[i].OrBit(a.list[i], b);
                        break;
                    case OpId.Power:
                        list[i].Power(a.list[i], b);
                        break;
                    case OpId.ShiftLeft:
                        list[i].ShiftLeft(a.list[i], b);
                        break;
                    case OpId.ShiftRight:
                        list[i].ShiftRight(a.list[i], b);
                        break;
                    case OpId.Slash:
                        list[i].Slash(a.list[i], b);
                        break;
                    case OpId.Sub:
                        list[i].Sub(a.list[i], b);
                        break;
                    case OpId.XorBit:
                        list[i].XorBit(a.list[i], b);
                        break;
                    default:
                        NumberErrors.UseErrorPos(EN.e190);
                        break;
                }
            }
            typeFlag = NumTypeFlagSet.List;
            return true;
        }
        /// <summary>
        /// Outer product: element [i][j] of the result is a[i] op b[j], giving a.list.Count rows of
        /// b.list.Count elements; [1, 2] + [10, 20, 30] gives [[11, 21, 31], [12, 22, 32]]. Field
        /// reaches this only when both operands are flat lists and NumberTools.newDimension is
        /// true.
        /// </summary>
        public bool FieldAB(Number a, Number b, OpId si)
        {
            list = new List<Number>(new Number[a.list.Count]);
            for (int i = 0; i < a.list.Count; i++)
            {
                list[i] = new Number();
                list[i].list = new List<Number>(new Number[b.list.Count]);
                for (int j = 0; j < b.list.Count; j++)
                {
                    if (UserBreak())
                    {
                        return false;
                    }
                    list[i].list[j] = new Number();
                    switch (si)
                    {
                        case OpId.Add:
                            list[i].list[j].Add(a.list[i], b.list[j]);
                            break;
                        case OpId.Sub:
                            list[i].list[j].Sub(a.list[i], b.list[j]);
                            break;
                        case OpId.Mul:
                            list[i].list[j].Mul(a.list[i], b.list[j]);
                            break;
                        case OpId.Slash:
                            list[i].list[j].Slash(a.list[i], b.list[j]);
                            break;
                        case OpId.Div:
                            list[i].list[j].Div(a.list[i], b.list[j]);
                            break;
                        case OpId.Mod:
                            list[i].list[j].Mod(a.list[i], b.list[j]);
                            break;
                        case OpId.Power:
                            list[i].list[j].Power(a.list[i], b.list[j]);
                            break;
                        case OpId.AndBit:
                            list[i].list[j].AndBit(a.list[i], b.list[j]);
                            break;
                        case OpId.OrBit:
                            list[i].list[j].OrBit(a.list[i], b.list[j]);
                            break;
                        case OpId.XorBit:
                            list[i].list[j].XorBit(a.list[i], b.list[j]);
                            break;
                        case OpId.ShiftLeft:
                            list[i].list[j].ShiftLeft(a.list[i], b.list[j]);
                            break;
                        case OpId.ShiftRight:
                            list[i].list[j].ShiftRight(a.list[i], b.list[j]);
                            break;
                        case OpId.Include:
                            list[i].list[j].Incl(a.list[i], b.list[j]);
                            break;
                        case OpId.Exclude:
                            list[i].list[j].Excl(a.list[i], b.list[j]);
                            break;
                        default:
                            NumberErrors.UseErrorPos(EN.e190);
                            break;
                    }
                }
                // Each row is flagged List here; the elements inside already received their own
                // types from the operator calls.
                list[i].typeFlag = NumTypeFlagSet.List;
            }
            typeFlag = NumTypeFlagSet.List;
            return true;
        }
        #endregion
        /// <summary>
        /// Routes binary operations that involve lists. With a a list: a String b is an error; a
        /// list b goes to Superposed while NumberTools.newDimension is false; a nested a goes to
        /// FieldMultiLevelA; a remaining list b goes to FieldMultiLevelB or FieldAB; a scalar b
        /// goes to FieldAOnly. A scalar a with a list b goes to FieldBOnly. Returning false when
        /// neither operand is a list tells the caller to continue with scalar arithmetic.
        /// </summary>
        public bool Field(Number a, Number b, OpId si)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                //**************************
                // b = string
                //**************************

                if ((b.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    NumberErrors.UseErrorPos(EN.e215);
                    return false;
                }

                //************************************************
                // 150329 handle dimensions detected as lists
                //************************************************
                else if ((b.typeFlag & NumTypeFlagSet.List) != 0 && NumberTools.newDimension == false)
                    return Superposed(a, b, si);
                else if (a.list != null && a.list.Count != 0 && (a.list[0].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    return FieldMultiLevelA(a, b, si);
                }
                else if ((b.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    if (b.list != null && b.list.Count != 0 && (b.list[0].typeFlag & NumTypeFlagSet.List) != 0)
                    {
                        return FieldMultiLevelB(a, b, si);
                    }
                    else
                        return FieldAB(a, b, si);
                }
                else
                    return FieldAOnly(a, b, si);
            }
            else if ((b.typeFlag & NumTypeFlagSet.List) != 0)
                return FieldBOnly(a, b, si);
            return false;
        }
        /// <summary>
        /// Applies a one-argument function to every element of list a. When a is not this, a fresh
        /// list is allocated; when a is this, the existing slots are reused and only null slots get
        /// new Numbers. Elements that are lists recurse through the function's own Field call.
        /// </summary>
        public bool Field(Number a, OpId si)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                if (a != this)
                    list = new List<Number>(new Number[a.list.Count]);
                for (int i = 0; i < a.list.Count; i++)
                {
                    if (UserBreak())
                    {
                        return false;
                    }
                    if (list[i] == null)
                        list[i] = new Number();
                    // A function with no case in this switch, such as Gon, leaves its element as
                    // it was: a new empty Number when a is not this.
                    switch (si)
                    {
                        case OpId.Abs:
                            list[i].Abs(a.list[i]);
                            break;
                        case OpId.Add:
                            list[i].Add(a.list[i]);
                            break;
                        case OpId.ArcCos:
                            list[i].ArcCos(a.list[i]);
                            break;
                        case OpId.ArcSin:
                            list[i].ArcSin(a.list[i]);
                            break;
                        case OpId.ArcTan:
                            list[i].ArcTan(a.list[i]);
                            break;
                        case OpId.Ceil:
                            list[i].Ceil(a.list[i]);
                            break;
                        case OpId.Cos:
                            list[i].Cos(a.list[i]);
                            break;
                        case OpId.Cosh:
                            list[i].Cosh(a.list[i]);
                            break;
                        case OpId.Cot:
                            list[i].Cot(a.list[i]);
                            break;
                        case OpId.Deg:
                            list[i].Deg(a.list[i]);
                            break;
                        case OpId.Exp:
                            list[i].Exp(a.list[i]);
                            break;
                        case OpId.Floor:
                            list[i].Floor(a.list[i]);
                            break;
                        case OpId.Frac:
                            list[i].Frac(a.list[i]);
                            break;
                        case OpId.Int:
                            list[i].Int(a.list[i]);
                            break;
                        case OpId.Log:
                            list[i].Log(a.list[i]);
                            break;
                        case OpId.Log2:
                            list[i].Log2(a.list[i]);
                            break;
                        case OpId.Log8:
                            list[i].Log8(a.list[i]);
                            break;
                        case OpId.Log10:
                            list[i].Log10(a.list[i]);
                            break;
                        case OpId.Lg:
                            list[i].Lg(a.list[i]);
                            break;
                        case OpId.Log16:
                            list[i].Log16(a.list[i]);
                            break;
                        case OpId.Ln:
                            list[i].Ln(a.list[i]);
                            break;
                        case OpId.Not:
                            list[i].Not(a.list[i]);
                            break;
                        case OpId.Rad:
                            list[i].Rad(a.list[i]);
                            break;
                        case OpId.Rnd:
                            list[i].Rnd(a.list[i]);
                            break;
                        case OpId.Root:
                            list[i].Root(a.list[i]);
                            break;
                        case OpId.Round:
                            list[i].Round(a.list[i]);
                            break;
                        case OpId.Sign:
                            list[i].Sign(a.list[i]);
                            break;
                        case OpId.Sin:
                            list[i].Sin(a.list[i]);
                            break;
                        case OpId.Sinh:
                            list[i].Sinh(a.list[i]);
                            break;
                        case OpId.Sqr:
                            list[i].Sqr(a.list[i]);
                            break;
                        case OpId.Sqrt:
                            list[i].Sqrt(a.list[i]);
                            break;
                        case OpId.Trunc:
                            list[i].Trunc(a.list[i]);
                            break;
                        case OpId.Tan:
                            list[i].Tan(a.list[i]);
                            break;
                        case OpId.Tanh:
                            list[i].Tanh(a.list[i]);
                            break;
                        case OpId.Real:
                            list[i].Real(a.list[i]);
                            break;
                        case OpId.Imag:
                            list[i].Imag(a.list[i]);
                            break;
                        case OpId.Phase:
                            // OpId.Phase is served by Arg.
                            list[i].Arg(a.list[i]);
                            break;
                        case OpId.Magnitude:
                            list[i].Magnitude(a.list[i]);
                            break;
                        case OpId.Conjugate:
                            list[i].Conjugate(a.list[i]);
                            break;
                        case OpId.Imaginary:
                            list[i].Imaginary(a.list[i]);
                            break;
                    }
                    // Whenever this differs from a, each source slot of a.list is set to null once
                    // its result is written, so a's list holds only nulls afterwards. The unary
                    // callers pass a fresh copy when a was this.
                    if (this != a)
                        a.list[i] = null;
                }
                typeFlag = NumTypeFlagSet.List;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Concatenates as text when at least one side is a String. The left side's text comes
        /// first, and a non-string side is converted through its text getter, so 3 joined with "x"
        /// gives "3x". When neither side is a String, the method does nothing.
        /// </summary>
        public void ConnectString(Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.String) != 0)
            {
                Read(a);
                if ((b.typeFlag & NumTypeFlagSet.String) != 0)
                    StrAppend(b);
                else
                    StrAppend(b.text);
            }
            else if ((b.typeFlag & NumTypeFlagSet.String) != 0)
            {
                Read(a.text);
                if ((b.typeFlag & NumTypeFlagSet.String) != 0)
                    StrAppend(b);
                else
                    StrAppend(b.text);
            }
        }
        public static bool IsNull(double n)
        {
            return (n == 0);
        }
        public static bool IsNull(decimal n)
        {
            return (n == decimal.Zero);
        }
        /// <summary>
        /// Makes Result Endless when any flag in fs is Endless, and returns whether it did so,
        /// letting the caller stop. Callers pass the OR of both operands' flags, so Endless + 5
        /// gives Endless.
        /// </summary>
        public static bool CheckEndless(Number Result, NumTypeFlagSet fs)
        {
            if ((fs & NumTypeFlagSet.Endless) != 0)
            {
                SetEndless(Result);
                return true;
            }
            return false;
        }
        public bool CheckEndless(NumTypeFlagSet fs)
        {
            if ((fs & NumTypeFlagSet.Endless) != 0)
            {
                SetEndless();
                return true;
            }
            return false;
        }
        public static void SetEndless(Number Result)
        {
            // Read(0) clears the Number and zeroes the field for the current mode; the flag is
            // then replaced so that only Endless remains.
            Result.Read((long)0);
            Result.typeFlag = NumTypeFlagSet.Endless;
        }
        public void SetEndless()
        {
            this.Read((long)0);
            this.typeFlag = NumTypeFlagSet.Endless;
        }
        #region Boolean fractions
        /// <summary>
        /// Reduces a fraction by the greatest common divisor, found by repeatedly subtracting
        /// absolute values. For 6/4: 6 - 4 gives 2 against 4, then 4 - 2 gives 2 against 2; the
        /// values match, so the divisor is 2 and the result is 3/2. Signs stay where they were, so
        /// -6/4 becomes -3/2. A zero numerator is left alone.
        /// </summary>
        public static void CutFraction(Number n)
        {
            if (n.numerator != 0)
            {
                long high = 0;
                long rem1 = Math.Abs(n.numerator);
                long rem2 = Math.Abs(n.denominator);
                do
                {
                    if (rem1 == rem2 || rem2 == 0)
                        high = rem1;
                    else if (rem1 > rem2)
                        rem1 = rem1 - rem2;
                    else rem2 = rem2 - rem1;
                }
                while (high == 0);
                n.numerator /= high;
                n.denominator /= high;
            }
        }
        /// <summary>
        /// Adds when either operand is a fraction; a whole-number operand enters through nat, which
        /// truncates. 1/2 + 1/3 gives (1 × 3 + 1 × 2)/(2 × 3) = 5/6, and 1/2 + 2 gives (1 + 2 ×
        /// 2)/2 = 5/2. Returns false when neither is a fraction, so Add falls through to ordinary
        /// arithmetic.
        /// </summary>
        public static bool AddFraction(Number Result, Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    Result.numerator = a.numerator * b.denominator + b.numerator * a.denominator;
                    Result.denominator = a.denominator * b.denominator;
                }
                else
                {
                    Result.numerator = a.numerator + b.nat * a.denominator;
                    Result.denominator = a.denominator;
                }
            }
            else if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                Result.numerator = b.numerator + a.nat * b.denominator;
                Result.denominator = b.denominator;
            }
            else
                return false;
            // The result is reduced and flagged exactly Fraction, so its value lives only in
            // numerator and denominator.
            CutFraction(Result);
            Result.typeFlag = NumTypeFlagSet.Fraction;
            return true;
        }
        /// <summary>
        /// Subtracts with the same layout as AddFraction: 1/2 - 1/3 gives (3 - 2)/6 = 1/6, and 5/2
        /// - 1 gives (5 - 1 × 2)/2 = 3/2. Returns false when neither operand is a fraction.
        /// </summary>
        public static bool SubFraction(Number Result, Number a, Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    Result.numerator = a.numerator * b.denominator - b.numerator * a.denominator;
                    Result.denominator = a.denominator * b.denominator;
                }
                else
                {
                    Result.numerator = a.numerator - b.nat * a.denominator;
                    Result.denominator = a.denominator;
                }
            }
            else if ((b.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                Result.numerator = b.numerator - a.nat * b.denominator;
                Result.denominator = b.denominator;
            }
            else
                return false;
            CutFraction(Result);
            Result.typeFlag = NumTypeFlagSet.Fraction;
            return true;
        }
        /// <summary>
        /// Multiplies numerators and denominators, then reduces: 2/3 × 3/4 gives 6/12 and then 1/2.
        /// A whole-number side multiplies only the numerator.
        /// </summary>
        public static bool MulFraction(Number Result, Number a, Number b)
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
                Result.numerator = b.numerator * a.nat;
                Result.denominator = b.denominator;
            }
            else
                return false;
            CutFraction(Result);
            Result.typeFlag = NumTypeFlagSet.Fraction;
            return true;
        }
        /// <summary>
        /// Division as a fraction. Unlike the other fraction helpers it never returns false: two
        /// plain numbers become a.nat over b.nat, so with fractions enabled 7 / 2 yields 7/2 and
        /// Slash's zero and mode checks are not reached. 1/2 ÷ 3/4 gives 4/6 and then 2/3.
        /// </summary>
        public static bool SlashFraction(Number Result, Number a, Number b)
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
        #endregion
        /// <summary>
        /// Replaces the non-complex operand with a complex built from its val, writing back through
        /// ref. Callers invoke it only when at least one side is complex, so when a is not complex,
        /// b already is and only a needs converting.
        /// </summary>
        private void ConvertToComplex(ref Number a, ref Number b)
        {
            if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
            {
                if ((b.typeFlag & NumTypeFlagSet.Complex) == 0)
                {
                    Number tz = new Number();
                    tz.complex = (Complex)b.val;
                    b = tz;
                }
            }
            else
            {
                Number tz = new Number();
                tz.complex = (Complex)a.val;
                a = tz;
            }
        }
        #region Arithmetics
        /// <summary>
        /// Stores the sum of a and b in this, with the steps in a fixed order. Operands equal to
        /// this are copied first, so writing the result cannot change an input midway. Field then
        /// handles lists, and a pending error stops the work. Fractions (when enabled), Endless and
        /// complex numbers come next, then the math-mode switch. The unit is set last because every
        /// value setter clears it; the fraction, Endless and complex paths return before reaching
        /// that line.
        /// </summary>
        public void Add(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            if (Field(a, b, OpId.Add))
                return;
            // When NumberErrors.IsError() reports true, the method returns before computing
            // anything.
            if (NumberErrors.IsError())
                return;
            try
            {
                if (Mode.IsFractionEnabled && Number.AddFraction(this, a, b))
                    return;
                if (CheckEndless(this, a.typeFlag | b.typeFlag))
                    return;
                // The flags are combined as int so one mask test detects a complex value on either
                // side.
                if (((((int)a.typeFlag | (int)b.typeFlag)) & ((int)(NumTypeFlagSet.Complex))) != 0)
                {
                    ConvertToComplex(ref a, ref b);
                       this.Read(a.complex + b.complex);
                       return;
                }

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = a.val + b.val;
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = a.dec + b.dec;
                        break;
                    case MathAccuracyMode.BigNum:
                        // In BigNum mode, this is passed to BigNumber.BigAdd as the target,
                        // together with both operands.
                        BigNumber.BigAdd(this, a, b);
                        break;
                }

                this.unit = Units.UnitTools.CreateUnit(a, b, OpId.Add);

            }
            catch (Exception ex)
            {
                // Exceptions from conversions or library calls are reported with their message,
                // leaving this in whatever state it had reached.
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// The double is first read into a Number in the current math mode, so in Decimal mode
        /// Add(x, 0.1) adds a Decimal.
        /// </summary>
        public void Add(Number a, double b)
        {
            if (this == a)
                a = new Number(this);
            Number n = new Number();
            n.Read(b);
            Add(a, n);
        }
        public void Add(Number a, decimal b)
        {
            if (this == a)
                a = new Number(this);
            Number n = new Number();
            n.Read(b);
            Add(a, n);
        }
        public void Add(Number a)
        {
            // Adds a to this in place; new Number(this) gives the two-operand form a copy of the
            // old value to read from.
            Add(new Number(this), a);
        }

        /// <summary>
        /// Difference a - b, following the same order of checks as Add; the unit is derived for
        /// OpId.Sub.
        /// </summary>
        public void Sub(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            if (Field(a, b, OpId.Sub))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (Mode.IsFractionEnabled && Number.SubFraction(this, a, b))
                    return;
                if (CheckEndless(this, a.typeFlag | b.typeFlag))
                    return;
                if (((((int)a.typeFlag | (int)b.typeFlag)) & ((int)(NumTypeFlagSet.Complex))) != 0)
                {
                    ConvertToComplex(ref a, ref b);
                    this.Read(a.complex - b.complex);
                    return;
                }

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = a.val - b.val;
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = a.dec - b.dec;
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigSub(this, a, b);
                        break;
                }

                this.unit = Units.UnitTools.CreateUnit(a, b, OpId.Sub);

            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Number-minus-double helper; SVariance uses it to subtract 1 from a count in Double mode.
        /// </summary>
        public void Sub(Number a, double b)
        {
            if (this == a)
                a = new Number(this);
            Number n = new Number();
            n.Read(b);
            Sub(a, n);
        }
        /// <summary>
        /// Decimal counterpart, used by SVariance in Decimal mode so that the 1 stays exact.
        /// </summary>
        public void Sub(Number a, decimal b)
        {
            if (this == a)
                a = new Number(this);
            Number n = new Number();
            n.Read(b);
            Sub(a, n);
        }
        public void Sub(Number a)
        {
            // Subtracts a from this in place, reading the old value from a copy.
            Sub(new Number(this), a);
        }

        /// <summary>
        /// Product a × b with the same check order as Add. When both operands are lists and
        /// newDimension is true, Field produces an outer product; see FieldAB.
        /// </summary>
        public void Mul(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            if (Field(a, b, OpId.Mul))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (Mode.IsFractionEnabled && Number.MulFraction(this, a, b))
                    return;
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;
                if (((((int)a.typeFlag | (int)b.typeFlag)) & ((int)(NumTypeFlagSet.Complex))) != 0)
                {
                    ConvertToComplex(ref a, ref b);
                    this.Read(a.complex * b.complex);
                    return;
                }

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = a.val * b.val;
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = a.dec * b.dec;
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigMul(this, a, b);
                        break;
                }
                this.unit = Units.UnitTools.CreateUnit(a, b, OpId.Mul);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Real division a / b. With fractions enabled, SlashFraction handles every operand pair
        /// once the list and error checks have passed. Otherwise a zero divisor in the active mode
        /// (0 for double, 0.0m for decimal, zero digits for BigNum) makes the result Endless rather
        /// than throwing, and no unit is set.
        /// </summary>
        public void Slash(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            if (Field(a, b, OpId.Slash))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (Mode.IsFractionEnabled && Number.SlashFraction(this, a, b))
                    return;
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;
                if (((((int)a.typeFlag | (int)b.typeFlag)) & ((int)(NumTypeFlagSet.Complex))) != 0)
                {
                    ConvertToComplex(ref a, ref b);
                    this.Read(a.complex / b.complex);
                    return;
                }
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        if (b.val != 0)
                            this.val = a.val / b.val;
                        else
                        {
                            this.SetEndless();
                            return;
                        }
                        break;
                    case MathAccuracyMode.Decimal:
                        if (b.dec != 0.0m)
                            this.dec = a.dec / b.dec;
                        else
                        {
                            this.SetEndless();
                            return;
                        }
                        break;
                    case MathAccuracyMode.BigNum:
                        // Reading b.big can also rewrite b.exponent when b is not an Infinity
                        // value, so this zero test has that side effect.
                        if (!b.big.IsZero)
                            BigNumber.BigSlash(this, a, b);
                        else
                        {
                            this.SetEndless();
                            return;
                        }
                        break;
                }
                this.unit = Units.UnitTools.CreateUnit(a, b, OpId.Slash);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Integer division. In Double and Decimal modes both operands are truncated through nat
        /// and cast to int, and Math.DivRem returns the quotient truncated toward zero: 7 div 2
        /// gives 3, and -7 div 2 gives -3. The result is stored through nat, so it is a Long. A
        /// zero divisor gives Endless, and fractions are not considered.
        /// </summary>
        public void Div(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            if (Field(a, b, OpId.Div))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        if (b.nat != 0) {
                            int q;
                            // The remainder in q is not needed here; Mod uses the same call to get
                            // the remainder.
                            nat = Math.DivRem((int)a.nat, (int)b.nat, out q);
                        }
                        else
                        {
                            this.SetEndless();
                            return;
                        }
                        break;
                    case MathAccuracyMode.BigNum:
                        if (!b.big.IsZero)
                            BigNumber.BigDivRem(this, a, b);
                        else
                        {
                            this.SetEndless();
                            return;
                        }
                        break;
                }
                this.unit = Units.UnitTools.CreateUnit(a, b, OpId.Div);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Remainder of integer division, taking the sign of the dividend like C#'s % operator: 7
        /// mod 3 gives 1, and -7 mod 3 gives -1. Operands are truncated through nat first, and a
        /// zero divisor gives Endless.
        /// </summary>
        public void Mod(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            if (Field(a, b, OpId.Mod))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        if (b.nat != 0) {
                            int rest;
                            Math.DivRem((int)a.nat, (int)b.nat, out rest);
                            nat = rest;
                        }
                        else
                        {
                            this.SetEndless();
                            return;
                        }
                        break;
                    case MathAccuracyMode.BigNum:
                        if (!b.big.IsZero)
                            BigNumber.BigMod(this, a, b);
                        else
                        {
                            this.SetEndless();
                            return;
                        }
                        break;
                }
                this.unit = Units.UnitTools.CreateUnit(a, b, OpId.Mod);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        #endregion
        #region Functions
        /// <summary>
        /// e raised to a, computed as Math.Pow(Math.E, a.val) and stored through Read, which
        /// converts the double result to the current mode; complex input uses Complex.Exp.
        /// </summary>
        public void Exp(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Exp))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(System.Numerics.Complex.Exp(a.complex));
                else
                    this.Read(System.Math.Pow(Math.E, a.val));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// a raised to b. A complex value on either side sends the work to Complex.Pow. Otherwise
        /// Double and Decimal modes both compute in double and Read converts the result back, so 2
        /// ^ 10 gives 1024 in either mode. In BigNum mode, this is passed to BigNumber.BigPower as
        /// the target.
        /// </summary>
        public void Power(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            if (Field(a, b, OpId.Power))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    if ((b.typeFlag & NumTypeFlagSet.Complex) != 0)
                        this.Read(Complex.Pow(a.complex, b.complex));
                    else
                        this.Read(Complex.Pow(a.complex, b.val));
                    return;
                }
                else if ((b.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(Complex.Pow(a.val, b.complex));
                    return;
                }

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        // Math.Pow returns NaN for a negative base with a non-integer exponent,
                        // which Read stores as a Real NaN; an infinite result becomes Endless.
                        this.Read(System.Math.Pow(a.val, b.val));
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigPower(this, a, b);
                        break;
                }
                this.unit = Units.UnitTools.CreateUnit(a, b, OpId.Power);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Square of a, computed as a × a in the active mode, or as Complex.Pow(a, 2) for complex
        /// input. The unit is derived as for multiplying a by itself.
        /// </summary>
        public void Sqr(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Sqr))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(System.Numerics.Complex.Pow(a.complex, 2));
                else
                {
                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                            this.val = a.val * a.val;
                            break;
                        case MathAccuracyMode.Decimal:
                            this.dec = a.dec * a.dec;
                            break;
                        case MathAccuracyMode.BigNum:
                            BigNumber.BigMul(this, a, a);
                            break;
                    }
                }
                this.unit = Units.UnitTools.CreateUnit(a, a, OpId.Mul);

            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Square root through Math.Sqrt for non-negative reals and Complex.Sqrt for complex input;
        /// no unit is derived.
        /// </summary>
        public void Sqrt(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Sqrt))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.complex = System.Numerics.Complex.Sqrt(a.complex);
                else if (a.val >= 0)
                    this.val = System.Math.Sqrt(a.val);
                else
                {
                    // A negative real gives a purely imaginary result. Complex.Pow(-9, 0.5) yields
                    // a tiny real part from rounding plus 3i, and the next line keeps only the
                    // imaginary part, giving exactly 3i.
                    this.complex = System.Numerics.Complex.Pow(new Complex(a.val, 0), 0.5);
                    this.complex = new Complex(0, this.complex.Imaginary);
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Square root computed as a power of 0.5, with the same handling of negative reals as
        /// Sqrt.
        /// </summary>
        public void Root(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Root))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.complex = System.Numerics.Complex.Pow(a.complex, 0.5);
                else if (a.val >= 0)
                    this.val = System.Math.Pow(a.val, 0.5);
                else
                {
                    this.complex = System.Numerics.Complex.Pow(new Complex(a.val, 0), 0.5);
                    this.complex = new Complex(0, this.complex.Imaginary);
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Power that rejects a list exponent with an error and maps a list base element by element
        /// into a new list, recursing for nested lists. Scalar non-complex work in Double and
        /// Decimal modes is handed to Power; BigNum mode goes straight to BigNumber.BigPower.
        /// </summary>
        public void _Power(Number a, Number b)
        {
            if (this == a) a = new Number(this); 
            if (this == b) b = new Number(this); 

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                NumberErrors.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box);
                return;
            }
            else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    list[i]._Power(a.list[i], b);
                }
                return;
            }

            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    if ((b.typeFlag & NumTypeFlagSet.Complex) != 0)
                        this.Read(System.Numerics.Complex.Pow(a.complex, b.complex));
                    else
                        this.Read(System.Numerics.Complex.Pow(a.complex, b.val));
                    return;
                }

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        // Does Complex support.
                        this.Power(a, b);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigPower(this, a, b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Function-call form of _Power; RealTools.ParameterCounter must accept exactly two
        /// arguments.
        /// </summary>
        public bool Pow(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            _Power(n[0], n[1]);
            return true;
        }
        /// <summary>
        /// Truncation toward zero: 2.7 gives 2, and -2.7 gives -2. In BigNum mode the digits are
        /// truncated by BigNumber.BigTrunc and the exponent becomes 0.
        /// </summary>
        public void Trunc(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Trunc))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = Math.Truncate(a.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = Math.Truncate(a.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        this.big = BigNumber.BigTrunc(a.big, a.exponent);
                        this.exponent = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Absolute value; a complex input becomes its magnitude as a real. In BigNum mode the sign
        /// is dropped from the digits, and the exponent is copied after big because the big setter
        /// clears it.
        /// </summary>
        public void Abs(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Abs))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(System.Numerics.Complex.Abs(a.complex));
                else
                {
                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                            this.val = Math.Abs(a.val);
                            break;
                        case MathAccuracyMode.Decimal:
                            this.dec = Math.Abs(a.dec);
                            break;
                        case MathAccuracyMode.BigNum:
                            this.big = BigInteger.Abs(a.big);
                            this.exponent = a.exponent;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Integer part, taken as the floor for non-negative values and the ceiling for negative
        /// ones, which is truncation toward zero: 2.7 gives 2, and -2.7 gives -2. In BigNum mode
        /// the exponent stays 0 after the big setter clears it.
        /// </summary>
        public void Int(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Int))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        if (a.val >= 0)
                            this.val = Math.Floor(a.val);
                        else
                            this.val = Math.Ceiling(a.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        if (a.dec >= decimal.Zero)
                            this.dec = Math.Floor(a.dec);
                        else
                            this.dec = Math.Ceiling(a.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        this.big = BigNumber.BigTrunc(a.big, a.exponent);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Fractional part a - trunc(a), which carries the sign of a: 2.75 gives 0.75, and -2.75
        /// gives -0.75.
        /// </summary>
        public void Frac(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Frac))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = a.val - Math.Truncate(a.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = a.dec - Math.Truncate(a.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigFrac(this, a);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Largest whole number not above a: -2.5 gives -3.
        /// </summary>
        public void Floor(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Floor))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = Math.Floor(a.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = Math.Floor(a.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigFloor(this, a);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Smallest whole number not below a: -2.5 gives -2, and 2.1 gives 3.
        /// </summary>
        public void Ceil(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Ceil))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = Math.Ceiling(a.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = Math.Ceiling(a.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigCeil(this, a);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Math.Round without a MidpointRounding argument rounds halves to the nearest even number,
        /// so 2.5 gives 2, 3.5 gives 4 and -2.5 gives -2.
        /// </summary>
        public void Round(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Round))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = Math.Round(a.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = Math.Round(a.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigRound(this, a);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Random whole number from Mode.random.Next(max), which returns a value from 0 up to but
        /// not including max: a of 6 gives 0 to 5, and a of 0 gives 0. A negative a makes Next
        /// throw, and the catch reports it.
        /// </summary>
        public void Rnd(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Rnd))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = Mode.random.Next((int)a.nat);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = Mode.random.Next((int)a.nat);
                        break;
                    case MathAccuracyMode.BigNum:
                        this.big = Mode.random.Next((int)a.nat);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Fills a list with random draws, choosing the branch by this's own type. A list this with
        /// a flat list a gets a.list.Count values, while a Real or Decimal this draws one value as
        /// Rnd does.
        /// </summary>
        public void URnd(Number a)
        {
            if (this == a) a = new Number(this);
            long c = 0;
            Number n2 = new Number();
            if ((this.typeFlag & NumTypeFlagSet.List) != 0)
            {
                if (a.list[0].list == null)
                {
                    // 1-D
                    n2 = new Number();
                    n2.Max(a);
                    // The upper bound is at least Count, so the draw range scales with both
                    // the list length and its largest value.
                    c = Math.Max(a.list.Count, n2.nat);
                    this.Clear();
                    this.CreateList(a.list.Count);
                    for (int i = 0; i < a.list.Count; i++)
                    {
                        bool done = false;
                        while (!done)
                        {
                            // The loop redraws until the value differs, by FEqual, from every
                            // earlier one. Because c is at least the list length, the range 0 to c
                            // - 1 holds enough distinct values for the loop to finish. For a = [5,
                            // 2, 9], c = max(3, 9) = 9, and three distinct values from 0 to 8 are
                            // chosen.
                            n2.Read(c);
                            this.list[i].Rnd(n2);
                            done = true;
                            // ensure unique values
                            for (int j = 0; j < i; j++)
                                if (FEqual(this.list[j], this.list[i]))
                                {
                                    done = false;
                                    break;
                                }
                        }
                    }
                    n2 = null;
                }
                else
                {
                    NumberErrors.UseErrorPos(EN.e189);
                }
            }
            else if ((this.typeFlag & NumTypeFlagSet.Real) != 0)
            {
                this.Rnd(a);
            }
            else if ((this.typeFlag & NumTypeFlagSet.Decimal) != 0)
            {
                this.Rnd(a);
            }
            else if (((this.typeFlag & NumTypeFlagSet.String) != 0) && a.val == 0)
            {
                Number n3 = new Number();
                n3.Read(a.val);
                this.Rnd(n3);
                n3 = null;
            }
        }
        /// <summary>
        /// Sign of a as -1, 0 or 1. Math.Sign throws ArithmeticException for a NaN double, and the
        /// catch reports it. In BigNum mode the sign of the digits is used and the exponent is
        /// reset.
        /// </summary>
        public void Sign(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Sign))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = Math.Sign(a.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = (decimal)Math.Sign(a.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        this.big = (System.Numerics.BigInteger)a.big.Sign;
                        this.exponent = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Smaller of two values; it returns false only when both are lists. In BigNum mode the
        /// comparison goes through ALessB, and the winner is copied whole by Read.
        /// </summary>
        public bool MinValue(Number a, Number b)
        {
            if (a.list != null && b.list != null)
                return false;

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            try
            {
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = Math.Min(a.val, b.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = Math.Min(a.dec, b.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        if (Number.ALessB(a, b))
                            this.Read(a);
                        else
                            this.Read(b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Larger of two values; Endless on either side makes the result Endless. The
        /// non-short-circuit | runs both checks, and each one that matches sets this to Endless.
        /// </summary>
        public bool MaxValue(Number a, Number b)
        {
            if (a.list != null && b.list != null)
                return false;

            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            try
            {
                if (CheckEndless(a.typeFlag) | CheckEndless(b.typeFlag))
                {
                    SetEndless(this);
                    return true;
                }

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = Math.Max(a.val, b.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = Math.Max(a.dec, b.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        if (Number.ALessB(a, b))
                            this.Read(b);
                        else
                            this.Read(a);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Converts degrees to radians whatever Mode.triMode says: 180 gives π. BigNum mode
        /// converts through double, so the result carries only double precision.
        /// </summary>
        public void Rad(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Rad))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if (this.typeFlag == NumTypeFlagSet.None)
                    this.Read((long)0);
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = (Number.DegreeToRadian(a.val));
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = (Number.DegreeToRadian(a.dec));
                        break;
                    case MathAccuracyMode.BigNum:
                        Number n1 = BigNumber.DoubleToInfinity(Number.DegreeToRadian(a.val));
                        this.big = n1.big;
                        this.exponent = n1.exponent;
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Converts radians to degrees (π gives 180), with the same BigNum handling as Rad.
        /// </summary>
        public void Deg(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Deg))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                
                if (this.CheckEndless(a.typeFlag))
                    return;
                if (this.typeFlag == NumTypeFlagSet.None)
                    this.Read((long)0);
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = (Number.RadianToDegree(a.val));
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = (Number.RadianToDegree(a.dec));
                        break;
                    case MathAccuracyMode.BigNum:
                        Number n1 = BigNumber.DoubleToInfinity(Number.RadianToDegree(a.val));
                        this.big = n1.big;
                        this.exponent = n1.exponent;
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Converts radians to gradians: π gives 200.
        /// </summary>
        public void Gon(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Gon))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {

                if (this.CheckEndless(a.typeFlag))
                    return;
                if (this.typeFlag == NumTypeFlagSet.None)
                    this.Read((long)0);
                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = (Number.RadianToGradian(a.val));
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = (Number.RadianToGradian(a.dec));
                        break;
                    case MathAccuracyMode.BigNum:
                        Number n1 = BigNumber.DoubleToInfinity(Number.RadianToGradian(a.val));
                        this.big = n1.big;
                        this.exponent = n1.exponent;
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Conversion helpers: 180 degrees and 200 gradians both equal π radians.
        /// </summary>
        public static double DegreeToRadian(double angle)
        {
            return Math.PI * angle / 180.0;
        }
        public static double RadianToDegree(double angle)
        {
            return angle * (180.0 / Math.PI);
        }
        public static double RadianToGradian(double angle)
        {
            return angle * (200.0 / Math.PI);
        }
        public static double GradianToRadian(double angle)
        {
            return Math.PI * angle / 200.0;
        }
        /// <summary>
        /// The decimal versions cast Math.PI to decimal. An explicit double-to-decimal conversion
        /// keeps at most 15 significant digits, so these results are no more exact than the double
        /// versions.
        /// </summary>
        public static decimal DegreeToRadian(decimal angle)
        {
            return ((decimal)Math.PI * angle) / 180.0m;
        }
        public static decimal RadianToDegree(decimal angle)
        {
            return angle * (180.00000000000000000000000000m / (decimal)Math.PI);
        }
        public static decimal RadianToGradian(decimal angle)
        {
            return angle * (200.000000000000000000000000000m / (decimal)Math.PI);
        }
        public static decimal GradianToRadian(decimal angle)
        {
            return ((decimal)Math.PI * angle) / 200m;
        }

        /// <summary>
        /// Converts a degree value to the units of Mode.triMode. For radians it converts directly;
        /// for gradians it goes to radians and then through Gon, so 90 degrees gives 100 gradians.
        /// In degree mode the copy is returned unchanged, and a null argument gives null.
        /// </summary>
        public static Number DegreeToActual(Number d)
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
                    n.Rad(d);
                return n;
            }
            return null;
        }
        /// <summary>
        /// Inverse of DegreeToActual: gradians are scaled by 360/400, so 100 gives 90, and radians
        /// go through Deg.
        /// </summary>
        public static Number ActualToDegee(Number n)
        {
            Number d = new Number(n);
            if (Mode.triMode == TriMode.gradian)
            {
                d.Slash(n, new Number(400.0));
                d.Mul(d, new Number(360.0));
            }
            else if (Mode.triMode == TriMode.radian)
                d.Deg(n);
            return d;
        }
        /// <summary>
        /// Sine of an angle given in degrees, independent of Mode.triMode.
        /// </summary>
        public void SinFromDegree(double v)
        {
            Read(Math.Sin(DegreeToRadian(v)));
        }
        public void SinFromDegree(Number n)
        {
            this.Read(System.Math.Sin(DegreeToRadian(n.val)));
        }
        /// <summary>
        /// Converts a radian result into the current angle mode. Gradians come from degrees divided
        /// by 0.9, so π/2 gives 90 degrees and then 100 gradians.
        /// </summary>
        public double RadianToTrimode(double v)
        {
            if (Mode.triMode == TriMode.degrees)
                v = RadianToDegree(v);
            else if (Mode.triMode == TriMode.gradian)
            {
                v = RadianToDegree(v);
                v /= 0.9;
            }
            return v;
        }
        /// <summary>
        /// Inverse of RadianToTrimode: 100 gradians × 0.9 = 90 degrees = π/2.
        /// </summary>
        public double TrimodeToRadian(double v)
        {
            if (Mode.triMode == TriMode.degrees)
                v = DegreeToRadian(v);
            else if (Mode.triMode == TriMode.gradian)
            {
                v *= 0.9;
                v = DegreeToRadian(v);
            }
            return v;
        }
        /// <summary>
        /// Sine with the argument in the current angle mode; complex arguments use Complex.Sin
        /// without conversion.
        /// </summary>
        public void Sin(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Sin))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Sin(a.complex));
                    return;
                }

                // Floating-point sine of π leaves a residue, so Sin of 180 in degree mode gives
                // about 1.2e-16 rather than 0.
                double v = System.Math.Sin(TrimodeToRadian(a.val));
                this.Read(v);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Hyperbolic sine; the argument passes through TrimodeToRadian, just as Sin's does.
        /// </summary>
        public void Sinh(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Sinh))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Sinh(a.complex));
                    return;
                }
                this.Read(System.Math.Sinh(TrimodeToRadian(a.val)));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Cosine in the current angle mode. Exact angles of ±90 and ±270 degrees, or ±100 and ±300
        /// gradians, return 0 directly, because Math.Cos(π/2) gives about 6.1e-17 instead of 0.
        /// </summary>
        public void Cos(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Cos))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Cos(a.complex));
                    return;
                }
                double v = a.val;

                if (Mode.triMode == TriMode.degrees)
                {
                    if (Math.Abs(v) == 90 || Math.Abs(v) == 270)
                    {
                        this.Read((long)0);
                        return;
                    }
                    v = DegreeToRadian(v);
                }
                else if (Mode.triMode == TriMode.gradian)
                {
                    if (Math.Abs(v) == 100 || Math.Abs(v) == 300)
                    {
                        this.Read((long)0);
                        return;
                    }
                    v *= 0.9;
                    v = DegreeToRadian(v);
                }
                this.Read(Math.Cos(v));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Arcsine. Inputs in [-1, 1] give a real angle in the current angle mode, so 0.5 gives 30
        /// in degree mode. Inputs outside that range give the complex result of Complex.Asin, which
        /// stays in radians.
        /// </summary>
        public void ArcSin(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.ArcSin))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Asin(a.complex));
                    return;
                }
                double v = a.val;

                if (v <= 1 && v >= -1)
                {
                    v = System.Math.Asin(v);
                    v = RadianToTrimode(v);
                    this.Read(v);
                }
                else
                    this.Read(System.Numerics.Complex.Asin(a.val));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Arccosine with the same rules as ArcSin: 0.5 gives 60 in degree mode, and values outside
        /// [-1, 1] give a complex result in radians.
        /// </summary>
        public void ArcCos(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.ArcCos))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Acos(a.complex));
                    return;
                }
                double v = a.val;

                if (v <= 1 && v >= -1)
                {
                    v = System.Math.Acos(v);
                    v = RadianToTrimode(v);
                    this.Read(v);
                }
                else
                    this.Read(System.Numerics.Complex.Acos(a.val));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Arctangent. Atan2(v, 1) equals Atan(v), so 1 gives π/4, or 45 in degree mode.
        /// </summary>
        public void ArcTan(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.ArcTan))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Atan(a.complex));
                    return;
                }

                double v = a.val;
                
                v = System.Math.Atan2(v, 1);
                v = RadianToTrimode(v);
                this.Read(v);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }

        /// <summary>
        /// Hyperbolic cosine; the argument is converted from the current angle mode inline, the
        /// same way TrimodeToRadian does.
        /// </summary>
        public void Cosh(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Cosh))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Cosh(a.complex));
                    return;
                }

                double v = a.val;
                
                if (Mode.triMode == TriMode.degrees)
                    v = DegreeToRadian(v);

                else if (Mode.triMode == TriMode.gradian)
                {
                    v *= 0.9;
                    v = DegreeToRadian(v);
                }
                this.Read(Math.Cosh(v));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Cotangent, computed as 1 / tan in the current angle mode. A zero argument gives Endless;
        /// the zero test runs before angle conversion, which is sound because zero is zero in every
        /// unit. Complex input uses the reciprocal of Complex.Tan.
        /// </summary>
        public void Cot(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Cot))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.complex = System.Numerics.Complex.Reciprocal(System.Numerics.Complex.Tan(a.complex));
                else
                {
                    double v = a.val;
                    if (!IsNull(v))
                    {
                        if (Mode.triMode == TriMode.degrees)
                            v = DegreeToRadian(v);
                        else if (Mode.triMode == TriMode.gradian)
                        {
                            v *= 0.9;
                            v = DegreeToRadian(v);
                        }

                        v = 1 / Math.Tan(v);
                        this.Read(v);
                    }
                    else
                        this.SetEndless();
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Tangent in the current angle mode. Near π/2, Math.Tan returns a very large finite number
        /// (about 1.6e16) rather than infinity, so Read stores a plain value, not Endless.
        /// </summary>
        public void Tan(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Tan))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Tan(a.complex));
                    return;
                }

                this.Read(System.Math.Tan(TrimodeToRadian(a.val)));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        /// <summary>
        /// Hyperbolic tangent, with the argument converted from the current angle mode.
        /// </summary>
        public void Tanh(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Tanh))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Tanh(a.complex));
                    return;
                }

                this.Read(System.Math.Tanh(TrimodeToRadian(a.val)));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }

        /// <summary>
        /// Three-way comparison used by all relational methods. Two Strings compare through
        /// string.CompareTo, which is culture-sensitive. Otherwise Decimal mode compares dec,
        /// Double mode compares val, and BigNum mode aligns exponents. A String compared with a
        /// number is handled numerically, so its text must parse.
        /// </summary>
        public static int Compare(Number a, Number b)
        {
            int res = 0;
            if ((a.typeFlag & b.typeFlag & NumTypeFlagSet.String) != 0)
            {
                res = a.text.CompareTo(b.text);
            }
            else if (Mode.mathMode == MathAccuracyMode.Decimal)
            {
                if (a.dec > b.dec)
                    res = 1;
                if (a.dec < b.dec)
                    res = -1;
                
            }    
            else if (Mode.mathMode == MathAccuracyMode.Double)
            {
                if (a.val > b.val)
                    res = 1;
                if (a.val < b.val)
                    res = -1;
            }
            else if (Mode.mathMode == MathAccuracyMode.BigNum)
            {
                // Both BigInteger parts are brought to the smaller exponent before they are
                // compared, so operands with different exponents can be compared.
                BigInteger aLargest = a.big;
                BigInteger bLargest = b.big;
                // For a = 125 × 10^-2 and b = 13 × 10^-1 the common exponent is -2, b's digits
                // become 130, and the result is -1 because 1.25 < 1.30.
                int common = Math.Min(a.exponent, b.exponent);
                aLargest *= BigInteger.Pow(10, a.exponent - common);
                bLargest *= BigInteger.Pow(10, b.exponent - common);
                res = BigInteger.Compare(aLargest, bLargest);
            }
            return res;
        }
        public static bool AGreaterB(Number a, Number b)
        {
            return Compare(a, b) > 0;
        }
        public static bool ALessB(Number a, Number b)
        {
            return Compare(a, b) < 0;
        }
        public static bool AGreaterEqualB(Number a, Number b)
        {
            return Compare(a, b) >= 0;
        }
        public static bool ALessEqualB(Number a, Number b)
        {
            return Compare(a, b) <= 0;
        }
        public static bool FEqual(Number a, Number b)
        {
            return Compare(a, b) == 0;
        }
        public static bool FNotEqual(Number a, Number b)
        {
            return Compare(a, b) != 0;
        }
        public void EqualList(Number a, Number b, int col)
        {
            this.Read(a);
            int j = 0;
            if (this.list.Count > 0)
            {
                if (this.list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j], b) != 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }

                }
                else if (this.list[0].list.Count > 0 && this.list[0].list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j].list[Math.Max(col, 0)], b) != 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }
                }
                else
                    NumberErrors.SetErrorMsg(EN.e232, a.col, a.row, a.box);

                if (this.list.Count == 0)
                {
                    this.SetNil();
                }
            }
        }
        public void Equal(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (((((int)a.typeFlag | (int)b.typeFlag)) & ((int)(NumTypeFlagSet.Complex))) != 0)
            {
                ConvertToComplex(ref a, ref b);
                bool cornycorn = a.complex == b.complex;
                if (cornycorn == true)
                    this.Read(1);
                else
                    this.Read(0);

                typeFlag = NumTypeFlagSet.Boolean | NumTypeFlagSet.Real;
                return;
            }
            else if (a.list != null)
            {
                EqualList(a, b, -1);
                return;
            }
            else if (b.list != null)
            {
                EqualList(b, a, -1);
                return;
            }
            else if (Number.Compare(a, b) == 0)
                this.Read(1);
            else
                this.Read(0);
            this.typeFlag |= NumTypeFlagSet.Boolean;
        }
        public void NotEqualList(Number a, Number b, int col)
        {
            this.Read(a);
            int j = 0;
            if (this.list.Count > 0)
            {
                if (this.list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j], b) == 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }

                }
                else if (this.list[0].list.Count > 0 && this.list[0].list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j].list[Math.Max(col, 0)], b) == 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }
                }
                else
                    NumberErrors.SetErrorMsg(EN.e232, a.col, a.row, a.box);

                if (this.list.Count == 0)
                {
                    this.SetNil();
                }
            }
        }
        public void NotEqual(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            
            if (a.list != null)
            {
                NotEqualList(a, b, -1);
                return;
            }
            else if (b.list != null)
            {
                NotEqualList(b, a, -1);
                return;
            }
            else if (Number.Compare(a, b) == 0)
                this.Read(0);
            else
                this.Read(1);
            this.typeFlag |= NumTypeFlagSet.Boolean;
        }
        public void GreaterThanList(Number a, Number b, int col)
        {
            this.Read(a);
            int j = 0;
            if (this.list.Count > 0)
            {
                if (this.list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j], b) <= 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }

                }
                else if (this.list[0].list.Count > 0 && this.list[0].list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j].list[Math.Max(col, 0)], b) <= 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }
                }
                else
                    NumberErrors.SetErrorMsg(EN.e232, a.col, a.row, a.box);

                if (this.list.Count == 0)
                {
                    this.SetNil();
                }
            }
        }
        public void GreaterThan(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            
            if (a.list != null)
            {
                GreaterThanList(a, b, -1);
                return;
            }
            else if (b.list != null)
            {
                LessThanList(b, a, -1);
                return;
            }
            else if (Number.Compare(a, b) > 0)
                this.Read(1);
            else
                this.Read(0);
            this.typeFlag |= NumTypeFlagSet.Boolean;
        }
        public void LessThanList(Number a, Number b, int col)
        {
            this.Read(a);
            int j = 0;
            if (this.list.Count > 0)
            {
                if (this.list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j], b) >= 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }

                }
                else if (this.list[0].list.Count > 0 && this.list[0].list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j].list[Math.Max(col, 0)], b) >= 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }
                }
                else
                    NumberErrors.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                if (this.list.Count == 0)
                {
                    this.SetNil();
                }
            }
        }
        public void LessThan(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            
            if (a.list != null)
            {
                LessThanList(a, b, -1);
                return;
            }
            else if (b.list != null)
            {
                GreaterThanList(b, a, -1);
                return;
            }
            else if (Number.Compare(a, b) < 0)
                this.Read(1);
            else
                this.Read(0);
            this.typeFlag |= NumTypeFlagSet.Boolean;
        }
        public void GreaterEqualList(Number a, Number b, int col)
        {
            this.Read(a);
            int j = 0;
            if (this.list.Count > 0)
            {
                if (this.list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j], b) < 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }

                }
                else if (this.list[0].list.Count > 0 && this.list[0].list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j].list[Math.Max(col, 0)], b) < 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }
                }
                else
                    NumberErrors.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                if (this.list.Count == 0)
                {
                    this.SetNil();
                }
            }
        }
        public void GreaterEqual(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            
            if (a.list != null)
            {
                GreaterEqualList(a, b, -1);
                return;
            }
            else if (b.list != null)
            {
                LessEqualList(b, a, -1);
                return;
            }
            else if (Number.Compare(a, b) >= 0)
                this.Read(1);
            else
                this.Read(0);
            this.typeFlag |= NumTypeFlagSet.Boolean;
        }
        public void LessEqualList(Number a, Number b, int col)
        {
            this.Read(a);
            int j = 0;
            if (this.list.Count > 0)
            {
                if (this.list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j], b) > 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }

                }
                else if (this.list[0].list.Count > 0 && this.list[0].list[0].list == null)
                {
                    while (j < this.list.Count)
                    {
                        if (Number.Compare(this.list[j].list[Math.Max(col, 0)], b) > 0)
                        {
                            this.list.RemoveAt(j);
                        }
                        else j++;
                    }
                }
                else
                    NumberErrors.SetErrorMsg(EN.e232, a.col, a.row, a.box);
                if (this.list.Count == 0)
                {
                    this.SetNil();
                }
            }
        }
        public void LessEqual(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            
            if (a.list != null)
            {
                LessEqualList(a, b, -1);
                return;
            }
            else if (b.list != null)
            {
                GreaterEqualList(b, a, -1);
                return;
            }
            else if (Number.Compare(a, b) <= 0)
                this.Read(1);
            else
                this.Read(0);
            this.typeFlag |= NumTypeFlagSet.Boolean;
        }
        public void Log10(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Log10))
                return;
            if (this.CheckEndless(a.typeFlag))
                return;
            try
            {
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Log10(a.complex));
                    return;
                }
                if (IsNotNull(a))
                {
                    switch (Mode.mathMode)
                    {
                        case MathAccuracyMode.Double:
                        case MathAccuracyMode.Decimal:
                            this.Read(System.Math.Log(a.val, 10));
                            break;
                        case MathAccuracyMode.BigNum:
                            this.Read(System.Numerics.BigInteger.Log10(a.big) + a.exponent);
                            break;
                    }
                }
                else
                    this.SetEndless();
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void Log(Number a)
        {

            if (this == a) a = new Number(this);
            if (Field(a, OpId.Log))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Log(a.complex, 10));
                    return;
                }

                if (IsNotNull(a))
                {
                    this.Read(System.Math.Log(a.val, 10));
                }
                else
                    this.SetEndless();
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void Lg(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Lg))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Log(a.complex, 10));
                    return;
                }

                if (IsNotNull(a))
                {
                    this.Read(System.Math.Log(a.val, 10));
                }
                else
                    this.SetEndless();
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void Log2(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Log2))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Log(a.complex, 2));
                    return;
                }

                if (IsNotNull(a))
                {
                    this.Read(System.Math.Log(a.val, 2));
                }
                else
                    this.SetEndless();
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void Log8(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Log8))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Log(a.complex, 8));
                    return;
                }

                if (IsNotNull(a))
                {
                    this.Read(System.Math.Log(a.val, 8));
                }
                else
                    this.SetEndless();
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void Log16(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Log16))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Log(a.complex, 16));
                    return;
                }

                if (IsNotNull(a))
                {
                    this.Read(System.Math.Log(a.val, 16));
                }
                else
                    this.SetEndless();
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void Ln(Number a)
        {
            if (this == a) a = new Number(this);

            if (Field(a, OpId.Ln))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    this.Read(System.Numerics.Complex.Log(a.complex));
                    return;
                }

                if (IsNotNull(a))
                {
                    this.Read(System.Math.Log(a.val));
                }
                else
                    this.SetEndless();
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        #endregion
        #region Binary operations
        public void Not(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Not))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                        this.val = ~(int)System.Math.Truncate(a.val);
                        break;
                    case MathAccuracyMode.Decimal:
                        this.dec = ~(int)System.Math.Truncate(a.dec);
                        break;
                    case MathAccuracyMode.BigNum:
                        this.big = ~BigNumber.BigTrunc(a.big, a.exponent);
                        this.exponent = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void Incl(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                NumberErrors.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box);
                return;
            }
            else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    list[i].Incl(a.list[i], b);
                }
                return;
            }

            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        if (b.nat > 0 && b.nat < 32)
                            nat = (int)a.nat | (1 << ((int)b.nat - 1));
                        else
                            NumberErrors.UseErrorPos(EN.e423);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigInclude(this, a, b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public bool Incl(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            Incl(n[0], n[1]);
            return true;
        }
        public void Excl(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                NumberErrors.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box);
                return;
            }
            else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    list[i].Excl(a.list[i], b);
                }
                return;
            }

            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        if (b.nat > 0 && b.nat < 32)
                        {
                            int bit = 1 << ((int)b.nat - 1);
                            nat = a.nat & ~bit;
                        }
                        else
                            NumberErrors.UseErrorPos(EN.e423);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigExclude(this, a, b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public bool Excl(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            Excl(n[0], n[1]);
            return true;
        }
        public void Imbed(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                NumberErrors.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box);
                return;
            }
            else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    list[i].Imbed(a.list[i], b);
                }
                return;
            }

            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        if (b.nat > 0 && b.nat < 32)
                        {
                            int bit = 1 << ((int)b.nat - 1);
                            if ((a.nat & bit) == 0)
                                this.nat = 0;
                            else
                                this.nat = 1;
                        }
                        else
                            NumberErrors.UseErrorPos(EN.e423);
                        break;
                    case MathAccuracyMode.BigNum:
                        Number n2 = new Number();
                        n2.nat = 1 << ((int)b.nat - 1);
                        Number n1 = new Number();
                        BigNumber.BigBitAnd(n1, a, n2);
                        if (n1.nat == 0)
                            this.nat = 0;
                        else
                            this.nat = 1;
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public bool Imbed(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            Imbed(n[0], n[1]);
            return true;
        }
        public void ShiftLeft(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                NumberErrors.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box);
                return;
            }
            else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    list[i].ShiftLeft(a.list[i], b);
                }
                return;
            }

            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        // Werk niet in geval overflow, wat hier waarschijnlijk met een decimal het geval zou zijn.
                        if (b.nat >= 0 && b.nat < 31)
                            nat = (int)a.nat << (int)b.nat;
                        else
                            NumberErrors.UseErrorPos(EN.e423);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigShiftLeft(this, a, b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public bool Shl(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            ShiftLeft(n[0], n[1]);
            return true;
        }
        public void ShiftRight(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if ((b.typeFlag & NumTypeFlagSet.List) != 0)
            {
                NumberErrors.SetErrorMsg(EN.e163, b.col + 1, b.row, this.box);
                return;
            }
            else if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    list[i].ShiftRight(a.list[i], b);
                }
                return;
            }

            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        // Werk niet in geval overflow, wat hier waarschijnlijk met een decimal het geval zou zijn.
                        if (b.nat >= 0 && b.nat < 31)
                            nat = (int)a.nat >> (int)b.nat;
                        else
                            NumberErrors.UseErrorPos(EN.e423);
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigShiftRight(this, a, b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public bool Shr(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            ShiftRight(n[0], n[1]);
            return true;
        }
        public void AndBit(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (Field(a, b, OpId.AndBit))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        nat = a.nat & b.nat;
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigBitAnd(this, a, b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void OrBit(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (Field(a, b, OpId.OrBit))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        nat = a.nat | b.nat;
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigBitOr(this, a, b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public void XorBit(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (Field(a, b, OpId.XorBit))
                return;
            if (NumberErrors.IsError())
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag | b.typeFlag))
                    return;

                switch (Mode.mathMode)
                {
                    case MathAccuracyMode.Double:
                    case MathAccuracyMode.Decimal:
                        nat = a.nat ^ b.nat;
                        break;
                    case MathAccuracyMode.BigNum:
                        BigNumber.BigBitXOr(this, a, b);
                        break;
                }
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
#endregion
        #region Statistics
        public void Sort_(int column, bool text)
        {
            if (column < 1 && this.list.Count > 0 && this.list[0].list != null)
            {
                for (int i = 0; i < this.list.Count; i++)
                {
                    list[i].Sort_(column, text);
                }
                return;
            }
            // *******************************
            // One-dimensional
            // *******************************
            else if (this.list[0].list == null)
            {
                this.list.Sort();
            }
            // *******************************
            // Two-dimensional
            // *******************************
            else
            {
                this.list.Sort(new ColumnComparer(column-1));
            }
        }
        public void Sort(Number a, int column)
        {
            a.Sort_(column, false);
            Read(a);
        }
        public bool Sort(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
                return false;
            Number a = n[0];
            int column;
            if (n.Count == 2)
                column = (int)n[1].nat;
            else
                column = -1;
            if (this == a) a = new Number(this);
            Sort(a, column);
            return true;
        }
        public void DSort_(int column, bool text)
        {
            if (column < 1 && this.list.Count > 0 && this.list[0].list != null)
            {
                for (int i = 0; i < this.list.Count; i++)
                {
                    list[i].DSort_(column, text);
                }
            }
            // *******************************
            // One-dimensional
            // *******************************
            else if (this.list[0].list == null)
            {
                this.list.Sort(new InversComparer());
            }
             // *******************************
             // Two-dimensional
             // *******************************
            else
            {
                this.list.Sort(new InverseColumnComparer(column - 1));
            }
        }
        public void DSort(Number a, int column)
        {
            a.DSort_(column, false);
            Read(a);
        }
        public bool DSort(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
                return false;
            Number a = n[0];
            int column;
            if (n.Count == 2)
                column = (int)n[1].nat;
            else
                column = -1;
            if (this == a) a = new Number(this);
            DSort(a, column);
            return true;
        }
        public bool Text(List<Number> n)
        {
            if (n.Count == 1 && n[0].list != null)
                _Text(n[0].list);
            else
                _Text(n);
            return true;
        }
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
        public void TextSort_(int column)
        {
            if (column < 1 && this.list.Count > 0 && this.list[0].list != null)
            {
                for (int i = 0; i < this.list.Count; i++)
                {
                    list[i].TextSort_(column);
                }
            }
            // *******************************
            // One-dimensional
            // *******************************
            else if (this.list[0].list == null)
            {
                this.list.Sort(new TextComparer());
            }
            // *******************************
            // Two-dimensional
            // *******************************
            else
            {
                this.list.Sort(new ColumnTextComparer(column-1));
            }
        }
        public void TextSort(Number a, int column)
        {
            a.TextSort_(column);
            Read(a);
        }
        public bool TextSort(List<Number> n)
        {
            if (RealTools.ParameterCounter(n, 1, 2))
            {
                Number a = n[0];
                int column;
                if (n.Count == 2)
                    column = (int)n[1].nat;
                else
                    column = -1;
                if (this == a) a = new Number(this);
                TextSort(a, column);
                return true;
            }
            return false;
        }
        public void TextDSort_(int column)
        {
            if (column < 1 && this.list.Count > 0 && this.list[0].list != null)
            {
                for (int i = 0; i < this.list.Count; i++)
                {
                    list[i].TextDSort_(column);
                }
            }
            // *******************************
            // One-dimensional
            // *******************************
            else if (this.list[0].list == null)
            {
                this.list.Sort(new InverseTextComparer());
            }
            // *******************************
            // Two-dimensional
            // *******************************
            else
            {
                this.list.Sort(new InverseColumnTextComparer(column - 1));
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
                Number a = n[0];
                int column;
                if (n.Count == 2)
                    column = (int)n[1].nat;
                else
                    column = -1;
                if (this == a) a = new Number(this);
                TextDSort(a, column);
                return true;
            }
            return false;
        }
        private void Count_(Number a)
        {

            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Count_(a.list[i]);
                }
                else
                    this.dec++;
            }
        }
        public void Count(Number a)
        {
            if (this == a) a = new Number(this);
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Clear();
                Read(0);
                Count_(a);
            }
            else
                Read(1);
        }
        public void Index(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                if ((a.typeFlag & NumTypeFlagSet.Index) != 0)
                {
                    this.Read(a.nat + 1);
                        return;
                }
                NumberErrors.UseErrorPos(EN.e491);
            }
            else
                NumberErrors.UseErrorPos(EN.e490);
        }
        public void Dim(Number a)
        {
            if (this == a) a = new Number(this);
            this.Read((long)(a.GetDimensions()));
        }
        
        public int GetDimensions()
        {
            Number T = new Number(this);
            int count = 0;
            while (T.list != null)
            {
                T = T.list[0];
                count++;
            }
            return count;
        }
        private static long Cols_(Number a)
        {
            int j = 0;
            if (a.list != null)
                j = a.list[0].list.Count;
            else
                NumberErrors.UseErrorPos(EN.e159);
            return j;
        }
        public void Cols(Number a)
        {
            if (this == a) a = new Number(this);
            Read(Number.Cols_(a));
        }
        public void Rows(Number a)
        {
            if (this == a) a = new Number(this);
            Read(a.list.Count);
        }
        public static long Rows_(Number a)
        {
            return a.list.Count;
        }
        public void DTime(Number a)
        {
            if (this == a) a = new Number(this);
            long dim = a.GetDimensions();
            if (dim == 1 && a.list.Count == 6)
            {
                DateTime dt = new DateTime((int)a.list[0].nat, (int)a.list[1].nat, (int)a.list[2].val, (int)a.list[3].val, (int)a.list[4].val, (int)a.list[5].val);
                Read(dt.Ticks);
            }
            else if (dim == 0 && a.val == 0)
            {
                DateTime dt = DateTime.Now;
                Read(dt.Ticks);
            }
            else
                NumberErrors.UseErrorPos(EN.e218);
        }
        public void DTimeF(Number a)
        {
            if (this == a) a = new Number(this);
            DateTime dt = new DateTime();
            if (a.nat == 0)
            {
                dt = DateTime.Now;
            }
            else
                dt = new DateTime(a.nat);
            this.CreateList(6);
            this.list[0].Read(dt.Year);
            this.list[1].Read(dt.Month);
            this.list[2].Read(dt.Day);
            this.list[3].Read(dt.Hour);
            this.list[4].Read(dt.Minute);
            this.list[5].Read(dt.Second);
        }
        public bool Join(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            this.Join(n[0], n[1]);
            return true;
        }
        #region Join
        public void Join(Number a, Number b)
        {
            Clear();
            if (a.list == null || b.list == null)
            {
                NumberErrors.UseErrorPos(EN.e175);
                return;
            }
            if (a.list[0].list == null && b.list[0].list == null)
            {
                Join11(a, b);
                return;
            }
            if (a.list[0].list != null && b.list[0].list == null)
            {
                Join21(a, b);
                return;
            }
            if (a.list[0].list == null && b.list[0].list != null)
            {
                Join12(a, b);
                return;
            }
            if (a.list[0].list != null && b.list[0].list != null)
            {
                this.Join22(a, b);
                return;
            }
            NumberErrors.UseErrorPos(EN.e166);
        }

        private void Join11(Number a, Number b)
        {
            int size1 = a.list.Count;
            int size2 = b.list.Count;

            int maxsize = Math.Max(size1, size2);

            this.list = new List<Number>(new Number[2]);
            list[0] = new Number();
            list[1] = new Number();

            list[0].Read(a);
            list[1].Read(b);
            typeFlag = NumTypeFlagSet.List;

            if (size1 < maxsize)
            {
                list[0].SetLength(maxsize);
                for (int n=size1; n < maxsize; n++)
                {
                    list[0].list[n] = new Number();
                    list[0].list[n].Read(0d);
                }
                return;
            }
            if (size2 < maxsize)
            {
                list[1].SetLength(maxsize);
                for (int n = size2; n < maxsize; n++)
                {
                    list[1].list[n] = new Number();
                    list[1].list[n].Read(0);
                }
            }
        }
        private void Join21(Number a, Number b)
        {
            if (a.list[0].list[0].list == null)
            {
                this.list = new List<Number>(new Number[a.list.Count + 1]);
                for (int n = 0; n < a.list.Count; n++)
                {
                    list[n] = new Number();
                    if (b.list.Count > a.list[0].list.Count)
                    {
                        list[n].Read(a.list[n]);
                        list[n].SetLength(b.list.Count);
                        for (int i=a.list[0].list.Count; i < b.list.Count; i++)
                        {
                            list[n].list[i] = new Number();
                            list[n].list[i].Read(0);
                        }
                    }
                    else
                        list[n].Read(a.list[n]);
                }
                list[list.Count - 1] = new Number();
                list[list.Count - 1].Read(b);
                typeFlag = NumTypeFlagSet.List;

                if (b.list.Count < a.list[0].list.Count)
                {
                    list[list.Count - 1].SetLength(a.list[0].list.Count);
                    for (int i = b.list.Count; i < a.list[0].list.Count; i++)
                    {
                        list[list.Count - 1].list[i] = new Number();
                        list[list.Count - 1].list[i].Read(0);
                    }
                }

                return;
            }
            NumberErrors.UseErrorPos(EN.e166);
        }
        private void Join12(Number a, Number b)
        {
            if (b.list[0].list[0].list == null)
            {
                this.list = new List<Number>(new Number[b.list.Count + 1]);
                list[0] = new Number();
                list[0].Read(a);
                typeFlag = NumTypeFlagSet.List;
                if (a.list.Count < b.list[0].list.Count)
                {
                    list[0].SetLength(b.list[0].list.Count);
                    for (int n = a.list.Count; n < b.list[0].list.Count; n++)
                    {
                        list[0].list[n] = new Number();
                        list[0].list[n].Read(0);
                    }
                }
                for (int n = 1; n <= b.list.Count; n++)
                {
                    list[n] = new Number();
                    if (b.list[0].list.Count < a.list.Count)
                    {
                        list[n].Read(b.list[n - 1]);
                        list[n].SetLength(a.list.Count);
                        for (int i = b.list[0].list.Count; i < a.list.Count; i++)
                        {
                            list[n].list[i] = new Number();
                            list[n].list[i].Read(0);
                        }
                    }
                    else
                        list[n].Read(b.list[n - 1]); 
                }
                return;
            }
            NumberErrors.UseErrorPos(EN.e166);
        }
        private void Join22(Number a, Number b)
        {
            if (a.list[0].list[0].list == null && b.list[0].list[0].list == null)
            {
                int n1 = a.list.Count;
                int n2 = b.list.Count;
                this.list = new List<Number>(new Number[n1 + n2]);
                typeFlag = NumTypeFlagSet.List;
                for (int n = 0; n < a.list.Count; n++)
                {
                    list[n] = new Number();
                    list[n].Read(a.list[n]);
                }
                for (int n = n1; n < this.list.Count; n++)
                {
                    this.list[n] = new Number();
                    this.list[n].Read(b.list[n - n1]);
                }
                if (a.list[0].list.Count < b.list[0].list.Count)
                {
                    for (int n = 0; n < a.list.Count; n++)
                    {
                        list[n].SetLength(b.list[0].list.Count);
                        for (int m = a.list[n].list.Count; m < b.list[0].list.Count; m++)
                        {
                            list[n].list[m] = new Number();
                            list[n].list[m].Read(0);
                        }
                    }
                }
                if (a.list[0].list.Count > b.list[0].list.Count)
                {
                    for (int n = a.list.Count; n < this.list.Count; n++)
                    {
                        list[n].SetLength(a.list[0].list.Count);
                        for (int m = b.list[0].list.Count; m < a.list[0].list.Count; m++)
                        {
                            list[n].list[m] = new Number();
                            list[n].list[m].Read(0);
                        }
                    }
                }
                return;
            }
            NumberErrors.UseErrorPos(EN.e166);
        }
        #endregion

        public void Fill(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                this.CreateList(a.list.Count);
                if (a.list[0].list == null)
                {
                    for (int i = 0; i < list.Count; i++)
                        list[i].Read(b);
                }
                else
                    for (int i = 0; i < a.list.Count; i++)
                        list[i].Fill(a.list[i], b);
            }
            else
                this.Read(b);
        }
        public bool Fill(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            Number a = n[0];
            Number b = n[1];
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            Fill(a, b);
            return true;
        }
        // Flat can only be used if you know that all columns have the same number of rows
        public bool Flat(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 1))
                return false;
            Number a = n[0];
            if (a.list == null || a.list.Count == 0 || a.list[0].list == null)
            {
                NumberErrors.SetErrorMsg(EN.e230, a.col + 1, a.row, a.box);
                return false;
            }
            this.CreateList(0);
            foreach (Number column in a.list)
                foreach (Number row in column.list)
                    this.list.Add(new Number(row));
            return true;
        }
        public void ReadListVal(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
                ReadListVal(a.list[0]);
            else
                this.Read(a);
        }
        public void Min_(Number a)
        {
            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Min_(a.list[i]);
                }
                else if (AGreaterB(this, a.list[i]))
                    Read(a.list[i]);
                if (NumberErrors.IsError())
                    return;
            }
        }
        public void Min(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.Clear();
                ReadListVal(a);
                Min_(a);    
            }
            else
                Read(a);
        }
        public bool Min(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
                return false;
            if (n.Count == 1)
            {
                if (n[0].list == null)
                {
                    NumberErrors.UseErrorPos(EN.e229);
                    return false;
                }
                Min(n[0]);
                return true;
            }
            else if (n.Count == 2)
            {
                if (n[0].list != null || n[1].list != null)
                {
                    NumberErrors.UseErrorPos(EN.e163);
                    return false;
                }
                if (Number.Compare(n[0], n[1]) < 0)
                    Read(n[0]);
                else
                    Read(n[1]);
                return true;
            }
            return false;
        }
        
        private void Max_(Number a)
        {
            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                    Max_(a.list[i]);
                else if (ALessB(this, a.list[i]))
                    Read(a.list[i]);
                if (NumberErrors.IsError())
                    return;
            }
        }
        public void Max(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                Clear();
                ReadListVal(a);
                Max_(a);
            }
            else
                Read(a);
        }
        public bool Max(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
                return false;
            if (n.Count == 1)
            {
                if (n[0].list == null)
                {
                    NumberErrors.UseErrorPos(EN.e229);
                    return false;
                }
                Max(n[0]);
                return true;
            }
            else if (n.Count == 2)
            {
                if (n[0].list != null || n[1].list != null)
                {
                    NumberErrors.UseErrorPos(EN.e163);
                    return false;
                }
                if (Number.Compare(n[0], n[1]) > 0)
                    Read(n[0]);
                else
                    Read(n[1]);
                return true;
            }
            return false;
        }
        private void ClipExec(Number a, Number min, Number max)
        {
            if (Number.Compare(a, min) < 0)
            {
                Read(min);
                return;
            }
            else if (Number.Compare(a, max) > 0)
            {
                Read(max);
                return;
            }
            Read(a);
        }
        public void _Clip(Number a, Number min, Number max)
        {
            if (this == a) a = new Number(this);
            if ((min.typeFlag & NumTypeFlagSet.List) != 0)
                NumberErrors.SetErrorMsg(EN.e163, min.col + 1, min.row, this.box);
            if ((max.typeFlag & NumTypeFlagSet.List) != 0)
                NumberErrors.SetErrorMsg(EN.e163, max.col + 1, max.row, this.box);
            try
            {
                if ((a.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    this.CreateList(a.list.Count);
                    for (int i = 0; i < a.list.Count; i++)
                    {
                        if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                            list[i]._Clip(a.list[i], min, max);
                        else
                            list[i].ClipExec(a.list[i], min, max);
                    }
                }
                else
                    this.ClipExec(a, min, max);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        public bool Clip(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 3))
                return false;
            Number min = new Number(-1.0d);
            Number max = new Number(1.0d);
            Number a = n[0];
            if (n.Count > 1)
                min.Read(n[1]);
            if (n.Count > 2)
                max.Read(n[2]);
            _Clip(a, min, max);
            return true;
        }
        public bool New(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
                return false;
            Number a = n[0];
            if (a.list != null)
            {
                NumberErrors.UseErrorPos(EN.e163);
                return false;
            }
            this.CreateList((int)a.nat);
            if (n.Count > 1)
            {
                for (int i = 0; i < a.nat; i++)
                    list[i] = new Number(n[1]);
            }
            return true;
        }
        public bool Insert(Number v, int ix, Number ins)
        {
            int kma = Math.Max(ix-1, 0);
            kma = Math.Min(kma, v.list != null ? v.list.Count : 0);
            if (v.list == null)
            {
                NumberErrors.UseErrorPos(EN.e229);
                return false;
            }
            else if (v.GetDimensions() > 2)
            {
                NumberErrors.UseErrorPos(EN.e229);
                return false;
            }
            if (ins.list != null)
            {
                if (ins.list.Count > 0 && ins.list[0].list != null)
                {
                    if (v.list.Count > 0 && v.list[0].list != null)
                    {
                        if (v.list[0].list.Count != ins.list[0].list.Count)
                        {
                            NumberErrors.UseErrorPos(EN.e230);
                            return false;
                        }
                        v.list.InsertRange(kma, ins.list);
                    }
                    else
                    {
                        NumberErrors.UseErrorPos(EN.e230);
                        return false;
                    }
                }
                else if (v.list.Count > 0 && v.list[0].list != null)
                {
                    while (v.list[0].list.Count > ins.list.Count)
                        ins.list.Add(new Number(0d));
                    if (v.list[0].list.Count < ins.list.Count)
                        ins.Remove(ins, -1, ins.list.Count - v.list[0].list.Count);
                    v.list.Insert(kma, ins);
                }
                else
                    v.list.InsertRange(kma, ins.list);
            }
            else
            {
                if (v.list.Count > 0 && v.list[0].list != null)
                {
                    NumberErrors.UseErrorPos(EN.e230);
                    return false;
                }
                v.list.Insert(kma, ins);
            }
            this.Read(v);
            return true;
        }
        public bool Insert(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 3, 3))
                return false;
            if (n[1].list != null)
            {
                NumberErrors.UseErrorPos(EN.e163);
                return false;
            }
            return Insert(new Number(n[0]), (int)n[1].nat, new Number(n[2]));
        }
        public void Patt(Number a, Number b)
        {
            if (a.list != null)
            {
                Clear();
                CreateList(a.list.Count);
                if (a.list[0].list == null)
                {
                    // 1D
                    if (b.list == null)
                    {
                        // 1-D & 0-D - all same values
                        for (int i = 0; i < list.Count; i++)
                            list[i].Read(b);
                        return;
                    }
                    if (b.list[0].list == null)
                    {
                        // 1-D & 1-D - single dimensions
                        int jacoco = 0;
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i].Read(b.list[jacoco]);
                            jacoco++;
                            if (jacoco > b.list.Count - 1)
                                jacoco = 0;
                        }
                        return;
                    }
                    NumberErrors.UseErrorPos(EN.e198);
                    return;
                }
                for (int i = 0; i < a.list.Count; i++)
                {
                    list[i].Patt(a.list[i], b);
                }
                return;
            }
            Read(b);
        }
        public bool Patt(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            Number a = n[0];
            Number b = n[1];
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            Patt(a, b);
            return true;
        }
        public bool Remove(Number a, int idx, int len)
        {
            if (a.list == null)
            {
                NumberErrors.UseErrorPos(EN.e229);
                return false;
            }
            Number n = new Number(a);
            // Weer een 0 based bug
            if (idx == 0)
                idx = 1;
            if (len == 0)
                n.list.RemoveAt(idx - 1);
            else if (idx < 0)
            {
                idx = n.list.Count - len;
                n.list.RemoveRange(idx, len);
            }
            else
                n.list.RemoveRange(idx - 1, len);
            Read(n);
            return true;
        }
        public bool Remove(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 3))
                return false;
            int len;
            if (n.Count == 3)
                len = (int)n[2].nat;
            else
                len = 0;
            return Remove(n[0], (int)n[1].nat, len);
        }
        public bool Reverse(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 3))
                return false;
            Number a = n[0];
            if (a.list == null)
            {
                NumberErrors.UseErrorPos(EN.e229);
                return false;
            }
            else
            {
                if (n.Count == 1)
                {
                    a.list.Reverse();
                    this.Read(a);
                }
                else if (n.Count == 3)
                {
                    if (n[1].nat == 0)
                        n[1].nat = 1;
                    a.list.Reverse((int)n[1].nat - 1, (int)n[2].nat);
                    this.Read(a);
                }
                return true;
            }
        }
        public bool Scale(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 3))
                return false;
            Number a = n[0];
            if (a.list == null)
            {
                NumberErrors.UseErrorPos(EN.e231);
                return false;
            }
            Number minNew = null;
            Number maxNew = null;
            if (n.Count > 2)
            {
                minNew = new Number(n[2]);
                maxNew = new Number(n[1]);
            }
            Number oldMin = new Number(); // a.min
            Number oldMax = new Number();
            Number oldAbsMin = new Number();
            Number oldAbsMax = new Number();
            Number ratio = new Number();
            oldMin.Min(a);
            oldMax.Max(a);
            oldAbsMin.Abs(oldMin);
            oldAbsMax.Abs(oldMax);
            if (maxNew == null)
            {
                if (ALessB(oldAbsMin, oldAbsMax))
                    ratio.Read(oldAbsMax);
                else
                    ratio.Read(oldAbsMin);
                if (minNew != null)
                    ratio.Slash(ratio, minNew);
                _Scale(a, ratio);
                return true;
            }
            Number oldDif = new Number();
            oldDif.Sub(oldMax, oldMin);
            Number newDif = new Number();
            newDif.Sub(minNew, maxNew);
            ratio.Slash(oldDif, newDif);
            _ScaleLimit(a, ratio, maxNew, oldAbsMin);
            return true;
        }
        private void _ScaleLimit(Number n, Number ratio, Number newMin, Number oldAbsMin)
        {
            Number tempMin = new Number();
            this.CreateList(n.list.Count);
            for (int i = 0; i < n.list.Count; i++)
            {

                if (n.list[i].list == null)
                {
                    // 1-D
                    tempMin.Add(oldAbsMin, n);
                    this.Slash(tempMin, ratio);
                    this.Add(this, newMin);
                }
                else
                {
                    // n-D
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
                    list[i]._Scale(n.list[i], ratio);
                }
            }
        }
        public bool Split(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 2, 2))
                return false;
            Number a = n[0];
            if (a.list == null)
            {
                NumberErrors.SetErrorMsg(EN.e229, a.col + 1, a.row, a.box);
                return false;
            }
            if (n[1].list != null)
            {
                NumberErrors.SetErrorMsg(EN.e229, n[1].col + 1, n[1].row, n[1].box);
                return false;
            }
            long len = n[1].nat;
            this.CreateList(0);
            int k = 0;
            while (k < a.list.Count)
            {
                Number nn = new Number();
                nn.CreateList(len);
                this.list.Add(nn);
                for (int i = 0; i < len; i++)
                {
                    if (k < a.list.Count)
                        nn.list[i].Read(a.list[k]);
                    else
                        nn.list[i].SetNil();
                    k++;
                }
            }
            return true;
        }
        public void Sum(Number a)
        {
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.Clear();
                this.Read(0);
                Sum_(a);
            }
            else
                this.Read(a);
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
                    this.Add(a.list[i]);
                if (NumberErrors.IsError())
                    return;
            }
        }
        /// <summary>
        /// Trim removes objects that have not the specified type or convertable to double.
        /// There a still things which needs to be trimmed, even if the objects have a convertable type.
        /// * one-dimensinal objects
        /// </summary>
        /// <param name="a"></param>
        /// <param name="sublist"></param>
        private void Trim_(Number a, bool sublist, out bool IsTrimed, int remRow)
        {
            IsTrimed = false;
            Number a1 = new Number(a);
            this.CreateList(a1.list.Count);
            if (a1.list[0].list != null)
            {
                for (int i = 0, siz = a1.list.Count; i < siz; i++)
                {
                    this.list[i].Trim_(a1.list[i], true, out IsTrimed, remRow);
                    if (IsTrimed && remRow==1)
                    {
                        a1.list.RemoveAt(i);
                        i--;
                        siz--;
                    }
                }
            }
            else
            {
                for (int i = 0, siz = a1.list.Count; i < siz; i++)
                {
                    if ((a1.list[i].typeFlag & (NumTypeFlagSet.Undefined | NumTypeFlagSet.Endless)) != 0)
                    {
                        if (sublist)
                            a1.list[i].Read(0);
                        else
                        {
                            a1.list.RemoveAt(i);
                            i--;
                            siz--;
                        }
                        IsTrimed = true;
                    }
                    else if ((a1.list[i].typeFlag & (NumTypeFlagSet.String)) != 0)
                    {
                        try
                        {
                            Convert.ToDouble(a1.list[i].text);
                        }
                        catch (Exception)
                        {
                            if (sublist)
                                a1.list[i].Read(0);
                            else
                            {
                                a1.list.RemoveAt(i);
                                i--;
                                siz--;
                            }
                            IsTrimed = true;
                        }
                    }
                }
                if (remRow == 0)
                    Read(a1);
            }
            if (remRow != 0)
                Read(a1);
        }
        public bool Trim(List<Number> n)
        {
            if (!RealTools.ParameterCounter(n, 1, 2))
                return false;
            bool IsTrimmed;
            Number a = n[0];
            if (this == a) a = new Number(this);

            if (n.Count == 1)
            {
                Trim_(a, false, out IsTrimmed, 0);
            }
            else
            {
                Trim_(a, false, out IsTrimmed, (int)n[1].nat);
            }
            return true;
        }
        private bool Compare(Number n, List<Number> l)
        {
            foreach (Number n1 in l)
            {
                if (Number.Compare(n, n1) == 0)
                    return true;
            }
            return false;
        }
        private bool Compare(Number n, List<Number> l, int c)
        {
            foreach (Number n1 in l)
            {
                if (Number.Compare(n, n1.list[c]) == 0)
                    return true;
            }
            return false;
        }
        private bool TestListArgs2_5(List<Number> n, ref int c, ref int d)
        {
            if (!RealTools.ParameterCounter(n, 2, 5))
                return false;
            Number a = n[0];
            if (a.list == null || a.list.Count == 0)
            {
                NumberErrors.SetErrorMsg(EN.e229, a.col + 1, a.row, a.box);
                return false;
            }
            Number b = n[1];
            if (b.list == null || b.list.Count == 0)
            {
                NumberErrors.SetErrorMsg(EN.e229, b.col + 1, b.row, b.box);
                return false;
            }
            if ((a.list[0].list == null) != (b.list[0].list == null))
            {
                NumberErrors.SetErrorMsg(EN.e230, b.col + 1, b.row, b.box);
                return false;
            }
            if (n.Count >= 3 && (n[2].typeFlag & (NumTypeFlagSet.Decimal | NumTypeFlagSet.Real | NumTypeFlagSet.Infinity)) != 0)
            {
                NumberErrors.SetErrorPos(n[2].col + 1, n[2].row, n[2].box);
                c = (int)n[2].nat - 1;
                d = c;
            }
            else
            {
                c = 0;
                d = 0;
            }
            if (n.Count == 4 && (n[3].typeFlag & (NumTypeFlagSet.Decimal | NumTypeFlagSet.Real | NumTypeFlagSet.Infinity)) != 0)
            {
                NumberErrors.SetErrorPos(n[3].col + 1, n[3].row, n[3].box);
                d = (int)n[3].nat - 1;
            }
            return true;
        }
        private void ReadSetOptions(List<Number> args, out bool sort, out bool reverse, out bool rows)
        {
            sort = false;
            reverse = false;
            rows = false;
            Number n = args[args.Count-1];
            if ((n.typeFlag & NumTypeFlagSet.String) != 0)
            {
                if (n.text.IndexOf("asc")>=0)
                    sort = true;
                if (n.text.IndexOf("dsc") >= 0)
                    reverse = true;
                if (n.text.IndexOf("rows") >= 0)
                    rows = true;
            }
        }
        public bool Intersect(List<Number> n)
        {
            int firstCol = 0;
            int secondCol = 0;
            bool rows;
            bool sort;
            bool reverse;
            if (!this.TestListArgs2_5(n, ref firstCol, ref secondCol))
                return false;
            this.ReadSetOptions(n, out sort, out reverse, out rows);
            Number a = n[0];
            Number b = n[1];
            if (a.list[0].list == null)
            {
                this.CreateList(0);
                for (int i = 0; i < a.list.Count; i++)
                {
                    if (!this.Compare(a.list[i], list) && this.Compare(a.list[i], b.list))
                        this.list.Add(new Number(a.list[i]));
                }
            }
            else
            {
                this.CreateList(0);
                if (rows)
                {
                    secondCol = firstCol;
                    for (int i = 0; i < a.list.Count; i++)
                        if (!this.Compare(a.list[i].list[firstCol], list, firstCol) && this.Compare(a.list[i].list[firstCol], b.list, secondCol))
                            this.list.Add(new Number(a.list[i]));
                }
                else
                {
                    for (int i = 0; i < a.list.Count; i++)
                        if (!this.Compare(a.list[i].list[firstCol], list) && this.Compare(a.list[i].list[firstCol], b.list, secondCol))
                            this.list.Add(new Number(a.list[i].list[firstCol]));
                }
            }
            if (sort || reverse)
            {
                if (list[0].list == null)
                    list.Sort();
                else
                    list.Sort(new ColumnComparer(firstCol));
            }
            if (reverse)
                list.Reverse();
            if (list.Count == 0)
                this.SetNil();
            return true;
        }
        public bool SetDiff(List<Number> n)
        {
            int firstCol = 0;
            int secondCol = 0;
            bool rows;
            bool sort;
            bool reverse;
            if (!this.TestListArgs2_5(n, ref firstCol, ref secondCol))
                return false;
            this.ReadSetOptions(n, out sort, out reverse, out rows);
            Number a = n[0];
            Number b = n[1];
            if (a.list[0].list == null)
            {
                this.CreateList(0);
                for (int i = 0; i < a.list.Count; i++)
                {
                    if (!this.Compare(a.list[i], list) && !this.Compare(a.list[i], b.list))
                        this.list.Add(new Number(a.list[i]));
                }
            }
            else
            {
                this.CreateList(0);
                if (rows)
                {
                    secondCol = firstCol;
                    for (int i = 0; i < a.list.Count; i++)
                        if (!this.Compare(a.list[i].list[firstCol], list, firstCol) && !this.Compare(a.list[i].list[firstCol], b.list, secondCol))
                            this.list.Add(new Number(a.list[i]));
                }
                else
                {
                    for (int i = 0; i < a.list.Count; i++)
                        if (!this.Compare(a.list[i].list[firstCol], list) && !this.Compare(a.list[i].list[firstCol], b.list, secondCol))
                            this.list.Add(new Number(a.list[i].list[firstCol]));
                }
            }
            if (sort || reverse)
            {
                if (list[0].list == null)
                    list.Sort();
                else
                    list.Sort(new ColumnComparer(firstCol));
            }
            if (reverse)
                list.Reverse();
            if (list.Count == 0)
                this.SetNil();
            return true;
        }
        public bool Union(List<Number> n)
        {
            int firstCol = 0;
            int secondCol = 0;
            bool rows;
            bool sort;
            bool reverse;

            if (!this.TestListArgs2_5(n, ref firstCol, ref secondCol))
                return false;
            this.ReadSetOptions(n, out sort, out reverse, out rows);
            Number a = n[0];
            Number b = n[1];
            if (a.list[0].list == null)
            {
                this.CreateList(0);
                for (int i = 0; i < a.list.Count; i++)
                    if (!this.Compare(a.list[i], list))
                        this.list.Add(new Number(a.list[i]));
                for (int i = 0; i < b.list.Count; i++)
                    if (!this.Compare(b.list[i], list))
                        this.list.Add(new Number(b.list[i]));
            }
            else
            {
                this.CreateList(0);
                if (rows)
                {
                    for (int i = 0; i < a.list.Count; i++)
                        if (!this.Compare(a.list[i].list[firstCol], list, firstCol))
                            this.list.Add(new Number(a.list[i]));
                    secondCol = firstCol;
                    for (int i = 0; i < b.list.Count; i++)
                        if (!this.Compare(b.list[i].list[secondCol], list, secondCol))
                            this.list.Add(new Number(b.list[i]));
                }
                else
                {
                    for (int i = 0; i < a.list.Count; i++)
                        if (!this.Compare(a.list[i].list[firstCol], list))
                            this.list.Add(new Number(a.list[i].list[firstCol]));
                    for (int i = 0; i < b.list.Count; i++)
                        if (!this.Compare(b.list[i].list[secondCol], list))
                            this.list.Add(new Number(b.list[i].list[secondCol]));
                }
            }
            if (sort || reverse)
            {
                if (list[0].list == null)
                    list.Sort();
                else
                    list.Sort(new ColumnComparer(firstCol));
            }
            if (reverse)
                list.Reverse();
            if (list.Count == 0)
                this.SetNil();
            return true;
        }
        public bool Unique(List<Number> n)
        {
            bool rows;
            bool sort;
            bool reverse;
            if (!RealTools.ParameterCounter(n, 1, 3))
                return false;
            this.ReadSetOptions(n, out sort, out reverse, out rows);
            Number a = n[0];
            int col = 0;
            if (a.list == null)
            {
                NumberErrors.UseErrorPos(EN.e229);
                return false;
            }
            if (a.list.Count > 0 && a.list[0].list != null && a.list[0].list.Count > 0 && a.list[0].list[0].list != null)
            {
                NumberErrors.UseErrorPos(EN.e232);
                return false;
            }
            if (n.Count >= 2 && n[1].typeFlag != NumTypeFlagSet.String)
            {
                NumberErrors.SetErrorPos(n[1].col + 1, n[1].row, n[1].box);
                col = (int)n[1].nat - 1;
            }
            NumberErrors.SetErrorPos(a.col + 1, a.row, a.box);
            this.CreateList(0);
            if (a.list[0].list == null)
            {
                for (int i = 0; i < a.list.Count; i++)
                    if (!this.Compare(a.list[i], list))
                        list.Add(new Number(a.list[i]));
            }
            else if (rows)
            {
                for (int i = 0; i < a.list.Count; i++)
                    if (!this.Compare(a.list[i].list[col], list, col))
                        list.Add(new Number(a.list[i]));
            }
            else
            {
                for (int i = 0; i < a.list.Count; i++)
                    if (!this.Compare(a.list[i].list[col], list))
                        list.Add(new Number(a.list[i].list[col]));
            }
            if (sort || reverse)
            {
                if (list[0].list == null)
                    list.Sort();
                else
                    list.Sort(new ColumnComparer(col));
            }
            if (reverse)
                list.Reverse();
            if (list.Count == 0)
                this.SetNil();
            return true;
        }
        public bool SetXor(List<Number> n)
        {
            int firstCol = 0;
            int secondCol = 0;
            bool rows;
            bool sort;
            bool reverse;
            if (!TestListArgs2_5(n, ref firstCol, ref secondCol))
                return false;
            this.ReadSetOptions(n, out sort, out reverse, out rows);
            Number a = n[0];
            Number b = n[1];
            if (a.list[0].list == null)
            {
                this.CreateList(0);
                for (int i = 0; i < a.list.Count; i++)
                    if (!this.Compare(a.list[i], list) && !this.Compare(a.list[i], b.list))
                        this.list.Add(new Number(a.list[i]));
                for (int i = 0; i < b.list.Count; i++)
                    if (!this.Compare(b.list[i], list) && !this.Compare(b.list[i], a.list))
                        this.list.Add(new Number(b.list[i]));
            }
            else
            {
                this.CreateList(0);
                if (rows)
                {
                    secondCol = firstCol;
                    for (int i = 0; i < a.list.Count; i++)
                        if (!this.Compare(a.list[i].list[firstCol], list, firstCol) && !this.Compare(a.list[i].list[firstCol], b.list, secondCol))
                            this.list.Add(new Number(a.list[i]));
                    for (int i = 0; i < b.list.Count; i++)
                        if (!this.Compare(b.list[i].list[secondCol], list, firstCol) && !this.Compare(b.list[i].list[secondCol], a.list, firstCol))
                            this.list.Add(new Number(b.list[i]));
                }
                else
                {
                    for (int i = 0; i < a.list.Count; i++)
                        if (!this.Compare(a.list[i].list[firstCol], list) && !this.Compare(a.list[i].list[firstCol], b.list, secondCol))
                            this.list.Add(new Number(a.list[i].list[firstCol]));
                    for (int i = 0; i < b.list.Count; i++)
                        if (!this.Compare(b.list[i].list[secondCol], list) && !this.Compare(b.list[i].list[secondCol], a.list, firstCol))
                            this.list.Add(new Number(b.list[i].list[secondCol]));
                }
            }
            if (sort || reverse)
            {
                if (list[0].list == null)
                    list.Sort();
                else
                    list.Sort(new ColumnComparer(firstCol));
            }
            if (reverse)
                list.Reverse();
            if (list.Count == 0)
                this.SetNil();
            return true;
        }
        public void Det(Number a)
        {
            if (this == a) a = new Number(this);

            if (a.GetDimensions() == 2 && Number.Rows_(a) == Number.Cols_(a))
            {
                if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    if (Number.Rows_(a) == 2)
                    {
                        decimal i = a.list[0].list[0].dec * a.list[1].list[1].dec;
                        decimal j = a.list[1].list[0].dec * a.list[0].list[1].dec;
                        this.Read(i - j);
                    }
                    else if (Number.Rows_(a) == 3)
                    {
                        decimal i = a.list[0].list[0].dec * a.list[1].list[1].dec * a.list[2].list[2].dec;
                        decimal j = a.list[0].list[1].dec * a.list[1].list[2].dec * a.list[2].list[0].dec;
                        decimal k = a.list[0].list[2].dec * a.list[1].list[0].dec * a.list[2].list[1].dec;
                        decimal l = a.list[0].list[2].dec * a.list[1].list[1].dec * a.list[2].list[0].dec;
                        decimal m = a.list[0].list[1].dec * a.list[1].list[0].dec * a.list[2].list[2].dec;
                        decimal n = a.list[0].list[0].dec * a.list[1].list[2].dec * a.list[2].list[1].dec;
                        this.Read(i + j + k - l - m - n);
                    }
                    else
                        NumberErrors.UseErrorPos(EN.e195);
                }
                else
                {
                    if (Number.Rows_(a) == 2)
                    {
                        double i = a.list[0].list[0].val * a.list[1].list[1].val;
                        double j = a.list[1].list[0].val * a.list[0].list[1].val;
                        Read(i - j);
                    }
                    else if (Number.Rows_(a) == 3)
                    {
                        double i = a.list[0].list[0].val * a.list[1].list[1].val * a.list[2].list[2].val;
                        double j = a.list[0].list[1].val * a.list[1].list[2].val * a.list[2].list[0].val;
                        double k = a.list[0].list[2].val * a.list[1].list[0].val * a.list[2].list[1].val;
                        double l = a.list[0].list[2].val * a.list[1].list[1].val * a.list[2].list[0].val;
                        double m = a.list[0].list[1].val * a.list[1].list[0].val * a.list[2].list[2].val;
                        double n = a.list[0].list[0].val * a.list[1].list[2].val * a.list[2].list[1].val;
                        Read(i + j + k - l - m - n);
                    }
                    else
                        NumberErrors.UseErrorPos(EN.e195);
                }

            }
            else
            {
                NumberErrors.UseErrorPos(EN.e195);
                Read(0);
            }

        }
        public void Mean(Number a)
        {
            if (this == a) a = new Number(this);

            Number b = new Number();
            Number c = new Number();
            b.Sum(a);
            c.Count(a);
            this.Slash(b, c);
        }
        public void Median(Number a)
        {
            if (this == a) a = new Number(this);

            if (a.list != null && a.list[0].list == null)
            {
                Number x = new Number();
                Number p = new Number();
                p.Read(2);
                x.Sort(a, -1);
                int center = (x.list.Count - 1) / 2;
                Read(x.list[center]);
                if ((x.list.Count - 1) % 2 == 1)
                {
                    this.Add(x.list[center + 1]);
                    this.Slash(new Number(this), p);
                }

                p = null;
                x = null;
            }
            else
                NumberErrors.UseErrorPos(EN.e172);
        }
        public void Quartil(Number a, ref Number q1, ref Number q3, out int x1, out int x3)
        {
            if (this == a) a = new Number(this);

            x1 = x3 = 0;
            if (a.list != null && a.list[0].list == null)
            {
                Number x = new Number();
                Number p = new Number();
                p.Read(2);
                x.Sort(a, -1);
                int n = x.list.Count;
                x1 = (int)Math.Round(0.25*(n + 1));
                x3 = (int)Math.Round(0.75*(n + 1));
                if (q1 != null) q1 = x.list[x1-1];
                if (q3 != null) q3 = x.list[x3 - 1];
            }
            else
                NumberErrors.UseErrorPos(EN.e182);
        }
        public void QuartilValue(Number a, ref Number q1, ref Number q3)
        {
            if (this == a)
                a = new Number(this);
            int x1, x3;
            Quartil(a, ref q1, ref q3, out x1, out x3);
        }
        public void QuartilIndex(Number a, out int x1, out int x3)
        {
            if (this == a)
                a = new Number(this);
            Number mq1 = null;
            Number mq3 = null;
            Quartil(a, ref mq1, ref mq3, out x1, out x3);
        }
        public void Quart1(Number a)
        {
            Number q1 = new Number();
            Number q3 = null;
            QuartilValue(a, ref q1, ref q3);
            Read(q1);
        }
        public void Quart3(Number a)
        {
            Number q1 = null;
            Number q3 = new Number();
            QuartilValue(a, ref q1, ref q3);
            Read(q3);
        }
        public void QRange(Number a)
        {
            if (this == a)
                a = new Number(this);
            int x1, x3;
            QuartilIndex(a, out x1, out x3);
            this.Clear();
            this.list = new List<Number>(new Number[x3 - x1 + 1]);
            int i;
            int j = x1 - 1;
            for (i = 0; i <= x3 - x1; i++)
            {
                this.list[i] = new Number();
                this.list[i].Read(a.list[j]);
                j++;
            }
            this.typeFlag |= NumTypeFlagSet.List;
        }
        public void Variance(Number a)
        {
            if (this == a) a = new Number(this);

            if (a.list != null)
            {
                Number n = new Number();
                Number x = new Number();
                Number c = new Number();
                c.Count(a);
                n.Mean(a);
                x.Sub(a, n);
                x.Sqr(x);
                this.Sum(x);
                this.Slash(new Number(this), c);
            }
            else
                NumberErrors.UseErrorPos(EN.e174);
        }
        public void StdDev(Number a)
        {
            if (this == a) a = new Number(this);

            if (a.list != null)
            {
                this.Variance(a);
                this.Root(new Number(this));
            }
            else
                NumberErrors.UseErrorPos(EN.e173);
        }
        public void SVariance(Number a)
        {
            if (this == a) a = new Number(this);

            if (a.list != null)
            {
                Number n = new Number();
                Number x = new Number();
                Number c = new Number();
                c.Count(a);
                if (Mode.mathMode == MathAccuracyMode.Decimal)
                    c.Sub(c, 1.0m);
                else
                    c.Sub(c, 1.0d);
                n.Mean(a);
                x.Sub(a, n);
                x.Sqr(x);
                this.Sum(x);
                this.Slash(new Number(this), c);
            }
            else
                NumberErrors.UseErrorPos(EN.e174);
        }
        public void SStdDev(Number a)
        {
            if (this == a) a = new Number(this);

            if (a.list != null)
            {
                this.SVariance(a);
                this.Root(new Number(this));
            }
            else
                NumberErrors.UseErrorPos(EN.e173);
        }
        public void Prod(Number a)
        {
            if (this == a) a = new Number(this);

            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                this.Clear();
                this.Read(1);
                Prod_(a);
            }
            else
                this.Read(a);
        }
        public void Prod_(Number a)
        {
            if (this == a) a = new Number(this);

            for (int i = 0; i < a.list.Count; i++)
            {
                if ((a.list[i].typeFlag & NumTypeFlagSet.List) != 0)
                {
                    Prod_(a.list[i]);
                }
                else
                    this.Mul(new Number(this), a.list[i]);
                if (NumberErrors.IsError())
                    return;
            }
        }
        public void Cusum(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null && a.list[0].list == null)
            {
                Number n = new Number();
                n.Mean(a);
                this.CreateList(a.list.Count);
                this.list[0].Sub(a.list[0], n);
                for (int i = 1; i < a.list.Count; i++)
                {
                    this.list[i].Sub(a.list[i], n);
                    this.list[i].Add(this.list[i], this.list[i - 1]);
                }
            }
            else
                NumberErrors.UseErrorPos(EN.e168);
        }
        public void Diff(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                if (a.list[0].list == null)
                {
                    DestroyField();
                    this.CreateList(a.list.Count - 1);
                    for (int i = 0; i < this.list.Count; i++)
                    {
                        this.list[i].Sub(a.list[i + 1], a.list[i]);
                    }
                }
                else
                    NumberErrors.UseErrorPos(EN.e170);
            }
            else
                NumberErrors.UseErrorPos(EN.e171);
        }
        public void Aver(Number a)
        {
            if (this == a) a = new Number(this);
            if (a.list != null)
            {
                if (a.list[0].list == null)
                {
                    this.Clear();
                    this.CreateList(a.list.Count - 1);
                    Number n = new Number();
                    n.Read(2);
                    for (int i = 0; i < this.list.Count; i++)
                    {
                        this.list[i].Add(a.list[i + 1], a.list[i]);
                        this.list[i].Slash(this.list[i], n);
                    }
                }
                else
                    NumberErrors.UseErrorPos(EN.e186);
            }
            else
                NumberErrors.UseErrorPos(EN.e187);
        }
        public void MatrixMul(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            int z, s;
            int k = 0;
            int q = 0;
            z = a.list.Count;
            s = b.list.Count;
            if (z > 0)
            {
                k = a.list[0].list.Count;
                if (k == 0)
                {
                    Number n = new Number();
                    n.Transpose(a);
                    a.Transpose(n);
                    z = a.list.Count;
                    k = a.list[0].list.Count;
                }
            }
            if (s > 0)
            {
                q = b.list[0].list.Count;
                if (q == 0)
                {
                    Number n = new Number();
                    n.Transpose(b);
                    b.Transpose(n);
                    s = b.list.Count;
                    q = b.list[0].list.Count;
                }
            }
            if (z > 0 && s > 0 && k == s)
            {
                this.Clear();
                this.CreateList(z);
                for (int i = 0; i < z; i++)
                {
                    this.list[i].CreateList(q);
                    for (int j = 0; j < q; j++)
                    {
                        this.list[i].list[j] = new Number();
                        this.list[i].list[j].Read(0);
                    }
                }
                for (int i = 0; i < z; i++)
                {
                    for (int j = 0; j < q; j++)
                    {
                        for (int l = 0; l < k; l++)
                        {
                            Number n = new Number();
                            n.Mul(a.list[i].list[l], b.list[l].list[j]);
                            this.list[i].list[j].Add(n);
                        }
                    }
                }
                return;
            }
            NumberErrors.UseErrorPos(EN.e188);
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
                        this.Clear();
                        this.typeFlag = NumTypeFlagSet.List;
                        this.list = new List<Number>(new Number[a.list[0].list.Count]);
                        for (int i = 0; i < this.list.Count; i++)
                        {
                            this.list[i] = new Number();
                            this.list[i].typeFlag = NumTypeFlagSet.List;
                            this.list[i].list = new List<Number>(new Number[a.list.Count]);
                        }
                        for (int i = 0; i < this.list.Count; i++)
                        {
                            for (int j = 0; j < this.list[0].list.Count; j++)
                            {
                                this.list[i].list[j] = new Number();
                                this.list[i].list[j].Read(a.list[j].list[i]);
                            }
                        }
                    }
                    else
                    {
                        this.CreateList(a.list.Count);
                        for (int i = 0; i < this.list.Count; i++)
                        {
                            this.list[i].Read(a.list[i].list[0]);
                        }

                    }
                }
                else
                {
                    this.CreateList(a.list.Count);
                    for (int i = 0; i < this.list.Count; i++)
                    {
                        this.list[i].CreateList(1);
                        this.list[i].list[0].Read(a.list[i]);
                    }
                }
            }
            else
            {
                NumberErrors.UseErrorPos(EN.e183);
            }
        }
        public void Invx(Number x)
        {
            if (this == x) x = new Number(this);
            Number det = new Number();
            det.Det(x);
            if (!NumberErrors.IsError())
            {
                if (!IsNull(det.val))
                {
                    if (Rows_(x) == 2)
                    {
                        Number n = new Number();
                        Number o = new Number();
                        o.Read(x);
                        n.Read(-1);
                        o.list[0].list[0].Read(x.list[1].list[1]);
                        o.list[0].list[1].Mul(x.list[0].list[1], n);
                        o.list[1].list[0].Mul(x.list[1].list[0], n);
                        o.list[1].list[1].Read(x.list[0].list[0]);
                        n.Read(1);
                        det.Slash(n, det);
                        this.Mul(o, det);
                        n = null;
                        o = null;
                        return;
                    }
                    else if (Rows_(x) == 3)
                    {
                        if (Mode.mathMode == MathAccuracyMode.Decimal)
                        {
                            Read(x);
                            decimal d = x.list[1].list[1].dec * x.list[2].list[2].dec;
                            d -= x.list[1].list[2].dec * x.list[2].list[1].dec;
                            this.list[0].list[0].Read(d);
                            d = x.list[0].list[2].dec * x.list[2].list[1].dec;
                            d -= x.list[0].list[1].dec * x.list[2].list[2].dec;
                            this.list[0].list[1].Read(d);
                            d = x.list[0].list[1].dec * x.list[1].list[2].dec;
                            d -= x.list[0].list[2].dec * x.list[1].list[1].dec;
                            this.list[0].list[2].Read(d);
                            d = x.list[1].list[2].dec * x.list[2].list[0].dec;
                            d -= x.list[1].list[0].dec * x.list[2].list[2].dec;
                            this.list[1].list[0].Read(d);
                            d = x.list[0].list[0].dec * x.list[2].list[2].dec;
                            d -= x.list[0].list[2].dec * x.list[2].list[0].dec;
                            this.list[1].list[1].Read(d);
                            d = x.list[0].list[2].dec * x.list[1].list[0].dec;
                            d -= x.list[0].list[0].dec * x.list[1].list[2].dec;
                            this.list[1].list[2].Read(d);
                            d = x.list[1].list[0].dec * x.list[2].list[1].dec;
                            d -= x.list[1].list[1].dec * x.list[2].list[0].dec;
                            this.list[2].list[0].Read(d);
                            d = x.list[0].list[1].dec * x.list[2].list[0].dec;
                            d -= x.list[0].list[0].dec * x.list[2].list[1].dec;
                            this.list[2].list[1].Read(d);
                            d = x.list[0].list[0].dec * x.list[1].list[1].dec;
                            d -= x.list[0].list[1].dec * x.list[1].list[0].dec;
                            this.list[2].list[2].Read(d);
                        }
                        else
                        {
                            Read(x);
                            double d = x.list[1].list[1].val * x.list[2].list[2].val;
                            d -= x.list[1].list[2].val * x.list[2].list[1].val;
                            this.list[0].list[0].Read(d);
                            d = x.list[0].list[2].val * x.list[2].list[1].val;
                            d -= x.list[0].list[1].val * x.list[2].list[2].val;
                            this.list[0].list[1].Read(d);
                            d = x.list[0].list[1].val * x.list[1].list[2].val;
                            d -= x.list[0].list[2].val * x.list[1].list[1].val;
                            this.list[0].list[2].Read(d);
                            d = x.list[1].list[2].val * x.list[2].list[0].val;
                            d -= x.list[1].list[0].val * x.list[2].list[2].val;
                            this.list[1].list[0].Read(d);
                            d = x.list[0].list[0].val * x.list[2].list[2].val;
                            d -= x.list[0].list[2].val * x.list[2].list[0].val;
                            this.list[1].list[1].Read(d);
                            d = x.list[0].list[2].val * x.list[1].list[0].val;
                            d -= x.list[0].list[0].val * x.list[1].list[2].val;
                            this.list[1].list[2].Read(d);
                            d = x.list[1].list[0].val * x.list[2].list[1].val;
                            d -= x.list[1].list[1].val * x.list[2].list[0].val;
                            this.list[2].list[0].Read(d);
                            d = x.list[0].list[1].val * x.list[2].list[0].val;
                            d -= x.list[0].list[0].val * x.list[2].list[1].val;
                            this.list[2].list[1].Read(d);
                            d = x.list[0].list[0].val * x.list[1].list[1].val;
                            d -= x.list[0].list[1].val * x.list[1].list[0].val;
                            this.list[2].list[2].Read(d);
                        }
                        Number n = new Number();
                        Number o = new Number();
                        n.Read(1);
                        o.Slash(n, det);
                        n.Read(this);
                        this.Mul(n, o);
                        det = null;
                        n = null;
                        o = null;
                        return;
                    }
                }
                else
                {
                    NumberErrors.UseErrorPos(EN.e219);
                    return;
                }
            }
        }
        public void AndBool(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);

            if (GetPairType(a, b) == PairType.ltBoolean)
            {
                if (a.val == 1 && b.val == 1)
                    this.Read(1);
                else
                    this.Read(0);
                typeFlag = NumTypeFlagSet.Boolean;
            }
            else
            {
                NumberErrors.UseErrorPos(EN.e461);
                this.Read(0);
            }
        }
        public void OrBool(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            
            if (GetPairType(a, b) == PairType.ltBoolean)
            {
                if (a.val == 1 || b.val == 1)
                    this.Read(1);
                else
                    this.Read(0);
                typeFlag = NumTypeFlagSet.Boolean;
            }
            else
            {
                NumberErrors.UseErrorPos(EN.e461);
                this.Read(0);
            }
        }
        public void XorBool(Number a, Number b)
        {
            if (this == a) a = new Number(this);
            if (this == b) b = new Number(this);
            
            if (GetPairType(a, b) == PairType.ltBoolean)
            {
                if ((a.val == 1) ^ (b.val == 1))
                    this.Read(1);
                else
                    this.Read(0);
                typeFlag = NumTypeFlagSet.Boolean;
            }
            else
            {
                NumberErrors.UseErrorPos(EN.e461);
                this.Read(0);
            }
        }
        // the real part of a complex number, where the number a may be a recal number too.
        public void Real(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Real))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(a.complex.Real);
                else
                    this.Read(a);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        //  the imaginary part of a complex number, where the number a may be a recal number too.
        public void Imag(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Imag))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(a.complex.Imaginary);
                else
                    this.Read(0);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        // a complex number from an polar representation. Polarfromx(3.1415/4, Deg(2))
        public bool FromPolar(List<Number> n)
        {
            if (RealTools.ParameterCounter(n, 2, 2))
            {
                double x;
                try
                {
                    x = TrimodeToRadian(n[1].val);
                    this.Read(Complex.FromPolarCoordinates(n[0].val, x));
                }
                catch (Exception ex)
                {
                    NumberErrors.UseErrorTextPos(ex.Message);
                    return false;
                }
                return true;
            }
            return false;
        }
        // Convert two real numbers to a complex one
        public bool ComplexFx(List<Number> n)
        {
            if (RealTools.ParameterCounter(n, 2, 2))
            {
                try
                {
                    this.Read(new Complex(n[0].val, n[1].val));
                }
                catch (Exception ex)
                {
                    NumberErrors.UseErrorTextPos(ex.Message);
                    return false;
                }
                return true;
            }
            return false;
        }
        // the phase of a complex number, where the number a may be a recal number too.
        public void Arg(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Phase))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(RadianToTrimode(a.complex.Phase));
                else
                    this.Read(0);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        // the magnitude of a complex number, where the number a may be a recal number too.
        public void Magnitude(Number a)
        {

            if (this == a) a = new Number(this);
            if (Field(a, OpId.Magnitude))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(a.complex.Magnitude);
                else
                    this.Abs(a);
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        // the conjugate of a complex number, where the number a MUST a complex number.
        public void Conjugate(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Conjugate))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(System.Numerics.Complex.Conjugate(a.complex));
                else
                    this.SetNil();
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        // Convert a real number to an imaginary one.
        public void Imaginary(Number a)
        {
            if (this == a) a = new Number(this);
            if (Field(a, OpId.Imaginary))
                return;
            try
            {
                if (this.CheckEndless(a.typeFlag))
                    return;
                if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    this.Read(a);
                else
                    this.Read(new Complex(0.0d, a.val));
            }
            catch (Exception ex)
            {
                NumberErrors.UseErrorTextPos(ex.Message);
            }
        }
        #endregion
        #region Private
        // *******************************
        // n-D & (Simple field or number)
        // *******************************
        public bool FieldMultiLevelA(Number a, Number b, OpId si)
        {
            int j;
            bool none = true;
            this.list = new List<Number>(new Number[a.list.Count]);
            for (j = 0; j < a.list.Count; j++)
            {
                list[j] = new Number();
                none = list[j].Field(a.list[j], b, si);
                if (!none)
                    break;
            }
            this.typeFlag = NumTypeFlagSet.List;
            return none;
        }
        public bool FieldMultiLevelB(Number a, Number b, OpId si)
        {
            int j;
            bool none = true;
            this.list = new List<Number>(new Number[b.list.Count]);
            for (j = 0; j < b.list.Count; j++)
            {
                list[j] = new Number();
                none = list[j].Field(a, b.list[j], si);
                if (!none)
                    break;
            }
            this.typeFlag = NumTypeFlagSet.List;
            return none;
        }
        #endregion
    }
}
