// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
namespace Visifire.Charts
{
    /// <summary>
    /// The data points of one series, in drawing order.
    /// </summary>
    public class DataPointCollection : ChartCollection<DataPoint>
    {
    }
}
