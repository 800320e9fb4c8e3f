// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
namespace Visifire.Charts
{
    /// <summary>
    /// An X or Y axis: its range (NaN bounds follow the data), tick interval (NaN chooses one),
    /// logarithmic scale, number format and title. A Y axis without grids draws grid lines; an X
    /// axis draws them only when it has an enabled grid.
    /// </summary>
    public class Axis
    {
        double axisMinimum = double.NaN;
        double axisMaximum = double.NaN;
        double interval = double.NaN;
        bool logarithmic;
        double logarithmBase = 10;
        string title;
        string valueFormatString;
        bool enabled = true;
        double fontSize = 10;

        public double AxisMinimum { get { return axisMinimum; } set { axisMinimum = value; Chart.Touch(); } }
        public double AxisMaximum { get { return axisMaximum; } set { axisMaximum = value; Chart.Touch(); } }
        public double Interval { get { return interval; } set { interval = value; Chart.Touch(); } }
        public bool Logarithmic { get { return logarithmic; } set { logarithmic = value; Chart.Touch(); } }
        public double LogarithmBase { get { return logarithmBase; } set { logarithmBase = value; Chart.Touch(); } }
        public string Title { get { return title; } set { title = value; Chart.Touch(); } }

        /// <summary>
        /// A .NET number format for the tick labels, for example "0.00"; empty shows up to six
        /// significant digits.
        /// </summary>
        public string ValueFormatString { get { return valueFormatString; } set { valueFormatString = value; Chart.Touch(); } }

        /// <summary>
        /// False hides the axis line, its labels and its title.
        /// </summary>
        public bool Enabled { get { return enabled; } set { enabled = value; Chart.Touch(); } }
        public double FontSize { get { return fontSize; } set { fontSize = value; Chart.Touch(); } }
        public ChartCollection<ChartGrid> Grids { get; } = new ChartCollection<ChartGrid>();
    }
}
