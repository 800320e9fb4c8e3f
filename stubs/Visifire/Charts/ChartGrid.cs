// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System.Windows.Media;

namespace Visifire.Charts
{
    /// <summary>
    /// The grid lines of an axis, drawn at its ticks; InterlacedColor fills every other band
    /// between them.
    /// </summary>
    public class ChartGrid
    {
        bool enabled = true;
        Brush interlacedColor;

        public bool Enabled { get { return enabled; } set { enabled = value; Chart.Touch(); } }
        public Brush InterlacedColor { get { return interlacedColor; } set { interlacedColor = value; Chart.Touch(); } }
        public bool AnimationEnabled { get; set; }
    }
}
