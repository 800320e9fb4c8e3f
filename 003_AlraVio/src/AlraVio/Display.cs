using System;
using System.Collections.Generic;
using System.Numerics;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using EvbeTra;
using EvbeTra.Units;
using System.Drawing.Printing;





namespace Alravio
{
    /// <summary>
    /// Instance methods format and lay out text; the static members (ResultToTableBox,
    /// RefreshTable, IncreaseMathBox, CopyResultTable and the BigInteger helpers) work on their
    /// arguments and static state, so they can be called without a Display.
    /// </summary>
    public class Display
    {
        /// <summary>
        /// Set by NewResultPos to the math box of the token it handled last; FastWriteString reads
        /// that box's cursor, so it needs a prior NewResultPos call or it fails on null.
        /// </summary>
        public MathBox aMathBox;
        /// <summary>
        /// Shows a multi-row result as a data grid placed one cell right of the token instead of
        /// copying text into the math box. Columns are Name and Value for class objects, otherwise
        /// numbered from 1; each grid row is cut into column texts at the boundaries stored in
        /// result.tabList by WriteTable, and the widest measured row sets RowLength. Any exception
        /// on the way becomes the bilingual "cannot be displayed" argument error naming the token.
        /// </summary>
        public static void ResultToTableBox(ResultBox result, Token tk)
        {
            MathBox textBox = (MathBox)tk.box;
            System.Windows.Media.FormattedText f = null;
            try
            {
                // Column tk.col + 1 so the table starts in the cell just right of the token, where
                // an inline result would go.
                System.Windows.Point p = MathBox.CellPosition(tk.col + 1, tk.row);
                result.TableBox = new ResultTableBox(p.X, p.Y, (MathBox)tk.box);
                result.TableBox.AddBox();
                result.TableBox.BringToFront();
                result.TableBox.Visibility = Visibility.Visible;
                // The grid text is drawn 1.2 times the math box font size, in the same ANSI math
                // font used below for measuring rows.
                result.TableBox.view.FontSize = (tk.box as MathBox).FontSize * 1.2;
                result.TableBox.view.FontFamily = new System.Windows.Media.FontFamily(MathFonts.AnsiFontName);
                result.TableBox.Token = tk;
                result.TableBox.RowLength = 0;
                result.TableBox.IsTemp = true;

                // Rows from any earlier fill are cleared before the new rows are added.
                result.TableBox.table.Clear();
                int rows = 0;
                int cols = 0;
                string text = "";
                // evaluate table size

                if (tk.MathClassObj != null)
                {
                    result.TableBox.table.Columns.Add("Name", System.Type.GetType("System.String"));
                    result.TableBox.table.Columns.Add("Value", System.Type.GetType("System.String"));
                    cols = 2;
                    rows = result.textGrid.rowCount;
                }
                else
                {
                    // A single inner list yields one column with one row per item; otherwise the
                    // first inner list's length gives the columns and the outer count the rows.
                    // Example: three inner lists of four items give cols 4 and rows 3; one inner
                    // list of five items gives cols 1 and rows 5.
                    if (tk.list.Count == 1)
                    {
                        rows = tk.list[0].list.Count;
                        cols = tk.list.Count;
                    }
                    else
                    {
                        cols = tk.list[0].list.Count;
                        rows = tk.list.Count;
                    }
                    for (int col = 1; col <= cols; col++)
                    {
                        result.TableBox.table.Columns.Add(col.ToString(), System.Type.GetType("System.String"));
                    }
                }
                // create table

                text = "";
                // Each pass builds one row string with the column texts separated by '|', then
                // splits it back into cells for the data table and measures the whole string to
                // track the widest row.
                for (int row = 0; row < rows; row++)
                {
                    string str = "";
                    int left = 0;
                    int col = 0;

                    for (; col < cols; col++)
                    {
                        text = "";
                        // left is not reset per column, so column col takes the grid cells from
                        // the previous boundary up to tabList[col] - 1. Example: tabList {3, 8}
                        // gives cells 0–2 to the first column and 3–7 to the second. Cells with
                        // baseChar 32 or below become spaces, and superscript-flagged cells are
                        // converted to their Unicode superscript form so exponents stay readable
                        // in plain text.
                        while (left < result.tabList[col])
                        {
                            if (result.textGrid.textCell[left, row].baseChar > 32)
                            {
                                if ((result.textGrid.textCell[left, row].flags & CharFlagSet.Super) != 0)
                                {
                                    text = text + CX.SuperScriptToUnicode(result.textGrid.textCell[left, row].baseChar).ToString();
                                }
                                else
                                {
                                    text = text + result.textGrid.textCell[left, row].baseChar.ToString();
                                }
                            }
                            else
                            {
                                text = text + " ";
                            }
                            left++;
                        }
                        str = str + text + "|";
                    }
                    // The trailing separator is dropped so Split returns exactly one entry per
                    // column.
                    str = str.Remove(str.Length - 1, 1); //letztes "|" löschen
                    result.TableBox.table.Rows.Add(str.Split(new char[] { '|' }));
                    // Measured with the ANSI math font at MathFonts.FontSize and the en-us
                    // culture; only the width and, after the loop, the height are used.
                    f = new FormattedText(
                                   str,
                                   System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                                   FlowDirection.LeftToRight,
                                   new Typeface(MathFonts.AnsiFontName),
                                   MathFonts.FontSize,
                                   Brushes.Black);
                    result.TableBox.RowLength = System.Math.Max(f.Width, result.TableBox.RowLength);
                }
                // The height comes from the last measured row; with zero rows f is still null, the
                // access throws and the catch below reports the error.
                result.TableBox.RowHeight = f.Height;
                // The view is bound only after all rows are in the table, and SetHeader runs once
                // the view is bound.
                result.TableBox.view.ItemsSource = result.TableBox.table.DefaultView;
                result.TableBox.SetHeader();
            }
            catch (Exception ex)
            {
                // The exception itself is discarded; the user sees the German and English message
                // together with the token's name converted by Tools.AsciiToUnicode.
                RealTools.ArgError(" Datenfeld nicht darstellbar. ", " Data field can not be displayed. ", Tools.AsciiToUnicode(tk.name));
            }
        } // ResultToTableBox
        

        private Token CreateReferenz(Box box, TChar[] xs)
        {
            Token t = null;

            return t;
        }

        /// <summary>
        /// Resolves a reference name to a token: names without ';' are searched in the global grid
        /// list, names with ';' go through CreateReferenz. A found token is passed to
        /// CheckOverload, which may replace it through the ref argument; if that check fails, error
        /// e203 is set at the token's cell with refBox as the box and null is returned.
        /// </summary>
        private Token GetReference(TChar[] name, Box box, Box refBox)
        {
            TChar[] s;
            Token t = null;

            // When the first character's dblChar is zero no lookup is made and null is returned.
            if (name[0].dblChar != 0)
            {
                Tools.CopyTXString(name, out s);
                // The string form is only used to look for the ';' separator; the lookups take the
                // TChar copy.
                string x = ListTools.XToStr(s);

                if (x.IndexOf(';') < 0)
                {
                    t = ListTools.gridList.SearchToken(s);
                }
                else // local name
                {
                    t = CreateReferenz(box, s);
                }

                if (t != null)
                {
                    if (!Global.mathEngine.CheckOverload(ref t, s, t))
                    {
                        Error.SetErrorMsg(EN.e203, t.col, t.row, refBox);
                        t = null;
                    }
                }
            }

            return t;
        } //GetReference

        private void DrawPlotBoxes()
        {
        }

        /// <summary>
        /// Returns the FormatText part before the first '#', the slot where the value goes.
        /// Example: "Cost: # EUR" gives "Cost: ". Without '#', or when FormatText holds only
        /// characters of code 32 or below, the result is empty.
        /// </summary>
        public string GetPreFormat(ResultBox rb)
        {
            if (IsFormatText(rb))
            {
                int p = rb.FormatText.IndexOf("#");
                if (p >= 0)
                {
                    return rb.FormatText.Substring(0, p);
                }
            }
            return "";
        } // GetPreFormat
        /// <summary>
        /// Returns the FormatText part after the first '#', or the whole text when there is no '#',
        /// so a plain format text acts as a suffix. Example: "Cost: # EUR" gives " EUR" and "kg"
        /// gives "kg"; blank format text gives "". Together with GetPreFormat this yields the
        /// strings WritePreFormat and WritePostFormat put into a grid.
        /// </summary>
        public string GetPostFormat(ResultBox rb)
        {
            if (IsFormatText(rb))
            {
                int p = rb.FormatText.IndexOf("#");
                if (p >= 0)
                {
                    if (p < rb.FormatText.Length)
                    {
                        return rb.FormatText.Substring(p + 1);
                    }
                }
                else
                {
                    return rb.FormatText;
                }
            }
            return "";
        } // GetPostFormat
        /// <summary>
        /// Builds a label's text for a numeric token as pre-format, mantissa, exponent or prefix,
        /// unit and post-format. When FormatList has a symbol for the token's name, a hidden
        /// ResultBox is created through NewResultPos, given the math box's display modes and then
        /// FormatList.SetResult's settings, and the value is formatted with that box; otherwise the
        /// math box's own settings are used and no format text is added.
        /// </summary>
        public void WriteLabel(LabelBoxWpf lb, Token tk)
        {
            string sign = "";
            string expoStr = "";
            string unitStr = "";
            string talk = "";
            bool val2;
            MathBox mb = (MathBox)tk.box;
            ResultBox resultbox = null;
            FormatNode symbol = null;

            symbol = FormatList.FindSymbol(tk.name);

            if (symbol != null)
            {
                // NewResultPos also adds the box to a container and sets aMathBox; the box stays
                // collapsed because it only carries format settings here.
                resultbox = NewResultPos(tk);

                resultbox.displaySubMode = mb.displaySubMode;
                resultbox.displayMode = mb.displayMode;

                resultbox.Visibility = Visibility.Collapsed;

                // The third argument tells SetResult whether the token has a unit.
                symbol = FormatList.SetResult(ref resultbox, symbol, tk.unit != null);
                ValToStr(resultbox, tk, out sign, out expoStr, out val2, out unitStr, out talk);
            }
            else
            {
                ValToStr(mb, tk, out sign, out expoStr, out val2, out unitStr, out talk);
            }

            if (resultbox != null)
                sign = GetPreFormat(resultbox) + sign;

            // val2 is ValToStr's exPrefix output: true when the exponent was replaced by an SI
            // prefix letter, which is appended directly ("4.7" and "k" give "4.7k"); otherwise the
            // exponent is shown as " E" plus digits ("4.7 E3").
            if (expoStr != "")
            {
                if (val2 == false)
                {
                    sign = sign + " E" + expoStr;
                }
                else
                {
                    sign += expoStr;
                }
            }
            sign += unitStr;
            if (resultbox != null)
            {
                sign += GetPostFormat(resultbox);
            }
            lb.Text = sign;
        } // WriteLabel

        /// <summary>
        /// Chooses the label text by type flag in a fixed order: numbers and decimals go through
        /// WriteLabel, booleans show FALSE when Number.IsNull is true and TRUE otherwise, strings
        /// show their text and endless values show ∞. A token matching none of these flags leaves
        /// the label text as it was.
        /// </summary>
        public void WriteLabelBox(LabelBoxWpf lb, Token n)
        {
            if ((n.typeFlag & (NumTypeFlagSet.Number | NumTypeFlagSet.Decimal)) != 0)
                WriteLabel(lb, n);
            else if ((n.typeFlag & NumTypeFlagSet.Boolean) != 0)
            {
                if (Number.IsNull(n))
                {
                    lb.Text = "FALSE";
                }
                else
                {
                    lb.Text = "TRUE";
                }
            } // Boolean
            else if ((n.typeFlag & NumTypeFlagSet.String) != 0)
            {
                lb.Text = n.text;
            }
            else if ((n.typeFlag & NumTypeFlagSet.Endless) != 0)
            {
                lb.Text = '∞'.ToString();
            }
        }
        /// <summary>
        /// Refreshes every label box on Box.BoxList that is not an info text from the token its
        /// reference names. Non-list tokens go to WriteLabelBox, lists show "{Field}", and
        /// unresolved references show the reference text followed by " ?". The first failed
        /// overload check sets e203 and ends the whole pass, so labels after it keep their old
        /// text.
        /// </summary>
        private void WriteLabelBoxes()
        {
            Token te = null;
            // s is an out argument of CopyTXString, so the 64-element array is replaced before it
            // is read.
            TChar[] s = new TChar[64];
            for (Box b = Box.BoxList; b != null; b = b.next)
            {
                if (b.boxType == BoxType.Label)
                {
                    LabelBoxWpf lb = b as LabelBoxWpf;
                    if (!lb.IsInfoText)
                    {
                        Tools.CopyTXString(lb.reference, out s);
                        string test = ListTools.XToStr(s);
                        te = ListTools.gridList.SearchToken(s);
                        if (te != null)
                        {
                            if (!Global.mathEngine.CheckOverload(ref te, s, te))
                            {
                                Error.SetErrorMsg(EN.e203, te.col, te.row, te.box);
                                return;
                            }
                            // The List flag sends any list, of any depth, to the "{Field}"
                            // placeholder instead of a value.
                            if ((te.typeFlag & NumTypeFlagSet.List) == 0)
                            {
                                WriteLabelBox(lb, te);
                            }
                            else
                            {
                                DisplayTools.WriteTextToLabel(lb, "{Field}", false);
                            }

                        }
                        else
                        {
                            DisplayTools.WriteTextToLabel(lb, lb.referenceText + " ?", lb.symbol);
                        }
                    }
                }
            }
        } // WriteLabelBoxes

