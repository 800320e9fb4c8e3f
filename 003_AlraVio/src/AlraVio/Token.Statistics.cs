using System;
using System.Collections.Generic;
using MathNet.Numerics.Statistics;

namespace AlraVio
{
    /// <summary>
    /// Statistics of flat lists, computed by MathNet.Numerics.Statistics. As with Number's
    /// Variance and SVariance, the plain name is the population form and the S form the sample
    /// form (Kurtosis/SKurt, Skew/SSkew, Covari/SCovari).
    /// </summary>
    public partial class Token
    {
        /// <summary>
        /// Stores f of the flat list a; exceptions become the error text.
        /// </summary>
        private void OnVector(Number a, Action<double[]> f)
        {
            double[] v;
            if (this == a) a = new Number(this);
            if (!ReadVector(a, out v)) return;
            try
            {
                f(v);
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
            }
        }

        #region single argument (CallSysFunction)

        public void Entropy(Number a)
        {
            OnVector(a, v => Read(Statistics.Entropy(v)));
        }

        /// <summary>
        /// The five-number summary: minimum, lower quartile, median, upper quartile, maximum.
        /// </summary>
        public void FiveNum(Number a)
        {
            OnVector(a, v => WriteVector(this, Statistics.FiveNumberSummary(v)));
        }

        public void GeoMean(Number a)
        {
            OnVector(a, v => Read(Statistics.GeometricMean(v)));
        }

        public void HarmonicMean(Number a)
        {
            OnVector(a, v => Read(Statistics.HarmonicMean(v)));
        }

        public void InterquartileRange(Number a)
        {
            OnVector(a, v => Read(Statistics.InterquartileRange(v)));
        }

        public void Kurtosis(Number a)
        {
            OnVector(a, v => Read(Statistics.PopulationKurtosis(v)));
        }

        public void SKurt(Number a)
        {
            OnVector(a, v => Read(Statistics.Kurtosis(v)));
        }

        public void Skew(Number a)
        {
            OnVector(a, v => Read(Statistics.PopulationSkewness(v)));
        }

        public void SSkew(Number a)
        {
            OnVector(a, v => Read(Statistics.Skewness(v)));
        }

        /// <summary>
        /// [mean, standard deviation] of the sample.
        /// </summary>
        public void MeanStDev(Number a)
        {
            OnVector(a, v =>
            {
                var ms = Statistics.MeanStandardDeviation(v);
                WriteVector(this, new double[] { ms.Item1, ms.Item2 });
            });
        }

        /// <summary>
        /// [mean, variance] of the sample.
        /// </summary>
        public void MeanVari(Number a)
        {
            OnVector(a, v =>
            {
                var mv = Statistics.MeanVariance(v);
                WriteVector(this, new double[] { mv.Item1, mv.Item2 });
            });
        }

        public void RootMeanSquare(Number a)
        {
            OnVector(a, v => Read(Statistics.RootMeanSquare(v)));
        }

        #endregion

        #region several arguments

        private bool TwoVectors(List<Number> temp, out double[] x, out double[] y)
        {
            x = null;
            y = null;
            if (!Args(temp, 2, 2) || !ReadVector(temp[0], out x) || !ReadVector(temp[1], out y)) return false;
            if (x.Length != y.Length)
            {
                ReportAt(EN.e177, temp[1]);
                return false;
            }
            return true;
        }

        public bool Covari(List<Number> temp)
        {
            double[] x, y;
            if (!TwoVectors(temp, out x, out y)) return false;
            Read(Statistics.PopulationCovariance(x, y));
            return true;
        }

        public bool SCovari(List<Number> temp)
        {
            double[] x, y;
            if (!TwoVectors(temp, out x, out y)) return false;
            Read(Statistics.Covariance(x, y));
            return true;
        }

