/*
 * Keeps a snapshot of a selected rectangle of TextGrid cells together with a Unicode text form
 * placed on the Windows clipboard, and pastes either one back into a grid. MathCopy widens the
 * selection through ResizeSelection, snapshots the cells with Store into the shared static CbText
 * array, and builds text that marks superscript runs with ^( ), subscripts with ˅ and root
 * contents with parentheses. It then sets the clipboard and records the same string in ClipString.
 * InternData compares the clipboard's current text to ClipString. When they match, MathPaste
 * copies the stored cells; otherwise it types the plain clipboard text character by character
 * through InitChar. Most paste paths switch insert mode (Mode.InsertMode or
 * Settings.Default.InsertMode) for the duration and put the saved value back afterwards.
 */
using System;

using WindowsClipboard = System.Windows.Clipboard;

using System.Windows;
using NorbeNo.Properties;

namespace Alravio
{
    public static class CrabClipboard
    {
        /// <summary>
        /// Flag masks tested against stored cell flags in PasteInternText. The first three choose
        /// how a stored cell is replayed; PasteFlagMask and ScriptFlagMask limit which stored flags
        /// are carried onto pasted cells.
        /// </summary>
        private const CharFlagSet TExtCharBlock = (CharFlagSet)16384;
        private const CharFlagSet TBracketBlock = (CharFlagSet)8192;
        private const CharFlagSet TSlashBlock = (CharFlagSet)2;
        private const CharFlagSet PasteFlagMask = (CharFlagSet)59139;
        private const CharFlagSet ScriptFlagMask = (CharFlagSet)769;

        /// <summary>
        /// Stored cells indexed [column, row], with [0,0] being the selection's top-left cell. A
        /// new array is allocated on every Store, and it is read by the paste routines.
        /// </summary>
        private static TChar[,] CbText;

        private static bool _IsValid = false;

        /// <summary>
        /// Width and height of the stored block, used as loop bounds by Clear and PasteInternText.
        /// Init zeroes them but keeps CbText, so ClipCols and ClipRows still report the array's own
        /// size after Init.
        /// </summary>
        private static int arrayWidth = 0;
        private static int arrayHeight = 0;

        /// <summary>
        /// Text last written to the clipboard by MathCopy, or empty after a copy error. It serves
        /// as the marker InternData compares against.
        /// </summary>
        public static string ClipString { get; set; }

        /// <summary>
        /// True only when the clipboard holds Unicode text equal to ClipString. If another program
        /// has replaced the clipboard since the last MathCopy, the stored cells are ignored and
        /// pastes use the plain text instead.
        /// </summary>
        public static bool InternData
        {
            get
            {
                if (WindowsClipboard.ContainsData(DataFormats.UnicodeText))
                    return ClipString == (string)WindowsClipboard.GetData(DataFormats.UnicodeText);
                else
                    return false;
            }
        }

        public static int ClipCols
        {
            // The upper bound of dimension 0 plus one is the column count; for example, a 5×3
            // array gives 5.
            get { return CbText.GetUpperBound(0) + 1; }
        }

        public static int ClipRows
        {
            get { return CbText.GetUpperBound(1) + 1; }
        }

        /// <summary>
        /// A single-row clip can be inserted at any position. A three-row clip is allowed only on
        /// the middle row 1 or in a single-line grid, which MathPaste then converts. Any other
        /// height, for example 2, returns false, as does a clipboard not written by MathCopy.
        /// </summary>
        public static bool CanMathInsert(TextGrid tg)
        {
            if (InternData)
            {
                return ((ClipRows == 1) ||
                        ((tg.actRow == 1 || !tg.IsMultiLine)
                         && ClipRows == 3));
            }
            else
                return false;
        }

        public static bool IsValid
        {
            get { return _IsValid; }
        }

