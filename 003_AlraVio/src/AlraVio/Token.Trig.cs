using System;
using System.Collections.Generic;
using System.Numerics;
using MathNet.Numerics;

namespace AlraVio
{
    /// <summary>
    /// Trigonometric and hyperbolic functions with an optional angle unit, and the conversion and
    /// rounding functions of CallSysFunction.
    /// </summary>
    public partial class Token
    {
        #region angle unit

        /// <summary>
        /// The optional second argument of the X functions is deg or rad, which CallSysFunction
        /// evaluates to -1 and 1. Without it the angle mode (Mode.triMode) applies.
        /// </summary>
        private static bool ReadAngleUnit(List<Number> temp, out double unit)
        {
            unit = 0;
            if (temp.Count > 1)
            {
                if (!Scalar(temp[1])) return false;
                unit = temp[1].val;
            }
            return true;
        }

        private double ToRadian(double x, double unit)
        {
            if (unit < 0) return Trig.DegreeToRadian(x);
            if (unit > 0) return x;
            return TrimodeToRadian(x);
        }

        private double FromRadian(double x, double unit)
        {
            if (unit < 0) return Trig.RadianToDegree(x);
            if (unit > 0) return x;
            return RadianToTrimode(x);
        }

        /// <summary>
        /// The argument is an angle: x is converted to radians before f. Complex values go to fc
        /// unchanged.
        /// </summary>
        private bool AngleIn(List<Number> temp, Func<double, double> f, Func<Complex, Complex> fc)
        {
            double unit;
            if (!Args(temp, 1, 2) || !ReadAngleUnit(temp, out unit)) return false;
            Apply(this, temp[0], x => f(ToRadian(x, unit)), fc);
            return true;
        }

        /// <summary>
        /// The result is an angle: f gives radians, which are converted to the unit.
        /// </summary>
        private bool AngleOut(List<Number> temp, Func<double, double> f, Func<Complex, Complex> fc)
        {
            double unit;
            if (!Args(temp, 1, 2) || !ReadAngleUnit(temp, out unit)) return false;
            Apply(this, temp[0], x => FromRadian(f(x), unit), fc);
            return true;
        }

        /// <summary>
        /// Inverse sine and cosine. Outside [-1, 1] the free version reports e113 and other
        /// versions give the complex result, as Number.ArcSin and Number.ArcCos do.
        /// </summary>
        private bool LimitedArc(List<Number> temp, Func<double, double> f, Func<Complex, Complex> fc)
        {
            double unit;
            if (!Args(temp, 1, 2) || !ReadAngleUnit(temp, out unit)) return false;
            LimitedArc(this, temp[0], f, fc, unit);
            return true;
        }

        private void LimitedArc(Number r, Number a, Func<double, double> f, Func<Complex, Complex> fc, double unit)
        {
            if (r == a) a = new Number(a);

            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                r.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    LimitedArc(r.list[i], a.list[i], f, fc, unit);
                }
            }
            else
            {
                try
                {
                    if (r.CheckEndless(a.typeFlag)) return;

                    if ((a.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        r.Read(fc(a.complex));
                        return;
                    }
                    double x = a.val;
                    if (x <= 1.0 && x >= -1.0)
                    {
                        r.Read(FromRadian(f(x), unit));
                    }
                    else if (Global.versionCtrl == VersionsControl.Free)
                    {
                        Error.UseErrorPos(EN.e113);
                    }
                    else
                    {
                        r.Read(fc(new Complex(x, 0)));
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        #endregion

        #region trigonometric

        public bool SinX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Sin, Trig.Sin);
        }

        public bool CosX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Cos, Trig.Cos);
        }

