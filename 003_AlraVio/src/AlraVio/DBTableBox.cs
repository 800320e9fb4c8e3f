/*
 * Shows a DataTable in a read-only, cell-selectable DataGrid inside a Box, and gives each instance
 * its own ExcelToolBox registered with the main window. LoadExcel starts an Excel interop
 * application, opens the workbook and lays a menu over the box with one button per worksheet.
 * Clicking a button runs B_Click, which copies that sheet's used range into the table as strings,
 * binds the grid, quits Excel and removes the menu. Toolbar buttons are routed by their HelpLink
 * text to close, z-order, anchoring and detaching. Anchoring listens to the static
 * Box.ActualBoxChanged event for the next box the user activates and moves this box into it.
 * Detaching moves the grid into an ExcelWindow and puts it back when that window unloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using ExcelInterop = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using WPF.Controls;
namespace Alravio
{
    public class DBTableBox : Box
    {
        #region - - - - - VARIABLES - - - - -
        /// <summary>
        /// Filled by B_Click, which resets it first, so each sheet load replaces the previous
        /// columns and rows.
        /// </summary>
        public System.Data.DataTable table = new DataTable();
        public DataGrid view;
        public StackPanel MenuPanel = null;
        Token _token = null;
        public Box AnchorBox { get; set; } = null;
        /// <summary>
        /// Filled from the file name only on the first LoadExcel, into a 64-element buffer; later
        /// loads keep the first name.
        /// </summary>
        public TChar[] tokenName = null;
        public String pathName { get; set; } = "";
        public ExcelToolBox ToolBar;
        int viewTop = 0;
        /// <summary>
        /// When true, headers are the column numbers 1..n and data starts at Excel row 1; when
        /// false, row 1 gives the header text and data starts at row 2.
        /// </summary>
        public bool IsColumnCounter = true;
        public bool IsTemp = false;
        bool _IsExcelfile = false;
        Brush alternatingRowBackground = new SolidColorBrush(Color.FromRgb(192, 255, 192));
        /// <summary>
        /// The setter dereferences value.name whenever a toolbar exists and no Excel file is shown,
        /// so a null token is only allowed in the other cases.
        /// </summary>
        public Token Token
        {
            get { return _token; }
            set
            {
                _token = value;
                if (this.ToolBar != null && !IsExcelfile)
                {
                    this.ToolBar.SetReferenceText("  Result of  " + value.name + "  ");
                }
            }
        }

        /// <summary>
        /// Reads the toolbar directly, so it can't be used after Dispose has set ToolBar to null.
        /// </summary>
        public bool IsUseSelection
        {
            get { return this.ToolBar.UseSelection; }
        }
        /// <summary>
        /// Setting true also switches the toolbar into selection mode; setting false leaves the
        /// toolbar as it is.
        /// </summary>
        public bool IsExcelfile
        {
            get { return _IsExcelfile; }
            set
            {
                _IsExcelfile = value;
                if (value) this.ToolBar.SetUseSelection(true);
            }
        }
        /// <summary>
        /// Read once by the constructor when it styles the grid; a later set does not restyle an
        /// existing grid.
        /// </summary>
        protected Brush AlternatingRowBackground
        {
            get { return alternatingRowBackground; }
            set { alternatingRowBackground = value; }
        }
      
        /// <summary>
        /// Saved by BtnExcelFrame_Click before the grid moves to a window, and restored by
        /// Window_Unloaded.
        /// </summary>
        public double OriginalWidth { get; set; }
        public double OriginalHeight { get; set; }


        #endregion
        #region - - - - - CONSTRUCTOR - - - - -

        /// <summary>
        /// Places the box at 100,100 directly under the worksheet box.
        /// </summary>
        public DBTableBox()
            : this(100, 100, Worksheet)
        {
        }

        /// <summary>
        /// The box starts collapsed, so the caller has to make it visible (Excel.NewExcelBox does
        /// this); the grid sits inside the box margins.
        /// </summary>
        public DBTableBox(double x, double y, Box parent)
            : base(parent)
        {
            view = new DataGrid();
            this.Visibility = Visibility.Collapsed;
            this.Children.Add(view);
            BoxMathList = new MathList(this);
            FrameTop = y;
            FrameLeft = x;

            FrameWidth = 320;
            FrameHeight = 260;

            IsFocusFrameVisible = false;
            Background = TelvoVio.MediaDye.BoxBackgound;

            view.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            view.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            view.Background = Brushes.White;
            view.HorizontalAlignment = HorizontalAlignment.Stretch;
            view.VerticalAlignment = VerticalAlignment.Stretch;

            view.AlternatingRowBackground = AlternatingRowBackground;
            view.VerticalGridLinesBrush = Brushes.Silver;
            view.HorizontalGridLinesBrush = Brushes.LightGray;

            view.CommandBindings.Clear();
            view.SelectionMode = DataGridSelectionMode.Extended;
            // Cell units with extended mode let the user select several cells or ranges, not whole
            // rows.
            view.SelectionUnit = DataGridSelectionUnit.Cell;
           view.CanUserSortColumns = false;
            view.IsReadOnly = true;
            boxType = Box.BoxType.DBTable;
            ActualBoxChanged += new ActualBoxChangedEventHandler(DBTableBox_ActualBoxChanged);
            view.GotFocus += new RoutedEventHandler(view_GotFocus);
            view.LostFocus += new RoutedEventHandler(view_LostFocus);
            SizeChanged += new SizeChangedEventHandler(DBTableBox_SizeChanged);
            view.MouseDown += new MouseButtonEventHandler(View_MouseDown);
            view.MouseEnter += new MouseEventHandler(view_MouseEnter);
            view.PreviewMouseMove += new MouseEventHandler(View_MouseMove);
            view.MouseMove += new MouseEventHandler(View_MouseMove);
            view.LoadingRow += new EventHandler<DataGridRowEventArgs>(View_LoadingRow);
            view.EnableColumnVirtualization = true;
            view.EnableRowVirtualization = true;
            // Offsetting the grid by the margins leaves the frame border visible around it.
            viewTop = Box.MarginTop;
            Canvas.SetLeft(view, Box.MarginLeft);
            Canvas.SetTop(view, viewTop);


            // Each box owns one toolbar; it shows the anchored state at once when the box is
            // created inside another box.
            ToolBar = new ExcelToolBox();
            MainWindow.AddToolBar(ToolBar);
            if (parent != Box.Worksheet) ToolBar.SetAnchorState();

            ToolBar.ButtonClick += new ExcelToolBox.BtnEventHandler(ToolBar_ButtonCloseClick);
            // Lets a detached ExcelWindow close together with the main window.
            MainWindow.Self.Closed += new EventHandler(MainWindow_Closed);
        }
        /// <summary>
        /// Makes Dispose run its cleanup only once.
        /// </summary>
        bool disposed = false;
        

        /// <summary>
        /// After this, ToolBar and view are null, so no member that uses them may be called. apps
        /// is non-null only between LoadExcel and a successful B_Click, so Excel is quit here only
        /// if no sheet was chosen.
        /// </summary>
        public override void Dispose()
        {
            if (disposed) return;
            base.Dispose();
            ActualBoxChanged -= new ActualBoxChangedEventHandler(DBTableBox_ActualBoxChanged);
            view.GotFocus -= new RoutedEventHandler(view_GotFocus);
            view.LostFocus -= new RoutedEventHandler(view_LostFocus);
            SizeChanged -= new SizeChangedEventHandler(DBTableBox_SizeChanged);
            view.MouseDown -= new MouseButtonEventHandler(View_MouseDown);
            view.MouseEnter -= new MouseEventHandler(view_MouseEnter);
            view.PreviewMouseMove -= new MouseEventHandler(View_MouseMove);
            view.MouseMove -= new MouseEventHandler(View_MouseMove);
            view.LoadingRow -= new EventHandler<DataGridRowEventArgs>(View_LoadingRow);
            MainWindow.Self.Closed -= new EventHandler(MainWindow_Closed);
            MainWindow.RemoveToolBar(ToolBar);
            ToolBar.Dispose();
            ToolBar = null;
            this.Children.Remove(view);
            view = null;
            if (apps != null) apps.Quit();
            disposed = true;
        }

        /// <summary>
        /// Takes the toolbar off the main window before the base frees the box; the toolbar itself
        /// is not disposed here.
        /// </summary>
        public override void FreeBox()
        {
            MainWindow.HideToolBar(ToolBar);
            MainWindow.RemoveToolBar(ToolBar);
            base.FreeBox();
        }


        /// <summary>
        /// Handles every toolbar button, picking the action by button type and then by HelpLink;
        /// unknown HelpLink values do nothing.
        /// </summary>
        void ToolBar_ButtonCloseClick(object sender, RoutedEventArgs e)
        {
            if (e.Source is RedRibbonButton)
            {
                switch ((e.Source as RedRibbonButton).HelpLink)
                {
                    case "Close":
                        this.FreeBox();
                        break;
                    case "SendToBack":
                        this.SendToBack();
                        break;
                    case "BringToFront":
                        this.BringToFront();
                        break;
                }
            }
            else if (e.Source is TelvoVio.XToggleButton)
            {
                switch ((e.Source as TelvoVio.XToggleButton).HelpLink)
                {
                    case "Anchor":
                        BtnAnchor_Click(sender, e);
                        break;
                }
            }
            else if (e.Source is RedRibbonToggleButton)
            {
                switch ((e.Source as RedRibbonToggleButton).HelpLink)
                {
                    case "ExcelWindow":
                        BtnExcelFrame_Click(sender, e);
                        break;
                    default:
                        break;
                }
                
            }
            
        }

        /// <summary>
        /// Only anchoring updates the toolbar; SetAnchor(false) leaves the toolbar state unchanged.
        /// </summary>
        public override void SetAnchor(bool b)
        {
            base.SetAnchor(b);
            if (b)
            {
                ToolBar.SetAnchorState();
            }
        }


        /// <summary>
        /// Row headers are 1-based, so the row at index 0 shows 1. With row virtualization, rows
        /// are loaded again as they are reused, which keeps the numbers current.
        /// </summary>
        void View_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// Marking the event handled keeps the mouse-down from bubbling to the box's own handlers;
        /// a left press focuses the grid, which runs view_GotFocus.
        /// </summary>
        void View_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                Point Position = e.GetPosition(Global.window);
            }
            else if (e.LeftButton == MouseButtonState.Pressed)
            {
                view.Focus();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Moving focus to the grid after the base handling makes the toolbar appear through
        /// view_GotFocus.
        /// </summary>
        protected override void Box_MouseUp(object sender, MouseButtonEventArgs e)
        {
            base.Box_MouseUp(sender, e);
            view.Focus();
        }

        /// <summary>
        /// Clearing the box cursor lets the grid's own cursor show over the table.
        /// </summary>
        void view_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = null;
            e.Handled = true;
        
        }
        /// <summary>
        /// Hooked to both PreviewMouseMove and MouseMove, so it runs on both the tunnelling and the
        /// bubbling pass.
        /// </summary>
        void View_MouseMove(object sender, MouseEventArgs e)
        {
            this.Cursor = null;
        }

        void Panel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = null;

        }

        /// <summary>
        /// Fits the grid to the frame minus the margins, with a floor of margins plus 8; for
        /// example, FrameWidth 320 with MarginsH 20 gives a grid 300 wide. Nothing is resized below
        /// the minimum size.
        /// </summary>
        protected virtual void DBTableBox_SizeChanged(object sender, EventArgs e)
        {
            if (FrameWidth >= minWidth && this.Height >= minHeight)
            {
                view.Height = Math.Max(FrameHeight - Box.MarginsV, Box.MarginsV + 8);               view.Width = Math.Max(FrameWidth - Box.MarginsH, Box.MarginsH + 8);
                HideFocusFrame();
            }
        }

        /// <summary>
        /// Every change of the actual box drops this box's focus frame; ActualDBBox keeps the new
        /// sender only when it is a DBTableBox or null.
        /// </summary>
        void DBTableBox_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            HasFocus = false;
            IsFocusFrameVisible = false;
            
            if ((sender is DBTableBox) || sender == null) ActualDBBox = sender;  
        }

        void view_LostFocus(object sender, RoutedEventArgs e)
        {
            ActualDBBox = null;
            HasFocus = false;
            IsFocusFrameVisible = false;
        }

        /// <summary>
        /// Makes this the actual box and shows its toolbar, then raises the grid one z-level above
        /// the box so it draws over the box contents.
        /// </summary>
        void view_GotFocus(object sender, RoutedEventArgs e)
        {
            Box.ActualBox = this;
            HasFocus = true;
      
            MainWindow.ShowToolBar(ToolBar);
            IsFocusFrameVisible = true;
          
            Panel.SetZIndex(view, Panel.GetZIndex(this) + 1);
            e.Handled = true;
        }
        
        #endregion

        #region - - - - - ExcelFile - - - - -

        /// <summary>
        /// Only opens the workbook and shows the sheet menu; the data is read later in B_Click. Any
        /// failure, such as a file Excel can't open, goes to the status text, and IsExcelfile stays
        /// unchanged.
        /// </summary>
        public void LoadExcel(string name)
        {
            pathName = name;
            fileName = Path.GetFileNameWithoutExtension(name);
            
              this.ToolBar.SetReferenceText("  Excel file: " + fileName + "  " );
            if (tokenName == null)
            {
                tokenName = new TChar[64];
                ListTools.StrToX(fileName, ref tokenName);
            }
           

            try
            {
                // read excel file
                if (apps != null) apps.Quit();
                // A new Excel instance is started for each load, and any earlier one is quit just
                // before.
                apps = new ExcelInterop.Application(); //create excel application
                // Only the file name is passed; Type.Missing fills each optional Open parameter
                // with Excel's default.
                book = apps.Workbooks.Open(
                   name,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing,
                   Type.Missing);
                ExcelInterop.Sheets e = book.Sheets;
                ExcelInterop.Worksheet sheet = ShowSheetMenu(e);
                // Set only after the workbook opened and the menu was built, which also puts the
                // toolbar into selection mode.
                IsExcelfile = true;
            }
            catch (Exception ex)
            {
                MainWindow.StatusText = ex.Message;
            }
        }


        /// <summary>
        /// Builds a vertical overlay panel with a title and one WorksheetButton per sheet. It sits
        /// at 24,36 and two z-levels above the box, which puts it over the grid at one level above.
        /// </summary>
        ExcelInterop.Worksheet ShowSheetMenu(ExcelInterop.Sheets excelSheets)
        {
            MenuPanel = new StackPanel(); // stacks item vertically. So if you add multiple buttons, they will go one after the other
            this.Children.Add(MenuPanel);
            MenuPanel.Background = Brushes.LightGray;
            MenuPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
            MenuPanel.VerticalAlignment = VerticalAlignment.Stretch;
            MenuPanel.Orientation = Orientation.Vertical;
            MenuPanel.MouseEnter += new MouseEventHandler(Panel_MouseEnter);

            TextBlock tb = new TextBlock();
            MenuPanel.Children.Add(tb);
            tb.Text = "  Excel wooksheet  ";
            tb.Background = Dye.BorderForOldWhiteBrush;
            tb.Height = 28;
            tb.FontSize = 13;
            tb.HorizontalAlignment = HorizontalAlignment.Stretch;
            tb.Margin = new Thickness(0, 4, 0, -4);

            ExcelInterop.Worksheet worksheet = null;

            // Each button keeps its COM worksheet, so B_Click can read the sheet without looking
            // it up again.
            foreach (var sheet in excelSheets)
            {
                WorksheetButton wb = new WorksheetButton();
                MenuPanel.Children.Add(wb);
                wb.Height = 28;
                wb.FontSize = 13;
                wb.HorizontalContentAlignment = HorizontalAlignment.Left;
                wb.HorizontalContentAlignment = HorizontalAlignment.Left;
                wb.Content = "  " + (sheet as ExcelInterop.Worksheet).Name;
                wb.worksheet = (sheet as ExcelInterop.Worksheet);
                wb.Click += new RoutedEventHandler(B_Click);
                wb.Background = Dye.ToolBarOldWhiteBrush;
                wb.BorderBrush = Dye.BorderForOldWhiteBrush;
            }

            Panel.SetZIndex(MenuPanel, Panel.GetZIndex(this) + 2);
            Canvas.SetTop(MenuPanel, 36);
            Canvas.SetLeft(MenuPanel, 24);

            return worksheet;
        }

        #region - - - - - EVENT - - - - -
        /// <summary>
        /// Copies the chosen sheet into the table and then releases Excel. If anything throws, the
        /// message goes to the status text, the menu stays and Excel stays open; the cursor is
        /// reset in both cases.
        /// </summary>
        private void B_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            try
            {
                WorksheetButton wb = (sender as WorksheetButton);
                ExcelInterop.Worksheet sheet = wb.worksheet;
                ExcelInterop.Range xlRange = sheet.UsedRange;
                string stemp = "";
                double result2;

                //Add Columns
                table.Reset();

                // Excel ranges are 1-based, and the column count comes from the used range, not
                // from the whole sheet.
                for (int i = 1; i <= xlRange.Columns.Count; i++)
                {
                    string tt = "";

                    if (IsColumnCounter)
                        tt = i.ToString();// the display header text
                    else
                    {
                        if ((xlRange.Cells[1, i] as ExcelInterop.Range).Value2 == null) stemp = " ";
                        else tt = (xlRange.Cells[1, i] as ExcelInterop.Range).Value2.ToString();
                    }
                    // Every column is string-typed. DataTable gives an empty name a default column
                    // name and throws on a duplicate header, which ends the load in the catch
                    // below.
                    table.Columns.Add(tt, typeof(string));
                }
                // For example, with IsColumnCounter false and a used range of 5 rows, rows 2 to 5
                // become 4 table rows.
                int r1;
                if (IsColumnCounter) r1 = 1;
                else r1 = 2;
                

                //read Rows
                for (int i = r1; i <= xlRange.Rows.Count; i++)
                {
                    List<string> cells = new List<string>();
                    for (int j = 1; j <= xlRange.Columns.Count; j++)
                    {
                        try
                        {

                            // Value2 gives the raw cell value without currency or date conversion;
                            // an empty cell comes back null and is stored as a single space.
                            object val = (xlRange.Cells[i, j] as ExcelInterop.Range).Value2;

                            if (val == null)
                                stemp = " ";
                            else stemp = val.ToString();
                            cells.Add(stemp);
                        }
                        catch (Exception) //Jagged
                        {
                            result2 = (xlRange.Cells[i, j] as ExcelInterop.Range).Value2;
                            cells.Add(result2.ToString());
                        }
                    }
                    // One table row per Excel row, with values in column order.
                    table.Rows.Add(cells.ToArray());
                }
                // Binding the DefaultView and showing all headers lets View_LoadingRow's row
                // numbers appear.
                view.ItemsSource = table.DefaultView;
                view.HeadersVisibility = DataGridHeadersVisibility.All;
                // Nulling book and apps after quitting keeps Dispose and a later LoadExcel from
                // quitting the same instance again.
                book.Close();
                apps.Quit(); //end Excel 
                book = null;
                apps = null;

                // Removed only after a successful copy, so the user can pick another sheet after
                // an error.
                this.Children.Remove(MenuPanel);

            }
            catch (Exception ex)
            {
                MainWindow.StatusText = ex.Message;
            }
            this.Cursor = null;
        }
        #endregion

       /// <summary>
       /// Set from ActualBoxChanged and cleared when the grid loses focus.
       /// </summary>
       public object ActualDBBox = null;

        // excel
        Microsoft.Office.Interop.Excel.Workbook book = null;
        /// <summary>
        /// Live only from LoadExcel until a successful B_Click.
        /// </summary>
        Microsoft.Office.Interop.Excel.Application apps = null;
        /// <summary>
        /// Non-null while the grid is shown in a detached window; BtnExcelFrame_Click uses it to
        /// allow one window at a time.
        /// </summary>
        public ExcelWindow window = null;
        /// <summary>
        /// The panel the box was taken out of when detaching, and where Window_Unloaded puts it
        /// back.
        /// </summary>
        public Panel BoxParent = null;

        #endregion


        #region - - - - - ANCHOR - - - - -
        /// <summary>
        /// When anchored, moves the box back to the worksheet and turns its position into worksheet
        /// coordinates; for example, FrameLeft 10 in a parent at 200 becomes 210. Otherwise it
        /// starts waiting for a target box while the anchor button flashes. Removing the handler
        /// before adding it keeps a second click from subscribing twice.
        /// </summary>
        private void BtnAnchor_Click(object sender, RoutedEventArgs e)
        {
            if (ToolBar.IsAnchored)
            {
                // The current parent has to be a Box whenever the toolbar reports the box as
                // anchored.
                Box oldAnchorBox = this.Parent as Box;
                oldAnchorBox.Children.Remove(this);
                FrameLeft += oldAnchorBox.FrameLeft;
                FrameTop += oldAnchorBox.FrameTop;
                Box.Worksheet.Children.Add(this);
              

                ToolBar.XBtnAnchor.IsChecked = false;
                ToolBar.IsAnchored = false;
 
            }
            else
            {
                Box.ActualBoxChanged -= Box_ActualBoxChanged;
                Box.ActualBoxChanged += Box_ActualBoxChanged;
                ToolBar.XBtnAnchor.FlashTerminated += BtnAnchor_FlashTerminatedEvent;
                ToolBar.XBtnAnchor.StartFlash(10000, 100, 300, true);
            }
        }

        /// <summary>
        /// Receives the next box the user activates while the anchor button flashes. Choosing the
        /// worksheet ends the wait without anchoring. Choosing this box or one of its descendants
        /// beeps and keeps waiting. Any other box becomes the parent, with coordinates made
        /// relative to it; for example, FrameLeft 210 under a box at 200 becomes 10.
        /// </summary>
        void Box_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            // A cleared actual box is not a parent, and the wait continues.
            if (sender == null)
                return;
            if (sender != Box.Worksheet)
            {
                Box ActualBox = sender as Box;
                if (!this.IsChild(ActualBox) && ActualBox != this)
                {
                    Box OldParentBox = this.Parent as Box;
                    {
                        OldParentBox.Children.Remove(this);
                        this.FrameLeft -= ActualBox.FrameLeft;
                        this.FrameTop -= ActualBox.FrameTop;    
                        ActualBox.Children.Add(this);
                    }
                }
                else
                {
                    MainWindow.StatusText = "Circular reference";
                    System.Console.Beep();
                    return;
                }

                // The flash handler is removed before stopping, so it does not reset the button's
                // check state for this stop.
                ToolBar.XBtnAnchor.FlashTerminated -= BtnAnchor_FlashTerminatedEvent;
                ToolBar.XBtnAnchor.StopFlash(true);
                ToolBar.IsAnchored = true;
            }
            Box.ActualBoxChanged -= Box_ActualBoxChanged;
        }

        /// <summary>
        /// Runs when the flashing ends without a target: the button's check state follows
        /// IsAnchored, and the wait for a box is cancelled either way.
        /// </summary>
        void BtnAnchor_FlashTerminatedEvent(object sender)
        {
            try
            {
                ToolBar.XBtnAnchor.IsChecked = ToolBar.IsAnchored;
                Box.ActualBoxChanged -= Box_ActualBoxChanged; //even if anchored
            }
            catch (Exception)
            {
                Box.ActualBoxChanged -= Box_ActualBoxChanged;
            }
        }
      
        #endregion

        #region - - - - - ExcelWindow - - - - -

        /// <summary>
        /// Moves the grid into a topmost ExcelWindow of the same size and removes the box from its
        /// parent while the window is open. The window is placed at the box's screen position plus
        /// the parent's canvas offset, 110 units lower. The title uses the file name first and the
        /// token name second.
        /// </summary>
        private void BtnExcelFrame_Click(object sender, RoutedEventArgs e)
        {
            if (window != null) return;

            Point Pos = this.GetScreenPosition();

            // The parent has to be a Panel; it is kept so Window_Unloaded can put the box back.
            BoxParent = (Panel)this.Parent;
            BoxParent.Children.Remove(this);

            Pos.X += Canvas.GetLeft(BoxParent);
            Pos.Y += Canvas.GetTop(BoxParent);
            window = new ExcelWindow(Pos.X, Pos.Y + 110);

            window.Width = this.FrameWidth;
            window.Height = this.FrameHeight;
            OriginalHeight = this.FrameHeight;
            OriginalWidth = this.FrameWidth;



            // A WPF element can have only one parent, so the grid leaves the box before the window
            // takes it.
            this.Children.Remove(view);
            window.SetContent(view);

            window.Unloaded += Window_Unloaded;
            window.UseExcelBoxSelection += Window_UseExcelBoxSelection;
            window.Visibility = Visibility.Visible;
            window.SizeChanged += Window_SizeChanged;

            if (fileName != "")
                window.Title = "Excel file: " + fileName;
            else if (this.Token != null)
                window.Title = "Result of: " + this.Token.name;

            ToolBar.SetWindowCheckmark(true);
        }

        void Window_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reverses the detach: the grid goes back into the box, the box into its old parent, and
        /// the saved size is restored with margins removed. If this throws, window is not cleared,
        /// so BtnExcelFrame_Click keeps returning early.
        /// </summary>
        void Window_Unloaded(object sender, RoutedEventArgs e)
        {


            try
            {
                // This works because ExcelWindow's Closing handler has already taken the grid out
                // of the window.
                this.Children.Add(view);
                BoxParent.Children.Add(this);

                view.Width = OriginalWidth - Box.MarginsH;
                view.Height = OriginalHeight - Box.MarginsV;

                FrameWidth = OriginalWidth;
                FrameHeight = OriginalHeight;

                ToolBar.SetWindowCheckmark(false);

                window = null;
            }
            catch (Exception)
            {
                MainWindow.StatusText = "Invalid data " + 3045.ToString();
            }
        }

        void Window_UseExcelBoxSelection(object sender, RoutedEventArgs e)
        {
            // The sender has to be the ribbon toggle button raised by ExcelWindow; its unchecked
            // or indeterminate state both give false.
            this.ToolBar.UseSelection = (sender as System.Windows.Controls.Ribbon.RibbonToggleButton).IsChecked.GetValueOrDefault();
        }

        void MainWindow_Closed(object sender, EventArgs e)
        {
            // Closing the window runs Window_Unloaded, which returns the grid to the box.
            if (window != null) window.Close();
        }

        #endregion

    }
    /// <summary>
    /// A sheet-menu button that carries the worksheet it loads.
    /// </summary>
    public class WorksheetButton : Button
    {
        public ExcelInterop.Worksheet worksheet = null;
    }
}
