// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System.Windows.Media;

namespace Visifire.Charts
{
    /// <summary>
    /// A title line, centred above the plot.
    /// </summary>
    public class Title
    {
        string text;
        double fontSize = 12;
        Brush fontColor = Brushes.Black;

        public string Text { get { return text; } set { text = value; Chart.Touch(); } }
        public double FontSize { get { return fontSize; } set { fontSize = value; Chart.Touch(); } }
        public Brush FontColor { get { return fontColor; } set { fontColor = value; Chart.Touch(); } }
    }
}
