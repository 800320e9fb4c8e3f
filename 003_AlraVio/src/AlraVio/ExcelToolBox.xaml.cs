using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Controls;


namespace AlraVio
{
    /// <summary>
    /// The tool bar of a table box. Close, send to back, bring to front, anchor and the table
    /// window button are passed on to the box with ButtonClick, the clicked button as sender; the
    /// box tells them apart by their HelpLink and sets the anchor and window check marks back.
    /// The use-selection button is kept here. The header and background menus, shown only for a
    /// result table, are passed on with ResultTableClick.
    /// </summary>
    public partial class ExcelToolBox : WPF.Controls.RedToolBarTray
    {
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public ExcelToolBox()
        {
            InitializeComponent();
            // Order matters: InitToolTips creates the tooltip objects and sets ToolTipsReady, so
            // only the handler call after it fills in any text.
            InitToolTips();
            MainWindow_ToolTipRegionChanged(new TelvoVio.ToolTipRegionChangedEventArgs() { Region = MainWindow.ToolTipRegion });
            // This static event keeps this toolbox reachable until Dispose removes the handler.
            // Removing works with a new delegate because delegates compare equal by target and
            // method.
            MainWindow.ToolTipRegionChangeFinished += new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
        }

        #region Button click
        public delegate void BtnEventHandler(object sender, RoutedEventArgs e);
        /// <summary>
        /// Raised for close, send to back, bring to front, anchor and the table window button,
        /// with the clicked button as sender and as e.Source.
        /// </summary>
        public event BtnEventHandler ButtonClick;

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            if (ButtonClick != null)
            {
                ButtonClick(sender, e);
            }
        }
        #endregion

