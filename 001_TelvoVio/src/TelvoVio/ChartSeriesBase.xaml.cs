using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TelvoVio
{
    /// <summary>
    /// The panel for a chart's legend: shown or hidden, its position, the colour set and the
    /// series names. Only one is open at a time (ChartSeriesDockPanel). Refresh fills it from a
    /// chart box; every change is sent back whole with ChartLegendChanged, the chart box as
    /// sender.
    /// </summary>
    public partial class ChartSeriesBase : DockPanel
    {
        public delegate void ChartLegendChangedEventHandler(object sender, ChartLegendChangedEventArgs e);
        public delegate void OpeningEventHandler();
        public delegate void ChartSettingClosedHandler(object sender);

        /// <summary>
        /// The chart box the panel reports to; Refresh replaces it with the box that sent the
        /// values.
        /// </summary>
        object chartBox;
        ChartLegendChangedEventArgs settings = new ChartLegendChangedEventArgs();

        /// <summary>
        /// Set while Refresh selects the combo boxes, so the selections send nothing back.
        /// </summary>
        bool refreshing;

        public ChartSeriesBase(object cb)
        {
            InitializeComponent();
            chartBox = cb;
        }

        #region Connector methods

        /// <summary>
        /// Shows a chart box's legend settings, with one text box per series name.
        /// </summary>
        public void Refresh(object sender, ChartLegendChangedEventArgs e)
        {
            chartBox = sender;
            settings = e;
            refreshing = true;
            CheckLegendVisible.IsChecked = e.LegendVisible;
            ComboLegendDock.SelectedIndex = (int)e.LegendDock;
            ComboColorSet.SelectedItem = ComboColorSet.Items.Cast<ComboBoxItem>().FirstOrDefault(i => (string)i.Content == e.ColorSet);
            refreshing = false;
            SeriesNamePanel.Children.Clear();
            if (e.SeriesName != null)
            {
                foreach (string name in e.SeriesName)
                {
                    TextBox tb = new TextBox { Text = name, Margin = new Thickness(0, 1, 0, 1) };
                    tb.KeyDown += SeriesName_KeyDown;
                    SeriesNamePanel.Children.Add(tb);
                }
            }
        }

        /// <summary>
        /// The event is static, so every chart box hears it; each one applies only the settings
        /// sent by itself as sender.
        /// </summary>
        public static event ChartLegendChangedEventHandler ChartLegendChanged;

        /// <summary>
        /// The series names go out as a new array, which is what makes the chart box rename its
        /// series.
        /// </summary>
        void OnChartLegendChanged()
        {
            settings.LegendVisible = CheckLegendVisible.IsChecked == true;
            if (ComboLegendDock.SelectedIndex >= 0) settings.LegendDock = (LegendAlign)ComboLegendDock.SelectedIndex;
            if (ComboColorSet.SelectedItem != null) settings.ColorSet = (string)((ComboBoxItem)ComboColorSet.SelectedItem).Content;
            settings.SeriesName = SeriesNamePanel.Children.OfType<TextBox>().Select(tb => tb.Text).ToArray();
            if (ChartLegendChanged != null)
            {
                ChartLegendChanged(chartBox, settings);
            }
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
                if (ChartSeriesDockPanel != null)
                {
                    ChartSeriesDockPanel.Background = value;
                }
            }
        }

        /// <summary>
        /// Raised when a panel opens; the chart boxes answer with Refresh.
        /// </summary>
        public static event OpeningEventHandler Opening;

        public static ChartSeriesBase ChartSeriesDockPanel { get; set; }

        /// <summary>
        /// Returns the new panel for the caller to put into its grid (column 3, row 0), or null
        /// while one is open or still closing.
        /// </summary>
        public static Panel OpenChartSeriesDialog(object cb)
        {
            if (ChartSeriesDockPanel != null) { return null; }
            ChartSeriesDockPanel = new ChartSeriesBase(cb);
            ChartSeriesDockPanel.Border.BorderThickness = new Thickness(0);
            ChartSeriesDockPanel.HorizontalAlignment = HorizontalAlignment.Right;
            Grid.SetColumn(ChartSeriesDockPanel, 3);
            Grid.SetRow(ChartSeriesDockPanel, 0);
            DoubleAnimation ani = new DoubleAnimation(0, ChartSeriesDockPanel.ChartSeriesStackPanel.Width, new Duration(TimeSpan.FromMilliseconds(180)));
            ChartSeriesDockPanel.BeginAnimation(WidthProperty, ani);
            if (Opening != null)
            {
                Opening();
            }
            return ChartSeriesDockPanel;
        }

        /// <summary>
        /// Raised after the close animation with the closed panel, so its owner can take it out.
        /// </summary>
        public static event ChartSettingClosedHandler Closed;

        /// <summary>
        /// Slides the open panel out; calling it with no panel open does nothing.
        /// </summary>
        public static void Close()
        {
            if (ChartSeriesDockPanel == null) return;
            DoubleAnimation ani = new DoubleAnimation(ChartSeriesDockPanel.ChartSeriesStackPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(180)));
            ani.Completed += new EventHandler(ChartSeriesMargin_Completed);
            ChartSeriesDockPanel.BeginAnimation(WidthProperty, ani);
        }

        private static void ChartSeriesMargin_Completed(object sender, EventArgs e)
        {
            if (ChartSeriesDockPanel == null) return;
            if (Closed != null) Closed(ChartSeriesDockPanel);
            ChartSeriesDockPanel = null;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            e.Handled = true;
        }
        #endregion

        #region User input

        private void Option_Click(object sender, RoutedEventArgs e)
        {
            OnChartLegendChanged();
        }

        private void Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (refreshing) return;
            OnChartLegendChanged();
        }

        private void SeriesName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                OnChartLegendChanged();
            }
        }

        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            OnChartLegendChanged();
        }
        #endregion

        /// <summary>
        /// Right-clicking anywhere in the panel asks for its help topic.
        /// </summary>
        private void Help_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = "ChartSeriesPanel" });
        }
    }
}
