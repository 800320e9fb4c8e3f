using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using RedColorPicker;

namespace TelvoVio
{
    /// <summary>
    /// The panel for a chart's title, border, background and display options. Only one is open
    /// at a time (ChartSettingDockPanel). Refresh fills it from a chart box; every change the user
    /// makes is sent back whole with ChartSettingsChanged, the chart box as receiver.
    /// </summary>
    public partial class ChartSettingsBase : DockPanel
    {
        public delegate void ChartSettingsChangedEventHandler(object receiver, ChartSettingsChangedEventArgs e);
        public delegate void OpeningEventHandler();

        /// <summary>
        /// The chart box the panel reports to; Refresh replaces it with the box that sent the
        /// values.
        /// </summary>
        object chartBox;
        ChartSettingsChangedEventArgs settings = new ChartSettingsChangedEventArgs();

        /// <summary>
        /// Set while Refresh fills the controls, so their change events send nothing back.
        /// </summary>
        bool refreshing;

        public ChartSettingsBase(object cb)
        {
            InitializeComponent();
            chartBox = cb;
        }

        #region Connector methods

        /// <summary>
        /// Shows a chart box's current settings; the panel keeps them and sends them back with
        /// the user's changes.
        /// </summary>
        public void Refresh(object sender, ChartSettingsChangedEventArgs e)
        {
            chartBox = sender;
            settings = e;
            refreshing = true;
            TextBoxTitleText.Text = e.TitleText;
            TextBlockTitleFontSize.Text = e.TitleFontSize.ToString();
            BtnTitleFontColor.Background = new SolidColorBrush(e.TitleFontColor);
            TextBlockBorderThickness.Text = e.BorderThickness.ToString();
            ButtonBorderColor.Background = new SolidColorBrush(e.BorderColor);
            ButtonBackgroundColor.Background = new SolidColorBrush(e.BackgroundColor);
            CheckCrossLines.IsChecked = e.CrossLines;
            CheckAxis.IsChecked = e.AxisEnabled;
            CheckLabels.IsChecked = e.LabelEnabled;
            CheckMarker.IsChecked = e.MarkerEnabled;
            CheckView3D.IsChecked = e.View3D;
            CheckShadow.IsChecked = e.Shadow;
            CheckScrollbar.IsChecked = e.ScrollbarEnabled;
            CheckZoom.IsChecked = e.ZoomEnabled;
            CheckLightWeight.IsChecked = e.LightWight;
            // Off, Default and On are -1, 0 and 1; the theme numbers start at 1.
            ComboLighting.SelectedIndex = (int)e.LightlingMode + 1;
            ComboTheme.SelectedIndex = e.Theme - 1;
            refreshing = false;
        }

        /// <summary>
        /// The event is static, so every chart box hears it; each one applies only the settings
        /// whose receiver is itself.
        /// </summary>
        public static event ChartSettingsChangedEventHandler ChartSettingsChanged;
        void OnChartSettingsChanged()
        {
            if (ChartSettingsChanged != null)
            {
                ChartSettingsChanged(chartBox, settings);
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
                if (ChartSettingDockPanel != null)
                {
                    ChartSettingDockPanel.Background = value;
                }
            }
        }

        /// <summary>
        /// Raised when a panel opens; the chart boxes answer with Refresh.
        /// </summary>
        public static event OpeningEventHandler Opening;

        public static ChartSettingsBase ChartSettingDockPanel { get; set; }

        /// <summary>
        /// Returns the new panel for the caller to put into its grid (column 3, row 0), or null
        /// while one is open or still closing.
        /// </summary>
        public static Panel OpenChartSettingsDialog(object cb)
        {
            if (ChartSettingDockPanel != null) { return null; }
            ChartSettingDockPanel = new ChartSettingsBase(cb);
            ChartSettingDockPanel.Border.BorderThickness = new Thickness(0);
            ChartSettingDockPanel.HorizontalAlignment = HorizontalAlignment.Right;
            Grid.SetColumn(ChartSettingDockPanel, 3);
            Grid.SetRow(ChartSettingDockPanel, 0);
            // The panel slides in from width 0 to the width of its stack panel.
            DoubleAnimation ani = new DoubleAnimation(0, ChartSettingDockPanel.ChartSettingStackPanel.Width, new Duration(TimeSpan.FromMilliseconds(180)));
            ChartSettingDockPanel.BeginAnimation(WidthProperty, ani);
            if (Opening != null)
            {
                Opening();
            }
            return ChartSettingDockPanel;
        }

        /// <summary>
        /// Slides the open panel out; calling it with no panel open does nothing.
        /// </summary>
        public static void Close()
        {
            if (ChartSettingDockPanel == null) return;
            DoubleAnimation ani = new DoubleAnimation(ChartSettingDockPanel.ChartSettingStackPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(180)));
            ani.Completed += new EventHandler(ChartSettingsMargin_Completed);
            ChartSettingDockPanel.BeginAnimation(WidthProperty, ani);
        }

