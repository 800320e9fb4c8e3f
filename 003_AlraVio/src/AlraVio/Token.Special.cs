using System;
using System.Collections.Generic;
using System.Numerics;
using MathNet.Numerics;

namespace AlraVio
{
    /// <summary>
    /// Special functions from MathNet.Numerics.SpecialFunctions: error function, gamma family,
    /// beta, binomial and multinomial coefficients, Bessel and Struve functions, logistic
    /// function. One-argument functions work element by element on lists.
    /// </summary>
    public partial class Token
    {
        #region single argument (CallSysFunction)

        public void Erf(Number a)
        {
            Apply(this, a, SpecialFunctions.Erf);
        }

        public void Erfc(Number a)
        {
            Apply(this, a, SpecialFunctions.Erfc);
        }

        public void Ierf(Number a)
        {
            Apply(this, a, SpecialFunctions.ErfInv);
        }

        public void Ierfc(Number a)
        {
            Apply(this, a, SpecialFunctions.ErfcInv);
        }

        /// <summary>
        /// Psi, the logarithmic derivative of the gamma function.
        /// </summary>
        public void DiGamma(Number a)
        {
            Apply(this, a, SpecialFunctions.DiGamma);
        }

        /// <summary>
        /// Ipsi, the inverse of DiGamma.
        /// </summary>
        public void DiGammaInv(Number a)
        {
            Apply(this, a, SpecialFunctions.DiGammaInv);
        }

        /// <summary>
        /// The logistic function 1/(1 + e^-x).
        /// </summary>
        public void Sigmoid(Number a)
        {
            Apply(this, a, SpecialFunctions.Logistic);
        }

        /// <summary>
        /// The first derivative of the logistic function, σ(x)·(1 - σ(x)).
        /// </summary>
        public void Sigmoid1d(Number a)
        {
            Apply(this, a, x =>
            {
                double s = SpecialFunctions.Logistic(x);
                return s * (1.0 - s);
            });
        }

        /// <summary>
        /// The inverse of the logistic function, ln(p/(1 - p)).
        /// </summary>
        public void Logit(Number a)
        {
            Apply(this, a, SpecialFunctions.Logit);
        }

        /// <summary>
        /// n! for a whole n from 0; exact in BigNum mode, otherwise a double (Endless above 170).
        /// </summary>
        public void Factorial(Number a)
        {
            FactorialOf(this, a);
        }

        private static void FactorialOf(Number r, Number a)
        {
            if (r == a) a = new Number(a);
            if ((a.typeFlag & NumTypeFlagSet.List) != 0)
            {
                r.CreateList(a.list.Count);
                for (int i = 0; i < a.list.Count; i++)
                {
                    FactorialOf(r.list[i], a.list[i]);
                }
            }
            else
            {
                try
                {
                    if (r.CheckEndless(a.typeFlag)) return;
                    if (Mode.mathMode == MathAccuracyMode.BigNum)
                    {
                        r.big = SpecialFunctions.Factorial(new BigInteger(a.nat));
                    }
                    else
                    {
                        r.Read(SpecialFunctions.Factorial((int)a.nat));
                    }
                }
                catch (Exception ex)
                {
                    Error.UseErrorTextPos(ex.Message);
                }
            }
        }

        public void FactorialLn(Number a)
        {
            Apply(this, a, x => SpecialFunctions.FactorialLn((int)x));
        }

        #endregion

        #region several arguments

        /// <summary>
        /// Reads n single values.
        /// </summary>
        private static bool Values(List<Number> temp, int n, out double[] v)
        {
            v = null;
            if (!Args(temp, n, n) || !Scalars(temp)) return false;
            v = new double[n];
            for (int i = 0; i < n; i++)
            {
                v[i] = temp[i].val;
            }
            return true;
        }

