/*
 * Performs arithmetic on Number values stored as an arbitrary-precision integer significand big
 * scaled by 10^exponent, so a value equals big × 10^exponent. Conversions parse decimal or double
 * text into that form and turn it back through double or decimal. Addition and subtraction first
 * rescale the operand with the larger exponent so both share the smaller one. Multiplication and
 * division grow the significand and then trim it to maxDigits characters through RoundToLimit,
 * which uses the string-based half-up rounding in BigRound. Integer-only operations first truncate
 * their operands toward zero with BigTrunc, while fractional powers and square roots fall back to
 * double and write the val field.
 */
using System;
using System.Numerics;

/*
 * big - maxDigits 和 exponent只适用于bignumber系统
 * val - nat 和 exponent只适合于普通系统（有一定的限制，比如exponent只允许为0
 * */
namespace AlraVio
{
    public static class BigNumber //数值库
    {
        public static Number e //308
        {
            get
            {
                // A new Number is built on every get, so a caller that changes the returned value
                // does not affect later reads; the 28-digit significand with exponent -27 places
                // the decimal point after the first digit.
                Number n = new Number();
                n.big = BigInteger.Parse("2718281828459045235360287471");
                n.exponent = -27;
                return n;
            }
        }
        public static Number PI //25
        {
            get
            {
                Number n = new Number();
                n.big = BigInteger.Parse("3141592653589793238462643383");
                n.exponent = -27;
                return n;
            }
        }
        public static Number c // 9
        {
            get
            {
                Number n = new Number();
                n.big = BigInteger.Parse("299792458");
                n.exponent = 0;
                return n;
            }
        }
        public static Number sqrt2
        {
            get
            {
                // Unlike the other constants, this one is computed through Sqrt on each access
                // rather than stored as digits.
                Number n = new Number(2.0);
                n.Sqrt(n);
                return n;
            }
        }
        /// <summary>
        /// Shared cap on the length of a significand's decimal string. RoundToLimit and BigExp
        /// compare against it, and BigSlash uses it as extra scale. Because the length counts a
        /// leading '-', a negative significand keeps one fewer digit.
        /// </summary>
        public static int maxDigits = 128;
        /// <summary>
        /// Keeps the first d characters of a, rounding half up on the next character and carrying
        /// leftward through '9's. For "12350" with d=3, "1235" is taken, '5' bumps '3' to '4', and
        /// the result is "124". A carry out of the top digit, as in "9996" with d=3, gives "1000"
        /// (one character longer) and sets overflow so callers can bump the exponent.
        /// </summary>
        public static string BigRound(string a,int d,out bool overflow) //四舍五入
        {
            string Real = "";
            overflow = false;
            if (a.Length > d)
            {
                char[] list = null;
                if (d >= -1)
                {
                    // One character beyond the kept ones is copied so it can decide the rounding;
                    // it is dropped again by the Substring below.
                    list = a.ToCharArray(0,d + 1);
                }
                else
                {
                    return "";
                }
                for (int i = d; i > 0; i--)
                {
                    if (list[i] >= '5' || overflow)
                    {
                        if (list[i - 1] == '9')
                        {
                            list[i - 1] = '0';
                            overflow = true;
                        }
                        else if (list[i - 1] == '-')
                        {
                            // The carry has reached the sign of a negative number, so the leading
                            // 1 is inserted after the '-' further down.
                            overflow = true;
                            break;
                        }
                        else
                        {
                            list[i - 1]++;
                            overflow = false;
                            break;
                        }
                    }else
                    {
                        break;
                    }
                }
                foreach (char v in list)
                {
                    byte num = (byte)v;
                    Real += ((char)num).ToString();
                }
                Real = Real.Substring(0, Real.Length - 1);
                // On overflow every kept digit became '0', so prefixing 1 gives the rounded
                // magnitude with one extra digit.
                if (overflow)
                {
                    //如果指数溢出就
                    Real = Real.StartsWith("-") ? "-1" + Real.Substring(1) : "1" + Real;
                }
            }
            else
            {
                Real = a;
            }
            return Real;
        }
        /// <summary>
        /// Returns 10^|n| and reports through sign whether n was negative, meaning the caller
        /// should divide by the result instead of multiplying.
        /// </summary>
        public static BigInteger GetExMultiplicator(int n,out bool sign)
        {
            BigInteger m = BigInteger.Pow(10, Math.Abs(n));
            sign = n < 0;
            return m;
        }
        /// <summary>
        /// Rounds v.big to maxDigits characters and adds the dropped digit count to v.exponent, so
        /// the value keeps its magnitude. Returns the new string length. With overflow, s2 has one
        /// extra character, and the i++ restores the count: 9996 with a limit of 3 becomes
        /// 1000×10^1.
        /// </summary>
        public static int RoundToLimit(ref Number v)
        {
            string s = v.big.ToString();
            if (s.Length > maxDigits)
            {
                bool overflow;
                string s2 = BigRound(s, maxDigits,out overflow);
                int i = v.exponent + (s.Length - s2.Length);
                if (overflow) i++;
                v.big = BigInteger.Parse(s2);
                v.exponent = i;
                return s2.Length;
            }
            return s.Length;
        }
        public static string BigRound(string a, int d) //四舍五入
        {
            bool overflow;
            return BigRound(a, d, out overflow);
        }
        public static Number DecimalToInfinity(decimal v)
        {
            return StringToInfinity(v.ToString());
        }
        public static Number DoubleToInfinity(double v)
        {
            // double.ToString may produce E notation such as "1E+20", which the 'E' split in
            // StringToInfinity handles.
            return StringToInfinity(v.ToString());
        }
        /// <summary>
        /// Parses text such as "12.5E3": the exponent part gives ex=3, and the digits without the
        /// point give big=125. The exponent is the integer-part length minus the digit count plus
        /// ex, so 2-3+3=2, giving 12500. A sign is counted in both lengths, so "-1.5" gives -15
        /// with exponent -1.
        /// </summary>
        public static Number StringToInfinity(string vs)
        {
            Number v = new Number();
            try
            {
                string[] sp = vs.Split('E');
                string[] ssp = sp[0].Split('.');
                string wx = ssp[0];
                string n = sp[0];
                int ex = 0;
                if (sp.Length > 1)
                {
                    //科学计数法
                    ex = Convert.ToInt32(sp[1]);
                }
                //有小数点，把舍去的部分转换为指数
                sp = n.Split('.');
                if (sp.Length > 1)
                {
                    n = sp[0] + sp[1];
                }
                else
                {
                    n = sp[0];
                }
                v.big = BigInteger.Parse(n);
                v.exponent = wx.Length - n.Length;
                v.exponent += ex;
            }
            catch (Exception ex)
            {
                // Parse failures are reported through NumberErrors, and the Number built before
                // the failure is still returned.
                NumberErrors.UseErrorTextPos(ex.Message);
            }
            return v;
        }
        public static decimal InfinityToDecimal(Number n)
        {
            decimal d = (decimal)(n.big);
            d *= (decimal)Math.Pow(10.0, n.exponent);
            return d;
        }
        public static double InfinityToDouble(Number n)
        {
            double d = (double)(n.big);
            d *= Math.Pow(10.0, n.exponent);
            return d;
        }
        /// <summary>
        /// The operand with the larger exponent is multiplied by 10 to the difference so both share
        /// the smaller exponent. For example, 1.5 (15, -1) plus 2 (2, 0) becomes 15 + 20 with
        /// exponent -1, giving 3.5. The sign from GetExMultiplicator is ignored because only the
        /// magnitude of the shift is needed.
        /// </summary>
        public static void BigAdd(Number v, Number a, Number b)
        {
            int shift;
            bool overflow;
            Number nv = new Number();
            if (a.exponent < b.exponent)
            {
                shift = a.exponent - b.exponent;
                nv.big = GetExMultiplicator(shift, out overflow) * b.big;
                v.big = a.big + nv.big;
                v.exponent = a.exponent;
            }
            else if (b.exponent < a.exponent)
            {
                shift = b.exponent - a.exponent;
                nv.big = GetExMultiplicator(shift, out overflow) * a.big;
                v.big = b.big + nv.big;
                v.exponent = b.exponent;
            }
            else
            {
                v.big = a.big + b.big;
                v.exponent = b.exponent;
            }
        }
        public static void BigSub(Number v, Number a, Number b)
        {
            int shift;
            bool overflow;
            Number nv = new Number();
            if (a.exponent < b.exponent)
            {
                shift = a.exponent - b.exponent;
                nv.big = GetExMultiplicator(shift, out overflow) * b.big;
                v.big = a.big - nv.big;
                v.exponent = a.exponent;
            }
            else if (b.exponent < a.exponent)
            {
                shift = b.exponent - a.exponent;
                nv.big = GetExMultiplicator(shift, out overflow) * a.big;
                // Here a is the operand that was rescaled, so it must stay on the left to keep the
                // order a − b.
                v.big = nv.big - b.big;
                v.exponent = b.exponent;
            }
            else
            {
                v.big = a.big - b.big;
                v.exponent = b.exponent;
            }
        }
        public static void BigMul(Number v, Number a, Number b)
        {
            // Significands multiply and exponents add; the product is then trimmed so repeated
            // multiplication cannot grow it past maxDigits.
            v.big = a.big * b.big;
            v.exponent = a.exponent + b.exponent;
            RoundToLimit(ref v);
        }
        /// <summary>
        /// Scales a.big by 10^(bsum+maxDigits) before the integer division so the quotient keeps
        /// about maxDigits significant digits. For 1/4: 10^129/4 = 25×10^127 with exponent -129,
        /// which is 0.25.
        /// </summary>
        public static void BigSlash(Number v, Number a, Number b)
        {
            //v = a/b = ta*x / tb 
            //x = (1/b.big) * 10^limit = (1/tb) * (10^limit)
            Number nb = new Number();
            int bsum = RoundToLimit(ref b);
            nb.big = a.big * BigInteger.Pow(10, bsum + maxDigits);

            v.big = nb.big / b.big;
            v.exponent = a.exponent - b.exponent - bsum - maxDigits;
        }
        /// <summary>
        /// Both operands are first truncated to integers; the quotient is integral and
        /// BigInteger.DivRem throws DivideByZeroException when the truncated divisor is zero.
        /// </summary>
        public static void BigDivRem(Number v, Number a, Number b)
        {
            BigInteger Ab = BigTrunc(a.big, a.exponent);
            BigInteger Bb = BigTrunc(b.big, b.exponent);
            BigInteger rem;
            v.big = BigInteger.DivRem(Ab, Bb, out rem);
            v.exponent = 0;
        }
        public static void BigMod(Number v, Number a, Number b)
        {
            BigInteger Ab = BigTrunc(a.big, a.exponent);
            BigInteger Bb = BigTrunc(b.big, b.exponent);
            BigInteger rem;
            // BigInteger.DivRem gives a remainder with the sign of the dividend, so -7 mod 3
            // yields -1.
            BigInteger.DivRem(Ab, Bb, out rem);
            v.big = rem;
            v.exponent = 0;
        }

