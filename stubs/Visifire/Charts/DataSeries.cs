// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System.Windows.Media;
using Visifire.Commons;

namespace Visifire.Charts
{
    /// <summary>
    /// One series of data points and how it is drawn. LightingEnabled, LightWeight and
    /// BubbleStyle are kept but do not change the drawing.
    /// </summary>
    public class DataSeries
    {
        RenderAs renderAs = RenderAs.Column;
        DataPointCollection dataPoints = new DataPointCollection();
        string name;
        Brush color;
        bool? labelEnabled;
        bool? showInLegend;
        bool? markerEnabled;
        MarkerTypes markerType = MarkerTypes.Circle;
        double markerSize = double.NaN;
        LineStyles lineStyle = LineStyles.Solid;
        double lineThickness = double.NaN;

        public RenderAs RenderAs { get { return renderAs; } set { renderAs = value; Chart.Touch(); } }
        public DataPointCollection DataPoints { get { return dataPoints; } set { dataPoints = value; Chart.Touch(); } }

        /// <summary>
        /// The legend text; null gives "Series n".
        /// </summary>
        public string Name { get { return name; } set { name = value; Chart.Touch(); } }

        /// <summary>
        /// Null takes the next colour of the chart's colour set.
        /// </summary>
        public Brush Color { get { return color; } set { color = value; Chart.Touch(); } }
        public bool? LabelEnabled { get { return labelEnabled; } set { labelEnabled = value; Chart.Touch(); } }

        /// <summary>
        /// Null shows the series in the legend only when the chart has more than one series.
        /// </summary>
        public bool? ShowInLegend { get { return showInLegend; } set { showInLegend = value; Chart.Touch(); } }

        /// <summary>
        /// Null shows markers on Line, Spline and StepLine series and hides them on the others.
        /// </summary>
        public bool? MarkerEnabled { get { return markerEnabled; } set { markerEnabled = value; Chart.Touch(); } }
        public MarkerTypes MarkerType { get { return markerType; } set { markerType = value; Chart.Touch(); } }

        /// <summary>
        /// NaN gives 8.
        /// </summary>
        public double MarkerSize { get { return markerSize; } set { markerSize = value; Chart.Touch(); } }
        public LineStyles LineStyle { get { return lineStyle; } set { lineStyle = value; Chart.Touch(); } }

        /// <summary>
        /// NaN gives 2.
        /// </summary>
        public double LineThickness { get { return lineThickness; } set { lineThickness = value; Chart.Touch(); } }

        public bool LightingEnabled { get; set; }
        public bool LightWeight { get; set; }
        public BubbleStyles BubbleStyle { get; set; }
    }
}
