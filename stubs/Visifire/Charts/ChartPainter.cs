// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Visifire.Commons;

namespace Visifire.Charts
{
    /// <summary>
    /// Draws one chart into a DrawingContext: background and border, titles, legend, then the
    /// series by the RenderAs of the first one (pie and doughnut, pyramid and funnels, radar and
    /// polar, or X/Y axes with grid, interlaced bands, the series and the trend lines).
    /// </summary>
    internal class ChartPainter
    {
        static readonly Dictionary<string, Color[]> Palettes = new Dictionary<string, Color[]>
        {
            { "Visifire1", Rgb(0x4F81BC, 0xC0504E, 0x9BBB58, 0x8064A1, 0x4AACC5, 0xF79647, 0x2C4D75, 0x772C2A) },
            { "Visifire2", Rgb(0x1F77B4, 0xFF7F0E, 0x2CA02C, 0xD62728, 0x9467BD, 0x8C564B, 0xE377C2, 0x7F7F7F) },
            { "VisiGray", Rgb(0x404040, 0x707070, 0x9A9A9A, 0xBDBDBD, 0x585858, 0x878787, 0xADADAD, 0x2A2A2A) },
            { "VisiBlue", Rgb(0x08306B, 0x2171B5, 0x6BAED6, 0x08519C, 0x4292C6, 0x9ECAE1, 0x084594, 0x3182BD) },
            { "VisiRed", Rgb(0x67000D, 0xCB181D, 0xFB6A4A, 0xA50F15, 0xEF3B2C, 0xFC9272, 0x99000D, 0xDE2D26) },
            { "VisiGreen", Rgb(0x00441B, 0x238B45, 0x74C476, 0x006D2C, 0x41AB5D, 0xA1D99B, 0x005A32, 0x31A354) }
        };

        readonly Chart chart;
        readonly DrawingContext dc;
        readonly double pixelsPerDip;
        readonly Color[] palette;

        public ChartPainter(Chart chart, DrawingContext dc)
        {
            this.chart = chart;
            this.dc = dc;
            pixelsPerDip = VisualTreeHelper.GetDpi(chart).PixelsPerDip;
            if (chart.ColorSet == null || !Palettes.TryGetValue(chart.ColorSet, out palette))
            {
                palette = Palettes["Visifire1"];
            }
        }

        public void Paint()
        {
            double w = chart.ActualWidth, h = chart.ActualHeight;
            if (w < 20 || h < 20) return;
            double bt = chart.BorderThickness.Left;
            Pen border = bt > 0 && chart.BorderBrush != null ? new Pen(chart.BorderBrush, bt) : null;
            dc.DrawRectangle(chart.Background, border, new Rect(bt / 2, bt / 2, w - bt, h - bt));

            Rect area = new Rect(bt + 6, bt + 4, Math.Max(0, w - 2 * bt - 12), Math.Max(0, h - 2 * bt - 10));
            foreach (Title t in chart.Titles)
            {
                FormattedText ft = Text(t.Text ?? "", t.FontSize, t.FontColor ?? Brushes.Black);
                ft.SetFontWeight(FontWeights.Bold);
                dc.DrawText(ft, new Point(area.X + (area.Width - ft.Width) / 2, area.Y));
                area = Shrink(area, 0, ft.Height + 4, 0, 0);
            }

            List<DataSeries> series = chart.Series.ToList();
            if (series.Count == 0) return;
            RenderAs kind = series[0].RenderAs;
            area = PaintLegend(area, series, kind);
            if (area.Width < 20 || area.Height < 20) return;

            if (kind == RenderAs.Pie || kind == RenderAs.Doughnut)
                PaintPie(area, series[0], kind == RenderAs.Doughnut);
            else if (kind == RenderAs.Pyramid || kind == RenderAs.SectionFunnel || kind == RenderAs.StreamLineFunnel)
                PaintFunnel(area, series[0], kind);
            else if (kind == RenderAs.Radar || kind == RenderAs.Polar)
                PaintRadar(area, series, kind == RenderAs.Polar);
            else
                PaintXY(area, series, kind);
        }

        #region Legend

