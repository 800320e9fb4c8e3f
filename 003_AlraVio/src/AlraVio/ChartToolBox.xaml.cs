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

    public partial class ChartToolBox : RedToolBarTray, IDisposable
    {
        public ChartBox chartBox { get; set; }
        private bool _IsAnchored;
        private bool disposed = false;

        #region Constructors
        public ChartToolBox()
        {
            InitializeComponent();
        }

        public ChartToolBox(ChartBox cb)
            : this()
        {
            chartBox = cb;
            // In the free edition these features are disabled but stay visible.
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
            Panel.SetZIndex(this, 40);
            InitToolTips();
            // Applies the current tooltip language now, then subscribes for later changes.
            // InitToolTips must run first because this handler casts each button's ToolTip to
            // RedToolTip.
            MainWindow_ToolTipRegionChanged(new ToolTipRegionChangedEventArgs() { Region = MainWindow.ToolTipRegion });
            // The event is reached through the MainWindow type, so the subscription keeps this
            // toolbar alive until Dispose removes it.
            MainWindow.ToolTipRegionChangeFinished += new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
            WPF.Controls.Version.OnVersionChanged(this, new WPF.Controls.Version.VersionChangedEventArgs() { IsShareware = Global.IsShareware });
            // Both separators are shown only in the shareware edition.
            SeparatorSettings.Visibility = Global.IsShareware ? Visibility.Visible : Visibility.Collapsed;
            SeparatorSave.Visibility = Global.IsShareware ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region IDispose Members
        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (disposed) return;

            // Removing a new delegate instance works because delegates compare equal when they
            // have the same target and method.
            MainWindow.ToolTipRegionChangeFinished -= new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
            disposed = true;
        }
        #endregion

        #region Settings Status
        /// <summary>
        /// The legend state is read from the chart box, while 3D, labels and axes come from the
        /// event arguments.
        /// </summary>
        public void InitSettingStatus(ChartSettingsChangedEventArgs e)
        {
            BtnShow3d.IsChecked = e.View3D;
            BtnShowLabels.IsChecked = e.LabelEnabled;
            BtnShowLegend.IsChecked = chartBox.showLegend;
            BtnShowAxis.IsChecked = e.AxisEnabled;
        }
        #endregion

        #region Settings Buttons
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            chartBox.FreeBox();
            MainWindow.RemoveToolBar(this);
        }

        private void BtnSendToBack_Click(object sender, RoutedEventArgs e)
        {
            Box.SendToBack(chartBox);
        }

        private void BtnBringToFront_Click(object sender, RoutedEventArgs e)
        {
            Box.BringToFront(chartBox);
        }

        public bool IsAnchored
        {
            get { return _IsAnchored; }
            // The setter keeps the anchor button's background in step with the anchored state.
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

        private void BtnAnchor_Click(object sender, RoutedEventArgs e)
        {
            if (IsAnchored)
            {
                Box b = chartBox.Parent as Box;
                b.Children.Remove(chartBox);
                // This reverses the offset applied when anchoring. Adding the parent's position
                // turns relative coordinates back into worksheet coordinates before the chart
                // moves to the worksheet. For example, 200,150 inside a box at 100,50 gives
                // 300,200.
                chartBox.left += b.left;
                chartBox.top += b.top;
                Box.Worksheet.Children.Add(chartBox);
                BtnAnchor.Background = Brushes.Transparent;
                IsAnchored = false;
            }
            else
            {
                // Anchoring is not done here. The chart is reparented only when the user next
                // selects a box, which is handled in Box_ActualBoxChanged.
                Box.ActualBoxChanged += new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
                StartFlash();
            }
        }

        public void SetAnchorStatus()
        {
            this.IsAnchored = true;
            BtnAnchor.Background = MediaDye.CheckedBtnBackground;
        }

        /// <summary>
        /// One-shot handler for the next box selection after the anchor button starts flashing.
        /// Picking the worksheet itself only unsubscribes, which cancels anchoring. Picking another
        /// box moves the chart into it.
        /// </summary>
        void Box_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            if (sender != Box.Worksheet)
            {
                Box b = sender as Box;
                // A chart cannot be anchored to itself or to one of its own children. The early
                // return keeps the handler subscribed, so the user can still pick another box
                // while the flash runs.
                if (!chartBox.IsChild(b) && b != chartBox)
                {
                    // in other box
                    Box c = chartBox.Parent as Box;
                    c.Children.Remove(chartBox);
                    // The chart's position becomes relative to its new parent. For example, a
                    // chart at 300,200 dropped into a box at 100,50 ends up at 200,150 inside it.
                    chartBox.left -= b.left;
                    chartBox.top -= b.top;
                    b.Children.Add(chartBox);
                    IsAnchored = true;
                }
                else
                {
                    MainWindow.StatusText = "Circular reference";
                    Console.Beep();
                    return;
                }

                // The completion handler is detached before the flash is stopped, so it cannot
                // later reset the background to transparent and undo the anchored look.
                FlashAnimation.Completed -= new EventHandler(FlashAnimation_Completed);
                FlashAnimation.BeginAnimation(SolidColorBrush.ColorProperty, null);
                BtnAnchor.Background = MediaDye.CheckedBtnBackground;
            }

            Box.ActualBoxChanged -= new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
        }

        private ColorAnimation FlashAnimation { get; set; }

        private void StartFlash()
        {
            // Subtracting a color with alpha 255 and zero RGB removes the full alpha and leaves
            // the RGB channels as they are. The flash therefore fades the checked color between
            // opaque and fully transparent.
            Color c2 = Color.Subtract(MediaDye.CheckedBtnColor, Color.FromArgb(255, 0, 0, 0));
            FlashAnimation = new ColorAnimation(MediaDye.CheckedBtnColor, c2, new Duration(TimeSpan.FromMilliseconds(250)));
            // Each fade takes 250 ms and AutoReverse makes each on-off cycle 500 ms. Repeating for
            // 10 s gives about 20 blinks, after which Completed ends the anchoring wait.
            FlashAnimation.RepeatBehavior = new RepeatBehavior(TimeSpan.FromSeconds(10));
            FlashAnimation.AutoReverse = true;
            FlashAnimation.Completed += new EventHandler(FlashAnimation_Completed);
            // A new brush is needed because Brushes.Transparent is frozen and cannot be animated.
            BtnAnchor.Background = new SolidColorBrush();
            BtnAnchor.Background.BeginAnimation(SolidColorBrush.ColorProperty, FlashAnimation);
        }

        /// <summary>
        /// Runs when 10 s pass without a box being chosen. It clears the flash and stops listening
        /// for box changes, so a later selection no longer anchors the chart.
        /// </summary>
        void FlashAnimation_Completed(object sender, EventArgs e)
        {
            BtnAnchor.Background = Brushes.Transparent;
            Box.ActualBoxChanged -= new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
        }

        private void BtnUndock_Click(object sender, RoutedEventArgs e)
        {
            chartBox.Undock_Click(sender, e);
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            chartBox.SaveChart();
        }

        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            chartBox.chart.Print();
        }

        private void BtnCopy_Click(object sender, RoutedEventArgs e)
        {
            chartBox.CopyChart();
        }

        private void BtnSeries_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.OpenChartTypeDialog(chartBox);
            MainWindow.SetChartTypePanelColor(Dye.ToolbarBackColor);
            Box.BringToFront(MainWindow.ChartTypeDockPanel);
        }

        private void BtnReferenceY_Click(object sender, RoutedEventArgs e)
        {
            ChartBox.ChartYReference(chartBox);
        }

        private void BtnReferenceX_Click(object sender, RoutedEventArgs e)
        {
            ChartBox.ChartXReference(chartBox);
        }
        #endregion

        #region Chart Type buttons
        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            // A null panel means no new panel was returned. In that case the existing dock panel
            // is only brought to front below.
            Panel p = ChartSettingsBase.OpenChartSettingsDialog(chartBox);
            if (p != null)
            {
                Global.window.ContentGrid.Children.Add(p);
                ChartSettingsBase.PanelBrush = Dye.ToolbarBackColor;
                chartBox.SyncSettingsPanel();
            }
            Box.BringToFront(ChartSettingsBase.ChartSettingDockPanel);
        }

        private void BtnLines_Click(object sender, RoutedEventArgs e)
        {
            chartBox.primSeriesType = ChartType.FastLine;
        }

        private void BtnArea_Click(object sender, RoutedEventArgs e)
        {
            chartBox.primSeriesType = ChartType.Area;
        }

        private void BtnColumns_Click(object sender, RoutedEventArgs e)
        {
            chartBox.primSeriesType = ChartType.Column;
        }

        private void BtnPie_Click(object sender, RoutedEventArgs e)
        {
            chartBox.primSeriesType = ChartType.Pie;
        }

        private void BtnSettingsY_Click(object sender, RoutedEventArgs e)
        {
                        // Same pattern as the chart settings dialog: a returned panel is added to
                        // the window and synced, and the dock panel is raised either way.
                        Panel p = ChartAxisYBase.OpenChartAxisYDialog(chartBox);
            if (p != null)
            {
                Global.window.ContentGrid.Children.Add(p);
                ChartAxisYBase.PanelBrush = Dye.ToolbarBackColor;
                chartBox.SyncAxisYPanel();
            }
            Box.BringToFront(ChartAxisYBase.ChartAxisYPanel);
        }

        private void BtnSettingsX_Click(object sender, RoutedEventArgs e)
        {

            // Same pattern as the chart settings dialog: a returned panel is added to the window
            // and synced, and the dock panel is raised either way.
            Panel p = ChartAxisXBase.OpenChartAxisXDialog(chartBox);
            if (p != null)
            {
                Global.window.ContentGrid.Children.Add(p);
                ChartAxisXBase.PanelBrush = Dye.ToolbarBackColor;
                chartBox.SyncAxisXPanel();
            }
            Box.BringToFront(ChartAxisXBase.ChartAxisXPanel);
        }

        private void BtnLegendSettings_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the chart settings dialog: a returned panel is added to the window
            // and synced, and the dock panel is raised either way.
            Panel p = ChartSeriesBase.OpenChartSeriesDialog(this);
            if (p != null)
            {
                ChartSeriesBase.PanelBrush = Dye.ToolbarBackColor;
                Global.window.ContentGrid.Children.Add(p);
                chartBox.SyncLegendPanel();
            }
            Box.BringToFront(ChartSeriesBase.ChartSeriesDockPanel);
        }

        /// <summary>
        /// The check marks are refreshed on every open, so they reflect background changes made
        /// outside this menu.
        /// </summary>
        private void BtnBackgroundSettings_DropDownOpened(object sender, EventArgs e)
        {
            SetBGCheckMark();
        }

        /// <summary>
        /// Exactly one item is checked when the current style is one of the four listed. If it is
        /// none of them, no item is checked.
        /// </summary>
        private void SetBGCheckMark()
        {
            ItemBackgroundFlat.IsChecked = chartBox.BackgroundStyle == ChartBackgroundStyle.Flat;
            ItemBackgroundDefault.IsChecked = chartBox.BackgroundStyle == ChartBackgroundStyle.Default;
            ItemBackgroundColor.IsChecked = chartBox.BackgroundStyle == ChartBackgroundStyle.Color;
            ItemBackgroundSingleBorder.IsChecked = chartBox.BackgroundStyle == ChartBackgroundStyle.SingleBorder;
        }

        private void ItemBackgroundFlat_Click(object sender, RoutedEventArgs e)
        {
            chartBox.BackgroundStyle = ChartBackgroundStyle.Flat;
            SetBGCheckMark();
        }

        private void ItemBackgroundSingleBorder_Click(object sender, RoutedEventArgs e)
        {
            chartBox.BackgroundStyle = ChartBackgroundStyle.SingleBorder;
            SetBGCheckMark();
        }

        private void ItemBackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            chartBox.BackgroundStyle = ChartBackgroundStyle.Color;
            SetBGCheckMark();
        }

        private void ItemBackgroundDefault_Click(object sender, RoutedEventArgs e)
        {
            chartBox.BackgroundStyle = ChartBackgroundStyle.Default;
            SetBGCheckMark();
        }

        private void BtnShowLegend_Click(object sender, RoutedEventArgs e)
        {
            // Each toggle flips the chart box's own state rather than reading the button's
            // IsChecked. SyncSettingsPanel then updates an open settings panel to match.
            chartBox.showLegend = !chartBox.showLegend;
            chartBox.SyncSettingsPanel();
        }

        private void BtnShowAxis_Click(object sender, RoutedEventArgs e)
        {
            chartBox.AxisEnabled = !chartBox.AxisEnabled;
            chartBox.SyncSettingsPanel();
        }

        private void BtnShowLabels_Click(object sender, RoutedEventArgs e)
        {
            chartBox.LabelEnabled = !chartBox.LabelEnabled;
            chartBox.SyncSettingsPanel();
        }

        private void BtnShow3d_Click(object sender, RoutedEventArgs e)
        {
            chartBox.View3d = !chartBox.View3d;
            // The button is set from the chart's actual value, so it cannot drift from the chart
            // state.
            BtnShow3d.IsChecked = chartBox.View3d;
            chartBox.SyncSettingsPanel();
        }
        #endregion

        #region ToolTips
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
            BtnShowLabels.ToolTip = new RedToolTip();
            BtnShow3d.ToolTip = new RedToolTip();
        }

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

            string title18 = "Show labels";
            string description18;

            string title19 = "Show 3d";
            string description19;
            // Only the exact region string "German" selects German text. Any other region falls
            // back to English.
            if (e.Region == "German")
            {
                description1 = "Charts in einem separaten Fenster angezeigen.";
                description2 = "Charts in einer Datei speichern.";
                description3 = "Charts zum Drucker senden.";
                description4 = "Charts zum Clipboard kopieren.";
                description5 = "Dialogbox zur Änderung des Charttyps.";
                description6 = "Setzt die selektierte Variable als Chart-Referenz ein.";
                description7 = "Setzt die selektierte Variable als Referenz der X-Achse ein. Der erste und letzte Wert dieser Feld-Variablen bestimmt die Skala der X-Achse.";
                // Only the first and last values of the X reference set the axis scale, so the
                // intermediate values do not matter.
                footerTitle7 = "[5,20] ist identisch mit [5,10,15,20]";
                description9 = "Dialogbox zur Änderung der Chart Einstellungen.";
                description10 = "Dialogbox zur Änderung Y-Achse.";
                description11 = "Dialogbox zur Änderung X-Achse.";
                description14 = "Dialogbox zur Änderung der Legende.";
                description15 = "Ändert den Hintergrund der Chartbox.";
                description16 = "Schaltet die Legende ein und aus.";
                description17 = "Schaltet die Achsen ein und aus";
                description18 = "Schaltet Labels an den Datenpunkten ein oder aus.";
                description19 = "Schaltet 3D Design ein oder aus.";
            }
            else
            {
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

            (BtnShowLabels.ToolTip as RedToolTip).Title = title18;
            (BtnShowLabels.ToolTip as RedToolTip).Description = description18;

            (BtnShow3d.ToolTip as RedToolTip).Title = title19;
            (BtnShow3d.ToolTip as RedToolTip).Description = description19;
        }
        #endregion

        /// <summary>
        /// A right click anywhere on the toolbar opens the online help page for the chart toolbar.
        /// </summary>
        private void ToolBarBox_MouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Tools.OpenOnlineHelp("ChartToolBar", true);
        }

        private void Help_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The changed button is passed on so the help handler can tell which mouse button was
            // released.
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }
    }
}