        private void BtnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnButtonClick(sender, e);
        }

        private void BtnSendToBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnButtonClick(sender, e);
        }

        private void BtnBringToFront_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnButtonClick(sender, e);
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

        public TelvoVio.XToggleButton XBtnAnchor
        {
            get { return BtnAnchor; }
        }

        /// <summary>
        /// The table box anchors or detaches itself and lets the button flash while it waits.
        /// </summary>
        private void BtnAnchor_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnButtonClick(sender, e);
        }

        #region Result table menus
        public delegate void ResultTableEventHandler(object sender, ResultTableEventArgs e);
        /// <summary>
        /// Raised when a header or background item is chosen, with the chosen value.
        /// </summary>
        public event ResultTableEventHandler ResultTableClick;

        private void OnResultTableClick(ResultTableEventArgs e)
        {
            if (ResultTableClick != null)
            {
                ResultTableClick(this, e);
            }
        }

        private void MenuTableHeader_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TelvoVio.HeaderVisibility header = TelvoVio.HeaderVisibility.Auto;
            if (sender == MenuHeaderNone)
            {
                header = TelvoVio.HeaderVisibility.None;
            }
            else if (sender == MenuHeaderShow)
            {
                header = TelvoVio.HeaderVisibility.Show;
            }
            OnResultTableClick(new ResultTableEventArgs() { EventType = TelvoVio.TableEventType.Header, ShowHeader = header });
            CheckTableHeaderMenu(header);
        }

        private void MenuTableBackground_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TelvoVio.TableBackground background = TelvoVio.TableBackground.Transparent;
            if (sender == MenuBackgroundWhite)
            {
                background = TelvoVio.TableBackground.White;
            }
            else if (sender == MenuBackgroundRows)
            {
                background = TelvoVio.TableBackground.Rows;
            }
            OnResultTableClick(new ResultTableEventArgs() { EventType = TelvoVio.TableEventType.Background, Background = background });
            CheckTableBackgroundMenu(background);
        }

        /// <summary>
        /// Checks the header item of the given value and unchecks the others.
        /// </summary>
        public void CheckTableHeaderMenu(TelvoVio.HeaderVisibility header)
        {
            MenuHeaderNone.IsChecked = header == TelvoVio.HeaderVisibility.None;
            MenuHeaderShow.IsChecked = header == TelvoVio.HeaderVisibility.Show;
            MenuHeaderAuto.IsChecked = header == TelvoVio.HeaderVisibility.Auto;
        }

        /// <summary>
        /// Checks the background item of the given value and unchecks the others.
        /// </summary>
        public void CheckTableBackgroundMenu(TelvoVio.TableBackground background)
        {
            MenuBackgroundTransparent.IsChecked = background == TelvoVio.TableBackground.Transparent;
            MenuBackgroundWhite.IsChecked = background == TelvoVio.TableBackground.White;
            MenuBackgroundRows.IsChecked = background == TelvoVio.TableBackground.Rows;
        }
        #endregion

        private void BtnUseSelection_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetUseSelection(!_UseSelection);
        }

        /// <summary>
        /// Sets the flag and keeps the button background in step with it.
        /// </summary>
        public void SetUseSelection(bool b)
        {
            _UseSelection = b;
            if (_UseSelection)
            {
                ButtonUseSelection.Background = MediaDye.CheckedBtnBackground;
            }
            else
            {
                ButtonUseSelection.Background = System.Windows.Media.Brushes.Transparent;
            }
        }

        /// <summary>
        /// The table box moves its grid into a separate window and back, and sets the check mark
        /// with SetWindowCheckmark.
        /// </summary>
        private void BtnExcelFrame_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnButtonClick(sender, e);
        }

        public void SetWindowCheckmark(bool b)
        {
            ButtonExternWindow.IsChecked = b;
        }

        /// <summary>
        /// The text beside the buttons names what the table shows (an Excel file or a result).
        /// </summary>
        public void SetReferenceText(string text)
        {
            TextBlockReferenceName.Text = text;
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The guard makes repeated calls do nothing.
            if (disposed)
                return;

            MainWindow.ToolTipRegionChangeFinished -= new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);

            disposed = true;
        }

        #endregion

        #region private properties and fields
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
            set
            {
                SetUseSelection(value);
            }
        }

        private bool disposed = false;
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

            string TableHeaderTitle = "Table header";
            string TableHeaderDescription;

            string TableBackgroundTitle = "Table background";
            string TableBackgroundDescription;

            // Any region other than "German" falls back to English.
            if (e.Region == "German")
            {
                dbBoxDescription = "Tabellen werden in einem separaten Fenster angezeigt.";
                UseSelectionDescription = "In einer Berechnung wird nur der selektierte Bereich verwendet.";
                TableHeaderDescription = "Kopfzeile und -spalte der Tabelle: keine, immer oder automatisch bei großen Tabellen.";
                TableBackgroundDescription = "Hintergrund der Tabelle: transparent, weiß oder mit abwechselnd gefärbten Zeilen.";
            }
            else
            {
                dbBoxDescription = "Tables are displayed in a separate window.";
                UseSelectionDescription = "Only the selected range is used in a calculation.";
                TableHeaderDescription = "Header row and column of the table: none, always or automatically for large tables.";
                TableBackgroundDescription = "Background of the table: transparent, white or with alternately coloured rows.";
            }

            (BtnClose.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = ToolTips.BoxCloseToolTip.Title;
            (BtnClose.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = ToolTips.BoxCloseToolTip.Description;
            (BtnBringToFront.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = ToolTips.BringToFrontTitle;
            (BtnBringToFront.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = ToolTips.BringToFrontDescription;
            (BtnSendToBack.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = ToolTips.SendToBackTitle;
            (BtnSendToBack.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = ToolTips.SendToBackDescription;
            (BtnAnchor.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = ToolTips.AnchorTitle;
            (BtnAnchor.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = ToolTips.AnchorDescription;
            (ButtonExternWindow.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = dbBoxTitle;
            (ButtonExternWindow.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = dbBoxDescription;
            (ButtonUseSelection.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = UseSelectionTitle;
            (ButtonUseSelection.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = UseSelectionDescription;
            (ButtonShowHeader.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = TableHeaderTitle;
            (ButtonShowHeader.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = TableHeaderDescription;
            (ButtonTableBackground.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Title = TableBackgroundTitle;
            (ButtonTableBackground.ToolTip as System.Windows.Controls.Ribbon.RibbonToolTip).Description = TableBackgroundDescription;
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

            ButtonExternWindow.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(ButtonExternWindow.ToolTip);

            ButtonUseSelection.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(ButtonUseSelection.ToolTip);

            ButtonShowHeader.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(ButtonShowHeader.ToolTip);

            ButtonTableBackground.ToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();
            ToolTips.SetBorder(ButtonTableBackground.ToolTip);

            // This is set last, so the handler never sees half-created tooltips.
            ToolTipsReady = true;
        }

        #endregion

    }
}
