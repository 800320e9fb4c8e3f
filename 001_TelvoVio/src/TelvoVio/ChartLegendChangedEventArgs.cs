namespace TelvoVio
{
    /// <summary>
    /// The legend settings of a chart, sent between the chart box and the legend panel.
    /// </summary>
    public class ChartLegendChangedEventArgs
    {
        public bool LegendVisible { get; set; }
        public string ColorSet { get; set; }
        public LegendAlign LegendDock { get; set; }

        /// <summary>
        /// The chart box renames its series only when it gets a new array, so the panel sends a
        /// new one each time.
        /// </summary>
        public string[] SeriesName { get; set; }
    }
}
