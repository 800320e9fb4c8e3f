/*
 * Draws the Visifire charts for the chart boxes in the global box list, each from the grid token
 * its Y-axis reference name resolves to. ShowCharts finds the token, stores it in cb.token, then
 * calls InitSettings and ShowChart. ShowChart picks a series builder from PrimSeriesType: the
 * single-value builder, the bubble builder or the four-value builder. The builders take X
 * positions from InitXAchse and fill points through InitDataPointSerie. The static NoChartRefresh
 * flag is raised while InitSettings runs, so ShowChart does nothing until it is cleared.
 * PlotDataPoints instead appends a series of explicit X/Y pairs to whatever series the chart
 * already holds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Visifire.Charts;

using AlraVio;
using EvbeTra;

namespace DisplayChart
{
    static public class Plot
    {
        /// <summary>
        /// True only between the start and end of InitSettings; while set, ShowChart returns
        /// without touching the chart.
        /// </summary>
        static public bool NoChartRefresh = false;
        /// <summary>
        /// In InitDataPointSerie, Y values at or above MAXVALUE become NaN and leave a gap.
        /// PlotDataPointSerie also uses MINVALUE and treats X the same way.
        /// </summary>
        const double MAXVALUE = 7.922816251426434e+28;
        const double MINVALUE = -7.922816251426434e+28;
        /// <summary>
        /// Indexed by cb.InterlaceY in SetInlacedYColor, so that value must be 0 to 4. The first
        /// brush has alpha 0 and is fully transparent; the others are faint tints.
        /// </summary>
        static public List<SolidColorBrush> InterlaceBrush = new List<SolidColorBrush>()
        {   new SolidColorBrush(Color.FromArgb(0, 0, 0, 0)),
            new SolidColorBrush(Color.FromArgb(8, 0, 0, 255)),
            new SolidColorBrush(Color.FromArgb(8, 255, 255, 0)),
            new SolidColorBrush(Color.FromArgb(12, 0, 192, 64)),
            new SolidColorBrush(Color.FromArgb(8, 0, 0, 0))
        };

        public delegate void PlotChartEventHandler(object sender, ChartLibraryEventArgs e);

        /// <summary>
        /// Only chart boxes whose Y reference name is non-empty are handled. A failed overload
        /// check sets error e203 and returns, so boxes later in the list are left as they were.
        /// </summary>
        static public void ShowCharts()
        {
            TChar[] charNames = new TChar[64];
            Token token = null;

            for (Box box = Box.BoxList; box != null; box = box.next)
            {
                if (box.boxType == BoxType.Chart)
                {
                    ChartBox cb = (ChartBox)box;
                    if (cb.AxisYReferenceName[0].dblChar != 0)
                    {
                        // The out parameter replaces the array allocated above with the copied
                        // name.
                        Tools.CopyTXString(cb.AxisYReferenceName, out charNames);
                        string name = ListTools.XToStr(charNames);

                        token = null;
                        // A name that contains ';' is never looked up, so token stays null and the
                        // box falls through to the "not applicable" branch.
                        int lbpos = name.IndexOf(';');
                        if (lbpos < 0)
                        {
                            token = ListTools.gridList.SearchToken(charNames, false);
                        }
                        if (token != null)
                        {
                            // CheckOverload takes the token by ref and may replace it before it is
                            // stored in cb.token.
                            if (!Global.mathEngine.CheckOverload(ref token, charNames, token))
                            {
                                Error.SetErrorMsg(EN.e203, token.col, token.row, (Box)cb.AxisYReferenceBox);
                                return;
                            }
                            cb.token = token;

                            // Only tokens with bit value 8 set in typeFlag are plotted. Any other
                            // token gets the "not applicable" title and an emptied chart.
                            if (((int)token.typeFlag & 8) != 0)
                            {
                                InitSettings(cb);
                                ShowChart(cb);
                            }
                            else
                            {
                                cb.Chart2d.Titles[0].Text = "Assigned variable not applicable";
                                cb.Chart2d.Series.Clear();
                            }
                            // Legend visibility is reapplied on both the plotted path and the
                            // rejected path.
                            cb.SetLegendVisibility(cb.ShowLegend);
                        }
                        else
                        {
                            cb.Chart2d.Titles[0].Text = "Assigned variable not applicable";
                            cb.Chart2d.Series.Clear();
                        }
                    }
                }
            }
        }

        static public event PlotChartEventHandler PlotChart;
        /// <summary>
        /// Raises PlotChart for its subscribers; with none attached the call does nothing.
        /// </summary>
        static public void OnPlotChart(object sender, ChartLibraryEventArgs e)
        {
            if (PlotChart != null) PlotChart(sender, e);
        }

        /// <summary>
        /// Rebuilds a single box. Settings go first because the logarithmic setters clear the
        /// series that ShowChart then rebuilds.
        /// </summary>
        static public void Redraw(ChartBox cb)
        {
            InitSettings(cb);
            ShowChart(cb);
        }

        /// <summary>
        /// Needs cb.token, which ShowCharts sets; without it, or while NoChartRefresh is set,
        /// nothing is drawn. Several chart types share a renderer: the line family and Renko, Kagi
        /// and the like become step or quick lines.
        /// </summary>
        static public void ShowChart(ChartBox cb)
        {
            if (NoChartRefresh) return;
            if (cb.token == null) return;
            SetCrossLines(cb);

            switch (cb.PrimSeriesType)
            {
                case ChartType.Bar:
                    ShowOneDataPointChart(cb, RenderAs.Bar);
                    break;
                case ChartType.StackedBar:
                    ShowOneDataPointChart(cb, RenderAs.StackedBar);
                    break;
                case ChartType.StackedBar100:
                    ShowOneDataPointChart(cb, RenderAs.StackedBar100);
                    break;
                // The Range types are drawn stacked with the first series' points made
                // transparent, so that series only lifts the next one. For example, 10 in series 0
                // and 5 in series 1 show a visible band from 10 to 15.
                case ChartType.RangeBar:
                    ShowOneDataPointChart(cb, RenderAs.StackedBar);
                    SetSerieColor(cb.Chart2d.Series[0], Colors.Transparent);
                    break;
                case ChartType.Column:
                    ShowOneDataPointChart(cb, RenderAs.Column);
                    break;
                case ChartType.StackedColumn:
                    ShowOneDataPointChart(cb, RenderAs.StackedColumn);
                    break;
                case ChartType.StackedColumn100:
                    ShowOneDataPointChart(cb, RenderAs.StackedColumn100);
                    break;
                case ChartType.RangeColumn:
                    ShowOneDataPointChart(cb, RenderAs.StackedColumn);
                    SetSerieColor(cb.Chart2d.Series[0], Colors.Transparent);
                    break;
                case ChartType.Area:
                    ShowOneDataPointChart(cb, RenderAs.Area);
                    break;
                case ChartType.StackedArea:
                    ShowOneDataPointChart(cb, RenderAs.StackedArea);
                    break;
                case ChartType.StackedArea100:
                    ShowOneDataPointChart(cb, RenderAs.StackedArea100);
                    break;
                case ChartType.Range:
                    ShowOneDataPointChart(cb, RenderAs.StackedArea);
                    SetSerieColor(cb.Chart2d.Series[0], Colors.Transparent);
                    break;
                // SplineArea is rendered with the same stacked-area style as StackedArea.
                case ChartType.SplineArea:
                    ShowOneDataPointChart(cb, RenderAs.StackedArea);
                    break;
                case ChartType.ComfortLine:
                    ShowOneDataPointChart(cb, RenderAs.Line);
                    break;
                case ChartType.Line:
                case ChartType.FastLine:
                    ShowOneDataPointChart(cb, RenderAs.QuickLine);
                    break;
                case ChartType.Spline:
                    ShowOneDataPointChart(cb, RenderAs.Spline);
                    break;
                case ChartType.StepLine:
                    ShowOneDataPointChart(cb, RenderAs.StepLine);
                    break;
                // LogLine builds no series, so whatever series the chart already holds are left in
                // place.
                case ChartType.LogLine:
                    break;
                case ChartType.Renko:
                case ChartType.ThreeLineBreak:
                case ChartType.Kagi:
                case ChartType.PointAndFigure:
                    ShowOneDataPointChart(cb, RenderAs.StepLine);
                    break;
                case ChartType.Pie:
                    ShowOneDataPointChart(cb, RenderAs.Pie);
                    break;
                case ChartType.Doughnut:
                    ShowOneDataPointChart(cb, RenderAs.Doughnut);
                    break;
                case ChartType.Pyramid:
                    ShowOneDataPointChart(cb, RenderAs.Pyramid);
                    break;
                case ChartType.SectionFunnel:
                    ShowOneDataPointChart(cb, RenderAs.SectionFunnel);
                    break;
                case ChartType.StreamLineFunnel:
                    ShowOneDataPointChart(cb, RenderAs.StreamLineFunnel);
                    break;
                case ChartType.Point:
                case ChartType.FastPoint:
                    ShowOneDataPointChart(cb, RenderAs.Point);
                    break;
                case ChartType.Polar:
                    ShowOneDataPointChart(cb, RenderAs.Polar);
                    break;
                case ChartType.Radar:
                    ShowOneDataPointChart(cb, RenderAs.Radar);
                    break;
                case ChartType.Bubble:
                    ShowBubbleDataPointChart(cb, RenderAs.Bubble);
                    break;
                case ChartType.Stock:
                    ShowForeDataPointChart(cb, RenderAs.Stock);
                    break;
                case ChartType.Candlestick:
                    ShowForeDataPointChart(cb, RenderAs.CandleStick);
                    break;
            }

            SetLabel(cb);
            // On the first successful draw the chart control replaces the start image in the box.
            // Later draws reuse it.
            if (cb.ActualChart == null)
            {
                cb.Children.Add(cb.Chart2d);
                cb.ActualChart = cb.Chart2d;
                cb.Background = Brushes.Transparent;
                cb.RemoveStartImage();
            }
            // Series names are applied after the switch because only then do the series exist.
            SetShadow(cb);
            SetSeriesNames(cb);
        }

        /// <summary>
        /// Gives every point in the series its own new brush of the given color.
        /// </summary>
        static void SetSerieColor(DataSeries serie, Color color)
        {
            foreach (IDataPoint dp in serie.DataPoints)
            {
                dp.Color = new SolidColorBrush(color);
            }
        }

        /// <summary>
        /// Handles two token shapes. When each Number holds a list, each becomes one series and all
        /// of them share X positions sized from the first row; three rows of 12 values give three
        /// series of 12 points. A flat list gives one series. The list must be non-empty, because
        /// element 0 is read.
        /// </summary>
        static void ShowOneDataPointChart(ChartBox cb, RenderAs rs)
        {
            cb.Chart2d.Series.Clear();

            cb.Chart2d.AnimatedUpdate = cb.IsAnimatedUpdate;
            cb.Chart2d.AnimationEnabled = cb.IsAnimatedUpdate;
            if (cb.token.list[0].list != null)
            {
                List<double> xlist = InitXAchse(cb, cb.token.list[0].list.Count);
                foreach (Number n in cb.token.list)
                {
                    DataSeries dataSeries = new DataSeries { RenderAs = rs };

                    // InitDataPointSerie adds the series to the chart itself. Setting
                    // LightingEnabled afterwards still affects the same object.
                    InitDataPointSerie(n.list, ref dataSeries, cb, xlist);
                    dataSeries.LightingEnabled = cb.IsLighting;
                }
            }
            else
            {
                List<double> xlist = InitXAchse(cb, cb.token.list.Count);
                DataSeries dataSeries = new DataSeries { RenderAs = rs };
                InitDataPointSerie(cb.token.list, ref dataSeries, cb, xlist);
                dataSeries.LightingEnabled = cb.IsLighting;
            }
            SetLightWeight(cb);
        }

        /// <summary>
        /// Builds one series from a list of Numbers, pairing each value with xlist at the same
        /// index. cnt advances even for dropped points, so the pairing stays aligned. The X format
        /// is written to axis 0 before the points are built.
        /// </summary>
        static void InitDataPointSerie(List<Number> list, ref DataSeries dataSeries, ChartBox cb, List<double> xlist)
        {
            if (cb.Chart2d.AxesY.Count > 0) cb.Chart2d.AxesY[0].ValueFormatString = cb.YFormat;
            if (cb.Chart2d.AxesX.Count > 0) cb.Chart2d.AxesX[0].ValueFormatString = cb.XFormat;

            bool bVisMarker = cb.ShowMarker;
            DataPointCollection dataPoints = new DataPointCollection();
            int cnt = 0;
            // On a logarithmic Y axis, values below MinimumValueY are raised to it so non-positive
            // numbers never reach the log scale. With MinimumValueY 0.1, a value of -3 plots as
            // 0.1. When X is logarithmic too, points with x below LogarithmicBaseX are skipped.
            if (cb.LogarithmicY)
            {
                foreach (Number n in list)
                {
                    if (!cb.XLogarithmic || xlist[cnt] >= cb.LogarithmicBaseX)
                    {
                        DataPoint dp = new DataPoint
                        {
                            XValue = xlist[cnt],
                            YValue = Math.Max(n.Val, cb.MinimumValueY)
                        };
                        dataPoints.Add(dp);
                    }
                    cnt++;
                }
            }
            else
            {
                // On a linear Y axis, a logarithmic X drops points with x below MinimumValueX, and
                // huge Y values become NaN gaps.
                foreach (Number n in list)
                {
                    if (!cb.XLogarithmic || xlist[cnt] >= cb.MinimumValueX)
                    {
                        DataPoint dp = new DataPoint
                        {
                            XValue = xlist[cnt],
                            YValue = (n.Val < MAXVALUE ? n.Val : double.NaN)
                        };
                        dataPoints.Add(dp);
                    }
                    cnt++;
                }
            }
            dataSeries.DataPoints = dataPoints;
            SetTextXLabels(cb, dataSeries);
            cb.Chart2d.Series.Add(dataSeries);
            // Sets markers on every series in the chart, not only the one just added.
            SetMarker(cb.Chart2d, bVisMarker);
        }

        /// <summary>
        /// Puts text labels on the X axis only when the X token is a flat list whose first or last
        /// entry is not numeric, date or time. Only those two ends are checked.
        /// </summary>
        static void SetTextXLabels(ChartBox cb, DataSeries dataSeries)
        {
            if (cb.xAxisToken == null || cb.xAxisToken.list == null || cb.xAxisToken.list.Count == 0 || cb.xAxisToken.list[0].list != null) return;
            if ((cb.xAxisToken.list[0].typeFlag & (NumTypeFlagSet.NMERIC | NumTypeFlagSet.RCDATETIME | NumTypeFlagSet.RCTIME)) != 0 &&
                (cb.xAxisToken.list[cb.xAxisToken.list.Count - 1].typeFlag & (NumTypeFlagSet.NMERIC | NumTypeFlagSet.RCDATETIME | NumTypeFlagSet.RCTIME)) != 0) return;
            int i = 0;
            foreach (IDataPoint dp in dataSeries.DataPoints)
            {
                // Labels are used in order until they run out; any remaining points keep their
                // numeric X labels.
                if (i == cb.xAxisToken.list.Count) break;
                dp.AxisXLabel = cb.xAxisToken.list[i].text;
                i++;
            }
        }

        /// <summary>
        /// Animation is always on here, whatever IsAnimatedUpdate says. For nested data, row 0
        /// gives the Y values and row 1 gives the bubble sizes (ZValue) of a single series.
        /// </summary>
        static void ShowBubbleDataPointChart(ChartBox cb, RenderAs rs)
        {
            cb.Chart2d.Series.Clear();

            cb.Chart2d.AnimatedUpdate = true;
            cb.Chart2d.AnimationEnabled = true;
            if (cb.token.list[0].list != null)
            {
                List<double> xlist = InitXAchse(cb, cb.token.list[0].list.Count);
                DataSeries dataSeries = new DataSeries { RenderAs = rs };
                InitDataPointSerie(cb.token.list[0].list, ref dataSeries, cb, xlist);
                dataSeries.LightingEnabled = cb.IsLighting;
                dataSeries.BubbleStyle = BubbleStyles.Style2;

                int i = 0;
                if (cb.token.list.Count > 1)
                foreach (IDataPoint dp in cb.Chart2d.Series[0].DataPoints)
                {
                    // Indexes row 1 by the plotted-point position, so row 1 needs at least as many
                    // entries as points were plotted.
                    dp.ZValue = cb.token.list[1].list[i].Val;
                    i++;
                }
            }
            else
            {
                List<double> xlist = InitXAchse(cb, cb.token.list.Count);
                DataSeries dataSeries = new DataSeries { RenderAs = rs };
                InitDataPointSerie(cb.token.list, ref dataSeries, cb, xlist);
                dataSeries.LightingEnabled = cb.IsLighting;
                dataSeries.BubbleStyle = BubbleStyles.Style2;
            }
            SetLightWeight(cb);
        }

        /// <summary>
        /// For stock and candlestick charts, each Number must hold four values, which become the
        /// point's YValues in the order they are stored. X is the row index. Only row 0 is checked
        /// for length 4; if that check fails, the series stays cleared and the chart is empty.
        /// </summary>
        static void ShowForeDataPointChart(ChartBox cb, RenderAs rs)
        {
            cb.Chart2d.Series.Clear();

            DataSeries dataSeries = new DataSeries { RenderAs = rs };

            List<Number> list = cb.token.list;
            if (list != null && list.Count > 0 && list[0].list != null && list[0].list.Count == 4)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    double[] doubles = new double[4] { list[i].list[0].Val, list[i].list[1].Val, list[i].list[2].Val, list[i].list[3].Val };
                    DataPoint dp = new DataPoint
                    {
                        XValue = i,
                        YValues = doubles
                    };
                    dataSeries.DataPoints.Add(dp);
                }

                cb.Chart2d.Series.Add(dataSeries);
            }

            SetLightWeight(cb);
        }

        /// <summary>
        /// Returns count X positions for the data. A scalar X token gives consecutive values from
        /// its value: 2000 with count 3 gives 2000, 2001, 2002. With no X token, or a nested or
        /// empty list, the positions are 0 to count-1.
        /// </summary>
        static List<double> InitXAchse(ChartBox cb, int count)
        {
            List<double> xlist = new List<double>();
            // Refreshes cb.xAxisToken from the reference box. Without a box, the previous token is
            // kept.
            GetXAxisToken(cb);

            // get xlist
            if (cb.xAxisToken != null)
            {
                if (cb.xAxisToken.list == null)
                {
                    double x = cb.xAxisToken.Val;
                    for (int i = 0; i < count; i++)
                    {
                        xlist.Add(x);
                        x++;
                    }
                }
                else if (cb.xAxisToken.list.Count > 0 && cb.xAxisToken.list[0].list == null)
                {
                    if ((cb.xAxisToken.list[0].typeFlag & (NumTypeFlagSet.NMERIC | NumTypeFlagSet.RCDATETIME | NumTypeFlagSet.RCTIME)) != 0 &&
                        (cb.xAxisToken.list[cb.xAxisToken.list.Count - 1].typeFlag & (NumTypeFlagSet.NMERIC | NumTypeFlagSet.RCDATETIME | NumTypeFlagSet.RCTIME)) != 0)
                    {
                        // When both ends are numeric, date or time, the positions are spread
                        // evenly between the first and last values. For example, 0 and 10 with
                        // count 5 give a step of 2.5: 0, 2.5, 5, 7.5, 10. With count 1 only the
                        // first value is added, so the step is never used.
                        double d = cb.xAxisToken.list[cb.xAxisToken.list.Count - 1].Val - cb.xAxisToken.list[0].Val;
                        double add = d / (count - 1);
                        double x = cb.xAxisToken.list[0].Val;
                        for (int i = 0; i < count; i++)
                        {
                            xlist.Add(x);
                            x += add;
                        }
                    }
                    else
                    {
                        // For text X values the positions are indices. The callers here clear
                        // Series first, so this loop finds no points and the while loop fills 0 to
                        // count-1; SetTextXLabels attaches the labels later.
                        int i = 0;
                        foreach (Visifire.Charts.DataSeries ds in cb.Chart2d.Series)
                        {
                            foreach (IDataPoint dp in ds.DataPoints)
                            {
                                dp.AxisXLabel = cb.xAxisToken.list[i].text;
                                xlist.Add(i);
                                i++;
                                if (i == cb.xAxisToken.list.Count) break;
                            }
                        }
                        while(i<count)
                        {
                            xlist.Add(i);
                            i++;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        xlist.Add(i);
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    xlist.Add(i);
                }
            }
            return xlist;
        }

        /// <summary>
        /// Resolves the X reference name to a grid token through the same lookup ShowCharts uses
        /// for Y.
        /// </summary>
        static void GetXAxisToken(ChartBox cb)
        {
            if (cb.AxisXReferenceBox == null) return;
            TChar[] charNames = new TChar[64];
            Tools.CopyTXString(cb.AxisXReferenceName, out charNames);
            cb.xAxisToken = ListTools.gridList.SearchToken(charNames, false);
        }

        /// <summary>
        /// Any ShowChart call made while these settings are applied returns at once because
        /// NoChartRefresh is held. The theme name is "Theme" followed by the ChartTheme enum name.
        /// </summary>
        public static void InitSettings(ChartBox cb)
        {
            NoChartRefresh = true;
            cb.TitleLabel.Visibility = Visibility.Collapsed;

            cb.SetLegendAlign();

            cb.Chart2d.ScrollingEnabled = cb.ScrollbarEnabled;
            cb.SetTitleText();
            cb.SetTitleFontSize();
            cb.SetTitleColor();
            cb.Chart2d.Theme = "Theme" + cb.ChartTheme.ToString();

            if (cb.Chart2d.AxesX.Count > 0) cb.Chart2d.AxesX[0].Title = cb.AxisXTitle;

            // Enabling a logarithmic axis clears the series, so ShowChart must run after this
            // method to draw anything.
            SetYLogarithmic(cb);
            SetXLogarithmic(cb);

            SetAxisEnabled(cb);

            SetGridX(cb);
            SetGridY(cb);
            SetIntervalX(cb);

            cb.Chart2d.ColorSet = cb.ColorSet;
            NoChartRefresh = false;
        }

        /// <summary>
        /// Works on Y axis 0 only. An exception from the library is shown in the status text with a
        /// beep and is not passed on.
        /// </summary>
        public static void SetYLogarithmic(ChartBox cb)
        {
            try
            {
                if (cb.Chart2d.AxesY.Count>0)
                {
                    if (cb.LogarithmicY)
                    {
                        cb.Chart2d.Series.Clear();
                        cb.Chart2d.AxesY[0].AxisMinimum = cb.MinimumValueY;
                        cb.Chart2d.AxesY[0].LogarithmBase = cb.LogarithmicBaseY;
                        cb.Chart2d.AxesY[0].Logarithmic = true;
                    }
                    else
                    {
                        cb.Chart2d.AxesY[0].Logarithmic = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MainWindow.StatusText = "Error: " + ex.Message;
                Console.Beep();
            }
        }

        /// <summary>
        /// Acts only when both an X and a Y axis exist. Enabling the log axis clears the series and
        /// sets the minimum and base from the box.
        /// </summary>
        public static void SetXLogarithmic(ChartBox cb)
        {
            try
            {
                if (cb.Chart2d.AxesX.Count > 0 && cb.Chart2d.AxesY.Count > 0)
                {
                    if (cb.XLogarithmic)
                    {
                        cb.Chart2d.Series.Clear();
                        cb.Chart2d.AxesX[0].AxisMinimum = cb.MinimumValueX;
                        cb.Chart2d.AxesX[0].LogarithmBase = cb.LogarithmicBaseX;
                        cb.Chart2d.AxesX[0].Logarithmic = true;
                    }
                    else
                    {
                        cb.Chart2d.AxesX[0].Logarithmic = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MainWindow.StatusText = "Error: " + ex.Message;
                Console.Beep();
            }
        }

        public static void SetLightWeight(ChartBox cb)
        {
            foreach (DataSeries d in cb.Chart2d.Series)
            {
                d.LightWeight = cb.LightWeight;
            }
        }

        public static void SetLabel(ChartBox cb)
        {
            foreach (DataSeries d in cb.Chart2d.Series)
            {
                d.LabelEnabled = cb.LabelEnabled;
            }
        }

        public static void SetAxisEnabled(ChartBox cb)
        {
            foreach (Axis a in cb.Chart2d.AxesY)
            {
                a.Enabled = cb.AxisEnabled;
            }
            foreach (Axis a in cb.Chart2d.AxesX)
            {
                a.Enabled = cb.AxisEnabled;
            }
        }

        /// <summary>
        /// Each call appends one ChartGrid to every Y axis, then sets all of that axis's grids to
        /// GridYEnabled.
        /// </summary>
        public static void SetGridY(ChartBox cb)
        {
            foreach (Axis a in cb.Chart2d.AxesY)
            {
                a.Grids.Add(new ChartGrid());
                foreach (Visifire.Charts.ChartGrid g in a.Grids)
                {
                    g.AnimationEnabled = cb.GridYEnabled;
                    g.Enabled = cb.GridYEnabled;
                }
            }
        }

        /// <summary>
        /// When enabled, a grid is appended and all grids are switched on. When disabled, every X
        /// grid is removed rather than hidden.
        /// </summary>
        public static void SetGridX(ChartBox cb)
        {
            foreach (Axis a in cb.Chart2d.AxesX)
            {
                if (cb.GridXEnabled)
                {
                    a.Grids.Add(new ChartGrid());
                    foreach (Visifire.Charts.ChartGrid g in a.Grids)
                    {
                        g.AnimationEnabled = true;
                        g.Enabled = true;
                    }
                }
                else
                {
                    a.Grids.Clear();
                }
            }
        }

        /// <summary>
        /// Copies XInterval to X axis 0, passing NaN on unchanged.
        /// </summary>
        public static void SetIntervalX(ChartBox cb)
        {
            if (cb.Chart2d.AxesX.Count > 0)
            {
                if (double.IsNaN(cb.XInterval))
                {
                    cb.Chart2d.AxesX[0].Interval = double.NaN;
                }
                else
                {
                    cb.Chart2d.AxesX[0].Interval = cb.XInterval;
                }
            }
        }

        /// <summary>
        /// When enabled, adds dark blue lines through X=0 and Y=0. When disabled, clears every
        /// trend line on the chart.
        /// </summary>
        public static void SetCrossLines(ChartBox cb)
        {
            if (cb.CrossLines)
            {
                TrendLine tlX = new TrendLine()
                {
                    Orientation = System.Windows.Controls.Orientation.Vertical,
                    Value = 0,
                    LineThickness = 1,
                    LineColor = Brushes.DarkBlue
                };
                cb.Chart2d.TrendLines.Add(tlX);
                TrendLine tlY = new TrendLine()
                {
                    Orientation = System.Windows.Controls.Orientation.Horizontal,
                    Value = 0,
                    LineThickness = 1,
                    LineColor = Brushes.DarkBlue
                };
                cb.Chart2d.TrendLines.Add(tlY);
            }
            else cb.Chart2d.TrendLines.Clear();
        }

        /// <summary>
        /// Tints only the first grid of Y axis 0, using InterlaceY as an index into InterlaceBrush.
        /// </summary>
        public static void SetInlacedYColor(ChartBox cb)
        {
            if (cb.Chart2d.AxesY.Count > 0 && cb.Chart2d.AxesY[0].Grids!=null && cb.Chart2d.AxesY[0].Grids.Count>0) cb.Chart2d.AxesY[0].Grids[0].InterlacedColor = InterlaceBrush[cb.InterlaceY];
        }

        /// <summary>
        /// Empty names are replaced with a 1-based default and written back, so an unnamed third
        /// series becomes "Serie 3". SeriesName must have an entry for every series.
        /// </summary>
        public static void SetSeriesNames(ChartBox cb)
        {
            for (int i = 0; i < cb.Chart2d.Series.Count; i++)
            {
                if (cb.SeriesName[i] == "") cb.SeriesName[i] = "Serie " + (i + 1);
                cb.Chart2d.Series[i].Name = cb.SeriesName[i];
            }
        }

        /// <summary>
        /// Copies the box's shadow flag to the first legend and to the plot area, if they exist.
        /// </summary>
        public static void SetShadow(ChartBox cb)
        {
            if (cb.Chart2d.Legends.Count > 0)
            {
                cb.Chart2d.Legends[0].ShadowEnabled = cb.ShadowEnabled;
            }
            if (cb.Chart2d.PlotArea != null)
            {
                cb.Chart2d.PlotArea.ShadowEnabled = cb.ShadowEnabled;
            }
        }

        /// <summary>
        /// Turns markers on or off for every point of every series in the chart.
        /// </summary>
        public static void SetMarker(Chart chart, bool b)
        {
            foreach (DataSeries ds in chart.Series)
            {
                foreach (DataPoint dp in ds.DataPoints)
                {
                    dp.MarkerEnabled = b;
                }
            }
        }

        /// <summary>
        /// Appends a series of explicit X/Y pairs without clearing the existing series, so repeated
        /// calls stack series on the chart.
        /// </summary>
        public static void PlotDataPoints(ChartBox cb, List<Number> x, List<Number> y, RenderAs rs)
        {
            cb.Chart2d.AnimatedUpdate = cb.IsAnimatedUpdate;
            cb.Chart2d.AnimationEnabled = cb.IsAnimatedUpdate;
            DataSeries dataSeries = new DataSeries { RenderAs = rs };
            PlotDataPointSerie(x, y, ref dataSeries, cb);
            dataSeries.LightingEnabled = cb.IsLighting;
            SetLightWeight(cb);
        }

        /// <summary>
        /// Runs over y.Count, so x needs at least that many entries. Either coordinate beyond
        /// ±MAXVALUE becomes NaN; y = 1e30, for example, leaves a gap. Unlike InitDataPointSerie,
        /// no logarithmic filtering is done here.
        /// </summary>
        static void PlotDataPointSerie(List<Number> x, List<Number> y, ref DataSeries dataSeries, ChartBox cb)
        {
            if (cb.Chart2d.AxesY.Count > 0) cb.Chart2d.AxesY[0].ValueFormatString = cb.YFormat;
            if (cb.Chart2d.AxesX.Count > 0) cb.Chart2d.AxesX[0].ValueFormatString = cb.XFormat;

            DataPointCollection dataPoints = new DataPointCollection();
            for (int i = 0; i < y.Count; i++)
            {
                double xVal = x[i].Val;
                double yVal = y[i].Val;
                if (y[i].Val >= MAXVALUE || y[i].Val <= MINVALUE)
                {
                    yVal = double.NaN;
                }
                if (x[i].Val >= MAXVALUE || x[i].Val <= MINVALUE)
                {
                    xVal = double.NaN;
                }
                DataPoint dp = new DataPoint
                {
                    XValue = xVal,
                    YValue = yVal
                };

                dataPoints.Add(dp);
            }
            dataSeries.DataPoints = dataPoints;
            cb.Chart2d.Series.Add(dataSeries);
            cb.SetLegendVisibility(cb.ShowLegend);
        }
    }
}
