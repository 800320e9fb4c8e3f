/*
 * Builds the tool bar tray that sits on a chart box and turns every click on it into one
 * ChartToolBoxButtonClick event. The constructor enables buttons by licence level, creates empty
 * tool tips and fills them in the current language. It then listens to MainWindow's static
 * ToolTipRegionChangeFinished event so the texts follow later language changes. The chart box
 * works the other way through the public Set methods, IsAnchored and the three toggle-button
 * properties. Dispose removes the static subscription again. The help handlers at the end open the
 * online help for this bar.
 */
namespace Alravio
{
    using DisplayChart;
    using TelvoVio;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Input;
    using WPF.Controls;

    /// <summary>
    /// The tool bar of a chart box. Every button and menu item is passed on to the box with
    /// ChartToolBoxButtonClick, the clicked control as sender; the box tells them apart by name
    /// and sets the check marks back through the Set methods. The anchor and reference buttons
    /// are toggle buttons that flash while the box waits for the user to pick a box.
    /// </summary>
    public partial class ChartToolBox : RedToolBarTray, IDisposable
    {
        /// <summary>
        /// Backing field of IsAnchored. Only the property setter writes it, so the flag and the
        /// anchor button's background stay in step.
        /// </summary>
        private bool _IsAnchored;
        /// <summary>
        /// Set by the first Dispose call, so a second call neither unsubscribes again nor does any
        /// other work.
        /// </summary>
        private bool disposed = false;

        #region Constructors
        /// <summary>
        /// The order of steps matters. InitializeComponent must come first, because the named
        /// buttons used below are null until it runs. InitToolTips must run before the direct call
        /// to MainWindow_ToolTipRegionChanged. That handler reads each ToolTip with "as
        /// RedToolTip", and on an unset ToolTip this gives null, so setting Title would throw.
        /// </summary>
        public ChartToolBox()
        {
            InitializeComponent();
            // In the free version only save, print, copy, the x-axis reference and the four
            // settings buttons are disabled. Close, anchor, undock, chart type, y-axis reference,
            // background and the show toggles stay usable.
            if (Global.versionCtrl == VersionsControl.Free)
            {
                BtnSave.IsEnabled = false;
                BtnPrint.IsEnabled = false;
                BtnCopy.IsEnabled = false;
                BtnReferenceX.IsEnabled = false;
                BtnSettings.IsEnabled = false;
                BtnSettingsX.IsEnabled = false;
                BtnSettingsY.IsEnabled = false;
                BtnLegendSettings.IsEnabled = false;
            }
            // A ZIndex of 40 draws this tray above siblings in the same Panel that have a lower
            // z-index.
            Panel.SetZIndex(this, 40);
            InitToolTips();
            // Runs the region handler once by hand with the current MainWindow.ToolTipRegion. The
            // tool tips then have their texts before any region change is ever raised.
            MainWindow_ToolTipRegionChanged(new ToolTipRegionChangedEventArgs() { Region = MainWindow.ToolTipRegion });
            // The event is static, so it holds a reference to this tool bar until Dispose removes
            // the handler. A tool bar that is never disposed stays reachable and keeps receiving
            // region changes.
            MainWindow.ToolTipRegionChangeFinished += new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
            WPF.Controls.Version.OnVersionChanged(this, new WPF.Controls.Version.VersionChangedEventArgs() { IsShareware = Global.IsShareware });
            // Both separators are shown only in the shareware build and collapsed otherwise.
            SeparatorSettings.Visibility = Global.IsShareware ? Visibility.Visible : Visibility.Collapsed;
            SeparatorSave.Visibility = Global.IsShareware ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region IDispose Members
        /// <summary>
        /// Removes the handler through a new delegate instance. This works because C# delegates
        /// with the same target and method compare equal. The method changes nothing else, so the
        /// buttons and tool tips stay as they are.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;

            MainWindow.ToolTipRegionChangeFinished -= new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
            disposed = true;
        }
        #endregion

        /// <summary>
        /// Returns the XAML button itself, not a copy. The chart box can read or change its
        /// IsChecked state and its look directly.
        /// </summary>
        public XToggleButton XBtnAnchor
        {
            get { return BtnAnchor; }
        }

        /// <summary>
        /// Same as XBtnAnchor, for the y-axis reference toggle button.
        /// </summary>
        public XToggleButton XBtnRefY
        {
            get { return BtnReferenceY; }
        }

        /// <summary>
        /// Same as XBtnAnchor, for the x-axis reference toggle button. In the free version this
        /// button is disabled by the constructor.
        /// </summary>
        public XToggleButton XBtnRefX
        {
            get { return BtnReferenceX; }
        }

        #region Button click
        /// <summary>
        /// Raised for every button and menu item with the clicked control as sender.
        /// </summary>
        public event RoutedEventHandler ChartToolBoxButtonClick;

