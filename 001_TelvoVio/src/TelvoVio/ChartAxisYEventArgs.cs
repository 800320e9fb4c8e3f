namespace TelvoVio
{
    /// <summary>
    /// The Y axis settings of a chart, sent between the chart box and the Y axis panel.
    /// EscReference is the name of the chart's variable in the escaped form of the program's
    /// Tools.TxToXUnicode.
    /// </summary>
    public class ChartAxisYEventArgs
    {
        public string Title { get; set; } = "";
        public string EscReference { get; set; } = "";

        /// <summary>
        /// A .NET number format for the axis labels, for example "0.00"; empty is automatic.
        /// </summary>
        public string YFormat { get; set; } = "";
        public bool Logarithmic { get; set; }
        public double MinimumValue { get; set; }
        public double LogBase { get; set; }

        /// <summary>
        /// NaN lets the chart choose the interval.
        /// </summary>
        public double Interval { get; set; } = double.NaN;
        public bool GridEnabled { get; set; }

        /// <summary>
        /// The colour of every other band between the grid lines: 0 none, 1 blue, 2 yellow,
        /// 3 green, 4 grey.
        /// </summary>
        public int Interlace { get; set; }
    }
}
