/*
 * Applies one of four named color themes, saves window geometry and open tool windows on close,
 * restores stored preferences at startup, scrolls the worksheet toward off-screen points, and
 * prints or previews the worksheet. A theme name is stored as a string setting, and
 * SetWindowColors replays the matching menu handler, which then calls OnChangeWindowColor to
 * update the static hover and press brushes. Each tool window is managed by a pair of methods: a
 * click handler opens the window and disables its button, and a Closed method re-enables the
 * button. Printing and preview both go through GetPrintRegion, which picks the worksheet area, and
 * CreatePrinterPage, which scales it onto a canvas painted with a VisualBrush. Selections are
 * hidden before rendering and shown again afterward. Errors raised by the math engine are passed
 * on to the Error class.
 */
namespace Alravio
{
    using TelvoVio;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation.Provider;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Resources;
    using System.Windows.Shell;
    using WPF.Controls;

    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        #region Properties
        /// <summary>
        /// Get / set the print rectangle of the Worksheet
        /// </summary>
        private Rect WorksheetRect { get; set; }
        #endregion

        #region ChangeWindowColor
        /// <summary>
        /// The event using changing window color by toolbar buttons
        /// </summary>
        public static event ChangeWindowColorEventHandler ChangeWindowColorEvent;

        /// <summary>
        /// A method for rasing ChangeWindowColor
        /// </summary>
        /// <param name="sender">the object using this event</param>
        /// <param name="e">event argument is an instance of ChangeWindowColorEventArgs</param>
        public static void OnChangeWindowColor(object sender, ChangeWindowColorEventArgs e)
        {
            // Only the four literal names change the brushes; any other string leaves the previous
            // static brushes in place, but the event below still fires and SetColors still runs
            // with those old brushes.
            switch (e.NewColor)
            {
                case "White":
                    // These brushes are static, so every window and control that reads them sees
                    // the new theme values.
                    MouseOverBrush = new SolidColorBrush(MediaDye.WindowWhiteOver);
                    MousePressBrush = new SolidColorBrush(MediaDye.WindowWhitePressed);
                    WindowForeground = new SolidColorBrush(Colors.Black);
                    WindowBorderBrush = new SolidColorBrush(Colors.White);
                    break;

                case "Light":
                    MouseOverBrush = new SolidColorBrush(MediaDye.WindowLightOver);
                    MousePressBrush = new SolidColorBrush(MediaDye.WindowLightPressed);
                    WindowForeground = new SolidColorBrush(Colors.Black);
                    WindowBorderBrush = new SolidColorBrush(MediaDye.WindowLight);
                    break;

                case "Blue":
                    // The Blue theme takes its hover and press colors from the framework's named
                    // Colors rather than from MediaDye.
                    MouseOverBrush = new SolidColorBrush(Colors.LightBlue);
                    MousePressBrush = new SolidColorBrush(Colors.AliceBlue);
                    WindowForeground = new SolidColorBrush(Colors.White);
                    WindowBorderBrush = new SolidColorBrush(MediaDye.WindowBlue);
                    break;

                case "Dark":
                    MouseOverBrush = new SolidColorBrush(MediaDye.WindowDarkOver);
                    MousePressBrush = new SolidColorBrush(MediaDye.WindowDarkPressed);
                    WindowForeground = new SolidColorBrush(Colors.White);
                    WindowBorderBrush = new SolidColorBrush(MediaDye.WindowDark);
                    break;
            }
            // An event with no subscribers is null, so the check avoids a NullReferenceException.
            // Subscribers are called after the brushes above are replaced, so they can read the
            // new values.
            if (ChangeWindowColorEvent != null)
            {
                ChangeWindowColorEvent(sender, e);
            }
            // SetColors receives fixed white and black brushes plus the hover and press brushes
            // just chosen; WindowForeground and WindowBorderBrush are not passed on here.
            WindowColors.SetColors(Brushes.White, Brushes.Black, MouseOverBrush, MousePressBrush, Brushes.White);
        }
        #endregion ChangeWindowColor

        #region Designer Created

        /// <summary>
        /// The shutdown order matters: the format list and window geometry are written to settings
        /// first, then settings are saved, then dependent windows are closed, unsaved work is
        /// saved, pipe ports are closed, and finally Self is cleared.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            FormatList.WriteXml();
            // The int casts truncate fractional device-independent values, so a Left of 100.7 is
            // stored as 100.
            NorbeNo.Properties.Settings.Default.WindowLeft = (int)this.Left;
            NorbeNo.Properties.Settings.Default.WindowTop = (int)this.Top;
            NorbeNo.Properties.Settings.Default.WindowWidth = (int)this.Width;
            NorbeNo.Properties.Settings.Default.WindowHeight = (int)this.Height;

