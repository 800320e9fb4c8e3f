// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System.Windows.Media;

namespace Visifire.Charts
{
    /// <summary>
    /// One value of a series: XValue and YValue, or four YValues (open, close, high, low) for
    /// stock and candlestick series, and ZValue as the bubble size.
    /// </summary>
    public class DataPoint : IDataPoint
    {
        double xValue;
        double yValue;
        double[] yValues;
        double zValue = double.NaN;
        Brush color;
        string axisXLabel;
        bool? markerEnabled;
        string labelText;
        double labelFontSize = 10;

        public double XValue { get { return xValue; } set { xValue = value; Chart.Touch(); } }
        public double YValue { get { return yValue; } set { yValue = value; Chart.Touch(); } }
        public double[] YValues { get { return yValues; } set { yValues = value; Chart.Touch(); } }
        public double ZValue { get { return zValue; } set { zValue = value; Chart.Touch(); } }

        /// <summary>
        /// Null takes the series colour.
        /// </summary>
        public Brush Color { get { return color; } set { color = value; Chart.Touch(); } }

        /// <summary>
        /// When any point has one, the X axis shows these texts instead of numbers.
        /// </summary>
        public string AxisXLabel { get { return axisXLabel; } set { axisXLabel = value; Chart.Touch(); } }

        /// <summary>
        /// Null takes the series setting.
        /// </summary>
        public bool? MarkerEnabled { get { return markerEnabled; } set { markerEnabled = value; Chart.Touch(); } }

        /// <summary>
        /// Shown instead of the value when the series' labels are on.
        /// </summary>
        public string LabelText { get { return labelText; } set { labelText = value; Chart.Touch(); } }
        public double LabelFontSize { get { return labelFontSize; } set { labelFontSize = value; Chart.Touch(); } }
    }
}
