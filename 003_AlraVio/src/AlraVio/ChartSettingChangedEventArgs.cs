namespace Alravio
{
    /// <summary>
    /// Sent when a chart box's chart type changes.
    /// </summary>
    public class ChartSettingChangedEventArgs
    {
        public DisplayChart.ChartType chartType;
    }
}
