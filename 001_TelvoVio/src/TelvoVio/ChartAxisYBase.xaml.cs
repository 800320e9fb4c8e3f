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
    /// The panel for a chart's Y axis: title, the chart's variable, number format, interval,
    /// logarithmic scale, grid and interlaced bands. Only one is open at a time
    /// (ChartAxisYPanel). Refresh fills it from a chart box; every change is sent back whole with
    /// ChartAxisYChanged, the chart box as receiver.
    /// </summary>
    public partial class ChartAxisYBase : DockPanel
    {
        public delegate void ChartAxisYChangedEventHandler(object receiver, ChartAxisYEventArgs e);
        public delegate void ChartAxisYReferencePasteEventHandler(object receiver, ChartAxisYReferencePasteEventArgs e);
        public delegate void AxisYApplyEventHandler(object receiver);
        public delegate void OpeningEventHandler();
        public delegate void ChartAxisClosedHandler(object sender);

        /// <summary>
        /// The chart box the panel reports to; Refresh replaces it with the box that sent the
        /// values.
        /// </summary>
        object chartBox;
        ChartAxisYEventArgs settings = new ChartAxisYEventArgs();

        /// <summary>
        /// Set while Refresh selects the interlace colour, so the selection sends nothing back.
        /// </summary>
        bool refreshing;

        public ChartAxisYBase(object cb)
        {
            InitializeComponent();
            chartBox = cb;
        }

        #region Connector methods

        /// <summary>
        /// Shows a chart box's current Y axis; an interval of NaN shows as an empty box.
        /// </summary>
        public void Refresh(object sender, ChartAxisYEventArgs e)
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
            TextBoxFormat.Text = e.YFormat;
            refreshing = true;
            ComboInterlace.SelectedIndex = e.Interlace;
            refreshing = false;
        }

        /// <summary>
        /// The events are static, so every chart box hears them; each one acts only when the
        /// receiver is itself.
        /// </summary>
        public static event ChartAxisYChangedEventHandler ChartAxisYChanged;
        public static event ChartAxisYReferencePasteEventHandler ChartAxisYReferencePaste;

        /// <summary>
        /// Asks for a recalculation, so a changed reference takes effect.
        /// </summary>
        public static event AxisYApplyEventHandler AxisYApply;

        /// <summary>
        /// Takes the texts and check boxes into the settings and sends them. A number that does
        /// not parse keeps its old value; an empty interval means automatic.
        /// </summary>
        void OnChartAxisYChanged()
        {
            settings.Title = TextBoxTitle.Text;
            settings.EscReference = TextBoxReference.Text;
            settings.Interval = TextBoxInterval.Text.Trim().Length == 0 ? double.NaN : Parse(TextBoxInterval.Text, settings.Interval);
            settings.Logarithmic = CheckLogarithmic.IsChecked == true;
            settings.LogBase = Parse(TextBoxLogBase.Text, settings.LogBase);
            settings.MinimumValue = Parse(TextBoxMinimum.Text, settings.MinimumValue);
            settings.GridEnabled = CheckGrid.IsChecked == true;
            settings.YFormat = TextBoxFormat.Text;
            if (ComboInterlace.SelectedIndex >= 0) settings.Interlace = ComboInterlace.SelectedIndex;
            if (ChartAxisYChanged != null)
            {
                ChartAxisYChanged(chartBox, settings);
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
                if (ChartAxisYPanel != null)
                {
                    ChartAxisYPanel.Background = value;
                }
            }
        }

        /// <summary>
        /// Raised when a panel opens; the chart boxes answer with Refresh.
        /// </summary>
        public static event OpeningEventHandler Opening;

        public static ChartAxisYBase ChartAxisYPanel { get; set; }

        /// <summary>
        /// Returns the new panel for the caller to put into its grid (column 3, row 0), or null
        /// while one is open or still closing.
        /// </summary>
        public static Panel OpenChartAxisYDialog(object cb)
        {
            if (ChartAxisYPanel != null) { return null; }
            ChartAxisYPanel = new ChartAxisYBase(cb);
            ChartAxisYPanel.Border.BorderThickness = new Thickness(0);
            ChartAxisYPanel.HorizontalAlignment = HorizontalAlignment.Right;
            Grid.SetColumn(ChartAxisYPanel, 3);
            Grid.SetRow(ChartAxisYPanel, 0);
            DoubleAnimation ani = new DoubleAnimation(0, ChartAxisYPanel.ChartAxisYStackPanel.Width, new Duration(TimeSpan.FromMilliseconds(180)));
            ChartAxisYPanel.BeginAnimation(WidthProperty, ani);
            if (Opening != null)
            {
                Opening();
            }
            return ChartAxisYPanel;
        }

        /// <summary>
        /// Raised after the close animation with the closed panel, so its owner can take it out.
        /// </summary>
        public static event ChartAxisClosedHandler Closed;

        /// <summary>
        /// Slides the open panel out; calling it with no panel open does nothing.
        /// </summary>
        public static void Close()
        {
            if (ChartAxisYPanel == null) return;
            DoubleAnimation ani = new DoubleAnimation(ChartAxisYPanel.ChartAxisYStackPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(180)));
            ani.Completed += new EventHandler(ChartAxisYMargin_Completed);
            ChartAxisYPanel.BeginAnimation(WidthProperty, ani);
        }

        private static void ChartAxisYMargin_Completed(object sender, EventArgs e)
        {
            if (ChartAxisYPanel == null) return;
            if (Closed != null) Closed(ChartAxisYPanel);
            ChartAxisYPanel = null;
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
                OnChartAxisYChanged();
            }
        }

        private void Option_Click(object sender, RoutedEventArgs e)
        {
            OnChartAxisYChanged();
        }

        private void ComboInterlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (refreshing) return;
            OnChartAxisYChanged();
        }

        /// <summary>
        /// The chart box waits for the next variable the user clicks and answers with its
        /// current reference.
        /// </summary>
        private void ButtonReferencePaste_Click(object sender, RoutedEventArgs e)
        {
            ChartAxisYReferencePasteEventArgs args = new ChartAxisYReferencePasteEventArgs();
            if (ChartAxisYReferencePaste != null)
            {
                ChartAxisYReferencePaste(chartBox, args);
            }
            if (args.Reference != null)
            {
                TextBoxReference.Text = args.Reference;
            }
        }

        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            OnChartAxisYChanged();
            if (AxisYApply != null)
            {
                AxisYApply(chartBox);
            }
        }
        #endregion

        /// <summary>
        /// Right-clicking anywhere in the panel asks for its help topic.
        /// </summary>
        private void Help_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = "ChartAxisYPanel" });
        }
    }
}