        /// <summary>
        /// Every click handler below ends here. The original sender is passed on unchanged, so
        /// subscribers can tell the controls apart. With no subscriber a click does nothing.
        /// </summary>
        private void OnChartToolBoxButtonClick(object sender, RoutedEventArgs e)
        {
            if (ChartToolBoxButtonClick != null)
            {
                ChartToolBoxButtonClick(sender, e);
            }
        }
        #endregion

        #region Settings Status
        /// <summary>
        /// Sets the check marks of 3D, labels, legend and axes from the chart box's settings.
        /// </summary>
        public void InitSettingStatus(ChartSettingsChangedEventArgs e)
        {
            // Only these four check marks are set from the settings. The grid check mark is left
            // alone and has its own setter, SetShowGrid.
            BtnShow3d.IsChecked = e.View3D;
            BtnShowLabels.IsChecked = e.LabelEnabled;
            BtnShowLegend.IsChecked = e.ShowLegend;
            BtnShowAxis.IsChecked = e.AxisEnabled;
        }

        /// <summary>
        /// These setters only change the check mark. Because the assignment is done in code, no
        /// Click handler runs and no ChartToolBoxButtonClick is raised.
        /// </summary>
        public void SetShowLegend(bool b)
        {
            BtnShowLegend.IsChecked = b;
        }

        public void Set3DCheckmark(bool b)
        {
            BtnShow3d.IsChecked = b;
        }

        public void SetShowLabels(bool b)
        {
            BtnShowLabels.IsChecked = b;
        }

        public void SetShowAxis(bool b)
        {
            BtnShowAxis.IsChecked = b;
        }

        public void SetShowGrid(bool b)
        {
            BtnShowGrid.IsChecked = b;
        }
        #endregion