        /// <summary>
        /// Writes one character at the grid cursor and moves the cursor on through IncCursor; used
        /// by the paths that write directly into an already allocated grid.
        /// </summary>
        private void WriteTChar(TextGrid rg, TChar c)
        {
            rg.textCell[rg.actCol, rg.actRow] = c;
            rg.IncCursor();
        }
        /// <summary>
        /// Updates result boxes whose table is shown in an undocked form: the referenced token is
        /// looked up again, its table refreshed through DisplayTools.RefreshTable and shown in the
        /// form. Only tokens whose first element holds a list are shown; others put the token name
        /// and the text Error.t[314] into the status bar and beep. As in WriteLabelBoxes, a failed
        /// overload check ends the pass.
        /// </summary>
        private void WriteResultFrames()
        {
            TChar[] s = new TChar[64];
            Token te = null;
            for (Box b = Box.BoxList; b != null; b = b.next)
            {
                if (b.boxType == BoxType.Result)
                {
                    ResultBox rb = b as ResultBox;
                    if (rb.formUndock != null)
                    {
                        Tools.CopyTXString(rb.referenceText, out s);
                        string test = ListTools.XToStr(s);
                        te = ListTools.gridList.SearchToken(s);
                        if (te != null)
                        {
                            if (!Global.mathEngine.CheckOverload(ref te, s, te))
                            {
                                Error.SetErrorMsg(EN.e203, te.col, te.row, te.box);
                                return;
                            }
                            // te.list[0].list is non-null only for a list of lists, the shape
                            // passed to RefreshTable.
                            if (te.list != null && te.list[0].list != null)
                            {
                                DisplayTools.RefreshTable(rb, te);
                                rb.formUndock.ShowResult(rb);
                            }
                            else
                            {
                                MainWindow.StatusText = "Error: " + Tools.AsciiToUnicode(te.name) + " - " + Error.t[314]; // cell range
                                Console.Beep();
                            }
                        }
                    }
                }
            }
        } // WriteResultFrames
        /// <summary>
        /// Lays out a list result in rb's grid; values that are not lists are ignored. A flat list
        /// enables the orientation button and is written as one row by WriteDataRow when the box is
        /// horizontal, or as one column by WriteTable otherwise. A list of lists forces vertical
        /// orientation and goes to WriteTable, either as a transposed copy or, when the first inner
        /// list has one item, as a single column built from the first item of each inner list.
        /// </summary>
        public void WriteArray(ResultBox rb, Number tk)
        {
            if ((tk.typeFlag & NumTypeFlagSet.List) == 0)
                return;

            // Only the first element is tested, so a list whose first item is scalar counts as
            // flat.
            if ((tk.list[0].typeFlag & NumTypeFlagSet.List) == 0)
            {
                (tk.box as MathBox).toolBox.BtnMathListOrientation.IsEnabled = true;
                if ((tk.box as MathBox).ListOrientation == Orientation.Horizontal)
                {
                    WriteDataRow(rb, tk);
                }
                else
                {
                    // The vertical case reshapes tk itself: its items move into one new Number and
                    // tk.list becomes a one-element list holding it, so WriteTable sees one
                    // column. The token keeps this shape after the call.
                    Number vertical = new Number();

                    vertical.list = tk.list;
                    tk.list = new List<Number>();
                    tk.list.Add(vertical);
                    WriteTable(rb, tk);
                }
            }
            else
            {
                // The orientation button is only touched when the box has a tool box, and the
                // orientation is then set to vertical; nested lists are always written by
                // WriteTable.
                if (tk.box != null && (tk.box as MathBox).toolBox != null)
                {
                    (tk.box as MathBox).toolBox.BtnMathListOrientation.IsEnabled = false;
                    (tk.box as MathBox).ListOrientation = Orientation.Vertical;
                }
                if (tk.list[0].list.Count > 1)
                {
                    // Transpose fills h from tk, and h is then written by WriteTable, which treats
                    // each inner list of h as one column.
                    Token h = new Token();
                    h.Transpose(tk);
                    WriteTable(rb, h);
                }
                else
                {
                    // Builds h as one inner list holding the first item of each inner list of tk.
                    // Example: {{1},{2},{3}} becomes {{1,2,3}}, written as one column of three
                    // rows.
                    Token h = new Token();
                    h.CreateList(1);
                    h.list[0].CreateList(tk.list.Count);
                    for (int i = 0; i < tk.list.Count; i++)
                    {
                        h.list[0].list[i].Read(tk.list[i].list[0]);
                    }
                    WriteTable(rb, h);
                }
            }
        }

        // Write Table as column
        public void WriteTable(ResultBox rb, Number token)
        {
            // Writes a list of columns into rb's grid in two passes. The first pass formats each
            // item with fast writes, which only record the text, exponent and cell position in the
            // item's NumberExtension and grow usedCol and usedRow; each column starts one cell
            // after the widest text so far and its right edge is added to rb.tabList. Then
            // textCell and rootInfo are allocated at the used size and the second pass copies each
            // recorded text to its cell, with exponents as superscript.
            string s = "";
            string expo = "";
            string unitStr = "";
            string talk = "";
            int dot = 0;
            bool val = false;
            int actColStart = 0;
            // rowOffset is the first data row: 1 when row 0 holds the column numbers, else 0.
            int rowOffset = 0;

            // Only a Token is stored as rb.tok; a plain Number leaves it unchanged.
            if (token is Token)
                rb.tok = (Token)token;

            // Array if depth is two dimensional
            List<Number> list = token.list;
            // Descends while the items of the first inner list are themselves lists, keeping only
            // the first slice at each level. Example: {{{1,2},{3,4}}} stops at {{1,2},{3,4}}, a
            // two-column table; the token then gets the MoreDimension option and the math box a
            // tooltip saying only one level is shown.
            while (list.Count > 0 && list[0].list != null && list[0].list.Count > 0 && list[0].list[0].list != null)
            {
                list = list[0].list;
                token.options |= NumberOptionsFlagSet.MoreDimension;
                if (rb.mathBox != null)
                {
                    WPF.Controls.RedToolTip tip = new WPF.Controls.RedToolTip();
                    tip.Title = "Multidimensional table";
                    if (MainWindow.ToolTipRegion == "German")
                    {
                        tip.Description = "Das Ergebnis zeigt eine Ebene einer mehrdimensionalen Tabelle.";
                    }
                    else
                    {
                        tip.Description = "The result shows one level of a multidimensional table.";
                    }
                    rb.mathBox.ToolTip = tip;
                }
            }
            // With the axis, the first columns are left for row numbers: their width is the digit
            // count of the row count plus one. Example: 120 rows give "120", so the data starts at
            // column 4 and row 1, with row 0 holding the column numbers.
            if (rb.TableAxisVisible)
            {
                rb.textGrid.actCol = list[0].list.Count.ToString(ListTools.culture).Length + 1;
                rb.textGrid.usedCol = rb.textGrid.actCol;
                rb.textGrid.actRow = 1;
                rb.textGrid.usedRow = rb.textGrid.actRow;
                rowOffset = 1;
            }
            else
            {
                rb.textGrid.actCol = 0;
                rb.textGrid.usedCol = 0;
                rb.textGrid.actRow = 0;
                rb.textGrid.usedRow = 0;
                rowOffset = 0;
            }

            for (int i = 0; i < list.Count; i++)
            {
                bool iscomplex = false;
                bool isPositive = false;
                // ListLimits fails for a null or empty column; the method then returns before the
                // grid is allocated, as it also does when an earlier step has set an error.
                if (!ListLimits(rb, list[i]) || Error.IsError)
                {
                    return;
                }
                isPositive = list[i].nex.minListValue.Val < 0;

                // The column's largest value is formatted to find how many characters precede its
                // decimal point; that count becomes the alignment target for every item. Example:
                // a maximum of 123.45 gives dot 3, so 4.5 is padded to "  4.5". Without a point
                // the text length is used, but at least 2.
                ValToStr(rb, list[i].nex.maxListValue, out s, out expo, out val, out unitStr, out talk);

                dot = s.IndexOf(".");
                if (dot < 0)
                {
                    dot = System.Math.Max(s.Length, 2);
                }

                // Each column starts one cell after the widest text written so far, leaving a
                // blank separator column, and every item starts at that column on the next row.
                actColStart = rb.textGrid.usedCol + 1;
                rb.textGrid.actCol = actColStart;
                rb.textGrid.actRow = rowOffset;

                for (int j = 0; j < list[i].list.Count; j++)
                {
                    Number tmp = list[i].list[j];

                    // Items need an extension before the fast writes, which store their text and
                    // position in it.
                    if (tmp.nex == null)
                        tmp.nex = new NumberExtension();

                    // The type flags are tested in a fixed order and the first match decides, so
                    // an item carrying several flags is written as the earliest one listed.
                    if ((tmp.typeFlag & NumTypeFlagSet.Boolean) != 0)
                    {
                        if (Number.IsNull(tmp))
                            PutFastGridString(rb.textGrid, "FALSE", tmp);
                        else
                            PutFastGridString(rb.textGrid, "TRUE", tmp);
                    }
                    else if ((tmp.typeFlag & NumTypeFlagSet.String) != 0)
                    {
                        PutFastString(rb, tmp);
                    }
                    else if ((tmp.typeFlag & NumTypeFlagSet.Endless) != 0)
                    {
                        // An endless value gets dot - 1 leading spaces, so its ∞ lines up with the
                        // last integer digit of the column's widest value.
                        for (int k = 1; k < dot; k++)
                        {
                            PutFastGridString(rb.textGrid, " ", tmp);
                        }
                        PutFastEndless(rb.textGrid, tmp);
                    }
                    else if ((tmp.typeFlag & NumTypeFlagSet.Null) != 0)
                    {
                        PutFastGridString(rb.textGrid, "NIL", tmp);
                    }
                    else if ((tmp.typeFlag & (NumTypeFlagSet.Number | NumTypeFlagSet.Decimal)) != 0)
                    {
                        WriteValue(rb, tmp, dot, true, false);
                        rb.textGrid.usedCol = System.Math.Max(rb.textGrid.usedCol, rb.textGrid.actCol);
                    }
                    else if ((tmp.typeFlag & NumTypeFlagSet.Complex) != 0)
                    {
                        // A complex item is written through a temporary real Number that takes the
                        // item's cell and box: first the real part, aligned on dot, whose
                        // extension and cell are then copied back to tmp, then the imaginary part
                        // in a fresh extension without alignment. That extension hangs off
                        // tmp.nex.imaginary, and resultLength grows by its length plus 2 for the
                        // "+" and "i" written in the second pass.
                        Number re = new Number(tmp.complex.Real);

                        re.col = tmp.col;
                        re.row = tmp.row;
                        re.box = tmp.box;
                        re.nex = new NumberExtension();

                        WriteValue(rb, re, dot, true, false);
                        rb.textGrid.usedCol = System.Math.Max(rb.textGrid.usedCol, rb.textGrid.actCol);

                        tmp.nex = re.nex;
                        tmp.col = re.col;
                        tmp.row = re.row;
                        tmp.box = re.box;

                        re.Read(tmp.complex.Imaginary);
                        re.nex = new NumberExtension();

                        WriteValue(rb, re, 0, true, false);
                        rb.textGrid.usedCol = System.Math.Max(rb.textGrid.usedCol, rb.textGrid.actCol);

                        tmp.nex.imaginary = re.nex;
                        tmp.nex.resultLength += tmp.nex.imaginary.resultLength + 2;

                        iscomplex = true;
                    }
                    rb.textGrid.actCol = actColStart;
                    rb.textGrid.actRow++;
                }
                // A column that held a complex value is widened by 2 for those "+" and "i"
                // characters, which the first pass did not count.
                if (iscomplex)
                {
                    rb.textGrid.usedCol += 2;
                }

                // The column's right edge is recorded in tabList; ResultToTableBox later uses
                // these boundaries to cut each grid row into column texts.
                rb.tabList.Add(rb.textGrid.usedCol);
            }

            // Only now is the size known, so the arrays are created here, replacing any earlier
            // arrays and their contents.
            rb.textGrid.textCell = new TChar[rb.textGrid.usedCol + 1, rb.textGrid.usedRow + 1];
            rb.textGrid.rootInfo = new RootInfo[rb.textGrid.usedCol + 1, rb.textGrid.usedRow + 1];
            rb.textGrid.colCount = rb.textGrid.usedCol + 1;
            rb.textGrid.rowCount = rb.textGrid.usedRow + 1;
            // Row numbers are written after allocation, since writing needs the new textCell
            // array.
            if (rb.TableAxisVisible)
            {
                WriteVerticalListAxis(rb, list);
            }

            // For a slice of a multidimensional list every value character also carries the Esc
            // flag.
            CharFlagSet flags = 0;

            if ((token.options & NumberOptionsFlagSet.MoreDimension) != 0)
                flags = CharFlagSet.Esc;

            Number n = null;
            for (int i = 0; i < list.Count; i++)
            {
                // Column numbers start at 1 and are written bold in row 0 at the column of the
                // column's first item.
                if (rb.TableAxisVisible)
                {
                    rb.textGrid.actCol = list[i].list[0].col;
                    rb.textGrid.actRow = 0;
                    FastWriteGridString(rb.textGrid, (i + 1).ToString(ListTools.culture), CharFlagSet.Bold);
                }
                for (int j = 0; j < list[i].list.Count; j++)
                {
                    n = list[i].list[j];

                    rb.textGrid.actCol = n.col;
                    rb.textGrid.actRow = n.row;

                    // Items without an extension get no text. The recorded parts are written in
                    // order from the item's stored cell: result text, superscript exponent, post
                    // text, unit, and for complex items "+", the imaginary parts and "i".
                    if (n.nex != null)
                    {
                        FastWriteGridString(rb.textGrid, n.nex.resultString, flags);

                        if (n.nex.exponentString != "")
                            FastWriteGridString(rb.textGrid, n.nex.exponentString, flags | CharFlagSet.Super);

                        if (n.nex.postResultString != "")
                            FastWriteGridString(rb.textGrid, n.nex.postResultString, flags);

                        if (n.nex.unitString != "")
                            FastWriteGridString(rb.textGrid, n.nex.unitString, flags);

                        if (n.nex.imaginary != null)
                        {
                            FastWriteGridString(rb.textGrid, "+" + n.nex.imaginary.resultString, flags);
                            if (n.nex.imaginary.exponentString != "")
                                FastWriteGridString(rb.textGrid, n.nex.imaginary.exponentString, flags | CharFlagSet.Super);
                            if (n.nex.imaginary.postResultString != "")
                                FastWriteGridString(rb.textGrid, n.nex.imaginary.postResultString, flags);

                            if (n.nex.imaginary.unitString != "")
                                FastWriteGridString(rb.textGrid, n.nex.imaginary.unitString, flags);

                            FastWriteGridString(rb.textGrid, "i", flags);
                        }
                    }
                }
            }
            rb.SetUsedSize();
        } // WriteTable

