/*
 * Keeps one linear undo/redo history for box moves, resizes, worksheet row inserts and deletes,
 * and box content snapshots. Index splits UndoList: entries below it can be undone, and entries
 * from it onward can be redone. Store inserts at Index, advances it and discards the redo tail,
 * freeing the boxes of discarded NewBox entries. Undo steps back and applies that entry, and Redo
 * applies the entry at Index and steps forward. Each entry swaps the box's current state with what
 * it holds, so one entry serves both directions. Signal drops the entries of a freed box and
 * repositions Index.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Alravio
{
    /// <summary>
    /// One history entry. Which fields are used depends on Action: Position and Size hold geometry
    /// or a worksheet cursor point, and Stream holds a MathBox snapshot. Id still identifies the
    /// entry after list positions shift.
    /// </summary>
    public class UndoXItem
    {
        public Box Box { get; set; }
        public UndoAction Action { get; set; }
        public System.IO.Stream Stream { get; set; }
        public Point Position { get; set; }
        public Size Size { get; set; }
        public int Id { get; set; }
    }
    public static class UndoX
    {
        static List<UndoXItem> UndoList = new List<UndoXItem>();
        /// <summary>
        /// Count of undoable entries. It is also where Store inserts and which entry Redo applies
        /// next.
        /// </summary>
        static int Index { get; set; } = 0;

        public static bool CanUndo { get { return Index > 0; } }
        public static bool CanRedo { get { return Index < UndoList.Count; } }
        /// <summary>
        /// While this is nonzero, Store records nothing.
        /// </summary>
        public static int CanStore { get; set; } = 0;

        /// <summary>
        /// While true, Signal ignores every call.
        /// </summary>
        public static bool BlockSignal { get; set; } = false;

        static int _Id = 1;
        /// <summary>
        /// Pre-increments on each read, so ids are unique and rising; the first entry gets 2.
        /// </summary>
        static int IdCnt { get => ++_Id; }

        public static void Clear()
        {
            UndoList.Clear();
            Index = 0;
            CanStore = 0;
        }

        /// <summary>
        /// Moves the newest undoable entry into the redo range without deleting it. The next Store
        /// then drops it with the rest of the redo tail.
        /// </summary>
        public static void RemoveLastItem()
        {
            --Index;
        }

        public static void Undo()
        {
            if (CanUndo)
            {
                // Decrement first: Index points past the last undoable entry, so the entry to undo
                // sits at Index - 1.
                --Index;
                Point p;
                Size s;
                Box b;
                UndoXItem item = UndoList[Index];

                switch (item.Action)
                {
                    case UndoAction.Move:
                        // The current position is captured before the stored one is applied, then
                        // written back into the entry, so a later Redo moves the box back.
                        p = new Point(item.Box.FrameLeft, item.Box.FrameTop);
                        item.Box.FrameLeft = item.Position.X;
                        item.Box.FrameTop = item.Position.Y;
                        item.Position = p;
                        break;

                    case UndoAction.Resize:
                        p = new Point(item.Box.FrameLeft, item.Box.FrameTop);
                        s = new Size(item.Box.FrameWidth, item.Box.FrameHeight);
                        item.Box.FrameLeft = item.Position.X;
                        item.Box.FrameTop = item.Position.Y;
                        item.Box.FrameWidth = item.Size.Width;
                        item.Box.FrameHeight = item.Size.Height;
                        item.Position = p;
                        item.Size = s;
                        break;

                    // Undoing an inserted row shifts every box (except the worksheet) whose top
                    // lies below the cursor cell's pixel position up by one row height and lowers
                    // its row number by one. For example, with RowHeight 20 and the cursor row at
                    // 100, a box at top 140 goes to 120.
                    case UndoAction.InsertRow:
                        Box.Worksheet.textGrid.SetCursorPosition(item.Position);
                        p = MathBox.CellPosition(TextGrid.WorksheetCursorCol, TextGrid.WorksheetCursorRow);
                        for (b = Box.BoxList; b != null; b = b.next)
                        {
                            if (b.FrameTop > p.Y && b != Box.Worksheet)
                            {
                                b.FrameTop -= MathFonts.RowHeight;
                                if (b is MathBox)
                                    (b as MathBox).textGrid.MathBoxRowPosition -= 1;
                            }
                        }
                        break;

                    // Undoing a deleted row is the reverse: boxes below the cursor cell move down
                    // one row height and their row number rises by one.
                    case UndoAction.DeleteRow:
                        Box.Worksheet.textGrid.SetCursorPosition(item.Position);
                        p = MathBox.CellPosition(TextGrid.WorksheetCursorCol, TextGrid.WorksheetCursorRow);
                        for (b = Box.BoxList; b != null; b = b.next)
                        {
                            if (b.FrameTop > p.Y && b != Box.Worksheet)
                            {
                                b.FrameTop += MathFonts.RowHeight;
                                if (b is MathBox)
                                    (b as MathBox).textGrid.MathBoxRowPosition += 1;
                            }
                        }
                        break;

                    // Restore and NewBox swap content. The box's current data goes into a fresh
                    // stream, the stored snapshot is loaded, and the fresh stream replaces the
                    // stored one so Redo can load it back.
                    case UndoAction.Restore:
                    case UndoAction.NewBox:
                        (item.Box as MathBox).IsCursorVisible = false;

                        MemoryStream mem = new MemoryStream();
                        Alravio.Store.SaveMathData(item.Box as MathBox, mem);
                        // Undoing a creation hides the box and marks it HoldEmpty instead of
                        // freeing it, so Redo can show it again.
                        if (item.Action == UndoAction.NewBox)
                        {
                            (item.Box as MathBox).HoldEmpty = true;
                            item.Box.Visibility = Visibility.Hidden;
                        }
                        // The stream was written or read earlier, so it is rewound before loading.
                        item.Stream.Position = 0;
                        (item.Box as MathBox).textGrid.RemoveGridVisuals();
                        Alravio.Store.LoadMathData(item.Stream, true, item.Box as MathBox, false);
                        (item.Box as MathBox).RefreshMathBox();
                        item.Stream = mem;
                        // The restored box becomes the active box, with its focus frame shown and
                        // its selection cleared.
                        Box.ActualBox = item.Box;
                        (item.Box as MathBox).IsFocusFrameVisible = true;
                        (item.Box as MathBox).textGrid.ClearSelection();

                        (item.Box as MathBox).IsCursorVisible = true;
                        break;
                }
            }
        }

        public static void Redo()
        {
            if (CanRedo)
            {
                Point p;
                Size s;
                Box b;
                // No decrement here: the entry at Index is the first redoable one, and Index
                // advances only after it is applied.
                UndoXItem item = UndoList[Index];

                switch (item.Action)
                {
                    case UndoAction.Move:
                        p = new Point(item.Box.FrameLeft, item.Box.FrameTop);
                        item.Box.FrameLeft = item.Position.X;
                        item.Box.FrameTop = item.Position.Y;
                        item.Position = p;
                        break;

                    case UndoAction.Resize:
                        p = new Point(item.Box.FrameLeft, item.Box.FrameTop);
                        s = new Size(item.Box.FrameWidth, item.Box.FrameHeight);
                        item.Box.FrameLeft = item.Position.X;
                        item.Box.FrameTop = item.Position.Y;
                        item.Box.FrameWidth = item.Size.Width;
                        item.Box.FrameHeight = item.Size.Height;
                        item.Position = p;
                        item.Size = s;
                        break;

                    // Redoing a row insert moves boxes below the cursor cell down again, mirroring
                    // the undo case.
                    case UndoAction.InsertRow:
                        Box.Worksheet.textGrid.SetCursorPosition(item.Position);
                        p = MathBox.CellPosition(TextGrid.WorksheetCursorCol, TextGrid.WorksheetCursorRow);
                        for (b = Box.BoxList; b != null; b = b.next)
                        {
                            if (b.FrameTop > p.Y && b != Box.Worksheet)
                            {
                                b.FrameTop += MathFonts.RowHeight;
                                if (b is MathBox)
                                    (b as MathBox).textGrid.MathBoxRowPosition += 1;
                            }
                        }
                        break;

                    // Redoing a row delete moves boxes below the cursor cell back up by one row
                    // height.
                    case UndoAction.DeleteRow:
                        Box.Worksheet.textGrid.SetCursorPosition(item.Position);
                        p = MathBox.CellPosition(TextGrid.WorksheetCursorCol, TextGrid.WorksheetCursorRow);
                        for (b = Box.BoxList; b != null; b = b.next)
                        {
                            if (b.FrameTop > p.Y && b != Box.Worksheet)
                            {
                                b.FrameTop -= MathFonts.RowHeight;
                                if (b is MathBox)
                                    (b as MathBox).textGrid.MathBoxRowPosition -= 1;
                            }
                        }
                        break;

                    case UndoAction.Restore:
                    case UndoAction.NewBox:
                        (item.Box as MathBox).IsCursorVisible = false;

                        MemoryStream mem = new MemoryStream();
                        Alravio.Store.SaveMathData(item.Box as MathBox, mem);
                        // Redoing a creation only makes the box visible again. The content swap
                        // below matches Undo, except that the selection is not cleared.
                        if (item.Action == UndoAction.NewBox)
                        {
                            item.Box.Visibility = Visibility.Visible;
                        }
                        item.Stream.Position = 0;
                        (item.Box as MathBox).textGrid.RemoveGridVisuals();
                        Alravio.Store.LoadMathData(item.Stream, true, item.Box as MathBox, false);
                        (item.Box as MathBox).RefreshMathBox();
                        item.Stream = mem;
                        Box.ActualBox = item.Box;
                        (item.Box as MathBox).IsFocusFrameVisible = true;
                        (item.Box as MathBox).IsCursorVisible = true;
                        break;
                }
                ++Index;
            }
        }

        /// <summary>
        /// The shorter overloads pass zeros for the geometry they do not use.
        /// </summary>
        public static void Store(Box box, UndoAction action)
        {
            Store(box, action, 0, 0, 0, 0);
        }

        public static void Store(Box box, UndoAction action, double x, double y)
        {
            Store(box, action, x, y, 0, 0);
        }

        public static void Store(Box box, UndoAction action, double x, double y, double w, double h)
        {
            if (CanStore != 0)
                return;

            // The new entry is inserted at Index, ahead of any redo entries, which are discarded
            // below.
            UndoList.Insert(Index, new UndoXItem { Box = box, Action = action, Id = IdCnt });

            switch (action)
            {
                case UndoAction.Move:
                    // For Move and Resize, the given x, y (and w, h) are what the first Undo
                    // applies to the box.
                    UndoList[Index].Position = new Point(x, y);
                    break;

                case UndoAction.Resize:
                    UndoList[Index].Size = new Size(w, h);
                    UndoList[Index].Position = new Point(x, y);
                    break;

                // For row actions, Position is the worksheet cursor point that Undo and Redo move
                // the cursor to.
                case UndoAction.InsertRow:
                    UndoList[Index].Position = new Point(x, y);
                    break;

                case UndoAction.DeleteRow:
                    UndoList[Index].Position = new Point(x, y);
                    break;

                case UndoAction.Restore:
                case UndoAction.NewBox:
                    // The box's current content is written into a new stream. For a box that is
                    // not a MathBox the stream stays empty.
                    UndoList[Index].Stream = new MemoryStream();
                    if (box is MathBox)
                    {
                        // If the first redo entry is a NewBox entry, its NewBox status moves to
                        // the new entry and it becomes Non, so the truncation below does not free
                        // its box.
                        if (UndoList.Count > Index + 1 && UndoList[Index + 1].Action == UndoAction.NewBox)
                        {
                            UndoList[Index].Action = UndoAction.NewBox;
                            UndoList[Index + 1].Action = UndoAction.Non;
                        }
                        Alravio.Store.SaveMathData(box as MathBox, UndoList[Index].Stream);
                        TextGrid.NewBoxCreated = false;
                    }
                    break;
            }
            ++Index;
            // delete all actions from redo
            if (UndoList.Count > Index)
            {
                // For each discarded NewBox entry, child boxes other than LabelBoxWpf are moved
                // onto the worksheet, and then the box is freed.
                for (int i = Index; i<UndoList.Count; ++i)
                {
                    if (UndoList[i].Action == UndoAction.NewBox)
                    {
                        // boxes contained will have Workseet as a parant. This is wrong for list boxes
                        // move boxes to grand parent or will disappear
                        for (int n=0; n<UndoList[i].Box.Children.Count; ++n)
                        {
                            object o = UndoList[i].Box.Children[n];
                            if (o is Box)
                            {
                                // Child coordinates are relative to the parent, so the parent's
                                // frame offset is added. A child at 10,5 inside a parent at
                                // 100,200 lands at 110,205.
                                if(!(o is LabelBoxWpf))
                                {
                                    // Removing shifts the later children down, so n is decremented
                                    // to revisit the same index.
                                    UndoList[i].Box.Children.Remove(o as Box);
                                    --n;
                                    (o as Box).FrameLeft += UndoList[i].Box.FrameLeft;
                                    (o as Box).FrameTop += UndoList[i].Box.FrameTop;
                                    Box.Worksheet.Children.Add(o as Box);
                                    // Moved boxes that carry a toolbar get it unanchored.
                                    if (o is RedTextBox)
                                    {
                                        (o as RedTextBox).ToolBox.IsAnchored = false;
                                    } else if(o is ChartBox)
                                    {
                                        (o as ChartBox).ChartToolBar.IsAnchored = false;
                                    } else if(o is ImageBox)
                                    {
                                        (o as ImageBox).ToolBar.IsAnchored = false;
                                    }
                                }
                            }
                        }
                        UndoList[i].Box.FreeBox();
                    }
                }
                // Finally the whole redo tail, from Index to the end, is removed.
                UndoList.RemoveRange(Index, UndoList.Count - Index);
            }
        }

        /// <summary>
        /// Only the Free action is handled; any other action does nothing.
        /// </summary>
        public static void Signal(Box box, UndoAction action)
        {
            bool restored = false;
            int id = 0;

            if (BlockSignal)
                return;

            try
            {
                // Auto Restore on free
                if (action == UndoAction.Free)
                {
                    // With no redo entries, id stays 0 and Index ends at the new count, so every
                    // remaining entry stays undoable.
                    if (UndoList.Count > 0 && Index < UndoList.Count)
                    {
                        // Starting at the first redo entry, the walk steps back past entries of
                        // the freed box. The entry where it stops is remembered by Id, because
                        // removal shifts positions. Stepping past 0 gives -1, and Index then ends at 0.
                        while (Index >= 0 && UndoList[Index].Box == box)
                        {
                            restored = true;
                            --Index;
                            if (Index < 0)
                            {
                                Index = -1;
                                break;
                            }
                        }
                        id = Index < 0 ? -1 : UndoList[Index].Id;
                    }
                    // Every entry of the freed box is removed, whether undoable or redoable.
                    UndoList.RemoveAll(item => item.Box == box);

                    if (id == 0)
                    {
                        Index = UndoList.Count;
                    }
                    else if (id < 0)
                    {
                        Index = 0;
                    }
                    else
                    {
                        // Index becomes the remembered entry's new position, plus one if the walk
                        // moved. With [A, B(freed), C(freed)] and Index 2 the walk stops at A, and
                        // after removal Index ends at 1. With [A, B, C(freed)] and Index 1 nothing
                        // is walked, and B stays the first redo entry.
                        int i = UndoList.FindIndex(item => item.Id == id);
                        Index = Index - (Index - i);
                        if (restored)
                            ++Index;
                    }
                }

            } catch (System.Exception ex)
            {
                // Any exception is reported in the status text, and the whole history is cleared.
                MainWindow.StatusText = "Unexpected undo error: " + ex.Message;
                Clear();
            }
        }
    }
}
