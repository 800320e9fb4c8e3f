/*
 * Holds the calculator's number display options in static fields loaded once from the user
 * settings, and offers static helpers that draw results, charts, tables and labels. Each option
 * setter writes the new value to its field and to Settings.Default, and the four math options also
 * push it into Box.Worksheet when one exists, so the cache, the stored setting and the open
 * worksheet stay in step.
 */
using System.Numerics;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Media;

using RCPanel;
using static System.Net.Mime.MediaTypeNames;
using static AlraVio.DisplayTools;
using System.Windows.Controls;

namespace AlraVio
{
    public static class DisplayTools
    {
        /// <summary>
        /// These fields are public, so writing them directly changes only the cache, and the stored
        /// setting and the worksheet keep the old value; set the properties instead.
        /// </summary>
        public static int _fixPlaces = NorbeNo.Properties.Settings.Default.MathFixPlace;
        public static int _floatPlaces = NorbeNo.Properties.Settings.Default.MathFloatPlace;
        private static DisplayMode _displayMode = (DisplayMode)NorbeNo.Properties.Settings.Default.MathDisplayMode;
        public static DisplaySubMode _displaySubMode;

        private static Prefix _APrefix = NorbeNo.Properties.Settings.Default.PrefixA;
        private static Prefix _EPrefix = NorbeNo.Properties.Settings.Default.PrefixE;

        /// <summary>
        /// With the default setting of 2, FixPlaces reads 2 at start; assigning 4 sets the field,
        /// MathFixPlace and Worksheet.FixDigits to 4.
        /// </summary>
        public static int FixPlaces
        {
            get { return _fixPlaces; }
            set { _fixPlaces = value;
                NorbeNo.Properties.Settings.Default.MathFixPlace = value;
                if (Box.Worksheet != null) { Box.Worksheet.FixDigits = value; }
            }
        }

        public static int FloatPlaces
        {
            get { return _floatPlaces; }
            set { _floatPlaces = value;
                NorbeNo.Properties.Settings.Default.MathFloatPlace = value;
                if (Box.Worksheet != null) { Box.Worksheet.FloatDigits = value; }
            }
        }

        public static DisplayMode DisplayMode {
            get { return _displayMode; }
            set { _displayMode = value;
                NorbeNo.Properties.Settings.Default.MathDisplayMode = (int)_displayMode;
                if (Box.Worksheet != null) { Box.Worksheet.displayMode = value; }
            }
        }

        public static DisplaySubMode DisplaySubMode {
            get { return _displaySubMode; }
            set{ _displaySubMode = value;
                 NorbeNo.Properties.Settings.Default.MathDisplaySubMode = (int)_displaySubMode;
                if (Box.Worksheet != null) { Box.Worksheet.displaySubMode = value; }
            }
        }

        /// <summary>
        /// The prefixes are only cached and stored; no worksheet is updated.
        /// </summary>
        public static Prefix APrefix {
            get { return _APrefix; }
            set { _APrefix = value;
                NorbeNo.Properties.Settings.Default.PrefixA = value;
            }
        }

        public static Prefix EPrefix {
            get { return _EPrefix; }
            set { _EPrefix = value;
                NorbeNo.Properties.Settings.Default.PrefixE = value;
            }
        }

        public static bool uniListVertical = false;
        public static bool virtualListSolid = false;

        public static void ShowResults()
        {
            Display display = new Display();
            display.ShowResultList();

            display = null;
        }

        public static void PlotChartBox(ChartBox cb)
        {
            Display display = new Display();
            DisplayChart.Plot.ShowChart(cb);
            display = null;
        }

        /// <summary>
        /// Returns the same ResultBox it is given, after Display.WriteArray(rb, n) has filled it.
        /// </summary>
        public static ResultBox RefreshTable(ResultBox rb, Token n)
        {
            Display display = new Display();
            display.WriteArray(rb, n);

            display = null;
            return rb;
        }

        public static void WriteTextToLabel(LabelBoxWpf lb, string s, bool symbol)
        {
            if (symbol)
            {
                lb.label.FontFamily = new FontFamily("Symbol");
            }
            else { lb.label.FontFamily = new FontFamily(lb.FontFamilyName); }

            // Info text is shown as given; any other text is wrapped in braces, so "x+1" becomes
            // "{x+1}".
            if (lb.IsInfoText) { lb.Text = s; } else { lb.Text = "{" + s + "}"; }
        }
    }
}
