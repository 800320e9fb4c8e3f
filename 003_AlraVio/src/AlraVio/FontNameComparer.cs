using System.Collections.Generic;
using System.Windows.Media;

namespace Alravio
{
    /// <summary>
    /// Sorts font families by name for the font combo boxes of the tool boxes, in the same order
    /// as MainWindow.LoadSystemFonts (culture-sensitive comparison of the family name).
    /// </summary>
    public class FontNameComparer : IComparer<FontFamily>
    {
        public int Compare(FontFamily x, FontFamily y)
        {
            return string.Compare(x.Source, y.Source);
        }
    }
}