        Rect PaintLegend(Rect area, List<DataSeries> series, RenderAs kind)
        {
            List<KeyValuePair<string, Brush>> entries = new List<KeyValuePair<string, Brush>>();
            bool pointsInLegend = kind == RenderAs.Pie || kind == RenderAs.Doughnut || kind == RenderAs.Pyramid || kind == RenderAs.SectionFunnel || kind == RenderAs.StreamLineFunnel;
            if (pointsInLegend)
            {
                if (series[0].ShowInLegend == false) return area;
                int i = 0;
                foreach (DataPoint dp in series[0].DataPoints)
                {
                    entries.Add(new KeyValuePair<string, Brush>(dp.AxisXLabel ?? Format(dp.YValue, null), dp.Color ?? PaletteBrush(i)));
                    i++;
                }
            }
            else
            {
                for (int i = 0; i < series.Count; i++)
                {
                    if (series[i].ShowInLegend ?? series.Count > 1)
                        entries.Add(new KeyValuePair<string, Brush>(series[i].Name ?? "Series " + (i + 1), SeriesBrush(series[i], i)));
                }
            }
            if (entries.Count == 0 || chart.Legends.Count == 0) return area;

            Legend lg = chart.Legends[0];
            List<FormattedText> texts = entries.Select(en => Text(en.Key, lg.FontSize, lg.Foreground ?? Brushes.Black, lg.FontFamily)).ToList();
            double lineH = texts.Max(t => t.Height) + 2;
            bool side = lg.HorizontalAlignment == HorizontalAlignment.Left || lg.HorizontalAlignment == HorizontalAlignment.Right;
            double boxW = side ? texts.Max(t => t.Width) + 26 : texts.Sum(t => t.Width + 24) + 6;
            double boxH = side ? lineH * entries.Count + 8 : lineH + 8;
            boxW = Math.Min(boxW, area.Width);
            boxH = Math.Min(boxH, area.Height);
            double x, y;
            if (side)
            {
                x = lg.HorizontalAlignment == HorizontalAlignment.Left ? area.Left : area.Right - boxW;
                y = lg.VerticalAlignment == VerticalAlignment.Top ? area.Top : lg.VerticalAlignment == VerticalAlignment.Bottom ? area.Bottom - boxH : area.Top + (area.Height - boxH) / 2;
                area = lg.HorizontalAlignment == HorizontalAlignment.Left ? Shrink(area, boxW + 6, 0, 0, 0) : Shrink(area, 0, 0, boxW + 6, 0);
            }
            else
            {
                x = area.Left + (area.Width - boxW) / 2;
                y = lg.VerticalAlignment == VerticalAlignment.Top ? area.Top : area.Bottom - boxH;
                area = lg.VerticalAlignment == VerticalAlignment.Top ? Shrink(area, 0, boxH + 6, 0, 0) : Shrink(area, 0, 0, 0, boxH + 6);
            }
            dc.DrawRectangle(null, new Pen(Brushes.LightGray, 1), new Rect(x, y, boxW, boxH));
            dc.PushClip(new RectangleGeometry(new Rect(x, y, boxW, boxH)));
            double ex = x + 6, ey = y + 4;
            for (int i = 0; i < entries.Count; i++)
            {
                dc.DrawRectangle(entries[i].Value, null, new Rect(ex, ey + (lineH - 10) / 2, 10, 10));
                dc.DrawText(texts[i], new Point(ex + 14, ey));
                if (side) ey += lineH; else ex += texts[i].Width + 24;
            }
            dc.Pop();
            return area;
        }

        #endregion

        #region X/Y charts

        /// <summary>
        /// One point as drawn: X, the bottom Y0 and the top Y1 (stacked series stand on the
        /// series before them), and the data point itself.
        /// </summary>
        class Bar
        {
            public double X, Y0, Y1;
            public DataPoint Dp;
        }

