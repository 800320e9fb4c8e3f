// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System.Windows.Media;

namespace Visifire.Charts
{
    /// <summary>
    /// The part of a data point that is set while walking a series' points.
    /// </summary>
    public interface IDataPoint
    {
        Brush Color { get; set; }
        double ZValue { get; set; }
        string AxisXLabel { get; set; }
    }
}
