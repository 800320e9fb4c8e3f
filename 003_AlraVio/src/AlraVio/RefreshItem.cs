using System.Windows;

namespace Alravio
{
    /// <summary>
    /// One entry of MathBox.RefreshList: a cell (col, row) or a range of cells whose Left/Top and
    /// Right/Bottom are the first and last cell, both inclusive.
    /// </summary>
    public class RefreshItem
    {
        public RefreshMode Mode { get; set; }
        public Point Cell { get; }
        public Rect Range { get; }

        public RefreshItem(int col, int row)
        {
            Mode = RefreshMode.Cell;
            Cell = new Point(col, row);
        }

        public RefreshItem(Point leftTop, Point rightBottom)
        {
            Mode = RefreshMode.Range;
            Range = new Rect(leftTop, rightBottom);
        }

        public RefreshItem(Rect range)
        {
            Mode = RefreshMode.Range;
            Range = range;
        }
    }
}
