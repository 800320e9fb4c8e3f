using System.Windows;

namespace Alravio
{
    /// <summary>
    /// A block of grid cells given by its first and last column and row, both inclusive, so a
    /// single cell has Width and Height 1. A value type: copies are independent, and methods that
    /// change the caller's rectangle take it by ref.
    /// </summary>
    public struct RedRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        /// <summary>
        /// Number of columns, e.g. columns 2 to 4 give 3.
        /// </summary>
        public int Width
        {
            get { return right - left + 1; }
        }

        /// <summary>
        /// Number of rows; a three-row selection spans rows 0 to 2.
        /// </summary>
        public int Height
        {
            get { return bottom - top + 1; }
        }

        public Point LeftTop
        {
            get { return new Point(left, top); }
        }

        public Point RightButton
        {
            get { return new Point(right, bottom); }
        }

        /// <summary>
        /// The cell range as MathBox.WriteRect reads it: Left/Top are the first cell and
        /// Right/Bottom the last one.
        /// </summary>
        public Rect Rect
        {
            get { return new Rect(LeftTop, RightButton); }
        }
    }
}
