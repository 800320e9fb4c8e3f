/*
 * Cuts a WPF element into printable-area tiles and returns them as a FixedDocument, one page per
 * tile. The element is measured at its natural size. Then, row by row and left to right, each page
 * gets a canvas painted by a VisualBrush that shows only that tile's region. An element whose
 * desired size is zero gives a document with no pages.
 */
using System.IO.Packaging;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Markup;

namespace Alravio {
  public static class PrintExtensions {
    public enum ZoomType {
      Full, Width, Height, TwoWide
    }

    public static FixedDocument ToFixedDocument(
           FrameworkElement element, PrintDialog dialog,
           PageOrientation orientation = PageOrientation.Portrait) {
      // Orientation is set on the ticket before capabilities are queried, so the imageable area
      // reflects portrait or landscape.
      dialog.PrintTicket.PageOrientation = orientation;

      PrintCapabilities capabilities = dialog.PrintQueue.GetPrintCapabilities(dialog.PrintTicket);

      Size dialogPageSize = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
      Size printableSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);

      FixedDocument document = new FixedDocument();

      // Measuring with infinite space gives the element's full natural size, not a size clipped to
      // its window.
      element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      element.Arrange(new Rect(new Point(0, 0), element.DesiredSize));
     
      // Example: an element 1000 tall and 500 wide, with an imageable area of 700 by 600, gives
      // rows at y=0 and y=700 and one column, so 2 pages.
      for (double y = 0; y < element.DesiredSize.Height; y += printableSize.Height) {
        for (double x = 0; x < element.DesiredSize.Width; x += printableSize.Width) {
          VisualBrush source = new VisualBrush(element);
          source.Stretch = Stretch.None; source.AlignmentX = AlignmentX.Left;  source.AlignmentY = AlignmentY.Top;
    
          source.ViewboxUnits = BrushMappingMode.Absolute;  source.TileMode = TileMode.None;
          // An absolute Viewbox selects the region at x,y; no stretch and top-left alignment keep
          // it at 1:1 scale.
          source.Viewbox = new Rect(x, y, printableSize.Width, printableSize.Height);

          PageContent pageContent = new PageContent();
          FixedPage fixedPage = new FixedPage();
          ((IAddChild)pageContent).AddChild(fixedPage);
          document.Pages.Add(pageContent);

          fixedPage.Width = dialogPageSize.Width;
          fixedPage.Height = dialogPageSize.Height;

          Canvas content = new Canvas();
          // The canvas is offset by the imageable origin so that each tile lands inside the
          // printer's printable margins on a page the size of the dialog's printable area.
          FixedPage.SetLeft(content, capabilities.PageImageableArea.OriginWidth);
          FixedPage.SetTop(content, capabilities.PageImageableArea.OriginHeight);
          content.Width = printableSize.Width;
          content.Height = printableSize.Height;
          content.Background = source;

          fixedPage.Children.Add(content);
        }
      }
      return document;
    }
  }
}