        void PaintXY(Rect area, List<DataSeries> series, RenderAs kind)
        {
            bool horizontal = kind == RenderAs.Bar || kind == RenderAs.StackedBar || kind == RenderAs.StackedBar100;
            bool hundred = kind == RenderAs.StackedColumn100 || kind == RenderAs.StackedBar100 || kind == RenderAs.StackedArea100;
            Axis ax = chart.AxesX.Count > 0 ? chart.AxesX[0] : new Axis();
            Axis ay = chart.AxesY.Count > 0 ? chart.AxesY[0] : new Axis();

            // Stacked series add up per X value, positive and negative values separately; the
            // 100 % kinds divide by the total of the absolute values.
            Dictionary<double, double> totals = new Dictionary<double, double>();
            foreach (DataSeries s in series.Where(s => IsStacked(s.RenderAs)))
                foreach (DataPoint dp in s.DataPoints)
                    totals[dp.XValue] = (totals.TryGetValue(dp.XValue, out double t) ? t : 0) + Math.Abs(Finite(dp.YValue));
            Dictionary<double, double> plus = new Dictionary<double, double>(), minus = new Dictionary<double, double>();
            List<List<Bar>> bars = new List<List<Bar>>();
            List<double> xs = new List<double>(), ys = new List<double>();
            bool withZero = false, categories = false;
            foreach (DataSeries s in series)
            {
                List<Bar> list = new List<Bar>();
                bool stacked = IsStacked(s.RenderAs);
                withZero |= IsBarLike(s.RenderAs) || IsArea(s.RenderAs);
                categories |= IsBarLike(s.RenderAs) || s.RenderAs == RenderAs.Stock || s.RenderAs == RenderAs.CandleStick;
                foreach (DataPoint dp in s.DataPoints)
                {
                    Bar b = new Bar { X = dp.XValue, Y0 = 0, Y1 = dp.YValue, Dp = dp };
                    if (stacked)
                    {
                        double v = Finite(dp.YValue);
                        if (hundred && totals[dp.XValue] > 0) v = v / totals[dp.XValue] * 100;
                        Dictionary<double, double> acc = v >= 0 ? plus : minus;
                        b.Y0 = acc.TryGetValue(dp.XValue, out double below) ? below : 0;
                        b.Y1 = b.Y0 + v;
                        acc[dp.XValue] = b.Y1;
                    }
                    xs.Add(b.X);
                    if (dp.YValues != null && (s.RenderAs == RenderAs.Stock || s.RenderAs == RenderAs.CandleStick))
                        ys.AddRange(dp.YValues);
                    else
                        ys.Add(b.Y1);
                    list.Add(b);
                }
                bars.Add(list);
            }

            // Columns, bars and candles stand on categories: half the smallest X spacing is
            // added on both sides so the outer ones are not cut.
            List<double> distinct = xs.Where(IsFinite).Distinct().OrderBy(v => v).ToList();
            double spacing = 1;
            for (int i = 1; i < distinct.Count; i++)
                spacing = i == 1 ? distinct[i] - distinct[i - 1] : Math.Min(spacing, distinct[i] - distinct[i - 1]);
            Scale sx = new Scale(ax, xs, false, categories ? spacing / 2 : 0);
            Scale sy = new Scale(ay, ys, withZero, 0);

            // The labels decide the margins: value labels beside the vertical axis, X labels
            // (texts of AxisXLabel where points have one) below the horizontal axis.
            List<KeyValuePair<double, string>> xLabels = new List<KeyValuePair<double, string>>();
            foreach (List<Bar> list in bars)
                foreach (Bar b in list)
                    if (b.Dp.AxisXLabel != null && !xLabels.Any(l => l.Key == b.X)) xLabels.Add(new KeyValuePair<double, string>(b.X, b.Dp.AxisXLabel));
            if (xLabels.Count == 0)
                xLabels = sx.Ticks().Select(t => new KeyValuePair<double, string>(sx.Value(t), Format(sx.Value(t), ax.ValueFormatString))).ToList();
            List<KeyValuePair<double, string>> yLabels = sy.Ticks().Select(t => new KeyValuePair<double, string>(sy.Value(t), Format(sy.Value(t), ay.ValueFormatString))).ToList();
            Axis vAxis = horizontal ? ax : ay, hAxis = horizontal ? ay : ax;
            List<FormattedText> vTexts = (horizontal ? xLabels : yLabels).Select(l => Text(l.Value, vAxis.FontSize, Brushes.Black)).ToList();
            List<FormattedText> hTexts = (horizontal ? yLabels : xLabels).Select(l => Text(l.Value, hAxis.FontSize, Brushes.Black)).ToList();
            FormattedText vTitle = vAxis.Enabled && !string.IsNullOrEmpty(vAxis.Title) ? Text(vAxis.Title, vAxis.FontSize + 1, Brushes.Black) : null;
            FormattedText hTitle = hAxis.Enabled && !string.IsNullOrEmpty(hAxis.Title) ? Text(hAxis.Title, hAxis.FontSize + 1, Brushes.Black) : null;
            double left = vAxis.Enabled ? (vTexts.Count > 0 ? vTexts.Max(t => t.Width) : 0) + 6 + (vTitle != null ? vTitle.Height + 4 : 0) : 4;
            double bottom = hAxis.Enabled ? (hTexts.Count > 0 ? hTexts.Max(t => t.Height) : 0) + 4 + (hTitle != null ? hTitle.Height + 4 : 0) : 4;
            Rect plot = Shrink(area, left, 6, 10, bottom);
            if (plot.Width < 10 || plot.Height < 10) return;

            Func<double, double, Point> P = (x, y) => horizontal
                ? new Point(plot.Left + sy.F(y) * plot.Width, plot.Bottom - sx.F(x) * plot.Height)
                : new Point(plot.Left + sx.F(x) * plot.Width, plot.Bottom - sy.F(y) * plot.Height);

            PaintGrid(plot, ax, sx, horizontal);
            PaintGrid(plot, ay, sy, !horizontal);

            dc.PushClip(new RectangleGeometry(plot));
            double barCount = series.Count(s => IsBarLike(s.RenderAs) && !IsStacked(s.RenderAs));
            int barIndex = 0;
            for (int si = 0; si < series.Count; si++)
            {
                DataSeries s = series[si];
                Brush brush = SeriesBrush(s, si);
                List<Bar> list = bars[si].Where(b => IsFinite(b.X) && IsFinite(b.Y1)).ToList();
                if (IsBarLike(s.RenderAs))
                {
                    double total = spacing * 0.7;
                    double bw = IsStacked(s.RenderAs) ? total : total / Math.Max(1, barCount);
                    double offset = IsStacked(s.RenderAs) ? -total / 2 : -total / 2 + barIndex * bw;
                    if (!IsStacked(s.RenderAs)) barIndex++;
                    foreach (Bar b in list)
                    {
                        double y0 = IsStacked(s.RenderAs) ? b.Y0 : (sy.Log ? sy.Value(sy.Lo) : 0);
                        Point p0 = P(b.X + offset, y0), p1 = P(b.X + offset + bw, b.Y1);
                        if (IsFinite(p1.X) && IsFinite(p1.Y)) dc.DrawRectangle(b.Dp.Color ?? brush, null, new Rect(p0, p1));
                    }
                }
                else if (IsArea(s.RenderAs))
                {
                    if (list.Count < 2) continue;
                    double floor = sy.Log ? sy.Value(sy.Lo) : 0;
                    StreamGeometry g = new StreamGeometry();
                    using (StreamGeometryContext c = g.Open())
                    {
                        c.BeginFigure(P(list[0].X, IsStacked(s.RenderAs) ? list[0].Y0 : floor), true, true);
                        foreach (Bar b in list) c.LineTo(P(b.X, b.Y1), true, false);
                        for (int i = list.Count - 1; i >= 0; i--) c.LineTo(P(list[i].X, IsStacked(s.RenderAs) ? list[i].Y0 : floor), true, false);
                    }
                    Brush fill = (list[0].Dp.Color ?? brush).Clone();
                    fill.Opacity *= 0.85;
                    dc.DrawGeometry(fill, null, g);
                }
                else if (s.RenderAs == RenderAs.Stock || s.RenderAs == RenderAs.CandleStick)
                {
                    Pen pen = new Pen(brush, 1.5);
                    double hw = spacing * 0.25;
                    foreach (Bar b in list.Where(b => b.Dp.YValues != null && b.Dp.YValues.Length >= 4))
                    {
                        double open = b.Dp.YValues[0], close = b.Dp.YValues[1], high = b.Dp.YValues[2], low = b.Dp.YValues[3];
                        dc.DrawLine(pen, P(b.X, high), P(b.X, low));
                        if (s.RenderAs == RenderAs.Stock)
                        {
                            dc.DrawLine(pen, P(b.X - hw, open), P(b.X, open));
                            dc.DrawLine(pen, P(b.X, close), P(b.X + hw, close));
                        }
                        else
                        {
                            // A falling day (close below open) is filled, a rising day hollow.
                            dc.DrawRectangle(close < open ? (b.Dp.Color ?? brush) : Brushes.White, pen, new Rect(P(b.X - hw, open), P(b.X + hw, close)));
                        }
                    }
                }
                else if (s.RenderAs == RenderAs.Point || s.RenderAs == RenderAs.Bubble)
                {
                    double maxZ = list.Select(b => Math.Abs(Finite(b.Dp.ZValue))).DefaultIfEmpty(0).Max();
                    foreach (Bar b in list)
                    {
                        if (s.RenderAs == RenderAs.Bubble)
                        {
                            double r = maxZ > 0 ? 4 + 16 * Math.Sqrt(Math.Abs(Finite(b.Dp.ZValue)) / maxZ) : 8;
                            Brush fill = (b.Dp.Color ?? brush).Clone();
                            fill.Opacity *= 0.7;
                            dc.DrawEllipse(fill, new Pen(b.Dp.Color ?? brush, 1), P(b.X, b.Y1), r, r);
                        }
                        else
                        {
                            PaintMarker(P(b.X, b.Y1), s.MarkerType, Size(s.MarkerSize, 8), b.Dp.Color ?? brush);
                        }
                    }
                }
                else
                {
                    PaintLine(s, bars[si], brush, P);
                }
                if (s.LabelEnabled == true)
                {
                    foreach (Bar b in list)
                    {
                        FormattedText ft = Text(b.Dp.LabelText ?? Format(b.Dp.YValue, ay.ValueFormatString), b.Dp.LabelFontSize, Brushes.Black);
                        Point p = P(b.X, b.Y1);
                        dc.DrawText(ft, new Point(p.X - ft.Width / 2, p.Y - ft.Height - 3));
                    }
                }
            }
            foreach (TrendLine tl in chart.TrendLines)
            {
                Pen pen = new Pen(tl.LineColor ?? Brushes.Red, tl.LineThickness);
                bool vertical = tl.Orientation == Orientation.Vertical;
                Point a = vertical ? P(tl.Value, sy.Value(sy.Lo)) : P(sx.Value(sx.Lo), tl.Value);
                Point b = vertical ? P(tl.Value, sy.Value(sy.Hi)) : P(sx.Value(sx.Hi), tl.Value);
                if (IsFinite(a.X) && IsFinite(a.Y) && IsFinite(b.X) && IsFinite(b.Y)) dc.DrawLine(pen, a, b);
            }
            dc.Pop();

            // Axis lines, tick labels and titles.
            Pen axisPen = new Pen(Brushes.Gray, 1);
            List<KeyValuePair<double, string>> vLabels = horizontal ? xLabels : yLabels, hLabels = horizontal ? yLabels : xLabels;
            if (vAxis.Enabled)
            {
                dc.DrawLine(axisPen, plot.TopLeft, plot.BottomLeft);
                for (int i = 0; i < vLabels.Count; i++)
                {
                    double y = horizontal ? P(vLabels[i].Key, 0).Y : P(0, vLabels[i].Key).Y;
                    if (y < plot.Top - 1 || y > plot.Bottom + 1) continue;
                    dc.DrawText(vTexts[i], new Point(plot.Left - vTexts[i].Width - 4, y - vTexts[i].Height / 2));
                }
                if (vTitle != null)
                {
                    Point c = new Point(area.Left + vTitle.Height / 2, plot.Top + plot.Height / 2);
                    dc.PushTransform(new RotateTransform(-90, c.X, c.Y));
                    dc.DrawText(vTitle, new Point(c.X - vTitle.Width / 2, c.Y - vTitle.Height / 2));
                    dc.Pop();
                }
            }
            if (hAxis.Enabled)
            {
                dc.DrawLine(axisPen, plot.BottomLeft, plot.BottomRight);
                for (int i = 0; i < hLabels.Count; i++)
                {
                    double x = horizontal ? P(0, hLabels[i].Key).X : P(hLabels[i].Key, 0).X;
                    if (x < plot.Left - 1 || x > plot.Right + 1) continue;
                    dc.DrawText(hTexts[i], new Point(x - hTexts[i].Width / 2, plot.Bottom + 3));
                }
                if (hTitle != null)
                    dc.DrawText(hTitle, new Point(plot.Left + (plot.Width - hTitle.Width) / 2, area.Bottom - hTitle.Height));
            }
        }