        /// <summary>
        /// The cells are reset before Init runs, because the loops use arrayWidth and arrayHeight,
        /// which Init sets to zero.
        /// </summary>
        public static void Clear()
        {
            for (int col = 0; col < arrayWidth; col++)
            {
                for (int row = 0; row < arrayHeight; row++)
                {
                    CbText[col, row] = new TChar();
                }
            }

            Init();
        }

        public static void Init()
        {
            arrayWidth = 0;
            arrayHeight = 0;
            _IsValid = false;
        }

        /// <summary>
        /// Works in two passes. The first pass grows the grid by a row or column whenever a target
        /// falls past highRow or highCol. It aborts with a beep and a status message before writing
        /// anything if any target cell has a nonzero dblChar or rootBase. Rows and columns appended
        /// before such an abort stay in the grid.
        /// </summary>
        public static void PasteInternText(TextGrid tg, int aCol, int aRow)
        {
            int tmpCol = 0;
            int tmpRow = 0;
            int backRet = 0;
            bool extra = false;

            for (int row = 0; row < arrayHeight; row++)
            {
                tmpRow = aRow + row;
                for (int col = 0; col < arrayWidth; col++)
                {
                    tmpCol = aCol + col;

                    // check if not enough rows
                    if (tmpRow > tg.highRow)
                        tg.AppendRow();

                    // check if not enough columns
                    if (tmpCol > tg.highCol)
                        tg.AppendCol();

                    // Target cells holding a double character or belonging to a root count as
                    // occupied.
                    if ((tg.textCell[tmpCol, tmpRow].dblChar != 0) ||
                        (tg.rootInfo[tmpCol, tmpRow].rootBase != 0))
                    {
                        MainWindow.StatusText = "Not enough space for paste operation";
                        Console.Beep();
                        return;
                    }
                }
            }

            // Hier muss noch der Insert-Modus deaktiviert werden, da die Zeichen später eingefügt werden.
            // Die Symbole für das Klammerteil und die Brüche können jedoch nur durch einen InitChar-Aufruf im Einfügemodus
            // erfolgen. Alle anderen Zeichen werden ohne die Einfügeoperation gelesen.
            ResetCharModes(tg);
            // The setting is saved here and written back after the second pass.
            var insertMode = Settings.Default.InsertMode;
            Settings.Default.InsertMode = false;
            for (int row = 0; row < arrayHeight; row++)
            {
                tmpRow = aRow + row;
                for (int col = 0; col < arrayWidth; col++)
                {
                    tmpCol = aCol + col;

                    // Cells carrying TExtCharBlock are skipped completely.
                    if ((TExtCharBlock & CbText[col, row].flags) == 0)
                    {
                        // Bracket cells are rebuilt from three vertically adjacent stored
                        // characters (above, this one, below). This only happens on rows that have
                        // a neighbour on both sides; for example, with arrayHeight 3 only row 1
                        // qualifies.
                        if ((TBracketBlock & CbText[col, row].flags) != 0)
                        {
                            if (!((row == 0) || (row > arrayHeight - 2)))
                            {
                                if (tg.InitBracket(CbText[col, row - 1].baseChar,
                                                    CbText[col, row + 0].baseChar,
                                                    CbText[col, row + 1].baseChar, tmpCol, tmpRow))
                                    extra = true;
                            }
                        }
                        else if ((TSlashBlock & CbText[col, row].flags) != 0)
                        {
                            // Recreates the fraction bar at the target position instead of copying
                            // the cell's character.
                            if (tg.WriteSlash(tmpCol, tmpRow,
                                              ref backRet, true))
                                extra = true;
                        }
                        else if (CbText[col, row].baseChar == 'ô')
                        {
                            if (!((row == 0) || (row > arrayHeight - 2)) &&
                                tg.InitBracket(CbText[col, row - 1].baseChar,
                                                CbText[col, row + 0].baseChar,
                                                CbText[col, row + 1].baseChar, tmpCol, tmpRow))
                                extra = true;
                        }
                        else
                        {
                            // A stored space is turned into '\0' in CbText itself, so the blank is
                            // written as an empty cell.
                            if (CbText[col, row].baseChar == ' ')
                                CbText[col, row].baseChar = '\0';

                            if (tg.InitChar(CbText[col, row].baseChar, tmpCol, tmpRow, out backRet, true))
                                extra = true;
                        }

                        // extra is never reset inside the loops. Once any write succeeds, each
                        // later processed cell also receives the stored flags filtered by
                        // PasteFlagMask, ORed onto the flags already there.
                        if (extra)
                            tg.textCell[tmpCol, tmpRow].flags = (CbText[col, row].flags & PasteFlagMask)
                                | tg.textCell[tmpCol, tmpRow].flags;
                    }
                }
            }

            Settings.Default.InsertMode = insertMode;
        }

