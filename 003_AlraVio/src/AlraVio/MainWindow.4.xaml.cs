/*
 * Handles the main window's print preview, page setup, help, version, hex display, news and
 * worksheet tip menu commands. Most handlers flip a flag held on the window or in a global, then
 * bring the matching menu check marks or button image into line with it. Several choices are also
 * written to the application's persisted settings so they carry over between runs. The preview
 * code rebuilds the preview canvas and then positions it from the saved page margins, so the
 * stored page settings must be in place before a preview is built.
 */
using AlraVio.Styles;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace AlraVio {
    public sealed partial class MainWindow : Window {

        //*-------------------------------------------------------*
        private void SetPreViewAlignments() {
            // Centered mode drops any margin. Otherwise the canvas is pinned top-left and offset
            // by the page margins scaled to the preview. For example, a 100 left margin
            // (hundredths of an inch) with a PreviewRatio of 0.5 gives a 50-unit offset.
            if (PrintPreviewWindow.IsCenter) {
                PreviewCanvas.HorizontalAlignment = HorizontalAlignment.Center;
                PreviewCanvas.VerticalAlignment = VerticalAlignment.Center;
                PreviewCanvas.Margin = new Thickness(0);
            } else {
                PreviewCanvas.HorizontalAlignment = HorizontalAlignment.Left;
                PreviewCanvas.VerticalAlignment = VerticalAlignment.Top;
                PreviewCanvas.Margin = new Thickness(defaultPageSettings.Margins.Left * PreviewRatio, defaultPageSettings.Margins.Top * PreviewRatio, 0, 0);
            }
        }
        //*-------------------------------------------------------*
        private void CheckBoxFitToPage_Click(object sender, RoutedEventArgs e) {
            // The old canvas is detached first so the panel never holds two preview pages.
            if (PreviewCanvas != null) {
                PreviewWindow.MainPanel.Children.Remove(PreviewCanvas);
            }
            // The page is rebuilt at a fixed 0.5 scale. Alignment is applied only after the new
            // canvas is in the field, because SetPreViewAlignments works on whatever PreviewCanvas
            // holds.
            PreviewCanvas = CreatePrinterPage(PrintPreviewWindow.printDialog, PrintPreviewWindow.page, 0.5);
            PreviewWindow.MainPanel.Children.Add(PreviewCanvas);
            SetPreViewAlignments();
        }

        //*-------------------------------------------------------*
        private void PageSetup_Click(object sender, RoutedEventArgs e) {
            System.Windows.Forms.PageSetupDialog pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            System.Drawing.Printing.PrintDocument Printdocument = new System.Drawing.Printing.PrintDocument();
            // The document is initialised for worksheet printing before the dialog reads it.
            // Stored printer settings, when present, replace the defaults so the dialog opens on
            // the last choice.
            PrintTools.InitWorkSheetDocument(ref Printdocument);
            if (MainWindow.defaultPrinterSettings != null) Printdocument.PrinterSettings = MainWindow.defaultPrinterSettings;
            pageSetupDialog.Document = Printdocument;
            // The dialog's return value is not checked, so the settings are read back after every
            // close.
            pageSetupDialog.ShowDialog();
            MainWindow.defaultPrinterSettings = pageSetupDialog.PrinterSettings;
            defaultPageSettings = pageSetupDialog.Document.DefaultPageSettings;
            // Only the margins are written to persisted settings; the printer settings stay in the
            // static field for this run.
            NorbeNo.Properties.Settings.Default.PageMargins = defaultPageSettings.Margins;
        }

        private void MenuItemAlvaDexHelp_Click(object sender, RoutedEventArgs e) {
            // Only the exact value "German" selects the German manual; any other region opens the
            // English one.
            if (ToolTipRegion == "German") {
                System.Diagnostics.Process.Start("http://www.mathsheet-help.example/de/manual/");
            } else {
                System.Diagnostics.Process.Start("http://www.mathsheet-help.example/en/manual/");
            }
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e) {
            StartPage.ShowStartPage();
        }

        private void MenuItemActivation_Click(object sender, RoutedEventArgs e) {
            // A new help window is created on every click and kept in the field, replacing the
            // earlier reference.
            shareRegisterDlgWindow = new WindowHelp();

            shareRegisterDlgWindow.Show();
        }

        void Help_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            // Each branch opens online help keyed by the clicked control's Name. Senders of any
            // type not listed fall back to the "Manual" topic.
            if (sender is Button) {
                Tools.OpenOnlineHelp((sender as Button).Name, true);

            } else if (sender is System.Windows.Controls.Primitives.ToggleButton) {
                Tools.OpenOnlineHelp((sender as ToggleButton).Name, true);

            } else if (sender is System.Windows.Controls.RadioButton) {
                Tools.OpenOnlineHelp((sender as RadioButton).Name, true);

            } else if (sender is System.Windows.Controls.MenuItem) {
                Tools.OpenOnlineHelp((sender as MenuItem).Name, true);

            } else if (sender is System.Windows.Controls.ComboBox) {
                Tools.OpenOnlineHelp((sender as ComboBox).Name, true);

            } else if (sender is System.Windows.Controls.Ribbon.RibbonMenuButton) {
                Tools.OpenOnlineHelp((sender as System.Windows.Controls.Ribbon.RibbonMenuButton).Name, true);
            } else if (sender is TextBox) {
                Tools.OpenOnlineHelp((sender as TextBox).Name, true);
            } else if (sender is TextBlock) {
                Tools.OpenOnlineHelp((sender as TextBlock).Name, true);
            } else if (sender is System.Windows.Controls.Ribbon.RibbonApplicationMenuItem) {
                Tools.OpenOnlineHelp((sender as System.Windows.Controls.Ribbon.RibbonApplicationMenuItem).Name, true);
            } else {
                Tools.OpenOnlineHelp("Manual", true);
            }
        }
        //*-------------------------------------------------------*
        public void Help_MouseUp(object sender, MouseButtonEventArgs e) {
            // Marking the event handled stops it bubbling to parent elements, which could
            // otherwise open help a second time.
            e.Handled = true;
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }
        //*-------------------------------------------------------*
        private void MenuItemWriteToolTip_Click(object sender, RoutedEventArgs e) {
            XmlToolTips.WriteDefaultFile();
        }
        //*-------------------------------------------------------*
        private void MenuItemPublic_Click_1(object sender, RoutedEventArgs e) {
            // The global version is set first so InitVersionCtrl and the check marks both read the
            // new value.
            Global.versionCtrl = VersionsControl.Plus;
            InitVersionCtrl();
            SetVersionCheckMarks();
        }
        //*-------------------------------------------------------*
        private void MenuItemFreeWare_Click_1(object sender, RoutedEventArgs e) {
            Global.versionCtrl = VersionsControl.Free;
            InitVersionCtrl();
            SetVersionCheckMarks();
        }
        //*-------------------------------------------------------*
        private void MenuItemFreeRegisted_Click_1(object sender, RoutedEventArgs e) {
            // Only this handler sets IsRegistered; the other two version handlers leave it as it
            // was.
            Global.versionCtrl = VersionsControl.Free;
            Global.IsRegistered = true;
            InitVersionCtrl();
            SetVersionCheckMarks();
        }
        //*-------------------------------------------------------*
        void SetVersionCheckMarks() {
            // Public and FreeWare are cleared and then set again from the global state. Any value
            // other than Free, such as Plus, checks Public.
            MenuItemPublic.IsChecked = false;
            MenuItemFreeWare.IsChecked = false;

            if (Global.versionCtrl == VersionsControl.Free) {
                MenuItemFreeWare.IsChecked = true;
            }
            if (Global.IsRegistered) {
                MenuItemFreeRegisted.IsChecked = true;
            }
            if (Global.versionCtrl != VersionsControl.Free) {
                MenuItemPublic.IsChecked = true;
            }
        }
        //*-------------------------------------------------------*
        private void MenuItemHexAsInteger_Click(object sender, RoutedEventArgs e) {
            // The menu check always mirrors the new Mode.HexInt value after each toggle.
            if (Mode.HexInt) {
                Mode.HexInt = false;
                MenuItemHexAsInteger.IsChecked = false;
            } else {
                Mode.HexInt = true;
                MenuItemHexAsInteger.IsChecked = true;
            }
        }
        //*-------------------------------------------------------*
        // News Button
        //*-------------------------------------------------------*
        private void BtnNews_Click(object sender, RoutedEventArgs e) {
            // The visible state and the persisted setting are changed together so the choice
            // survives a restart.
            if (IsNewsEnabled) {
                SetNewsEnabled(false);
                NorbeNo.Properties.Settings.Default.NewsEnabled = false;
            } else {
                SetNewsEnabled(true);
                NorbeNo.Properties.Settings.Default.NewsEnabled = true;
            }
        }
        //*-------------------------------------------------------*
        void SetNewsEnabled(bool b) {
            string path = "";
            // The button's checked state is the inverse of news being enabled: checked means news
            // is off. The icon is swapped to match.
            if (b) {
                IsNewsEnabled = true;
                BtnNews.IsChecked = false;
                path = "Resources/news_enable.png";
            } else {
                IsNewsEnabled = false;
                BtnNews.IsChecked = true;
                path = "Resources/news_disable.png";
            }
            // The relative URI resolves against the application, so the image files must be
            // present at these resource paths.
            BitmapImage MyImage = new BitmapImage(new Uri(path, UriKind.Relative));
            BtnNews.SmallImageSource = MyImage;
        }
        //*-------------------------------------------------------*
        private void GetScalingFactor() {
            // The source is null while the window is not yet connected to a presentation source,
            // and in that case ScalingFactor keeps its previous value.
            var source = PresentationSource.FromVisual(this);

            if (source != null) {
                // M11 is the horizontal device scale, so a 144 DPI display gives 144 / 96 = 1.5.
                ScalingFactor = source.CompositionTarget.TransformToDevice.M11;
            }
        }

        //*---------------------------------------------------*
        //* Menu
        //*---------------------------------------------------*
        static public WorksheetTips TipMode {
            // This static accessor reads through Self, so Self must point to the window before it
            // is used.
            get {
                return Self.WorksheetTipsMode;
            }
        }
        public WorksheetTips WorksheetTipsMode {
            get {
                return _WorksheetTipsMode;
            }
            // Every check mark is cleared first, then the same option is checked in both tip menus
            // so they stay in step. A value outside the three cases leaves all six unchecked but
            // is still stored and persisted.
            set {
                _WorksheetTipsMode = value;
                ResetWorksheetTipsCheck();
                switch (value) {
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

        private void TipNone_Click(object sender, RoutedEventArgs e) {
            WorksheetTipsMode = WorksheetTips.Non;
        }
        private void TipSmart_Click(object sender, RoutedEventArgs e) {
            WorksheetTipsMode = WorksheetTips.Smart;
        }
        private void TipSimple_Click(object sender, RoutedEventArgs e) {
            WorksheetTipsMode = WorksheetTips.Simple;
        }
        /// <summary>
        /// This clears all six tip items in both menus; the setter depends on it so that exactly
        /// one option per menu ends up checked.
        /// </summary>
        private void ResetWorksheetTipsCheck() {
            ItemTipNone.IsChecked = false;
            ItemTipSimple.IsChecked = false;
            ItemTipSmart.IsChecked = false;
            ItemWorkSheetTipNone.IsChecked = false;
            ItemWorkSheetTipSimple.IsChecked = false;
            ItemWorkSheetTipSmart.IsChecked = false;
        }
    }
}
