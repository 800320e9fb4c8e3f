using System;

namespace Alravio
{
    /// <summary>
    /// The font of the math grid and the cell size that follows from it. All members are static;
    /// MainWindow keeps an instance only so its code can name them through a field. A cell holds
    /// one character of the fixed-width font, drawn at 1.25 times FontSize (MathBox's formatted
    /// text), so the cell size depends on FontSize alone and not on the font face.
    /// </summary>
    public class MathFonts
    {
        static float _fontSize = 12;

        public static string AnsiFontName = "Courier New";

        public static System.Drawing.Font AnsiFont = new System.Drawing.Font(AnsiFontName, _fontSize);

        public static double ColWidth { get; private set; }
        public static double RowHeight { get; private set; }

        /// <summary>
        /// Where a character starts inside its cell; the cell is rounded up to whole pixels and
        /// the character centred in it.
        /// </summary>
        public static double CellOffsetX { get; private set; }
        public static double CellOffsetY { get; private set; }

        /// <summary>
        /// How far numerator cells are drawn down and denominator cells up, so both end 0.3 rows
        /// from a fraction bar drawn at 0.6 of its row.
        /// </summary>
        public static double NumeratorOffset { get; private set; }
        public static double DenominatorOffset { get; private set; }

        static MathFonts()
        {
            SetCellSize();
        }

        /// <summary>
        /// A new size rebuilds AnsiFont in that size and recomputes the cell size. Setting the
        /// current size again changes nothing, which is why loading a file sets 5 and then 12.
        /// </summary>
        public static float FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                if (_fontSize != value)
                {
                    _fontSize = value;
                    AnsiFont = new System.Drawing.Font(AnsiFontName, _fontSize);
                    SetCellSize();
                }
            }
        }

        /// <summary>
        /// A fixed-width character is about 0.6 em wide and its line 1.2 em high. With FontSize 12
        /// the em is 15, which gives cells of 9 by 18.
        /// </summary>
        static void SetCellSize()
        {
            double em = _fontSize * 1.25;
            ColWidth = Math.Ceiling(em * 0.6);
            RowHeight = Math.Ceiling(em * 1.2);
            CellOffsetX = (ColWidth - em * 0.6) / 2;
            CellOffsetY = (RowHeight - em * 1.2) / 2;
            NumeratorOffset = RowHeight * 0.3;
            DenominatorOffset = RowHeight * 0.1;
        }
    }
}
