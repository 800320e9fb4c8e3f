/*
 * Wires the main window's routed commands and handles opening, reopening, saving and backing up
 * worksheets, plus a few start-up and pipe-client events. Each command gets a key gesture and a
 * CommandBinding, and its CanExecute and Executed handlers drive the file dialogs and the Store
 * load and save calls. Opening branches on the chosen file's extension and either replaces the
 * worksheet or adds a text box or image to it. Reopen uses an in-memory backup stream: StoreBackup
 * must run before SaveBackup, which writes that snapshot back to disk. Loads and saves are wrapped
 * in try/catch so a failing file produces a message instead of an unhandled exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using Microsoft.Win32;
using System.Windows.Controls.Ribbon;

using WPF.Controls;
using RCPanel;

using AlvaDexApi;
using NorbeNo;

namespace Alravio
{
    /// <summary>
    /// Hauptfenster der Applikation
    /// </summary>
    public sealed partial class MainWindow : Window, IDisposable
    {
        CommandBinding bindingOpen;
        public const string reopenFileName = "_rcp.xrcc";
        CommandBinding bindingReopen;
        CommandBinding bindingUndo;
        CommandBinding bindingRedo;
        CommandBinding bindingCut;
        CommandBinding bindingCopy;
        CommandBinding bindingPaste;
        CommandBinding bindingDeleteSelection;
        CommandBinding bindingPasteImage;
        CommandBinding bindingChartsNewChart;
        CommandBinding bindingNewSlider;
        public CommandBinding bindingCalculate;
        public CommandBinding bindingClearAll;
        public CommandBinding bindingDeleteResults;
        CommandBinding bindingStopCalculation;
        CommandBinding bindingSetRemark;
        CommandBinding bindingClearRemark;
        CommandBinding bindingNewLabel;

        /// <summary>
        /// Returns the calculator box when the IsCalculator user setting is on, otherwise the
        /// currently active math box, so callers such as the open command act on whichever surface
        /// the user is working in.
        /// </summary>
        public static MathBox MathBox
        {
            get
            {
                if (NorbeNo.Properties.Settings.Default.IsCalculator)
                    return Global.calculatorBox;
                else
                    return MathBox.ActualMathBox;
            }
        }

        /// <summary>
        /// Each Init method adds its binding to this window's CommandBindings, so this must run
        /// before the commands can execute; a command whose Init is not called here stays disabled
        /// for this window.
        /// </summary>
        public void InitRoutedCommands()
        {
            InitCommandOpen();
            InitCommandReopen();
            InitCommandUndo();
            InitCommandRedo();
            InitCommandCut();
            InitCommandCopy();
            InitCommandPaste();
            InitCommandDeleteSelection();
            InitCommandNewChartBox();
            InitCommandNewSlider();
            InitCommandPasteImage();
            InitCommandSetRemark();
            InitCommandClearRemark();

            InitCommandCalculate();
            InitCommandClearAll();
            InitCommandReset();
            InitCommandStopCalculation();
            InitCommandNewLabel();
        }

        static bool _IsWindowMaximized = false;
        public EVH evh;
        public static StartPage AboutPage;
        const double TitleHeight = 28;
        public string fileName = null;
        StartWindow startFrame;
        public bool[] ComboBoxPrefixNameChecked = null;
        FileStream readFile;
        string[] commandLineArgs;
        public static System.Windows.Controls.Ribbon.RibbonToolTip CutToolTip;

        /// <summary>
        /// A client connection for this application.
        /// </summary>
        private PipeClientTools PipeClient { get; set; }

        /// <summary>
        /// Relative path, so it resolves against the process's current working directory.
        /// </summary>
        const string configPath = "Tools\\Settings\\user.config";

        public const int ToolTipShowDelay = 1000;
        public const int ToolTipShowLongDelay = 2000;

        public const double panelAnimationSpeet = 200;
        static System.Drawing.Printing.PrinterSettings defaultPrinterSettings;

        /// <summary>
        /// Win32 call that releases a GDI object handle, such as the HBITMAP returned by
        /// Bitmap.GetHbitmap; without it each handle stays allocated.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Win32 Beep: frequency in hertz, duration in milliseconds.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "Beep")]
        public static extern bool Beep(int frequency, int duration);

        // ------------------------ Events -------------------------------

        private void BtnRunClient_Click(object sender, RoutedEventArgs e)
        {
            // Create a new client connection.
            PipeClient = new PipeClientTools();
        }

        /// <summary>
        /// Cancels the running client task before dropping the reference, so the connection is not
        /// left running after the property is cleared.
        /// </summary>
        private void BtnStopClient_Click(object sender, RoutedEventArgs e)
        {
            // Stop the active client connection.
            if (PipeClient != null)
            {
                PipeClient.PipeClient.Task.CancelAsync();
                PipeClient = null;
            }
        }

        /// <summary>
        /// Each call replaces the previous snapshot with a fresh MemoryStream holding the full
        /// current sheet as Store serializes it.
        /// </summary>
        public void StoreBackup()
        {
            backup = new MemoryStream();
            Store.SaveFile(backup);
        }

        /// <summary>
        /// The stream is rewound to 0 because SaveFile leaves its position at the end; without
        /// that, CopyTo would write nothing. FileMode.Create truncates an existing file, so the
        /// target ends up holding exactly the snapshot.
        /// </summary>
        public void SaveBackup(string fileName)
        {
            System.IO.Stream stream = new FileStream(fileName, FileMode.Create);
            backup.Position = 0;
            backup.CopyTo(stream);
            stream.Dispose();
        }

        //----------------------- Die KlickHandler ---------------------------

        #region MainWindowEvents
        #region ShowStartFrame
        void MainWindow_GotFocus(object sender, RoutedEventArgs e)
        {
            // The start window from ShowStartFrame stays up only until the main window first
            // receives focus; setting it to null makes later focus events skip this block.
            if (startFrame != null)
            {
                startFrame.Close();
                startFrame = null;
            }

        }

        private void ShowStartFrame()
        {
            startFrame = new StartWindow();
            startFrame.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            startFrame.Show();
        }
        #endregion

        #region MItemNew Click
        /// <summary>
        /// Starts AlvaDex.exe as a separate process instead of clearing the current sheet, so the
        /// open document is left untouched.
        /// </summary>
        public void MItemNew_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("AlvaDex.exe");
        }
        #endregion

        #endregion //Mainwindow
        #region FileOpen
        private void InitCommandOpen()
        {
            // Initialisiere die Tastenkombination
            CommandOpen.InputGestures.Add(KeyGestureAltControlO);

            // Initialisiere das KommandoHandle
            bindingOpen = new System.Windows.Input.CommandBinding(CommandOpen);
            // CanExecute reads CanOpenFile, which the Executed handler turns off while the dialog
            // is open, so the command cannot be re-entered.
            bindingOpen.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(CommandFileOpen_Executed);
            bindingOpen.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(CommandFileOpen_CanExecute);
            this.CommandBindings.Add(bindingOpen);
        }

        private void CommandFileOpen_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanOpenFile;
        }

        //passing on no parameters alvadex only supports opening a worksheet
        public void CommandFileOpen_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            MathBox.DisableSelections = true;
            string param;
            // Callers that pass no parameter, or invoke the handler with null args, get the
            // worksheet filter set.
            if (e == null || e.Parameter == null)
                param = "WorkSheet";
            else
                param = e.Parameter.ToString();

            CanOpenFile = false;
            RedTextBox textBox = null;

            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

            openFileDialog.FileName = "";
            openFileDialog.InitialDirectory = ".\\";
            openFileDialog.Title = "Please select an file to load.";

            switch (param)
            {
                case "WorkSheet":
                    // Filter strings are "description|pattern" pairs joined by '|'; the Free
                    // version offers three entries, other versions add program and Excel files.
                    if (Global.versionCtrl == VersionsControl.Free)
                    {
                    openFileDialog.Filter = 
                        "AlvaDex math file (*.xrcc)|*.xrcc|" +
                        "text file (*.txt, *rtf)|*.txt; *.rtf;|" +
                        "image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;";
                    }
                    else
                    {
                        openFileDialog.Filter =
                        "AlvaDex math file (*.xrcc)|*.xrcc|" +
                        "text file (*.txt, *rtf)|*.txt; *.rtf;|" +
                        "image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;|" +
                        "program file (*.xrcm)|*xrcm;|"+
                        "Excel file (*.xlsx)|*.xlsx;";
                    }
                    break;
                case "TextFile":
                    openFileDialog.Filter =
                      "text file (*.txt, *rtf)|*.txt; *.rtf;|" +
                      "image files (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;|"+
                      "AlvaDex files (*.xrcc)|*.xrcc";
                    break;
                case "ImageFile":
                    openFileDialog.Filter = 
                        "image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;|" +
                        "text files (*.txt, *rtf)|*.txt; *.rtf;|" +
                        "AlvaDex files (*.xrcc)|*.xrcc";
                    break;
                case "ExcelFile":
                    openFileDialog.Filter =
                       "Excel file (*.xlsx)|*.xlsx;|" +
                       "image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;|" +
                       "text files (*.txt, *rtf)|*.txt; *.rtf;|" +
                       "AlvaDex files (*.xrcc)|*.xrcc";
                    break;
                // An unknown parameter leaves the filter empty, so the dialog lists every file
                // type.
                default:
                    break;
            }

            Cursor = Cursors.Wait;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // SafeFileName is the name without its folder; only its extension is used
                    // here, while loading uses the full FileName.
                    string fileExtension = Path.GetExtension(openFileDialog.SafeFileName).ToLowerInvariant();
                    TextRange rangOfText;
                    Image image;

                    // Extensions are lower-cased before comparing. So ".PNG" or ".XRCC" is handled
                    // like ".png" or ".xrcc".
                    switch (fileExtension)
                    {
                        case ".xrcc":
                            // An .xrcc file replaces the whole worksheet (LoadXrccFile clears it
                            // first), then the grid is redrawn over the loaded content.
                            this.LoadXrccFile(openFileDialog.FileName);
                            DrawGrid();
                            break;

                        case ".rtf":
                        case ".txt":
                            // Text and RTF files are not opened as sheets; each becomes a new
                            // RedTextBox at (20, 20) whose document is filled from the file, and
                            // the path is kept on the box.
                            textBox = new RedTextBox(20, 20);
                            rangOfText = new TextRange(textBox.edit.Document.ContentStart, textBox.edit.Document.ContentEnd);
                            if (fileExtension == ".rtf")
                            {
                                rangOfText.Load(new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open), System.Windows.DataFormats.Rtf);
                            }
                            else if (fileExtension == ".txt")
                            {
                                rangOfText.Load(new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open), System.Windows.DataFormats.Text);
                            }
                            textBox.fileName = openFileDialog.FileName;
                            break;
                        case ".xlsx":
                            // Excel files are handed to the Excel helper with the full path.
                            Excel.OpenFile(openFileDialog.FileName);
                            break;
                        case ".png":
                        case ".bmp":
                        case ".jpg":
                        case ".gif":
                        case ".tif":
                            image = new Image();
                            // The image is read from a file URI built from the full path and then
                            // placed on the sheet by InsertImage.
                            image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(openFileDialog.FileName));
                            InsertImage(image);
                            break;

                        default:
                            // Any other extension, for example ".csv" or ".log", is read as plain
                            // text into a new text box just like ".txt".
                            textBox = new RedTextBox(20, 20);
                            TextRange rangOfText2 = new TextRange(textBox.edit.Document.ContentStart, textBox.edit.Document.ContentEnd);
                            rangOfText2.Load(new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open), System.Windows.DataFormats.Text);
                            textBox.fileName = openFileDialog.FileName;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Every load failure ends here, so the code below still runs and CanOpenFile
                    // and the cursor are restored.
                    MessageBox.Show(ex.Message, " Load file error          ");
                }
            }

            CanOpenFile = true;
            Cursor = null;

            // Whether or not a file was loaded or the dialog was cancelled, selections and
            // toolbars are cleared and the worksheet becomes the active box again.
            MathBox.RemoveAllSelections();
            HideAllToolbars();
            Box.ActualBox = Box.Worksheet;
        }

        /// <summary>
        /// Clears the current sheet before loading, so the file replaces rather than merges. The
        /// title is the file name without folder or extension, e.g. "C:\Work\Budget.xrcc" gives
        /// "Budget - " followed by appName.
        /// </summary>
        public void LoadXrccFile(string name)
        {
            ClearAll(true, true);
            FileStream fileStream = new FileStream(name, FileMode.Open);
            Store.LoadFile(fileStream);
            fileStream.Close();
            fileName = name;
            this.Title = Path.GetFileNameWithoutExtension(name) + " - " + appName;
            // The focus call is guarded because Focus only succeeds on a focusable element.
            if (Global.calculatorBox.canvas.Focusable == true)
                Global.calculatorBox.canvas.Focus();
            ExtendetRefresh();
        }

        #endregion //FileOpen

        #region  Reopens

        private void InitCommandReopen()
        {
            // Initialisiere die Tastenkombinationen
            CommandReopen.InputGestures.Add(KeyGestureAltControlR);

            // Initialisiere das KommandoHandle
            bindingReopen = new System.Windows.Input.CommandBinding(CommandReopen);
            bindingReopen.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(CommandReopen_CanExecute);
            bindingReopen.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(CommandReopen_Executed);
            this.CommandBindings.Add(bindingReopen);
        }

        private void CommandReopen_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // File.Exists is resolved against the current working directory, so the command is
            // enabled only while the reopen file exists there.
            e.CanExecute = File.Exists(reopenFileName);
        }

        /// <summary>
        /// Reopen swaps sheets. The current sheet is first copied to memory, because ClearAll
        /// empties it. Then the reopen file is loaded and overwritten with that copy. The next
        /// reopen therefore brings back the sheet that was showing before. If loading throws,
        /// SaveBackup is never reached, the reopen file stays as it was and the copy in memory is
        /// loaded back.
        /// </summary>
        public void CommandReopen_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            // Set only after the snapshot exists; if StoreBackup throws, nothing has been cleared
            // and the catch block must not reload a missing backup.
            bool backupStored = false;
            try
            {

                StoreBackup();
                backupStored = true;
                ClearAll(false, true);

                readFile = new FileStream(reopenFileName, FileMode.Open);
                Store.LoadFile(readFile);
                readFile.Close();
                // Overwrites the reopen file with the sheet that was shown before this call, which
                // makes repeated reopens toggle between two sheets.
                SaveBackup(reopenFileName);
                // Marks the sheet as changed, since what is now shown differs from what the reopen
                // file on disk holds.
                Global.fileChanged = true;
                
                if (Global.calculatorBox.canvas.Focusable == true)
                    Global.calculatorBox.canvas.Focus();
                ExtendetRefresh();

                // Both the calculator box and its canvas are made transparent so the grid drawn
                // next shows through.
                Global.calculatorBox.Background = Brushes.Transparent;
                Global.calculatorBox.canvas.Background = Brushes.Transparent;

                DrawGrid();

                Box.ActualBox = Box.Worksheet;
                Box.Worksheet.RemoveSelection();

            }
            catch (Exception ex)
            {
                // The stream may still be open if LoadFile threw, so it is closed before the sheet
                // is restored.
                readFile?.Close();
                if (backupStored)
                {
                    // The sheet is cleared again because a partial load may have added boxes, then
                    // the snapshot is reloaded from position 0.
                    ClearAll(false, true);
                    backup.Position = 0;
                    Store.LoadFile(backup);
                }
                Tools.ShowMessage("Load file error", ex.Message);
            }
            Cursor = null;
        }

        /// <summary>
        /// Walks the box list from Box.BoxList along each next link until it reaches null; the loop
        /// body only advances the pointer.
        /// </summary>
        void ExtendetRefresh()
        {
            Box pBox = Box.BoxList;
            while (pBox != null)
            {
                pBox = pBox.next;
            }
        }

        #endregion //Reopens

        #region FileSave
        public void FileSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null or empty fileName means the sheet was never saved or opened from an .xrcc
                // file, so the user is asked for a name instead.
                if ((fileName != null) && (fileName != ""))
                {
                    // FileMode.Create overwrites the existing file in place.
                    FileStream writeFile = new FileStream(fileName, FileMode.Create);
                    Store.SaveFile(writeFile);
                    writeFile.Close();
                }
                else
                    FileSaveAs_Click(null, null);
            }
            catch (Exception ex)
            {
                Tools.ShowMessage("AlvaDex - file save error", ex.Message);
            }
        }

        private void FileSaveAs_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            try
            {
                saveFileDialog.Filter = "TextFile (*.xrcc)|*xrcc;";
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = saveFileDialog.FileName;
                    // The name is lower-cased only for the check, so "Calc.XRCC" counts as having
                    // the extension while the saved name keeps its case. IndexOf finds the first
                    // ".xrcc"; a name ending "calc" gets -1, which differs from the end position,
                    // so ".xrcc" is appended to give "calc.xrcc".
                    string xrcc = fileName.ToLower();
                    int index = xrcc.IndexOf(".xrcc");
                    if (index != xrcc.Length - 5)
                        fileName += ".xrcc";
                    FileStream writeFile = new FileStream(fileName, FileMode.Create);
                    Store.SaveFile(writeFile);
                    writeFile.Close();
                    
                    // The title is updated only after a successful save; the fileName field is
                    // already set even if the write throws.
                    this.Title = Path.GetFileNameWithoutExtension(fileName) + " - " + appName;
                }
            }
            catch (Exception ex)
            {
                Tools.ShowMessage("AlvaDex - file save error", ex.Message);
            }
        }

        private void FileSaveAsDemo_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set only around the Save As call; since FileSaveAs_Click catches its own
            // exceptions and also returns on cancel, the reset always runs.
            Store.SaveAsDemo = true;
            FileSaveAs_Click(sender, e);
            Store.SaveAsDemo = false;
        }
        #endregion //FileSave

        #region FileExit
        private void MenuItemExit_Click(object sender, RoutedEventArgs e)
        {
            // Close raises the window's normal closing sequence instead of ending the process
            // directly.
            Close();
        }
        #endregion //FileExit
    }
}