        /// <summary>
        /// Stores f, reporting an exception as the error text.
        /// </summary>
        private bool StoreResult(Func<double> f)
        {
            try
            {
                Read(f());
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Beta(a, b), the Euler beta function.
        /// </summary>
        public bool Beta(List<Number> temp)
        {
            double[] v;
            if (!Values(temp, 2, out v)) return false;
            return StoreResult(() => SpecialFunctions.Beta(v[0], v[1]));
        }

        /// <summary>
        /// IBeta(a, b, x), the lower incomplete beta function.
        /// </summary>
        public bool BetaInc(List<Number> temp)
        {
            double[] v;
            if (!Values(temp, 3, out v)) return false;
            return StoreResult(() => SpecialFunctions.BetaIncomplete(v[0], v[1], v[2]));
        }

        /// <summary>
        /// Binomial(n, k), the binomial coefficient n over k.
        /// </summary>
        public bool Binomial(List<Number> temp)
        {
            double[] v;
            if (!Values(temp, 2, out v)) return false;
            return StoreResult(() => SpecialFunctions.Binomial((int)v[0], (int)v[1]));
        }

        public bool BinomialLn(List<Number> temp)
        {
            double[] v;
            if (!Values(temp, 2, out v)) return false;
            return StoreResult(() => SpecialFunctions.BinomialLn((int)v[0], (int)v[1]));
        }

        /// <summary>
        /// Mnpc(n, [n1, n2, ...]), the multinomial coefficient n!/(n1!·n2!·...); the parts must
        /// add up to n.
        /// </summary>
        public bool Mnpc(List<Number> temp)
        {
            double[] k;
            if (!Args(temp, 2, 2) || !Scalar(temp[0]) || !ReadVector(temp[1], out k)) return false;
            int n = (int)temp[0].nat;
            int[] ni = Array.ConvertAll(k, x => (int)x);
            return StoreResult(() => SpecialFunctions.Multinomial(n, ni));
        }

        /// <summary>
        /// Mnpd([p1, p2, ...], [x1, x2, ...]), the probability of the counts x under the multinomial
        /// distribution with the probabilities p and x1 + x2 + ... trials.
        /// </summary>
        public bool Mnpd(List<Number> temp)
        {
            double[] p, x;
            if (!TwoVectors(temp, out p, out x)) return false;
            int[] xi = Array.ConvertAll(x, v => (int)v);
            int trials = 0;
            foreach (int c in xi)
            {
                trials += c;
            }
            return StoreResult(() => new MathNet.Numerics.Distributions.Multinomial(p, trials).Probability(xi));
        }

        /// <summary>
        /// Bessel(order, x) and friends: the order is a single value, x a value or a list.
        /// </summary>
        private bool Bessel(List<Number> temp, Func<double, double, double> f)
        {
            if (!Args(temp, 2, 2) || !Scalar(temp[0])) return false;
            double v = temp[0].val;
            Apply(this, temp[1], x => f(v, x));
            return true;
        }

        public bool BesselI(List<Number> temp)
        {
            return Bessel(temp, SpecialFunctions.BesselI);
        }

        public bool BesselIe(List<Number> temp)
        {
            return Bessel(temp, SpecialFunctions.BesselIScaled);
        }

        public bool BesselJ(List<Number> temp)
        {
            return Bessel(temp, SpecialFunctions.BesselJ);
        }

        public bool BesselJe(List<Number> temp)
        {
            return Bessel(temp, SpecialFunctions.BesselJScaled);
        }

        public bool BesselK(List<Number> temp)
        {
            return Bessel(temp, SpecialFunctions.BesselK);
        }

        public bool BesselKe(List<Number> temp)
        {
            return Bessel(temp, SpecialFunctions.BesselKScaled);
        }

        public bool BesselY(List<Number> temp)
        {
            return Bessel(temp, SpecialFunctions.BesselY);
        }

        public bool BesselYe(List<Number> temp)
        {
            return Bessel(temp, SpecialFunctions.BesselYScaled);
        }

        /// <summary>
        /// Struve(order, x), the modified Struve function L of order 0 or 1 (the orders MathNet
        /// has); any other order is e113.
        /// </summary>
        public bool Struve(List<Number> temp)
        {
            if (!Args(temp, 2, 2) || !Scalar(temp[0])) return false;
            double v = temp[0].val;
            if (v == 0)
            {
                Apply(this, temp[1], SpecialFunctions.StruveL0);
            }
            else if (v == 1)
            {
                Apply(this, temp[1], SpecialFunctions.StruveL1);
            }
            else
            {
                ReportAt(EN.e113, temp[0]);
                return false;
            }
            return true;
        }

        #endregion
    }
}
