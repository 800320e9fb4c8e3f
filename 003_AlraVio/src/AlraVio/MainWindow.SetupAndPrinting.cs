/*
 * Handles the main window's shutdown, startup restore of saved preferences, color themes,
 * superscript and subscript toggles, and worksheet printing with preview. On close, window
 * geometry and other state go into the settings store, undocked result windows are closed by
 * walking the box list, and a changed worksheet is saved. InitPreferences reads the same settings
 * back onto the window, math modes, keypads, fonts, speech and page margins. The color menu
 * handlers record a theme name that SetWindowColors replays and then raise a static event.
 * Printing and preview both build one FixedPage through CreatePrinterPage, which paints the
 * worksheet region from GetPrintRegion with a VisualBrush, scaled by static fit-to-page, center
 * and landscape flags on PrintPreviewWindow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Resources;
using Alravio.Properties;
using System.Windows.Controls.Ribbon;
using EvbeTra;
using TelvoVio;

namespace Alravio
{
  public sealed partial class MainWindow : Window
  {
    #region snippet1
    /// <summary>
    /// Shutdown sequence. Window geometry is copied into settings before the save, so the save
    /// includes it. Pipe ports close and Self is cleared only after all dependent windows and the
    /// worksheet save are handled.
    /// </summary>
    private void MainWindow_Closed(object sender, EventArgs e)
    {
      FormatList.WriteXml();
      // Left, Top, Width and Height are doubles and the int cast truncates toward zero, so a Left
      // of 120.7 is stored as 120.
      NorbeNo.Properties.Settings.Default.WindowLeft = (int)Left;
      NorbeNo.Properties.Settings.Default.WindowTop = (int)Top;
      NorbeNo.Properties.Settings.Default.WindowWidth = (int)Width;
      NorbeNo.Properties.Settings.Default.WindowHeight = (int)Height;

      // Save and SettingsToToolData share one try block. If Save throws, SettingsToToolData is
      // skipped, and the exception is swallowed so the rest of shutdown still runs.
      try
      {
        NorbeNo.Properties.Settings.Default.Save();
        SettingsToToolData();
      }
      catch (Exception ) {}

      // Boxes form a singly linked list that starts at Box.BoxList and is chained through next.
      // Only result boxes that own an undocked form have that form closed.
      Box nb = Box.BoxList;

      while (nb != null)
      {
        if (nb.boxType == BoxType.Result)
        {
          // The cast relies on each box tagged BoxType.Result being a ResultBox.
          ResultBox rb = (nb as ResultBox);

          if (rb.formUndock != null)
          {
            rb.formUndock.Close();
          }
        }
        nb = nb.next;
      }

      if (startFrame != null)
      {
        startFrame.Close();
      }
      if (shareRegisterDlgWindow != null)
      {
        shareRegisterDlgWindow.Close();
      }
      // SaveOnClear already reports its own write errors in a message. This outer catch keeps any
      // other exception from stopping the close.
      if (Global.fileChanged)
      {
        try
        {
          SaveOnClear();
        }
        catch (Exception) {}
      }
      PipeTools.ClosePorts();
      // Static helpers in this class, such as IsPositionVisible and SetSuperScrip, dereference
      // Self, so they must not run after this point.
      Self = null;

      if (StartPage.IsStartPageVisible)
      {
        StartPage.HideStartPage();
      }
      FunctionListDialog.WindowFunctions.HideTextToolTip();
    }
    #endregion
    #region MainToolBarTray
    private void MainToolBarTray_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      // Keeps ClientTop equal to TitleHeight each time the toolbar tray changes size.
      ClientTop = TitleHeight;
    }
    #endregion
    #region WorkSheet

    /// <summary>
    /// Rebuilds the shared WorkSheetVisible rectangle from the scroll view's offsets and viewport
    /// on every call, and ScrollTo relies on that refresh. Bounds are inclusive. For example,
    /// offset (100,50) with a 400x300 viewport gives x from 100 to 500 and y from 50 to 350, so
    /// (500,350) counts as visible.
    /// </summary>
    public static bool IsPositionVisible(double x, double y)
    {
      WorkSheetVisible = new Rect(Self.WorkSheetView.HorizontalOffset, Self.WorkSheetView.VerticalOffset, Self.WorkSheetView.ViewportWidth, Self.WorkSheetView.ViewportHeight);
      return x >= WorkSheetVisible.Left && x <= WorkSheetVisible.Right && y >= WorkSheetVisible.Top && y <= WorkSheetVisible.Bottom;
    }
    /// <summary>
    /// Moves each axis by at most step toward the point, so repeated calls scroll it into view
    /// gradually. Each axis is judged on its own. With visible x 100..500, x = 520 and step 20, the
    /// horizontal offset rises by 20, and a y inside its range leaves the vertical offset
    /// unchanged.
    /// </summary>
    public static void ScrollTo(double x, double y, double step)
    {
      if (!IsPositionVisible(x, y))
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
    #region ResultWindow

    /// <summary>
    /// Opens the result dialog only when the grid's current selection is an escape name.
    /// SelectedEscName reports this and writes the base name into resultBaseName. For any other
    /// selection nothing happens.
    /// </summary>
    public void OpenResultWindow(MathBox mb, RedRect rect, double mouseX, double mouseY)
    {
      string resultBaseName = "";
      bool isEsc = mb.textGrid.SelectedEscName(ref resultBaseName);

      if (isEsc)
      {
        MathResult mathResult = new MathResult(mb, resultBaseName);

        // Horizontal position is the window's Left plus the box's FrameLeft plus the mouse x, plus
        // 16. Vertical position is the window's Top plus the box's FrameTop plus a fixed 120.
        mathResult.Locate(Left + mb.FrameLeft + mouseX + 16, Top + mb.FrameTop + 120);
        // ShowDialog is modal, so this method returns only after the result dialog closes.
        mathResult.ShowDialog();

      }
    }
    #endregion
    #region Events

    /// <summary>
    /// Stores the trigonometric mode as an int, and InitPreferences casts it back to TriMode on the
    /// next start.
    /// </summary>
    private void Mode_TriModeChanged(MathModeChangedEventArgs e)
    {
      NorbeNo.Properties.Settings.Default.MathTriMode = (int)e.Tri;
    }
    /// <summary>
    /// This handler and the three below only forward fields of ErrorEventArgs to the matching Error
    /// statics. The last two cast e.Box to Box.
    /// </summary>
    private void NumberErrors_UseErrorTextPosition(ErrorEventArgs e)
    {
      Error.UseErrorTextPos(e.Msg);
    }
    private void NumberErrors_UseErrorPosition(ErrorEventArgs e)
    {
      Error.UseErrorPos(e.errorNumber, e.Box, e.ACol, e.ARow);
    }
    private void NumberErrors_SetErrorMessage(object sender, ErrorEventArgs e)
    {
      Error.SetErrorMsg(e.errorNumber, e.ACol, e.ARow, (Box)e.Box);
    }
    private void NumberErrors_ChangeErrorPosition(object sender, ErrorEventArgs e)
    {
      Error.SetErrorPos(e.ACol, e.ARow, (Box)e.Box, e.FlowTextBox);
    }
    /// <summary>
    /// Chart panels and axis panels remove themselves from ContentGrid by raising Closed with
    /// themselves as sender.
    /// </summary>
    private void ChartPanelBase_Closed(object sender)
    {
      ContentGrid.Children.Remove((sender as Panel));
    }
    private void ChartAxisYBase_Closed(object sender)
    {
      ContentGrid.Children.Remove(sender as Panel);
    }
    #endregion
    #region Licensing Validation
    /// <summary>
    /// If the expiry moment has already passed, a message is shown, the window closes and
    /// Environment.Exit ends the process, so the reminder below never runs. Otherwise a reminder
    /// appears only when Days is from 1 to 29. Days truncates, so 29.9 days left shows 29, and less
    /// than one full day shows nothing.
    /// </summary>
    public void CheckExpire()
    {
      // Check free-version expire date
      TimeSpan expireLeft = Global.expire - DateTime.Now;

      if (Global.expire < DateTime.Now)
      {
        MessageBox.Show("The freeware version of this sofware is expired\n" +
          "Download an update from www.calculator-updates.example", "License alert");
        Close();
        Environment.Exit(0);
      }
      if ((expireLeft.Days < 30) && (expireLeft.Days > 0))
      {
        MessageBox.Show("The freeware version of this sofware expire in " + expireLeft.Days.ToString() + " days\n" +
          "Download an update from www.calculator-updates.example", "License alert");
      }
    }
    #endregion
    #region Init Window
    /// <summary>
    /// The expiry check runs only for the Free version control. The prefix is prepended to whatever
    /// Global.userAgent already holds. The version menu item is hidden, and the shareware flag is
    /// broadcast through the VersionChanged event.
    /// </summary>
    private void InitVersionCtrl()
    {
      if (Global.versionCtrl == VersionsControl.Free)
      {
        CheckExpire();
      }
      Global.userAgent = "AlvaDex Calculator" + Global.userAgent;
      MenuItemVersion.Visibility = Visibility.Hidden;
      WPF.Controls.Version.OnVersionChanged(this, new WPF.Controls.Version.VersionChangedEventArgs
      {
        IsShareware = Global.IsShareware
      });
    }
    /// <summary>
    /// Restores saved state onto the window and its tools. Enum settings stored as ints are cast
    /// straight back, so a stored number with no matching case in the switch below checks no angle
    /// button.
    /// </summary>
    private void InitPreferences()
    {
      Left = NorbeNo.Properties.Settings.Default.WindowLeft;
      Top = NorbeNo.Properties.Settings.Default.WindowTop;
      Width = NorbeNo.Properties.Settings.Default.WindowWidth;
      Height = NorbeNo.Properties.Settings.Default.WindowHeight;
      EvbeTra.NumberTools.triMode = (TriMode)NorbeNo.Properties.Settings.Default.MathTriMode;

      // Only the three known angle modes set a button. Any other value leaves the buttons as they
      // are.
      switch (EvbeTra.NumberTools.triMode)
      {
        case TriMode.degrees:
          SetDegreeBtnOnCheck();
          break;
        case TriMode.radian:
          SetRadianBtnOnCheck();
          break;
        case TriMode.gradian:
          SetGradianBtnOnCheck();
          break;
      }
      EvbeTra.NumberTools.MathMode = (MathAccuracyMode)NorbeNo.Properties.Settings.Default.MathAccuracy;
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
      // The tooltip region is pushed both to the TelvoVio tools event and to this window's own
      // handler, so both sides start from the stored value.
      TelvoVio.Tools.OnToolTipRegionChangeFinished(new ToolTipRegionChangedEventArgs { Region = ToolTipRegion });
      MainWindow_ToolTipRegionChanged(new ToolTipRegionChangedEventArgs { Region = ToolTipRegion });
      ActualKeyboardMode = (KeyboardMode)NorbeNo.Properties.Settings.Default.KeyboardRegion;
      SetMathFontSize(NorbeNo.Properties.Settings.Default.MathFontSize);
      SetMathBoxComboFontSize(NorbeNo.Properties.Settings.Default.MathFontSize);
      MathFonts.AnsiFontName = NorbeNo.Properties.Settings.Default.AnsiFontName;
      // The font is built from the stored name at MathFonts.FontSize.
      MathFonts.AnsiFont = new System.Drawing.Font(NorbeNo.Properties.Settings.Default.AnsiFontName, Alravio.MathFonts.FontSize);
      
      if (MathBox.ActualMathBox != null)
      {
        // The active math box gets its own Font copy, so it never shares the MathFonts.AnsiFont
        // instance.
        MathBox.ActualMathBox.MbFont = (System.Drawing.Font)Alravio.MathFonts.AnsiFont.Clone();
      }
      SetMathBoxComboFontName(MathFonts.AnsiFontName);
      ResultTableBox.ActualHeaderVisibility = NorbeNo.Properties.Settings.Default.TableHeaderVisibility;
      ResultTableBox.ActualTableBackground = NorbeNo.Properties.Settings.Default.TableBackground;

      // SpeechSynthesizer throws when the rate is outside -10 to 10 or when no installed voice
      // matches the name. Any failure skips the remaining voice settings in this block, and
      // startup carries on.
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
      // These margins are the ones CreatePrinterPage reads for both printing and preview.
      defaultPageSettings = new System.Drawing.Printing.PageSettings();
      defaultPageSettings.Margins = NorbeNo.Properties.Settings.Default.PageMargins;
      PipeMonitorBase.PipeCount = NorbeNo.Properties.Settings.Default.PipeCount;
      SetNewsEnabled(NorbeNo.Properties.Settings.Default.NewsEnabled);
      MenuFontSize = NorbeNo.Properties.Settings.Default.MenuFontSize;
      WorksheetTipsMode = NorbeNo.Properties.Settings.Default.WorksheetTips;
    }
    #endregion
    #region Dialogs and Keypads related stuff

    /// <summary>
    /// Returns the same collection instance each time, so bindings see the in-place updates made by
    /// LoadSystemFonts.
    /// </summary>
    public ObservableCollection<FontFamily> SystemFonts
    {
      get{ return _systemFonts; }
    }
    /// <summary>
    /// Refills the existing ObservableCollection instead of replacing it. Bound controls receive a
    /// reset and then one add per family, in order of each family's string name.
    /// </summary>
    public void LoadSystemFonts()
    {
      _systemFonts.Clear();

      var sortedFonts = Fonts.SystemFontFamilies
        .OrderBy(f => f.ToString());

      foreach (var font in sortedFonts)
        _systemFonts.Add(font);
    }
    /// <summary>
    /// Restores keyboard focus in a fixed priority: the active text box editor, then the active
    /// math box canvas (which also shows its cursor), then a chart box. Because the chain uses
    /// else-if, an existing math box that is not focusable stops the search before any chart box is
    /// tried.
    /// </summary>
    public void ResetFocus()
    {
      if ((RedTextBox.ActiveTextBox != null) && (RedTextBox.ActiveTextBox.edit != null))
      {
        RedTextBox.ActiveTextBox.edit.Focus();
      }
      else if (MathBox.ActualMathBox != null)
      {
        if (MathBox.ActualMathBox.Focusable)
        {
          MathBox.ActualMathBox.canvas.Focus();
          MathBox.ActualMathBox.IsCursorVisible = true;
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
    /// <summary>
    /// Writes only when at least one box exists. The target is reopenFileName under startPath, and
    /// FileMode.Create overwrites any existing file. Write errors are shown in a message rather
    /// than thrown.
    /// </summary>
    public void SaveOnClear()
    {
      if (Box.BoxList != null)
      {
        string szFileName = reopenFileName;
        try
        {
          FileStream fsOut = new FileStream(startPath + "\\" + szFileName, FileMode.Create);
          Store.SaveFile(fsOut);
          fsOut.Close();
        }
        catch (Exception e)
        {
          Tools.ShowMessage("Save file error", e.Message);
        }
      }
    }
    /// <summary>
    /// Reuses the delete-selection command handler, passing null for both of its arguments.
    /// </summary>
    public void ClearActualBlock()
    {
      CommandDeleteSelection_Execute(null,null);
    }
    /// <summary>
    /// Each tool window button is disabled while its window is open, and the matching Closed method
    /// re-enables it. The function window, virtual keyboard and quantities table also clear their
    /// field there, so the next open creates a new window. The symbol pad and number pad only
    /// re-enable their buttons.
    /// </summary>
    private void FunctionWindow_Click(object sender, RoutedEventArgs e)
    {
      OpenFunctionWindow();
      ButtonFunctionPanel.IsEnabled = false;
    }
    public void ClosedFunctionWindow()
    {
      functionWindow = null;
      ButtonFunctionPanel.IsEnabled = true;
    }

    private void VirtualKeyboard_Click(object sender, RoutedEventArgs e)
    {
      OpenVirtualKeyboard();
      ButtonVirtualKeyboard.IsEnabled = false;
    }
    public void ClosedVirtualKeyboard()
    {
      virtualKeyboard = null;
      ButtonVirtualKeyboard.IsEnabled = true;        
    }
    
    private void QuantitiesTable_Click(object sender, RoutedEventArgs e)
    {
      OpenQuantitiesTable();
      BtnQuantitiesTable.IsEnabled = false;
    }
    public void ClosedQuantitiesTable()
    {
      quantitiesTable = null;
      BtnQuantitiesTable.IsEnabled = true;
    }
    private void SymbolWindow_Click(object sender, RoutedEventArgs e)
    {
      OpenSymbolPad();
      ButtonSymbolPad.IsEnabled = false;
    }
    public void ClosedSymbolPad()
    {
      ButtonSymbolPad.IsEnabled = true;
    }
    private void NumberKeypad_Click(object sender, RoutedEventArgs e)
    {
      OpenNumberPad();
      ButtonNumberPad.IsEnabled = false;
    }
    public void ClosedNumberPad()
    {
      ButtonNumberPad.IsEnabled = true;
    }
    #endregion

    private void NewMicrophoneBox_Click(object sender, RoutedEventArgs e)
    {
      WindowTools.NewMicrophoneBox();
    }

    #region Colors
    /// <summary>
    /// Raised after the shared brushes have been replaced, so subscribers read the new theme's
    /// brushes.
    /// </summary>
    public static event ChangeWindowColorEventHandler ChangeWindowColorEvent;

    /// <summary>
    /// Maps a theme name to the hover, pressed, foreground and border brushes. An unknown name
    /// keeps the previous brushes but still raises the event. WindowColors always gets white and
    /// black for its fixed slots, so only the hover and pressed brushes vary by theme there.
    /// </summary>
    public static void OnChangeWindowColor(object sender, ChangeWindowColorEventArgs e)
    {
      switch (e.NewColor)
      {
        case "White":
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
      ChangeWindowColorEvent?.Invoke(sender, e);

      WPF.Controls.WindowColors.SetColors(Brushes.White, Brushes.Black, MouseOverBrush, MousePressBrush, Brushes.White);
    }

    /// <summary>
    /// Each color handler sets the ribbon, toolbar, tray and grid backgrounds. It then stores the
    /// name in ToolbarColor, which SetWindowColors reads back, updates the checkmarks and raises
    /// the window color change with a null sender. Blue differs from Light only in its ribbon color
    /// and theme brushes.
    /// </summary>
    private void MenuItemColorWhite_Click(object sender, RoutedEventArgs e)
    {
      RedRibbon.Background = new SolidColorBrush(Dye.ToolBarSolidWhite);
      Dye.ToolbarBackColor = new SolidColorBrush(Dye.ToolBarSolidWhite);
      SetBoxToolTrayBrush(Dye.ToolBarSolidWhite);
      NorbeNo.Properties.Settings.Default.ToolbarColor = "White";
      SetColorCheckmark("White");
      ToolBarBordercolor(Dye.BorderForSolidWhite);
      MainGrid.Background = new SolidColorBrush(Dye.ToolBarSolidWhite);

      OnChangeWindowColor(null, new ChangeWindowColorEventArgs { NewColor = "White" });
    }
    private void MenuItemColorLight_Click(object sender, RoutedEventArgs e)
    {
      RedRibbon.Background = MediaDye.WindowLightBrush;
      Dye.ToolbarBackColor = MediaDye.WindowLightToolBrush;
      SetBoxToolTrayBrush(MediaDye.WindowLightTool);
      NorbeNo.Properties.Settings.Default.ToolbarColor = "Light";
      SetColorCheckmark("Light");
      ToolBarBordercolor(MediaDye.WindowLightTool);
      MainGrid.Background = MediaDye.WindowLightToolBrush;

      OnChangeWindowColor(null, new ChangeWindowColorEventArgs { NewColor = "Light" });
    }
    private void MenuItemColorBlue_Click(object sender, RoutedEventArgs e)
    {
      RedRibbon.Background = new SolidColorBrush(Colors.LightBlue);
      Dye.ToolbarBackColor = MediaDye.WindowLightToolBrush;
      SetBoxToolTrayBrush(MediaDye.WindowLightTool);
      NorbeNo.Properties.Settings.Default.ToolbarColor = "Blue";
      SetColorCheckmark("Blue");
      ToolBarBordercolor(MediaDye.WindowLightTool);
      MainGrid.Background = MediaDye.WindowLightToolBrush;

      OnChangeWindowColor(null, new ChangeWindowColorEventArgs { NewColor = "Blue" });
    }
    private void MenuItemColorDark_Click(object sender, RoutedEventArgs e)
    {
      RedRibbon.Background = MediaDye.WindowLightBrush;
      Dye.ToolbarBackColor = MediaDye.WindowLightToolBrush;
      SetBoxToolTrayBrush(MediaDye.WindowLightTool);
      NorbeNo.Properties.Settings.Default.ToolbarColor = "Dark";
      SetColorCheckmark("Dark");
      ToolBarBordercolor(MediaDye.WindowLightTool);
      MainGrid.Background = MediaDye.WindowLightToolBrush;

      OnChangeWindowColor(null, new ChangeWindowColorEventArgs { NewColor = "Dark" });
    }
    /// <summary>
    /// For the four known names exactly one menu item ends up checked. Any other string clears all
    /// four.
    /// </summary>
    private void SetColorCheckmark(string s)
    {
      MenuItemColorWhite.IsChecked = (s == "White");
      MenuItemColorLight.IsChecked = (s == "Light");
      MenuItemColorBlue.IsChecked = (s == "Blue");
      MenuItemColorDark.IsChecked = (s == "Dark");
    }
    private void ToolBarBordercolor(System.Windows.Media.Color col)
    {

    }

    /// <summary>
    /// Updates the tray canvas and the shared tray brush and color in Dye, then calls InitFade
    /// after those values are set.
    /// </summary>
    private void SetBoxToolTrayBrush(System.Windows.Media.Color color)
    {
      BoxToolTrayBackCanvas.Background = new SolidColorBrush(color);
      Dye.BoxToolTrayBrush = new SolidColorBrush(color);
      Dye.BoxToolTrayColor = color;
      InitFade();
    }
    /// <summary>
    /// Replays the stored theme by calling the matching click handler with null arguments, which
    /// those handlers do not read. An unrecognised stored value applies no theme.
    /// </summary>
    public void SetWindowColors()
    {
      switch (NorbeNo.Properties.Settings.Default.ToolbarColor)
      {
        case "White":
          MenuItemColorWhite_Click(null, null);
          break;
        case "Light":
          MenuItemColorLight_Click(null, null);
          break;
        case "Blue":
          MenuItemColorBlue_Click(null, null);
          break;
        case "Dark":
          MenuItemColorDark_Click(null, null);
          break;
      }
    }
    #endregion
    #region SuperSub
    /// <summary>
    /// The superscript button acts as a momentary command. The static method unchecks it and
    /// restores editing focus, and this handler also clears the button's border.
    /// </summary>
    public void SuperScript_Click(object sender, RoutedEventArgs e)
    {
      SetSuperScrip(sender, e);
      BtnSuperScript.BorderThickness = new Thickness(0);
    }
    /// <summary>
    /// Static so it can be called without a window reference. It reaches the button through Self,
    /// so the main window must still exist.
    /// </summary>
    public static void SetSuperScrip(object sender, RoutedEventArgs e)
    {
      // When there is no math box, only the button and focus are reset and no flag is applied.
      MathBox mb = MathBox;

      Self.BtnSuperScript.IsChecked = false;
      Self.ResetFocus();
      if (mb != null)
      {
        MathSuperSubClick(CharFlagSet.Super);
      }
    }
    public void SubScript_Click(object sender, RoutedEventArgs e)
    {
      SetSubScript(sender, e);
      BtnSubScript.BorderThickness = new Thickness(0);
    }
    /// <summary>
    /// Does the same as SetSuperScrip, but resets focus before unchecking. Both orders end in the
    /// same state.
    /// </summary>
    public static void SetSubScript(object sender, RoutedEventArgs e)
    {
      MathBox mb = MathBox;

      Self.ResetFocus();
      Self.BtnSubScript.IsChecked = false;
      if (mb != null)
      {
        MathSuperSubClick(CharFlagSet.Sub);
      }
    }
    #endregion
    /// <summary>
    /// Only AutoCalc.OnEqual checks the button and menu item and shows the status image. Any other
    /// value clears them. Collapsed, unlike Hidden, gives the image no layout space.
    /// </summary>
    public void SetAutoCalcCheckmark(AutoCalc ac)
    {
      BtnAutocalc.IsChecked = ac == AutoCalc.OnEqual;
      MItemAutocalc.IsChecked = (ac == AutoCalc.OnEqual);

      ImageAutocalcStatus.Visibility = ac == AutoCalc.OnEqual ? Visibility.Visible : Visibility.Collapsed;
    }
    #region Printing    
    private Rect WorksheetRect { get; set; }

    /// <summary>
    /// A new PrintDialog is stored statically so preview and print share one ticket, and its
    /// orientation comes from the remembered IsLandscape before the dialog opens. Selections are
    /// hidden while the page renders and shown again afterwards. The orientation the user picked is
    /// written back so the next print or preview starts from it. A transform of 1 prints at page
    /// scale.
    /// </summary>
    public void PrintWorksheet_Click(object sender, RoutedEventArgs e)
    {
      PrintPreviewWindow.printDialog = new System.Windows.Controls.PrintDialog();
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
      FixedDocument pageDocument = new FixedDocument();

      if (PrintPreviewWindow.printDialog.ShowDialog() == true)
      {
        MathBox.HideSelections();

        FixedPage page = new FixedPage();
        Canvas c1 = Self.CreatePrinterPage(PrintPreviewWindow.printDialog, page,1);
        page.Children.Add(c1);
        c1.HorizontalAlignment = HorizontalAlignment.Center;
        c1.VerticalAlignment = VerticalAlignment.Center;

        PageContent ps = new PageContent();
        ((System.Windows.Markup.IAddChild)ps).AddChild(page);
        pageDocument.Pages.Add(ps);
        PrintPreviewWindow.printDialog.PrintDocument(pageDocument.DocumentPaginator, "");
        PrintPreviewWindow.IsLandscape = PrintPreviewWindow.printDialog.PrintTicket.PageOrientation == System.Printing.PageOrientation.Landscape;          
        MathBox.ShowSelection();
      }
    }
    /// <summary>
    /// Builds a canvas sized to the print region and scaled by a LayoutTransform. Its background is
    /// a VisualBrush whose absolute Viewbox selects exactly that worksheet rectangle without
    /// stretching. The fit ratio is the smaller of the width and height ratios. With printable
    /// 800x1100, margins of 10 and a 1560x900 region, widthRatio is 780/1560 = 0.5 and heightRatio
    /// is 1080/900 = 1.2, so the ratio is 0.5.
    /// </summary>
    private Canvas CreatePrinterPage(System.Windows.Controls.PrintDialog printDialog, FixedPage page,double transform)
    {
      Canvas canv = new Canvas();
      MathBox mb = Box.Worksheet;

      System.Printing.PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
      Size pageSize = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
      System.Drawing.Printing.Margins margins = new System.Drawing.Printing.Margins(10, 10, 10, 10);

      margins = defaultPageSettings.Margins;

      Rect cellRect = GetPrintRegion(pageSize, margins);
      Size contentSize = cellRect.Size;

      double contentTop = cellRect.Y;
      double contentLeft = cellRect.X;
      double widthRatio = (pageSize.Width - margins.Left - margins.Right) / contentSize.Width;
      double heightRatio = (pageSize.Height - margins.Top - margins.Bottom) / contentSize.Height;

      double ratio;

      if (widthRatio > heightRatio)
      {
        ratio = heightRatio;
      }
      else
      {
        ratio = widthRatio;
      }
      // With fit-to-page the fit ratio is multiplied by transform. Without it, the content is
      // scaled only by transform, which is 1 when printing and PreviewRatio or 0.5 in preview.
      if (PrintPreviewWindow.IsFitToPage)
      {
        ratio *= transform;
      }
      else
      {
        ratio = transform;
      }
      VisualBrush wsrect = new VisualBrush(mb)
      {
        Stretch = Stretch.None,
        AlignmentX = AlignmentX.Left,
        AlignmentY = AlignmentY.Top,
        ViewboxUnits = BrushMappingMode.Absolute,
        TileMode = TileMode.None,
        Viewbox = new Rect(contentLeft, contentTop, contentSize.Width, contentSize.Height)
      };
      // The page is scaled by transform alone, so preview pages shrink with PreviewRatio while
      // printed pages keep the printable size.
      page.Width = pageSize.Width * transform;
      page.Height = pageSize.Height * transform;
      double cx = 0;
      double cy = 0;

      // The centering offset is half the leftover page width minus the left margin, clamped at 0
      // (height works the same way). For an 800-wide page with 500-wide content at ratio 0.5, the
      // offset is (800 - 250) / 2 - 10 = 265. Without fit-to-page the unscaled content size is
      // used.
      if (PrintPreviewWindow.IsCenter)
      {
        if (PrintPreviewWindow.IsFitToPage)
        {
          cx = Math.Max(((page.Width - (contentSize.Width * ratio)) / 2) - margins.Left, 0);
          cy = Math.Max(((page.Height - (contentSize.Height * ratio)) / 2) - margins.Top, 0);
        }
        else
        {
          cx = Math.Max(((page.Width - (contentSize.Width )) / 2) - margins.Left, 0);
          cy = Math.Max(((page.Height - (contentSize.Height)) / 2) - margins.Top, 0);
        }
      }
      // The canvas starts at the printer's imageable area origin, then the margin, then any
      // centering offset.
      FixedPage.SetLeft(canv, capabilities.PageImageableArea.OriginWidth + margins.Left + cx);
      FixedPage.SetTop(canv, capabilities.PageImageableArea.OriginHeight + margins.Top + cy);
      canv.Width = contentSize.Width;
      canv.Height = contentSize.Height;
      canv.LayoutTransform = new ScaleTransform(ratio,ratio);
      canv.Background = wsrect;

      return canv;
    }
    /// <summary>
    /// With a grid selection, the region spans from the top-left cell's position to the
    /// bottom-right cell's right and bottom edges, plus 1 to include the edge pixel. For example,
    /// position (40,20) and edges (200,80) give 161x61. Without a selection, fit-to-page uses all
    /// used worksheet pixels. Otherwise the region starts at the origin and is cut to whichever is
    /// smaller, the space inside the margins or the used size.
    /// </summary>
    private Rect GetPrintRegion(Size pageSize, System.Drawing.Printing.Margins margins)
    {
      Rect DataRect;

      DataRect = new Rect();

      if (Box.Worksheet.textGrid.IsSelected)
      {
        DataRect.Location = MathBox.CellPosition(Box.Worksheet.textGrid.selectRect.left, Box.Worksheet.textGrid.selectRect.top);
            
        Rect r2 = MathBox.CellRect(Box.Worksheet.textGrid.selectRect.right, Box.Worksheet.textGrid.selectRect.bottom);

        DataRect.Width = r2.Right - DataRect.Left + 1;
        DataRect.Height = r2.Bottom - DataRect.Top + 1;
      }
      else
      {
        if (PrintPreviewWindow.IsFitToPage)
        {
          DataRect = MathBox.GetUsedWorksheetPixels();
        }
        else
        {
          Rect usedRect = MathBox.GetUsedWorksheetPixels();

          DataRect.Location = new Point(0, 0);
          DataRect.Width = Math.Min(pageSize.Width - margins.Left - margins.Right, usedRect.Width);
          DataRect.Height = Math.Min(pageSize.Height - margins.Top - margins.Bottom, usedRect.Height);
        }
      }
      return DataRect;
    }
    #region Preview Print
    /// <summary>
    /// Replaced by a new window on each preview.
    /// </summary>
    public static PrintPreviewWindow PreviewWindow { get; set; }

    /// <summary>
    /// Selections are hidden before the page is built, and Window_Closed restores them when the
    /// preview closes. The checkbox handlers are attached to this new window instance, and
    /// ShowDialog blocks until it closes.
    /// </summary>
    private void PreviewWorksheet_Click(object sender, RoutedEventArgs e)
    {
      MathBox.HideSelections();
      
      PreviewWindow = new PrintPreviewWindow();
      PreviewWindow.Closed += Window_Closed;

      InitPreviewWindow();
      PreviewWindow.CheckBoxFitToPage.Click += CheckBoxFitToPage_Click;
      PreviewWindow.CheckBoxCenter.Click += CheckBoxCenter_Click;
      PreviewWindow.CheckBoxLandscape.Click += CheckBoxLandscape_Click;
      PreviewWindow.ShowDialog();
    }
    /// <summary>
    /// Creates a fresh PrintDialog that is never shown, only used for its ticket and printable
    /// size. Orientation comes from IsLandscape. The page is built at PreviewRatio, and the window
    /// is sized 100 larger than the page in each direction. The caller must remove any previous
    /// PreviewCanvas first, because this method only adds.
    /// </summary>
    private void InitPreviewWindow()
    {
      PrintPreviewWindow.printDialog = new System.Windows.Controls.PrintDialog();

      if (PrintPreviewWindow.IsLandscape)
      {
        PrintPreviewWindow.printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
      }
      else
      {
        PrintPreviewWindow.printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
      }
      PrintPreviewWindow.page = new FixedPage();
      PreviewCanvas = CreatePrinterPage(PrintPreviewWindow.printDialog, PrintPreviewWindow.page,PreviewRatio);
      SetPreViewAlignments();
      PreviewWindow.MainPanel.Height = PrintPreviewWindow.page.Height;
      PreviewWindow.MainPanel.Width = PrintPreviewWindow.page.Width;
      PreviewWindow.MainPanel.Children.Add(PreviewCanvas);
      PreviewWindow.Width = PrintPreviewWindow.page.Width + 100;
      PreviewWindow.Height = PrintPreviewWindow.page.Height + 100;
    }
    private void Window_Closed(object sender, System.EventArgs e)
    {
      MathBox.ShowSelection();
    }
    /// <summary>
    /// Page dimensions depend on orientation, so the old canvas is removed and the dialog, page and
    /// canvas are rebuilt through InitPreviewWindow.
    /// </summary>
    private void CheckBoxLandscape_Click(object sender, RoutedEventArgs e)
    {
      if (PreviewCanvas != null)
      {
        PreviewWindow.MainPanel.Children.Remove(PreviewCanvas);
      }
      InitPreviewWindow();
    }

    /// <summary>
    /// Rebuilds only the canvas, reusing the existing dialog and page, at a fixed 0.5 scale. The
    /// panel and window sizes stay as InitPreviewWindow last set them.
    /// </summary>
    private void CheckBoxCenter_Click(object sender, RoutedEventArgs e)
    {
      if (PreviewCanvas != null)
      {
        PreviewWindow.MainPanel.Children.Remove(PreviewCanvas);
      }
      PreviewCanvas = CreatePrinterPage(PrintPreviewWindow.printDialog, PrintPreviewWindow.page,0.5);
      PreviewWindow.MainPanel.Children.Add(PreviewCanvas);
      SetPreViewAlignments();
    }
    #endregion
    #endregion
  }
}
