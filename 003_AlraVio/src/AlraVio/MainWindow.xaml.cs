/*
 * Wires the main window's editing, insertion and calculation commands to the worksheet's boxes.
 * Each InitCommand method adds a CommandBinding whose CanExecute handler looks at the current box
 * (Box.ActualBox, the active or actual math box, or the active text box) to decide whether the
 * command is offered, and whose Executed handler acts on that same box. Insert handlers create
 * chart, plot, text, flow, slider, image and math boxes, either at the rectangle
 * WindowTools.GetSelection returns or at fixed default positions. Calculation runs the router,
 * scanner, flow interpreter, parser and CalcTools in turn, guarded by IsCalulatorBussy and
 * Box.BoxLock, and deletes earlier results first. ClearAll and the reset command free boxes by
 * walking the linked Box.BoxList.
 */
using System;
using System.IO;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using RCPanel;
using System.Windows.Controls.Ribbon;

using AldeTia;
using EvbeTra;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace Alravio
{
    public sealed partial class MainWindow
    {
        #region Command for Undo

        /// <summary>Initializes the command undo.</summary>
        private void InitCommandUndo()
        {   
            // The gesture is added to the command itself, so it applies wherever the command is
            // bound. The binding then ties both handlers to this window, and adding it to
            // CommandBindings makes it active for undo commands that reach the window.
            CommandUndo.InputGestures.Add(KeyGestureAltCtrlZ);
            bindingUndo = new CommandBinding(CommandUndo);
            bindingUndo.Executed += CommandUndo_Executed;
            bindingUndo.CanExecute += CommandUndo_CanExecute;
            CommandBindings.Add(bindingUndo);
        }       
        /// <summary>Commands the undo can execute.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        void CommandUndo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF asks this on every command requery, so undo buttons and gestures are disabled
            // exactly while UndoX reports nothing to undo.
            e.CanExecute = UndoX.CanUndo;
        }
        /// <summary>Commands the undo executed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandUndo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // UndoX owns the history, so no box-specific handling happens here.
            UndoX.Undo();
        }

        /// <summary>
        /// Mirrors InitCommandUndo for redo, using the KeyGestureAltCtrlY gesture, and is enabled
        /// only while UndoX.CanRedo holds.
        /// </summary>
        private void InitCommandRedo()
        {
            CommandRedo.InputGestures.Add(KeyGestureAltCtrlY);
            bindingRedo = new CommandBinding(CommandRedo);
            bindingRedo.Executed += CommandRedo_Executed;
            bindingRedo.CanExecute += CommandRedo_CanExecute;
            CommandBindings.Add(bindingRedo);
        }
        void CommandRedo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UndoX.CanRedo;
        }
        public void CommandRedo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            UndoX.Redo();
        }
        #endregion

        #region Command for Cut

        /// <summary>
        /// Cut gets no extra gesture here. Its CanExecute handler is also reused by the
        /// delete-selection command, so changing it changes both commands.
        /// </summary>
        private void InitCommandCut()
        {
            bindingCut = new CommandBinding(CommandCut);
            bindingCut.CanExecute += CommandCut_CanExecute;
            bindingCut.Executed += CommandCut_Execute;
            CommandBindings.Add(bindingCut);
        }
        public void CommandCut_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any exception while probing the current box's selection just disables cut instead of
            // breaking the requery.
            try
            {
                if (Box.ActualBox != null)
                {
                    // The math box is tested before the text box, so when the actual box is a math
                    // box only its grid selection counts, even if a text box is also active.
                    if (Box.ActualBox is MathBox)
                    {
                        e.CanExecute = MathBox.ActualMathBox.textGrid.Selected;
                    }
                    else if (RedTextBox.ActiveTextBox != null && RedTextBox.ActiveTextBox.edit != null)
                    {
                        e.CanExecute = !RedTextBox.ActiveTextBox.edit.Selection.IsEmpty;
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else e.CanExecute = false;
            }
            catch (Exception)
            {
                e.CanExecute = false;
            }
        }
        public void CommandCut_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Execute checks the text box first, the reverse of CanExecute's order, so a non-empty
            // text selection wins whichever box is actual.
            if ((RedTextBox.ActiveTextBox != null) && (RedTextBox.ActiveTextBox.edit != null) && (!RedTextBox.ActiveTextBox.edit.Selection.IsEmpty))
            {
                RedTextBox.ActiveTextBox.edit.Cut();
            }
            else if (MathBox.ActiveMathBox != null)
            {
                // This branch is picked by ActiveMathBox but uses ActualMathBox's grid. MathCut
                // takes the grid and its selection rectangle, then the box is redrawn and its
                // visible selection removed.
                CrabClipboard.MathCut(MathBox.ActualMathBox.textGrid, MathBox.ActualMathBox.textGrid.selectRect);
                MathBox.ActualMathBox.Refresh();
                MathBox.ActualMathBox.RemoveSelection();
            }
        }

        #endregion

        #region Command for Copy

        private void InitCommandCopy()
        {
            bindingCopy = new CommandBinding(CommandCopy);
            bindingCopy.CanExecute += CommandCopy_CanExecute;
            bindingCopy.Executed += CommandCopy_Execute;
            CommandBindings.Add(bindingCopy);
        }
        public void CommandCopy_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                // Same order as cut, plus a case for result tables. Copy is allowed when the table
                // view has at least one selected cell; if the view is null, CanExecute keeps its
                // default of false.
                if (Box.ActualBox != null)
                {
                    if (Box.ActualBox is MathBox)
                    {
                        e.CanExecute = MathBox.ActualMathBox.textGrid.Selected;
                    }
                    else if (RedTextBox.ActiveTextBox != null && RedTextBox.ActiveTextBox.edit != null)
                    {
                        e.CanExecute = !RedTextBox.ActiveTextBox.edit.Selection.IsEmpty;
                    }
                    else if (Box.ActualBox is ResultTableBox)
                    {
                        if ((Box.ActualBox as ResultTableBox).view != null)
                        {
                            e.CanExecute = (Box.ActualBox as ResultTableBox).view.SelectedCells.Count > 0;
                        }
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
                else e.CanExecute = false;
            }
            catch (Exception)
            {
                e.CanExecute = false;
            }
        }
        public void CommandCopy_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if ((RedTextBox.ActiveTextBox != null) && (RedTextBox.ActiveTextBox.edit != null) && (!RedTextBox.ActiveTextBox.edit.Selection.IsEmpty))
            {
                RedTextBox.ActiveTextBox.edit.Copy();
            }
            else if (MathBox.ActiveMathBox != null)
            {
                // selectRect is passed by ref, so MathCopy can change the grid's selection
                // rectangle in place.
                CrabClipboard.MathCopy(MathBox.ActualMathBox.textGrid, ref MathBox.ActualMathBox.textGrid.selectRect);
            }
            else if (Box.ActualBox is ResultTableBox)
            {
                // For a result table the built-in ApplicationCommands.Copy is sent to the table's
                // view, leaving the copy of its selected cells to that control.
                ApplicationCommands.Copy.Execute(null, (Box.ActualBox as ResultTableBox).view);
            }
        }
        #endregion

        #region Command for Paste

        private void InitCommandPaste()
        {
            bindingPaste = new CommandBinding(CommandPaste);
            bindingPaste.CanExecute += CommandPaste_CanExecute;
            bindingPaste.Executed += CommandPaste_Execute;
            CommandBindings.Add(bindingPaste);
        }
        public void CommandPaste_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Paste ignores Box.ActualBox here. An active text box accepts text or an image, an
            // active math box only text, and anything else disables paste.
            if (RedTextBox.ActiveTextBox != null)
            {
                e.CanExecute = Clipboard.ContainsText() || Clipboard.ContainsImage();
            }
            else if (MathBox.ActiveMathBox != null)
            {
                e.CanExecute = Clipboard.ContainsText();
            }
            else
            {
                e.CanExecute = false;
            }
        }
        public void CommandPaste_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Text paste also needs the actual box to be a RedTextBox, so an active text box alone
            // is not enough to take this branch.
            if ((Box.ActualBox is RedTextBox) && (RedTextBox.ActiveTextBox != null) && (RedTextBox.ActiveTextBox.edit != null))
            {
                RedTextBox.ActiveTextBox.edit.Paste();
            }
            else if ((MathBox.ActiveMathBox != null) && (!MathBox.ActiveMathBox.IsWorkSheet))
            {
                // Inside a math box that is not the worksheet, the clipboard goes into that box's
                // grid at its current column and row. The text cursor is moved before the box is
                // redrawn.
                TextGrid textGrid = MathBox.ActualMathBox.textGrid;
                CrabClipboard.MathPaste(textGrid, textGrid.actCol, textGrid.actRow);
                MathBox.ActiveMathBox.MoveTextCursor(true);
                MathBox.ActiveMathBox.Refresh();
            }
            else if (MathBox.ActualMathBox != null)
            {
                // Otherwise, while some math box is still actual, NewMathBox first creates a child
                // math box at the worksheet cursor and the clipboard is pasted into it.
                // TextGrid.NewBoxCreated is set before the paste.
                MathBox actMathBox = NewMathBox(Box.Worksheet);
                TextGrid.NewBoxCreated = true;
                CrabClipboard.MathPaste(actMathBox.textGrid, actMathBox.textGrid.actCol, actMathBox.textGrid.actRow);
                MathBox.ActiveMathBox.MoveTextCursor(true);
                actMathBox.Refresh();
            }
        }
        #endregion

        #region Command for DeleteSelection

        private void InitCommandDeleteSelection()
        {
            bindingDeleteSelection = new CommandBinding(CommandDeleteSelection);
            // Deletion reuses CommandCut_CanExecute, so it is enabled under exactly the same
            // selection rules as cut.
            bindingDeleteSelection.CanExecute += CommandCut_CanExecute;
            bindingDeleteSelection.Executed += CommandDeleteSelection_Execute;
            CommandBindings.Add(bindingDeleteSelection);
        }
        private void CommandDeleteSelection_Execute(object sender, ExecutedRoutedEventArgs e)
        {

            // Unlike cut, the math branch comes first here. After deleting, the grid selection is
            // reset before the refresh and the visible selection is then removed.
            if (MathBox.ActiveMathBox != null)
            {
                CrabClipboard.MathDeleteSelection(MathBox.ActualMathBox.textGrid);
                MathBox.ActualMathBox.textGrid.ResetSelection();
                MathBox.ActualMathBox.Refresh();
                MathBox.ActualMathBox.RemoveSelection();
            }
            else if ((RedTextBox.ActiveTextBox != null) && (RedTextBox.ActiveTextBox.edit != null))
            {
                // Assigning an empty string to the selection's Text removes the selected text
                // without going through the clipboard.
                if (RedTextBox.ActiveTextBox.edit.Selection != null)
                {
                    RedTextBox.ActiveTextBox.edit.Selection.Text = "";
                }
            }
        }

        #endregion
        private void OpenVirtualKeyboard()
        {
            // The keyboard window is created only while the field is null, so a second call while
            // one exists does nothing. It is owned by this window, placed at 0,0 and made
            // non-focusable so it does not take keyboard focus; it gets the main window after
            // Show.
            if (virtualKeyboard == null)
            {
                virtualKeyboard = new VKeyboard.VirtualKeyboard();
                virtualKeyboard.Owner = this;
                virtualKeyboard.Focusable = false;
                virtualKeyboard.SetLocation(0, 0);
                virtualKeyboard.Show();
                virtualKeyboard.mainWindow = this;
            }
        }
        

        private void OpenQuantitiesTable()
        {
            // Same single-instance pattern as the virtual keyboard: the table is created, owned,
            // placed at 0,0, shown and linked to the main window only while quantitiesTable is
            // null.
            if (quantitiesTable == null)
            {
                quantitiesTable = new QuantitiesTable();
                quantitiesTable.Owner = this;
                quantitiesTable.Focusable = false;
                quantitiesTable.SetLocation(0, 0);
                quantitiesTable.Show();
                quantitiesTable.mainWindow = this;
            }
        }
        private void OpenFunctionWindow()
        {
            if (functionWindow == null)
            {
                // The function list gets the main window through its constructor instead of a
                // field, is placed with SetPosition, and is created only while functionWindow is
                // null.
                functionWindow = new FunctionListDialog.WindowFunctions(this);
                functionWindow.Owner = this;
                functionWindow.SetPosition(0,0);
                functionWindow.Show();
            }
        }
        private void OpenSymbolPad()
        {
            if (symbolWindow == null)
            {
                // Same pattern for the symbol pad: one instance at a time, owned by this window
                // and placed at 0,0.
                symbolWindow = new WindowSymbols(this);
                symbolWindow.Owner = this;
                symbolWindow.SetPosition(0, 0);
                symbolWindow.Show();
            }
        }
        private void OpenNumberPad()
        {
            if (numberKeypad == null)
            {
                // Same pattern for the number keypad, guarded by numberKeypad being null.
                numberKeypad = new WindowNumberKeys(this);
                numberKeypad.Owner = this;
                numberKeypad.SetPosition(0, 0);
                numberKeypad.Show();
            }
        }
        private void RefreshBoxList()
        {
            for (Box bl1 = Box.BoxList; bl1 != null; bl1 = bl1.next)
            {

            }
        }

        #region Math Box
        /// <summary>
        /// Creates an empty math box as a child of actualBox at the cell under actualBox's text
        /// cursor, registers it with AddBox, brings it forward and makes it the actual box, so
        /// later pastes and typing go into it.
        /// </summary>
        public static MathBox NewMathBox(MathBox actualBox)
        {
            MathBox hostMath = null;

            hostMath = new MathBox( 0, 0);
            actualBox.Children.Add( hostMath);
            hostMath.Name = "MathChild";

            // CellPosition turns the parent's cursor column and row into a point, so the child
            // starts exactly at the parent's cursor cell; the same column and row are also stored
            // in the child's grid.
            Point pos = MathBox.CellPosition(actualBox.textGrid.actCol, actualBox.textGrid.actRow);
            hostMath.SetRasterPosition(pos.X, pos.Y);
            // The height is one text row plus the top margin on both sides. For example, with
            // RowHeight 20 and MathMarginTop 3 the frame is 20 + 6 = 26.
            hostMath.FrameHeight = MathFonts.RowHeight + 2 * Box.MathMarginTop;
            hostMath.textGrid.MathBoxColPosition = actualBox.textGrid.actCol;
            hostMath.textGrid.MathBoxRowPosition = actualBox.textGrid.actRow;
            hostMath.AddBox();
            hostMath.BringToFront();
            Box.ActualBox = hostMath;
            // Focus is requested only when the canvas can take it.
            if (hostMath.canvas.Focusable)
            {
                hostMath.canvas.Focus();
            }
            return hostMath;
        }
        #endregion

        private void InitCommandPasteImage()
        {
            bindingPasteImage = new CommandBinding(CommandPasteImage);
            bindingPasteImage.CanExecute += CommandPasteImage_CanExecute;
            bindingPasteImage.Executed += CommandPasteImage_Execute;
            CommandBindings.Add(bindingPasteImage);
        }

        public void CommandPasteImage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled. The clipboard check only recolours BtnInsertImage, black when an
            // image is present and the disabled brush otherwise, and it runs again on every
            // command requery.
            e.CanExecute = true;
            if (Clipboard.ContainsImage())
            {
                BtnInsertImage.Foreground = Brushes.Black;
            }
            else
            {
                BtnInsertImage.Foreground = TelvoVio.MediaDye.DisabledForegroundBrush;
            }
        }
        public void CommandPasteImage_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Without an image on the clipboard the command returns without doing anything.
            if (!Clipboard.ContainsImage())
            {

                return;
            }
            // The image source is built from the clipboard's DIB data by ImageFromClipboardDib;
            // InsertImage places it, and the worksheet selection is cleared afterwards.
            Image image = new Image();
            image.Source = ImageFromClipboardDib();
            InsertImage(image);

            Box.Worksheet.RemoveSelection();
        }
        #region From Clipboard

        

        /// <summary>
        /// A clipboard DIB is a bitmap without a file header. This method prepends a
        /// BITMAPFILEHEADER so BitmapFrame can decode the bytes as a BMP stream.
        /// </summary>
        private ImageSource ImageFromClipboardDib()
        {
            // The data is used only if GetData yields a MemoryStream; any other result becomes
            // null and the method returns null.
            MemoryStream ms = Clipboard.GetData("DeviceIndependentBitmap") as System.IO.MemoryStream;
            if (ms != null)
            {
                // Bytearray with device independant date for a bitmap
                byte[] dib = new byte[(int)ms.Length];
                // The whole DIB is read into one array, and the info header is then parsed from
                // its start.
                ms.Read(dib, 0, dib.Length);

                // copy the bitmap info header
                // ref: http://www.fileformat.info/format/bmp/egff.htm (or http://en.wikipedia.org/wiki/BMP_file_format)
                BITMAPINFOHEADER bitmapInfoHeader = BinaryStructConverter.FromByteArray<BITMAPINFOHEADER>(dib);

                // the file header length = file header size (14 bytes) + header size
                int fileHeaderLength = Marshal.SizeOf(typeof(BITMAPFILEHEADER));
                // The info header length is taken from the DIB's own biSize field rather than a
                // fixed size.
                int infoHeaderLength = bitmapInfoHeader.biSize;

                // The total file length adds the file header, the info header and biSizeImage.
                int fileLength = fileHeaderLength + bitmapInfoHeader.biSize + bitmapInfoHeader.biSizeImage;

                // bfOffBits tells the decoder where the pixels start: after both headers and
                // biClrUsed palette entries of four bytes each. With a 14-byte file header, a
                // 40-byte info header and no palette, the offset is 54.
                byte[] fileHeader = BinaryStructConverter.ToByteArray(new BITMAPFILEHEADER()
                {
                    bfType = BITMAPFILEHEADER.BM,
                    bfSize = (fileLength),
                    bfReserved1 = 0,
                    bfReserved2 = 0,
                    bfOffBits = (int)(fileHeaderLength + infoHeaderLength + bitmapInfoHeader.biClrUsed * 4)
                });

                MemoryStream msBitmap = new MemoryStream();
                // Only fileHeaderLength header bytes are written, then the full DIB. The stream is
                // rewound so BitmapFrame.Create reads from the first byte.
                msBitmap.Write(fileHeader,0, fileHeaderLength);
                msBitmap.Write(dib, 0, dib.Length);
                msBitmap.Seek(0, SeekOrigin.Begin);

                return BitmapFrame.Create(msBitmap);
            }

            return null;
        }
        #endregion
        /// <summary>Inserts the image.</summary>
        private void InsertImage(Image image)
        {
            // The selection rectangle and its panel are used when a selection exists; otherwise
            // the image goes onto the worksheet at 20,20.
            bool isSelection = true;
            Rect pos;
            Box panel;
            if (!WindowTools.GetSelection(out pos, out panel))
            {
                isSelection = false;
                pos = new Rect();
                pos.X = 20;
                pos.Y = 20;
                panel = Box.Worksheet;
            }
            ImageBox imageBox = new ImageBox(image, panel, ToolbarVisibility.Preset);
            imageBox.AddBox();
            imageBox.FrameLeft = pos.Left;
            imageBox.FrameTop = pos.Top;
            // The selection's size is applied only when a selection exists and the version is not
            // Free. In both branches the ratio and original-size flags are turned off before
            // SetNewSize, with the frame size just assigned.
            if (isSelection && Global.versionCtrl != VersionsControl.Free)
            {
                imageBox.FrameWidth = pos.Width;
                imageBox.FrameHeight = pos.Height;
                imageBox.IsOriginalSize = false;
                imageBox.IsMaintainRatio = false;
                imageBox.SetNewSize();
            }
            else
            {
                // The frame takes the image's own size plus the box margins; a 200x100 image
                // becomes 200 + MarginsH wide and 100 + MarginsV high.
                imageBox.FrameWidth = image.Source.Width + Box.MarginsH;
                imageBox.FrameHeight = image.Source.Height + Box.MarginsV;
                imageBox.IsMaintainRatio = false;
                imageBox.IsOriginalSize = false;
                imageBox.SetNewSize();
            }
            imageBox.BringToFront();
        }

        #region Command for new chart box
        private void InitCommandNewChartBox()
        {
            bindingChartsNewChart = new CommandBinding(CommandNewChartBox);
            bindingChartsNewChart.CanExecute += CommandChartsNewChart_CanExecute;
            bindingChartsNewChart.Executed += CommandChartsNewChart_Execute;
            CommandBindings.Add(bindingChartsNewChart);
        }
        void CommandChartsNewChart_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Chart insertion is always enabled.
            e.CanExecute = true;
        }
        public void CommandChartsNewChart_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            ChartBox panel = null;
            Rect pos;
            Box box;
            // Without a selection, the chart gets a 280x180 frame at 40,40. With one, it fills the
            // selection rectangle and is created with the box GetSelection returned.
            if (!WindowTools.GetSelection(out pos, out box))
            {
                pos = new Rect();
                pos.X = 40;
                pos.Y = 40;
                pos.Width = 280;
                pos.Height = 180;
            }
            panel = new ChartBox( new Point(pos.X, pos.Y), box);
            panel.FrameWidth = pos.Width;
            panel.FrameHeight = pos.Height;
            panel.AddBox();
            panel.Visibility = Visibility.Visible;
            // The worksheet selection is cleared after placement.
            Box.Worksheet.RemoveSelection();
        }

        
        /// <summary>
        /// Uses the same placement rules and default 280x180 frame at 40,40 as a new chart box, but
        /// creates a PlotBox.
        /// </summary>
        private void BtnInsertPlotBox_Click(object sender, RoutedEventArgs e)
        {
            PlotBox plotBox = null;
            Rect pos;
            Box box;
            if (!WindowTools.GetSelection(out pos, out box))
            {
                pos = new Rect();
                pos.X = 40;
                pos.Y = 40;
                pos.Width = 280;
                pos.Height = 180;
            }
            plotBox = new PlotBox(new Point(pos.X, pos.Y), box);
            plotBox.FrameWidth = pos.Width;
            plotBox.FrameHeight = pos.Height;
            plotBox.AddBox();
            plotBox.Visibility = Visibility.Visible;
            Box.Worksheet.RemoveSelection();
        }

        private void BtnInsertNevronBox_Click(object sender, RoutedEventArgs e)
        {
            
        }


        #endregion

        #region Command for new Textbox
        public void NewTextbox_Click(object sender, RoutedEventArgs e)
        {
            NewTextbox();
        }
        /// <summary>
        /// Returns the new text box so callers can use it; NewTextbox_Click ignores the return
        /// value.
        /// </summary>
        public RedTextBox NewTextbox()
        {
            RedTextBox tb = null;
            Rect pos;
            Box box = Box.Worksheet;
            // GetSelection assigns box through its out parameter, so the Worksheet initialiser
            // does not decide which panel is used.
            if (!WindowTools.GetSelection(out pos, out box))
            {
                pos = new Rect();
                // With no selection and a math box as the panel, the text box is placed at that
                // box's cursor cell, ten columns wide and one row plus the vertical margins high.
                // Any other panel gets a 120x30 frame at 10,10.
                if (box is MathBox)
                {
                    MathBox mb = box as MathBox;
                    pos = mb.CellRect(mb.textGrid.actCol, mb.textGrid.actRow);
                    pos.Width = (10) * MathFonts.ColWidth;
                    pos.Height = MathFonts.RowHeight + Box.MathMarginsV;
                }
                else
                {
                    pos.X = 10;
                    pos.Y = 10;
                    pos.Width = 120;
                    pos.Height = 30;
                }
            }
            tb = new RedTextBox(pos.X, pos.Y, box);
            tb.FrameWidth = pos.Width;
            tb.FrameHeight = pos.Height;
            tb.AddBox();
            tb.Visibility = Visibility.Visible;
            // Only a math-box parent has its selection removed; other panels keep theirs.
            if (box is MathBox)
            {
                (box as MathBox).RemoveSelection();
            }
            return tb;
        }
        #endregion

        #region Command for new Flowbox
        public void NewFlowbox_Click(object sender, RoutedEventArgs e)
        {
            NewFlowBox();
        }
        /// <summary>
        /// Creates a flow box in the selection, or with a default 220x180 frame at 40,40, and gives
        /// it a module name from the window's counter.
        /// </summary>
        public AldeTia.FlowBox NewFlowBox()
        {
            AldeTia.FlowBox flowBox = null;
            Rect pos;
            Box box;
            if (!WindowTools.GetSelection(out pos, out box))
            {
                pos = new Rect();
                pos.X = 40;
                pos.Y = 40;
                pos.Width = 220;
                pos.Height = 180;
            }
            flowBox = new AldeTia.FlowBox( pos.X, pos.Y, box, ToolbarVisibility.Preset, true);
            flowBox.FrameWidth = pos.Width;
            flowBox.FrameHeight = pos.Height;   
            flowBox.AddBox();
            // Each flow box takes the next module name: if modulCnt is 3, this box is named m3 and
            // the next one m4.
            flowBox.ModulName = "m" + modulCnt.ToString();
            modulCnt++;
            flowBox.Visibility = Visibility.Visible;
            return flowBox;
        }
        #endregion

        #region Command for new Slider
        /// <summary>Initializes the command new slider.</summary>
        private void InitCommandNewSlider()
        {
            bindingNewSlider = new CommandBinding(CommandNewSlider);
            bindingNewSlider.CanExecute += NewSlider_CanExecute;
            bindingNewSlider.Executed += NewSlider_Execute;
            this.CommandBindings.Add(bindingNewSlider);
        }
        private void NewSlider_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        public void NewSlider_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            WpfSliderBox slider = null;
            Rect pos;
            Box box;
            // Only the position comes from the selection. The slider keeps the size WpfSliderBox
            // gives itself, and the box returned by GetSelection is not passed to it.
            if (!WindowTools.GetSelection(out pos, out box))
            {
                pos = new Rect();
                pos.X = 40;
                pos.Y = 40;
            }
            slider = new WpfSliderBox();

                
            slider.AddBox();
            // The new slider becomes the actual box before its frame is moved to the chosen
            // position.
            Box.ActualBox = slider;
            slider.FrameLeft = pos.X;
            slider.FrameTop = pos.Y;
            Box.Worksheet.RemoveSelection();
        }
        #endregion

        #region Command for new SurefaceExtBox
        private void BtnInsertSurefaceBox_ClickDisabled(object sender, WPF.Controls.ClickDisabledEventArgs e)
        {
        }
        private void BtnInsertSurefaceBox_Click(object sender, RoutedEventArgs e)
        {
            NewSurfaceBox();
        }
        public void NewSurfaceBox()
        {
        }
        #endregion

        #region Command for new Flowbox
        private void BtnInsertFlowBox_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region Command for Calculator
        /// <summary>Gets or sets the scanner.</summary>
        public static Scanner scanner { get;  set; }

        public static event StartCalculationEventHandler StartCalculation;
        public delegate void StartCalculationEventHandler(Object sender, EventArgs e);
        
        /// <summary>
        /// Raises StartCalculation with a null sender and fresh EventArgs, whatever arguments it is
        /// given; the null check skips raising when nothing is subscribed.
        /// </summary>
        public static void OnStartCalculation(Object sender, EventArgs e)
        {
            if (StartCalculation != null)
                StartCalculation(null, new EventArgs());
        }

        /// <summary>Initializes the command calculate.</summary>
        private void InitCommandCalculate()
        {
            // F8 and Ctrl+Enter both start a calculation.
            CommandCalculate.InputGestures.Add(KeyGestureF8);
            CommandCalculate.InputGestures.Add(KeyGestureControlEnter);
            bindingCalculate = new CommandBinding(CommandCalculate);
            bindingCalculate.CanExecute += CommandCalculator_CanExecute;
            bindingCalculate.Executed += CommandCalculator_Execute;
            CommandBindings.Add(bindingCalculate);
        }
        /// <summary>Commands the calculate can execute.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandCalculator_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Calculation needs at least one box in the list and no run in progress. When it is
            // allowed, the window's cursor is reset to the default.
            e.CanExecute = (Box.BoxList != null) && (!IsCalulatorBussy);
            if (e.CanExecute)
            {
                if (Self != null)
                {
                    Self.Cursor = null;
                }
            }
        }
        /// <summary>Commands the calculate executed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandCalculator_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Reentry guard: a call made while a run is in progress returns at once.
            if (IsCalulatorBussy)
            {
                return;
            }
            IsCalulatorBussy = true;
            // Requerying right after the busy flag is set disables the calculate command for the
            // duration of this run.
            CommandManager.InvalidateRequerySuggested();
            // The worksheet cursor column and row are saved here and written back after the run,
            // so the worksheet grid's cursor ends where it was before.
            Point cursorPos = new Point( TextGrid.WorksheetCursorCol, TextGrid.WorksheetCursorRow);

            // Any earlier user break is cleared, a fresh static scanner is created and the boxes
            // are locked before any scanning starts.
            Number.IsUserBreak = false;
            scanner = new Scanner();
            Box.BoxLock = true;
            Parser parser = new Parser();
            Error.ClearError();
            PlotTools.ResetPlotBoxes();
            StatusText = "";
            // A null sender marks an automatic run, as from Box_Recalculation; the sender also
            // decides below whether errors are reported.
            Mode.autoCalcActiv = (sender == null);
            // Results from the previous run are deleted before each new run.
            CommandDeleteResults_Execute(sender, e);
            // The reset clears the busy flag, so it is set again for the rest of this run.
            IsCalulatorBussy = true;

            // MakeRoute, ScannGrid, ScannFlow and ExecParser run in that order, each only if the
            // previous one succeeded. Only when all succeed is StartCalculation raised,
            // CalcTools.Calculate called and isError cleared.
            if (Router.MakeRoute())
            {
                bool isError = true;
                try
                {
                    if (scanner.ScannGrid(Box.BoxList) && AldeTia.FlowInterpreter.ScannFlow())
                    {
                        if (parser.ExecParser())
                        {
                            OnStartCalculation(null, new EventArgs());
                            CalcTools.Calculate();
                            isError = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any stage is passed to Error.UseErrorTextPos by its
                    // message, and isError stays true.
                    Error.UseErrorTextPos(ex.Message);
                }
                if (isError)
                {
                    // The error message, beep and error position are shown only for user-started
                    // runs; automatic runs fail without a status message.
                    if (sender !=null)
                    {
                        StatusText = Error.GetErrorMsg() + "\r";
                        Console.Beep();
                        Error.ShowErrorPosition();
                    }
                }
            }
            else
            {
                // A routing failure is reported the same way, and again only when the sender is
                // not null.
                if (sender != null)
                {
                    StatusText = Error.GetErrorMsg() + "\r";
                    Console.Beep();
                    Error.ShowErrorPosition();
                }
            }
            // Focus is reset and any pending warning shown only when the Error state holds no
            // error.
            if (!Error.IsError)
            {
                ResetFocus();
                if (Warning.IsMessage)
                {
                    StatusText = Warning.text;
                }
            }
            scanner = null;
            // Restores the saved cursor. The casts back to int are exact because the Point only
            // held whole column and row numbers.
            Box.Worksheet.textGrid.actCol = (int)cursorPos.X;
            Box.Worksheet.textGrid.actRow = (int)cursorPos.Y;
            
            // The text cursor is redrawn in the active math box if there is one, otherwise in the
            // actual math box, otherwise in the worksheet.
            if (MathBox.ActiveMathBox != null)
            {
                MathBox.ActiveMathBox.MoveTextCursor(true);
            }
            else if (MathBox.ActualMathBox != null)
            {
                MathBox.ActualMathBox.MoveTextCursor(true);
            }
            else
            {
                Box.Worksheet.MoveTextCursor(true);
            }
            // The boxes are unlocked and commands requeried before the busy flag is cleared.
            Box.BoxLock = false;

            CommandManager.InvalidateRequerySuggested();
            IsCalulatorBussy = false;
            Self.Cursor = Cursors.Wait;
        }
        #endregion
        #region Command for automatically calculation
        private void Box_Recalculation()
        {
            // Automatic recalculation calls the calculate handler with null sender and args, which
            // turns on auto mode and silent error handling.
            CommandCalculator_Execute(null, null);
        }
        #endregion
        #region Command for Clear All
        /// <summary>Initializes the command clear all.</summary>
        private void InitCommandClearAll()
        {
            // F6 clears the whole worksheet.
            CommandClearAll.InputGestures.Add(KeyGestureF6);
            bindingClearAll = new CommandBinding(CommandClearAll);
            bindingClearAll.CanExecute += CommandClearAll_CanExecute;
            bindingClearAll.Executed += CommandClearAll_Execute;
            CommandBindings.Add(bindingClearAll);
        }
        /// <summary>Commands the clear all can execute.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandClearAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>Ribbons the clear all_ click.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void RibbonClearAll_Click(object sender, RoutedEventArgs e)
        {
            // The ribbon button calls the same handler with null event args.
            CommandClearAll_Execute(sender, null);
        }
        /// <summary>Commands the clear all executed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandClearAll_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // UndoX.CanStore is zeroed before the clear, then ClearAll runs with both saving and
            // undo clearing turned on.
            UndoX.CanStore = 0;
            ClearAll(true, true);
        }
        /// <summary>
        /// Frees every box in Box.BoxList, optionally after SaveOnClear. It then resets the title,
        /// file name, actual-box pointers, local formats and units, optionally clears the undo
        /// history, and resets the toolbars, scroll position and scaling.
        /// </summary>
        public void ClearAll(bool save, bool clearUndo)
        {
            Box box1, box2;
            box2 = Box.BoxList;
            if (save) SaveOnClear();
            while (box2 != null)
            {
                // next is read before FreeBox, so the walk continues from a reference taken while
                // box1 was still intact.
                box1 = box2;
                box2 = box2.next;
                box1.FreeBox();
                box1 = null;
            }
            Title = appName;
            fileName = "";
            Box.ActualBox = null;
            MathBox.ResetActualMathBox();
            ImageBox.ActualImageBox = null;
            LabelBoxWpf.ActualLabelBox = null;
            // The list head is set to null after the walk, leaving an empty box list.
            Box.BoxList = null;
            Global.IsDemoFile = false;
            FormatList.ClearFormatList("Local");
            Mode.ResetUnitEnabled();
            if (clearUndo)
            {
                UndoX.Clear();
            }
            ClearToolBars();
            WorkSheetScroller.ScrollToHome();
            // The busy flag is also cleared here, so a calculation can start again after a clear.
            IsCalulatorBussy = false;
            GetScalingFactor();
            RefreshFontSize();
        }
        #endregion
        #region Command for Reset
        /// <summary>Initializes the command reset.</summary>
        private void InitCommandReset()
        {
            // F7 deletes calculation results without removing the input boxes.
            CommandDeleteResults.InputGestures.Add(KeyGestureF7);
            bindingDeleteResults = new CommandBinding(CommandDeleteResults);
            bindingDeleteResults.CanExecute += CommandDeleteResults_CanExecute;
            bindingDeleteResults.Executed += CommandDeleteResults_Execute;
            CommandBindings.Add(bindingDeleteResults);
        }
        /// <summary>Commands the delete results can execute.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandDeleteResults_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>Commands the delete results executed.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandDeleteResults_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // TermList
            ListTools.gridList.FreeTermList();
            // Walks the box list with the same read-next-first pattern as ClearAll, because result
            // boxes are freed during the walk.
            Box box1 = Box.BoxList;
            while (box1 != null)
            {
                Box box2 = box1;
                box1 = box1.next;
                if (box2.boxType == BoxType.Result)
                {
                    // A result box that owns a table only loses the table; the result box itself
                    // stays in the list.
                    if ((box2 as ResultBox).TableBox != null)
                    {
                        (box2 as ResultBox).TableBox.FreeBox();
                        (box2 as ResultBox).TableBox = null;
                    }
                    else
                    {
                        // A plain result box is freed unless it has an undocked form marked
                        // IsPreserve, which keeps it through resets.
                        if (((box2 as ResultBox).formUndock == null) || (!(box2 as ResultBox).formUndock.IsPreserve))
                        {
                            box2.FreeBox();
                            box2 = null;
                        }
                    }
                }
            }
            // ResetCalculator subscribers are told after the boxes are gone, and then the debugger
            // view is reset if one exists.
            OnResetCalculator(null, new EventArgs());

            if (DebugTools.debug != null)
            {
                DebugTools.debug.Reset();
            }

            // When called from the F7 command or ResetWorkSheet, this leaves the calculator idle
            // afterwards.
            IsCalulatorBussy = false;
        }
        /// <summary>Resets the work sheet.</summary>
        public static void ResetWorkSheet()
        {
            // A static entry point for code without a window reference; it runs the reset on
            // Global.window with null sender and args.
            Global.window.CommandDeleteResults_Execute(null, null);
        }
        /// <summary>
        /// Occurs when [reset calculator].
        /// </summary>
        public static event ResetCalculatorEventHandler ResetCalculator;
        public delegate void ResetCalculatorEventHandler(Object sender, EventArgs e);
        /// <summary>
        /// Called when [reset calculator].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        public void OnResetCalculator(Object sender, EventArgs e)
        {
            // Raised only when there are subscribers. The sender and args are passed through
            // unchanged, unlike OnStartCalculation.
            if (ResetCalculator != null)
                ResetCalculator(sender, e);
        }
        #endregion

        #region Command for Stop Calculation
        /// <summary>Initializes the command stop calculation.</summary>
        private void InitCommandStopCalculation()
        {
            bindingStopCalculation = new CommandBinding(CommandStopCalculation);
            bindingStopCalculation.CanExecute += CommandStopCalculation_CanExecute;
            bindingStopCalculation.Executed += CommandStopCalculation_Execute;
            CommandBindings.Add(bindingStopCalculation);
        }
        /// <summary>Commands the stop calculation can execute.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandStopCalculation_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled from StopButtonEnabled rather than from IsCalulatorBussy.
            e.CanExecute = StopButtonEnabled;
        }
        /// <summary>Commands the stop calculation execute.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        public void CommandStopCalculation_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Stopping cancels all pipes, asks the background number worker to cancel if one
            // exists (with a status notice), and then raises AlvaDexBasics.OnStopCalculation.
            // CancelAsync only requests cancellation, so the worker ends on its own later.
            PipeTools.CancelAll();
            if (NumberTools.bgWorker != null)
            {
                StatusText = "User break requested - please wait....";
                NumberTools.bgWorker.CancelAsync();
            }
            AlvaDexBasics.OnStopCalculation(this, new EventArgs());
        }
        #endregion
        public void InitializeMathFonts()
        {
            // Fills ComboMathFontName with installed families that have a regular style and draw
            // "WWW" exactly as wide as "..." at 12 points, that is, fixed-width fonts.
            foreach (System.Drawing.FontFamily fontFamily in System.Drawing.FontFamily.Families)
            {
                if (fontFamily.IsStyleAvailable(System.Drawing.FontStyle.Regular))
                {
                    float diff;
                    using (System.Drawing.Font testFont = new System.Drawing.Font(fontFamily, 12))
                    {
                        diff = System.Windows.Forms.TextRenderer.MeasureText("WWW", testFont).Width - System.Windows.Forms.TextRenderer.MeasureText("...", testFont).Width;
                    }
                    // Both widths are whole pixel counts, so the tiny tolerance passes only when
                    // they are equal.
                    if (Math.Abs(diff) < 3e-45f)
                    {
                        switch (fontFamily.Name)
                        {
                            // These three families are left out even when they pass the width
                            // test, as are families with an empty name.
                            case "SWGamekeys MT":
                            case "Wingdings 2":
                            case "MT Extra":
                                break;
                            default:
                                if (fontFamily.Name != "")
                                {
                                    ComboMathFontName.Items.Add(new TextBlock { Text = fontFamily.Name });
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}
