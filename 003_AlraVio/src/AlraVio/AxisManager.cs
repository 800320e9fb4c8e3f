using System;
using NorbeNo;

namespace Alravio
{
    /// <summary>
    /// Works out the tick interval of a plot axis from its limits, as the worksheet functions
    /// AxisX and AxisY need it: the range is split into at most maxIntervals parts and the part
    /// is rounded up to 1, 2 or 5 times a power of ten, so 0..10 gives 1 and 0..7 gives 1 as
    /// well. isVertical, axis and reversed describe the axis; they do not change the interval.
    /// </summary>
    public class AxisManager
    {
        readonly double max;
        readonly double min;
        readonly bool calculateInterval;
        readonly bool roundInterval;
        readonly bool logarithmic;
        readonly int maxIntervals;
        readonly bool integerInterval;
        readonly bool includeZero;

        /// <param name="max">the upper limit; the limits may be given in either order</param>
        /// <param name="min">the lower limit</param>
        /// <param name="isVertical">true for a Y axis</param>
        /// <param name="calculateInterval">false leaves Interval at NaN, so the chart chooses</param>
        /// <param name="roundInterval">rounds the interval up to 1, 2 or 5 times a power of ten</param>
        /// <param name="logarithmic">a logarithmic axis ticks once per power of its base: interval 1</param>
        /// <param name="axis">which axis the interval is for</param>
        /// <param name="reversed">true when the axis runs from max to min</param>
        /// <param name="maxIntervals">the most intervals the range is split into</param>
        /// <param name="integerInterval">makes the interval a whole number, at least 1</param>
        /// <param name="includeZero">widens the range to take in 0</param>
        public AxisManager(double max, double min, bool isVertical, bool calculateInterval, bool roundInterval, bool logarithmic,
            RedAxisRepresentations axis, bool reversed, int maxIntervals, bool integerInterval, bool includeZero)
        {
            this.max = max;
            this.min = min;
            this.calculateInterval = calculateInterval;
            this.roundInterval = roundInterval;
            this.logarithmic = logarithmic;
            this.maxIntervals = maxIntervals;
            this.integerInterval = integerInterval;
            this.includeZero = includeZero;
        }

        /// <summary>
        /// The result of Calculate; NaN before it, and when the range is empty.
        /// </summary>
        public double Interval { get; private set; } = double.NaN;

        public void Calculate()
        {
            Interval = double.NaN;
            if (!calculateInterval) return;
            if (logarithmic)
            {
                Interval = 1;
                return;
            }
            double lo = Math.Min(min, max);
            double hi = Math.Max(min, max);
            if (includeZero)
            {
                lo = Math.Min(lo, 0);
                hi = Math.Max(hi, 0);
            }
            double interval = (hi - lo) / Math.Max(1, maxIntervals);
            if (!(interval > 0) || double.IsInfinity(interval)) return;
            if (roundInterval)
            {
                // The small tolerance keeps 0.2 from becoming 0.5 through rounding noise.
                double power = Math.Pow(10, Math.Floor(Math.Log10(interval)));
                double f = interval / power;
                interval = (f <= 1 + 1e-9 ? 1 : f <= 2 + 1e-9 ? 2 : f <= 5 + 1e-9 ? 5 : 10) * power;
            }
            if (integerInterval)
            {
                interval = Math.Max(1, Math.Ceiling(interval));
            }
            Interval = interval;
        }
    }
}