        /// <summary>
        /// Computes a list's smallest and largest numeric values and its longest string length into
        /// n.nex, which WriteTable uses to align a column. Returns false, changing nothing, for a
        /// null or empty list. Type flags are compared with ==, so only items whose flag is exactly
        /// String, Complex or List get the special cases; every other item is compared by Val.
        /// Example: {3, -1.5, 7} gives minimum -1.5 and maximum 7.
        /// </summary>
        public bool ListLimits(ResultBox rb, Number n)
        {
            if (n.list == null || n.list.Count < 1)
                return false;

            if (n.nex == null)
                n.nex = new NumberExtension();

            // The starting values are the extremes of the active number type so the first item
            // always replaces them: double.MaxValue and double.MinValue, or for decimals the
            // values built from all-ones bits, which equal decimal.MaxValue and decimal.MinValue.
            if (NumberTools.MathMode == MathAccuracyMode.Double)
            {
                n.nex.minListValue = new Number(double.MaxValue);
                n.nex.maxListValue = new Number(double.MinValue);
            }
            else
            {
                n.nex.minListValue = new Number();
                n.nex.minListValue.Read(new decimal(-1, -1, -1, false, 0));
                n.nex.maxListValue = new Number();
                n.nex.maxListValue.Read(new decimal(-1, -1, -1, true, 0));
            }
            n.nex.maxStringLen = 0;

            for (int j = 0; j < n.list.Count; j++)
            {
                if (n.list[j].typeFlag == NumTypeFlagSet.String)
                {
                    n.nex.maxStringLen = (short)System.Math.Max(n.nex.maxStringLen, n.list[j].text.Length);
                }
                else if (n.list[j].typeFlag == NumTypeFlagSet.Complex)
                {
                    // Complex items count by their real part only.
                    n.nex.maxListValue.Val = System.Math.Max(n.nex.maxListValue.Val, n.list[j].complex.Real);
                    n.nex.minListValue.Val = System.Math.Min(n.nex.minListValue.Val, n.list[j].complex.Real);
                }
                else if (n.list[j].typeFlag == NumTypeFlagSet.List)
                {
                    // A nested list item is overwritten through Read("Array") and takes no part in
                    // the limits.
                    n.list[j].Read("Array");
                }
                else
                {
                    n.nex.maxListValue.Val = System.Math.Max(n.nex.maxListValue.Val, n.list[j].Val);
                    n.nex.minListValue.Val = System.Math.Min(n.nex.minListValue.Val, n.list[j].Val);
                }
            }

            return true;
        }