        public static void BigPower(Number v, Number a, Number b)
        {
            // The integer path is taken only when val equals nat, that is when b has no fractional
            // part. A negative power is computed as 1 divided by the positive power.
            if (b.val == b.nat)
            {
                //整数可用
                bool negativePower = false;
                if (b.nat < 0) negativePower = true;
                v.big = BigInteger.Pow(a.big, Math.Abs((int)b.nat));
                v.exponent = a.exponent * Math.Abs((int)b.nat);
                if (negativePower)
                {
                    BigSlash(v, new Number(1.0), new Number(v));
                }
            }
            else //浮点数乘方，用对数近似
            {
                /*比如 a = 123456789 , b = 2
                 * Log10(a) = log(a)/log(10) ~ 8.0915151
                 * 由于 a = 1.23456789 * 10^8,结果也是一个10的倍率再乘以小数
                 * 假定结果是 k = c * (10^n) , (1<c<2)
                 * lg(k) = lg(c) + lg(10^n) 
                 *       = lg(c) + n
                 * lg(k) = lg(a^b) = b * lg(a)
                 * 约等于拿double算
                 * 这个方法可能精度不够
                 */
                double y = (BigInteger.Log10(a.big) + a.exponent) * b.val;
                v.val = Math.Pow(10.0, y);
            }
        }
        public static void BigBitAnd(Number v, Number a, Number b)
        {
            BigInteger Ab = BigTrunc(a.big, a.exponent);
            BigInteger Bb = BigTrunc(b.big, b.exponent);
            v.big = Ab & Bb;
            v.exponent = 0;
        }
        public static void BigBitOr(Number v, Number a, Number b)
        {
            BigInteger Ab = BigTrunc(a.big, a.exponent);
            BigInteger Bb = BigTrunc(b.big, b.exponent);
            v.big = Ab | Bb;
            v.exponent = 0;
        }
        public static void BigBitXOr(Number v, Number a, Number b)
        {
            BigInteger Ab = BigTrunc(a.big, a.exponent);
            BigInteger Bb = BigTrunc(b.big, b.exponent);
            v.big = Ab ^ Bb;
            v.exponent = 0;
        }
        public static void BigShiftLeft(Number v, Number a, Number b)
        {
            //小数丢弃
            BigInteger nb = BigTrunc(b.big, b.exponent);
            BigInteger na = BigTrunc(a.big, a.exponent);
            v.big = na << (int)nb;
        }
        public static void BigShiftRight(Number v, Number a, Number b)
        {
            //小数丢弃
            BigInteger nb = BigTrunc(b.big, b.exponent);
            BigInteger na = BigTrunc(a.big, a.exponent);
            v.big = na >> (int)nb;
        }
        /// <summary>
        /// Sets bit number b counted from 1, by ORing a with 1 shifted left by b-1.
        /// </summary>
        public static void BigInclude(Number v, Number a, Number b)
        {
            Number bit = new Number();
            Number one = new Number();
            Number index = new Number();
            index.big = b.big - 1L;
            one.big = new BigInteger(1);
            BigShiftLeft(bit, one, index);
            BigBitOr(v, a, bit);
        }

