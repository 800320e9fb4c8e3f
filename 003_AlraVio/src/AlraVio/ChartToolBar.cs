/*
 * Builds a WPF toolbar strip for one ChartBox. Three locked ToolBars hold box actions (close, send
 * to back, print, copy, undock), chart settings (references, chart type, legend and axes) and view
 * options (the background dropdown and four show toggles). Buttons either call the ChartBox,
 * ChartBoxHander or MainWindow directly, or flip a box flag and then run the matching Check
 * method. Each Check method derives the toggle's frame brush and IsChecked value from the box flag
 * and, when this box is Global.actualChartBox, pushes the value to the main window's check mark.
 * RefreshToolBarState runs all four Check methods and ends the constructor. Mouse presses are
 * swallowed while the box lacks focus.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using WPF.Controls;
using System.Windows.Input;
using System.Windows.Controls.Ribbon;

using Alravio;

namespace Alravio
{
    /// <summary>
    /// A ToolBarTray subclass, so the three toolbars can be hosted as a single control; one
    /// instance serves one ChartBox.
    /// </summary>
    public class ChartToolBar : ToolBarTray
    {
        /// <summary>
        /// The box every button acts on; it is private and is set only in the constructor.
        /// </summary>
        private ChartBox chartBox { get; set; }

        WPF.Controls.ToolBar toolBarBox = new WPF.Controls.ToolBar();
        WPF.Controls.ToolBar toolBarSettings = new WPF.Controls.ToolBar();
        WPF.Controls.ToolBar toolBarOptions = new WPF.Controls.ToolBar();

        System.Windows.Controls.Button buttonClose = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonHide = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonSendToBack = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonCopy = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonPrint = new System.Windows.Controls.Button();
                
        System.Windows.Controls.Button buttonReference = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonReferenceX = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonSeries = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonLegendSettings = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonAxesSettings = new System.Windows.Controls.Button();

        System.Windows.Controls.CheckBox buttonShowLabel = new System.Windows.Controls.CheckBox();
        System.Windows.Controls.CheckBox buttonShowAxis = new System.Windows.Controls.CheckBox();
        System.Windows.Controls.CheckBox buttonShowLegend = new System.Windows.Controls.CheckBox();
        System.Windows.Controls.CheckBox buttonShow3D = new System.Windows.Controls.CheckBox();
        /// <summary>
        /// Public, unlike the other toggles; within this class its click goes straight to the box's
        /// Undock_Click, and no Check method updates it.
        /// </summary>
        public System.Windows.Controls.CheckBox buttonUndock = new System.Windows.Controls.CheckBox();
        
        /// <summary>
        /// A RibbonMenuButton gives a dropdown for the four background choices inside an ordinary
        /// toolbar.
        /// </summary>
        RibbonMenuButton buttonBackground = new RibbonMenuButton();
        public RibbonMenuItem buttonBackgroundFlat = new RibbonMenuItem();
        public RibbonMenuItem buttonBackgroundSingleBorder = new RibbonMenuItem();
        public RibbonMenuItem buttonBackgroundColor = new RibbonMenuItem();
        public RibbonMenuItem buttonBackgroundDefault = new RibbonMenuItem();

        System.Windows.Controls.Separator seperator1 = new System.Windows.Controls.Separator();
        System.Windows.Controls.Separator seperator2 = new System.Windows.Controls.Separator();
        System.Windows.Controls.Separator seperator3 = new System.Windows.Controls.Separator();
        System.Windows.Controls.Separator seperator4 = new System.Windows.Controls.Separator();
        System.Windows.Controls.Separator seperator5 = new System.Windows.Controls.Separator();

        public ChartToolBar(ChartBox cb)
        {
            chartBox = cb;

            this.Background = Brushes.Transparent;
            this.ToolBars.Add(toolBarBox);
            this.ToolBars.Add(toolBarSettings);
            this.ToolBars.Add(toolBarOptions);
            // IsLocked stops the toolbars from being rearranged within the tray.
            this.IsLocked = true;
            
            toolBarBox.IsThumbVisible = Visibility.Collapsed;
            toolBarSettings.IsThumbVisible = Visibility.Collapsed;
            toolBarOptions.IsThumbVisible = Visibility.Collapsed;

            // Each toolbar gets a transparent brush so that the tray's transparent background
            // shows through.
            toolBarBox.Background = new SolidColorBrush(Colors.Transparent);
            toolBarSettings.Background = new SolidColorBrush(Colors.Transparent);
            toolBarOptions.Background = new SolidColorBrush(Colors.Transparent);
            
            // The preview stage runs before the buttons see the press, which lets
            // ChartToolBar_PreviewMouseDown cancel clicks while the box is unfocused.
            this.PreviewMouseDown += new MouseButtonEventHandler(ChartToolBar_PreviewMouseDown);
            
            // Nothing in the strip accepts keyboard focus, so clicks here do not move focus onto
            // the toolbar; each button below repeats this setting.
            this.Focusable = false;
            toolBarBox.Focusable = false;
            toolBarSettings.Focusable = false;
            toolBarOptions.Focusable = false;
            
            this.Margin = new Thickness(0, 0, 0, 0);

            #region toolBarBox

            // Each button gets a fresh image from Tools.CloneImage; a WPF element can have only
            // one parent at a time, so one shared image could not sit in several buttons.
            buttonClose.Content = Tools.CloneImage(Global.window.ImageClose);
            buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
            buttonClose.Click += new RoutedEventHandler(buttonClose_Click);
            toolBarBox.Items.Add(buttonClose);
            buttonClose.Focusable = false;
            
            buttonSendToBack.Content = Tools.CloneImage(Global.window.ImageSendToBack);
            buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
            buttonSendToBack.Click += new RoutedEventHandler(buttonSendToBack_Click);
            toolBarBox.Items.Add(buttonSendToBack);
            buttonSendToBack.Focusable = false;

            toolBarBox.Items.Add(seperator1);

            //PrintToolTip
            buttonPrint.Content = Tools.CloneImage(Global.window.ImagePrinter16);
            buttonPrint.ToolTip = ToolTips.ChartPrintToolTip;
            buttonPrint.Click += new RoutedEventHandler(buttonPrint_Click);
            toolBarBox.Items.Add(buttonPrint);
            buttonPrint.Focusable = false;
            
            //CopyToolTip
            buttonCopy.Content = Tools.CloneImage(Global.window.ImageCopy);
            buttonCopy.ToolTip = ToolTips.ChartCopyToolTip;
            buttonCopy.Click += new RoutedEventHandler(buttonCopy_Click);
            toolBarBox.Items.Add(buttonCopy);
            buttonCopy.Focusable = false;


            //UndockToolTip
            buttonUndock.Content = Tools.CloneImage(Global.window.ImageFrame16);
            buttonUndock.ToolTip = ToolTips.ChartUndockedToolTip;
            // Undock is handled by the ChartBox, which is the same handler the popup menu's
            // Undocked item uses.
            buttonUndock.Click += new RoutedEventHandler(chartBox.Undock_Click);
            toolBarBox.Items.Add(buttonUndock);
            buttonUndock.Focusable = false;
            
            #endregion

            #region toolBarSettings
            
            //ToolBar ReferenceToolTip
            buttonReference.Content = Tools.CloneImage(Global.window.ImageReference);
            buttonReference.ToolTip = ToolTips.ChartReferenceToolTip;
            buttonReference.Click += new RoutedEventHandler(buttonReference_Click);
            toolBarSettings.Items.Add(buttonReference);
            buttonReference.Focusable = false;

            // Unlike the popup menu's bit tests, this shows the X-axis button for any versionCtrl
            // value other than Free.
            if (Global.versionCtrl != VersionsControl.Free)
            {
                //ToolBar X-axis ReferenceToolTip
                buttonReferenceX.Content = Tools.CloneImage(Global.window.ImageReferenceX);
                buttonReferenceX.ToolTip = ToolTips.ChartReferenceXAxisToolTip;
                buttonReferenceX.Click += new RoutedEventHandler(buttonReferenceX_Click);
                toolBarSettings.Items.Add(buttonReferenceX);
                buttonReferenceX.Focusable = false;
            }

            toolBarSettings.Items.Add(seperator3);

            //ToolBar Series Settings
            buttonSeries.Content = Tools.CloneImage(Global.window.ImageChartType16);
            buttonSeries.ToolTip = ToolTips.ChartTypeToolTip;
            buttonSeries.Click += new RoutedEventHandler(chartBox.ChartType_Click);
            toolBarSettings.Items.Add(buttonSeries);
            buttonSeries.Focusable = false;

            // The legend and axes buttons share one test: both are added for any value other than
            // Free, and neither is added for Free.
            if (Global.versionCtrl != VersionsControl.Free)
            {
                //ToolBar Legend Settings
                buttonLegendSettings.Content = Tools.CloneImage(Global.window.ImageChartSetLegend16);
                buttonLegendSettings.ToolTip = ToolTips.ChartLegendSettingsToolTip;
                buttonLegendSettings.Click += new RoutedEventHandler(chartBox.LegendSettings_Click);
                toolBarSettings.Items.Add(buttonLegendSettings);
                buttonLegendSettings.Focusable = false;

                //ToolBar Axis Settings
                buttonAxesSettings.Content = Tools.CloneImage(Global.window.ImageChartSetAxis16);
                buttonAxesSettings.ToolTip = ToolTips.ChartAxesSettingsToolTip;
                buttonAxesSettings.Click += new RoutedEventHandler(chartBox.ChartAxisSettings_Click);
                toolBarSettings.Items.Add(buttonAxesSettings);
                buttonAxesSettings.Focusable = false;
            }

            //backGround
            buttonBackground.SmallImageSource = Tools.CloneSmallImage(Global.window.ImageBackground16);
            buttonBackground.ToolTip = ToolTips.ChartBackgroundToolTip;

            buttonBackground.BorderThickness = new Thickness(0);
            // The background dropdown goes into toolBarOptions, not toolBarSettings, even though
            // it sits in this region.
            toolBarOptions.Items.Add(buttonBackground);
            buttonBackground.Focusable = false;

            buttonBackgroundFlat.Header = "Flat";
            buttonBackgroundFlat.Click += new RoutedEventHandler(buttonBackgroundFlat_Click);
            buttonBackground.Items.Add(buttonBackgroundFlat);
            // Each item gets its own LightBlue brush for its hover background.
            buttonBackgroundFlat.MouseOverBackground = new SolidColorBrush(Colors.LightBlue);

            buttonBackgroundSingleBorder.Header = "Single border";
            buttonBackgroundSingleBorder.Click += new RoutedEventHandler(buttonBackgroundSingleBorder_Click);
            buttonBackground.Items.Add(buttonBackgroundSingleBorder);
            buttonBackgroundSingleBorder.MouseOverBackground = new SolidColorBrush(Colors.LightBlue);

            buttonBackgroundColor.Header = "Single color";
            buttonBackgroundColor.Click += new RoutedEventHandler(buttonBackgroundColor_Click);
            buttonBackground.Items.Add(buttonBackgroundColor);
            buttonBackgroundColor.MouseOverBackground = new SolidColorBrush(Colors.LightBlue);
            
            buttonBackgroundDefault.Header = "Default";
            buttonBackgroundDefault.Click += new RoutedEventHandler(buttonBackgroundDefault_Click);
            buttonBackground.Items.Add(buttonBackgroundDefault);
            buttonBackgroundDefault.MouseOverBackground = new SolidColorBrush(Colors.LightBlue);
            
            #endregion

            #region ShowItems
            buttonShowLegend.Content = Tools.CloneImage(Global.window.ImageChartShowLegend16);
            buttonShowLegend.ToolTip = ToolTips.ChartShowLegendToolTip;
            buttonShowLegend.Click += new RoutedEventHandler(buttonShowLegend_Click);
            buttonShowLegend.BorderThickness = new Thickness(0);
            toolBarOptions.Items.Add(buttonShowLegend);
            buttonShowLegend.Focusable = false;

            //ToolBar ShowAxis
            buttonShowAxis.Content = Tools.CloneImage(Global.window.ImageChartShowAxis16);
            buttonShowAxis.ToolTip = ToolTips.ChartShowAxisToolTip;
            buttonShowAxis.Click += new RoutedEventHandler(buttonShowAxis_Click);
            buttonShowAxis.BorderThickness = new Thickness(0);
            toolBarOptions.Items.Add(buttonShowAxis);
            buttonShowAxis.Focusable = false;

            //ToolBar ShowLabel
            buttonShowLabel.Content = Tools.CloneImage(Global.window.ImageChartShowLabel16);
            buttonShowLabel.ToolTip = ToolTips.ChartShowLabelToolTip;
            buttonShowLabel.Click += new RoutedEventHandler(buttonShowLabel_Click);
            buttonShowLabel.BorderThickness = new Thickness(0);
            toolBarOptions.Items.Add(buttonShowLabel);
            buttonShowLabel.Focusable = false;

            //ToolBar Show3D
            buttonShow3D.Content = Tools.CloneImage(Global.window.ImageChartShow3D16);
            buttonShow3D.ToolTip = ToolTips.ChartShow3DToolTip;
            buttonShow3D.Click += new RoutedEventHandler(buttonShow3D_Click);
            buttonShow3D.BorderThickness = new Thickness(0);
            toolBarOptions.Items.Add(buttonShow3D);
            buttonShow3D.Focusable = false;
            #endregion     

            // Runs once every control is set up, so the toggles start out matching the box's
            // current flags; if this box is active, it also updates the main window's marks.
            RefreshToolBarState();
        }

        /// <summary>
        /// While the box lacks focus, the press is marked handled before any button sees it, so no
        /// toolbar button reacts to that click.
        /// </summary>
        void ChartToolBar_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!chartBox.HasFocus)
            {
                e.Handled = true;
            }
        }

        #region Background Button
        /// <summary>
        /// All four background handlers follow the same pattern: clear every mark, check the
        /// sender, then set the box's bgStyle. These marks are separate from the popup menu's
        /// background marks.
        /// </summary>
        private void buttonBackgroundDefault_Click(object sender, RoutedEventArgs e)
        {
            ClearBGCheckMark();

            ((System.Windows.Controls.MenuItem)(RibbonMenuItem)sender).IsChecked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Default;
        }

        private void buttonBackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            ClearBGCheckMark();

            ((System.Windows.Controls.MenuItem)(RibbonMenuItem)sender).IsChecked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Color;
        }

        private void buttonBackgroundSingleBorder_Click(object sender, RoutedEventArgs e)
        {
            ClearBGCheckMark();

            ((System.Windows.Controls.MenuItem)(RibbonMenuItem)sender).IsChecked = true;
            chartBox.bgStyle = ChartBackgroundStyle.SingleBorder;
        }

        private void buttonBackgroundFlat_Click(object sender, RoutedEventArgs e)
        {
            ClearBGCheckMark();

            ((System.Windows.Controls.MenuItem)(RibbonMenuItem)sender).IsChecked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Flat;
        }

        private void ClearBGCheckMark()
        {
            buttonBackgroundFlat.IsChecked = false;
            buttonBackgroundDefault.IsChecked = false;
            buttonBackgroundColor.IsChecked = false;
            buttonBackgroundSingleBorder.IsChecked = false;
        }
        #endregion

        /// <summary>
        /// Re-reads the four box flags into the toggles; the buttons hold no binding, so this is
        /// needed whenever those flags change outside this toolbar.
        /// </summary>
        public void RefreshToolBarState()
        {
            CheckShowAxis();
            CheckShow3D();
            CheckShowLabel();
            CheckShowLegend();
        }

        #region Clicks
        /// <summary>
        /// Frees the box first, then removes this toolbar from the main window.
        /// </summary>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            chartBox.FreeBox();
            MainWindow.RemoveToolBar(this);
        }

        private void buttonSendToBack_Click(object sender, RoutedEventArgs e)
        {
            chartBox.SendToBack();
        }

        private void buttonCopy_Click(object sender, RoutedEventArgs e)
        {
            chartBox.CopyChart();
        }

        private void buttonPrint_Click(object sender, RoutedEventArgs e)
        {
            // Prints through the chart's own Printing object, passing true.
            chartBox.chart.Printing.Print(true);
        }

        private void buttonReference_Click(object sender, RoutedEventArgs e)
        {
            ChartBoxHander.ChartReference(chartBox);
        }

        private void buttonReferenceX_Click(object sender, RoutedEventArgs e)
        {
            ChartBoxHander.ChartXReference(chartBox);
        }

        /// <summary>
        /// The flag is flipped first, then CheckShowAxis reads the new value. Example: if showAxis
        /// was true, it becomes false, the border turns transparent and the checkbox unchecks.
        /// </summary>
        private void buttonShowAxis_Click(object sender, RoutedEventArgs e)
        {
            chartBox.showAxis = !chartBox.showAxis;
            CheckShowAxis();
        }
        /// <summary>
        /// The single place that maps showAxis to visuals: the active-frame brush when on,
        /// transparent when off. IsChecked is set explicitly, so it matches the flag even though a
        /// CheckBox click also toggles the box by itself.
        /// </summary>
        private void CheckShowAxis()
        {
            if (chartBox.showAxis) buttonShowAxis.BorderBrush = MainWindow.toolBoxActivFrameColor;
            else buttonShowAxis.BorderBrush = (SolidColorBrush)Brushes.Transparent;

            buttonShowAxis.IsChecked = chartBox.showAxis;

            // Only the active chart box drives the main window's check mark.
            if (chartBox == Global.actualChartBox) Global.window.SetChartShowAxisCheckMark(chartBox.showAxis);
        }

        private void buttonShowLabel_Click(object sender, RoutedEventArgs e)
        {
            chartBox.showLabel = !chartBox.showLabel;
            CheckShowLabel();
        }
        /// <summary>
        /// Same mapping as CheckShowAxis, applied to showLabel and the labels toggle.
        /// </summary>
        private void CheckShowLabel()
        {
            if (chartBox.showLabel) buttonShowLabel.BorderBrush = MainWindow.toolBoxActivFrameColor;
            else buttonShowLabel.BorderBrush = (SolidColorBrush)Brushes.Transparent;

            buttonShowLabel.IsChecked = chartBox.showLabel;

            if (chartBox == Global.actualChartBox) Global.window.SetChartShowLabelCheckMark(chartBox.showLabel);
        }

        private void buttonShow3D_Click(object sender, RoutedEventArgs e)
        {
            chartBox.enable3d = !chartBox.enable3d;
            CheckShow3D();
        }
        /// <summary>
        /// Same mapping as CheckShowAxis, applied to enable3d and the 3D toggle.
        /// </summary>
        private void CheckShow3D()
        {
            if (chartBox.enable3d) buttonShow3D.BorderBrush = MainWindow.toolBoxActivFrameColor;
            else buttonShow3D.BorderBrush = (SolidColorBrush)Brushes.Transparent;

            buttonShow3D.IsChecked = chartBox.enable3d;

            if (chartBox == Global.actualChartBox) Global.window.SetChartShow3DCheckMark(chartBox.enable3d);
        }

        private void buttonShowLegend_Click(object sender, RoutedEventArgs e)
        {
            chartBox.showLegende = !chartBox.showLegende;
            CheckShowLegend();
        }
        /// <summary>
        /// Same mapping as CheckShowAxis, applied to showLegende and the legend toggle.
        /// </summary>
        private void CheckShowLegend()
        {
            if (chartBox.showLegende) buttonShowLegend.BorderBrush = MainWindow.toolBoxActivFrameColor;
            else buttonShowLegend.BorderBrush = (SolidColorBrush)Brushes.Transparent;

            buttonShowLegend.IsChecked = chartBox.showLegende;

            if (chartBox == Global.actualChartBox) Global.window.SetChartShowLegendCheckMark(chartBox.showLegende);
        }
        #endregion
    }
}
