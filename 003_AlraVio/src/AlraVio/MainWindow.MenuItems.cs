/*
 * Partial MainWindow handlers for the print preview and page setup, the help and about menus,
 * version switching, hex display mode, the news toggle, DPI scaling and worksheet tip modes. Most
 * handlers change a value held in a static or instance field and then recompute the checked state
 * of the related menu items from that value. Page setup stores the chosen printer and page
 * settings in defaultPrinterSettings and defaultPageSettings, and the preview alignment later
 * reads its margins from them. The news, worksheet-tip and page-margin choices are also written
 * into Settings.Default.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Speech.Synthesis;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Interop;


using Microsoft.Win32;
using System.Collections.Generic;



using WPF;
using Application = System.Windows.Forms.Application;

using System.Drawing.Printing;
using System.Printing;

using NorbeNo.Properties;
using WPF.Controls;


namespace Alravio
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : System.Windows.Window
  {

    #region Print Methods

    /// <summary>
    /// Places PreviewCanvas inside the preview panel according to the IsCenter option of the
    /// preview window, and must run after the canvas has been added.
    /// </summary>
    private void SetPreViewAlignments()
    {
      // Centered mode lets layout do the placing, so any margin left over from the other mode is
      // cleared.
      if (PrintPreviewWindow.IsCenter)
      {
        PreviewCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
        PreviewCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Center;
        PreviewCanvas.Margin = new Thickness(0);
      }
      else
      {
        // These are the page settings of the document selected at printer. You can see them in a windows dialog at menu printer-setting
        PreviewCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        PreviewCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        // Page margins from System.Drawing.Printing are in hundredths of an inch and are scaled by
        // PreviewRatio, so a left margin of 100 with a ratio of 0.5 gives an offset of 50.
        PreviewCanvas.Margin = new Thickness(

            defaultPageSettings.Margins.Left * PreviewRatio,
            defaultPageSettings.Margins.Top * PreviewRatio,
            0,
            0);
      }
    }

    private void CheckBoxFitToPage_Click(object sender, RoutedEventArgs e)
    {
      // The old canvas is removed first so the panel never holds two preview pages at once.
      if (PreviewCanvas != null) PreviewWindow.MainPanel.Children.Remove(PreviewCanvas);
      PreviewCanvas = CreatePrinterPage(PrintPreviewWindow.printDialog, PrintPreviewWindow.page, 0.5);

      // SetPreViewAlignments below sets properties on the new canvas, so it has to come after this
      // line.
      PreviewWindow.MainPanel.Children.Add(PreviewCanvas);

      SetPreViewAlignments();

    }



    /// <summary>
    /// Opens the Windows Forms page setup dialog on a fresh PrintDocument and keeps the result for
    /// later previews.
    /// </summary>
    private void PageSetup_Click(object sender, RoutedEventArgs e)
    {
      System.Windows.Forms.PageSetupDialog pd = new System.Windows.Forms.PageSetupDialog();

      var pdocPageSet = new PrintDocument();
      // The document is prepared first, and any printer it sets is then replaced by the stored
      // settings when there are some, so the dialog opens on the last selection.
      PrintTools.InitWorkSheetDocument(ref pdocPageSet);
      if (defaultPrinterSettings != null)
        pdocPageSet.PrinterSettings = defaultPrinterSettings;

      pd.Document = pdocPageSet;
      pd.ShowDialog();
      // Keep the result of user input in the settings
      defaultPrinterSettings = pd.PrinterSettings;
      defaultPageSettings = pd.Document.DefaultPageSettings;


      // Only the margins are copied into Settings.Default; the rest of the page settings stay in
      // the field.
      Settings.Default.PageMargins = defaultPageSettings.Margins;


    }


    #endregion  // Print region


    #region MenueHelpRegion

    /// <summary>
    /// Handles the Click event of the MenuItemAlvaDexHelp control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void MenuItemAlvaDexHelp_Click(object sender, RoutedEventArgs e)
    {
      // Only the exact value "German" selects the German manual; any other region, null included,
      // opens the English one.
      if (ToolTipRegion == "German")
      {
        // UseShellExecute is needed for a web address, because without the shell Process.Start
        // looks for an executable instead of opening the default browser.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.calculator-manual.example/de/manual/") { UseShellExecute = true });
      }
      else
      {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.calculator-manual.example/en/manual/") { UseShellExecute = true });
      }


    }

    /// <summary>
    /// Handles the Click event of the MenuItemAbout control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
    {
      StartPage.ShowStartPage();
    }

    private void MenuItemActivation_Click(object sender, RoutedEventArgs e)
    {
      // Each click creates a new window, stores it in the shared field and shows it without
      // blocking the main window.
      shareRegisterDlgWindow = new WindowHelp();
      shareRegisterDlgWindow.Show();

    }



    /// <summary>
    /// On right mouse release, the Name of the clicked control is passed to Tools.OpenOnlineHelp as
    /// the help topic; a sender of any other type falls back to the "Manual" topic.
    /// </summary>
    private void Help_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      if (sender is Button)
      {
        Tools.OpenOnlineHelp((sender as Button).Name, true);
      }
      else if (sender is System.Windows.Controls.Primitives.ToggleButton)
      {
        Tools.OpenOnlineHelp((sender as System.Windows.Controls.Primitives.ToggleButton).Name, true);
      }
      else if (sender is RadioButton)
      {
        Tools.OpenOnlineHelp((sender as RadioButton).Name, true);
      }
      else if (sender is MenuItem)
      {
        Tools.OpenOnlineHelp((sender as MenuItem).Name, true);
      }
      else if (sender is ComboBox)
      {
        Tools.OpenOnlineHelp((sender as ComboBox).Name, true);
      }
      else if (sender is System.Windows.Controls.Ribbon.RibbonMenuButton)
      {
        Tools.OpenOnlineHelp((sender as System.Windows.Controls.Ribbon.RibbonMenuButton).Name, true);
      }
      else if (sender is TextBox)
      {
        Tools.OpenOnlineHelp((sender as TextBox).Name, true);
      }
      else if (sender is TextBlock)
      {
        Tools.OpenOnlineHelp((sender as TextBlock).Name, true);
      }
      else if (sender is System.Windows.Controls.Ribbon.RibbonApplicationMenuItem)
      {
        Tools.OpenOnlineHelp((sender as System.Windows.Controls.Ribbon.RibbonApplicationMenuItem).Name, true);
      }
      else
      {
        Tools.OpenOnlineHelp("Manual", true);
      }

    }


    /// <summary>
    /// Open Tooltip HelpWindow
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
    public void Help_MouseUp(object sender, MouseButtonEventArgs e)
    {
      // Marking the event handled stops it from bubbling to parent elements, so a single click
      // opens help only once.
      e.Handled = true;
      Tools.HelpComponentHandler(sender, e.ChangedButton);
    }

    private void MenuItemWriteToolTip_Click(object sender, RoutedEventArgs e)
    {
      XmlToolTips.WriteDefaultFile();
    }

    #region Version Ctrl


    /// <summary>
    /// Each version handler sets the global state first, then reinitialises version-dependent
    /// features, then redraws the menu checks; InitVersionCtrl reads the new value, so the
    /// assignment must come first.
    /// </summary>
    private void MenuItemPublic_Click_1(object sender, RoutedEventArgs e)
    {

      Alravio.Global.versionCtrl = VersionsControl.Plus;
      InitVersionCtrl();
      SetVersionCheckMarks();

    }

    private void MenuItemFreeWare_Click_1(object sender, RoutedEventArgs e)
    {
      Alravio.Global.versionCtrl = VersionsControl.Free;
      InitVersionCtrl();
      SetVersionCheckMarks();
    }

    private void MenuItemFreeRegisted_Click_1(object sender, RoutedEventArgs e)
    {
      Alravio.Global.versionCtrl = VersionsControl.Free;
      // None of these handlers sets IsRegistered back to false, so it stays true after the first
      // time this item is clicked.
      Alravio.Global.IsRegistered = true;
      InitVersionCtrl();
      SetVersionCheckMarks();
    }

    /// <summary>
    /// Rebuilds the version checks from the globals: Free gives FreeWare, any other edition gives
    /// Public, and a registered copy also gets FreeRegisted.
    /// </summary>
    private void SetVersionCheckMarks()
    {
      // Only these two checks are cleared, so the FreeRegisted check is never unset here.
      MenuItemPublic.IsChecked = false;
      MenuItemFreeWare.IsChecked = false;

      if (Alravio.Global.versionCtrl == VersionsControl.Free)
      {
        MenuItemFreeWare.IsChecked = true;
      }

      if (Global.IsRegistered)
      {
        MenuItemFreeRegisted.IsChecked = true;
      }

      if (Alravio.Global.versionCtrl != VersionsControl.Free)
      {
        MenuItemPublic.IsChecked = true;
      }
    }


    #endregion

    #endregion

    #region Mode

    private void MenuItemHexAsInteger_Click(object sender, RoutedEventArgs e)
    {
      // Flips the hex-as-integer mode and keeps the menu check equal to the new value.
      if (Alravio.Mode.HexInt)
      {
        Alravio.Mode.HexInt = false;
        MenuItemHexAsInteger.IsChecked = false;
      }
      else
      {
        Alravio.Mode.HexInt = true;
        MenuItemHexAsInteger.IsChecked = true;
      }
    }
    #endregion



    private void BtnNews_Click(object sender, RoutedEventArgs e)
    {
      // Toggles news display and writes the new state into Settings.Default.
      if (IsNewsEnabled)
      {
        SetNewsEnabled(false);
        NorbeNo.Properties.Settings.Default.NewsEnabled = false;
      }
      else
      {
        SetNewsEnabled(true);
        NorbeNo.Properties.Settings.Default.NewsEnabled = true;
      }


    }

    /// <summary>
    /// Applies the news state to the flag, the button and its icon; the button is checked when news
    /// is disabled, so its checked state is the inverse of IsNewsEnabled.
    /// </summary>
    private void SetNewsEnabled(bool b)
    {
      string Path = "";
      if (b)
      {
        IsNewsEnabled = true;
        BtnNews.IsChecked = false;
        Path = "Resources/news_enable.png";
      }
      else
      {
        IsNewsEnabled = false;
        BtnNews.IsChecked = true;
        Path = "Resources/news_disable.png";
      }

      // The relative URI is resolved against the application's base location to load the PNG
      // resource.
      BitmapImage pack = new BitmapImage(new Uri(Path, UriKind.Relative));
      BtnNews.SmallImageSource = pack;

    }



    #region  Control Dpi Issue


    private void GetScalingFactor()
    {

      PresentationSource source = PresentationSource.FromVisual(this);

      if (source != null)
      {

        // M11 is the horizontal device scale, for example 1.5 at 144 DPI (96 × 1.5); while the
        // window has no presentation source, ScalingFactor keeps its previous value.
        ScalingFactor = source.CompositionTarget.TransformToDevice.M11;

      }

    }

    #endregion


    #region WorkSheetTips

    /// <summary>
    /// Static shortcut for the current tip mode, which depends on MainWindow.Self already being
    /// set.
    /// </summary>
    public static WorksheetTips TipMode
    {
      get
      {
        return MainWindow.Self.WorksheetTipsMode;
      }
    }

    public WorksheetTips WorksheetTipsMode
    {
      get { return _WorksheetTipsMode; }
      // Clears all six tip checks, then checks the matching item in both menus so the two stay in
      // step; a value outside the three cases leaves every item unchecked but is still stored and
      // saved.
      set
      {
        _WorksheetTipsMode = value;

        ResetWorksheetTipsCheck();

        switch (value)
        {
          case WorksheetTips.Non:

            ItemTipNone.IsChecked = true;
            ItemWorkSheetTipNone.IsChecked = true;
            break;
          case WorksheetTips.Simple:

            ItemTipSimple.IsChecked = true;
            ItemWorkSheetTipSimple.IsChecked = true;
            break;
          case WorksheetTips.Smart:

            ItemTipSmart.IsChecked = true;
            ItemWorkSheetTipSmart.IsChecked = true;
            break;
        }

        NorbeNo.Properties.Settings.Default.WorksheetTips = value;
      }
    }


    private void TipNone_Click(object sender, RoutedEventArgs e)
    {
      WorksheetTipsMode = WorksheetTips.Non;
    }

    private void TipSmart_Click(object sender, RoutedEventArgs e)
    {
      WorksheetTipsMode = WorksheetTips.Smart;
    }

    private void TipSimple_Click(object sender, RoutedEventArgs e)
    {
      WorksheetTipsMode = WorksheetTips.Simple;
    }

    #endregion


    /// <summary>
    /// Unchecks every item of both tip menus before the setter checks the new pair.
    /// </summary>
    private void ResetWorksheetTipsCheck()
    {
      ItemTipNone.IsChecked = false;
      ItemTipSimple.IsChecked = false;
      ItemTipSmart.IsChecked = false;
      ItemWorkSheetTipNone.IsChecked = false;
      ItemWorkSheetTipSimple.IsChecked = false;
      ItemWorkSheetTipSmart.IsChecked = false;
    }
  }
}