        public static void BigExclude(Number v, Number a, Number b)
        {
            Number bit = new Number();
            Number one = new Number();
            Number index = new Number();
            Number allOnes = new Number();
            allOnes.big = new BigInteger(-1);
            index.big = b.big - 1L;
            one.big = new BigInteger(1);
            BigShiftLeft(bit, one, index);
            // XOR with -1 (all ones) flips the mask to every bit except the target, so the AND
            // clears only that bit.
            BigBitXOr(bit, bit, allOnes);
            BigBitAnd(v, a, bit);
        }
        /// <summary>
        /// Truncation moves toward zero. For negative values with a fraction part one is taken off;
        /// for such positive values it is added in BigCeil.
        /// </summary>
        public static void BigFloor(Number v, Number a)
        {
            v.big = BigTrunc(a.big, a.exponent);
            // Applies only when a is negative and the digits removed by truncation are not all
            // zero. For example, -1.5 (-15, -1) truncates to -1, the remainder is -5, and the
            // result is -2.
            if (a.big.Sign < 0 && a.exponent < 0 && !(a.big % BigInteger.Pow(10, -a.exponent)).IsZero)
            {
                v.big--;
            }
        }
        public static void BigCeil(Number v, Number a)
        {
            v.big = BigTrunc(a.big, a.exponent);
            if (a.big.Sign > 0 && a.exponent < 0 && !(a.big % BigInteger.Pow(10, -a.exponent)).IsZero)
            {
                v.big++;
            }
        }
        /// <summary>
        /// Raises the stored constant's significand to |nat| and scales the exponent to match, then
        /// trims to maxDigits in the same way as RoundToLimit. A negative nat is handled by taking
        /// the reciprocal.
        /// </summary>
        public static void BigExp(Number v,Number a)
        {
            v.big = BigInteger.Pow(BigNumber.e.big, Math.Abs((int)a.nat));
            v.exponent += (int)(BigNumber.e.exponent * Math.Abs((int)a.nat));
            string r = v.big.ToString();
            int l = r.Length;
            if (l > maxDigits)
            {
                bool overflow;
                r = BigNumber.BigRound(r, maxDigits, out overflow);
                l = v.exponent + (l - maxDigits);
                if (overflow) l++;
                v.big = BigInteger.Parse(r);
                v.exponent = l;
            }
            if (a.nat < 0)
            {
                BigSlash(v, new Number(1.0), new Number(v));
            }
        }
        /// <summary>
        /// For a negative ex, BigInteger division truncates toward zero, so 12345 with ex=-2 gives
        /// 123 and -15 with ex=-1 gives -1. For a positive ex, trailing zeros are appended instead.
        /// </summary>
        public static BigInteger BigTrunc(BigInteger n,int ex)
        {
            BigInteger re = new BigInteger();
            if (ex != 0)
            {
                bool b = false;
                BigInteger mul = GetExMultiplicator(ex, out b);
                if (b)
                {
                    re = n / mul;
                }
                else
                {
                    re = n * mul;
                }
            }
            else
            {
                re = n;
            }
            return re;
        }
        /// <summary>
        /// Subtracts the truncated integer part, so the fraction keeps the sign of a.
        /// </summary>
        public static void BigFrac(Number v,Number a)
        {
            Number na = new Number();
            na.big = BigTrunc(a.big, a.exponent);
            BigSub(v, a, na);
        }
        public static void BigBitNot(Number v, Number a)
        {
            Number na = new Number();
            // XOR with -1 flips every bit, which for two's-complement BigInteger equals -x-1.
            na.big = -1;
            BigBitXOr(v, a, na);
        }
        public static void BigRoot(Number v,Number a) //√a
        {
            //sqrt(a) = sqrt(10^ex * tb)
            //设 a = 10^ex * tb  ,  a = x^2 , tb = y^2
            //根据幂规则，ex必须为偶数，否则transfer 
            // 设fb为消除指数的数，则其对数是logfb = log(tb) + ex
            // sqrt(fb) = exp(logb(fb/2) + ex/2) 用对数方法求值
            if (a.big.Sign == -1)
            {
                NumberErrors.UseErrorPos(EN.e114);
                v.nat = 0;
                return;
            }
            BigInteger fb = new BigInteger();
            int ex = a.exponent;
            // An odd exponent is made even by moving one factor of ten into the significand, so
            // ex/2 below divides exactly. For example, 0.9 (9, -1) becomes 90×10^-2, whose root is
            // about 9.4868×10^-1.
            if ((a.exponent & 1) != 0) //奇
            {
                fb = a.big * 10;
                ex--;
            }
            else //偶
            {
                fb = a.big;
            }
            double l = BigInteger.Log(fb) / 2;
            v.val = Math.Exp(l);
            v.val *= Math.Pow(10.0, (double)(ex / 2));
        }
        /// <summary>
        /// Rounds to an integer half away from zero through the string BigRound, keeping all digits
        /// left of the decimal point.
        /// </summary>
        public static void BigRound(Number v,Number a) //math.round ,设计用于无中断的
        {
            if (a.exponent < 0)
            {
                //截断小数
                BigInteger n = a.big;
                string s = n.ToString();
                int lead = n.Sign < 0 ? 2 : 1;
                // When there are fewer digits than decimal places, zeros are inserted after any
                // sign so at least one integer digit exists. For example, 0.05 (5, -2) becomes
                // "005", which rounds to "0", and 0.6 (6, -1) becomes "06", which rounds to "1".
                if (s.Length + a.exponent < lead)
                {
                    s = s.Insert(lead - 1, new string('0', lead - s.Length - a.exponent));
                }
                string r = BigRound(s, s.Length + a.exponent);
                v.big = BigInteger.Parse(r);
                v.exponent = 0;
                return;
            }
            else if(a.exponent == 0)
            {
                v.big = a.big;
                v.exponent = 0;
                return;
            }
            else
            {
                Number n = v;
                n.big = a.big;
                n.exponent = a.exponent;
            }
        }
    }
}