        /// <summary>
        /// Ecd(data, x): the empirical distribution function of data at x, element by element for
        /// a list x.
        /// </summary>
        public bool Ecf(List<Number> temp)
        {
            double[] d;
            if (!Args(temp, 2, 2) || !ReadVector(temp[0], out d)) return false;
            Apply(this, temp[1], x => Statistics.EmpiricalCDF(d, x));
            return true;
        }

        /// <summary>
        /// Eicd(data, tau): the empirical inverse distribution function (quantile) of data at tau,
        /// element by element for a list tau.
        /// </summary>
        public bool Eicf(List<Number> temp)
        {
            double[] d;
            if (!Args(temp, 2, 2) || !ReadVector(temp[0], out d)) return false;
            Apply(this, temp[1], x => Statistics.EmpiricalInvCDF(d, x));
            return true;
        }

        /// <summary>
        /// Ecdf(data) is the empirical distribution function at each value of data. Ecdf(data,
        /// start, step) evaluates it at start, start + step, ... up to the largest value of data.
        /// </summary>
        public bool Ecdf(List<Number> temp)
        {
            double[] d;
            if (!Args(temp, 1, 3) || temp.Count == 2 && !Args(temp, 3, 3)) return false;
            if (!ReadVector(temp[0], out d)) return false;
            Func<double, double> f = Statistics.EmpiricalCDFFunc(d);
            List<double> x = new List<double>();
            if (temp.Count == 1)
            {
                x.AddRange(d);
            }
            else if (!Steps(temp, Statistics.Maximum(d), x))
            {
                return false;
            }
            WriteVector(this, x.ConvertAll(v => f(v)));
            return true;
        }

        /// <summary>
        /// Eicdf(data) is the empirical inverse distribution function at i/n for i = 1..n (n the
        /// count of data). Eicdf(data, start, step) evaluates it at start, start + step, ... up to
        /// 1.
        /// </summary>
        public bool Eicdf(List<Number> temp)
        {
            double[] d;
            if (!Args(temp, 1, 3) || temp.Count == 2 && !Args(temp, 3, 3)) return false;
            if (!ReadVector(temp[0], out d)) return false;
            Func<double, double> f = Statistics.EmpiricalInvCDFFunc(d);
            List<double> x = new List<double>();
            if (temp.Count == 1)
            {
                for (int i = 1; i <= d.Length; i++)
                {
                    x.Add((double)i / d.Length);
                }
            }
            else if (!Steps(temp, 1.0, x))
            {
                return false;
            }
            WriteVector(this, x.ConvertAll(v => f(v)));
            return true;
        }

        /// <summary>
        /// Fills x with temp[1], temp[1] + temp[2], ... up to end; a step that is not positive is
        /// e113.
        /// </summary>
        private static bool Steps(List<Number> temp, double end, List<double> x)
        {
            if (!Scalar(temp[1]) || !Scalar(temp[2])) return false;
            double start = temp[1].val;
            double step = temp[2].val;
            if (step <= 0)
            {
                ReportAt(EN.e113, temp[2]);
                return false;
            }
            for (int i = 0; start + i * step <= end; i++)
            {
                x.Add(start + i * step);
            }
            return true;
        }

        /// <summary>
        /// MoveAver(data, n): the moving average over windows of n values.
        /// </summary>
        public bool MoveAver(List<Number> temp)
        {
            double[] d;
            if (!Args(temp, 2, 2) || !ReadVector(temp[0], out d) || !Scalar(temp[1])) return false;
            try
            {
                WriteVector(this, Statistics.MovingAverage(d, (int)temp[1].nat));
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// OrderStatistic(data, k): the k-th smallest value (1-based).
        /// </summary>
        public bool OrderStatistic(List<Number> temp)
        {
            double[] d;
            if (!Args(temp, 2, 2) || !ReadVector(temp[0], out d) || !Scalar(temp[1])) return false;
            int k = (int)temp[1].nat;
            if (k < 1 || k > d.Length)
            {
                ReportAt(EN.e179, temp[1]);
                return false;
            }
            Read(Statistics.OrderStatistic(d, k));
            return true;
        }

        #endregion
    }
}