        /// <summary>
        /// Writes a flat list as one row in rb's grid, using the same two passes as WriteTable:
        /// fast writes record each item's text and cell, then the grid is allocated and the texts
        /// copied in. Items sit in one row with one blank cell between them. With the axis the row
        /// is 1 and row 0 holds each item's number above it.
        /// </summary>
        public void WriteDataRow(ResultBox rb, Number tk)
        {
            string s = "";
            int dot = 0;
            int actColStart = 0;
            int mx = 0;

            // The cast requires tk to be a Token.
            rb.tok = (Token)tk;

            if (rb.TableAxisVisible)
            {
                // Width of the row-number area for a single row: the length of "1" plus one, so
                // data starts at column 2.
                rb.textGrid.actCol = 1.ToString(ListTools.culture).Length + 1;
                rb.textGrid.usedCol = rb.textGrid.actCol;
                rb.textGrid.actRow = 1;
                rb.textGrid.usedRow = rb.textGrid.actRow;
                mx = 1;
            }
            else
            {
                rb.textGrid.actCol = 0;
                rb.textGrid.usedCol = 0;
                rb.textGrid.actRow = 0;
                rb.textGrid.usedRow = 0;
                mx = 0;
            }

            for (int i = 0; i < tk.list.Count; i++)
            {
                // dot is taken from s, which is empty here, so dot is 0 and WriteValue pads
                // nothing; items in a row are not aligned on their points.
                dot = s.IndexOf(".");
                if (dot < 0)
                {
                    dot = s.Length;
                }

                actColStart = rb.textGrid.usedCol + 1;
                rb.textGrid.actCol = actColStart;
                rb.textGrid.actRow = mx;
                Number tmp = tk.list[i];

                if (tmp.nex == null)
                    tmp.nex = new NumberExtension();

                // The extension's texts are cleared so PutFastGridString sees resultLength 0 and
                // records the item's new cell; otherwise text from an earlier layout would be
                // appended.
                tmp.nex.resultLength = 0;
                tmp.nex.resultString = "";
                tmp.nex.exponentString = "";
                tmp.nex.postResultString = "";
                tmp.nex.unitString = "";


                if ((tmp.typeFlag & NumTypeFlagSet.Boolean) != 0)
                {
                    if (Number.IsNull(tmp))
                        PutFastGridString(rb.textGrid, "FALSE", tmp);
                    else
                        PutFastGridString(rb.textGrid, "TRUE", tmp);
                }
                else if ((tmp.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    PutFastString(rb, tmp);
                }
                else if ((tmp.typeFlag & NumTypeFlagSet.Endless) != 0)
                {
                    // Endless items record "¥" in the first pass to reserve one cell; the second
                    // pass writes ∞ through WriteEndless instead of the recorded text.
                    PutFastGridString(rb.textGrid, "¥", tmp);
                }
                else if ((tmp.typeFlag & NumTypeFlagSet.Null) != 0)
                {
                    PutFastGridString(rb.textGrid, "NIL", tmp);
                }
                else if ((tmp.typeFlag & (NumTypeFlagSet.Number | NumTypeFlagSet.Decimal)) != 0)
                {
                    WriteValue(rb, tmp, dot, true, false);
                    rb.textGrid.usedCol = System.Math.Max(rb.textGrid.usedCol, rb.textGrid.actCol);
                }
                else if ((tmp.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    // WriteComplex in fast mode appends the real and imaginary texts to tmp's
                    // extension.
                    WriteComplex(rb, tmp, true, false);
                    rb.textGrid.usedCol = System.Math.Max(rb.textGrid.usedCol, rb.textGrid.actCol);
                }

                rb.textGrid.actCol = actColStart + 1;
                rb.textGrid.actRow++;
            }

            // The grid is sized from the first pass, with textCell and colCount one column wider
            // than usedCol + 1.
            rb.textGrid.textCell = new TChar[rb.textGrid.usedCol + 2, rb.textGrid.usedRow + 1];
            rb.textGrid.rootInfo = new RootInfo[rb.textGrid.usedCol + 1, rb.textGrid.usedRow + 1];
            rb.textGrid.colCount = rb.textGrid.usedCol + 2;
            rb.textGrid.rowCount = rb.textGrid.usedRow + 1;
            Number n = null;
            for (int i = 0; i < tk.list.Count; i++)
            {
                if (rb.TableAxisVisible)
                {
                    rb.textGrid.actCol = tk.list[i].col;
                    rb.textGrid.actRow = 0;
                    FastWriteGridString(rb.textGrid, (i + 1).ToString(ListTools.culture), CharFlagSet.Bold);
                }
                n = tk.list[i];
                rb.textGrid.actCol = n.col;
                rb.textGrid.actRow = n.row;
                if (n.nex != null)
                {
                    if ((tk.list[i].typeFlag & NumTypeFlagSet.Endless) == 0)
                    {
                        FastWriteGridString(rb.textGrid, n.nex.resultString, 0);
                    }
                    else
                    {
                        WriteEndless(rb);

                    }
                    if (n.nex.exponentString != "")
                        FastWriteGridString(rb.textGrid, n.nex.exponentString, CharFlagSet.Super);

                    if (n.nex.postResultString != "")
                        FastWriteGridString(rb.textGrid, n.nex.postResultString, 0);

                    if (n.nex.unitString != "")
                        FastWriteGridString(rb.textGrid, n.nex.unitString, 0);
                }
            }
            rb.SetUsedSize();
        }

        /// <summary>
        /// Writes row numbers 1 to the item count of the first column down column 0, starting at
        /// row 1, right-aligned to the width of the largest number and bold. Example: 12 rows give
        /// " 1" to "12".
        /// </summary>
        private void WriteVerticalListAxis(ResultBox rb, List<Number> list)
        {
            int x = list[0].list.Count;
            string s = x.ToString(ListTools.culture);

            int mx = s.Length;

            rb.textGrid.actCol = 0;
            rb.textGrid.actRow = 0;
            for (int i = 1; i <= x; i++)
            {
                rb.textGrid.actCol = 0;
                rb.textGrid.actRow++;
                s = i.ToString(ListTools.culture);
                while (s.Length < mx)
                {
                    s = " " + s;
                }
                FastWriteGridString(rb.textGrid, s, CharFlagSet.Bold);
            }
        }

        /// <summary>
        /// Writes the string value at the grid cursor directly, for single results rather than list
        /// layouts.
        /// </summary>
        public void WriteString(ResultBox rb, Number tk)
        {
            string s = "";


            TextGrid rg = rb.textGrid;

            s = tk.text;
            rg.WriteString(s, CharFlagSet.Hal);
        } // WriteString

        public void PutFastString(ResultBox rb, Number n)
        {
            PutFastGridString(rb.textGrid, n.text, n);
        }

        /// <summary>
        /// Fast, first-pass write: no grid cell is touched. The first fragment of an item
        /// (resultLength 0) fixes the item's cell and box at the cursor; later fragments only
        /// extend resultString. The cursor moves by the text length and usedCol and usedRow grow
        /// with it, which later sizes the grid. Example: at column 5, row 2, writing "12" then "kg"
        /// records cell (5, 2) and "12kg" and leaves the cursor at column 9.
        /// </summary>
        public void PutFastGridString(TextGrid tg, string s, Number n)
        {
            if (n.nex == null)
                n.nex = new NumberExtension();

            if (n.nex.resultLength == 0)
            {
                n.col = (short)tg.actCol;
                n.row = (short)tg.actRow;
                n.box = tg.mathBox;
            }
            n.nex.resultLength += s.Length;
            n.nex.resultString += s;

            tg.actCol += s.Length;
            if (tg.actCol > tg.usedCol)
            {
                tg.usedCol = tg.actCol;
            }
            if (tg.actRow > tg.usedRow)
            {
                tg.usedRow = tg.actRow;
            }
        } //PutFastGridString

        private void PutFastEndless(TextGrid tg, Number n)
        {
            string s;

            s = "∞";
            PutFastGridString(tg, s, n);

        } // PutFastEndless

        /// <summary>
        /// Like PutFastGridString but stores the text in exponentString, which the second pass
        /// writes as superscript after the result text; the item's cell is not set here, so a
        /// result text must come first, and usedRow is left alone.
        /// </summary>
        public void PutFastGridExpoString(TextGrid tg, string s, Number n)
        {
            if (n.nex == null)
                n.nex = new NumberExtension();
            n.nex.resultLength += s.Length;
            n.nex.exponentString += s;

            tg.actCol += s.Length;
            if (tg.actCol > tg.usedCol)
            {
                tg.usedCol = tg.actCol;
            }
        } // PutFastGridExpoString

        /// <summary>
        /// Marks cells c1 through c2 of the cursor row, both ends included, with '#' and the Error
        /// flag.
        /// </summary>
        private void WritePounds(TextGrid tg, int c1, int c2)
        {
            for (int i = c1; i <= c2; i++)
            {
                tg.textCell[i, tg.actRow].baseChar = '#';
                tg.textCell[i, tg.actRow].flags = CharFlagSet.Hal | CharFlagSet.Error;
            }
        } // WritePounds

        /// <summary>
        /// Second-pass write at the grid cursor with the given flags plus Hal. A string that would
        /// end past highCol is dropped whole. A cell counts as free only when both its textCell and
        /// rootInfo entries are zero; on the first occupied cell the part already written and that
        /// cell become '#' marks and writing stops. Example: "123" at column 4 with column 6
        /// occupied fills columns 4 to 6 with '#'.
        /// </summary>
        public void FastWriteGridString(TextGrid tg, string s, CharFlagSet flags)
        {
            int n = s.Length;
            if (tg.actCol + n > tg.highCol)
                return;
            for (int i = 0; i < n; i++)
            {
                if ((tg.textCell[tg.actCol, tg.actRow].long64 == 0) && (tg.rootInfo[tg.actCol, tg.actRow].long64 == 0))
                {
                    tg.textCell[tg.actCol, tg.actRow].baseChar = s[i];
                    tg.textCell[tg.actCol, tg.actRow].flags = CharFlagSet.Hal | flags;
                    tg.actCol++;
                }
                else
                {
                    WritePounds(tg, tg.actCol - i, tg.actCol);
                    return;
                }
            }
        }
        /// <summary>
        /// Writes the string value at column 0 of rb's grid; the row is taken from aMathBox's grid
        /// cursor, so aMathBox must have been set by NewResultPos.
        /// </summary>
        public void FastWriteString(ResultBox rb, Number tk)
        {
            string s = "";

            TextGrid rg = rb.textGrid;

            s = tk.text;

            rg.actCol = 0;
            rg.actRow = aMathBox.textGrid.actCol;
            FastWriteGridString(rg, s, 0);
        } // FastWriteString

        /// <summary>
        /// Maps a power of ten that is a multiple of 3 from -24 to 24 to its SI prefix letter. Zero
        /// gives "0", which PrefixToText turns into nothing; any other value is returned as its
        /// decimal text, e.g. 4 gives "4".
        /// </summary>
        private string GetPrefix(int v)
        {
            switch (v)
            {
                case 3:
                    return "k";
                case 6:
                    return "M";
                case 9:
                    return "G";
                case 12:
                    return "T";
                case 15:
                    return "P";
                case 18:
                    return "E";
                case 21:
                    return "Z";
                case 24:
                    return "Y";
                case -3:
                    return "m";
                case -6:
                    return "µ";
                case -9:
                    return "n";
                case -12:
                    return "p";
                case -15:
                    return "f";
                case -18:
                    return "a";
                case -21:
                    return "z";
                case -24:
                    return "y";
                case 0:
                    return "0";
            }
            return v.ToString(ListTools.culture);
        }
        /// <summary>
        /// Turns a prefix letter from GetPrefix into the word appended to the spoken result, with a
        /// leading space; "0" and unknown text give nothing.
        /// </summary>
        private string PrefixToText(string ch)
        {
            switch (ch)
            {
                case "k":
                    return " kilo";
                case "M":
                    return " mega";
                case "G":
                    return " giga";
                case "T":
                    return " tera";
                case "P":
                    return " peta";
                case "E":
                    return " exa";
                case "Z":
                    return " zetta";
                case "Y":
                    return " yotta";
                case "m":
                    return " milli";
                case "µ":
                    return " micro";
                case "n":
                    return " namo";
                case "p":
                    return " pico";
                case "f":
                    return " femto";
                case "a":
                    return " atto";
                case "z":
                    return " zepto";
                case "y":
                    return " yocto";
                case "0":
                    return "";
            }
            return "";
        }// PrefixToText

        /// <summary>
        /// Prefix letter for a power of ten by unit dimension. For areas the power counts per
        /// square, so 6 maps to "k" and -6 to "m", as 1 km² is 10^6 m²; lengths and volumes use the
        /// plain table. Unlisted values, and any other dimension, return the number as text.
        /// </summary>
        private string xGetPrefix(int v, int unitDimension)
        {
            if (unitDimension == (int)LengthType.Length)
            {
                switch (v)
                {
                    case 3:
                        return "k";
                    case 6:
                        return "M";
                    case 9:
                        return "G";
                    case 12:
                        return "T";
                    case 15:
                        return "P";
                    case 18:
                        return "E";
                    case 21:
                        return "Z";
                    case 24:
                        return "Y";
                    case -3:
                        return "m";
                    case -6:
                        return "µ";
                    case -9:
                        return "n";
                    case -12:
                        return "p";
                    case -15:
                        return "f";
                    case -18:
                        return "a";
                    case -21:
                        return "z";
                    case -24:
                        return "y";
                    case 0:
                        return "0";
                }

            }
            else if (unitDimension == (int)LengthType.Area)
            {
                switch (v)
                {
                    case 6:
                        return "k";
                    case 12:
                        return "M";
                    case 18:
                        return "G";
                    case 24:
                        return "T";
                    case 30:
                        return "P";
                    case 36:
                        return "E";
                    case 42:
                        return "Z";
                    case 48:
                        return "Y";
                    case -6:
                        return "m";
                    case -12:
                        return "µ";
                    case -18:
                        return "n";
                    case -24:
                        return "p";
                    case -30:
                        return "f";
                    case -36:
                        return "a";
                    case -42:
                        return "z";
                    case -48:
                        return "y";
                    case 0:
                        return "0";
                }
            }
            else if (unitDimension == (int)LengthType.Volume)
            {
                switch (v)
                {
                    case 3:
                        return "k";
                    case 6:
                        return "M";
                    case 9:
                        return "G";
                    case 12:
                        return "T";
                    case 15:
                        return "P";
                    case 18:
                        return "E";
                    case 21:
                        return "Z";
                    case 24:
                        return "Y";
                    case -3:
                        return "m";
                    case -6:
                        return "µ";
                    case -9:
                        return "n";
                    case -12:
                        return "p";
                    case -15:
                        return "f";
                    case -18:
                        return "a";
                    case -21:
                        return "z";
                    case -24:
                        return "y";
                    case 0:
                        return "0";
                }

            }
            return v.ToString(ListTools.culture);
        }// xGetPrefix



        /// <summary>
        /// Inverse of GetPrefix for the Prefix enum: Kilo gives 3, Micro gives -6 and so on; Null
        /// and any value not listed give 0.
        /// </summary>
        private int GetPrefixValue(Prefix symbol)
        {
            switch (symbol)
            {
                case Prefix.Kilo:
                    return 3;

                case Prefix.Mega:
                    return 6;

                case Prefix.Giga:
                    return 9;

                case Prefix.Tera:
                    return 12;

                case Prefix.Peta:
                    return 15;

                case Prefix.Exa:
                    return 18;

                case Prefix.Zetta:
                    return 21;

                case Prefix.Yotta:
                    return 24;

                case Prefix.Milli:
                    return -3;

                case Prefix.Micro:
                    return -6;

                case Prefix.Nano:
                    return -9;

                case Prefix.Pico:
                    return -12;

                case Prefix.Femto:
                    return -15;

                case Prefix.Atto:
                    return -18;

                case Prefix.Zepto:
                    return -21;

                case Prefix.Yocto:
                    return -24;

                case Prefix.Null:
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// Chooses the power of ten a result is shown with. AutoPrefix keeps the value's own
        /// exponent; a start prefix alone fixes the exponent; with an end prefix too, the own
        /// exponent is clamped between them. Example: start Kilo, end Giga: exponent 12 gives 9,
        /// exponent 0 gives 3 and 6 stays 6. If the end lies below the start, the end wins.
        /// </summary>
        private int CalculatePresetPrefix(MathBox mb, int actualExponent)
        {
            int exponent = 0;
            int actPrefix = 0;
            int endPrefix = 0;

            if (mb.aPrefix == Prefix.AutoPrefix)
            {
                exponent = actualExponent;
            }
            else
            {
                // is end exponent defined
                if (mb.ePrefix != Prefix.Nil)
                {
                    endPrefix = GetPrefixValue(mb.ePrefix);
                    actPrefix = GetPrefixValue(mb.aPrefix);
                    exponent = System.Math.Max(actualExponent, actPrefix);
                    exponent = System.Math.Min(exponent, endPrefix);
                }
                else
                {
                    exponent = GetPrefixValue(mb.aPrefix);
                }
            }
            return exponent;
        } // CalculatePresetPrefix

        /// <summary>
        /// Rewrites mantissa baseValue so the value keeps its size when the exponent becomes the
        /// preset one from CalculatePresetPrefix. The point is removed and a position counter moves
        /// left for a larger exponent, prepending zeros when it runs out, or right for a smaller
        /// one, appending zeros; then the point is put back. Example: "4.7" with exponent 0 and
        /// target 3 becomes "0.0047"; "4.7" with exponent 3 and target 0 becomes "4700".
        /// </summary>
        private void AdjustPrefix(MathBox mb, ref string baseValue, ref string actualExponent)
        {
            int actual = Convert.ToInt32(actualExponent, ListTools.culture);
            int frefix = CalculatePresetPrefix(mb, actual);

            if (frefix == actual)
                return;
            if (frefix > actual)
            {
                int dot;

                dot = baseValue.IndexOf(".");

                if (dot > 0)
                {
                    baseValue = baseValue.Substring(0, dot) + baseValue.Substring(dot + 1);
                }
                else
                {
                    dot = baseValue.Length;
                }
                for (int i = actual; i < frefix; i++)
                {
                    if (dot > 0)
                    {
                        dot--;
                    }
                    else
                    {
                        baseValue = "0" + baseValue;
                    }
                }
                // A counter still inside the digits puts the point there; at zero every digit is
                // fractional and "0." is put in front.
                if (dot > 0)
                {
                    baseValue = baseValue.Substring(0, dot) + "." + baseValue.Substring(dot);
                }
                else
                {
                    baseValue = "0." + baseValue;
                }
            }
            else if (frefix < actual)
            {
                int dot;

                dot = baseValue.IndexOf(".");

                if (dot > 0)
                {
                    baseValue = baseValue.Substring(0, dot) + baseValue.Substring(dot + 1);
                }
                else
                {
                    dot = baseValue.Length;
                }
                for (int i = actual; i > frefix; i--)
                {
                    if (dot < baseValue.Length)
                    {
                        dot++;
                    }
                    else
                    {
                        baseValue = baseValue + "0";
                        dot++;
                    }
                }
                // When the counter reached the end the value is whole and no point is written.
                if (dot < baseValue.Length)
                {
                    baseValue = baseValue.Substring(0, dot) + "." + baseValue.Substring(dot);
                }
            }
            // The exponent text now holds the preset power, which ValToStr may turn into a prefix
            // letter.
            actualExponent = frefix.ToString(ListTools.culture);
        } // AdjustPrefix

        /// <summary>
        /// Computes big × 10^Exponent and formats it with fs. The decimal type is used while big
        /// fits it and the exponent's magnitude stays below 28; otherwise the value goes through
        /// double, with its lower precision. Example: big 12345 and Exponent -2 give 123.45 in
        /// decimal.
        /// </summary>
        private static string FormatBigFloat(MathBox rb, Number n, string fs)
        {
            string s = "";
            bool exponentNegativ = n.Exponent < 0;

            if (n.big > new BigInteger(decimal.MaxValue) || Math.Abs(n.Exponent) >= 28)
            {
                double d, e;

                e = Math.Pow(10, Math.Abs(n.Exponent));
                if (exponentNegativ)
                {
                    d = (double)n.big / e;
                }
                else
                {
                    d = (double)n.big * e;
                }
                s = d.ToString(fs, ListTools.culture);
            }
            else
            {
                decimal d, e;

                e = (decimal)Math.Pow(10, Math.Abs(n.Exponent));
                if (exponentNegativ)
                {
                    d = (decimal)n.big / e;
                }
                else
                {
                    d = (decimal)n.big * e;
                }
                s = d.ToString(fs, ListTools.culture);
            }
            return s;
        } // FormatBigFloat
        /// <summary>
        /// Formats n in scientific form, splitting mantissa s from exponent text expoStr. The
        /// pattern has one leading digit and up to FloatDigits - 1 optional decimals, and "E-0"
        /// prints a sign only for negative exponents: FloatDigits 4 turns 1234 into "1.234E3". Big
        /// values use BigToExponent. In engineering and prefix modes the exponent is then moved to
        /// a multiple of 3 and a fixed prefix applied; an exponent of "0" becomes empty.
        /// </summary>
        private void FormatExponent(MathBox rb, Number n, out string s, out string expoStr)
        {
            string fs;
            fs = "0.";
            for (int i = 2; i <= rb.FloatDigits; i++)
            {
                fs += "#";
            }
            fs += "E-0";

            if (n.typeFlag == NumTypeFlagSet.Decimal)
                s = n.Val.ToString(fs, ListTools.culture);
            else if (n.typeFlag == NumTypeFlagSet.Real)
                s = n.Val.ToString(fs, ListTools.culture);
            else if (n.typeFlag == NumTypeFlagSet.Infinity)
                s = BigToExponent(n.big, n.Exponent, rb.FloatDigits);
            else
                s = n.Long.ToString(fs, ListTools.culture);

            // The substring is taken before the check; with no 'E' expo is -1, the substring is
            // the whole text and the next lines clear it.
            int expo = s.IndexOf('E');

            expoStr = s.Substring(expo + 1);
            if (expo < 0)
            {
                expoStr = "";
            }
            else
            {
                s = s.Substring(0, expo);

                if (rb.displayMode == DisplayMode.ExponentTech || rb.displayMode == DisplayMode.Prefix)
                {
                    long l = Convert.ToInt64(expoStr, ListTools.culture);
                    // The remainder keeps the exponent's sign in C#, so 4 gives 1, 5 gives 2, -4
                    // gives -1 and -5 gives -2; each case moves the point right and lowers the
                    // exponent to the next multiple of 3 below.
                    int zx = (int)(l % 3);

                    if (zx != 0)
                    {
                        // The mantissa is given a point and padded with zeros to 4 characters, or
                        // 5 with a minus sign, so there are digits to move the point over.
                        // Example: "1.2" becomes "1.20".
                        expo = s.IndexOf('.');
                        if (expo < 0)
                        {
                            s = s + ".0";
                            expo = s.Length - 2;
                        }
                        if (s[0] == '-')
                        {
                            while (s.Length < 5)
                                s = s + "0";
                        }
                        else
                        {
                            while (s.Length < 4)
                                s = s + "0";
                        }

                        // Examples: "1.23" with exponent 4 gives "12.3" and 3; with exponent 5,
                        // "123." and 3. With -4 the exponent drops by 2 to -6 and the point moves
                        // two places; with -5 it drops by 1 to -6 and the point moves one.
                        if (zx == 1)
                        {
                            expoStr = (Convert.ToInt64(expoStr) - 1).ToString(ListTools.culture);
                            s = s.Substring(0, expo) + s.Substring(expo + 1, 1) + "." + s.Substring(expo + 2);
                        }
                        else if (zx == 2)
                        {
                            expoStr = (Convert.ToInt64(expoStr) - 2).ToString(ListTools.culture);
                            s = s.Substring(0, expo) + s.Substring(expo + 1, 2) + "." + s.Substring(expo + 3);
                        }

                        if (zx == -1)
                        {
                            expoStr = (Convert.ToInt64(expoStr) - 2).ToString(ListTools.culture);
                            s = s.Substring(0, expo) + s.Substring(expo + 1, 2) + "." + s.Substring(expo + 3);
                        }
                        else if (zx == -2)
                        {
                            expoStr = (Convert.ToInt64(expoStr) - 1).ToString(ListTools.culture);
                            s = s.Substring(0, expo) + s.Substring(expo + 1, 1) + "." + s.Substring(expo + 2);
                        }
                    }
                    // A point left at the end, as in "123.", is removed.
                    expo = s.IndexOf('.');
                    if (expo + 1 == s.Length)
                    {
                        s = s.Substring(0, expo);
                    }

                    // With a fixed prefix the mantissa is shifted again to the preset exponent.
                    if (rb.aPrefix != Prefix.AutoPrefix)
                    {
                        AdjustPrefix(rb, ref s, ref expoStr);
                    }
                }
                if (expoStr == "0")
                    expoStr = "";
            }
        } // FormatExponent

        /// <summary>
        /// Writes a fraction over three grid rows: numerator in row 0, denominator in row 2, each
        /// formatted as a double through ValToStr to measure its length, the shorter one centered
        /// by half the difference. Example: 7/125 puts 7 at column 2 and 125 at column 1.
        /// TestForSlash is then called for cell (1, 1) in the row between them.
        /// </summary>
        private void WriteFraction(ResultBox rb, Number n)
        {
            // Rows are appended until the grid has the three rows used below.
            while (rb.textGrid.rowCount < 3)
            {
                rb.textGrid.AppendRow();
            }
            string s = "";
            string expo = "";
            string unitStr = "";
            string talk = "";
            bool val;
            Number sn = new Number((double)n.numerator);
            ValToStr(rb, sn, out s, out expo, out val, out unitStr, out talk);
            int a = s.Length + expo.Length;
            Number sd = new Number((double)n.denominator);
            ValToStr(rb, sd, out s, out expo, out val, out unitStr, out talk);
            int d = s.Length + expo.Length;

            if (a < d)
            {
                rb.textGrid.actCol = 1 + (d - a) / 2;
            }
            else
            {
                rb.textGrid.actCol = 1;
            }
            rb.textGrid.actRow = 0;
            WriteValue(rb, sn, 0, false, false);

            if (a > d)
            {
                rb.textGrid.actCol = 1 + (a - d) / 2;
            }
            else
            {
                rb.textGrid.actCol = 1;
            }
            rb.textGrid.actRow = 2;
            WriteValue(rb, sd, 0, false, false);

            rb.textGrid.TestForSlash(1, 1, false);
        }

        /// <summary>
        /// Looks up the token named by the unit's symbol and returns a copy of it without unit, so
        /// it can act as a plain factor, with its unit exponent as baseExponent. Without such a
        /// token it returns null and baseExponent 0.
        /// </summary>
        private Token SearchUnitValue(Number n, out int baseExponent)
        {
            baseExponent = 0;
            Token ve = null;

            Token u = ListTools.gridList.SearchToken(n.unit.symbol);
            if (u != null)
            {
                baseExponent = u.unit.exponent;

                ve = new Token();
                ve.Read(u);
                ve.unit = null;
            }
            return ve;
        }

        /// <summary>
        /// Same lookup as SearchUnitValue, but reports only whether the unit exists and its base
        /// exponent.
        /// </summary>
        private bool SearchBaseExponent(Number n, out int baseExponent)
        {
            Token ve = ListTools.gridList.SearchToken(n.unit.symbol);
            baseExponent = 0;

            if (ve != null)
            {
                baseExponent = ve.unit.exponent;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rescales n by its unit's value: Slashf is applied with the unit token once per power, ex
        /// = unit exponent - base exponent + 1. Example: a unit with exponent 2 over a base of 1
        /// gives ex 2, so Slashf runs twice; 3 runs it three times. The initial baseExpo of 1 is
        /// overwritten by SearchUnitValue. A missing unit token sets e515 and returns a
        /// default-constructed Number.
        /// </summary>
        private Number ConvertUnit(Number n, out int baseExpo)
        {
            baseExpo = 1;
            Token ve = SearchUnitValue(n, out baseExpo);
            Number Result = new Number();

            if (ve != null)
            {
                int ex = n.unit.exponent - baseExpo + 1;
                if (ex == 3)
                {
                    Number t = new Number();
                    Number s = new Number();

                    t.Slashf(n, ve);
                    s.Slashf(t, ve);
                    Result.Slashf(s, ve);
                }
                else if (ex == 2)
                {
                    Number s = new Number();

                    s.Slashf(n, ve);
                    Result.Slashf(s, ve);
                }
                else
                {
                    Result.Slashf(n, ve);
                }
            }
            else
            {
                Error.SetErrorMsg(EN.e515, n.col, n.row, n.box);
            }
            return Result;
        }

        private static void GetPreferedUnit()
        {
        }
        /// <summary>
        /// Produces the unit text and rescales n to that unit. The box's preferred unit replaces
        /// n's unit when CompareGroup reports no error, or on a dimension error when bit exponent -
        /// 1 of expoRange is set, keeping n's exponent. After ConvertUnit the power shown is unit
        /// exponent minus base exponent plus 1, printed as ² or ³. Each chained unit adds "*" or
        /// "/", its own power, and applies its baseValue: Slashf for "*", Mulf for "/". A chained
        /// unit with no token sets e513.
        /// </summary>
        private void FormatUnit(MathBox rb, Number n, out string unitStr)
        {
            unitStr = "";
            int szx = 1;

            Number c = new Number();
            Number d = new Number();

            if (n.unit != null)
            {
                if (rb.PreferUnit != null)
                {

                    GroupError result = UnitTools.CompareGroup(rb.PreferUnit, n.unit);

                    if (result == GroupError.NoError)
                    {
                        n.unit = rb.PreferUnit.Clone();
                    }

                    if (result == GroupError.DimensionError)
                    {
                        // Example: an exponent of 3 tests bit 2, value 4, of expoRange.
                        if (((1 << (n.unit.exponent - 1)) & rb.PreferUnit.expoRange) != 0)
                        {
                            int exp = n.unit.exponent;
                            n.unit = rb.PreferUnit.Clone();
                            n.unit.exponent = exp;

                        }
                    }
                }
                n.Read(ConvertUnit(n, out szx));
                if (n.unit != null)
                    szx = n.unit.exponent - szx + 1;

                if (n.unit != null)
                {
                    unitStr = UnitTools.LengthSymbol[(int)n.unit.type];
                    if (szx == 2)
                    {
                        unitStr = unitStr + "²";
                    }
                    if (szx == 3)
                    {
                        unitStr = unitStr + "³";
                    }
                    for (Unit s = n.unit.next; s != null; s = s.next)
                    {
                        if (s.operatorId == OpId.Mul)
                        {
                            unitStr = unitStr + "*";

                            if (s.baseValue != 1)
                            {
                                c.Read(s.baseValue);

                                d.Slashf(n, c);
                                n.Read(d);
                            }
                        }
                        else if (s.operatorId == OpId.Slash)
                        {
                            unitStr = unitStr + "/";
                            if (s.baseValue != 1)
                            {
                                c.Read(s.baseValue);

                                d.Mulf(n, c);
                                n.Read(d);
                            }
                        }

                        Token sb = ListTools.gridList.SearchToken(s.symbol);
                        if (sb != null)
                        {
                            szx = s.exponent - sb.unit.exponent + 1;
                            unitStr = unitStr + UnitTools.LengthSymbol[(int)s.type];

                            if (szx == 2)
                            {
                                unitStr = unitStr + "²";
                            }
                            if (szx == 3)
                            {
                                unitStr = unitStr + "³";
                            }

                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e513, n.col, n.row, n.box);
                        }
                    }
                }

            }
        }// FormatUnit

        /// <summary>
        /// Expands each hex digit to four bits, keeping the leading zeros of every digit: "A3"
        /// gives "10100011" and "5" gives "0101". A character that is not a hex digit makes
        /// Convert.ToInt64 throw.
        /// </summary>
        public static string HexToBin(string x)
        {
            string result = "";

            foreach (char ch in x)
            {
                string bin = Convert.ToString(Convert.ToInt64(ch.ToString(), 16), 2);
                while (bin.Length < 4)
                    bin = "0" + bin;
                result += bin;
            }
            return result;
        }// HexToBin

        /// <summary>
        /// The hex text is read as one non-negative number and written in base 8. Example: "1F"
        /// becomes "37".
        /// </summary>
        public static string HexToOct(string x)
        {
            string result = "";

            // The leading "0" matters: with NumberStyles.HexNumber BigInteger.Parse reads a first
            // digit of 8 or more as a sign bit, so "F" alone would be -1; it also turns empty
            // input into 0, which gives "0".
            BigInteger v = BigInteger.Parse("0" + x, System.Globalization.NumberStyles.HexNumber);
            do
            {
                result = ((int)(v % 8)).ToString(ListTools.culture) + result;
                v /= 8;
            } while (v > 0);
            return result;
        }// HexToOct

        /// <summary>
        /// Writes bi × 10^ex with digits decimals. For a negative ex that leaves integer digits,
        /// the text is passed to BigNumber.BigRound with b, the integer digit count a plus the
        /// decimals, the point goes after digit a, and zeros pad the decimals. A non-negative ex
        /// appends ex zeros, then a point and digits zeros: bi 12, ex 2, digits 2 give "1200.00".
        /// </summary>
        public static string BigToFix(BigInteger bi, int ex, int digits)
        {
            string s = bi.ToString();

            if (ex < 0)
            {
                ex = Math.Abs(ex);
                int a = s.Length - ex;
                int b = a + digits;

                if (ex < s.Length)
                {
                    s = BigNumber.BigRound(s, b);
                    s = s.Insert(a, ".");
                    while (s.Length <= b)
                        s += "0";
                }
                else
                {
                    // For a value below 1, one leading zero is added per missing digit, at most
                    // digits of them, and BigRound gets the room left. Example: bi 5, ex -3,
                    // digits 4 give the head "0.00" before the rounded digits.
                    int c = 0;
                    string nulls = "0.";
                    while (ex > s.Length && c < digits)
                    {
                        c++;
                        ex--;
                        nulls += "0";
                    }
                    s = BigNumber.BigRound(s, digits - nulls.Length + 2);
                    s = nulls + s;
                }
            }
            else
            {
                while (ex > 0)
                {
                    s += "0";
                    ex--;
                }
                if (digits > 0)
                {
                    s += ".";

                    while (digits > 0)
                    {
                        s += "0";
                        digits--;
                    }
                }
            }

            return s;
        } // BigToFix

        /// <summary>
        /// Writes bi × 10^ex with at most digits significant digits in plain form where that fits.
        /// The sign is removed first and restored at the end; ex grows by the digits BigRound
        /// dropped. For a negative ex the point goes inside or in front of the digits and trailing
        /// zeros and point are cut; needing leading zeros sends the value to BigToExponent. For a
        /// positive ex zeros are appended up to digits characters and any rest becomes an "E"
        /// suffix, which FormatFloat detects.
        /// </summary>
        public static string BigToFloat(BigInteger bi, int ex, int digits)
        {
            string s = bi.ToString();
            if (s[0] == '-')
                s = s.Substring(1);

            string bx = BigNumber.BigRound(s, digits);
            ex += s.Length - bx.Length;

            if (ex < 0)
            {
                if (Math.Abs(ex) < bx.Length)
                    bx = bx.Insert(bx.Length + ex, ".");
                else if (Math.Abs(ex) == bx.Length)
                    bx = "0." + bx;
                else
                {
                    // The exponent is taken back by the dropped digits, because BigToExponent
                    // works from the unrounded bi.
                    return BigToExponent(bi, ex - s.Length + bx.Length, digits);
                }
                while (bx[bx.Length - 1] == '0')
                    bx = bx.Substring(0, bx.Length - 1);
                if (bx[bx.Length - 1] == '.')
                    bx = bx.Substring(0, bx.Length - 1);
            }
            else if (ex > 0)
            {
                while (bx.Length < digits && ex > 0)
                {
                    bx += "0";
                    ex--;
                }
                if (ex > 0)
                    bx = bx + "E" + ex.ToString(ListTools.culture);
            }
            if (bi.Sign == -1)
                bx = "-" + bx;
            return bx;
        } // BigToFloat

        /// <summary>
        /// Formats bi in .NET "E" notation with digits - 1 decimals, splits off the exponent, trims
        /// trailing zeros of the mantissa while it is longer than 3 characters and adds ex to the
        /// exponent. Example: bi 12000, digits 4, ex -2: "1.200E+004" becomes "1.2E2".
        /// </summary>
        public static string BigToExponent(BigInteger bi, int ex, int digits)
        {
            string s = bi.ToString("E" + (digits - 1).ToString(ListTools.culture));
            string[] e = s.Split('E', 'e');
            string m = e[0];

            while (m.Length > 3 && m[m.Length - 1] == '0')
                m = m.Substring(0, m.Length - 1);

            s = m + "E" + (Convert.ToInt32(e[1]) + ex).ToString(ListTools.culture);
            return s;
        } // BigToExponent


        /// <summary>
        /// Formats with the "G" pattern and FloatDigits significant digits. Big values use
        /// BigToFloat when big is at most 10^FloatDigits; larger ones leave s empty and set
        /// floatAsExp so ValToStr formats them in exponent form. Any 'E' in the text, as "G"
        /// produces for very large or small values, also sets floatAsExp.
        /// </summary>
        private void FormatFloat(MathBox rb, Number n, out string s, ref bool floatAsExp)
        {
            string fs;

            fs = "G" + rb.FloatDigits.ToString(ListTools.culture);

            if (n.typeFlag == NumTypeFlagSet.Decimal)
                s = n.dec.ToString(fs, ListTools.culture);
            else if (n.typeFlag == NumTypeFlagSet.Real)
                s = n.Val.ToString(fs, ListTools.culture);
            else if (n.typeFlag == NumTypeFlagSet.Infinity)
            {
                if ((double)n.big <= Math.Pow(10, rb.FloatDigits))
                    s = BigToFloat(n.big, n.Exponent, rb.FloatDigits);
                else
                {
                    s = "";
                    floatAsExp = true;
                }
            }
            else
                s = n.Long.ToString(fs, ListTools.culture);

            if (s.IndexOf('E') > 0)
            {
                floatAsExp = true;
            }
        } // FormatFloat

        /// <summary>
        /// Formats one value for display, working on a new Number n built from tk. FormatUnit first
        /// rescales n and produces the unit text, then the box's display mode picks the mantissa
        /// text. Outputs: s the mantissa or full text, expoStr the exponent or prefix letter,
        /// exPrefix true when expoStr is a prefix letter, unitStr the unit text; talk is always
        /// empty. Base conversions past their limits set e143, e468 or e467 and leave s empty.
        /// </summary>
        public void ValToStr(MathBox rb, Number tk, out string s, out string expoStr, out bool exPrefix, out string unitStr, out string talk)
        {
            talk = "";

            Number n = new Number(tk);

            expoStr = "";
            s = "";
            unitStr = "";

            string preset = "";
            exPrefix = false;
            bool floatAsExp = false;

            FormatUnit(rb, n, out unitStr);

            switch (rb.displayMode)
            {
                // Big values are first cut to their integer part by BigTrunc; the magnitude is
                // written in hex with "0x" and a negative value gets a leading "-".
                case DisplayMode.Hex:
                    {
                        switch (NumberTools.MathMode)
                        {
                            case MathAccuracyMode.BigNum:
                                {
                                    BigInteger bi = BigNumber.BigTrunc(n.big, n.Exponent);
                                    s = "0x" + BigInteger.Abs(bi).ToString("X");

                                    if (bi.Sign == -1)
                                        s = "-" + s;
                                }
                                break;

                            case MathAccuracyMode.Decimal:
                                {
                                    try
                                    {
                                        // The X format gets the magnitude; the sign is put in
                                        // front.
                                        s = $"{(ulong)Math.Abs(n.Long):X}";
                                        s = s.Substring(0, Math.Min(18, s.Length));
                                        s = "0x" + s;
                                        if (n.Long < 0)
                                            s = "-" + s;
                                    }
                                    catch (Exception ex)
                                    {
                                        Error.SetErrorMsg(EN.e143, tk.col, tk.row, tk.box);
                                    }
                                }
                                break;

                            case MathAccuracyMode.Double:
                                {
                                    try
                                    {
                                        // Double mode accepts magnitudes up to 2^48 only; larger
                                        // ones, or a failure, set e143 and leave s empty. Example:
                                        // -255 gives "-0xFF".
                                        if (Math.Abs(n.Long) <= (long)Math.Pow(2, 48))
                                        {
                                            s = $"{(ulong)Math.Abs(n.Long):X}";
                                            s = s.Substring(0, Math.Min(12, s.Length));
                                            s = "0x" + s;
                                            if (n.Long < 0)
                                                s = "-" + s;
                                        }
                                        else
                                            Error.SetErrorMsg(EN.e143, tk.col, tk.row, tk.box);
                                    }
                                    catch (Exception)
                                    {
                                        Error.SetErrorMsg(EN.e143, tk.col, tk.row, tk.box);
                                    }
                                }
                                break;
                        }
                    }
                    break;

                case DisplayMode.Bin:
                    {
                        switch (NumberTools.MathMode)
                        {
                            case MathAccuracyMode.BigNum:
                                {
                                    BigInteger bi = BigNumber.BigTrunc(n.big, n.Exponent);
                                    s = BigInteger.Abs(bi).ToString("X");
                                    s = HexToBin(s);
                                    s = "0b" + s;

                                    if (bi.Sign == -1)
                                        s = "-" + s;
                                }
                                break;

                            case MathAccuracyMode.Decimal:
                            case MathAccuracyMode.Double:
                                {
                                    try
                                    {
                                        // Decimal and double modes share the 2^48 limit; beyond it
                                        // e468 is set and s stays empty. Example: 5 gives "5" in
                                        // hex and "0b0101" after HexToBin.
                                        if (Math.Abs(n.Long) <= (long)Math.Pow(2, 48))
                                        {
                                            s = $"{(ulong)Math.Abs(n.Long):X}";
                                            s = HexToBin(s);
                                            s = "0b" + s;
                                            if (n.Long < 0)
                                                s = "-" + s;
                                        }
                                        else
                                        {
                                            Error.SetErrorMsg(EN.e468, tk.col, tk.row, tk.box);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        Error.SetErrorMsg(EN.e468, tk.col, tk.row, tk.box);
                                    }
                                }
                                break;
                        }
                    }
                    break;

                case DisplayMode.Octal:
                    {
                        switch (NumberTools.MathMode)
                        {
                            case MathAccuracyMode.BigNum:
                                {
                                    BigInteger bi = BigNumber.BigTrunc(n.big, n.Exponent);
                                    s = BigInteger.Abs(bi).ToString("X");
                                    // Octal goes through the hex text and HexToOct and is marked
                                    // with "0c"; the non-big modes set e467 past 2^48.
                                    s = HexToOct(s);
                                    s = "0c" + s;

                                    if (bi.Sign == -1)
                                        s = "-" + s;
                                }
                                break;

                            case MathAccuracyMode.Decimal:
                            case MathAccuracyMode.Double:
                                {
                                    try
                                    {
                                        if (Math.Abs(n.Long) <= (long)Math.Pow(2, 48))
                                        {
                                            s = $"{(ulong)Math.Abs(n.Long):X}";
                                            s = HexToOct(s);
                                            s = "0c" + s;
                                            if (n.Long < 0)
                                                s = "-" + s;
                                        }
                                        else
                                        {
                                            Error.SetErrorMsg(EN.e467, tk.col, tk.row, tk.box);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        Error.SetErrorMsg(EN.e467, tk.col, tk.row, tk.box);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                    // fix format x.xxx

                case DisplayMode.Fix:
                    // Fix mode builds "0." plus FixDigits zeros, so FixDigits 3 shows 2.5 as
                    // "2.500"; big values use BigToFix with the same digit count and complex
                    // values their own ToString.
                    preset = "0.";

                    for (int i = 1; i <= rb.FixDigits; i++)
                    {
                        preset += "0";
                    }
                    if (n.typeFlag == NumTypeFlagSet.Decimal)
                    {
                        s = n.dec.ToString(preset, ListTools.culture);
                    }
                    else if (n.typeFlag == NumTypeFlagSet.Real)
                    {
                        s = n.Val.ToString(preset, ListTools.culture);
                    }
                    else if (n.typeFlag == NumTypeFlagSet.Infinity)
                    {
                        s = BigToFix(n.big, n.Exponent, rb.FixDigits);
                    }
                    else if (n.typeFlag == NumTypeFlagSet.Complex)
                    {
                        s = n.complex.ToString(ListTools.culture);
                    }
                    else
                        s = n.Long.ToString(preset, ListTools.culture);
                    break;
                // Float mode may set floatAsExp, which sends the value to exponent form below.
                case DisplayMode.Float:
                    FormatFloat(rb, n, out s, ref floatAsExp);
                    break;

                case DisplayMode.DateTime:
                    try
                    {
                        /*
// output formats:
"D"	-	Long Date	-	Tuesday, April 10, 2012
"F"	-	Long Date and Time	-	Tuesday, April 10, 2012 9:15:07 PM
"d"	-	Short Date	-	4/10/2012
"f"	-	Short Date and Time	-	Tuesday, April 10, 2012 9:15 PM
"g"	-	General Short Date and Time	-	4/10/2012 9:15 PM
"G"	-	General Long Date and Time	-	4/10/2012 9:15:07 PM
"M", "m"	-	Month Day	-	April 10
"O", "o"	-	ISO 8601 Date	-	2012-04-10T21:15:07.0410000
"R", "r"	-	RCF1123 Date	-	Tue, 10 Apr 2012 21:15:07 GMT
"s"	-	Sortable Date and Time	-	2012-04-10T21:15:07
"T"	-	Long Time	-	9:15:07 PM
"t"	-	Short Time	-	9:15 PM
"U"	-	Universal Full Date and Time	-	Wednesday, April 11, 2012 4:15:07 AM
"u"	-	Universal Sortable Date and Time	-	2012-04-11 04:15:07Z
"Y", "y"	-	Year Month	-	April, 2012
*/
                        DateTime d = new DateTime(n.Long);
                        // The DateTime constructor reads n.Long as ticks and throws for a count
                        // outside its range; the catch reports that message under code 3037.
                        // ToString without a provider uses the current culture.
                        preset = GetDateTimeFormatKey(rb);
                        s = d.ToString(preset); ;
                    }
                    catch (Exception ex)
                        {
                        Error.UseErrorTextPos("3037: " + ex.Message);
                        }
                    break;
            }

            // Exponent form is used in the ExponentScien, ExponentTech and Prefix modes, and in
            // any mode whose float text asked for it; it replaces whatever s the switch produced.
            if ((!(rb.displayMode != DisplayMode.ExponentScien && rb.displayMode != DisplayMode.ExponentTech) || rb.displayMode == DisplayMode.Prefix) || floatAsExp)
            {
                FormatExponent(rb, n, out s, out expoStr);
            }
            // Prefix letters are only used without a unit, or with a unit of baseValue 1 and
            // exponent 1, and for an exponent from -24 to 24. Example: 4700 gives mantissa "4.7",
            // exponent "3", then "k" with exPrefix true. An exponent outside that range stays
            // numeric; a squared or cubed unit, or one with another baseValue, drops the exponent
            // and falls back to float text.
            if (rb.displayMode == DisplayMode.Prefix)  // prefix symbol
            {
                if (n.unit == null || n.unit.baseValue == 1)
                {
                    if (expoStr != "")
                    {
                        if (n.unit == null || n.unit.exponent == 1)
                        {
                            int u = Convert.ToInt32(expoStr, ListTools.culture);
                            if ((u >= -24) && (u <= 24))
                            {
                                expoStr = GetPrefix(u);


                                exPrefix = true;
                            }
                        }
                        else
                        {
                            expoStr = "";
                            FormatFloat(rb, n, out s, ref floatAsExp);
                        }
                    }
                }
                else
                {
                    expoStr = "";
                    FormatFloat(rb, n, out s, ref floatAsExp);
                }
            }
        }

        /// <summary>
        /// For an area unit (exponent 2) multiplies the value by 10^(v % 6), formats it in exponent
        /// form and halves the resulting exponent; for other units it uses v % 9 and a third. The
        /// mantissa goes to s and the new exponent replaces v.
        /// </summary>
        private void DimesionCorrection(MathBox rb, Number n, out string s, ref int v)
        {
            s = "";
            string expstr = "";
            Number nx = new Number();

            int ter;

            if (n.unit.exponent == 2)
            {
                ter = v % 6;

                nx.Mulf(n, new Number(Math.Pow(10, ter)));

                FormatExponent(rb, nx, out s, out expstr);
                v = Convert.ToInt32(expstr, ListTools.culture);
                v = v / 2;
            }
            else
            {
                ter = v % 9;

                nx.Mulf(n, new Number(Math.Pow(10, ter)));

                FormatExponent(rb, nx, out s, out expstr);
                v = Convert.ToInt32(expstr, ListTools.culture);
                v = v / 3;
            }

        } // DimensionCorrection

        /// <summary>
        /// Maps the box's date-time sub mode to a standard .NET date-time format letter; a sub mode
        /// not listed gives "D", the long date.
        /// </summary>
        public string GetDateTimeFormatKey(MathBox mb)
        {
            switch (mb.displaySubMode)
            {
                case DisplaySubMode.LongDate:
                    return "D";
                case DisplaySubMode.LongDateTime:
                    return "F";
                case DisplaySubMode.ShortDate:
                    return "d";
                case DisplaySubMode.ShortDateTime:
                    return "f";
                case DisplaySubMode.GeneralShortDateTime:
                    return "g";
                case DisplaySubMode.GeneralLongDateTime:
                    return "G";
                case DisplaySubMode.UniversalFullDateTime:
                    return "U";
                case DisplaySubMode.UniversalSortDateTime:
                    return "u";
                case DisplaySubMode.MonthDay:
                    return "m";
                case DisplaySubMode.RCF1123:
                    return "r";
                case DisplaySubMode.SortDateTime:
                    return "s";
                case DisplaySubMode.ShortTime:
                    return "t";
                case DisplaySubMode.LongTime:
                    return "T";
                case DisplaySubMode.YearMonth:
                    return "Y";
            }
            return "D";
        }



        /// <summary>
        /// Returns the German word for a fixed set of spoken English terms when the voice language
        /// is "de"; any other language, or a term not in the set, returns the text unchanged.
        /// </summary>
        private string Translate(string text)
        {
            if (Speaker.VoiceLanguarge == "de")
            {
                switch (text)
                {
                    case "times":
                        return "mal";
                    case "power":
                        return "hoch";
                    case "binary":
                        return "binär";
                    case "hexadecimal":
                        return "hexadezimal";
                    case "octal":
                        return "oktal";
                    case "a table":
                        return "eine Tabelle";
                    case "endless":
                        return "unendlich";
                    case "is":
                        return "ist";
                    case "undefined":
                        return "undefiniert";
                    case "imaginary":
                        return "imaginär";
                }
            }
            return text;
        }

        /// <summary>
        /// Prepares result text for speech. Hex, binary and octal texts with a "0x", "0b" or "0c"
        /// head get the base name spoken before the digits; date-time text is left as is. Other
        /// text gets digit grouping left of the point: German voice format turns the point into a
        /// comma and groups with points, so "1234567.5" becomes "1.234.567,5"; otherwise commas
        /// group, giving "1,234,567.5".
        /// </summary>
        private string FormatVoiceNumber(ResultBox rb, string text)
        {
            int pos;

            switch (rb.displayMode)
            {
                case DisplayMode.Bin:
                case DisplayMode.Hex:
                case DisplayMode.Octal:
                    if (text != null && text.Length > 2)
                    {
                        switch (text.Substring(0, 2))
                        {
                            case "0x":
                            case "0X":
                                text = Translate("hexadecimal") + ": " + text.Substring(2);
                                break;
                            case "0b":
                            case "0B":
                                text = Translate("binary") + ": " + text.Substring(2);
                                break;
                            case "0c":
                            case "0C":
                                text = Translate("octal") + ": " + text.Substring(2);
                                break;
                        }
                    }
                    return text;

                case DisplayMode.DateTime:
                    return text;

                default:
                    break;
            }
            pos = text.IndexOf('.');
            if (pos < 0)
            {
                pos = text.Length;
            }


            if (Speaker.VoiceFormat == VoiceFormat.Deutsch)
            {
                text = text.Replace('.', ',');

                // pos starts at the point or text end and steps back 3 digits at a time, inserting
                // at each position above 0; insertions lie left of pos, so the next position is
                // still right.
                pos -= 3;
                while (pos > 0)
                {
                    text = text.Insert(pos, ".");
                    pos -= 3;
                }
            }
            else
            {
                pos -= 3;
                while (pos > 0)
                {
                    text = text.Insert(pos, ",");
                    pos -= 3;
                }
            }
            return text;
        }

        /// <summary>
        /// Writes one real value at the grid cursor. fast selects the first-pass recorder
        /// PutFastGridString; otherwise the text goes straight into the grid and, with talkResult,
        /// into talkString. fixDot pads the text with spaces until its point, or its end when there
        /// is none, sits at that index: fixDot 3 turns "4.5" into "  4.5". imaginary appends the
        /// CX.Complex character. The exponent follows as "∙10" and superscript digits or as a
        /// prefix letter, then the unit.
        /// </summary>
        public void WriteValue(ResultBox rb, Number tk, int fixDot, bool fast, bool imaginary)
        {
            string s = "";
            string expo = "";
            string unitStr = "";
            TChar ichr;
            string talk = "";
            bool val = false;

            // Endless values skip ValToStr and its unit text; they show only ∞.
            if ((tk.typeFlag & NumTypeFlagSet.Endless) == 0)
                ValToStr(rb, tk, out s, out expo, out val, out unitStr, out talk);
            else
            {
                s = "∞";
            }


            int nd = s.IndexOf(".");
            if (nd < 0)
            {
                nd = s.Length;
            }

            if (fixDot > 0)
            {
                while (fixDot > nd)
                {
                    s = " " + s;
                    fixDot--;
                }
            }
            if (fast)
            {
                PutFastGridString(rb.textGrid, s, tk);
                if (imaginary)
                {
                    PutFastGridString(rb.textGrid, CX.Complex.ToString(), tk);

                }

            }
            else
            {
                rb.textGrid.WriteString(s, CharFlagSet.Hal);
                if (imaginary)
                {
                    rb.textGrid.WriteString(CX.Complex.ToString(), CharFlagSet.Hal);

                }
                if (rb.talkResult)
                {
                    rb.talkString += FormatVoiceNumber(rb, s);
                }
            }


            // val is ValToStr's exPrefix: false means a numeric exponent, shown as "∙10" with
            // superscript digits and spoken as "times 10 power" plus the digits; true means a
            // prefix letter written as normal text and spoken as its word.
            if (expo != "")
            {
                if (!val)
                {
                    if (fast)
                    {
                        PutFastGridString(rb.textGrid, "∙10", tk);
                        // In fast mode the digits go to exponentString, which WriteTable writes as
                        // superscript in the second pass.
                        PutFastGridExpoString(rb.textGrid, expo, tk);
                    }
                    else
                    {
                        if (rb.talkResult)
                        {
                            rb.talkString += ", " + Translate("times") + " 10 " + Translate("power") + " "; // mal 10 hoch
                        }
                        rb.textGrid.WriteString("∙10", CharFlagSet.Hal);
                        ichr = new TChar();

                        ichr.flags = CharFlagSet.Hal | CharFlagSet.Super;

                        // The same ichr carries the Super flag for every digit; only its character
                        // changes before each WriteTChar.
                        for (int i = 0; i < expo.Length; i++)
                        {
                            ichr.baseChar = expo[i];
                            WriteTChar(rb.textGrid, ichr);

                            if (rb.talkResult)
                            {
                                rb.talkString = rb.talkString + ichr.baseChar.ToString();
                            }
                        }
                    }

                }
                else
                {
                    if (fast)
                    {
                        PutFastGridString(rb.textGrid, expo, tk);
                    }
                    else
                    {
                        rb.textGrid.WriteString(expo, CharFlagSet.Hal);
                        rb.talkString += PrefixToText(expo);
                    }
                }
            }


            // Units are written last; the direct path speaks them through UnitTools.UnitToText.
            if (unitStr != "")
            {
                if (fast)
                {
                    PutFastGridString(rb.textGrid, unitStr, tk);
                }
                else
                {
                    rb.textGrid.WriteString(unitStr, CharFlagSet.Hal);
                    rb.talkString = rb.talkString + " " + UnitTools.UnitToText(unitStr);
                }
            }
        } // WriteValue

        /// <summary>
        /// Writes ∞ with the Hal flag at the grid cursor; b must be a MathBox or the cast throws.
        /// </summary>
        private void WriteEndless(Box b)
        {
            TChar ichr;

            ichr = new TChar();
            MathBox rb = (MathBox)b;
            TextGrid rg = rb.textGrid;

            ichr.baseChar = '∞';
            ichr.flags |= CharFlagSet.Hal;

            WriteTChar(rg, ichr);
        } // WriteEndless

        /// <summary>
        /// True when FormatText has at least one character above code 32, so text of only spaces or
        /// control characters counts as no format.
        /// </summary>
        public bool IsFormatText(ResultBox rb)
        {
            if (rb.FormatText.Length > 0)
            {
                for (int i = 0; i < rb.FormatText.Length; i++)
                {
                    if (rb.FormatText[i] > 32)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Writes the format text before '#' at the grid cursor, ahead of the value; nothing is
        /// written when there is no '#'. talkString is replaced by that text only when it already
        /// holds something.
        /// </summary>
        public void WritePreFormat(ResultBox rb)
        {
            if (IsFormatText(rb))
            {
                int p = rb.FormatText.IndexOf("#");
                if (p >= 0)
                {
                    string pre = rb.FormatText.Substring(0, p);
                    rb.textGrid.WriteString(pre, CharFlagSet.Hal);

                    if (rb.talkResult && rb.talkString.Length > 0)
                    {
                        rb.talkString = pre + " ";
                    }
                }
            }
        } // WritePreFormat

        /// <summary>
        /// Writes the format text after '#', or the whole text when it has no '#', behind the
        /// value. Only the '#' case adds it to talkString.
        /// </summary>
        public void WritePostFormat(ResultBox rb)
        {
            if (IsFormatText(rb))
            {
                int p = rb.FormatText.IndexOf("#");
                if (p >= 0)
                {
                    if (p < rb.FormatText.Length)
                    {
                        string post = rb.FormatText.Substring(p + 1);
                        rb.textGrid.WriteString(post, CharFlagSet.Hal);

                        if (rb.talkResult)
                        {
                            rb.talkString = rb.talkString + " " + post;
                        }
                    }
                }
                else
                {
                    rb.textGrid.WriteString(rb.FormatText, CharFlagSet.Hal);
                }
            }
        } // WritePostFormat

        /// <summary>
        /// Writes a single result into rb's grid by type, resetting talkString first. Class objects
        /// go to WriteClass. Otherwise the flags are tested in order and the first match wins:
        /// number or decimal with pre- and post-format text, complex, fraction, boolean, string,
        /// list, endless, null. With talkResult the result is spoken, led by "name is " when
        /// rb.talkName is set and n is a Token.
        /// </summary>
        public void WriteToken(ResultBox rb, Number n)
        {
            string talk = "";

            rb.talkString = "";

            if (n.MathClassObj != null)
            {
                WriteClass(rb, n);
            }
            else
            {
                if (rb.talkResult)
                {
                    if (n is Token)
                    {
                        if (rb.talkName)
                            talk = Tools.AsciiToUnicode(((Token)n).name) + " " + Translate("is") + " ";
                    }
                    else
                    {
                        // For a value that is not a Token talkEnabled is switched off during the
                        // write and back on at the end.
                        rb.talkEnabled = false;
                    }
                }

                if ((n.typeFlag & (NumTypeFlagSet.Number | NumTypeFlagSet.Decimal)) != 0)
                {
                    WritePreFormat(rb);
                    WriteValue(rb, n, 0, false, false);
                    WritePostFormat(rb);
                    if (rb.talkResult)
                    {
                        Speaker.Say(talk + rb.talkString);
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.Complex) != 0)
                {
                    // WriteComplex speaks the result itself, so nothing is said here.
                    WriteComplex(rb, n, false, true);
                }
                else if ((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
                {
                    WriteFraction(rb, n);
                }
                else if ((n.typeFlag & NumTypeFlagSet.Boolean) != 0)
                {
                    if (Number.IsNull(n))
                    {
                        rb.textGrid.WriteString("FALSE", CharFlagSet.Hal);
                        if (rb.talkResult)
                        {
                            Speaker.Say(talk + "false");
                        }
                    }
                    else
                    {
                        rb.textGrid.WriteString("TRUE", CharFlagSet.Hal);
                        if (rb.talkResult)
                        {
                            Speaker.Say(talk + "true");
                        }
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.String) != 0)
                {
                    WriteString(rb, n);
                    if (rb.talkResult)
                    {
                        Speaker.Say(talk + n.text);
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.List) != 0)
                {
                    WriteArray(rb, n);
                    if (rb.talkResult)
                    {
                        Speaker.Say(talk + Translate("a table"));
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.Endless) != 0)
                {
                    WriteEndless(rb);
                    if (rb.talkResult)
                    {
                        Speaker.Say(talk + Translate("endless"));
                    }
                }
                else if ((n.typeFlag & NumTypeFlagSet.Null) != 0)
                {
                    rb.textGrid.WriteString("NIL", CharFlagSet.Hal);
                    if (rb.talkResult)
                    {
                        Speaker.Say(talk + Translate("undefined"));
                    }
                }
                rb.talkEnabled = true;
            }
        }

        /// <summary>
        /// Shows a class object as a two-column table of names and values. Aliased names are
        /// skipped; a value that is itself a class object is shown by the part of its ToString
        /// after the last '.', and a missing value as Nil. The lists are transposed and written
        /// through WriteToken, which reaches WriteArray as a list.
        /// </summary>
        private void WriteClass(ResultBox rb, Number n)
        {
            Number res = new Number();

            res.CreateList(2);
            res.list[0].CreateList(0);
            res.list[1].CreateList(0);
            res.box = rb;

            foreach (NamedNumber nn in n.MathClassObj.names)
            {
                if (nn.alias == null)
                {
                    res.list[0].list.Add(new Number(nn.name));

                    Number n1 = new Number();
                    if (nn.Value != null)
                    {
                        if (nn.Value.MathClassObj != null)
                        {
                            string ssr = nn.Value.MathClassObj.ToString();
                            // Finds the last '.' by repeated searches: for "Ns.Sub.Point" mp ends
                            // at 6 and "Point" is read.
                            int ip = 0;
                            int mp = 0;
                            while (ip >= 0)
                            {
                                mp = ip;
                                ip = ssr.IndexOf(".",ip+1);
                            }
                            n1.Read(ssr.Substring(mp + 1));
                        }
                        else
                        {
                            n1.Read(nn.Value);
                        }
                    }
                    else
                    {
                        n1.SetNil();
                    }
                    res.list[1].list.Add(n1);
                }
            }
            // res is passed as both source and target of Transpose.
            res.Transpose(res);
            WriteToken(rb, res);
        }

        /// <summary>
        /// Writes a complex value: the real part only when non-zero, then "+" if the imaginary part
        /// is zero or positive, since a negative part brings its own minus, then the imaginary part
        /// followed by the CX.Complex character. Example: 3 - 2i writes "3" and "-2" with the
        /// marker. In fast mode the temporary token's recorded text is appended to n.nex, which
        /// must exist. With talkResult and talk set, talkString is spoken, with "imaginary" added
        /// for a non-zero imaginary part.
        /// </summary>
        private void WriteComplex(ResultBox rb, Number n, bool fast, bool talk)
        {
            Token tx = new Token();
             short dot = n.col;

            if (n.complex.Real != 0)
            {
                tx.Read(n.complex.Real);
                WriteValue(rb, tx, 0, fast, false);
                string s;
                if (n.complex.Imaginary >= 0)
                {
                    s = "+";
                }
                else {
                    s = "";
                }
                rb.talkString += s;
                if (fast)
                {
                    n.nex.resultString += tx.nex.resultString;
                    PutFastGridString(rb.textGrid, s, n);
                }
                else {
                    rb.textGrid.WriteString(s, CharFlagSet.Hal);
                }
            }
            tx.Read(n.complex.Imaginary);
            WriteValue(rb, tx, 0, fast, true);
            if (fast)
            {
                n.nex.resultString += tx.nex.resultString;
                n.nex.resultLength = n.nex.resultString.Length;
            }
            if (rb.talkResult & talk)
            {
                if (n.complex.Imaginary != 0)
                {
                    rb.talkString += Translate("imaginary");
                }
                Speaker.Say(rb.talkString);
            }
        }

        /// <summary>
        /// Caps for the inline area IncreaseMathBox checks and reserves in a math box: at most 30
        /// columns and 10 rows, whatever the result's size.
        /// </summary>
        public static int MaxTableCols { get; set; } = 30;
        public static int MaxTableRows { get; set; } = 10;

        /// <summary>
        /// Links the token to its result and reserves room for it in the math box; multi-row
        /// results are also stored as the box's ResultTable. The cells from the token's row down
        /// and from the column right of the token across must all be free, up to the caps and the
        /// box size; any occupied cell returns false, which ShowResultList reports as e145.
        /// AddToCursor then reserves the area, and on success the token is subscribed to the box's
        /// size change and the calculator reset.
        /// </summary>
        private static bool IncreaseMathBox(ResultBox result, Token tk)
        {
            int cols = Math.Min(result.textGrid.colCount, MaxTableCols);
            int rows = Math.Min(result.textGrid.rowCount, MaxTableRows);
            MathBox mathBox = (MathBox)tk.box;

            tk.result = result;

            if (result.textGrid.rowCount > 1)
            {
                mathBox.ResultTable = result;
            }

            if ((tk.typeFlag & NumTypeFlagSet.Fraction) != 0)
            {
                mathBox.textGrid.actRow--;
            }

            for (int j = tk.row; j < Math.Min(rows + tk.row, mathBox.textGrid.rowCount); j++)
            {
                for (int i = tk.col + 1; i <= Math.Min(cols + tk.col + 1, mathBox.textGrid.highCol); i++)
                {
                    if (mathBox.textGrid.textCell[i, j].long64 != 0 || mathBox.textGrid.textCell[i, j].long64 != 0)
                    {
                        return false;
                    }
                }
            }

            mathBox.textGrid.actCol = tk.col + 1;
            mathBox.textGrid.actRow = tk.row;

            if (!mathBox.textGrid.AddToCursor(cols, rows))
            {
                return false;
            }

            mathBox.MathBoxSizeChanged += tk.MathBox_SizeChanged;
            MainWindow.ResetCalculator += tk.MainWindow_ResetCalculator;
            return true;
        } // IncreaseMathBox

        /// <summary>
        /// Copies the result grid into the math box starting right of the token, clipped to the
        /// box's highest column and row. In the last visible column, unless it is the result's
        /// last, every third result row shows '→'; in the last visible row, unless it is the
        /// result's last, '↓' marks text following a blank and other cells keep what they held.
        /// Every touched cell gets the Hal flag and a refresh entry, the box's cursor is restored,
        /// and true is always returned.
        /// </summary>
        private static bool CopyResultTable(ResultBox result, Token n)
        {
            MathBox mathBox = (MathBox)n.box;
            int col1, row1;
            bool fill = false;

            col1 = mathBox.textGrid.actCol;
            row1 = mathBox.textGrid.actRow;

            mathBox.textGrid.actCol = n.col + 1;
            mathBox.textGrid.actRow = n.row;

            // Example: box highCol 20, token column 9, result highCol 15: hiColSrc is min(25, 20)
            // = 20, so box columns 10 to 20 show result columns 0 to 10 and column 20 gets the
            // arrow mark instead of text.
            int hiColSrc = Math.Min(result.textGrid.highCol + n.col + 1, mathBox.textGrid.highCol);
            int hiRowSrc = Math.Min(result.textGrid.highRow + n.row, mathBox.textGrid.highRow);
            for (int j = mathBox.textGrid.actRow, my = 0; j <= hiRowSrc && my < result.textGrid.rowCount; j++, my++)
            {
                for (int i = mathBox.textGrid.actCol, mx = 0; i <= hiColSrc && mx < result.textGrid.colCount; i++, mx++)
                {
                    if (j < hiRowSrc || my == result.textGrid.highRow)
                    {
                        if (i < hiColSrc || mx == result.textGrid.highCol)
                        {
                            mathBox.textGrid.textCell[i, j] = result.textGrid.textCell[mx, my];
                        }
                        else
                        {
                            if (my % 3 == 0)
                            {
                                mathBox.textGrid.textCell[i, j].baseChar = '→';
                            }
                        }
                    }
                    else
                    {
                        if (fill && result.textGrid.textCell[mx, my].baseChar > 32)
                        {
                            mathBox.textGrid.textCell[i, j].baseChar = '↓';
                            fill = false;
                        }
                        if (result.textGrid.textCell[mx, my].baseChar <= 32)
                        {
                            fill = true;
                        }
                    }

                    mathBox.RefreshList.Add(new RefreshItem(i, j));
                    mathBox.textGrid.textCell[i, j].flags |= CharFlagSet.Hal;
                }
            }
            mathBox.textGrid.actCol = col1;
            mathBox.textGrid.actRow = row1;
            mathBox.Refresh();
            return true;
        } // CopyResultTable


        /// <summary>
        /// Copies the token's stored result into its math box again; a token without a result is
        /// ignored.
        /// </summary>
        public static void RefreshTable(Token n)
        {
            if (n.result == null)
                return;

            CopyResultTable(n.result, n);
        }// RefreshTable

        /// <summary>
        /// The math font's row height minus the box's top margin, less 30, truncated to an int.
        /// </summary>
        private static int ResultTableOffset()
        {
            int oamp = (int)(MathFonts.RowHeight - Box.MarginTop);

            return oamp - 30;
        } // ResultTableOffset

        /// <summary>
        /// Creates the collapsed ResultBox a token's result is written into, with as many grid rows
        /// as the token's math box, and places it: in the token's undocked form when one exists and
        /// does not preserve its content, else inside the math box in calculator mode, else on the
        /// work desk. Output parameters, font, axis flag, format text and a clone of the preferred
        /// unit come from the math box. A token without a box returns null and leaves aMathBox
        /// unchanged.
        /// </summary>
        public ResultBox NewResultPos(Token tk)
        {
            ResultBox result = null;


            if (tk.box != null)
            {
                aMathBox = (MathBox)tk.box;

                // The frame starts 1.8 columns right of the token's cell and at its row: column 4
                // with a column width of 10 gives left 58.
                int FrameLeft = (int)((tk.col + 1.8) * MathFonts.ColWidth);
                int FrameTop = (int)((tk.row) * MathFonts.RowHeight);

                result = new ResultBox(aMathBox.textGrid.rowCount);
                result.AddBox();


                result.mathBox = aMathBox;

                result.Background = TelvoVio.MediaDye.BoxBackgound;
                result.Visibility = Visibility.Collapsed;
                result.FrameTop = FrameTop;
                result.FrameLeft = FrameLeft;

                result.MbFont = aMathBox.MbFont;

                result.CopyOutputParm(aMathBox);
                result.textGrid.actCol = 0;
                result.textGrid.actRow = 0;

                if (tk.formUndock != null && !tk.formUndock.IsPreserve)
                {
                    tk.formUndock.ShowResult(result);
                }
                else
                {
                    if (NorbeNo.Properties.Settings.Default.IsCalculator)
                        aMathBox.Children.Add(result);
                    else
                        MainWindow.WorkDesk.Children.Add(result);
                }
                result.TableAxisVisible = aMathBox.TableAxisVisible;

                result.FormatText = aMathBox.FormatText;

                result.tok = tk;
                if (aMathBox.PreferUnit != null)
                {
                    result.PreferUnit = aMathBox.PreferUnit.Clone();
                }
            }
            return result;
        } // NewResultPos
        /// <summary>
        /// Refreshes every displayed result. Undo storing is held off and the work state set to
        /// wsHal for the whole pass; both, with the screen refresh lock, are restored afterwards.
        /// Charts, label boxes and undocked frames are updated first, then each term flagged as
        /// result is formatted into a new ResultBox and shown as a table view or copied inline next
        /// to its token. Any exception ends the pass and is reported as runtime error 3014 with its
        /// message.
        /// </summary>
        public void ShowResultList()
        {
            UndoX.CanStore--;
            Token tk;
            WorkState savedState;
            System.Windows.Point savedCursor;

            savedCursor = new System.Windows.Point();
            FormatNode symbol = null;
            savedState = Global.actualWorkState;
            Global.actualWorkState = WorkState.wsHal;

            try
            {
                Global.screenRefreshLock = true;

                DisplayChart.Plot.ShowCharts();
                WriteLabelBoxes();

                WriteResultFrames();
                DrawPlotBoxes();

                tk = ListTools.gridList.GetFirstTerm();
                while (tk != null)
                {
                    if ((tk.flags & TokenFlagSet.IsResult) != 0)
                    {
                        // Errors raised while formatting this result are placed at the token's
                        // cell.
                        Error.SetErrorPos(tk.col, tk.row, tk.box);

                        // A token with the IsPrefix option ends the walk; results after it are not
                        // shown in this pass.
                        if ((tk.options & NumberOptionsFlagSet.IsPrefix) != 0)
                        {
                            break;
                        }

                        ResultBox rb = NewResultPos(tk);

                        // The box's display mode and sub mode are copied to the result box before
                        // the symbol format is applied.
                        rb.displaySubMode = ((MathBox)tk.box).displaySubMode;
                        rb.displayMode = ((MathBox)tk.box).displayMode;

                        (tk.box as MathBox).textGrid.GetCursorPosition(ref savedCursor);

                        // A FormatList symbol named like the token adjusts the result box for this
                        // write; ResetResult is called right after WriteToken.
                        symbol = FormatList.FindSymbol(tk.name);

                        if (symbol != null)
                        {
                            symbol = FormatList.SetResult(ref rb, symbol, tk.unit != null);
                        }

                        WriteToken(rb, tk);

                        if (symbol != null)
                        {
                            FormatList.ResetResult(ref rb, symbol);
                            symbol = null;
                        }

                        // Multi-row results other than fractions go to a table view when the box
                        // asks for one. Otherwise the text is copied into the math box next to the
                        // token, where cells already in use give e145 and stay as they are.
                        if ((tk.box as MathBox).tableBoxVisible && rb.textGrid.rowCount > 1 && (tk.typeFlag & NumTypeFlagSet.Fraction) == 0)
                        {
                            ResultToTableBox(rb, tk);
                        }
                        else if (IncreaseMathBox(rb, tk))
                        {
                            CopyResultTable(rb, tk);
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e145, tk.col, tk.row, tk.box);
                        }

                        (tk.box as MathBox).textGrid.SetCursorPosition(savedCursor);
                    }

                    tk = tk.next;
                }
            }
            catch (Exception ex)
            {
                // 3014.ToString("#:") gives "3014:", so the text reads "Runtime error < 3014:"
                // followed by the message.
                Error.UseErrorTextPos("Runtime error < " + 3014.ToString("#:") + ex.Message + " >");
            }
            // These restores come after the catch, so they also run when an exception ended the
            // walk.
            Global.screenRefreshLock = false;

            Global.actualWorkState = savedState;
            UndoX.CanStore++;

        } // ShowResultList


    } // class Display
} // AlvaDex