        /// <summary>
        /// Grid lines at the ticks of one axis, after the interlaced bands of its first grid.
        /// </summary>
        void PaintGrid(Rect plot, Axis axis, Scale s, bool alongY)
        {
            bool show = axis.Grids.Count == 0 ? axis == (chart.AxesY.Count > 0 ? chart.AxesY[0] : null) : axis.Grids.Any(g => g.Enabled);
            Brush band = axis.Grids.Count > 0 ? axis.Grids[0].InterlacedColor : null;
            List<double> ticks = s.Ticks();
            Func<double, double> pos = t => alongY ? plot.Bottom - (t - s.Lo) / (s.Hi - s.Lo) * plot.Height : plot.Left + (t - s.Lo) / (s.Hi - s.Lo) * plot.Width;
            if (band != null)
            {
                for (int i = 0; i + 1 < ticks.Count; i += 2)
                {
                    double a = pos(ticks[i]), b = pos(ticks[i + 1]);
                    dc.DrawRectangle(band, null, alongY ? new Rect(plot.Left, Math.Min(a, b), plot.Width, Math.Abs(b - a)) : new Rect(Math.Min(a, b), plot.Top, Math.Abs(b - a), plot.Height));
                }
            }
            if (!show) return;
            Pen pen = new Pen(Brushes.Gainsboro, 1);
            foreach (double t in ticks)
            {
                double p = pos(t);
                if (alongY) dc.DrawLine(pen, new Point(plot.Left, p), new Point(plot.Right, p));
                else dc.DrawLine(pen, new Point(p, plot.Top), new Point(p, plot.Bottom));
            }
        }

