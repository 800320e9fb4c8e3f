using System.Windows.Controls;

namespace Alravio
{
    /// <summary>
    /// The panel a chart box takes its chart from: it is made with a new chart as its only child.
    /// The chart box takes the chart out, places it itself and keeps this panel, sized like the
    /// chart, one level below it.
    /// </summary>
    public class ChartBase : Canvas
    {
        public Visifire.Charts.Chart chart = new Visifire.Charts.Chart();

        public ChartBase()
        {
            Children.Add(chart);
        }
    }
}
