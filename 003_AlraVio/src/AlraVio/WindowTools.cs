using System.Windows;

namespace Alravio
{
    /// <summary>
    /// Where a new box goes: the cell range selected in the active math box or in the worksheet,
    /// and the box that becomes its parent.
    /// </summary>
    public static class WindowTools
    {
        /// <summary>
        /// True when the active math box or the worksheet holds a selected cell range; rect is
        /// then that range in pixels of box, the range's math box. Without a selection rect is
        /// empty and box is the active math box, or the worksheet when there is none.
        /// </summary>
        public static bool GetSelection(out Rect rect, out Box box)
        {
            rect = new Rect();
            MathBox mb = MathBox.ActualMathBox;
            if (mb == null || !mb.textGrid.Selected)
            {
                mb = Box.Worksheet;
            }
            if (mb != null && mb.textGrid.Selected)
            {
                // The same corners CreateSelection draws: the top left cell's position to the
                // bottom right cell's far edge.
                Point p1 = MathBox.CellPosition(mb.textGrid.selectRect.left, mb.textGrid.selectRect.top);
                Point p2 = MathBox.CellPosition(mb.textGrid.selectRect.right, mb.textGrid.selectRect.bottom);
                rect = new Rect(p1.X, p1.Y, p2.X - p1.X + MathFonts.ColWidth, p2.Y - p1.Y + MathFonts.RowHeight);
                box = mb;
                return true;
            }
            if (MathBox.ActualMathBox != null)
            {
                box = MathBox.ActualMathBox;
            }
            else
            {
                box = Box.Worksheet;
            }
            return false;
        }

        /// <summary>
        /// Places a microphone box at the selection, or at 40,40 of the active box, in its
        /// minimum size.
        /// </summary>
        public static void NewMicrophoneBox()
        {
            Rect pos;
            Box box;
            if (!GetSelection(out pos, out box))
            {
                pos = new Rect();
                pos.X = 40;
                pos.Y = 40;
            }
            MicrophoneBox microphone = new MicrophoneBox(pos.X, pos.Y, box);
            microphone.FrameWidth = MicrophoneBox.minBoxWidth;
            microphone.FrameHeight = MicrophoneBox.minBoxHeight;
            microphone.AddBox();
            microphone.Visibility = Visibility.Visible;
            Box.Worksheet.RemoveSelection();
        }
    }
}
