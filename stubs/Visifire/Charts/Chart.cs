// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Charts
{
    /// <summary>
    /// A chart that draws itself: titles, legend, axes with grid, the series and the trend lines
    /// (ChartPainter does the drawing). Every change to a chart part counts up one revision
    /// number; a loaded chart draws again on the next frame after it. AnimatedUpdate,
    /// AnimationEnabled, ScrollingEnabled, ZoomingEnabled, View3D and Theme are kept but do not
    /// change the drawing. A new chart has one X and one Y axis.
    /// </summary>
    public class Chart : Control
    {
        public static readonly DependencyProperty PlotAreaProperty = DependencyProperty.Register("PlotArea", typeof(PlotArea), typeof(Chart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        static int revision;
        int drawnRevision = -1;
        string colorSet = "Visifire1";

        public Chart()
        {
            SetValue(PlotAreaProperty, new PlotArea());
            AxesX.Add(new Axis());
            AxesY.Add(new Axis());
            // Only a chart that is shown listens for frames, so a removed chart is not kept alive
            // by the static event.
            Loaded += (s, e) => CompositionTarget.Rendering += Chart_Rendering;
            Unloaded += (s, e) => CompositionTarget.Rendering -= Chart_Rendering;
        }

        public PlotArea PlotArea
        {
            get { return (PlotArea)GetValue(PlotAreaProperty); }
        }

        public AxisCollection AxesX { get; } = new AxisCollection();
        public AxisCollection AxesY { get; } = new AxisCollection();
        public ChartCollection<Legend> Legends { get; } = new ChartCollection<Legend>();
        public ChartCollection<Title> Titles { get; } = new ChartCollection<Title>();
        public ChartCollection<DataSeries> Series { get; } = new ChartCollection<DataSeries>();
        public ChartCollection<TrendLine> TrendLines { get; } = new ChartCollection<TrendLine>();

        /// <summary>
        /// The palette of the series (of the slices for pie charts): Visifire1, Visifire2,
        /// VisiGray, VisiBlue, VisiRed or VisiGreen; another name gives Visifire1.
        /// </summary>
        public string ColorSet
        {
            get { return colorSet; }
            set { colorSet = value; Touch(); }
        }

        public string Theme { get; set; }
        public bool View3D { get; set; }
        public bool AnimatedUpdate { get; set; }
        public bool AnimationEnabled { get; set; }
        public bool ScrollingEnabled { get; set; }
        public bool ZoomingEnabled { get; set; }

        /// <summary>
        /// Lets the user pick a printer and prints the chart as drawn.
        /// </summary>
        public void Print()
        {
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                dialog.PrintVisual(this, "Chart");
            }
        }

        /// <summary>
        /// Called by every chart part when it changes.
        /// </summary>
        internal static void Touch()
        {
            revision++;
        }

        protected override void OnRender(DrawingContext dc)
        {
            drawnRevision = revision;
            new ChartPainter(this, dc).Paint();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == BackgroundProperty || e.Property == BorderBrushProperty || e.Property == BorderThicknessProperty)
            {
                InvalidateVisual();
            }
        }

        void Chart_Rendering(object sender, EventArgs e)
        {
            if (drawnRevision != revision)
            {
                InvalidateVisual();
            }
        }
    }
}
