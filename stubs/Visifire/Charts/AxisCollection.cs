// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
namespace Visifire.Charts
{
    /// <summary>
    /// The X or the Y axes of a chart; the chart draws the first one.
    /// </summary>
    public class AxisCollection : ChartCollection<Axis>
    {
    }
}
