using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TelvoVio
{
    /// <summary>
    /// The panel for a chart's X axis: title, X reference variable, interval, logarithmic scale
    /// and grid. Only one is open at a time (ChartAxisXPanel). Refresh fills it from a chart box;
    /// every change is sent back whole with ChartAxisXChanged, the chart box as receiver.
    /// </summary>
    public partial class ChartAxisXBase : DockPanel
    {
        public delegate void ChartAxisXChangedEventHandler(object receiver, ChartAxisXEventArgs e);
        public delegate void ChartAxisXReferencePasteEventHandler(object receiver, ChartAxisXReferencePasteEventArgs e);
        public delegate void AxisXApplyEventHandler(object receiver);
        public delegate void OpeningEventHandler();
        public delegate void ChartAxisXPanelClosedHandler(object sender);

        /// <summary>
        /// The chart box the panel reports to; Refresh replaces it with the box that sent the
        /// values.
        /// </summary>
        object chartBox;
        ChartAxisXEventArgs settings = new ChartAxisXEventArgs();

        public ChartAxisXBase(object cb)
        {
            InitializeComponent();
            chartBox = cb;
        }

        #region Connector methods

        /// <summary>
        /// Shows a chart box's current X axis; an interval of NaN shows as an empty box.
        /// </summary>
        public void Refresh(object sender, ChartAxisXEventArgs e)
        {
            chartBox = sender;
            settings = e;
            TextBoxTitle.Text = e.Title;
            TextBoxReference.Text = e.EscReference;
            TextBoxInterval.Text = double.IsNaN(e.Interval) ? "" : e.Interval.ToString();
            CheckLogarithmic.IsChecked = e.Logarithmic;
            TextBoxLogBase.Text = e.LogBase.ToString();
            TextBoxMinimum.Text = e.MinimumValue.ToString();
            CheckGrid.IsChecked = e.GridEnabled;
        }

        /// <summary>
        /// The events are static, so every chart box hears them; each one acts only when the
        /// receiver is itself.
        /// </summary>
        public static event ChartAxisXChangedEventHandler ChartAxisXChanged;
        public static event ChartAxisXReferencePasteEventHandler ChartAxisXReferencePaste;

        /// <summary>
        /// Asks for a recalculation, so a changed reference takes effect.
        /// </summary>
        public static event AxisXApplyEventHandler AxisXApply;

        /// <summary>
        /// Takes the texts and check boxes into the settings and sends them. A number that does
        /// not parse keeps its old value; an empty interval means automatic.
        /// </summary>
        void OnChartAxisXChanged()
        {
            settings.Title = TextBoxTitle.Text;
            settings.EscReference = TextBoxReference.Text;
            settings.Interval = TextBoxInterval.Text.Trim().Length == 0 ? double.NaN : Parse(TextBoxInterval.Text, settings.Interval);
            settings.Logarithmic = CheckLogarithmic.IsChecked == true;
            settings.LogBase = Parse(TextBoxLogBase.Text, settings.LogBase);
            settings.MinimumValue = Parse(TextBoxMinimum.Text, settings.MinimumValue);
            settings.GridEnabled = CheckGrid.IsChecked == true;
            if (ChartAxisXChanged != null)
            {
                ChartAxisXChanged(chartBox, settings);
            }
        }

        static double Parse(string s, double old)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : old;
        }
        #endregion

        #region Open/close panel

        static Brush _PanelBrush = Brushes.AntiqueWhite;
        /// <summary>
        /// The background of the panel; setting it repaints an open panel.
        /// </summary>
        public static Brush PanelBrush
        {
            get { return _PanelBrush; }
            set
            {
                _PanelBrush = value;
                if (ChartAxisXPanel != null)
                {
                    ChartAxisXPanel.Background = value;
                }
            }
        }

        /// <summary>
        /// Raised when a panel opens; the chart boxes answer with Refresh.
        /// </summary>
        public static event OpeningEventHandler Opening;

        public static ChartAxisXBase ChartAxisXPanel { get; set; }

        /// <summary>
        /// Returns the new panel for the caller to put into its grid (column 3, row 0), or null
        /// while one is open or still closing.
        /// </summary>
        public static Panel OpenChartAxisXDialog(object cb)
        {
            if (ChartAxisXPanel != null) { return null; }
            ChartAxisXPanel = new ChartAxisXBase(cb);
            ChartAxisXPanel.Border.BorderThickness = new Thickness(0);
            ChartAxisXPanel.HorizontalAlignment = HorizontalAlignment.Right;
            Grid.SetColumn(ChartAxisXPanel, 3);
            Grid.SetRow(ChartAxisXPanel, 0);
            DoubleAnimation ani = new DoubleAnimation(0, ChartAxisXPanel.ChartAxisXStackPanel.Width, new Duration(TimeSpan.FromMilliseconds(180)));
            ChartAxisXPanel.BeginAnimation(WidthProperty, ani);
            if (Opening != null)
            {
                Opening();
            }
            return ChartAxisXPanel;
        }

        /// <summary>
        /// Raised after the close animation with the closed panel, so its owner can take it out.
        /// </summary>
        public static event ChartAxisXPanelClosedHandler Closed;

        /// <summary>
        /// Slides the open panel out; calling it with no panel open does nothing.
        /// </summary>
        public static void Close()
        {
            if (ChartAxisXPanel == null) return;
            DoubleAnimation ani = new DoubleAnimation(ChartAxisXPanel.ChartAxisXStackPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(180)));
            ani.Completed += new EventHandler(ChartAxisXMargin_Completed);
            ChartAxisXPanel.BeginAnimation(WidthProperty, ani);
        }

        private static void ChartAxisXMargin_Completed(object sender, EventArgs e)
        {
            if (ChartAxisXPanel == null) return;
            if (Closed != null) Closed(ChartAxisXPanel);
            ChartAxisXPanel = null;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            e.Handled = true;
        }
        #endregion

        #region User input

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                OnChartAxisXChanged();
            }
        }

        private void Option_Click(object sender, RoutedEventArgs e)
        {
            OnChartAxisXChanged();
        }

        /// <summary>
        /// The chart box waits for the next variable the user clicks and answers with its
        /// current reference.
        /// </summary>
        private void ButtonReferencePaste_Click(object sender, RoutedEventArgs e)
        {
            ChartAxisXReferencePasteEventArgs args = new ChartAxisXReferencePasteEventArgs();
            if (ChartAxisXReferencePaste != null)
            {
                ChartAxisXReferencePaste(chartBox, args);
            }
            if (args.Reference != null)
            {
                TextBoxReference.Text = args.Reference;
            }
        }

        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            OnChartAxisXChanged();
            if (AxisXApply != null)
            {
                AxisXApply(chartBox);
            }
        }
        #endregion

        /// <summary>
        /// Right-clicking anywhere in the panel asks for its help topic.
        /// </summary>
        private void Help_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = "ChartAxisXPanel" });
        }
    }
}
