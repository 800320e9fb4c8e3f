using System;
using System.Collections.Generic;
using System.Numerics;
using MathNet.Numerics;

namespace AlraVio
{
    /// <summary>
    /// Signal and sequence generators. Each makes a list from MathNet.Numerics.Generate; the
    /// arguments are in the order of the function window's templates, and optional trailing
    /// arguments (delay, phase, mean) default to 0.
    /// </summary>
    public partial class Token
    {
        /// <summary>
        /// Checks the count and that every argument is a single value, then stores the list gen
        /// makes from the argument values.
        /// </summary>
        private bool Generated(List<Number> temp, int min, int max, Func<double[], double[]> gen)
        {
            if (!Args(temp, min, max) || !Scalars(temp)) return false;
            double[] p = new double[max];
            for (int i = 0; i < temp.Count; i++)
            {
                p[i] = temp[i].val;
            }
            try
            {
                WriteVector(this, gen(p));
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Impulse(length, amplitude, delay): amplitude at position delay, 0 elsewhere.
        /// </summary>
        public bool Impulse(List<Number> temp)
        {
            return Generated(temp, 3, 3, p => Generate.Impulse((int)p[0], p[1], (int)p[2]));
        }

        /// <summary>
        /// LinRange(start, step, stop): start, start + step, ... up to stop.
        /// </summary>
        public bool LinearRange(List<Number> temp)
        {
            return Generated(temp, 3, 3, p => Generate.LinearRange(p[0], p[1], p[2]));
        }

        /// <summary>
        /// LogSpace(length, startExponent, stopExponent): length values from 10^start to 10^stop,
        /// evenly spaced on a log scale.
        /// </summary>
        public bool LogSpace(List<Number> temp)
        {
            return Generated(temp, 3, 3, p => Generate.LogSpaced((int)p[0], p[1], p[2]));
        }

        /// <summary>
        /// Period(length, samplingRate, frequency, amplitude[, offset[, delay]]): a periodic ramp
        /// (sawtooth phase) sampled at samplingRate.
        /// </summary>
        public bool Periode(List<Number> temp)
        {
            return Generated(temp, 4, 6, p => Generate.Periodic((int)p[0], p[1], p[2], p[3], p[4], (int)p[5]));
        }

        /// <summary>
        /// PeriodPuls(length, period, amplitude, delay): amplitude every period samples.
        /// </summary>
        public bool PeriodicImpuls(List<Number> temp)
        {
            return Generated(temp, 4, 4, p => Generate.PeriodicImpulse((int)p[0], (int)p[1], p[2], (int)p[3]));
        }

        /// <summary>
        /// RectWave(length, highDuration, lowDuration, lowValue, highValue[, delay]).
        /// </summary>
        public bool RectWave(List<Number> temp)
        {
            return Generated(temp, 5, 6, p => Generate.Square((int)p[0], (int)p[1], (int)p[2], p[3], p[4], (int)p[5]));
        }

        /// <summary>
        /// SawWave(length, period, lowValue, highValue[, delay]).
        /// </summary>
        public bool SawWave(List<Number> temp)
        {
            return Generated(temp, 4, 5, p => Generate.Sawtooth((int)p[0], (int)p[1], p[2], p[3], (int)p[4]));
        }

        /// <summary>
        /// SinWave(length, samplingRate, frequency, amplitude[, mean[, phase[, delay]]]).
        /// </summary>
        public bool SinWave(List<Number> temp)
        {
            return Generated(temp, 4, 7, p => Generate.Sinusoidal((int)p[0], p[1], p[2], p[3], p[4], p[5], (int)p[6]));
        }

        /// <summary>
        /// Step(length, amplitude, delay): 0 before position delay, amplitude from there on.
        /// </summary>
        public bool Step(List<Number> temp)
        {
            return Generated(temp, 3, 3, p => Generate.Step((int)p[0], p[1], (int)p[2]));
        }

        /// <summary>
        /// TriWave(length, raiseDuration, fallDuration, lowValue, highValue[, delay]).
        /// </summary>
        public bool TriWave(List<Number> temp)
        {
            return Generated(temp, 5, 6, p => Generate.Triangle((int)p[0], (int)p[1], (int)p[2], p[3], p[4], (int)p[5]));
        }

        /// <summary>
        /// Gaussian(length, mean, standardDeviation): normally distributed random values.
        /// </summary>
        public bool Gaussian(List<Number> temp)
        {
            return Generated(temp, 3, 3, p => Generate.Normal((int)p[0], p[1], p[2]));
        }

        /// <summary>
        /// StdWave(length): standard normally distributed random values.
        /// </summary>
        public void StdWave(Number a)
        {
            if (this == a) a = new Number(this);
            if (!Scalar(a)) return;
            try
            {
                WriteVector(this, Generate.Standard((int)a.nat));
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
            }
        }

        /// <summary>
        /// Fibonacci(length): the first length Fibonacci numbers, exact in BigNum mode.
        /// </summary>
        public void Fibonacci(Number a)
        {
            if (this == a) a = new Number(this);
            if (!Scalar(a)) return;
            try
            {
                BigInteger[] f = Generate.Fibonacci((int)a.nat);
                CreateList(f.Length);
                for (int i = 0; i < f.Length; i++)
                {
                    if (Mode.mathMode == MathAccuracyMode.BigNum)
                    {
                        list[i].big = f[i];
                    }
                    else
                    {
                        list[i].Read((double)f[i]);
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