        /// <summary>
        /// Line, QuickLine, StepLine and Spline; a NaN value breaks the line.
        /// </summary>
        void PaintLine(DataSeries s, List<Bar> list, Brush brush, Func<double, double, Point> P)
        {
            Pen pen = new Pen(brush, Size(s.LineThickness, 2));
            if (s.LineStyle == LineStyles.Dashed) pen.DashStyle = DashStyles.Dash;
            if (s.LineStyle == LineStyles.Dotted) pen.DashStyle = DashStyles.Dot;
            List<Point> pts = list.Select(b => P(b.X, b.Y1)).ToList();
            StreamGeometry g = new StreamGeometry();
            using (StreamGeometryContext c = g.Open())
            {
                bool open = false;
                for (int i = 0; i < pts.Count; i++)
                {
                    Point p = pts[i];
                    if (!IsFinite(p.X) || !IsFinite(p.Y)) { open = false; continue; }
                    if (!open) { c.BeginFigure(p, false, false); open = true; continue; }
                    Point q = pts[i - 1];
                    if (s.RenderAs == RenderAs.StepLine)
                    {
                        c.LineTo(new Point(p.X, q.Y), true, false);
                        c.LineTo(p, true, false);
                    }
                    else if (s.RenderAs == RenderAs.Spline)
                    {
                        // Catmull-Rom through the neighbours, as cubic Bezier control points.
                        Point q0 = i >= 2 && IsFinite(pts[i - 2].Y) ? pts[i - 2] : q;
                        Point p1 = i + 1 < pts.Count && IsFinite(pts[i + 1].Y) ? pts[i + 1] : p;
                        c.BezierTo(new Point(q.X + (p.X - q0.X) / 6, q.Y + (p.Y - q0.Y) / 6), new Point(p.X - (p1.X - q.X) / 6, p.Y - (p1.Y - q.Y) / 6), p, true, true);
                    }
                    else
                    {
                        c.LineTo(p, true, false);
                    }
                }
            }
            dc.DrawGeometry(null, pen, g);
            bool markersByDefault = s.RenderAs == RenderAs.Line || s.RenderAs == RenderAs.Spline || s.RenderAs == RenderAs.StepLine;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Dp.MarkerEnabled ?? s.MarkerEnabled ?? markersByDefault)
                    PaintMarker(pts[i], s.MarkerType, Size(s.MarkerSize, 8), list[i].Dp.Color ?? brush);
            }
        }

        void PaintMarker(Point p, MarkerTypes type, double size, Brush brush)
        {
            if (!IsFinite(p.X) || !IsFinite(p.Y)) return;
            double r = size / 2;
            Pen pen = new Pen(brush, 1.5);
            switch (type)
            {
                case MarkerTypes.Square:
                    dc.DrawRectangle(brush, null, new Rect(p.X - r, p.Y - r, size, size));
                    break;
                case MarkerTypes.Cross:
                    dc.DrawLine(pen, new Point(p.X - r, p.Y - r), new Point(p.X + r, p.Y + r));
                    dc.DrawLine(pen, new Point(p.X - r, p.Y + r), new Point(p.X + r, p.Y - r));
                    break;
                case MarkerTypes.Line:
                    dc.DrawLine(pen, new Point(p.X - r, p.Y), new Point(p.X + r, p.Y));
                    break;
                case MarkerTypes.Diamond:
                    dc.DrawGeometry(brush, null, Polygon(new Point(p.X, p.Y - r), new Point(p.X + r, p.Y), new Point(p.X, p.Y + r), new Point(p.X - r, p.Y)));
                    break;
                case MarkerTypes.Triangle:
                    dc.DrawGeometry(brush, null, Polygon(new Point(p.X, p.Y - r), new Point(p.X + r, p.Y + r), new Point(p.X - r, p.Y + r)));
                    break;
                default:
                    dc.DrawEllipse(brush, null, p, r, r);
                    break;
            }
        }

        #endregion

        #region Pie, funnel, radar

        /// <summary>
        /// Slices clockwise from the top, one per positive value; a doughnut leaves the inner half
        /// of the radius open.
        /// </summary>
        void PaintPie(Rect area, DataSeries s, bool doughnut)
        {
            List<DataPoint> pts = s.DataPoints.Where(dp => dp.YValue > 0 && IsFinite(dp.YValue)).ToList();
            double total = pts.Sum(dp => dp.YValue);
            if (total <= 0) return;
            Point c = new Point(area.Left + area.Width / 2, area.Top + area.Height / 2);
            double r = Math.Min(area.Width, area.Height) / 2 - 4, ri = doughnut ? r / 2 : 0;
            double start = -90;
            for (int i = 0; i < pts.Count; i++)
            {
                DataPoint dp = pts[i];
                double sweep = dp.YValue / total * 360;
                Brush fill = dp.Color ?? PaletteBrush(s.DataPoints.IndexOf(dp));
                Pen pen = new Pen(Brushes.White, 1);
                if (sweep >= 359.99)
                {
                    dc.DrawGeometry(fill, pen, new CombinedGeometry(GeometryCombineMode.Exclude, new EllipseGeometry(c, r, r), new EllipseGeometry(c, ri, ri)));
                }
                else
                {
                    StreamGeometry g = new StreamGeometry();
                    using (StreamGeometryContext ctx = g.Open())
                    {
                        ctx.BeginFigure(Polar(c, ri, start), true, true);
                        ctx.LineTo(Polar(c, r, start), true, false);
                        ctx.ArcTo(Polar(c, r, start + sweep), new System.Windows.Size(r, r), 0, sweep > 180, SweepDirection.Clockwise, true, false);
                        ctx.LineTo(Polar(c, ri, start + sweep), true, false);
                        if (ri > 0) ctx.ArcTo(Polar(c, ri, start), new System.Windows.Size(ri, ri), 0, sweep > 180, SweepDirection.Counterclockwise, true, false);
                    }
                    dc.DrawGeometry(fill, pen, g);
                }
                if (s.LabelEnabled == true)
                {
                    FormattedText ft = Text(dp.LabelText ?? dp.AxisXLabel ?? Format(dp.YValue, null), dp.LabelFontSize, Brushes.Black);
                    Point p = Polar(c, (r + ri) / 2 + (doughnut ? 0 : r * 0.15), start + sweep / 2);
                    dc.DrawText(ft, new Point(p.X - ft.Width / 2, p.Y - ft.Height / 2));
                }
                start += sweep;
            }
        }

        /// <summary>
        /// A pyramid stacks the values as slices of a triangle. Funnels give each value a band as
        /// wide as the value, narrowing towards the next one; the section funnel leaves gaps.
        /// </summary>
        void PaintFunnel(Rect area, DataSeries s, RenderAs kind)
        {
            List<DataPoint> pts = s.DataPoints.Where(dp => dp.YValue > 0 && IsFinite(dp.YValue)).ToList();
            if (pts.Count == 0) return;
            double cx = area.Left + area.Width / 2, total = pts.Sum(dp => dp.YValue), max = pts.Max(dp => dp.YValue);
            double gap = kind == RenderAs.SectionFunnel ? 3 : 0, y = area.Top, cum = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                double top, bottom, y0 = y, y1;
                if (kind == RenderAs.Pyramid)
                {
                    top = cum / total;
                    cum += pts[i].YValue;
                    bottom = cum / total;
                    y1 = area.Top + bottom * area.Height;
                }
                else
                {
                    top = pts[i].YValue / max;
                    bottom = i + 1 < pts.Count ? pts[i + 1].YValue / max : top * 0.6;
                    y1 = y0 + area.Height / pts.Count - gap;
                }
                double hw0 = top * area.Width / 2, hw1 = bottom * area.Width / 2;
                dc.DrawGeometry(pts[i].Color ?? PaletteBrush(i), new Pen(Brushes.White, 1), Polygon(new Point(cx - hw0, y0), new Point(cx + hw0, y0), new Point(cx + hw1, y1), new Point(cx - hw1, y1)));
                if (s.LabelEnabled == true)
                {
                    FormattedText ft = Text(pts[i].LabelText ?? pts[i].AxisXLabel ?? Format(pts[i].YValue, null), pts[i].LabelFontSize, Brushes.Black);
                    dc.DrawText(ft, new Point(cx - ft.Width / 2, (y0 + y1 - ft.Height) / 2));
                }
                y = y1 + gap;
            }
        }

        /// <summary>
        /// Radar puts the points at equal angles clockwise from the top; polar takes XValue as the
        /// angle in degrees. The radius runs from 0 to the largest value.
        /// </summary>
        void PaintRadar(Rect area, List<DataSeries> series, bool polar)
        {
            Point c = new Point(area.Left + area.Width / 2, area.Top + area.Height / 2);
            double r = Math.Min(area.Width, area.Height) / 2 - 6;
            double max = series.SelectMany(s => s.DataPoints).Select(dp => Finite(dp.YValue)).DefaultIfEmpty(0).Max();
            int n = Math.Max(3, series.Max(s => s.DataPoints.Count));
            if (max <= 0) max = 1;
            Pen gridPen = new Pen(Brushes.Gainsboro, 1);
            for (int k = 1; k <= 4; k++) dc.DrawEllipse(null, gridPen, c, r * k / 4, r * k / 4);
            for (int k = 0; k < (polar ? 8 : n); k++) dc.DrawLine(gridPen, c, Polar(c, r, -90 + k * 360.0 / (polar ? 8 : n)));
            for (int si = 0; si < series.Count; si++)
            {
                Brush brush = SeriesBrush(series[si], si);
                List<Point> pts = series[si].DataPoints.Select((dp, i) => Polar(c, r * Math.Max(0, Finite(dp.YValue)) / max, -90 + (polar ? dp.XValue : i * 360.0 / n))).ToList();
                if (pts.Count == 0) continue;
                Brush fill = brush.Clone();
                fill.Opacity *= 0.3;
                dc.DrawGeometry(polar ? null : fill, new Pen(brush, 2), Polygon(pts.ToArray()));
                foreach (Point p in pts) PaintMarker(p, series[si].MarkerType, Size(series[si].MarkerSize, 6), brush);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps one axis' values to 0..1. Lo and Hi are in scale units: the value itself, or its
        /// logarithm for a logarithmic axis. NaN bounds of the axis follow the data and are
        /// widened to whole intervals.
        /// </summary>
        class Scale
        {
            public double Lo, Hi, Step;
            public bool Log;
            readonly double logBase;

            public Scale(Axis a, List<double> values, bool withZero, double padding)
            {
                Log = a.Logarithmic && a.LogarithmBase > 1;
                logBase = a.LogarithmBase;
                List<double> t = values.Select(T).Where(IsFinite).ToList();
                Lo = t.Count > 0 ? t.Min() : 0;
                Hi = t.Count > 0 ? t.Max() : 1;
                if (withZero && !Log)
                {
                    Lo = Math.Min(Lo, 0);
                    Hi = Math.Max(Hi, 0);
                }
                Lo -= padding;
                Hi += padding;
                bool fixLo = IsFinite(T(a.AxisMinimum)), fixHi = IsFinite(T(a.AxisMaximum));
                if (fixLo) Lo = T(a.AxisMinimum);
                if (fixHi) Hi = T(a.AxisMaximum);
                if (Hi <= Lo)
                {
                    double d = Math.Abs(Lo) > 0 ? Math.Abs(Lo) / 10 : 1;
                    if (!fixLo) Lo -= d;
                    if (!fixHi || Hi <= Lo) Hi = Lo + 2 * d;
                }
                Step = a.Interval > 0 ? a.Interval : NiceStep(Hi - Lo, 5);
                if (Log) Step = Math.Max(1, Math.Round(Step));
                if ((Hi - Lo) / Step > 200) Step = NiceStep(Hi - Lo, 5);
                if (!fixLo && padding == 0) Lo = Math.Floor(Lo / Step + 1e-9) * Step;
                if (!fixHi && padding == 0) Hi = Math.Ceiling(Hi / Step - 1e-9) * Step;
                if (Hi <= Lo) Hi = Lo + Step;
            }

            public double T(double v)
            {
                return Log ? (v > 0 ? Math.Log(v) / Math.Log(logBase) : double.NaN) : v;
            }

            public double F(double v)
            {
                return (T(v) - Lo) / (Hi - Lo);
            }

            public double Value(double t)
            {
                return Log ? Math.Pow(logBase, t) : t;
            }

            /// <summary>
            /// The multiples of Step between Lo and Hi, in scale units.
            /// </summary>
            public List<double> Ticks()
            {
                List<double> list = new List<double>();
                for (long k = (long)Math.Ceiling(Lo / Step - 1e-9); k * Step <= Hi + Step * 1e-9; k++)
                    list.Add(k * Step);
                return list;
            }
        }

        /// <summary>
        /// The 1, 2 or 5 times a power of ten that divides range into at most about count parts.
        /// </summary>
        static double NiceStep(double range, int count)
        {
            double raw = range / count;
            if (!(raw > 0) || double.IsInfinity(raw)) return 1;
            double e = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / e;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * e;
        }

        static bool IsStacked(RenderAs r)
        {
            return r == RenderAs.StackedColumn || r == RenderAs.StackedColumn100 || r == RenderAs.StackedBar || r == RenderAs.StackedBar100 || r == RenderAs.StackedArea || r == RenderAs.StackedArea100;
        }

        static bool IsBarLike(RenderAs r)
        {
            return r == RenderAs.Column || r == RenderAs.StackedColumn || r == RenderAs.StackedColumn100 || r == RenderAs.Bar || r == RenderAs.StackedBar || r == RenderAs.StackedBar100;
        }

        static bool IsArea(RenderAs r)
        {
            return r == RenderAs.Area || r == RenderAs.StackedArea || r == RenderAs.StackedArea100;
        }

        static bool IsFinite(double v)
        {
            return !double.IsNaN(v) && !double.IsInfinity(v);
        }

        static double Finite(double v)
        {
            return IsFinite(v) ? v : 0;
        }

        static double Size(double v, double fallback)
        {
            return v > 0 ? v : fallback;
        }

        static Color[] Rgb(params int[] rgb)
        {
            return rgb.Select(c => Color.FromRgb((byte)(c >> 16), (byte)(c >> 8), (byte)c)).ToArray();
        }

        static Point Polar(Point c, double r, double degrees)
        {
            double a = degrees * Math.PI / 180;
            return new Point(c.X + r * Math.Cos(a), c.Y + r * Math.Sin(a));
        }

        static Geometry Polygon(params Point[] points)
        {
            StreamGeometry g = new StreamGeometry();
            using (StreamGeometryContext c = g.Open())
            {
                c.BeginFigure(points[0], true, true);
                for (int i = 1; i < points.Length; i++) c.LineTo(points[i], true, false);
            }
            return g;
        }

        static Rect Shrink(Rect r, double left, double top, double right, double bottom)
        {
            return new Rect(r.X + left, r.Y + top, Math.Max(0, r.Width - left - right), Math.Max(0, r.Height - top - bottom));
        }

        Brush PaletteBrush(int i)
        {
            return new SolidColorBrush(palette[Math.Max(0, i) % palette.Length]);
        }

        Brush SeriesBrush(DataSeries s, int i)
        {
            return s.Color ?? PaletteBrush(i);
        }

        /// <summary>
        /// The value in the axis' .NET format; without one, or when the format does not fit a
        /// number, with up to six significant digits.
        /// </summary>
        static string Format(double v, string format)
        {
            if (!string.IsNullOrEmpty(format))
            {
                try
                {
                    return v.ToString(format, CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                }
            }
            return (Math.Abs(v) < 1e-12 ? 0 : v).ToString("G6", CultureInfo.CurrentCulture);
        }

        FormattedText Text(string s, double size, Brush brush, FontFamily family = null)
        {
            return new FormattedText(s, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(family ?? chart.FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), size > 0 ? size : 10, brush, pixelsPerDip);
        }

        #endregion
    }
}