        /// <summary>
        /// Nobody is told that this panel closed, so it takes itself out of the panel it was put
        /// into; then a new one can be opened.
        /// </summary>
        private static void ChartSettingsMargin_Completed(object sender, EventArgs e)
        {
            if (ChartSettingDockPanel == null) return;
            if (colorPicker != null) colorPicker.Close();
            (ChartSettingDockPanel.Parent as Panel)?.Children.Remove(ChartSettingDockPanel);
            ChartSettingDockPanel = null;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            e.Handled = true;
        }
        #endregion

        #region Color picker

        /// <summary>
        /// One colour picker shared by the panel's colour buttons; each button swaps in its own
        /// handler, so a pick changes only the colour last asked for.
        /// </summary>
        public static ColorPicker colorPicker = null;
        ColorPicker.PickColorChangedEventHandler colorChangedHandler = null;

        void OpenColorPicker(ColorPicker.PickColorChangedEventHandler handler, Color color)
        {
            if (colorPicker == null)
            {
                colorPicker = ColorPicker.Open();
                colorPicker.Closed += ColorPicker_Closed;
            }
            if (colorChangedHandler != null)
            {
                colorPicker.PickColorChanged -= colorChangedHandler;
            }
            colorPicker.PickColorChanged += handler;
            colorChangedHandler = handler;
            colorPicker.PreColor = color;
        }

        private void ColorPicker_Closed(object sender, ColorPickerEventArgs e)
        {
            colorPicker = null;
        }
        #endregion

        #region Title, border and background

        private void ButtonTitleText_Click(object sender, RoutedEventArgs e)
        {
            // Clear empties the box first; both send the box text as the new title.
            if (sender == ButtonTitleClear)
            {
                TextBoxTitleText.Text = "";
            }
            settings.TitleText = TextBoxTitleText.Text;
            OnChartSettingsChanged();
        }

        private void TextBoxTitleText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ButtonTitleText_Click(ButtonTitleApply, e);
            }
        }

        /// <summary>
        /// The size goes down to 8 and up without limit; the shown size follows when the chart
        /// box refreshes the panel.
        /// </summary>
        private void TitleFontSize_Click(object sender, RoutedEventArgs e)
        {
            if (sender == BtnTitleFontSizeDown)
            {
                if (settings.TitleFontSize <= 8) return;
                settings.TitleFontSize--;
            }
            else
            {
                settings.TitleFontSize++;
            }
            OnChartSettingsChanged();
        }

        private void TitleFontColor_Click(object sender, RoutedEventArgs e)
        {
            OpenColorPicker(Picker_TitleFontColorChanged, settings.TitleFontColor);
        }

        private void Picker_TitleFontColorChanged(object sender, ColorPickerEventArgs e)
        {
            settings.TitleFontColor = e.color;
            OnChartSettingsChanged();
        }

        /// <summary>
        /// The border goes down to 0.
        /// </summary>
        private void BorderThickness_Click(object sender, RoutedEventArgs e)
        {
            if (sender == BtnBorderDown)
            {
                if (settings.BorderThickness <= 0) return;
                settings.BorderThickness--;
            }
            else
            {
                settings.BorderThickness++;
            }
            OnChartSettingsChanged();
        }

        private void BorderColor_Click(object sender, RoutedEventArgs e)
        {
            OpenColorPicker(Picker_BorderColorChanged, settings.BorderColor);
        }

        private void Picker_BorderColorChanged(object sender, ColorPickerEventArgs e)
        {
            settings.BorderColor = e.color;
            OnChartSettingsChanged();
        }

        private void BackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            OpenColorPicker(Picker_BackgroundColorChanged, settings.BackgroundColor);
        }

        private void Picker_BackgroundColorChanged(object sender, ColorPickerEventArgs e)
        {
            settings.BackgroundColor = e.color;
            OnChartSettingsChanged();
        }
        #endregion

        #region Options

        private void Option_Click(object sender, RoutedEventArgs e)
        {
            settings.CrossLines = CheckCrossLines.IsChecked == true;
            settings.AxisEnabled = CheckAxis.IsChecked == true;
            settings.LabelEnabled = CheckLabels.IsChecked == true;
            settings.MarkerEnabled = CheckMarker.IsChecked == true;
            settings.View3D = CheckView3D.IsChecked == true;
            settings.Shadow = CheckShadow.IsChecked == true;
            settings.ScrollbarEnabled = CheckScrollbar.IsChecked == true;
            settings.ZoomEnabled = CheckZoom.IsChecked == true;
            settings.LightWight = CheckLightWeight.IsChecked == true;
            OnChartSettingsChanged();
        }

        private void Option_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (refreshing) return;
            if (ComboLighting.SelectedIndex >= 0) settings.LightlingMode = (ChartLightingMode)(ComboLighting.SelectedIndex - 1);
            if (ComboTheme.SelectedIndex >= 0) settings.Theme = ComboTheme.SelectedIndex + 1;
            OnChartSettingsChanged();
        }
        #endregion

        /// <summary>
        /// Right-clicking anywhere in the panel asks for its help topic.
        /// </summary>
        private void Help_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = "ChartSettingPanel" });
        }
    }
}