        #region Settings Buttons
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnSendToBack_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnBringToFront_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        /// <summary>
        /// The setter does more than store the flag. True paints the anchor button with
        /// MediaDye.CheckedBtnBackground, and false makes it transparent. The getter just returns
        /// the stored flag.
        /// </summary>
        public bool IsAnchored
        {
            get { return _IsAnchored; }
            set
            {
                _IsAnchored = value;
                if (value)
                {
                    BtnAnchor.Background = MediaDye.CheckedBtnBackground;
                }
                else
                {
                    BtnAnchor.Background = Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// The chart box anchors or detaches itself and lets the button flash while it waits.
        /// </summary>
        private void BtnAnchor_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        /// <summary>
        /// Can only switch the anchor to the anchored state. To clear it, assign IsAnchored =
        /// false.
        /// </summary>
        public void SetAnchorStatus()
        {
            this.IsAnchored = true;
            BtnAnchor.Background = MediaDye.CheckedBtnBackground;
        }

        private void BtnUndock_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnCopy_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        /// <summary>
        /// The chart box opens the chart type panel; it gets the tool bar colour here.
        /// </summary>
        private void BtnSeries_Click(object sender, RoutedEventArgs e)
        {
            // The colour is set after the event returns, so it is applied only once every
            // subscriber has handled the click.
            OnChartToolBoxButtonClick(sender, e);
            MainWindow.SetChartTypePanelColor(Dye.ToolbarBackColor);
        }

        private void BtnReferenceY_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnReferenceX_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }
        #endregion

        #region Chart Type buttons
        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnLines_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnArea_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnColumns_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnPie_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnSettingsY_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnSettingsX_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnLegendSettings_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        /// <summary>
        /// Checks the item of the given background style ("Flat", "SingleBorder", "Color" or
        /// "Default"); another name checks none.
        /// </summary>
        public void SetBGCheckMark(string style)
        {
            // Each item is assigned on its own, so at most one is checked. For example, "Color"
            // leaves only ItemBackgroundColor true. The comparison is ordinal and case-sensitive,
            // so "flat" checks no item.
            ItemBackgroundFlat.IsChecked = style == "Flat";
            ItemBackgroundDefault.IsChecked = style == "Default";
            ItemBackgroundColor.IsChecked = style == "Color";
            ItemBackgroundSingleBorder.IsChecked = style == "SingleBorder";
        }

        /// <summary>
        /// The four background items only forward the click. The new style is ticked only when the
        /// chart box calls SetBGCheckMark.
        /// </summary>
        private void ItemBackgroundFlat_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void ItemBackgroundSingleBorder_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void ItemBackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void ItemBackgroundDefault_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnShowLegend_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnShowAxis_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnShowGrid_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnShowLabels_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }

        private void BtnShow3d_Click(object sender, RoutedEventArgs e)
        {
            OnChartToolBoxButtonClick(sender, e);
        }
        #endregion

        #region ToolTips
        /// <summary>
        /// Gives each button its own empty RedToolTip, including BtnBackgroundSettings, whose
        /// clicks are not handled in this class. Any button left out here would make
        /// MainWindow_ToolTipRegionChanged throw when it sets that button's title.
        /// </summary>
        private void InitToolTips()
        {
            BtnClose.ToolTip = new RedToolTip();
            BtnBringToFront.ToolTip = new RedToolTip();
            BtnSendToBack.ToolTip = new RedToolTip();
            BtnAnchor.ToolTip = new RedToolTip();
            BtnUndock.ToolTip = new RedToolTip();
            BtnSave.ToolTip = new RedToolTip();
            BtnPrint.ToolTip = new RedToolTip();
            BtnCopy.ToolTip = new RedToolTip();
            BtnSeries.ToolTip = new RedToolTip();
            BtnReferenceY.ToolTip = new RedToolTip();
            BtnReferenceX.ToolTip = new RedToolTip();
            BtnSettings.ToolTip = new RedToolTip();
            BtnSettingsY.ToolTip = new RedToolTip();
            BtnSettingsX.ToolTip = new RedToolTip();
            BtnLegendSettings.ToolTip = new RedToolTip();
            BtnBackgroundSettings.ToolTip = new RedToolTip();
            BtnShowLegend.ToolTip = new RedToolTip();
            BtnShowAxis.ToolTip = new RedToolTip();
            BtnShowGrid.ToolTip = new RedToolTip();
            BtnShowLabels.ToolTip = new RedToolTip();
            BtnShow3d.ToolTip = new RedToolTip();
        }

        /// <summary>
        /// Fills the texts of the tool tips created by InitToolTips and may run many times, once
        /// per region change. Close, bring to front, send to back and anchor take their texts from
        /// the shared ToolTips class. The rest use the local strings below, whose titles stay
        /// English in both languages.
        /// </summary>
        void MainWindow_ToolTipRegionChanged(ToolTipRegionChangedEventArgs e)
        {
            string title1 = "Undock";
            string description1;

            string title2 = "Save";
            string description2;

            string title3 = "Print";
            string description3;

            string title4 = "Copy";
            string description4;

            string title5 = "Chart type";
            string description5;

            string title6 = "Reference";
            string description6;

            // The x-axis reference tool tip is the only one that also gets a footer title, set
            // from footerTitle7.
            string title7 = "X-axis reference";
            string description7;
            string footerTitle7;

            string title9 = "Chart settings";
            string description9;

            string title10 = "Y-axis settings";
            string description10;

            string title11 = "X-axis settings";
            string description11;

            string title14 = "Legend settings";
            string description14;

            string title15 = "Background";
            string description15;

            string title16 = "Show legend";
            string description16;

            string title17 = "Show axes";
            string description17;

            string title20 = "Show grid";
            string description20;

            string title18 = "Show labels";
            string description18;

            string title19 = "Show 3d";
            string description19;
            // Only the exact string "German" picks the German descriptions. Any other region,
            // including null or an empty string, falls through to English.
            if (e.Region == "German")
            {
                description1 = "Charts in einem separaten Fenster angezeigen.";
                description2 = "Charts in einer Datei speichern.";
                description3 = "Charts zum Drucker senden.";
                description4 = "Charts zum Clipboard kopieren.";
                description5 = "Dialogbox zur Änderung des Charttyps.";
                description6 = "Setzt die selektierte Variable als Chart-Referenz ein.";
                description7 = "Setzt die selektierte Variable als Referenz der X-Achse ein. Der erste und letzte Wert dieser Feld-Variablen bestimmt die Skala der X-Achse.";
                // The footer tells the user that only the first and last values of the reference
                // matter for the x-axis scale, so both arrays in the example give the same scale.
                footerTitle7 = "[5,20] ist identisch mit [5,10,15,20]";
                description9 = "Dialogbox zur Änderung der Chart Einstellungen.";
                description10 = "Dialogbox zur Änderung Y-Achse.";
                description11 = "Dialogbox zur Änderung X-Achse.";
                description14 = "Dialogbox zur Änderung der Legende.";
                description15 = "Ändert den Hintergrund der Chartbox.";
                description16 = "Schaltet die Legende ein und aus.";
                description17 = "Schaltet die Achsen ein und aus";
                description20 = "Schaltet die Gitterlinien ein und aus.";
                description18 = "Schaltet Labels an den Datenpunkten ein oder aus.";
                description19 = "Schaltet 3D Design ein oder aus.";
            }
            else
            {
                // Each description variable is assigned in both branches. The compiler can
                // therefore prove them definitely assigned before they are read below.
                description1 = "Charts are displayed in a separate window.";
                description2 = "Save charts to file.";
                description3 = "Send charts to printer.";
                description4 = "Copy charts to clipboard.";
                description5 = "Open a dialog box to change the chart type.";
                description6 = "Paste the selected variable as reference to this chart.";
                description7 = "Paste the selected variable as x-axis reference. The first and the last value determine the x-axis scale.";
                footerTitle7 = "[5,20] is equal to [5,10,15,20]";
                description9 = "Dialog box to change chart settings.";
                description10 = "Dialogbox to change y-axis.";
                description11 = "Dialogbox to change x-axis.";
                description14 = "Dialog box to change legend settings.";
                description15 = "Change chart background.";
                description16 = "Show or hide legend.";
                description17 = "Show or hide axes.";
                description20 = "Show or hide grid lines.";
                description18 = "Show or hide labels at data points.";
                description19 = "Displays charts in 3D-design.";
            }

            (BtnClose.ToolTip as RedToolTip).Title = ToolTips.BoxCloseToolTip.Title;
            (BtnClose.ToolTip as RedToolTip).Description = ToolTips.BoxCloseToolTip.Description;

            (BtnBringToFront.ToolTip as RedToolTip).Title = ToolTips.BringToFrontTitle;
            (BtnBringToFront.ToolTip as RedToolTip).Description = ToolTips.BringToFrontDescription;

            (BtnSendToBack.ToolTip as RedToolTip).Title = ToolTips.SendToBackTitle;
            (BtnSendToBack.ToolTip as RedToolTip).Description = ToolTips.SendToBackDescription;

            (BtnAnchor.ToolTip as RedToolTip).Title = ToolTips.AnchorTitle;
            (BtnAnchor.ToolTip as RedToolTip).Description = ToolTips.AnchorDescription;

            (BtnUndock.ToolTip as RedToolTip).Title = title1;
            (BtnUndock.ToolTip as RedToolTip).Description = description1;

            (BtnSave.ToolTip as RedToolTip).Title = title2;
            (BtnSave.ToolTip as RedToolTip).Description = description2;

            (BtnPrint.ToolTip as RedToolTip).Title = title3;
            (BtnPrint.ToolTip as RedToolTip).Description = description3;

            (BtnCopy.ToolTip as RedToolTip).Title = title4;
            (BtnCopy.ToolTip as RedToolTip).Description = description4;

            (BtnSeries.ToolTip as RedToolTip).Title = title5;
            (BtnSeries.ToolTip as RedToolTip).Description = description5;

            (BtnReferenceY.ToolTip as RedToolTip).Title = title6;
            (BtnReferenceY.ToolTip as RedToolTip).Description = description6;


            (BtnReferenceX.ToolTip as RedToolTip).Title = title7;
            (BtnReferenceX.ToolTip as RedToolTip).Description = description7;
            (BtnReferenceX.ToolTip as RedToolTip).FooterTitle = footerTitle7;

            (BtnSettings.ToolTip as RedToolTip).Title = title9;
            (BtnSettings.ToolTip as RedToolTip).Description = description9;

            (BtnSettingsY.ToolTip as RedToolTip).Title = title10;
            (BtnSettingsY.ToolTip as RedToolTip).Description = description10;

            (BtnSettingsX.ToolTip as RedToolTip).Title = title11;
            (BtnSettingsX.ToolTip as RedToolTip).Description = description11;

            (BtnLegendSettings.ToolTip as RedToolTip).Title = title14;
            (BtnLegendSettings.ToolTip as RedToolTip).Description = description14;

            (BtnBackgroundSettings.ToolTip as RedToolTip).Title = title15;
            (BtnBackgroundSettings.ToolTip as RedToolTip).Description = description15;

            (BtnShowLegend.ToolTip as RedToolTip).Title = title16;
            (BtnShowLegend.ToolTip as RedToolTip).Description = description16;

            (BtnShowAxis.ToolTip as RedToolTip).Title = title17;
            (BtnShowAxis.ToolTip as RedToolTip).Description = description17;

            (BtnShowGrid.ToolTip as RedToolTip).Title = title20;
            (BtnShowGrid.ToolTip as RedToolTip).Description = description20;

            (BtnShowLabels.ToolTip as RedToolTip).Title = title18;
            (BtnShowLabels.ToolTip as RedToolTip).Description = description18;

            (BtnShow3d.ToolTip as RedToolTip).Title = title19;
            (BtnShow3d.ToolTip as RedToolTip).Description = description19;
        }
        #endregion

        /// <summary>
        /// Opens the online help topic keyed "ChartToolBar" on any mouse button press that reaches
        /// this handler. The press is not marked handled here.
        /// </summary>
        private void ToolBarBox_MouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Tools.OpenOnlineHelp("ChartToolBar", true);
        }

        /// <summary>
        /// Hands the sender and the mouse button that changed to Tools.HelpComponentHandler, which
        /// decides what help to show.
        /// </summary>
        private void Help_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }
    }
}
