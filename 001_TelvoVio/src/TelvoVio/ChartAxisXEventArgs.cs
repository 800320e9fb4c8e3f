namespace TelvoVio
{
    /// <summary>
    /// The X axis settings of a chart, sent between the chart box and the X axis panel.
    /// EscReference is the name of the X reference variable in the escaped form of the program's
    /// Tools.TxToXUnicode (a symbol character is Esc plus its base character).
    /// </summary>
    public class ChartAxisXEventArgs
    {
        public string EscReference { get; set; } = "";

        /// <summary>
        /// NaN lets the chart choose the interval.
        /// </summary>
        public double Interval { get; set; } = double.NaN;
        public string Title { get; set; } = "";
        public bool Logarithmic { get; set; }
        public double MinimumValue { get; set; }
        public double LogBase { get; set; }
        public bool GridEnabled { get; set; }

        /// <summary>
        /// The number format of the axis labels; sent by the chart box's XFormatChanged.
        /// </summary>
        public string Format { get; set; } = "";
    }
}
