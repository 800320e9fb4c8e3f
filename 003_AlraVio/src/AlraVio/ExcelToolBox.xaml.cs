using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Controls;


namespace AlraVio
{
    public partial class ExcelToolBox : WPF.Controls.RedToolBarTray
    {
        /// <summary>
        /// Constructor with DBTableBox
        /// </summary>
        /// <param name="dbTableBox">DBTableBox</param>
        public ExcelToolBox(DBTableBox dbTableBox)
            : this()
        {
            // Order matters: InitToolTips creates the tooltip objects and sets ToolTipsReady, so
            // only the handler call after it fills in any text. The identical call in the empty
            // constructor has already returned without doing anything.
            dbBox = dbTableBox;
            InitToolTips();
            MainWindow_ToolTipRegionChanged(new TelvoVio.ToolTipRegionChangedEventArgs() { Region = MainWindow.ToolTipRegion });
        }

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public ExcelToolBox()
        {
            InitializeComponent();
            // These static events keep this toolbox reachable until Dispose removes the handlers.
            // Removing works with a new delegate because delegates compare equal by target and
            // method.
            MainWindow.ToolTipRegionChangeFinished += new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
            // ToolTipsReady is still false here, so this call returns at once. A toolbox built
            // with the empty constructor never gets tooltip text.
            MainWindow_ToolTipRegionChanged(new TelvoVio.ToolTipRegionChangedEventArgs() { Region = MainWindow.ToolTipRegion });
            MainWindow.Self.Closed += new EventHandler(MainWindow_Closed);
        }

        /// <summary>
        /// The table window is a separate window, so it is closed together with the main window.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            if (window != null)
                window.Close();
        }

