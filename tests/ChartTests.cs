/*
 * Checks the tick interval AxisManager computes for a value range: each case builds a manager with
 * max before min, calls Calculate, then reads Interval. The two helpers fix every flag and vary
 * only the limits, while FlagsChangeTheInterval changes one flag at a time from that baseline. A
 * NaN Interval leaves the choice to the chart.
 */
using Alravio;
using NorbeNo;
using Xunit;

namespace AlraVio.Tests
{
    /// <summary>
    /// The tick interval AxisManager works out for AxisX(a, b) and AxisY(a, b), called with the
    /// flags PlotTools passes.
    /// </summary>
    public class ChartTests
    {
        static double XInterval(double min, double max)
        {
            // Max is passed before min; these bools are the baseline that the
            // FlagsChangeTheInterval cases each change once.
            AxisManager am = new AxisManager(max, min, false, true, true, false, RedAxisRepresentations.AxisX, false, 10, false, false);
            am.Calculate();
            return am.Interval;
        }

        static double YInterval(double min, double max)
        {
            // Same as XInterval except that the first flag is true and the axis is AxisY.
            AxisManager am = new AxisManager(max, min, true, true, true, false, RedAxisRepresentations.AxisY, false, 10, false, false);
            am.Calculate();
            return am.Interval;
        }

        [Fact]
        public void AxisXSplitsTheRangeIntoAtMostTenNiceSteps()
        {
            Assert.Equal(1, XInterval(0, 10), 12);
            Assert.Equal(1, XInterval(0, 7), 12);
            Assert.Equal(1, XInterval(100, 110), 12);
            Assert.Equal(0.05, XInterval(0, 0.5), 12);
            // -3 to 12 spans 15, a tenth is 1.5, and the step rises to 2; likewise 0 to 3000 gives
            // 300, rising to 500.
            Assert.Equal(2, XInterval(-3, 12), 12);
            Assert.Equal(500, XInterval(0, 3000), 12);
        }

        [Fact]
        public void AxisYGivesTheSameIntervalAsAxisX()
        {
            Assert.Equal(XInterval(-1, 1), YInterval(-1, 1), 12);
            // -1 to 1 spans 2, so a tenth, 0.2, is already a step the axis keeps.
            Assert.Equal(0.2, YInterval(-1, 1), 12);
        }

        [Fact]
        public void LimitsMayComeInEitherOrder()
        {
            // Min 10 and max 0 arrive swapped, yet they still give the interval of 0 to 10.
            AxisManager am = new AxisManager(0, 10, false, true, true, false, RedAxisRepresentations.AxisX, false, 10, false, false);
            am.Calculate();
            Assert.Equal(1, am.Interval, 12);
        }

        [Fact]
        public void EmptyRangeLeavesTheIntervalToTheChart()
        {
            // A range of zero width gives NaN rather than a step.
            Assert.True(double.IsNaN(XInterval(5, 5)));
        }

        [Fact]
        public void FlagsChangeTheInterval()
        {
            // Not rounded: a tenth of the range.
            AxisManager plain = new AxisManager(7, 0, false, true, false, false, RedAxisRepresentations.AxisX, false, 10, false, false);
            plain.Calculate();
            Assert.Equal(0.7, plain.Interval, 12);

            // Whole numbers only: at least 1.
            AxisManager whole = new AxisManager(0.5, 0, false, true, true, false, RedAxisRepresentations.AxisX, false, 10, true, false);
            whole.Calculate();
            Assert.Equal(1, whole.Interval, 12);

            // Zero taken in: 0..110 in tenths rounds to 20.
            AxisManager zero = new AxisManager(110, 100, false, true, true, false, RedAxisRepresentations.AxisX, false, 10, false, true);
            zero.Calculate();
            Assert.Equal(20, zero.Interval, 12);

            // A logarithmic axis ticks once per power.
            AxisManager log = new AxisManager(1000, 1, false, true, true, true, RedAxisRepresentations.AxisX, false, 10, false, false);
            log.Calculate();
            Assert.Equal(1, log.Interval, 12);

            // No calculation: NaN lets the chart choose.
            AxisManager none = new AxisManager(10, 0, false, false, true, false, RedAxisRepresentations.AxisX, false, 10, false, false);
            none.Calculate();
            Assert.True(double.IsNaN(none.Interval));
        }
    }
}
