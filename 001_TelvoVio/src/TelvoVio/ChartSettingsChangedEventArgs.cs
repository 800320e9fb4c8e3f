using System.Windows.Media;

namespace TelvoVio
{
    /// <summary>
    /// The general settings of a chart, sent between the chart box, the chart settings panel and
    /// the chart tool box.
    /// </summary>
    public class ChartSettingsChangedEventArgs
    {
        public Color BorderColor { get; set; }
        public double BorderThickness { get; set; }
        public Color BackgroundColor { get; set; }
        public string TitleText { get; set; } = "";
        public double TitleFontSize { get; set; }
        public Color TitleFontColor { get; set; }
        public bool CrossLines { get; set; }
        public bool View3D { get; set; }
        public bool Shadow { get; set; }
        public bool ScrollbarEnabled { get; set; }
        public bool ZoomEnabled { get; set; }
        public bool LabelEnabled { get; set; }
        public bool AxisEnabled { get; set; }
        public bool MarkerEnabled { get; set; }
        public ChartLightingMode LightlingMode { get; set; }

        /// <summary>
        /// The chart theme number; 1 gives "Theme1".
        /// </summary>
        public int Theme { get; set; }
        public bool LightWight { get; set; }

        /// <summary>
        /// Read by the tool box for its legend button.
        /// </summary>
        public bool ShowLegend { get; set; }
    }
}
