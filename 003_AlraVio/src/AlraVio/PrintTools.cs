using System.Drawing.Printing;
using System.Windows;

namespace Alravio
{
    /// <summary>
    /// Printing state shared by the boxes and the page setup.
    /// </summary>
    public static class PrintTools
    {
        /// <summary>
        /// The rectangle a right-button drag with Ctrl or Shift spans, in worksheet pixels. A
        /// field, so the mouse handlers can change its Width and Height in place.
        /// </summary>
        public static Rect SelectionRect;

        /// <summary>
        /// Gives a worksheet print document the page margins kept in the settings.
        /// </summary>
        public static void InitWorkSheetDocument(ref PrintDocument document)
        {
            document.DefaultPageSettings.Margins = (Margins)NorbeNo.Properties.Settings.Default.PageMargins.Clone();
        }
    }
}