        /// <summary>
        /// The cell under the cursor must be empty ('\0'). Otherwise the method beeps, shows a
        /// status message, sets Mode.InsertMode back to the caller's saved value and repaints, so a
        /// caller that returns on false leaves insert mode restored.
        /// </summary>
        private static bool IsSpaceForPaste(TextGrid tg, bool mode)
        {
            if (tg.textCell[tg.actCol, tg.actRow].baseChar != '\0')
            {
                Console.Beep();
                MainWindow.StatusText = "No space for paste";
                Mode.InsertMode = mode;
                tg.ExecRepaint();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks InternData first, so stored cells are used only while the clipboard still holds
        /// the text MathCopy produced; external text takes the second branch.
        /// </summary>
        public static void MathPaste(TextGrid tg, int aCol, int aRow)
        {
            string clipText = "";

            if (InternData)
            {
                if (CanMathInsert(tg))
                {
                    // An undo snapshot is taken before any change, so the catch below can roll the
                    // whole paste back with UndoX.Undo.
                    UndoX.Store(tg.mathBox, UndoAction.Restore);
                    try
                    {
                        // Single-row clip: each stored character is typed at the cursor in insert
                        // mode, carrying over only the flags in ScriptFlagMask. The loop stops at
                        // the first character InitChar rejects.
                        if (ClipRows == 1)
                        {
                            bool oldInsertMode = Mode.InsertMode;
                            Mode.InsertMode = true;

                            for (int col = 0; col < ClipCols; col++)
                            {
                                char ch = CbText[col, 0].baseChar;

                                int retCol;

                                if (!tg.InitChar(ch, tg.actCol, tg.actRow, out retCol, true))
                                    break;

                                tg.textCell[tg.actCol, tg.actRow].flags |= (CbText[col, 0].flags & ScriptFlagMask);
                                tg.IncCursor();
                            }
                            Mode.InsertMode = oldInsertMode;
                        }
                        else
                            if (ClipRows == 3 && (tg.actRow == 1 || !tg.IsMultiLine))
                            {
                                // A single-line grid is made multiline and a row is appended
                                // before the three stored rows are written into rows 0 to 2.
                                if (!tg.IsMultiLine)
                                {
                                    tg.MakeMultiLine();
                                    tg.AppendRow();
                                }

                                // ClipCols columns are inserted first to open room. The stored
                                // cells are then assigned directly at aCol on rows 0 to 2, and the
                                // cursor ends on the middle row.
                                for (int x = 0; x < ClipCols; x++)
                                    tg.InsertCol();

                                for (int col = 0; col < ClipCols; col++)
                                    for (int row = 0; row < ClipRows; row++)
                                        tg.textCell[aCol + col, row] = CbText[col, row];

                                tg.actRow = 1;
                            }
                    }
                    catch (Exception) { UndoX.Undo(); }
                }
                else
                    Console.Beep();
            }
            else
            {
                // Only Unicode text is accepted; anything else beeps and leaves the grid
                // untouched.
                if (WindowsClipboard.ContainsData(DataFormats.UnicodeText))
                    clipText = (string)WindowsClipboard.GetData(DataFormats.UnicodeText);
                else
                {
                    Console.Beep();
                    return;
                }

                // Text with a line break is refused, because this branch types into a single row.
                if (clipText.IndexOf('\n') >= 0)
                {
                    Console.Beep();
                    return;
                }

                bool oldInsertMode1 = Mode.InsertMode;

                Mode.InsertMode = true;

                foreach (char ch in clipText)
                {
                    char c = ch;

                    // Spaces, tabs and other control characters all become empty cells.
                    if (c <= ' ')
                        c = '\0';

                    int retCol;

                    if (!tg.InitChar(c, tg.actCol, tg.actRow, out retCol, true))
                        break;

                    tg.IncCursor();
                }
                Mode.InsertMode = oldInsertMode1;
            }
        }

        /// <summary>
        /// Rectangles of height 1 or 3 are handled; any other height leaves the grid unchanged. For
        /// height 1, the cursor is placed at the rectangle's top-left, and the delete pair runs
        /// once per selected column at that fixed cursor position.
        /// </summary>
        public static void MathDeleteSelection(TextGrid tg, RedRect rect)
        {
            if (rect.Height == 1)
            {
                tg.actCol = rect.left;
                tg.actRow = rect.top;
                for (int col = rect.left; col <= rect.right; col++)
                {
                    tg.FastDeleteChar();
                    tg.DeleteCol();
                }
                tg.ResizeBox();
            }
            else
            {
                if (rect.Height == 3)
                {
                    // A three-row deletion always spans rows 0 to 2 with the cursor on the middle
                    // row.
                    rect.top = 0;
                    rect.bottom = 2;

                    tg.actRow = 1;
                    tg.actCol = rect.left;
                    for (int col = rect.left; col <= rect.right; col++)
                    {
                        // Falls eine zu löschende Spalte der Bruchstrich ist, muss auch noch die Spalte mit
                        // der vollständigen Division berücksichtigt werden.
                        if ((tg.textCell[tg.actCol, 1].flags & CharFlagSet.Slash) != 0)
                        {
                            // rect.right is reread on every pass, so widening it extends the loop.
                            // col - tg.actCol counts the columns already removed, which converts
                            // the slash end found in the shrunken grid back into original column
                            // numbers. For example, with the cursor at 4, col at 6 and the slash
                            // ending at 7, tmp becomes 9.
                            int tmp = tg.FindSlashEnd(tg.actCol, 1) + (col - tg.actCol);
                            rect.right = Math.Max(rect.right, tmp);
                        }

                        tg.FastDeleteChar();
                        tg.DeleteCol();
                    }
                    tg.ResizeBox();

                    tg.mathBox.Refresh();
                }
            }
        }

        /// <summary>
        /// Rebuilds grid content from clipboard text in the notation MathCopy writes, in overwrite
        /// mode. A newline returns to the start column on the next row, appending rows as needed.
        /// Carriage returns are ignored, '^' starts a superscript group, '˅' marks the next
        /// character as subscript, and parentheses are tracked to rebuild roots.
        /// </summary>
        public static void XXXMathPaste(TextGrid tg, int aCol, int aRow)
        {
            // One entry per open '('. It holds the cursor column where a root's content starts, or
            // -1 for an ordinary parenthesis.
            int[] stack = new int[32];
            int sp = 0;

            int backCol = aCol;
            int backRow = aRow;

            bool result = true;
            int ret = 0;
            bool gotSomething = false;

            // -1 means no superscript. The value is 0 right after '^', rises with each '(' and
            // falls with each ')', and drops to -1 when the group closes. The '(' right after '^'
            // and its matching ')' are consumed, not drawn; for "x^(2)", x is plain, 2 gets Super,
            // and the depth ends at -1.
            int superscriptDepth = -1;

            bool nextIsSubscript = false;

            bool oldInsertMode = Mode.InsertMode;

            Mode.InsertMode = false;

            var d = WindowsClipboard.GetDataObject();
            var s = "";

            if (WindowsClipboard.ContainsData(DataFormats.UnicodeText))
            {
                s = (string)WindowsClipboard.GetData(DataFormats.UnicodeText);
            }

            if (WindowsClipboard.ContainsText())
            {
                s = WindowsClipboard.GetText();
                // aCol0 is the column each new line returns to; aRow0 tracks the current target
                // row.
                int aCol0 = tg.actCol, aRow0 = tg.actRow;

                if (!result)
                {
                    Console.Beep();
                    MainWindow.StatusText = "No space for paste";
                    Mode.InsertMode = oldInsertMode;
                    return;
                }

                for (int i = 0; i < s.Length; i++)
                {
                    if (!result)
                        break;
                    switch (s[i])
                    {
                        // newLine
                        case (char)10:
                            tg.actCol = aCol0;
                            aRow0++;
                            tg.actRow = aRow0;

                            if (tg.actRow > tg.highRow) tg.AppendRow();
                            break;

                        // carriageReturn
                        case (char)13:
                            break;

                        // space
                        case (char)32:
                            if (!IsSpaceForPaste(tg, oldInsertMode))
                                return;

                            result = tg.InitChar('\0', tg.actCol, tg.actRow, out ret, true);
                            tg.IncCursor();
                            break;

                        // circumflex
                        case '^':
                            superscriptDepth = 0;
                            break;

                        // modifier letter down arrowhead
                        case '˅':
                            nextIsSubscript = true;
                            break;

                        default:
                            // A '(' directly after '√' records the current column and is not
                            // drawn. Other '(' push -1 and are written as ordinary characters.
                            if (s[i] == '(')
                            {
                                if (i > 0 && s[i - 1] == '√')
                                {
                                    gotSomething = true;
                                    stack[sp] = tg.actCol;
                                }
                                else
                                    stack[sp] = -1;
                                sp++;

                                if (superscriptDepth >= 0)
                                {
                                    if (superscriptDepth == 0)
                                        gotSomething = true;
                                    ++superscriptDepth;
                                }
                            }
                            else
                                if (s[i] == ')')
                                {
                                    // Popping an entry of -1 leaves gotSomething false, so the ')'
                                    // is written as a character.
                                    if (sp > 0)
                                        sp--;

                                    if (stack[sp] >= 0)
                                    {
                                        int stackAt = tg.actCol;
                                        bool withSlash = false;

                                        // For a root, the span runs from the column before its
                                        // content (the root sign's column) to the column before
                                        // the cursor. If a fraction bar lies in that span, it
                                        // grows to three rows, and the span is passed to
                                        // SelectHandler before the cursor returns to where the ')'
                                        // was read.
                                        tg.actCol = stack[sp] - 1;

                                        RedRect rect = new RedRect { left = stack[sp] - 1, right = stackAt - 1 };

                                        if (rect.left >= 0)
                                        {
                                            for (int col = rect.left; col < rect.right; col++)
                                            {
                                                if ((tg.textCell[col, tg.actRow].flags & CharFlagSet.Slash) != 0)
                                                {
                                                    rect.top = tg.actRow - 1;
                                                    rect.bottom = tg.actRow + 1;

                                                    withSlash = true;
                                                    break;
                                                }
                                            }

                                            if (!withSlash)
                                            {
                                                rect.top = tg.actRow;
                                                rect.bottom = tg.actRow;
                                            }
                                            gotSomething = true;

                                            tg.SetSelection(rect);

                                            tg.SelectHandler();
                                            tg.ResetSelection();
                                        }
                                        tg.actCol = stackAt;
                                    }

                                    if (superscriptDepth >= 0)
                                    {
                                        if (superscriptDepth == 1)
                                            gotSomething = true;
                                        --superscriptDepth;
                                        if (superscriptDepth == 0)
                                            --superscriptDepth;
                                    }
                                }

                            #region Forward

                            // Characters not consumed above are converted with CX.UniCharToTChar.
                            // Special base characters become fraction bars or whole braces built
                            // from fixed codes; the separate brace segment characters are dropped,
                            // since InitBracket draws the whole brace.
                            if (!gotSomething)
                            {
                                TChar t = CX.UniCharToTChar(s[i]);

                                switch (t.baseChar)
                                {
                                    case '¾': // Special slash
                                        if (!IsSpaceForPaste(tg, oldInsertMode))
                                            return;

                                        result = tg.WriteSlash(tg.actCol, tg.actRow, ref ret, false);
                                        break;


                                    case 'ê': // Special Underbrace
                                        if (!IsSpaceForPaste(tg, oldInsertMode))
                                            return;

                                        result = tg.InitBracket(233, 234, 235,
                                                              tg.actCol, tg.actRow);
                                        break;


                                    case 'ú': // Special Upperbrace
                                        if (!IsSpaceForPaste(tg, oldInsertMode))
                                            return;

                                        result = tg.InitBracket(249, 250, 251,
                                                              tg.actCol, tg.actRow);
                                        break;

                                    case 'é': //Special bracket upper, middle and lower segment
                                    case 'ë':
                                    case 'ù':
                                    case 'û':
                                        break;


                                    // This character is written as '¦' with the Symbol flag added.
                                    case 'ƒ':
                                        if (!IsSpaceForPaste(tg, oldInsertMode))
                                            return;

                                        result = tg.InitChar('¦', tg.actCol, tg.actRow, out ret, true);
                                        tg.textCell[tg.actCol, tg.actRow].flags |= t.flags | CharFlagSet.Symbol;
                                        tg.IncCursor();
                                        break;

                                    default:
                                        if (!IsSpaceForPaste(tg, oldInsertMode))
                                            return;

                                        result = tg.InitChar(t.baseChar, tg.actCol, tg.actRow, out ret, true);
                                        tg.textCell[tg.actCol, tg.actRow].flags |= t.flags;
                                        if (superscriptDepth >= 0)
                                            tg.textCell[tg.actCol, tg.actRow].flags |= CharFlagSet.Super;
                                        if (nextIsSubscript)
                                        {
                                            tg.textCell[tg.actCol, tg.actRow].flags |= CharFlagSet.Sub;
                                            nextIsSubscript = false;
                                        }
                                        tg.IncCursor();
                                        break;
                                }
                            }
                            #endregion
                            // Cleared for each character, so consuming one character never
                            // suppresses the next.
                            gotSomething = false;
                            break;
                    }
                }
                TextGrid.NewBoxCreated = false;
            }
            Mode.InsertMode = oldInsertMode;

            // Queues a repaint of the area between the starting position and the final cursor.
            tg.mathBox.RefreshList.Add(new RefreshItem(new Rect(backCol, backRow, tg.actCol - backCol, tg.actRow - backRow)));
        }

        /// <summary>
        /// Turns off an active subscript or superscript keyboard mode through the window's toggle
        /// handlers.
        /// </summary>
        private static void ResetCharModes(TextGrid tg)
        {
            if (MathKeyboard.SubMode)
                MainWindow.SetSubScript(null, null);
            if (MathKeyboard.SuperMode)
                MainWindow.SetSuperScrip(null, null);
        }

        /// <summary>
        /// Allocates a new Width×Height array and copies cell by cell from (left, top), so
        /// CbText[0,0] is the selection's top-left cell. Every Store replaces the previous snapshot
        /// and marks it valid.
        /// </summary>
        public static void Store(TextGrid tg, RedRect selection)
        {
            arrayWidth = selection.Width;
            arrayHeight = selection.Height;

            CbText = new TChar[arrayWidth, arrayHeight];

            int tmpRow;

            int tmpCol = selection.left;
            for (int col = 0; col < arrayWidth; col++)
            {
                tmpRow = selection.top;
                for (int row = 0; row < arrayHeight; row++)
                {
                    CbText[col, row] = tg.textCell[tmpCol, tmpRow];
                    tmpRow++;
                }
                tmpCol++;
            }
            _IsValid = true;
        }

        /// <summary>
        /// Widens a selection so fractions are taken whole. A single-row selection that touches a
        /// fraction bar becomes rows 0 to 2 and extends right to that fraction's end. A multi-row
        /// selection is allowed only in a multiline grid and is always forced to rows 0 to 2.
        /// Returns false only for a multi-row selection in a single-line grid, and callers then
        /// abort.
        /// </summary>
        public static bool ResizeSelection(TextGrid tg, ref RedRect rect)
        {
            if (rect.Height == 1)
            {
                int col = rect.left;
                while (col <= rect.right)
                {
                    // Falls eine zu löschende Spalte der Bruchstrich ist, muss auch noch die Spalte mit
                    // der vollständigen Division berücksichtigt werden.
                    if ((tg.textCell[col, rect.top].flags & CharFlagSet.Slash) != 0)
                    {
                        rect.top = 0;
                        rect.bottom = 2;
                        // col jumps to the fraction's end, so the columns inside it are not
                        // scanned again.
                        int tmp = tg.FindSlashEnd(col, 1);
                        col = Math.Max(col, tmp);
                        rect.right = Math.Max(rect.right, tmp);
                    }
                    col++;
                }
                tg.SetSelection(rect);
                tg.mathBox.Refresh();
                return true;
            }
            //Eine Selektion im oberen oder unteren Zeilenbereich wird nicht zugelassen
            else
            {
                if (tg.IsMultiLine)
                {
                    rect.top = 0;
                    rect.bottom = 2;
                    int col = rect.left;
                    while (col <= rect.right)
                    {
                        // Falls eine zu löschende Spalte der Bruchstrich ist, muss auch noch die Spalte mit
                        // der vollständigen Division berücksichtigt werden.
                        if ((tg.textCell[col, 1].flags & CharFlagSet.Slash) != 0)
                        {
                            col = Math.Max(col, tg.FindSlashEnd(col, 1));
                            rect.right = Math.Max(rect.right, col);
                        }
                        col++;
                    }
                    tg.SetSelection(rect);
                    tg.mathBox.Refresh();
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// carret is true while a "^(" superscript group is open in the output. stack holds the row
        /// of each open root parenthesis.
        /// </summary>
        public static void MathCopy(TextGrid tg, ref RedRect selection)
        {
            bool carret = false;
            int[] stack = new int[10];
            int sp = 0;

            if (!tg.Selected)
                return;

            // The selection is widened before Store runs, so the snapshot and the text cover the
            // same cells.
            if (!ResizeSelection(tg, ref selection))
                return;

            try
            {
                Store(tg, selection);

                string s = "";

                for (int row = selection.top; row <= selection.bottom; row++)
                {
                    for (int col = selection.left; col <= selection.right; col++)
                    {
                        char c = CX.TCharToUniChar(tg.textCell[col, row]);

                        if ((tg.textCell[col, row].flags & CharFlagSet.Super) != 0)
                        {
                            if (!carret)
                            {
                                // "^(" opens only when the conversion returned the base character
                                // unchanged, and a non-superscript cell closes the group with ')'.
                                if (tg.textCell[col, row].baseChar == c)
                                {
                                    s += "^(";
                                    carret = true;
                                }
                            }
                        }
                        else
                        {
                            if (carret)
                            {
                                s += ')';
                                carret = false;
                            }
                        }

                        if ((tg.textCell[col, row].flags & CharFlagSet.Sub) != 0)
                            s += "˅";

                        s += c;

                        switch (tg.textCell[col, row].baseChar)
                        {
                            // After a root sign, '(' is written and the row is pushed so the
                            // matching ')' can be emitted where the root ends.
                            case 'Ö':
                            case '√':
                                s += "(";
                                stack[sp] = row;
                                sp++;
                                break;

                            case '¦':
                                s += "ƒ";
                                break;
                        }
                        
                        if (col > 0)
                        {
                            // A root closes at highCol or where a calcFlags bit set in this column
                            // is clear in the next one. For example, 110 here and 010 next gives
                            // (100) & 110 = 100, so it closes. The col > 0 guard means column 0
                            // never closes a root.
                            if (col == tg.highCol ||
                                ((tg.rootInfo[col, row].calcFlags ^ tg.rootInfo[col + 1, row].calcFlags) &
                                tg.rootInfo[col, row].calcFlags) != 0)
                            {
                                if (sp > 0 && stack[sp - 1] == row)
                                {
                                    s += ")";
                                    sp--;
                                }
                            }
                        }
                    }

                    // Rows are joined with CRLF, with none after the last row.
                    if (row < selection.bottom)
                        s += "\r\n";
                }

                // Zwischenablage setzen
                WindowsClipboard.SetText(s);

                // Kontrollvariable setzen
                ClipString = s;
            }
            catch (Exception e)
            {
                // On failure, the status bar shows error code 3042 and ClipString is cleared.
                MainWindow.StatusText = "Error " + 3042 + ": " + e.Message;
                ClipString = "";
            }
        }

        /// <summary>
        /// MathCopy may widen selection, and that widened value is what gets deleted. The delete
        /// runs even when the copy returned early.
        /// </summary>
        public static void MathCut(TextGrid tg, RedRect selection)
        {
            if (!tg.Selected)
                return;
            MathCopy(tg, ref selection);
            MathDeleteSelection(tg, selection);

            // The repaint uses the grid's own selectRect rather than the local selection.
            tg.mathBox.RefreshList.Add(new RefreshItem(tg.selectRect.Rect));
        }

        /// <summary>
        /// Widens the grid's own selectRect in place, then deletes it and queues a repaint of it.
        /// </summary>
        public static void MathDeleteSelection(TextGrid tg)
        {
            if (!tg.Selected)
                return;
            ResizeSelection(tg, ref tg.selectRect);
            MathDeleteSelection(tg, tg.selectRect);
            tg.mathBox.RefreshList.Add(new RefreshItem(tg.selectRect.Rect));
        }

        /// <summary>
        /// Blanks every selected cell with InitChar('\0') in overwrite mode, leaving the columns in
        /// place. A temporary column is appended when the selection reaches highCol; afterwards it
        /// is cut, with the cursor first clamped inside the remaining columns.
        /// </summary>
        public static void xxxMathDeleteSelection(TextGrid tg, RedRect selection)
        {
            if (!tg.Selected)
                return;

            bool oldInsertMode = Mode.InsertMode;
            bool appended = false;

            Mode.InsertMode = false;

            if (selection.right == tg.highCol)
            {
                tg.AppendCol();
                appended = true;
            }

            // The snapshot is taken first; CanStore is then lowered for the per-cell writes and
            // raised again afterwards.
            UndoX.Store(tg.mathBox, UndoAction.Restore);
            UndoX.CanStore--;

            int ret;
            for (int row = selection.top; row <= selection.bottom; row++)
            {
                for (int col = selection.left; col <= selection.right; col++)
                {
                    tg.InitChar('\0', col, row, out ret, false);
                }
            }

            UndoX.CanStore++;

            if (appended)
            {
                tg.actCol = Math.Min(tg.actCol, tg.highCol - 1);
                tg.CutLastCol();
            }
            Mode.InsertMode = oldInsertMode;
            tg.mathBox.Refresh();
        }
    }
}
