/*
 * Keeps one global record of the current calculation error, reported by the interpreter and the
 * input boxes, and turns it into message text and on-screen markers. All state lives in the static
 * AError record. Most setters act only while its number is still EN.e0, so the first error's
 * number, position and box win over follow-on errors. Callers record a position and a code, read
 * the text with GetErrorMsg and draw markers with ShowErrorPosition. ResetError and ClearError end
 * the cycle. Texts come from the table t, filled by InitE during static initialization.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Printing;

using Winforms = System.Windows.Forms;

using EvbeTra;
using System.Numerics;

namespace Alravio
{
    /// <summary>
    /// Fehlermeldungen der Formelbox sind geheim. Die Fehlermeldungen per Remote der 
    /// Eingabeboxen werden hier verwaltet.
    /// Die ganze Routinen sollte in den Boxen geregelt werden, da sie jedoch alle von
    /// hier aus aufgerufen werden, werden sie auch hier getestet und die Ausgabe geschieht 
    /// per Referenz. 
    /// </summary>
    public static class Error
    {
        /// <summary>
        /// Set to 11 by GetErrorMsg each time error text is fetched.
        /// </summary>
        public static int errorFlashCount = 0;
        private const EN errText = EN.e200;

        /// <summary>
        /// Single shared error record. An errorNumber of EN.e0 means no error, the position fields
        /// use -1 for unknown, and a non-null FlowBox makes messages and markers be treated as a
        /// flow-box error rather than a math-box error.
        /// </summary>
        private static TError AError;

        /// <summary>
        /// Setzt ein Fehlerflag in der Eingabebox
        /// </summary>
        public static void SetSliderError(string s)
        {
            // The slider flag ignores the first-error rule: it is set even while another error is
            // recorded, and GetErrorMsg appends the slider name to whichever message it builds.
            AError.sliderError = true;
            AError.errorSlider = s;
        }

        /// <summary>
        /// Setzt die Mathbox des Fehlers.
        /// </summary>
        public static void SetErrorMathBox(MathBox mb)
        {
            // Clearing FlowBox makes GetErrorMsg and ShowErrorPosition treat the error as a
            // math-box error.
            AError.mathBox = mb;
            AError.FlowBox = null;
        }


        /// <summary>
        /// Setzt die Flowbox des Fehlers, solange noch kein Fehler gemeldet ist.
        /// </summary>
        public static void SetErrorPage(AldeTia.FlowBox flow)
        {
            // Only the first error's page is kept; once a number is recorded, later calls leave
            // box and page name untouched.
            if (AError.errorNumber == EN.e0)
            {
                AError.FlowBox = flow;
                AError.pageName = "";
            }
        }

        public static void SetErrorPage(Box box, string name)
        {
            if (AError.errorNumber == EN.e0)
            {
                // A box that is not a FlowBox leaves the previously stored FlowBox in place, but
                // its page name is still stored.
                if (box is AldeTia.FlowBox) 
                    AError.FlowBox = box as AldeTia.FlowBox;
                AError.pageName = name;
            }
        }
        public static void GetErrorPage(ref Box box, ref string name)
        {
            // With no flow box recorded, box and name keep whatever the caller passed in, so
            // callers should preset them to their own defaults.
            if (AError.FlowBox != null)
            {
                box = AError.FlowBox;
                name = AError.pageName;
            }
        }

        /// <summary>
        /// Setzt einen zweiten Fehler ins ErrorFlag
        /// </summary>
        public static void SetSecondError(EN ern)
        {
            // Stored unconditionally, but every first-error setter below resets it to EN.e0. It
            // must therefore be set after the main error, or it is wiped when that error arrives.
            // GetErrorMsg shows it only for flow-box errors.
            AError.secondError = ern;
        }


        /// <summary>
        /// Only shows the page-lock message through the global message object; no error state is
        /// recorded.
        /// </summary>
        public static void PageLockMessage()
        {
            Global.msg.toString(Msg.mbPageLock);
        }

        /// <summary>
        /// wurde ein Fehler gemeldet?
        /// </summary>
        public static bool IsError
        {
            // EN.e0 marks the no-error state; every first-error check in this class compares
            // against it.
            get { return AError.errorNumber != EN.e0; }        
        }


        /// <summary>
        /// gibt eine freie Eingabestelle in der Aeingabebox an.
        /// Nur die erste Fehlermeldung wird ausgegeben. Dh.ein Fehler kann nur ein bestimmten
        /// Wert überschreiben nicht schon vorhandene Werte. Der Inahlt der Variablen und auch
        /// das errorflag ist so lange nicht belegt bis der Interpreter reagiert (try EVal2(ref ar))
        /// Wenn errorRow in einer Fkt.definition gereicht dann den Namen der Fkt übergeben.
        /// </summary>
        /// <param name="ern"></param>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <param name="mb"></param>
        public static void SetErrorMsg(EN ern, int col, int row, Box mb)
        {
            // A null box falls back to AError.actualBox; the resulting box must be non-null, since
            // its boxType is read next.
            if (mb == null) mb = AError.actualBox;
            if (mb.boxType == BoxType.Math)
            {
                // Math box, first error only: the inner SetErrorMsg records the number and sets
                // the position to -1, and the following lines overwrite that with col and row.
                if (AError.errorNumber == EN.e0)
                {
                    SetErrorMsg(ern);
                    AError.errorNumber = ern;
                    AError.errorCol    = col;
                    AError.errorRow    = row;
                    AError.mathBox     = mb as MathBox;
                    // A flow function called before leaves its box; this error is the math box's.
                    AError.FlowBox     = null;
                }
            }
            else if (mb is WpfSliderBox)
            {
                SetErrorMsg(ern); // egal, nur ein Sliderwert
            }
            else if (mb is AldeTia.FlowBox)
            {
                // Flow box: only the column is kept as text position, and the row stays at the -1
                // set by the inner call. Box types matching none of the three branches record
                // nothing.
                if (AError.errorNumber == EN.e0)
                {
                    SetErrorMsg(ern); 
                    AError.errorCol   = col;
                    AError.FlowBox    = mb as AldeTia.FlowBox;
                }
            }
        }

        /// <summary>
        /// gibt nur eine Fehlermeldung an, ohne dass die Zeile und Kolonnem so
        /// wie sie sind, bearbeitet werden.
        /// </summary>
        /// <param name="ern"></param>
        public static void SetErrorMsg(EN ern)
        {
            // First error wins. Recording resets the position to -1 and discards any second error,
            // so callers that know a position must write it afterwards, as the four-argument
            // overload does directly on AError.
            if (AError.errorNumber == EN.e0)
            {
                AError.errorNumber = ern;
                AError.errorCol = -1;
                AError.errorRow = -1;

                AError.secondError = EN.e0;
            }
        }

        public static void UseErrorPos(EN ern, object box, int col, int row)
        {
            // The column is shifted by one before storing, e.g. col 4 is recorded as 5. The
            // position is set before the number because SetErrorPos refuses once IsError is true.
            // box must be a Box, as the cast throws otherwise.
            if (box != null)
            {
                SetErrorPos(col + 1, row, (Box)box, null);
            }
            if (AError.errorNumber == EN.e0)
            {
                AError.errorNumber = ern;
                AError.secondError = EN.e0;
            }
        }
        /// <summary>
        /// Records only the number; unlike SetErrorMsg(ern) it keeps any stored position, so a
        /// position set earlier through SetErrorPos survives.
        /// </summary>
        public static void UseErrorPos(EN ern)
        {
            if (AError.errorNumber == EN.e0)
            {
                AError.errorNumber = ern;
                AError.secondError = EN.e0;
            }
        }
        /// <summary>
        /// Fehler-Position im Text setzen. Der Text wird übernommen, Steuerzeichen werden löschen.
        /// </summary>
        /// <param name="s"></param>
        public static void UseErrorTextPos(string s)
        {
            string s1 = "";

            // Every character below a space becomes a space, so "a\tb\r\n" turns into "a b  " and
            // no tab or line break reaches the message.
            for (int j = 0; j < s.Length; j++)
            {
                if (s[j] < ' ') s1 += " ";
                else s1 += s[j];
            }
            // The text goes into slot 101, the slot these methods pair with EN.e200. It is
            // overwritten even when an earlier error is recorded, while the number is only set for
            // the first error.
            t[101] = s1;
            UseErrorPos(EN.e200);
        }
        /// <summary>
        /// Read by ShowErrorPosition to decide whether the blue cell marker is drawn; it keeps its
        /// last value until the two-argument UseErrorTextPos sets it again.
        /// </summary>
        static bool EnableErrorPosition { get; set; } = true;
        /// <summary>
        /// Fehler-Position im Text setzen. Der Text wird übernommen, Steuerzeichen werden löschen.
        /// ErrorCell wird wahlweise nepchalten.
        /// </summary>
        /// <param name="s"></param>
        public static void UseErrorTextPos(string s, bool showPosition)
        {
            UseErrorTextPos(s);
            EnableErrorPosition = showPosition;
        }
        /// <summary>
        /// Setzt die Fehlermeldung auf EN200 und holt den Text.
        /// </summary>
        /// <param name="s"></param>
        public static void SetErrorText(string s)
        {
            // Unlike UseErrorTextPos, control characters are kept, and SetErrorMsg resets the
            // position to -1.
            t[101] = s;
            Error.SetErrorMsg(EN.e200);
        }


        /// <summary>
        /// Gibt den Text des Fehlers zurück und setzt nur die Wartezeit für den Blinker.
        /// </summary>
        public static string GetErrorMsg()
        {
            string s = "";

            Error.errorFlashCount = 11;

            // Flow formatting shows the column 1-based, so errorCol 4 appears as "Position 5". Any
            // second error follows after a semicolon, and the flow text box is highlighted yellow.
            if (AError.FlowBox != null)
            {
                s = String.Concat("Error in Flow Box Position ", AError.errorCol + 1, ":   ", t[(int)AError.errorNumber]);
                if (AError.secondError != EN.e0) s += "; " + t[(int)AError.secondError];
                if (AError.FlowTextBox != null) AError.FlowTextBox.Background = Brushes.Yellow;
            }
            else
            {
                // Math formatting shows only the main error text; table entries never assigned are
                // null and add nothing to the string.
                s = "Error : " + t[(int)AError.errorNumber];
                if (AError.textGrid != null)
                {
                    // The grid cursor moves to the error cell. A coordinate that is negative or
                    // past highCol or highRow falls back to 0, e.g. errorCol -1, or 7 with highCol
                    // 5, both give actCol 0.
                    if (AError.errorCol >= 0 && !(AError.errorCol > AError.textGrid.highCol))
                        AError.textGrid.actCol = AError.errorCol;
                    else
                        AError.textGrid.actCol = 0;

                    if ((AError.errorRow >= 0 && !(AError.errorRow > AError.textGrid.highRow)))
                        AError.textGrid.actRow = AError.errorRow;
                    else
                        AError.textGrid.actRow = 0;
                }
            }

            // The slider suffix is appended in both branches.
            if (AError.sliderError)
            {
                s = s + " in slider: " + AError.errorSlider;
            }
            return s;
        }

        public static void ResetStatusEditColor()
        {
            // White background with dark blue text is the normal status look restored by
            // ResetError; SetStatusEditColor switches to white on red while an error position is
            // shown.
            Global.window.StatusBackColor = Color.FromRgb(255, 255, 255);
            Global.window.StatusForeColor = Color.FromRgb(0, 0, 192);
        }

        public static void SetStatusEditColor()
        {
            Global.window.StatusBackColor = Color.FromRgb(255, 0, 0);
            Global.window.StatusForeColor = Color.FromRgb(255, 255, 255);
        }

        /// <summary>
        /// Wenn das Terminal World ist, dann die Länge zurückgeben oder Eins.
        /// </summary>
        /// <returns></returns>
        public static int GetTermLen()
        {
            int k;
            int col, row;

            k = 0;
            col = AError.errorCol;
            row = AError.errorRow;
            // Counts letters and digits from the error cell rightwards along the error row. For
            // example, an error at 'a' in "y=ab1+2" gives 3. A non-alphanumeric error cell gives
            // 0, which ShowErrorPosition raises to 1. The column bound is tested first, so the
            // cell lookup never runs past highCol. errorCol, errorRow and mathBox must be valid.
            while (col <= AError.mathBox.textGrid.highCol &&
                     char.IsLetterOrDigit(AError.mathBox.textGrid.textCell[col, row].baseChar))
            {
                k++;
                col++;
            }
            return k;
        }


        /// <summary>
        /// Rectangle is the Darwing rectangle around the error expression in the canvas or mathbox
        /// Frame size will shrink to the equation and will expand to the total framesize.
        /// The frame galue Errorframe must be null for using the second Expression.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="aCol"></param>
        /// <param name="aRow"></param>
        public static DrawList DrawExpresionRect(TextGrid grid, int aCol, int aRow)
        {
            // Uses the default draw-item name "error frame".
            return DrawExpresionRect(grid, aCol, aRow, "error frame");
        }

        /// <summary>
        /// Rectangle is the Darwing rectangle around the error expression in the canvas or mathbox
        /// Frame size will shrink to the equation and will expand to the total framesize.
        /// The frame galue Errorframe must be null for using the second Expression.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="aCol"></param>
        /// <param name="aRow"></param>
        public static DrawList DrawExpresionRect(TextGrid grid, int aCol, int aRow, string frameName)
        {
            try
            {
                // Draws nothing and returns null while the math box still has an error frame
                // image, so a box shows one frame at a time.
                if (grid.mathBox.ErrorFrameImage == null)
                {
                    RedRect rc;

                    rc = new RedRect();
                    // SeekExpressionRect fills rc with the cell bounds of the expression around
                    // the given cell. The frame then spans from the top-left cell's rectangle to
                    // the bottom-right one's.
                    Router.SeekExpressionRect(grid, aCol, aRow, ref rc);
                    Rect start = grid.mathBox.CellRect(rc.left, rc.top);
                    Rect end = grid.mathBox.CellRect(rc.right, rc.bottom);

                    Pen pen = new Pen(Brushes.Red, 1);

                    // Widening by 2 and shifting by -1 puts the 1-pixel frame just outside the
                    // cells. For example, start (10,20) with end.Right 50 and end.Bottom 36 gives
                    // width 42, height 18 and origin (9,19).
                    start.Width = end.Right - start.Left + 2;
                    start.Height = end.Bottom - start.Top + 2;
                    start.Offset(-1, -1);

                    // The draw item is returned so the caller can neutralize it later;
                    // ShowErrorPosition keeps it in errorFrame.
                    DrawList drawList = grid.mathBox.AddDrawItem(DrawSign.dsRect, start, pen, frameName);
                    drawList.image = grid.mathBox.ShowErrorFrame(start);
                    return drawList;
                }
            }
            catch (Exception)
            {
                // Any failure while locating or drawing is reported in the status text with a beep
                // instead of propagating, and null is returned.
                MainWindow.StatusText = "Syntax error in Mathbox";
                Console.Beep();
            }
            return null;
        }
        public static void ShowErrorPosition()
        {
            // Only math-box errors with a known column or row get markers here; flow-box errors
            // are marked by GetErrorMsg's yellow highlight.
            if (AError.FlowBox == null && (AError.errorCol >= 0 || !(AError.errorRow < 0)))
            {
                if (AError.textGrid == null) return;
                if (AError.mathBox == null) return;

                // A stored errorFrame means the markers are already shown, so the method returns;
                // ClearError resets it for the next error. If DrawExpresionRect returns null, the
                // field stays null and the remaining steps still run.
                if (AError.errorFrame == null)
                {
                    AError.errorFrame = DrawExpresionRect(AError.textGrid, AError.errorCol, AError.errorRow);
                }
                else return;

                // show cell positionm
                int len;
                Rect start;


                // Display Error Cell
                start = AError.mathBox.CellRect(AError.errorCol, AError.errorRow);

                // The cell marker covers the identifier at the error position and at least one
                // column: a term length of 4 gives 4 × ColWidth, a length of 0 gives one.
                len = Math.Max(Error.GetTermLen(), 1);
                start.Width = MathFonts.ColWidth * len;

                Pen pen = new Pen(Brushes.Blue, 1);

                // Only the blue cell marker depends on the flag from UseErrorTextPos; status
                // colors, cursor placement and focus below happen regardless.
                if (EnableErrorPosition)
                {
                    AError.errorCell = AError.mathBox.AddDrawItem(DrawSign.dsRect, start, pen, "error cell");
                    AError.mathBox.IsErrorFrameVisibel = true;
                    AError.mathBox.ShowErrorCell(start);
                }
                // Than error in a status boxx

                Error.SetStatusEditColor();
                // if null return before
                AError.mathBox.textGrid.SetCursorPosition(new Point(AError.errorCol, AError.errorRow));
                AError.mathBox.MoveTextCursor(true);

                if (AError.mathBox.Focusable)
                {
                    AError.mathBox.canvas.Focus();
                }
            }
        }

        public static void ResetError()
        {
            // Clears number, position and slider flag, and restores the status colors, so IsError
            // is false and the next error is accepted. Boxes, second error, slider name and drawn
            // markers stay; ClearError removes the markers as well.
            AError.errorCol = -1;
            AError.errorRow = -1;
            AError.errorNumber = EN.e0;
            AError.sliderError = false;
            ResetStatusEditColor();
        }

        public static void ClearError()
        {
            Error.ResetError();
            if (AError.mathBox != null)
            {
                // Markers are neutralized by setting their drawSign to dsNil and dropping the
                // references, so ShowErrorPosition can draw fresh markers for the next error.
                if (AError.errorCell != null)
                {
                    AError.errorCell.drawSign = DrawSign.dsNil;
                    AError.errorCell = null;
                }

                if (AError.errorFrame != null)
                {
                    AError.errorFrame.drawSign = DrawSign.dsNil;
                    AError.mathBox.HideErrorFrame();
                    AError.errorFrame.image = null;
                    AError.errorFrame = null;
                    AError.mathBox.HideErrorCell();
                }
            }
            // Pending warnings are cleared together with the error.
            Warning.ClearMsg();
        }

        /// <summary>
        /// Die Setzen der Position geschieht im Intrepreter. Wenn hier ein ganz 
        /// normaler Fehler auftritt, wird die position verbessert.
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <param name="mb"></param>
        public static void XSetErrorPos(int col, int row, Box mb)
        {
            // Same dispatch as SetErrorPos(col, row, mb, null): math boxes keep column and row,
            // other boxes only the column; mb must not be null.
            if (mb.boxType == BoxType.Math)
            {
                SetErrorPos(col, row, (MathBox)mb);
            }
            else
            {
                SetErrorPos(col, row, mb, null);
            }
        }

        public static void SetErrorPos(int col, int row, Box mb, TextBox textBox)
        {
            // Math boxes take column and row; any other box gets col as a single-line text
            // position and row is ignored.
            if (mb.boxType == BoxType.Math)
            {
                SetErrorPos(col, row, (MathBox)mb);
            }
            else
            {
                SetErrorPos(col, mb, textBox);
            }
        }

        /// <summary>
        /// The position of a token in any box: a math box takes column and row, another box only
        /// the column as text position.
        /// </summary>
        public static void SetErrorPos(int col, int row, Box mb)
        {
            SetErrorPos(col, row, mb, null);
        }

        public static void SetErrorPos(int col, int row, MathBox mb)
        {
            // Ignored once an error number is recorded, so the first error's position stays.
            if (!IsError)
            {
                AError.errorCol = col;
                AError.errorRow = row;
                AError.mathBox = mb;
            }
        }
        public static void SetErrorPos(int textPosition, Box flowBox, TextBox tb)
        {
            if (!IsError)
            {
                AError.errorCol = textPosition;
                AError.errorRow = 0; // only one line
                // A box that is not a FlowBox is stored as null by the as cast, so GetErrorMsg
                // then uses math formatting.
                AError.FlowBox = flowBox as AldeTia.FlowBox;
                AError.FlowTextBox = tb;
            }
        }
        public static void ResetErrorPos(int col, int row)
        {
            // Unconditional, unlike SetErrorPos: the position is overwritten even while an error
            // is recorded.
            AError.errorCol = col;
            AError.errorRow = row;
        }
        public static bool InitE()
        {
            // Fills the message table indexed by the integer value of an EN code. Indices never
            // assigned, such as 54, 111, 157 to 180, 285 to 287, 301 to 308 and 315 to 318, stay
            // null and yield empty text. Slot 101 starts empty and receives free text from
            // UseErrorTextPos and SetErrorText.
            t[181] = "End of Text";
            t[182] = "Out of memory";
            t[183] = "Function name expected";
            t[184] = "Keyword not applicable on this position";
            t[185] = "Assigment expected";
            t[186] = "Symbol not applicable on this position";
            t[187] = "Value or variable expected";
            t[188] = "Value here not allowed";
            t[189] = "END without begin ";
            t[190] = "Qualifier not found";
            t[191] = "FUNCTION not applicable on this position";
            t[192] = "END without begin ";
            t[193] = "Digits not applicable on this position";
            t[194] = "Hexadecimal digit expected";
            t[195] = "Binary digit expected";
            t[196] = "Binary number too long";
            t[197] = "Hex value not applicable on this position";
            t[198] = "Bin value not applicable on this position";
            t[199] = "Operator not applicable on this position";
            t[200] = "Semicolon not applicable on this position";
            t[201] = "Sign not applicable on this position";
            t[202] = "Unknown error in calculation";
            t[203] = "Shift operator not applicable on this position";
            t[204] = "Bit operation out of range";
            t[205] = "Left parentheses not applicable on this position";
            t[206] = "Right parentheses not applicable on this position";
            t[207] = "Unexpected \")\" found";
            t[208] = "Variable declaration not applicable on this position";
            t[209] = "Missing implementation";
            t[210] = "Function double implemented";
            t[211] = "Function double defined";
            t[212] = "Identifier redeclared";
            t[213] = "\")\" expected";
            t[214] = "Identifier expected";
            t[215] = "Undeclared identifier";
            t[216] = "Declaration differs from previous declaration";
            t[217] = "\",\" expected";
            t[218] = "Assignment of value not applicable on this position";
            t[219] = "\"while\" not applicable on this position";
            t[220] = "\"DO\" not applicable on this position";
            t[221] = "\"IF\" not applicable on this position";
            t[222] = "\"THEN\" not applicable on this position";
            t[223] = "\"ELSE\" not applicable on this position";
            t[224] = "\"END\" expected on this position or above";
            t[225] = "Unexpected \"ELSE\" found";
            t[226] = "\"ELSEIF\" not applicable on this position";
            t[227] = "Unexpected \"ELSEIF\" found";
            t[228] = "Unexpected identifier found";
            t[229] = "Unexpected \",\" found";
            t[230] = "Variable or value expected";
            t[231] = "\"USES\" not applicable on this position";
            t[232] = "Module name expected";
            t[233] = "Function call not applicable on this position";
            t[234] = "Undeclared identifier found";
            t[235] = "Unexpected \"END\" found";
            t[236] = " \"THEN\" without \"IF\" found";
            t[237] = " Identifier redeclared";
            t[238] = " \"DO\" without \"WHILE\" found";
            t[239] = " \"DO\" not applicable on this position";
            t[240] = " \"=\" not applicable on this position";
            t[241] = "Operation with incompatible operand";
            t[242] = " \"&\" operand must be BOOLEAN";
            t[243] = " \"|\" operand must be BOOLEAN";
            t[244] = " This token is applicable in program code only";
            t[245] = " ";
            t[246] = " \"[\" in field definition not allowed";
            t[247] = "Unexpected symbol in BIN value";
            t[248] = "Octal value out of range";
            t[249] = "Binary value out of range";
            t[250] = "Unexpected symbol in octal value";
            t[251] = "Identifier redeclared";
            t[252] = "\"ELSEIF\" not applicable on this position";
            t[253] = "Invalid forward reference";
            t[254] = "Invalid octal symbol";
            t[255] = "Invalid binary symbol";
            t[256] = "Mathematical expression expected";
            t[257] = "\"do\" expected";
            t[258] = "\"then\" expected";
            t[259] = "Increment value expected";
            t[260] = "Invalid sumbol in text file";
            t[261] = "No PHP-connection found";
            t[262] = "\"(\" expected";
            t[263] = "Can not start PHP-Server, root directory missing";
            t[264] = "Can not start PHP-Server, document path missing";
            t[265] = "Can not start PHP-Server, server ip-address missing";
            t[266] = "Can not start PHP-Server, server port missing";
            t[267] = "incompatible assignment";
            t[268] = "Invalid plot array format";
            t[269] = "Variable expected";
            t[270] = "KeepPolygon without DrawPoligon";
            t[271] = "Index statement only applicable for field variable";
            t[272] = "Undefined index value";
            t[273] = "Text string or variable expected";
            t[274] = "Function call without function symbol";
            t[275] = "Chart Box Error: Plot Reference variable not found";
            t[276] = "String too lonng";
            t[277] = "Can not convert a complex number to decimal";
            t[278] = "Can not convert a text string to a complex number";
            t[279] = "Missing string terminator (\")";
            t[280] = "Syntax error";
            t[281] = "Wrong ''Long Term'' mode; Change the setting on menu Options->Long Term";
            t[282] = "Math functions not applicable in freeware mode";
            t[283] = "Integral functions not applicable in freeware mode";
            t[284] = "Program text too long";
            /* First Error */
            t[1] = "Out of stream memory";
            t[2] = "Wrong dot position";
            t[3] = "Unknown identifier or symbol";
            t[4] = "Operator not allowed here";
            t[5] = "Subscript not allowed here";
            t[6] = "Operator expected";
            t[7] = "Exponent not allowed here";
            t[8] = "Out of ESC - memory";
            t[9] = "Colon only allowd in first column";
            t[10] = "page full";
            t[11] = "Syntax error";
            t[12] = "Fraction line is too short";
            t[13] = "Illegal assignment";
            t[14] = "Value out of range";
            t[15] = "Square root of negative value not allowed";
            t[16] = "User break";
            t[17] = "Maximal 15 places allowed";
            t[18] = "Root symbol not allowed in first row";
            t[19] = "Circular reference to variable";
            t[20] = "Open bracket expected";
            t[21] = "No result! use format: X=5+3= ! or switch to single mode with < = > button on the tool bar";
            t[22] = "Fraction not allowed here";
            t[23] = "Syntax error in integral";
            t[24] = "a=b in integral not allowed";
            t[25] = "Variable double defined";
            t[26] = "Single variable expected";
            t[27] = "Missing integral limiter <a>";
            t[28] = "Missing integral limiter <b>";
            t[29] = "Function expected";
            t[30] = "Close bracket error";
            t[31] = "Error in integral function";
            t[32] = "Missing integral delta variable";
            t[33] = "Missing integral index variable";
            t[34] = "Missing open bracket";
            t[35] = "a > b in integral not allowed";
            t[36] = "a = b in integral not allowed";
            t[37] = "d > 1000000 in integral not allowed";
            t[38] = "No selected cells found";
            t[39] = "Line too long";
            t[40] = "Invalid hex symbol";
            t[41] = "Invalid binary symbol";
            t[42] = " \"=\" expected";
            t[43] = "Hex not allowed here";
            t[44] = "Hex out of range";
            t[45] = "Start of formula not well defined";
            t[46] = "Not enough space for result";
            t[47] = "Value out of range for integer operation";
            t[48] = "Missing root line";
            t[49] = "Missing root line or open bracket";
            t[50] = "Identifier of extern function or variable expected";
            t[51] = " \",\" not applicable on this position";
            t[52] = " \"(\" not applicable on this position";
            t[53] = " \")\" not applicable on this position";
            t[55] = "Too many actual parameters";
            t[56] = "Not enough actual parameters";
            t[57] = "Invalid math engine input string";
            t[58] = "Undeclared identifier found";
            t[59] = "Expression not applicable on this position";
            t[60] = "Array out of range";
            t[61] = " \"..\" not applicable on this position";
            t[62] = " \",\" not applicable on this position";
            t[63] = "Symbol not applicable on this position";
            t[64] = "Field variable not applicable on this position";
            t[65] = "Shift operator not applicable with a field argument";
            t[66] = "Reference to overloaded variable not applicable";
            t[67] = "\"join\" not applicable with this operators";
            t[68] = "Multidimensional fields not applicable on this position";
            t[69] = "\"cusum\" only applicable with one-dimensional fields";
            t[70] = "\"|\" not applicable on this position";
            t[71] = "\"diff\" not applicable with multidimensional fields";
            t[72] = "\"diff\" only applicable with fields";
            t[73] = "\"Median\" only applicable with unidimensional fields";
            t[74] = "Standard deviation only applicable with unidimensional fields";
            t[75] = "Variance only applicable with unidimensional fields";
            t[76] = "\"join\" applicable for field only";
            t[77] = "\"]\" expected";
            t[78] = "Operation with incompatible arrays detected";
            t[79] = "Following qualifier not applicable with non-field variable";
            t[80] = "Index out of range";
            t[81] = "Expression expected but \"]\" found";
            t[82] = "\",\"not applicable on this position";
            t[83] = "Quartile operations only applicable with unidimensional fields";
            t[84] = "\"trans\" applicable with two-dimensional fields only";
            t[85] = "\";\"not applicable on this position";
            t[86] = "Missing right bracket";
            t[87] = "\"aver\" not applicable with multidimensional fields";
            t[88] = "\"aver\" only applicable with fields";
            t[89] = "\"mulx\" operands not applicable";
            t[90] = "\"rnd\" not applicable with multidimensional fields";
            t[92] = "Field result not applicable on this position";
            t[93] = "For fractional exponents, base must be greater than 0";
            t[94] = "Right operand not applicable";
            t[95] = "Field operand not applicable in field definition";
            t[96] = "Arguments not applicable";
            t[97] = "Right argument must be <> 1";
            t[98] = "Operator applicable with one-dimensional fields only";
            t[99] = "Right argument must be one-dimensional field";
            t[100] = "Module name without \".\" qualifier";
            t[91] = "Field variable not applicable with this operator";
            t[101] = "";
            t[102] = "mathematical expression in range definition not allowed";
            t[103] = "Missing right bracket \"]\" ";
            t[104] = "Box reference to overloaded variable not applicable";
            t[105] = "Identifier in this position not applicable";
            t[106] = "\"Program\" applicable in first file position only";
            t[107] = " Statement expected ";
            t[108] = " Identifier expected";
            t[109] = " Syntax error in parameter list";
            t[110] = " Too many actual parameters";
            t[112] = " Not enough actual parameters";
            t[113] = "\".\"not applicable on this position";
            t[114] = " closing >\"< expected ";
            t[115] = " Operator not applicable with text strings";
            t[116] = " can not join data field to text string";
            t[117] = "Variable not applicable with following qualifier";
            t[118] = "Invalid option in result box";
            t[119] = "Invalid argument";
            t[121] = "Chart Box Error: Plot Reference to overloaded variable not applicable";
            t[122] = "Invalid string operation";
            t[123] = "Missing {";
            t[124] = "Missing }";
            t[125] = "Missing =";
            t[126] = "Unknow name in format string";
            t[127] = "For these arguments is no function available";
            t[128] = "First argument must be a format string";
            t[129] = "Missing \"->\" in format string";
            t[130] = "Argument must be a data array";
            t[131] = "Data field operation with incompatible arguments";
            t[132] = "\"scale\" only applicable with fields";
            t[133] = "only applicable with lists or tables";
            t[134] = "Comparison conditions expected";
            t[135] = "Missing termination symbol";
            t[136] = "Invalid pipe number";
            t[137] = "Pipe server not running";
            t[138] = "\"Mean\" only applicable with unidimensional fields";
            t[139] = "First argument only applicable with unidimensional fields";
            t[140] = "Argument must be unidimensional fields";
            t[141] = "Real argument is endless";
            t[142] = "The second argument must be a real value";
            t[143] = "Argument must be a real value";
            t[144] = "Surface Z-argument must be a matrix or a vector";
            t[145] = "No plot box found";
            t[146] = "Matrix expected";
            t[147] = "Arguments has different number of rows";
            t[148] = "Invalid number of arguments";
            t[149] = "Missing X and/or Y axis data";
            t[150] = "Vector for X axis expected";
            t[151] = "Vector for Y axis expected ";
            t[152] = "This feature is supported only in AlvaDex Plus Shareware";
            t[153] = "Array to small for unique numbers";
            t[154] = "Big integer number not allowed";
            t[155] = "Argument must be a list";
            t[156] = "Argument must be 0 or 1";
            t[120] = "Matrix is not invertible";
            t[0] = "";
            t[298] = "Invalid reference: For this chart series are only one dimensional fields allowed.";

            // Entries 299 and 300 are warnings kept in the same table as the errors.
            t[299] = "Warning: Stock and Candlestick charts needs 4 Y-values.";
            t[300] = "Warning: Boxplot charts needs 6 Y-values.";


            t[288] = "Missing unit";
            t[289] = "Operation with incomapatible units";
            t[290] = "Unit type not applicable on this position";
            t[291] = "Not applicable operation with units";
            t[292] = "Not applicable dimension for this unit";
            t[293] = "Unit not found";
            t[294] = "Operation with not compatible unit dimensions.";
            t[295] = "Descending values in chart x axis not allowed.";

            t[296] = "Complex numbers not available in freeware mode";
            t[297] = "";

            t[309] = "Value out of range";
            t[310] = "Invalid character in number string";
            t[311] = "Radix out of range";
            t[312] = "Out of memory";
            t[313] = "Invalid use of high precision methode in low precision mode";
            t[314] = "Variable contains no table.";

            // The return value exists only to initialize the field dummy, which is how this method
            // runs during static initialization.
            return true;
        }

        /// <summary>
        /// 319 entries, so valid indices run from 0 to 318. This field must stay declared before
        /// dummy: static initializers run in text order, and InitE would otherwise write into a
        /// null array.
        /// </summary>
        public static string[] t = new string[319];
        /// <summary>
        /// Initializing this field calls InitE once, when the class is first used, before any
        /// message is read.
        /// </summary>
        private static bool dummy = Error.InitE();
    }
}
