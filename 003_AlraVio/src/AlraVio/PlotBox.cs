using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Visifire.Charts;

namespace Alravio
{
    /// <summary>
    /// A chart box the worksheet functions Plot, Line, Rect, Ellipse, Arc, Dot, Bubble, AxisX and
    /// AxisY draw into (PlotTools). They find it by PlotNumber. Every calculation starts with
    /// Reset, which takes the series and the fixed axis ranges away; each Plot call then adds its
    /// series with ExecutePlot.
    /// </summary>
    public class PlotBox : ChartBox
    {
        /// <summary>
        /// The figure number Plot(..., n) names; a new box gets one more than the highest number
        /// on the worksheet.
        /// </summary>
        public int PlotNumber { get; set; }

        /// <summary>
        /// Set by AxisX(a, b): Plot then makes no x list of its own, and ExecutePlot spreads the
        /// points over a..b.
        /// </summary>
        public bool IsFixAxisX { get; set; }

        public bool IsFixAxisY { get; set; }

        /// <summary>
        /// Keeps a "title:" argument from switching the legend on, for a plot that hid it.
        /// </summary>
        public bool LegendLock { get; set; }

        private double xMin = double.NaN;
        private double xMax = double.NaN;

        public PlotBox(Point pos, Panel parent)
            : base(pos, parent)
        {
            boxType = BoxType.Plot;
            int highest = 0;
            for (Box b = Box.BoxList; b != null; b = b.next)
            {
                if (b is PlotBox)
                    highest = Math.Max(highest, (b as PlotBox).PlotNumber);
            }
            PlotNumber = highest + 1;
            ContextMenu = new PlotboxContextMenu(this);
        }

        /// <summary>
        /// Adds one series, y over x, to the plot of pb (this box). When x is shorter than y, as
        /// with a fixed X axis and no x list, the points are spread evenly over the fixed range, or
        /// over 0 to n-1. The plot arguments choose how it is drawn: render type, line style,
        /// thickness and colour, markers, bubble sizes and the series title.
        /// </summary>
        public void ExecutePlot(PlotBox pb, List<Number> x, List<Number> y, List<Number> bubble, PlotArgs pa)
        {
            // The chart joins the box with its first plot, as Plot.ShowChart does for a chart box.
            if (ActualChart == null)
            {
                Children.Add(Chart2d);
                ActualChart = Chart2d;
                Background = Brushes.Transparent;
                RemoveStartImage();
            }
            if (x.Count < y.Count)
            {
                double lo = IsFixAxisX ? xMin : 0;
                double hi = IsFixAxisX ? xMax : y.Count - 1;
                x = new List<Number>();
                for (int i = 0; i < y.Count; i++)
                {
                    x.Add(new Number(y.Count > 1 ? lo + (hi - lo) * i / (y.Count - 1) : lo));
                }
            }
            DisplayChart.Plot.PlotDataPoints(this, x, y, pa.Render);
            DataSeries ds = Chart2d.Series[Chart2d.Series.Count - 1];

            ds.LineStyle = pa.Styles;
            ds.LineThickness = pa.LineThickness;
            if (pa.IsLineColorSet)
            {
                // "color:#0000aa" has no alpha byte, so it is drawn opaque.
                Color c = TelvoVio.MediaDye.ColorFromInt(pa.LineColor);
                if (c.A == 0)
                    c.A = 255;
                ds.Color = new SolidColorBrush(c);
            }
            if (pa.IsMarkerDefined)
            {
                ds.MarkerType = pa.MarkerType;
                ds.MarkerEnabled = true;
            }
            if (pa.IsMakerSizeDefined)
            {
                ds.MarkerSize = pa.MarkerSize;
                ds.MarkerEnabled = true;
            }
            if (pa.MarkerDisabled)
            {
                ds.MarkerEnabled = false;
            }
            if (bubble != null)
            {
                for (int i = 0; i < ds.DataPoints.Count && i < bubble.Count; i++)
                {
                    ds.DataPoints[i].ZValue = bubble[i].Val;
                }
            }
            if (pa.Is3d)
            {
                ds.LightingEnabled = true;
            }
            if (pa.IsTitleSet)
            {
                ds.Name = pa.Title;
                if (!LegendLock)
                {
                    ShowLegend = true;
                    ds.ShowInLegend = true;
                }
            }
        }

        /// <summary>
        /// Fixes the X axis to min..max; NaN bounds follow the data again.
        /// </summary>
        public void SetXLimit(double min, double max)
        {
            xMin = min;
            xMax = max;
            Chart2d.AxesX[0].AxisMinimum = min;
            Chart2d.AxesX[0].AxisMaximum = max;
        }

        /// <summary>
        /// Fixes the Y axis to min..max; NaN bounds follow the data again.
        /// </summary>
        public void SetYLimit(double min, double max)
        {
            Chart2d.AxesY[0].AxisMinimum = min;
            Chart2d.AxesY[0].AxisMaximum = max;
        }

        /// <summary>
        /// Empties the plot before a calculation: no series, axes that follow the data with the
        /// box's own intervals, and no legend lock.
        /// </summary>
        public void Reset()
        {
            Chart2d.Series.Clear();
            IsFixAxisX = false;
            IsFixAxisY = false;
            LegendLock = false;
            SetXLimit(double.NaN, double.NaN);
            SetYLimit(double.NaN, double.NaN);
            DisplayChart.Plot.SetIntervalX(this);
            SetYInterval(YInterval);
        }
    }
}
