/*
 * A print preview window whose three options live in static properties, so they outlast each
 * window instance. The constructor copies them into the checkboxes, each click handler copies one
 * back, and Print calls the main window's print handler before closing the preview.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace Alravio
{
  public partial class PrintPreviewWindow : Window
  {
    /// <summary>
    /// Shared by every instance, so one dialog and one page outlive each preview window.
    /// </summary>
    public static PrintDialog printDialog = new PrintDialog();
    public static System.Windows.Documents.FixedPage page = new System.Windows.Documents.FixedPage();
    
    public static bool IsFitToPage { get; set; }= false;
    public static bool IsCenter { get; set; } = false;
    public static bool IsLandscape { get; set; } = false;
    public PrintPreviewWindow()
    {
      InitializeComponent();
      CheckBoxFitToPage.IsChecked = IsFitToPage;
      CheckBoxLandscape.IsChecked = IsLandscape;
      CheckBoxCenter.IsChecked = IsCenter;
    }

    /// <summary>
    /// Despite the general name, this handles only the fit-to-page checkbox.
    /// </summary>
    private void CheckBox_Click(object sender, RoutedEventArgs e) {
      IsFitToPage = CheckBoxFitToPage.IsChecked.GetValueOrDefault();
    }

    private void BtnPrint_Click(object sender, RoutedEventArgs e) {
      MainWindow.Self.PrintWorksheet_Click(null, null);
      MainWindow.PreviewWindow.Close();
    }

    private void CheckBoxCenter_Click(object sender, RoutedEventArgs e) {
      IsCenter = CheckBoxCenter.IsChecked.GetValueOrDefault();
    }

    private void CheckBoxLandscape_Click(object sender, RoutedEventArgs e) {
      IsLandscape = CheckBoxLandscape.IsChecked.GetValueOrDefault();
    }
  }
}