            // Any exception from saving settings or from SettingsToToolData is swallowed so that
            // shutdown continues; if Save throws, SettingsToToolData is skipped.
            try
            {
                NorbeNo.Properties.Settings.Default.Save();
                this.SettingsToToolData();
            }
            catch (Exception)
            {
            }
            // Walks the box linked list from its head through next until null, closing the
            // undocked form of every result box that has one.
            Box box = Box.BoxList;
            while (box != null)
            {
                if (box.boxType == BoxType.Result)
                {
                    // The cast relies on a boxType of Result meaning the object is a ResultBox.
                    ResultBox resultBox = (ResultBox)box;

                    if (resultBox.formUndock != null)
                    {
                        resultBox.formUndock.Close();
                    }
                }
                box = box.next;
            }
            if (startFrame != null)
            {
                this.startFrame.Close();
            }
            if (this.shareRegisterDlgWindow != null)
            {
                this.shareRegisterDlgWindow.Close();
            }
            // Unsaved changes are written through SaveOnClear to the reopen file name; SaveOnClear
            // reports its own file errors, and anything else thrown here is ignored so the window
            // still finishes closing.
            if (Global.fileChanged)
            {
                try
                {
                    SaveOnClear();
                }
                catch (Exception)
                {
                }
            }
            PipeTools.ClosePorts();
            // Static helpers that dereference Self, such as IsPositionVisible and SetSuperScrip,
            // cannot be used after this point.
            MainWindow.Self = null;
            if (StartPage.IsStartPageVisible)
            {
                StartPage.HideStartPage();
            }
            FunctionListDialog.WindowFunctions.HideTextToolTip();
        }
        #endregion

        #region MainToolBarTray_SizeChanged
        /// <summary>
        /// after element size change make client top again
        /// </summary>
        /// <param name="sender">we don't use the sender</param>
        /// <param name="e">we don't use event data</param>
        private void MainToolBarTray_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Whenever the toolbar tray grows or shrinks, for example when it wraps to a second
            // row, the client area is placed back at the title height.
            this.ClientTop = TitleHeight;
        }
        #endregion

        #region CalcPosition
        /// <summary>
        /// Builds the visible rectangle from the scroll offsets and viewport size and stores it in
        /// the static WorkSheetVisible, which ScrollTo reads straight after this call. The edges
        /// count as visible. For example, offsets (100, 50) with a 400 by 300 viewport give x 100
        /// to 500 and y 50 to 350, so the point (500, 350) is visible.
        /// </summary>
        public static bool IsPositionVisible(double x, double y)
        {
            // Requires Self and its WorkSheetView to exist, so this cannot run before the main
            // window is created or after it has closed.
            WorkSheetVisible = new Rect(Self.WorkSheetView.HorizontalOffset, Self.WorkSheetView.VerticalOffset, Self.WorkSheetView.ViewportWidth, Self.WorkSheetView.ViewportHeight);
            if (x >= WorkSheetVisible.Left && x <= WorkSheetVisible.Right && y >= WorkSheetVisible.Top && y <= WorkSheetVisible.Bottom)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Scroll WorkSheet if the position are not visible
        /// </summary>
        /// <param name="x">the actual x position</param>
        /// <param name="y">the actual y position</param>
        /// <param name="step">the scroll step</param>
        public static void ScrollTo(double x, double y, double step)
        {
            // The IsPositionVisible call also refreshes WorkSheetVisible for the comparisons
            // below. Each call moves at most one step on each axis, so callers repeat it. For
            // example, x = 40 with Left = 100 and step = 20 lowers the horizontal offset by 20,
            // and the point is still outside after that call.
            if (!IsPositionVisible(x, y)) // the position should be visible
            {
                if (x < WorkSheetVisible.Left)
                {
                    WorkSheetScroller.ScrollToHorizontalOffset(WorkSheetScroller.HorizontalOffset - step);
                }
                else if (x > WorkSheetVisible.Right)
                {
                    WorkSheetScroller.ScrollToHorizontalOffset(WorkSheetScroller.HorizontalOffset + step);
                }
                if (y < WorkSheetVisible.Top)
                {
                    WorkSheetScroller.ScrollToVerticalOffset(WorkSheetScroller.VerticalOffset - step);
                }
                else if (y > WorkSheetVisible.Bottom)
                {
                    WorkSheetScroller.ScrollToVerticalOffset(WorkSheetScroller.VerticalOffset + step);
                }
            }
        }
        #endregion

        #region OpenResultWindow
        /// <summary>
        /// Opening the result window if the result isn't available at zoom events
        /// </summary>
        /// <param name="mb">the actual mathbox</param>
        /// <param name="rect">the rect of the result box</param>
        /// <param name="mouseX">the x position of the mouse</param>
        /// <param name="mouseY">the y position of the mouse</param>
        public void OpenResultWindow(MathBox mb, RedRect rect, double mouseX, double mouseY)
        {
            // SelectedEscName fills s through ref, and the dialog opens only when it returns true.
            // The dialog's x is the window left plus the box frame left plus the mouse x plus 16;
            // its y is the window top plus the frame top plus a fixed 120.
            string s = "";
            if (mb.textGrid.SelectedEscName(ref s))
            {
                MathResult result = new MathResult(mb, s);
                result.Locate(this.Left + mb.FrameLeft + mouseX + 16, this.Top + mb.FrameTop + 120);
                // ShowDialog blocks until the result window is closed.
                result.ShowDialog();
            }
        }
        #endregion

        #region Mode_TriModeChanged
        private void Mode_TriModeChanged(EvbeTra.MathModeChangedEventArgs e)
        {
            // The enum is stored as an int; InitPreferences casts it back to TriMode at startup.
            NorbeNo.Properties.Settings.Default.MathTriMode = (int)e.Tri;
        }
        #endregion

        #region numberErrors_UseErrorTextPosition
        /// <summary>
        /// when error occur this method set the TextPosition of the Error
        /// </summary>
        /// <param name="e">event data contains the necessary positions</param>
        private void NumberErrors_UseErrorTextPosition(EvbeTra.ErrorEventArgs e)
        {
            // Hands the message carried by the event to Error so that it can record where the
            // error is in the text.
            Error.UseErrorTextPos(e.Msg);
        }
        #endregion

        #region numberErrors_UseErrorPosition
        /// <summary>
        /// when error occur this method set the TextPosition and the CellPosition of the Error
        /// </summary>
        /// <param name="e">event data contains the necessary positions</param>
        private void NumberErrors_UseErrorPosition(EvbeTra.ErrorEventArgs e)
        {
            // Passes the error number, box and column/row position to Error so that both the text
            // and cell positions are recorded.
            Error.UseErrorPos(e.errorNumber, e.Box, e.ACol, e.ARow);
        }
        #endregion

        #region numberErrors_SetErrorMessage
        /// <summary>
        /// when math error occur this event are called to show the error message
        /// </summary>
        /// <param name="sender">we don't use this parameter</param>
        /// <param name="e">event data contains the necessary positions</param>
        private void NumberErrors_SetErrorMessage(object sender, EvbeTra.ErrorEventArgs e)
        {
            // The box in the event data is cast to Box before Error builds and shows the message
            // for that cell.
            Error.SetErrorMsg(e.errorNumber, e.ACol, e.ARow, (Box)e.Box);
        }
        #endregion
        #region numberErrors_ChangeErrorPosition
        /// <summary>
        /// when error occur this method set the CellPosition of the Error
        /// </summary>
        /// <param name="sender">we don't use this parameter</param>
        /// <param name="e">event data contains the necessary positions</param>
        private void NumberErrors_ChangeErrorPosition(object sender, EvbeTra.ErrorEventArgs e)
        {
            // Also passes the flow text box, so Error can relate the cell position to that text
            // box.
            Error.SetErrorPos(e.ACol, e.ARow, (Box)e.Box, e.FlowTextBox);
        }
        #endregion
        #region ChartPanelBase_Closed
        /// <summary>
        /// The closed chart panel raises this with itself as the sender, and the handler takes it
        /// out of the content grid.
        /// </summary>
        private void ChartPanelBase_Closed(object sender)
        {
            this.ContentGrid.Children.Remove(sender as Panel);
        }
        #endregion
        #region ChartAxisYBase_Closed
        private void ChartAxisYBase_Closed(object sender)
        {
            this.ContentGrid.Children.Remove(sender as Panel);
        }
        #endregion

        #region InitVersionCtrl
        /// <summary>
        /// ts is the time left until expiry. An expired license shows an alert and closes the
        /// window; in that case ts.Days is zero or negative, so the second warning cannot also
        /// appear. For example, 12 days and 5 hours left gives Days = 12 and a warning, while 20
        /// hours left gives Days = 0 and no warning.
        /// </summary>
        public void CheckExpire()
        {
            TimeSpan ts = Global.expire - DateTime.Now;
            if (Global.expire < DateTime.Now)
            {
                MessageBox.Show("The freeware version of this sofware is expired\nDownload an update from www.calc-updates.example", "License alert");
                this.Close();
            }
            if (ts.Days < 30 && ts.Days > 0)
            {
                MessageBox.Show("The freeware version of this sofware expire in " + ts.Days.ToString() + " days\nDownload an update from www.calc-updates.example", "License alert");
            }
        }
        /// <summary>
        /// Only the Free version checks expiry. Each call prepends the product prefix to the
        /// existing user agent string, hides the version menu item and broadcasts the shareware
        /// flag to the controls library.
        /// </summary>
        private void InitVersionCtrl()
        {
            if (Global.versionCtrl == VersionsControl.Free)
            {
                CheckExpire();
            }
            Global.userAgent = "AlvaDex Calculator" + Global.userAgent;
            MenuItemVersion.Visibility = Visibility.Collapsed;
            WPF.Controls.Version.OnVersionChanged(this, new WPF.Controls.Version.VersionChangedEventArgs { IsShareware = Global.IsShareware });

        }
        #endregion
        #region InitPreferences
        /// <summary>
        /// Restores the window and engine state from stored settings. Integer settings are cast
        /// straight to their enums, so a stored value with no matching member passes through
        /// unchecked.
        /// </summary>
        private void InitPreferences()
        {
            Left = NorbeNo.Properties.Settings.Default.WindowLeft;
            Top = NorbeNo.Properties.Settings.Default.WindowTop;
            this.Width = NorbeNo.Properties.Settings.Default.WindowWidth;
            this.Height = NorbeNo.Properties.Settings.Default.WindowHeight;
            EvbeTra.NumberTools.triMode = (EvbeTra.TriMode)NorbeNo.Properties.Settings.Default.MathTriMode;
            // Only one of the three angle buttons is checked; a stored value outside the three
            // known modes checks none of them.
            switch (EvbeTra.NumberTools.triMode)
            {
                case EvbeTra.TriMode.degrees:
                    this.SetDegreeBtnOnCheck();
                    break;

                case EvbeTra.TriMode.radian:
                    this.SetRadianBtnOnCheck();
                    break;

                case EvbeTra.TriMode.gradian:
                    this.SetGradianBtnOnCheck();
                    break;
            }
            EvbeTra.NumberTools.MathMode = (EvbeTra.MathAccuracyMode)NorbeNo.Properties.Settings.Default.MathAccuracy;
            DisplayTools.DisplayMode = (DisplayMode)NorbeNo.Properties.Settings.Default.MathDisplayMode;
            DisplayTools.DisplaySubMode = (DisplaySubMode)NorbeNo.Properties.Settings.Default.MathDisplaySubMode;
            Mode.AutoCalcEnabled = Mode.AutoCalcEnabled;
            Mode.ResetUnitEnabled();
            Mode.HexInt = NorbeNo.Properties.Settings.Default.HexInteger;
            MenuItemHexAsInteger.IsChecked = Mode.HexInt;
            IsGridVisible = NorbeNo.Properties.Settings.Default.ShowGrid;
            Global.functionRect.Location = NorbeNo.Properties.Settings.Default.FunctionPadLosition;
            Global.functionRect.Size = NorbeNo.Properties.Settings.Default.FunctionPadSize;
            Global.numPadRect.Location = NorbeNo.Properties.Settings.Default.NumberPadLocation;
            Global.numPadRect.Size = NorbeNo.Properties.Settings.Default.NumberPadSize;
            Global.keyBoardRect.Location = NorbeNo.Properties.Settings.Default.KeyboardLocation;
            Global.keyBoardRect.Size = NorbeNo.Properties.Settings.Default.KeyboardSize;
            Global.symbolPadRect.Location = NorbeNo.Properties.Settings.Default.SymbolPadLocation;
            Global.symbolPadRect.Size = NorbeNo.Properties.Settings.Default.SymbolPadSize;
            ToolTipRegion = NorbeNo.Properties.Settings.Default.ToolTipRegion;
            // Both the tool library and this window are notified of the restored tooltip region,
            // so each applies the same value.
            TelvoVio.Tools.OnToolTipRegionChangeFinished(new ToolTipRegionChangedEventArgs { Region = ToolTipRegion });
            this.MainWindow_ToolTipRegionChanged(new ToolTipRegionChangedEventArgs { Region = ToolTipRegion });
            ActualKeyboardMode = (KeyboardMode)NorbeNo.Properties.Settings.Default.KeyboardRegion;
            // The same stored size sets both the math text and the font-size combo, which keeps
            // the combo in step with the text.
            SetMathFontSize(NorbeNo.Properties.Settings.Default.MathFontSize);
            SetMathBoxComboFontSize(NorbeNo.Properties.Settings.Default.MathFontSize);
            Alravio.MathFonts.AnsiFontName = NorbeNo.Properties.Settings.Default.AnsiFontName;
            // The font is built from the stored name and whatever MathFonts.FontSize holds at this
            // point.
            Alravio.MathFonts.AnsiFont = new System.Drawing.Font(NorbeNo.Properties.Settings.Default.AnsiFontName, Alravio.MathFonts.FontSize);
            if (Alravio.MathBox.ActualMathBox != null) // worksheet show also the MathBoxFonts
            {
                // Clone gives the active math box its own Font instance rather than sharing the
                // one held in MathFonts.
                Alravio.MathBox.ActualMathBox.MbFont = (System.Drawing.Font)Alravio.MathFonts.AnsiFont.Clone();
            }
            SetMathBoxComboFontName(Alravio.MathFonts.AnsiFontName);
            ResultTableBox.ActualHeaderVisibility = NorbeNo.Properties.Settings.Default.TableHeaderVisibility;
            ResultTableBox.ActualTableBackground = NorbeNo.Properties.Settings.Default.TableBackground;
            // Speech settings are applied in order inside a try. If SelectVoice throws because the
            // stored voice is not installed, the format and language lines are skipped and startup
            // continues.
            try
            {
                Speaker.speaker.Rate = NorbeNo.Properties.Settings.Default.NarratorSpeed;
                Speaker.speaker.SelectVoice(NorbeNo.Properties.Settings.Default.VoiceName);
                Speaker.VoiceFormat = (VoiceFormat)NorbeNo.Properties.Settings.Default.CultureFormat;
                Speaker.VoiceLanguarge = NorbeNo.Properties.Settings.Default.VoiceLanguage;
            }
            catch (Exception)
            {
            }
            // These margins are read later by CreatePrinterPage for both printing and preview.
            defaultPageSettings = new PageSettings();
            defaultPageSettings.Margins = NorbeNo.Properties.Settings.Default.PageMargins;
            TelvoVio.PipeMonitorBase.PipeCount = NorbeNo.Properties.Settings.Default.PipeCount;
            this.SetNewsEnabled(NorbeNo.Properties.Settings.Default.NewsEnabled);
            this.MenuFontSize = NorbeNo.Properties.Settings.Default.MenuFontSize;
            WorksheetTipsMode = NorbeNo.Properties.Settings.Default.WorksheetTips;
        }
        #endregion

        #region SystemFonts
        /// <summary>
        /// MediaFonts as a collection
        /// </summary>
        public ObservableCollection<FontFamily> SystemFonts
        {
            // The backing collection is filled by LoadSystemFonts, and being observable it updates
            // any control bound to it.
            get { return _systemFonts; }
        }
        #endregion

        #region LoadSystemFonts
        /// <summary>
        /// load rhe MediaFonts into a collection
        /// </summary>
        public void LoadSystemFonts()
        {
            // Clearing first means repeated loads replace the list instead of adding duplicates.
            _systemFonts.Clear();
            // The families are ordered by their string form, which is the family name, so bound
            // lists appear alphabetical.
            var families = from f in Fonts.SystemFontFamilies orderby f.ToString() select f;
            foreach (FontFamily family in families) _systemFonts.Add(family);
        }
        #endregion

        #region ResetFocus
        /// <summary>
        /// after toolbar button click, set the focus back to the last math box or rich text box
        /// </summary>
        public void ResetFocus()
        {
            // Focus goes to only one target, in this order: the active rich text editor, then the
            // current math box canvas, then a chart box.
            if (RedTextBox.ActiveTextBox != null && RedTextBox.ActiveTextBox.edit != null)
            {
                RedTextBox.ActiveTextBox.edit.Focus();
            }
            else if (Alravio.MathBox.ActualMathBox != null)
            {
                if (Alravio.MathBox.ActualMathBox.Focusable)
                {
                    Alravio.MathBox.ActualMathBox.canvas.Focus();
                    // The math box cursor is made visible again because focus has returned to its
                    // canvas.
                    Alravio.MathBox.ActualMathBox.IsCursorVisible = true;
                }
            }
            else if (Box.ActualBox is ChartBox)
            {
                if (Box.ActualBox.Focusable)
                {
                    Box.ActualBox.Focus();
                }
            }
        }
        #endregion

        #region SaveOnClear
        /// <summary>
        /// Save the file if we open a new file from start page
        /// </summary>
        public void SaveOnClear()
        {
            // Nothing is written when the box list is empty.
            if (Box.BoxList != null)
            {
                string fs = reopenFileName;
                try
                {
                    // FileMode.Create overwrites an existing file with the same name in the start
                    // path.
                    FileStream fileout = new FileStream(startPath + "\\" + fs, FileMode.Create);
                    Store.SaveFile(fileout);
                    fileout.Close();
                }
                catch (Exception err)
                {
                    // Any file or serialization error is reported to the user instead of being
                    // thrown to the caller.
                    Tools.ShowMessage("Save file error", err.Message);
                }
            }
        }
        #endregion

        #region ClearActualBlock
        /// <summary>
        /// Delete the element where the cursor is
        /// </summary>
        public void ClearActualBlock()
        {
            // The command handler is called directly with null sender and arguments, so it must
            // not depend on either.
            CommandDeleteSelection_Execute(null, null);
        }
        #endregion
        #region FunctionWindow_Click
        private void FunctionWindow_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while the window is open, which stops a second instance;
            // ClosedFunctionWindow re-enables it.
            this.OpenFunctionWindow();
            this.ButtonFunctionPanel.IsEnabled = false;
        }
        #endregion
        #region ClosedFunctionWindow
        public void ClosedFunctionWindow()
        {
            // Clearing the reference lets the next open create a new window.
            this.functionWindow = null;
            this.ButtonFunctionPanel.IsEnabled = true;
        }
        #endregion
        #region VirtualKeyboard_Click
        /// <summary>
        /// after the virtual keyboard are closed, opent it again
        /// </summary>
        /// <param name="sender">We don't use the sender</param>
        /// <param name="e">We don't use the event data</param>
        private void VirtualKeyboard_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the button keeps one keyboard instance at a time until
            // ClosedVirtualKeyboard runs.
            this.OpenVirtualKeyboard();
            this.ButtonVirtualKeyboard.IsEnabled = false;
        }
        #endregion

        #region ClosedVirtualKeyboard
        /// <summary>
        /// when the virtual keyboard are closed, enable the toggle button
        /// </summary>
        public void ClosedVirtualKeyboard()
        {
            // The keyboard reference is cleared together with re-enabling the button, so the next
            // click opens a new keyboard.
            this.virtualKeyboard = null;
            this.ButtonVirtualKeyboard.IsEnabled = true;
        }
        #endregion

        #region QuantitiesTable_Click
        /// <summary>
        /// open the Quantities Tabele
        /// </summary>
        /// <param name="sender">We don't need it</param>
        /// <param name="e">We don't need it</param>
        private void QuantitiesTable_Click(object sender, RoutedEventArgs e)
        {
            // The table button is disabled until ClosedQuantitiesTable re-enables it.
            this.OpenQuantitiesTable();
            this.BtnQuantitiesTable.IsEnabled = false;
        }
        #endregion

        #region ClosedQuantitiesTable
        public void ClosedQuantitiesTable()
        {
            // The table reference is cleared together with re-enabling the button, so the next
            // click opens a new table.
            this.quantitiesTable = null;
            this.BtnQuantitiesTable.IsEnabled = true;
        }
        #endregion

        #region SymbolWindow_Click
        private void SymbolWindow_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while the pad is open; ClosedSymbolPad re-enables it.
            this.OpenSymbolPad();
            this.ButtonSymbolPad.IsEnabled = false;
        }
        #endregion

        #region ClosedSymbolPad
        public void ClosedSymbolPad()
        {
            // Only the button is re-enabled here; no window field is reset.
            this.ButtonSymbolPad.IsEnabled = true;
        }
        #endregion

        #region NumberKeypad_Click
        private void NumberKeypad_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while the pad is open; ClosedNumberPad re-enables it.
            this.OpenNumberPad();
            this.ButtonNumberPad.IsEnabled = false;
        }
        #endregion

        #region ClosedNumberPad
        public void ClosedNumberPad()
        {
            // Only the button is re-enabled here; no window field is reset.
            this.ButtonNumberPad.IsEnabled = true;
        }
        #endregion

        #region NewMicrophoneBox_Click
        private void NewMicrophoneBox_Click(object sender, RoutedEventArgs e)
        {
            // Creation of the microphone box is handed to WindowTools.
            WindowTools.NewMicrophoneBox();
        }
        #endregion

        #region Colors

        #region MenuItemColorWhite_Click
        /// <summary>
        /// Each theme handler runs the same sequence: ribbon, shared toolbar brush, box tray,
        /// stored name, checkmarks, border, main grid, and finally the static brushes through
        /// OnChangeWindowColor with a null sender.
        /// </summary>
        private void MenuItemColorWhite_Click(object sender, RoutedEventArgs e)
        {
            this.RedRibbon.Background = new SolidColorBrush(Dye.ToolBarSolidWhite);
            Dye.ToolbarBackColor = new SolidColorBrush(Dye.ToolBarSolidWhite);
            this.SetBoxToolTrayBrush(Dye.ToolBarSolidWhite);
            // This string must match the case labels in SetWindowColors and OnChangeWindowColor,
            // or the theme is not restored at the next startup.
            NorbeNo.Properties.Settings.Default.ToolbarColor = "White";
            SetColorCheckmark("White");
            this.ToolBarBordercolor(Dye.BorderForSolidWhite);
            this.MainGrid.Background = new SolidColorBrush(Dye.ToolBarSolidWhite);
            MainWindow.OnChangeWindowColor(null, new ChangeWindowColorEventArgs { NewColor = "White" });
        }
        #endregion

        #region MenuItemColorLight_Click
        private void MenuItemColorLight_Click(object sender, RoutedEventArgs e)
        {
            // Light takes its brushes directly from MediaDye instead of building new
            // SolidColorBrush instances.
            this.RedRibbon.Background = TelvoVio.MediaDye.WindowLightBrush;
            Dye.ToolbarBackColor = TelvoVio.MediaDye.WindowLightToolBrush;
            this.SetBoxToolTrayBrush(TelvoVio.MediaDye.WindowLightTool);
            NorbeNo.Properties.Settings.Default.ToolbarColor = "Light";
            SetColorCheckmark("Light");
            this.ToolBarBordercolor(TelvoVio.MediaDye.WindowLightTool);
            this.MainGrid.Background = TelvoVio.MediaDye.WindowLightToolBrush;
            MainWindow.OnChangeWindowColor(null, new ChangeWindowColorEventArgs { NewColor = "Light" });
        }
        #endregion

        #region MenuItemColorBlue_Click
        private void MenuItemColorBlue_Click(object sender, RoutedEventArgs e)
        {
            // Blue changes only the ribbon color; the toolbar, tray, border and grid use the same
            // light tool brushes as the Light theme.
            this.RedRibbon.Background = new SolidColorBrush(Colors.LightBlue);
            Dye.ToolbarBackColor = TelvoVio.MediaDye.WindowLightToolBrush;
            this.SetBoxToolTrayBrush(TelvoVio.MediaDye.WindowLightTool);
            NorbeNo.Properties.Settings.Default.ToolbarColor = "Blue";
            SetColorCheckmark("Blue");

            this.ToolBarBordercolor(TelvoVio.MediaDye.WindowLightTool);
            this.MainGrid.Background = TelvoVio.MediaDye.WindowLightToolBrush;
            MainWindow.OnChangeWindowColor(null, new ChangeWindowColorEventArgs { NewColor = "Blue" });
        }
        #endregion

        #region MenuItemColorDark_Click
        private void MenuItemColorDark_Click(object sender, RoutedEventArgs e)
        {
            // Dark sets the ribbon, toolbar, tray and grid with the same brushes as Light; its
            // dark values come only from the hover, press, foreground and border brushes chosen in
            // OnChangeWindowColor.
            this.RedRibbon.Background = TelvoVio.MediaDye.WindowLightBrush;
            Dye.ToolbarBackColor = TelvoVio.MediaDye.WindowLightToolBrush;
            this.SetBoxToolTrayBrush(TelvoVio.MediaDye.WindowLightTool);
            NorbeNo.Properties.Settings.Default.ToolbarColor = "Dark";
            SetColorCheckmark("Dark");
            this.ToolBarBordercolor(TelvoVio.MediaDye.WindowLightTool);
            this.MainGrid.Background = TelvoVio.MediaDye.WindowLightToolBrush;
            MainWindow.OnChangeWindowColor(null, new ChangeWindowColorEventArgs { NewColor = "Dark" });
        }
        #endregion

        #region SetColorCheckmark
        /// <summary>
        /// Exactly one item is checked when s is one of the four names; any other string clears all
        /// four.
        /// </summary>
        private void SetColorCheckmark(string s)
        {
            this.MenuItemColorWhite.IsChecked = s == "White";
            this.MenuItemColorLight.IsChecked = s == "Light";
            this.MenuItemColorBlue.IsChecked = s == "Blue";
            this.MenuItemColorDark.IsChecked = s == "Dark";
        }
        #endregion

        #region ToolBarBordercolor
        private void ToolBarBordercolor(System.Windows.Media.Color col)
        {
        }

        #endregion

        #region SetBoxToolTrayBrush
        /// <summary>
        /// Method to set the brush to the box toolbar and sets a new brush for the fade rects
        /// </summary>
        /// <param name="color">the color for brush</param>
        private void SetBoxToolTrayBrush(System.Windows.Media.Color color)
        {
            // The canvas and the shared Dye values get separate brush instances. InitFade runs
            // last so that the fade rectangles are built from the new tray color.
            this.BoxToolTrayBackCanvas.Background = new SolidColorBrush(color);
            Dye.BoxToolTrayBrush = new SolidColorBrush(color);
            Dye.BoxToolTrayColor = color;
            InitFade();
        }
        #endregion

        #region SetWindowColors
        /// <summary>
        /// System preferences window colors procedure
        /// </summary>
        public void SetWindowColors()
        {
            // An empty or unknown stored name matches no case, so no theme handler runs and the
            // window keeps its current colors.
            switch (NorbeNo.Properties.Settings.Default.ToolbarColor)
            {
                case "White":
                    this.MenuItemColorWhite_Click(null, null);
                    break;
                case "Light":
                    this.MenuItemColorLight_Click(null, null);
                    break;
                case "Blue":
                    this.MenuItemColorBlue_Click(null, null);
                    break;
                case "Dark":
                    this.MenuItemColorDark_Click(null, null);
                    break;
            }
        }
        #endregion

        #endregion Colors

        /// <summary>
        /// Set the character of the math box like superscript
        /// </summary>
        /// <param name="sender">we don't use this parameter</param>
        /// <param name="e">we don't use event presenter</param>
        #region SymerScript_Click
        public void SuperScript_Click(object sender, RoutedEventArgs e)
        {
            // The border thickness is reset to zero after the shared static logic runs.
            SetSuperScrip(sender, e);
            this.BtnSuperScript.BorderThickness = new Thickness(0d);
        }

        /// <summary>
        /// Set the character of the math box like superscript
        /// </summary>
        /// <param name="sender">we don't use this parameter</param>
        /// <param name="e">we don't use event presenter</param>
        public static void SetSuperScrip(object sender, RoutedEventArgs e)
        {
            // The current math box is read before ResetFocus moves focus. The button is unchecked
            // so that it acts as a one-shot action rather than a toggle.
            MathBox mb = MathBox;
            Self.BtnSuperScript.IsChecked = false;
            Self.ResetFocus();
            if (mb != null)
            {
                MathSuperSubClick(CharFlagSet.Super);
            }
        }
        #endregion

        /// <summary>
        /// Set the character of the math box like subscript
        /// </summary>
        /// <param name="sender">we don't use this parameter</param>
        /// <param name="e">we don't use event presenter</param>
        #region SubScript_Click
        public void SubScript_Click(object sender, RoutedEventArgs e)
        {
            SetSubScript(sender, e);
            this.BtnSubScript.BorderThickness = new Thickness(0d);
        }

        /// <summary>
        /// Set the character of the math box like subscript
        /// </summary>
        /// <param name="sender">we don't use this parameter</param>
        /// <param name="e">we don't use event presenter</param>
        public static void SetSubScript(object sender, RoutedEventArgs e)
        {
            // Unlike SetSuperScrip, focus is reset before the button is unchecked; in both methods
            // the flag is applied only when a math box exists.
            MathBox mb = MathBox;
            Self.ResetFocus();
            Self.BtnSubScript.IsChecked = false;
            if (mb != null)
            {
                MathSuperSubClick(CharFlagSet.Sub);
            }
        }
        #endregion

        #region SetAutoCalcCheckmark
        public void SetAutoCalcCheckmark(AutoCalc ac)
        {
            // All three indicators follow OnEqual alone, so every other AutoCalc value turns them
            // off.
            this.BtnAutocalc.IsChecked = ac == AutoCalc.OnEqual;
            this.MItemAutocalc.IsChecked = ac == AutoCalc.OnEqual;
            this.ImageAutocalcStatus.Visibility = ac == AutoCalc.OnEqual ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region PrintWorksheet_Click
        /// <summary>
        /// Visulize the Worksheet as a draft
        /// </summary>
        /// <param name="sender">we don't use this parameter</param>
        /// <param name="e">we don't use event presenter</param>
        public void PrintWorksheet_Click(object sender, RoutedEventArgs e)
        {
            // A new dialog is created for each print, and its orientation starts from the value
            // remembered after the last print.
            PrintPreviewWindow.printDialog = new PrintDialog();
            PrintPreviewWindow.printDialog.PrintTicket.PageBorderless = System.Printing.PageBorderless.None;
            PrintPreviewWindow.printDialog.PrintTicket.OutputQuality = System.Printing.OutputQuality.High;

            if (PrintPreviewWindow.IsLandscape)
            {
                PrintPreviewWindow.printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
            }
            else
            {
                PrintPreviewWindow.printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
            }
            FixedDocument fixedDocument = new FixedDocument();

            // If the user cancels, nothing is printed and the selections stay as they are.
            if (PrintPreviewWindow.printDialog.ShowDialog() == true)
            {
                // Selections are hidden while printing so that the VisualBrush does not render
                // selection highlights onto the page.
                MathBox.HideSelections();
                FixedPage firstPage = new FixedPage();
                // A transform of 1 lays the page out at the printer's actual size.
                Canvas page1 = Self.CreatePrinterPage(PrintPreviewWindow.printDialog, firstPage, 1);
                firstPage.Children.Add(page1);
                page1.HorizontalAlignment = HorizontalAlignment.Center;
                page1.VerticalAlignment = VerticalAlignment.Center;
                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(firstPage);
                fixedDocument.Pages.Add(pageContent);
                // The document holds a single page, so only one page of the worksheet region is
                // printed.
                PrintPreviewWindow.printDialog.PrintDocument(fixedDocument.DocumentPaginator, "Document with CustomPaperSize");

                // The orientation the user chose in the dialog is saved back, so the next print or
                // preview starts with it.
                PrintPreviewWindow.IsLandscape = PrintPreviewWindow.printDialog.PrintTicket.PageOrientation == System.Printing.PageOrientation.Landscape;
                MathBox.ShowSelection();
            }
        }

        /// <summary>
        /// The page size comes from the dialog's printable area and the margins from the stored
        /// page settings. The fit scale is the smaller of the width and height ratios between the
        /// available area and the sheet region. For example, an available area of 700 by 1000 with
        /// a sheet of 1400 by 1000 gives 0.5 and 1, so 0.5 is used. transform then scales the whole
        /// page, for example 1 for printing or PreviewRatio for preview.
        /// </summary>
        private Canvas CreatePrinterPage(PrintDialog printDialog, FixedPage page, double transform)
        {
            Canvas canvas = new Canvas();
            MathBox mb = Box.Worksheet;
            // The capabilities are used only for the origin of the printer's imageable area when
            // the canvas is placed.
            System.Printing.PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
            Size pageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
            Margins pageMargins = new Margins(10, 10, 10, 10);
            // The stored margins from InitPreferences are what the page layout uses.
            pageMargins = defaultPageSettings.Margins;
            Rect sheetRegion = GetPrintRegion(pageSize, pageMargins);
            Size sheetSize = sheetRegion.Size;
            double top = sheetRegion.Y;
            double left = sheetRegion.X;
            double actualWidth = (pageSize.Width - pageMargins.Left - pageMargins.Right);
            double actualHeigth = (pageSize.Height - pageMargins.Top - pageMargins.Bottom);
            double scaleX = actualWidth / sheetSize.Width;
            double scaleY = actualHeigth / sheetSize.Height;
            double scaleFit;
            // Taking the smaller ratio makes both dimensions fit without distortion.
            if (scaleX > scaleY)
            {
                scaleFit = scaleY;
            }
            else
            {
                scaleFit = scaleX;
            }
            // With fit-to-page the fit scale is combined with transform; without it the sheet is
            // drawn at transform alone, so the region from GetPrintRegion is already clipped to
            // the page.
            if (PrintPreviewWindow.IsFitToPage)
            {
                scaleFit *= transform;
            }
            else
            {
                scaleFit = transform;
            }
            // The absolute Viewbox cuts the chosen region out of the worksheet in its own pixel
            // coordinates. With no stretch and top-left alignment it paints at its natural size
            // onto a canvas of the same size, and the LayoutTransform then does all the scaling.
            VisualBrush visualBrush = new VisualBrush(mb)
            {
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Top,
                ViewboxUnits = BrushMappingMode.Absolute,
                TileMode = TileMode.None,
                Viewbox = new Rect(left, top, sheetSize.Width, sheetSize.Height)
            };
            // The page is scaled by transform as well, so a preview ratio of 0.5 gives a page half
            // the printer's size.
            page.Width = pageSize.Width * transform;
            page.Height = pageSize.Height * transform;
            double xPos = 0;
            double yPos = 0;

            if (PrintPreviewWindow.IsCenter)
            {
                if (PrintPreviewWindow.IsFitToPage)
                {
                    // The centering offset is half the free space minus the left margin, never
                    // negative. For example, page width 800, sheet width 1000 at scale 0.6 and
                    // left margin 50 give (800 - 600) / 2 - 50 = 50.
                    xPos = Math.Max((page.Width - sheetSize.Width * scaleFit) / 2 - pageMargins.Left, 0);
                    yPos = Math.Max((page.Height - sheetSize.Height * scaleFit) / 2 - pageMargins.Top, 0);
                }
                else
                {
                    // Without fit-to-page the unscaled sheet size is centered.
                    xPos = Math.Max((page.Width - sheetSize.Width) / 2 - pageMargins.Left, 0);
                    yPos = Math.Max((page.Height - sheetSize.Height) / 2 - pageMargins.Top, 0);
                }
            }
            // The canvas position adds the printer's imageable origin, the margin and the
            // centering offset.
            FixedPage.SetLeft(canvas, capabilities.PageImageableArea.OriginWidth + pageMargins.Left + xPos);
            FixedPage.SetTop(canvas, capabilities.PageImageableArea.OriginHeight + pageMargins.Top + yPos);
            canvas.Width = sheetSize.Width;
            canvas.Height = sheetSize.Height;
            canvas.LayoutTransform = new ScaleTransform(scaleFit, scaleFit);
            canvas.Background = visualBrush;
            return canvas;
        }

        /// <summary>
        /// A cell selection prints from its top-left cell to the far corner of its bottom-right
        /// cell; the + 1 makes the edge pixels inclusive. For example, a location of (20, 30) with
        /// a bottom-right cell ending at right 219 and bottom 129 gives 200 by 100. Without a
        /// selection, fit-to-page takes the whole used worksheet area, and otherwise the used area
        /// from the origin is clipped to the page minus the margins.
        /// </summary>
        private Rect GetPrintRegion(Size pageSize, Margins margins)
        {
            Rect result = new Rect();
            if (Box.Worksheet.textGrid.IsSelected)
            {
                result.Location = MathBox.CellPosition(Box.Worksheet.textGrid.SelectRect.left, Box.Worksheet.textGrid.SelectRect.top);
                Rect right = MathBox.CellRect(Box.Worksheet.textGrid.SelectRect.right, Box.Worksheet.textGrid.SelectRect.bottom);
                result.Width = right.Right - result.Left + 1;
                result.Height = right.Bottom - result.Top + 1;
            }
            else if (PrintPreviewWindow.IsFitToPage)
            {
                result = MathBox.GetUsedWorksheetPixels();
            }
            else
            {
                Rect mathBoxExtent = MathBox.GetUsedWorksheetPixels();
                result.Location = new Point(0, 0);
                // For example, a page width of 800 with margins of 50 and 50 and a used width of
                // 1200 gives a width of 700.
                result.Width = Math.Min(pageSize.Width - margins.Left - margins.Right, mathBoxExtent.Width);
                result.Height = Math.Min(pageSize.Height - margins.Top - margins.Bottom, mathBoxExtent.Height);
            }
            return result;
        }
        #endregion

        #region Print Preview Map
        /// <summary>
        /// The current preview window is held in a static property; the preview checkbox handlers
        /// reach it through this property.
        /// </summary>
        public static PrintPreviewWindow PreviewWindow { get; set; }

        /// <summary>
        /// Visulize the Worksheet as a draft
        /// </summary>
        /// <param name="sender">we don't use this parameter</param>
        /// <param name="e">we don't use event presenter</param>
        private void PreviewWorksheet_Click(object sender, RoutedEventArgs e)
       {
            // Selections stay hidden for as long as the preview is open, and Window_Closed shows
            // them again.
            MathBox.HideSelections();
            PreviewWindow = new PrintPreviewWindow();
            PreviewWindow.Closed += new EventHandler(Window_Closed);
            // InitPreviewWindow must run after PreviewWindow is assigned, because it writes to the
            // window's MainPanel and size.
            InitPreviewWindow();
            PreviewWindow.CheckBoxFitToPage.Click += new RoutedEventHandler(CheckBoxFitToPage_Click);
            PreviewWindow.CheckBoxCenter.Click += new RoutedEventHandler(CheckBoxCenter_Click);
            PreviewWindow.CheckBoxLandscape.Click += new RoutedEventHandler(CheckBoxLandscape_Click);
            // The preview is modal, so the main window waits until it closes.
            PreviewWindow.ShowDialog();
        }

        private void InitPreviewWindow()
        {
            // This dialog is never shown; only its print ticket and printable area are used to lay
            // out the preview page.
            PrintPreviewWindow.printDialog = new PrintDialog();
            if (PrintPreviewWindow.IsLandscape)
            {
                PrintPreviewWindow.printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
            }
            else
            {
                PrintPreviewWindow.printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
            }
            PrintPreviewWindow.page = new FixedPage();
            // PreviewRatio is passed as transform, so the preview page and canvas are drawn at
            // that ratio of the printer size.
            PreviewCanvas = CreatePrinterPage(PrintPreviewWindow.printDialog, PrintPreviewWindow.page, PreviewRatio);
            SetPreViewAlignments();
            PreviewWindow.MainPanel.Height = PrintPreviewWindow.page.Height;
            PreviewWindow.MainPanel.Width = PrintPreviewWindow.page.Width;
            PreviewWindow.MainPanel.Children.Add(PreviewCanvas);
            // The window is 100 units larger than the page in each direction, which leaves room
            // around the panel.
            PreviewWindow.Width = PrintPreviewWindow.page.Width + 100;
            PreviewWindow.Height = PrintPreviewWindow.page.Height + 100;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Restores the selections hidden when the preview opened.
            MathBox.ShowSelection();
        }

        private void CheckBoxLandscape_Click(object sender, RoutedEventArgs e)
        {
            // The old canvas is removed first because InitPreviewWindow adds a new one; without
            // this, the panel would hold both.
            if (PreviewCanvas != null)
            {
                PreviewWindow.MainPanel.Children.Remove(PreviewCanvas);
            }
            // Rebuilding reads PrintPreviewWindow.IsLandscape, so the page shows whatever
            // orientation that flag holds when the click arrives.
            InitPreviewWindow();
        }
        #endregion
    }
}
