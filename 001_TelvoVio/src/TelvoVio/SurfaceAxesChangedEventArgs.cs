/*
 * Holds the data of one axes change: the event kind, plus title text, font size and offset for the
 * X, Y and Z axes, and the orientation of the Y title.
 */
using System.Windows;
using System.Windows.Controls;
using WPF.Controls;

namespace TelvoVio {
    public class SurfaceAxesChangedEventArgs {
        /// <summary>
        /// Stays Undefined unless the sender sets a kind.
        /// </summary>
        public SurfaceAxesEventType Type { get; set; } = SurfaceAxesEventType.Undefined;

        public string TitleXText { get; set; }
        public double TitleXFontSize { get; set; }
        public double TitleXOffset { get; set; }

        public string TitleYText { get; set; }
        public double TitleYFontSize { get; set; }
        public double TitleYOffset { get; set; }

        public string TitleZText { get; set; }
        public double TitleZFontSize { get; set; }
        public double TitleZOffset { get; set; }

        public Orientation TitleYOrientation { get; set; }
    }
}