        private void BtnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            dbBox.FreeBox();
        }

        private void BtnSendToBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Box.SendToBack(dbBox);
        }

        private void BtnBringToFront_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Box.BringToFront(dbBox);
        }
        //////// Anchor the box in mathboxes /////////////
        /// <summary>
        /// (Re)Anchor the Table Box according to its anchored state
        /// </summary>
        public void SetAnchorState()
        {
            IsAnchored = true;
            BtnAnchor.Background = MediaDye.CheckedBtnBackground;
        }

        private void BtnAnchor_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsAnchored)
            {
                // While anchored, dbBox.Parent must be a Box. Adding the parent offsets turns the
                // box-relative position into worksheet coordinates.
                Box b = dbBox.Parent as Box;
                b.Children.Remove(dbBox);
                dbBox.left += b.left;
                dbBox.top += b.top;
                Box.Worksheet.Children.Add(dbBox);
                BtnAnchor.Background = System.Windows.Media.Brushes.Transparent;
                IsAnchored = false;
            }
            else
            {
                // Anchoring waits for the next box the user selects. The flash shows that this
                // waiting mode is active.
                Box.ActualBoxChanged += new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
                StartFlash();
            }
        }

        void Box_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            // Selecting the worksheet ends the wait without anchoring, and the flash is left to
            // run out.
            if (sender != Box.Worksheet)
            {
                Box b = sender as Box;
                // Anchoring into dbBox itself or into one of its own children would create a
                // cycle.
                if (!dbBox.IsChild(b) && b != dbBox)
                {
                    Box parent = dbBox.Parent as Box;
                    parent.Children.Remove(dbBox);
                    // This converts the position to coordinates relative to b, the reverse of the
                    // unanchor step. For example, left 300 with b.left 100 becomes 200.
                    dbBox.left -= b.left;
                    dbBox.top -= b.top;
                    b.Children.Add(dbBox);
                    IsAnchored = true;
                }
                else
                {
                    MainWindow.StatusText = "Circular reference";
                    System.Console.Beep();
                    // Returning early keeps the handler subscribed, so the user can still pick
                    // another box.
                    return;
                }
                // Detaching Completed first stops the timeout handler from later resetting the
                // background to transparent after a successful anchor.
                FlashAnimation.Completed -= new EventHandler(FlashAnimation_Completed);
                FlashAnimation.BeginAnimation(System.Windows.Media.SolidColorBrush.ColorProperty, null);
                BtnAnchor.Background = MediaDye.CheckedBtnBackground;
            }
            Box.ActualBoxChanged -= new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
        }

        private System.Windows.Media.Animation.ColorAnimation FlashAnimation { get; set; }
        private void StartFlash()
        {
            // Subtracting (255,0,0,0) leaves the RGB unchanged and only lowers alpha, for example
            // from 255 to 0. The flash therefore fades between the checked color and fully
            // transparent.
            System.Windows.Media.Color invertedColor = System.Windows.Media.Color.Subtract(MediaDye.CheckedBtnColor, System.Windows.Media.Color.FromArgb(255, 0, 0, 0));
            FlashAnimation = new System.Windows.Media.Animation.ColorAnimation(MediaDye.CheckedBtnColor, invertedColor,
                                                                                        new Duration(TimeSpan.FromMilliseconds(250)));

            // Each half-cycle takes 250 ms and AutoReverse is on, so one blink lasts 500 ms,
            // giving about 20 blinks. After 10 s Completed fires and acts as the timeout for
            // picking an anchor box.
            FlashAnimation.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(TimeSpan.FromSeconds(10));
            FlashAnimation.AutoReverse = true;
            FlashAnimation.Completed += new EventHandler(FlashAnimation_Completed);
            // A fresh brush is required because Brushes.Transparent is frozen and cannot be
            // animated.
            BtnAnchor.Background = new System.Windows.Media.SolidColorBrush();
            BtnAnchor.Background.BeginAnimation(System.Windows.Media.SolidColorBrush.ColorProperty, FlashAnimation);
        }

        void FlashAnimation_Completed(object sender, EventArgs e)
        {
            // On timeout IsAnchored is unchanged, and the wait for a box selection ends.
            BtnAnchor.Background = System.Windows.Media.Brushes.Transparent;
            Box.ActualBoxChanged -= new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
        }

        private void BtnUseSelection_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _UseSelection = !_UseSelection;
            if (_UseSelection)
            {
                BtnUseSelection.Background = MediaDye.CheckedBtnBackground;
            }
            else
            {
                BtnUseSelection.Background = System.Windows.Media.Brushes.Transparent;
            }
        }

        private void BtnExcelFrame_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The position is read before the box is removed from its parent.
            Point pos = dbBox.GetScreenPosition();
            // BoxParent is stored so that Window_Unloaded can put the box back into the same
            // panel.
            BoxParent = dbBox.Parent as Panel;
            BoxParent.Children.Remove(dbBox);
            pos.X += Canvas.GetLeft(BoxParent);
            pos.Y += Canvas.GetTop(BoxParent);
            window = new ExcelWindow(pos.X, pos.Y);
            window.Width = dbBox.width;
            window.Height = dbBox.height;
            // A WPF element can have only one parent, so the view must leave the box before the
            // window hosts it.
            dbBox.Children.Remove(dbBox.view);
            window.SetContent(dbBox.view);
            window.Unloaded += new System.Windows.RoutedEventHandler(Window_Unloaded);
            window.UseExcelBoxSelection += new ExcelWindow.UseExcelBoxSelectionEventHandler(Window_UseExcelBoxSelection);
            window.Visibility = Visibility.Visible;
            if (dbBox.fileName != "") window.Title = "Excel file: " + dbBox.fileName;
            else if (dbBox.token != null) window.Title = "Result of: " + dbBox.token.name;
        }

        void Window_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // This reverses the detach: the view goes back into the box, then the box goes back
            // into its old panel.
            dbBox.Children.Add(dbBox.view);
            BoxParent.Children.Add(dbBox);

            // The window may have resized the view, so it is fitted back to the box minus margins.
            // For example, width 400 with MarginsH 10 gives 390.
            dbBox.view.Width = dbBox.width - Box.MarginsH;
            dbBox.view.Height = dbBox.height - Box.MarginsV;
        }

        private void Window_UseExcelBoxSelection(object sender, System.Windows.RoutedEventArgs e)
        {
            // The sender must be a RibbonToggleButton. Any other sender throws here.
            _UseSelection = (sender as System.Windows.Controls.Ribbon.RibbonToggleButton).IsChecked == true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The guard makes repeated calls do nothing. The table window is not closed here.
            if (disposed)
                return;

            MainWindow.ToolTipRegionChangeFinished -= new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
            MainWindow.Self.Closed -= new EventHandler(MainWindow_Closed);

            disposed = true;
        }

        #endregion

        #region private properties and fields
        private DBTableBox dbBox;
        
        private bool _IsAnchored;
        /// <summary>
        /// The setter keeps the button background in step with the flag. It needs BtnAnchor to
        /// exist, so it can only be used after InitializeComponent.
        /// </summary>
        public bool IsAnchored
        {
            get
            {
                return _IsAnchored;
            }
            set
            {
                _IsAnchored = value;
                if (value)
                {
                    BtnAnchor.Background = MediaDye.CheckedBtnBackground;

                }
                else
                {
                    BtnAnchor.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Transparent;
                }
            }
        }

        private bool _UseSelection = false;
        public bool UseSelection
        {
            get
            {
                return _UseSelection;
            }
        }

        private bool disposed = false;
        #endregion
        #region public properties and fields
        public ExcelWindow window = null;
        public Panel BoxParent = null;
        #endregion

        #region tooltips

        private bool ToolTipsReady = false;

        /// <summary>
        /// An eventhandler for language switching
        /// </summary>
        /// <param name="e">ToolTipRegionChangedEventArgs</param>
        private void MainWindow_ToolTipRegionChanged(TelvoVio.ToolTipRegionChangedEventArgs e)
        {
            // The casts below need the RibbonToolTip objects that InitToolTips creates.
            if (!ToolTipsReady)
                return;

            string dbBoxTitle = "Table Box";
            string dbBoxDescription;

            string UseSelectionTitle = "Use selection";
            string UseSelectionDescription;

            // Any region other than "German" falls back to English.
            if (e.Region == "German")
            {
                dbBoxDescription = "Tabellen werden in einem separaten Fenster angezeigt.";
                UseSelectionDescription = "In einer Berechnung wird nur der selektierte Bereich verwendet.";
            }
            else
            {
                dbBoxDescription = "Tables are displayed in a separate window.";
                UseSelectionDescription = "Only the selected range is used in a calculation.";
            }

            (BtnClose.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = ToolTips.BoxCloseToolTip.Title;
            (BtnClose.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = ToolTips.BoxCloseToolTip.Description;
            (BtnBringToFront.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = ToolTips.BringToFrontTitle;
            (BtnBringToFront.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = ToolTips.BringToFrontDescription;
            (BtnSendToBack.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = ToolTips.SendToBackTitle;
            (BtnSendToBack.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = ToolTips.SendToBackDescription;
            (BtnAnchor.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = ToolTips.AnchorTitle;
            (BtnAnchor.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = ToolTips.AnchorDescription;
            (BtnExcelFrame.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = dbBoxTitle;
            (BtnExcelFrame.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = dbBoxDescription;
            (BtnUseSelection.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = UseSelectionTitle;
            (BtnUseSelection.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = UseSelectionDescription;
        }

        private void InitToolTips()
        {
            BtnClose.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(BtnClose.ToolTip);

            BtnBringToFront.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(BtnBringToFront.ToolTip);

            BtnSendToBack.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(BtnSendToBack.ToolTip);

            BtnAnchor.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(BtnAnchor.ToolTip);

            BtnExcelFrame.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(BtnExcelFrame.ToolTip);

            BtnUseSelection.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(BtnUseSelection.ToolTip);

            // This is set last, so the handler never sees half-created tooltips.
            ToolTipsReady = true;
        }

        #endregion

    }
}
