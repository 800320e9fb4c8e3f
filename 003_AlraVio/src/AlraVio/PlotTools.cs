/*
 * Turns argument lists of Numbers into chart series. Plot works out which argument holds the data,
 * builds or reuses the x values and finds the target PlotBox by figure number. It then hands each
 * data row to that box's ExecutePlot, with style options parsed by ReadArgs into a PlotArgs. The
 * shape helpers (Line, Rectangle, Arc, Ellipse, Dot, Bubble, the complex-number and five-number
 * plots) rewrite their arguments into an x list and a y list at the front, keep the caller's
 * remaining options behind them, and call Plot. The axis setters fix limits and tick intervals on
 * a box located by FindPlotBox, which walks the global Box list.
 */
using System;
using MathNet.Numerics;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;
using EvbeTra;
using Visifire.Charts;
using System.Collections.Specialized;
using NorbeNo;

namespace Alravio
{
    /// <summary>
    /// PlotTools
    /// </summary>
    public class PlotTools
    {
        /// <summary>
        /// ATTENTION : Global variable
        /// </summary>
        public static List<List<Number>> PlotList;

        /// <summary>
        /// The plot function
        /// </summary>
        public static PlotBox Plot(List<Number> n)
        {
            // Set only when the first argument is complex and no data list follows it; Plot then
            // hands everything to PlotComplex instead of drawing series.
            bool isComplex = false;     // flag if argument is complex
            // Index from which ReadArgs scans for style strings: 1 by default, 2 for the x/data
            // form, or the index of a figure id when one is found.
            int argstart = 1;           // first argument with line spec, etc.
            // An empty argument list is reported as an argument error before any element is read.
            if (n.Count < 1)
                RealTools.ArgError("Plot Aufruf enthält keine Parameter", "Missing Plot arguments", "");

            // With dataKey 1, n[1] holds the data and n[0] supplies either x values or a positive
            // x maximum; with 0, n[0] itself is the data.
            int dataKey = 0;            // 0 : y values as first argument; 1 : x values as first argument, 2...n: y values
            // A list in the second slot means the call is Plot(x, data, ...). This test comes
            // first, so a complex first argument only counts as complex when no data list follows
            // it.
            if (n.Count > 1 && Number.IsList(n[1]))
            {
                if (n[1].list.Count < 2)
                    RealTools.ArgError("Plot erwartet ein Datenfeld mit zwei oder mehr Elementen. ",
                        "Plot expects a data field with two or more elements. ", "Y");
                dataKey = 1;
                argstart = 2;
            }
            else if ((n[0].typeFlag & NumTypeFlagSet.Complex) != 0)
            {
                isComplex = true;
            }
            else if (!Number.IsList(n[0]) || n[0].list.Count < 2)
                RealTools.ArgError("Plot erwartet ein Datenfeld mit zwei oder mehr Elementen. ",
                    "Plot expects a data field with two or more elements. ", "X");

            // Figure 1 is the default target. The first positive scalar from the second argument
            // on replaces it. For example, Plot(data, 2, "dash") draws into figure 2, and ReadArgs
            // starts at index 1, where it skips the number because it is not a string.
            int figureId = 1;
            // Any exception while reading a candidate figure id is swallowed, which leaves the
            // default figure in place.
            try
            {
                if (n.Count >= 2)
                {
                    // The scan starts at index 1, so a scalar first argument is never read as a
                    // figure id; with dataKey 1 it serves as the x maximum instead.
                    for (int x = 1; x < n.Count; x++)
                    {
                        if (Number.IsValue(n[x]) && n[x].Val > 0)
                        {
                            figureId = (int)n[x].nat;
                            argstart = x;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // find plot box for figure id
            PlotBox pb = FindPlotBox(figureId);
            // FindPlotBox can fall back to the only plot box present; null means there is either
            // no plot box or several, none of them with this number.
            if (pb == null)
                RealTools.ArgError("Keine Plotbox gefunden", "No plot box found");

            // Complex input skips all x/y handling below and is drawn into this box's chart.
            if (isComplex)
            {
                PlotComplex(n, pb.Chart2d, figureId);
                return pb;
            }

            List<Number> xAxis = null;
            // xAxis holds the data values, or only the first row when the data is a matrix; below
            // it is used for its length, which every generated x list must match.
            if (n[dataKey].list[0].list == null)
            {
                xAxis = n[dataKey].list;
            }
            else
            {
                xAxis = n[dataKey].list[0].list;
            }

            // The list named y collects the x coordinates that are passed to ExecutePlot first; it
            // stays empty when the box's x axis is fixed and no x list is given.
            List<Number> y = new(3);
            // set up x axis
            if (dataKey == 1 && Number.IsList(n[0]))
            {
                // x axis is passed as argument 1
                if (xAxis.Count == n[0].list.Count)
                {
                    // Equal lengths pair each given x value with the data point at the same index.
                    y = n[0].list;
                }
                else
                {
                    // make a new x list and drop out the given one
                    Number Nhelp1 = new();
                    Number Nhelp2 = new();
                    // When the lengths differ, only the first and last given x values are kept: a
                    // new evenly spaced list with the data's length is generated between them,
                    // e.g. x = [0, 10] with five data points gives five x values from 0 to 10.
                    Nhelp1.CreateList(3L);
                    // xlist length
                    Nhelp1.list[0].Read(xAxis.Count);
                    // xlist start value
                    Nhelp1.list[1].Read(n[0].list[0].Val);
                    // xlist end value
                    Nhelp1.list[2].Read(n[0].list[n[0].list.Count - 1].Val);
                    // generate x axis
                    Nhelp2.LinearSpace(Nhelp1.list);
                    y = Nhelp2.list;
                }
            }
            else
            {
                // With a fixed x axis nothing is generated here, so y is passed on empty.
                if (!pb.IsFixAxisX)
                {
                    // x axis must be generated
                    double max = 0;
                    // Generation applies to a plain data list (dataKey 0) or to a scalar followed
                    // by a data list; any other first argument in front of a data list is
                    // rejected.
                    if (dataKey == 0 || Number.IsValue(n[0]))
                    {
                        // check for x max
                        if (Number.IsValue(n[0]) && n[0].Val > 0)
                        {
                            // A positive scalar first argument sets the upper end of the generated
                            // x range, e.g. Plot(4, [a, b, c, d, e]) gives five x values from 0 to
                            // 4.
                            max = n[0].Val;
                        }
                        else
                        {
                            // Otherwise x runs over the indices, e.g. four data points give the
                            // range 0 to 3.
                            max = xAxis.Count - 1;
                        }

                        Number N1 = new();
                        Number N2 = new();
                        N1.CreateList(3);
                        N1.list[0].Read(xAxis.Count); // xlist length = ylist length
                        N1.list[1].Read(0); //x min
                        N1.list[2].Read(max); //x max
                        //generate x axis
                        N2.LinearSpace(N1.list);
                        y = N2.list;
                    }
                    else
                    {
                        RealTools.ArgError(n[1].col, (int)n[1].row, n[1].box as Box, "Ungültiges Argument", "Invalid argument", " Y ");
                    }
                }
            }

            // Styles are read from argstart on; numeric entries there, such as the figure id, are
            // ignored by ReadArgs.
            PlotArgs plotArgs = ReadArgs(n, argstart);

            // check for bubble chart; if yes then read bubble list
            List<Number> bubbleList = null;
            // Bubble sizes are taken from n[2] only when n[1] and n[2] are lists of equal length;
            // otherwise bubbleList stays null and the bubble plot is drawn without it.
            if (plotArgs.Render == RenderAs.Bubble)
            {
                if (n.Count >= 3 && Number.IsList(n[2]) && Number.IsList(n[1]) && n[1].list.Count == n[2].list.Count)
                    bubbleList = n[2].list;
            }

            // render the data
            if (n[dataKey].list[0].list == null)
            {
                // n[dataKey] is a one dimensional list
                pb.ExecutePlot(pb, y, n[dataKey].list, bubbleList, plotArgs);
            }
            else
            {
                // n[dataKey] is a matrix
                // plot every columns of n[1] as a separate data record
                for (int i = 0; i < n[dataKey].list.Count; i++)
                {
                    // plot data one by one as list
                    pb.ExecutePlot(pb, y, n[dataKey].list[i].list, bubbleList, plotArgs);
                }
            }

            // hook the x axis collection changed event
            pb.Chart2d.AxesX.CollectionChanged += AxesX_CollectionChanged;

            // The box is returned so that callers such as PlotFiveNum can reach its chart and
            // label the series just added.
            return pb;
        }

        // ** Geometric **
        /// <summary>
        /// Handle bubble chart
        /// </summary>
        public static void Bubble(List<Number> n)
        {
            // Appending a "Bubble" string makes ReadArgs choose bubble rendering, since it
            // compares lowercased text; the first argument's box is copied onto it so that error
            // positions refer to the call.
            Number N = new("Bubble");
            N.box = n[0].box;
            n.Add(N);
            Plot(n);
        }

        /// <summary>
        /// Add a line to the list for plot
        /// </summary>
        public static void Line(List<Number> n)
        {
            // Both ends start at the origin, so the one-point forms draw a line from (0, 0).
            Number X1 = new(0.0);
            Number Y1 = new(0.0);
            Number X2 = new(0.0);
            Number Y2 = new(0.0);
            bool Is_Point = false;
            // Accepted forms are a Point object, a Straight object, two values (x, y) or four
            // values (x1, y1, x2, y2). The arguments used are removed, so that only the figure id
            // and options remain.
            if (n.Count < 1)
            {
                RealTools.ArgError("Zu wenig Parameter in Line Funktion", "Not enough parameters in Line function", "");
            }
            else if (n[0].MathClassObj is GeometricClasses.Point pnt)
            {
                // A single Point gives a line from the origin to that point.
                X2.Read(pnt.x.Value);
                Y2.Read(pnt.y.Value);
                n.RemoveAt(0);
                Is_Point = true;
            }
            else if (n[0].MathClassObj is GeometricClasses.Straight st)
            {
                // Both ends of a Straight are read as Point objects, and their coordinates become
                // the two endpoints of the line.
                var pnt1 = (GeometricClasses.Point) st.a.Value.MathClassObj;
                var pnt2 = (GeometricClasses.Point) st.b.Value.MathClassObj;
                X1.Read(pnt1.x.Value);
                Y1.Read(pnt1.y.Value);
                X2.Read(pnt2.x.Value);
                Y2.Read(pnt2.y.Value);
                n.RemoveAt(0);
                Is_Point = true;
            }

            // Now a valid calling pattern with parameters is expected
            if (!Is_Point)
            {
                if (n.Count >= 2)
                {
                    if (Number.IsValue(n[0]) && Number.IsValue(n[1]))
                    {
                        // more than 2 arguments must be always in pairs, 4, 6 or 8 arguments are possible
                        if (n.Count >= 4 && Number.IsValue(n[2]) && Number.IsValue(n[3]))
                        {
                            // TwoPairLoader fills both endpoints from the first four values, which
                            // are then removed.
                            Number.TwoPairLoader(n, ref X1, ref Y1, ref X2, ref Y2);
                            //remove 4 arguments
                            for (int i = 0; i < 4; i++)
                                n.RemoveAt(0);
                        }
                        else
                        {
                            // Two values give a line from the origin to (n[0], n[1]).
                            X2.Read(n[0]);
                            Y2.Read(n[1]);
                            n.RemoveAt(0);
                            n.RemoveAt(0);
                        }
                    }
                    else
                        RealTools.ArgError("Ungültige Argumente für Line", "Invalid Line arguments", "");
                }
            } // no other cases

            // Putting a two-point x list and y list first makes Plot see the x/data form (dataKey
            // 1), with the leftover arguments read as figure id and styles.
            Number Nx = new();  // x list
            Nx.CreateList(2);
            Nx.list[0] = X1;
            Nx.list[1] = X2;
            Number Ny = new();  // y list
            Ny.CreateList(2);
            Ny.list[0] = Y1;
            Ny.list[1] = Y2;

            n.Insert(0, Ny);    // add y list as second argument
            n.Insert(0, Nx);    // add x list as first argument

            Plot(n);
        }

        /// <summary>
        /// Plot a rectangle
        /// </summary>
        public static void Rectangle(List<Number> n)
        {
            // The first four arguments are x1, y1, x2, y2, two opposite corners; anything after
            // them stays as plot options.
            if (n.Count < 4)
                RealTools.ArgError("Rect erwartet mindestens vier Argumente", "Rect needs a minimum of four arguments", "");
            // Five points trace (x1,y1), (x1,y2), (x2,y2), (x2,y1) and back to (x1,y1), so the
            // drawn outline closes; e.g. the corners (0,0) and (2,1) are walked up, right, down
            // and left.
            Number Nx = new();
            Nx.CreateList(5);
            Nx.list[0] = n[0];
            Nx.list[1] = n[0];
            Nx.list[2] = n[2];
            Nx.list[3] = n[2];
            Nx.list[4] = n[0];
            Number Ny = new();
            Ny.CreateList(5);
            Ny.list[0] = n[1];
            Ny.list[1] = n[3];
            Ny.list[2] = n[3];
            Ny.list[3] = n[1];
            Ny.list[4] = n[1];
            // remove source data
            for (int i = 0; i < 4; i++)
                n.RemoveAt(0);
            // add rectangle data
            n.Insert(0, Ny);
            // The x list is inserted last and so ends up first, with the y list second, which is
            // the order Plot expects.
            n.Insert(0, Nx);
            Plot(n);
        }

        /// <summary>
        /// Draw an elliptic arc
        /// </summary>
        /// <param name="n"> start angle, angle length, position x, position y, width, height [, color, w ]</param>
        public static void Arc(List<Number> n)
        {
            // Needs the start angle and the sweep, then the four ellipse values.
            if (n.Count < 6)
            {
                RealTools.ArgError("Arc erwartet mindestens sechs Argumente", " Ellipse needs a minimum of six arguments",
                    "");
            }

            // Only the start angle is turned into radians, because _Ellipse uses it as a sine
            // phase; the sweep stays in degrees because _Ellipse divides it by 360. For example, a
            // start of 90 gives π/2.
            double Para = n[0].Val / 180.0 * Math.PI;
            double angle = n[1].Val;
            n.RemoveAt(0);
            n.RemoveAt(0);
            _Ellipse(n, Para, angle);
        }

        /// <summary>
        /// Draw an ellipse
        /// </summary>
        /// <param name="n"> position x, position y, width, height [, Thickness, Color ]</param>
        public static void Ellipse(List<Number> n)
        {
            // A full ellipse is an arc that starts at 0 and sweeps 360 degrees.
            _Ellipse(n, 0, 360.0);
        }

        /// <summary>
        /// Draw an ellpitic arc
        /// </summary>
        /// <param name="n">position x, position y, width, height [,color, w ]</param>
        /// <param name="start">start angle</param>
        /// <param name="len">angle length</param>
        public static void _Ellipse(List<Number> n, double start, double len)
        {
            if (n.Count < 3)
            {
                RealTools.ArgError("Ellipse erwartet mindestens drei Argumente", " Ellipse needs a minimum of three arguments",
                    "");
            }
            Number N1 = null, N2 = null, N3 = null, N4 = null;
            // A Point object as the first argument stands for the centre, followed by width and
            // height, so three arguments are consumed; the numeric form consumes four.
            if (n[0].MathClassObj is GeometricClasses.Point point)
            {
                // The same slots as the numeric form below: N2 and N4 feed the x list.
                N1 = point.y.Value;
                N2 = point.x.Value;
                N3 = n[2];
                N4 = n[1];
                for (int x = 0; x < 3; x++)
                {
                    n.RemoveAt(0);
                }
            }
            else
            {
                // Numeric form: N1 is the centre y, N2 the centre x, N3 the height and N4 the
                // width.
                N1 = n[1];
                N2 = n[0];
                N3 = n[3];
                N4 = n[2];
                for (int x = 0; x < 4; x++)
                {
                    n.RemoveAt(0);
                }
            }

            // 181 samples at a sampling rate of 180 spread the time evenly from 0 to 1, so a
            // frequency of len/360 sweeps exactly len degrees, beginning at the start phase.
            double fi_max = 180.0;  // amount of points for interpolation
            // Draw ellipse, therefore use Sinusoidal function of Math.Net
            var d1 = MathNet.Numerics.Generate.Sinusoidal((int)fi_max + 1, fi_max, 1.0 * len / 360.0,
                N3.Val, N1.Val, start, 0);
            // The first generated series is N3·sin(θ) + N1, the y coordinates, with θ running from
            // start to start + len expressed in radians.
            var N6 = new Number();    // X vector
            N6.DblListToNumber(d1);   // convert generated data list from Math.Net to AlvaDex Number
            var d2 = MathNet.Numerics.Generate.Sinusoidal((int)fi_max + 1, fi_max, 1.0 * len / 360.0,
                N4.Val, N2.Val, Math.PI / 2.0 + start, 0);
            // The second series adds π/2 to the phase, giving N4·cos(θ) + N2, the x coordinates.
            // For example, centre (0,0), width 2 and height 1 trace x = 2cos θ and y = sin θ, so
            // width and height act as half-axes.
            var N7 = new Number();   // Y vector
            N7.DblListToNumber(d2);   // convert generated data list from Math.Net to AlvaDex Number

            // add ellipse data
            n.Insert(0, N6);
            // N7 is inserted last and so comes first: the cosine series becomes the x list and the
            // sine series the y list, in front of the remaining options.
            n.Insert(0, N7);

            Plot(n);
        }

        /// <summary>
        /// Set up Axix Limits
        /// </summary>
        private static XAxisLimit XLimit { get; set; }

        /// <summary>
        /// Convert complex input to double
        /// </summary>
        /// <param name="list">list of complex numbers</param>
        private static void PlotComplex(List<Number> list, Chart chart, int figureId)
        {
            // Every complex argument is drawn into the same chart, each as its own pair of series;
            // arguments that are not complex are ignored.
            for (int i = 0; i < list.Count; i++)
            {
                if ((list[i].typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    _PlotComplex(list[i].complex, chart, list[i].box, figureId);
                }
            }
        }

        /// <summary>
        /// Convert complex to double arrays and plot them
        /// </summary>
        /// <param name="ni">complex number</param>
        private static void _PlotComplex(System.Numerics.Complex ni, Chart chart, Box mathbox, int figureId)
        {
            // The first series runs through (0, Im), (Re, Im) and (Re, 0), which are the point's
            // projections onto both axes, drawn dashed.
            Number N1 = new();
            N1.CreateList(3);
            N1.box = mathbox;
            N1.list[0].Read(0);
            N1.list[1].Read(ni.Real);
            N1.list[2].Read(ni.Real);

            Number N2 = new();
            N2.CreateList(3);
            N2.box = mathbox;
            N2.list[0].Read(ni.Imaginary);
            N2.list[1].Read(ni.Imaginary);
            N2.list[2].Read(0);

            List<Number> Nxy = new();
            // create vector
            // x and y value pairs
            Nxy.Insert(0, N2);  // y
            Nxy.Insert(0, N1);  // x
            // The figure id goes before the styles, which Plot reads from the id on. The nested
            // calls then draw into this figure's chart, which the label below indexes.
            Nxy.Add(new Number(figureId) { box = mathbox });
            // set marker
            Nxy.Add(new Number("dash") { box = mathbox });

            Plot(Nxy);    // create line in the complex plane

            // The second series is the vector from the origin to (Re, Im), drawn as a line with
            // circle markers. For example, 3 + 4i gives the dashed path (0,4)-(3,4)-(3,0), a
            // vector to (3,4) and the label Z = 5.
            Number N3 = new();
            N3.CreateList(2);
            N3.box = mathbox;
            N3.list[0].Read(0);
            N3.list[1].Read(ni.Real);

            Number N4 = new();
            N4.CreateList(2);
            N4.box = mathbox;
            N4.list[0].Read(0);
            N4.list[1].Read(ni.Imaginary);

            List<Number> Narg = new();

            Narg.Insert(0, N4); // y
            Narg.Insert(0, N3); // x
            Narg.Add(new Number(figureId) { box = mathbox });
            Narg.Add(new Number("marker:circle") { box = mathbox });
            Narg.Add(new Number("line") { box = mathbox });

            Plot(Narg);             // the others

            // The vector is the newest series in the chart, and its point 1 is the tip; the tip
            // gets the magnitude with four significant digits, at the x axis font size.
            int idx = chart.Series.Count - 1;
            ((DataPoint)chart.Series[idx].DataPoints[1]).LabelText = "Z = " +
                ni.Magnitude.ToString("G4");
            ((DataPoint)chart.Series[idx].DataPoints[1]).LabelFontSize = (double)chart.AxesX[0].FontSize;
            // Axis titles mark the chart as the complex plane.
            chart.AxesX[0].Title = "Re";
            chart.AxesY[0].Title = "Im";
        }

        /// <summary>
        /// Draw a boxplot from five numbers
        /// </summary>
        public static void PlotFiveNum(List<Number> n)
        {
            // Only the first argument's list is read as data; the optional second argument is the
            // figure number.
            Box mathbox = n[0].box;
            List<Number> arg = n[0].list;
            string color = "color:#0000AA";

            // One or two arguments are allowed.
            RealTools.ParameterCounter(n, 1, 2);
            // The five values must be minimum, Q1, median, Q3 and maximum in nondecreasing order,
            // e.g. 1, 2, 3, 4, 5; equal neighbours are accepted.
            if (!(arg.Count == 5 && arg[0].Val <= arg[1].Val && arg[1].Val <= arg[2].Val && arg[2].Val <= arg[3].Val && arg[3].Val <= arg[4].Val))
            {
                RealTools.ArgError("PlotFiveN() erwartet fünf Werte in aufsteigender Reihenfolge",
                    "PlotFiveN () expects five values in ascending order");
            }

            // int.MinValue makes BuildLine leave out the figure id, so every line goes to Plot's
            // default figure.
            int idx = int.MinValue;
            if (n.Count > 1 && Number.IsValue(n[1]))
            {
                idx = (int)n[1].nat;
            }

            // Minimum
            var pb = Plot(BuildLine(arg[0].Val, 1.85, arg[0].Val, 0.15, idx, mathbox, color));
            // All later lines use the same idx, so they land in this same box, and its chart is
            // reused to label each newly drawn series as the last one.
            Chart ch = pb.Chart2d;
            // The diagram lies sideways: values are on x, and vertical ticks stand at each value,
            // with Min and Max from y 0.15 to 1.85, Q1 and Q3 from 0.4 to 1.6, and the median from
            // 0 to 2.
            SetPointLabels(ch, ch.Series.Count - 1, "Min", arg[0].Val);
            // Q1
            Plot(BuildLine(arg[1].Val, 1.6, arg[1].Val, 0.4, idx, mathbox, color));
            SetPointLabels(ch, ch.Series.Count - 1, "Q1", arg[1].Val);

            // Median
            Plot(BuildLine(arg[2].Val, 2.0, arg[2].Val, 0.0, idx, mathbox, color));
            SetPointLabels(ch, ch.Series.Count - 1, "Median", arg[2].Val);
            // Q3
            Plot(BuildLine(arg[3].Val, 1.6, arg[3].Val, 0.4, idx, mathbox, color));
            SetPointLabels(ch, ch.Series.Count - 1, "Q3", arg[3].Val);
            // Maximum
            Plot(BuildLine(arg[4].Val, 1.85, arg[4].Val, 0.15, idx, mathbox, color));
            SetPointLabels(ch, ch.Series.Count - 1, "Max", arg[4].Val);

            // Lower whisker
            Plot(BuildLine(arg[0].Val, 1.0, arg[1].Val, 1.0, idx, mathbox, color));
            // Central bar
            Plot(BuildLine(arg[1].Val, 1.6, arg[3].Val, 1.6, idx, mathbox, color));
            // Horizontal bars at y 1.6 and 0.4 between Q1 and Q3 close the box together with the
            // Q1 and Q3 ticks; the whiskers run at y = 1.
            Plot(BuildLine(arg[1].Val, 0.4, arg[3].Val, 0.4, idx, mathbox, color));
            // Upper whisker
            Plot(BuildLine(arg[3].Val, 1.0, arg[4].Val, 1.0, idx, mathbox, color));

            // Legend, grids and axes are switched off, so that only the diagram and its point
            // labels show.
            pb.ShowLegend = false;
            pb.LegendLock = true;
            pb.GridXEnabled = false;
            pb.GridYEnabled = false;
            pb.AxisEnabled = false;
            pb.GridEnabled = false;

            pb.SetTitle("Five Numbers");
        }

        /// <summary>
        /// Create plot list for PlotFiveNum
        /// </summary>
        /// <param name="x1">from x</param>
        /// <param name="y1">from y</param>
        /// <param name="x2">to x</param>
        /// <param name="y2">to y</param>
        /// <param name="idx">plot number</param>
        /// <param name="mathbox">parent math box</param>
        /// <param name="color">color</param>
        private static List<Number> BuildLine(double x1, double y1, double x2, double y2, int idx, Box mathbox, string color)
        {
            // The list follows Plot's x/data form: x list, y list, an optional figure id, the
            // render style and the colour. Plot therefore finds the id at index 2, and ReadArgs
            // starts reading there.
            Number Nx = new ()
            {
                box = mathbox
            };
            Nx.CreateList(2);
            Nx.list[0].Read(x1);
            Nx.list[1].Read(x2);

            Number Ny = new ()
            {
                box = mathbox
            };
            Ny.CreateList(2);
            Ny.list[0].Read(y1);
            Ny.list[1].Read(y2);

            List<Number> r = new ();         // return list
            r.Add(Nx);                  // x
            r.Add(Ny);                  // y
            // Only positive ids are added, which matches Plot's own test for a figure id.
            if (idx > 0) r.Add(new Number((double)idx) { box = mathbox });
            r.Add(new Number("line") { box = mathbox });        // marker
            r.Add(new Number(color) { box = mathbox });
            return r;
        }

        /// <summary>
        /// Point 1 is the second end of the line, the lower end for the ticks, and gets the name;
        /// point 0 gets the value with five significant digits, e.g. 3.14159 becomes 3.1416.
        /// </summary>
        internal static void SetPointLabels(Chart ch, int idx, string text, double val)
        {
            ((DataPoint)ch.Series[idx].DataPoints[1]).LabelText = text;
            ((DataPoint)ch.Series[idx].DataPoints[0]).LabelText = val.ToString("G5");
            ch.Series[idx].LabelEnabled = true;
            ((DataPoint)ch.Series[idx].DataPoints[0]).LabelFontSize = 11;
            ((DataPoint)ch.Series[idx].DataPoints[1]).LabelFontSize = 11;
        }

        public static void PlotFiveList(List<Number> list)
        {
        }

        public static void Dot(List<Number> n)
        {
            // Exactly three parameters are required: x, y and a line width.
            if (!(n.Count == 3))
                RealTools.ArgError("Dot erwartet 3 Parameter (x, y, Breite)", "Dot needs 3 parameters (x, y, width)", "");

            // The centre passes through as given, width and height entries of 0.1 are copies of
            // n[0] overwritten with 0.1, and the third parameter's text becomes a thickness
            // option, so Ellipse draws a small round dot.
            List<Number> li = new()
            {
                n[0],
                n[1]
            };
            Number N3 = n[0].Clone();
            N3.Read(0.1);
            li.Add(N3);
            Number N4 = n[0].Clone();
            N3.Read(0.1);
            li.Add(N3);
            Number Nthick = n[2].Clone();
            Nthick.Read("thickness:" + n[2].text);
            li.Add(Nthick);
            Ellipse(li);
        }

        private static void AxesX_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            double x1 = (double)((AxisCollection)sender)[0].Interval;
        }

        /// <summary>
        /// Set fix axis limits
        /// </summary>
        public static void SetAxisX(List<Number> n)
        {
            // Two limits are needed, in either order; equal limits are rejected because they give
            // no range.
            if (n.Count < 2)
            {
                RealTools.ArgError("Zu wenig Parameter in AxisX Funktion", "Not enough parameters in AxisX function",
                    "");
            }

            var x1 = n[0].Val;
            var x2 = n[1].Val;
            if (x1 == x2)
            {
                RealTools.ArgError("Ungültige Parameter in AxisX Funktion", "invalid arguments in AxisX function", "");
            }
            else if (x1 > x2)
            {
                // Reversed limits are swapped, e.g. AxisX(10, 0) becomes 0 to 10.
                var x = x1;
                x1 = x2;
                x2 = x;
            }

            // third number is optional for plot number
            if (n.Count > 2)
            #pragma warning disable CS8629
                SetFixXAxis(x1, x2, (int)n[2].nat);
            #pragma warning restore CS8629
            else
                SetFixXAxis(x1, x2);
        }

        /// <summary>
        /// Without an id the fixed axis goes to plot box 1, or through FindPlotBox's fallback to
        /// the only plot box present.
        /// </summary>
        public static void SetFixXAxis(double min, double max)
        {
            SetFixXAxis(min, max, 1);
        }

        public static void SetFixXAxis(double min, double max, int id)
        {
            PlotBox pb = FindPlotBox(id);
            if (pb != null)
            {
                // IsFixAxisX stops Plot from generating x values for later plots into this box.
                pb.IsFixAxisX = true;
                pb.SetXLimit(min, max);
                // AxisManager derives a tick interval for the range, and that interval replaces
                // the chart's first x axis interval.
                var axisManager = new AxisManager(max, min, false, true, true, false, RedAxisRepresentations.AxisX,
                        false, 10, false, false);
                axisManager.Calculate();
                // set interval width
                pb.Chart2d.AxesX[0].Interval = axisManager.Interval;
            }
            else
                RealTools.ArgError("Keine Plot Box gefunden", "Plot box not found");
        }

        /// <summary>
        /// Same rules as SetAxisX, applied to the y axis: two limits, equal ones rejected, reversed
        /// ones swapped, optional plot number.
        /// </summary>
        public static void SetAxisY(List<Number> n)
        {
            if (n.Count < 2)
            {
                RealTools.ArgError("Zu wenig Parameter in AxisY Funktion", "Not enough parameters in AxisY function",
                    "");
            }

            var y1 = n[0].Val;
            var y2 = n[1].Val;
            if (y1 == y2)
            {
                RealTools.ArgError("Ungültige Parameter in AxisY Funktion", "invalid arguments in AxisY function", "");
            }
            else if (y1 > y2)
            {
                var y = y1;
                y1 = y2;
                y2 = y;
            }

            // third number is optional for plot number
            if (n.Count > 2)
                SetFixYAxis(y1, y2, (int)n[2].nat);
            else
                SetFixYAxis(y1, y2);
        }

        public static void SetFixYAxis(double min, double max)
        {
            SetFixYAxis(min, max, 1);
        }

        public static void SetFixYAxis(double min, double max, int id)
        {
            PlotBox pb = FindPlotBox(id);
            if (pb != null)
            {
                // The fixed flag and the limits are stored on the box, and the interval comes from
                // AxisManager in the same way as for x.
                pb.IsFixAxisY = true;
                pb.SetYLimit(min, max);
                var axisManager = new AxisManager(max, min, true, true, true, false, RedAxisRepresentations.AxisY,
                        false, 10, false, false);
                axisManager.Calculate();

                pb.Chart2d.AxesY[0].Interval = axisManager.Interval;
            }
            else
                RealTools.ArgError("Keine Plot Box gefunden", "Plot box not found");
        }

        /// <summary>
        /// Return the PlotBox instance from specified PlotBox number
        /// </summary>
        /// <param name="n">PlotBox number</param>
        public static PlotBox FindPlotBox(int n)
        {
            // Walks the global linked list of boxes: a PlotBox with the requested number is
            // returned at once, and otherwise the number of plot boxes seen decides.
            Box bx1 = Box.BoxList;
            int c = 0;
            PlotBox boxout = null;
            while (bx1 != null)
            {
                if (bx1 is PlotBox)
                {
                    if ((bx1 as PlotBox).PlotNumber == n)
                        return bx1 as PlotBox;
                    boxout = bx1 as PlotBox;
                    c++;
                }

                bx1 = bx1.next;
            }

            // A single plot box serves any number, e.g. a request for figure 1 lands in the only
            // box even if it is numbered 3; with none or several non-matching boxes the result is
            // null.
            if (c == 1)
            {
                // if one box is available than plot into this box
                return boxout;
            }
            else
                return null;
        }

        /// <summary>
        /// Create a new plot window
        /// </summary>
        private static PlotBox OpenPlotWindow()
        {
            // The new box is placed at (20, 20) on the worksheet and gets an undock window whose
            // Closed event is routed back to the box.
            PlotBox bx1 = new (new System.Windows.Point(20, 20), Box.Worksheet);
            bx1.undockWindow = new UndockChartWindow(bx1);
            bx1.undockWindow.Closed += bx1.UndockWindow_Closed;
            return bx1;
        }

        /// <summary>
        /// Reset plot boxes
        /// This function is used by the global clear function
        /// </summary>
        public static void ResetPlotBoxes()
        {
            // Every PlotBox in the global box list is reset; other kinds of box are passed over.
            var b = Box.BoxList;
            while (b != null)
            {
                if (b is PlotBox)
                {
                    (b as PlotBox).Reset();
                }

                b = b.next;
            }
        }

        /// <summary>
        /// Read arguments of Plot function
        /// </summary>
        public static PlotArgs ReadArgs(List<Number> list, int cnt)
        {
            // Options start from the PlotArgs defaults; only string arguments from cnt on change
            // them, and a later string overrides an earlier one.
            PlotArgs pa = new();
            for (int x = cnt; x < list.Count; x++)
            {
                // set up error marker
                Error.SetErrorPos(list[x].col + 1, (int)list[x].row, (Box)list[x].box, null);
                if (Number.IsString(list[x]))
                {
                    // Text is lowercased before matching, so keywords and options are
                    // case-insensitive, and a title also loses its capitals.
                    string s = list[x].text.ToLower();
                    // RenderAs argument
                    switch (s)
                    {
                        case "dot":
                            pa.Styles = LineStyles.Dotted;
                            break;
                        case "dash":
                            pa.Styles = LineStyles.Dashed;
                            break;
                        case "step":
                            pa.Render = RenderAs.StepLine;
                            break;
                        case "point":
                            pa.Render = RenderAs.Point;
                            break;
                        case "default":
                            pa.Render = RenderAs.QuickLine;
                            break;
                        case "line":
                            pa.Render = RenderAs.Line;
                            break;
                        case "spline":
                            pa.Render = RenderAs.Spline;
                            break;
                        // The bubble keyword also switches on 3D.
                        case "bubble":
                            pa.Render = RenderAs.Bubble;
                            pa.Is3d = true;
                            break;
                    }

                    // marker argument
                    if (s.Length > 7 && s.Substring(0, 7) == "marker:")
                    {
                        // Prefix options need text after the colon. The prefix tests are
                        // independent of the keyword switch, so a string such as "line" sets only
                        // the render mode.
                        switch (s.Substring(7).Trim())
                        {
                            case "circle":
                                pa.MarkerType = Visifire.Commons.MarkerTypes.Circle;
                                break;
                            case "cross":
                                pa.MarkerType = Visifire.Commons.MarkerTypes.Cross;
                                break;
                            case "diamond":
                                pa.MarkerType = Visifire.Commons.MarkerTypes.Diamond;
                                break;
                            case "line":
                                pa.MarkerType = Visifire.Commons.MarkerTypes.Line;
                                break;
                            case "square":
                                pa.MarkerType = Visifire.Commons.MarkerTypes.Square;
                                break;
                            case "triangle":
                                pa.MarkerType = Visifire.Commons.MarkerTypes.Triangle;
                                break;
                            case "none":
                                pa.MarkerDisabled = true;
                                break;
                            default:
                                // Any other marker text is read as a marker size, e.g. "marker:8"
                                // gives size 8; text that does not convert is reported as an
                                // invalid marker value.
                                try
                                {
                                    pa.MarkerSize = Convert.ToDouble(s.Substring(7).Trim());
                                    pa.IsMakerSizeDefined = true;
                                }
                                catch (Exception)
                                {
                                    RealTools.ArgError("Ungültiger Wert im Argument. ",
                                        "Invalid value in argument. ", "Marker");
                                }
                                break;
                        }
                    }
                    // title argument
                    if (s.Length > 6 && s.Substring(0, 6) == "title:")
                    {
                        pa.Title = s.Substring(6).Trim();
                        pa.IsTitleSet = true;
                    }

                    // thickness argument
                    if (s.Length > 10 && s.Substring(0, 10) == "thickness:")
                    {
                        // For example, "thickness:2" sets a line width of 2.
                        pa.LineThickness = Convert.ToDouble(s.Substring(10).Trim());
                    }

                    // color argument
                    if (s.Length > 7 && (s.Substring(0, 7) == "color:$" || s.Substring(0, 7) == "color:#"))
                    {
                        // Both "color:#" and "color:$" are followed by hexadecimal digits, e.g.
                        // color:#0000AA, lowercased to 0000aa, gives 170.
                        pa.LineColor = Convert.ToInt32(s.Substring(7).Trim(), 16);
                        pa.IsLineColorSet = true;
                    }
                }
            }

            return pa;
        }
    }

    /// <summary>
    /// Arguments of Plot function
    /// </summary>
    public class PlotArgs
    {
        /// <summary>
        /// Property for marker type
        /// </summary>
        public Visifire.Commons.MarkerTypes MarkerType
        {
            get { return _MarkerType; }
            // Setting a marker type also sets IsMarkerDefined, which tells an explicit choice
            // apart from the default Line marker.
            set { _MarkerType = value; IsMarkerDefined = true; }
        }

        /// <summary>
        /// QuickLine is the render mode when no keyword is given, the same as the "default"
        /// keyword.
        /// </summary>
        public Visifire.Charts. RenderAs Render { get; set; } = RenderAs.QuickLine;

        public bool IsMarkerDefined { get; set; } = false;

        public bool MarkerDisabled { get; set; } = false;

        public double MarkerSize { get; set; } = 6;

        /// <summary>
        /// Set by ReadArgs only when a numeric marker size was parsed.
        /// </summary>
        public bool IsMakerSizeDefined { get; set; } = false;

        private Visifire.Commons.MarkerTypes _MarkerType = Visifire.Commons.MarkerTypes.Line;

        public bool IsTitleSet { get; set; } = false;

        public string Title { get; set; }

        public bool CrossLine { get; set; } = false;

        public double XAxis { get; set; }

        public double LineThickness { get; set; } = 1;

        /// <summary>
        /// ReadArgs sets this together with IsLineColorSet from a hexadecimal colour option.
        /// </summary>
        public int LineColor { get; set; }

        public bool IsLineColorSet { get; set; } = false;

        /// <summary>
        /// The "dot" and "dash" keywords change this; otherwise lines are solid.
        /// </summary>
        public Visifire.Charts.LineStyles Styles { get; set;} = LineStyles.Solid;

        public bool Is3d { get; set; } = false;
    }
}
