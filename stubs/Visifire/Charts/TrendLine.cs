// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Charts
{
    /// <summary>
    /// A straight line across the plot: Vertical at X = Value, Horizontal at Y = Value.
    /// </summary>
    public class TrendLine
    {
        Orientation orientation = Orientation.Horizontal;
        double value;
        double lineThickness = 1;
        Brush lineColor = Brushes.Red;

        public Orientation Orientation { get { return orientation; } set { orientation = value; Chart.Touch(); } }
        public double Value { get { return value; } set { this.value = value; Chart.Touch(); } }
        public double LineThickness { get { return lineThickness; } set { lineThickness = value; Chart.Touch(); } }
        public Brush LineColor { get { return lineColor; } set { lineColor = value; Chart.Touch(); } }
    }
}