        public bool TanX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Tan, Trig.Tan);
        }

        public bool CotX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Cot, Trig.Cot);
        }

        public bool SecX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Sec, Trig.Sec);
        }

        public bool CscX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Csc, Trig.Csc);
        }

        /// <summary>
        /// sin(x)/x of the angle x (1 at 0). MathNet's Sinc is the normalized sin(πx)/(πx), so it
        /// gets x/π.
        /// </summary>
        public bool SincX(List<Number> temp)
        {
            return AngleIn(temp, x => Trig.Sinc(x / Math.PI), null);
        }

        public bool ASinX(List<Number> temp)
        {
            return LimitedArc(temp, Trig.Asin, Trig.Asin);
        }

        public bool ACosX(List<Number> temp)
        {
            return LimitedArc(temp, Trig.Acos, Trig.Acos);
        }

        public bool ATanX(List<Number> temp)
        {
            return AngleOut(temp, Trig.Atan, Trig.Atan);
        }

        public bool ACotX(List<Number> temp)
        {
            return AngleOut(temp, Trig.Acot, Trig.Acot);
        }

        public bool ASecX(List<Number> temp)
        {
            return AngleOut(temp, Trig.Asec, Trig.Asec);
        }

        public bool ACscX(List<Number> temp)
        {
            return AngleOut(temp, Trig.Acsc, Trig.Acsc);
        }

        #endregion

        #region hyperbolic

        // The argument is converted like an angle, as Number.Sinh, Cosh and Tanh do; the result
        // of the inverse functions is no angle, so the angle unit leaves it as it is.

        /// <summary>
        /// An inverse hyperbolic function: the optional deg/rad argument is read and f's result
        /// kept as it is.
        /// </summary>
        private bool NoAngleOut(List<Number> temp, Func<double, double> f, Func<Complex, Complex> fc)
        {
            double unit;
            if (!Args(temp, 1, 2) || !ReadAngleUnit(temp, out unit)) return false;
            Apply(this, temp[0], f, fc);
            return true;
        }

        public bool SinhX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Sinh, Trig.Sinh);
        }

        public bool CoshX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Cosh, Trig.Cosh);
        }

        public bool TanhX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Tanh, Trig.Tanh);
        }

        public bool CothX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Coth, Trig.Coth);
        }

        public bool SechX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Sech, Trig.Sech);
        }

        public bool CschX(List<Number> temp)
        {
            return AngleIn(temp, Trig.Csch, Trig.Csch);
        }

        public bool ASinhX(List<Number> temp)
        {
            return NoAngleOut(temp, Trig.Asinh, Trig.Asinh);
        }

        public bool ACoshX(List<Number> temp)
        {
            return NoAngleOut(temp, Trig.Acosh, Trig.Acosh);
        }

        public bool ATanhX(List<Number> temp)
        {
            return NoAngleOut(temp, Trig.Atanh, Trig.Atanh);
        }

        public bool ACothX(List<Number> temp)
        {
            return NoAngleOut(temp, Trig.Acoth, Trig.Acoth);
        }

        public bool ASechX(List<Number> temp)
        {
            return NoAngleOut(temp, Trig.Asech, Trig.Asech);
        }

        public bool ACschX(List<Number> temp)
        {
            return NoAngleOut(temp, Trig.Acsch, Trig.Acsch);
        }

        #endregion

        #region single argument (CallSysFunction)

        public void ACos(Number a)
        {
            ArcCos(a);
        }

        public void ASin(Number a)
        {
            ArcSin(a);
        }

        public void ATan(Number a)
        {
            ArcTan(a);
        }

        public void Cosf(Number a)
        {
            Cos(a);
        }

        public void Tanf(Number a)
        {
            Tan(a);
        }

        public void Sqrtf(Number a)
        {
            Sqrt(a);
        }

        public void Integer(Number a)
        {
            Int(a);
        }

        public void Magnitudef(Number a)
        {
            Magnitude(a);
        }

        /// <summary>
        /// SymbolIdent.Imaginary already goes to Number.Imag (the imaginary part), so Im is the
        /// other complex function Number offers: the value times i.
        /// </summary>
        public void Im(Number a)
        {
            Imaginary(a);
        }

        /// <summary>
        /// Power ratio in decibel: 10·log10(a).
        /// </summary>
        public void Db10(Number a)
        {
            Apply(this, a, x => 10.0 * Math.Log10(x));
        }

        /// <summary>
        /// Field (amplitude) ratio in decibel: 20·log10(a).
        /// </summary>
        public void Db20(Number a)
        {
            Apply(this, a, x => 20.0 * Math.Log10(x));
        }

        /// <summary>
        /// Inverse of Db10: 10^(a/10).
        /// </summary>
        public void RDb10(Number a)
        {
            Apply(this, a, x => Math.Pow(10.0, x / 10.0));
        }

        /// <summary>
        /// Inverse of Db20: 10^(a/20).
        /// </summary>
        public void RDb20(Number a)
        {
            Apply(this, a, x => Math.Pow(10.0, x / 20.0));
        }

        /// <summary>
        /// Big(a): the value in the BigNum representation (digits and exponent), element by
        /// element for a list.
        /// </summary>
        public void ConvertToBig(Number a)
        {
            ToBig(this, a);
        }

        private static void ToBig(Number r, Number a)
        {
            if (r == a) a = new Number(a);

            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                r.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    ToBig(r.list[i], a.list[i]);
                }
            }
            else
            {
                try
                {
                    if (r.CheckEndless(a.typeFlag)) return;

                    // The getter sets a.exponent as it converts, so it is read first.
                    BigInteger b = a.big;
                    int e = a.exponent;
                    r.big = b;
                    r.exponent = e;
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        /// <summary>
        /// Real(a): back from BigNum to a decimal in Decimal mode, otherwise to a double.
        /// </summary>
        public void ConvertToSmall(Number a)
        {
            ToSmall(this, a);
        }

        private static void ToSmall(Number r, Number a)
        {
            if (r == a) a = new Number(a);

            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                r.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    ToSmall(r.list[i], a.list[i]);
                }
            }
            else
            {
                try
                {
                    if (r.CheckEndless(a.typeFlag)) return;

                    if (Mode.mathMode == MathAccuracyMode.Decimal)
                    {
                        r.ReadDecimal(a.dec);
                    }
                    else
                    {
                        r.ReadDouble(a.val);
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        #endregion
    }
}
