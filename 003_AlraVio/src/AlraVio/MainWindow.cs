/*
 * Runs the main window's file commands and the routed command bindings that trigger them.
 * InitRoutedCommands builds each command's binding. Opening a file shows a dialog whose filter
 * list depends on the command parameter, then sends the chosen file by its extension to a
 * worksheet load, a new text box, the Excel loader or an inserted image. Reopen swaps the sheet on
 * screen with the fixed file reopenFileName, using an in-memory snapshot (StoreBackup) to restore
 * the sheet if loading fails. Save writes to fileName, the current worksheet path, and falls back
 * to Save As when that path is empty.
 */
using Microsoft.Win32;
using System.Windows.Controls.Ribbon;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WPF.Controls;

namespace Alravio
{
    public sealed partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Each of these bindings is created in its InitCommand method and added to the window's
        /// CommandBindings, which routes the command's CanExecute and Executed events to this
        /// window's handlers.
        /// </summary>
        private CommandBinding bindingOpen;
        /// <summary>
        /// A relative name, so it is resolved against the process's current directory both in
        /// CommandReopen_CanExecute and when reopening.
        /// </summary>
        public const string reopenFileName = "_rcp.xrcc";
        private CommandBinding bindingReopen;
        private CommandBinding bindingUndo;
        private CommandBinding bindingRedo;
        private CommandBinding bindingCut;
        private CommandBinding bindingCopy;
        private CommandBinding bindingPaste;
        private CommandBinding bindingDeleteSelection;
        private CommandBinding bindingPasteImage;
        private CommandBinding bindingChartsNewChart;
        private CommandBinding bindingNewSlider;
        public CommandBinding bindingCalculate;
        public CommandBinding bindingClearAll;
        public CommandBinding bindingDeleteResults;
        private CommandBinding bindingStopCalculation;
        private CommandBinding bindingSetRemark;
        private CommandBinding bindingClearRemark;
        private CommandBinding bindingNewLabel;
        public const int ToolTipShowDelay = 1000;
        public const int ToolTipShowLongDelay = 2000;

        public const double panelAnimationSpeet = 200;
        private static bool _IsWindowMaximized;

        public EVH evh;

        public static StartPage AboutPage;
        
        /// <summary>
        /// gdi32 DeleteObject frees a GDI handle, such as the HBITMAP returned by System.Drawing's
        /// Bitmap.GetHbitmap, which the garbage collector does not release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        private const double TitleHeight = 28;
        /// <summary>
        /// Path of the current worksheet, set by LoadXrccFile and FileSaveAs_Click; when it is null
        /// or empty, FileSave_Click opens the Save As dialog instead.
        /// </summary>
        public string fileName;
        private StartWindow startFrame;
        
        public bool[] ComboBoxPrefixNameChecked;
        /// <summary>
        /// Held as a field so the catch block in CommandReopen_Executed can close the stream when
        /// Store.LoadFile throws.
        /// </summary>
        private FileStream readFile;
        private string[] commandLineArgs;

        public static RibbonToolTip CutToolTip;

        /// <summary>
        /// Set by BtnRunClient_Click and cleared by BtnStopClient_Click; null while no client is
        /// held.
        /// </summary>
        PipeClientTools PipeClient
        {
            get;
            set;
        }
        const string configPath = @"Tools\Settings\user.config";

        static System.Drawing.Printing.PrinterSettings defaultPrinterSettings;

        void BtnRunClient_Click(object sender, RoutedEventArgs e)
        {
            PipeClient = new PipeClientTools();
        }

        void BtnStopClient_Click(object sender, RoutedEventArgs e)
        {
            if(PipeClient != null)
            {
                PipeClient.PipeClient.Task.CancelAsync();
                // Dropping the reference makes a second Stop click find null and do nothing.
                PipeClient = null;
            }
        }

        /// <summary>
        /// Kernel32 Beep plays a tone at the given frequency in hertz for the given duration in
        /// milliseconds.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        public static extern bool Beep(int frequency, int duration);

        #region InitRoutedCommands();

        /// <summary>
        /// Meant to run once per window: each InitCommand method appends input gestures and adds a
        /// new binding, so a second call would register them again.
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

        #endregion

        /// <summary>
        /// Evaluated on every read, so a change to the IsCalculator setting switches between the
        /// calculator box and the MathBox class's ActualMathBox at the next access.
        /// </summary>
        public static MathBox MathBox
        {
            get
            {
                return NorbeNo.Properties.Settings.Default.IsCalculator ? 
                    Global.calculatorBox :
                    Alravio.MathBox.ActualMathBox;
            }
        }

        /// <summary>
        /// Takes an in-memory snapshot of the whole sheet through Store.SaveFile, replacing any
        /// earlier snapshot; SaveBackup and the rollback in CommandReopen_Executed both read this
        /// stream.
        /// </summary>
        public void StoreBackup()
        {
            this.backup = new MemoryStream();
            Store.SaveFile(backup);
        }

        /// <summary>
        /// Expects StoreBackup to have run. The stream is rewound because SaveFile leaves its
        /// position at the end, and FileMode.Create truncates an existing file before the copy.
        /// </summary>
        public void SaveBackup(string fileName)
        {
            Stream fs = new FileStream(fileName, FileMode.Create);
            backup.Position = 0;
            backup.CopyTo(fs);
            fs.Dispose();
        }

        #region MainWindow_GotFocus

        /// <summary>
        /// GotFocus bubbles up from child elements, so the first focus anywhere in the window
        /// closes the start frame; clearing the field makes later focus events skip it.
        /// </summary>
        private void MainWindow_GotFocus(object sender, RoutedEventArgs e)
        {
           
            if (startFrame != null)
            {
                startFrame.Close();
                startFrame = null;

            }
        }
        #endregion
        #region ShowStartFrame

        /// <summary>
        /// Show, not ShowDialog, keeps the main window usable while the start frame is open;
        /// MainWindow_GotFocus closes it.
        /// </summary>
        private void ShowStartFrame()
        {
            startFrame = new StartWindow();
            startFrame.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            startFrame.Show();

        }
        #endregion

        #region MItemNew_Click

        public void MItemNew_Click(object sender, RoutedEventArgs e)
        {
            // Starts a second instance of the same executable instead of clearing this window, so
            // the current sheet stays open here.
            System.Diagnostics.Process.Start(Environment.ProcessPath);
        }
        #endregion

        #region FileOpen

        private void InitCommandOpen()
        {
            CommandOpen.InputGestures.Add(KeyGestureAltControlO);
            bindingOpen = new CommandBinding(CommandOpen);
            bindingOpen.Executed += CommandFileOpen_Executed;
            // CanExecute reads CanOpenFile, which the Executed handler clears while the dialog and
            // load run, so the command is disabled during a load.
            bindingOpen.CanExecute += CommandFileOpen_CanExecute;
            CommandBindings.Add(bindingOpen);
        }

        private void CommandFileOpen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanOpenFile;
        }

        public void CommandFileOpen_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Alravio.MathBox.DisableSelections = true;
            // A null e (a direct call) or a null Parameter (the Ctrl+Alt+O key) uses the worksheet
            // filter set.
            string commandParameter = e == null || e.Parameter == null ? "WorkSheet" : e.Parameter.ToString();

            // Restored after the dialog closes, whether the user pressed OK or Cancel and whether
            // the load succeeded or was caught.
            CanOpenFile = false;
            RedTextBox redTextBox = null;
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.FileName = "";
            openFileDialog.InitialDirectory = @".\";
            openFileDialog.Title = "Please select an file to load.";
            // The dialog preselects the first filter entry, so each parameter lists its own file
            // type first. A parameter matching no case leaves Filter unset.
            switch(commandParameter)
            {
                case "WorkSheet":
                    // The Free version offers three filter entries; other versions add program
                    // files and Excel files. A .xrcm file has no case in the extension switch
                    // below, so it is loaded as plain text.
                    if(Global.versionCtrl == VersionsControl.Free)
                    {
                    openFileDialog.Filter
                        = "AlvaDex math file (*.xrcc)|*.xrcc"
                        + "|text file (*.txt, *rtf)|*.txt; *.rtf;"
                        + "|image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;";
                    }
                    else
                    {
                    openFileDialog.Filter
                        =  "AlvaDex math file (*.xrcc)|*.xrcc"
                        + "|text file (*.txt, *rtf)|*.txt; *.rtf;"
                        + "|image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;"
                        + "|program file (*.xrcm)|*xrcm;"
                        + "|Excel file (*.xlsx)|*.xlsx;";
                    }
                    break;

                case "TextFile":
                    openFileDialog.Filter
                        = "text file (*.txt, *rtf)|*.txt; *.rtf;"
                        + "|image files (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;"
                        +"|AlvaDex files (*.xrcc)|*.xrcc";
                    break;

                case "ImageFile":
                    openFileDialog.Filter
                        = "image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;"
                        + "|text files (*.txt, *rtf)|*.txt; *.rtf;"
                        +"|AlvaDex files (*.xrcc)|*.xrcc" ;
                    break;

                case "ExcelFile":
                    openFileDialog.Filter
                        = "Excel file (*.xlsx)|*.xlsx;"
                        + "|image file (*.bmp, *.gif, *jpg, *png, *.tif)|*.bmp; *.gif; *jpg; *png; *.tif;"
                        +"|text files (*.txt, *rtf)|*.txt; *.rtf;"
                        +"|AlvaDex files (*.xrcc)|*.xrcc";
                    break;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // A cancelled dialog skips loading but still runs the cleanup steps after this block.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The extension is lower-cased, so ".TXT" is handled like ".txt". Any
                    // extension not listed, for example ".jpeg", reaches default and is loaded
                    // as plain text.
                    string fileExtension = System.IO.Path.GetExtension(openFileDialog.SafeFileName).ToLowerInvariant();

                    switch (fileExtension)
                    {
                        case ".xrcc":
                            // LoadXrccFile replaces the whole sheet, so the grid is drawn again
                            // afterwards.
                            LoadXrccFile(openFileDialog.FileName);
                            DrawGrid();
                            break;

                        case ".rtf":
                        case ".txt":
                            // A new text box is added to the sheet, and the range covering its
                            // whole document is replaced by the file's contents in the matching
                            // data format.
                            redTextBox = new RedTextBox(20, 20);
                            redTextBox.AddBox();
                            TextRange textRange = new TextRange(redTextBox.edit.Document.ContentStart, redTextBox.edit.Document.ContentEnd);

                            using (FileStream textStream = new FileStream(openFileDialog.FileName, FileMode.Open))
                            {
                                if (fileExtension == ".rtf")
                                {
                                    textRange.Load(textStream, System.Windows.DataFormats.Rtf);
                                }
                                else if (fileExtension == ".txt")
                                {
                                    textRange.Load(textStream, System.Windows.DataFormats.Text);
                                }
                            }

                            // Keeps the source path on the text box itself; the window's fileName
                            // stays unchanged.
                            redTextBox.fileName = openFileDialog.FileName;
                            break;

                        case ".xlsx":
                            Excel.OpenFile(openFileDialog.FileName);
                            break;

                        case ".png":
                        case ".bmp":
                        case ".jpg":
                        case ".gif":
                        case ".tif":
                            Image image = new Image();
                            // The dialog returns a full path, which the Uri constructor accepts as
                            // a file URI.
                            image.Source = new BitmapImage(new Uri(openFileDialog.FileName));
                            InsertImage(image);
                            break;

                        default:
                            redTextBox = new RedTextBox(20, 20);
                            redTextBox.AddBox();
                            TextRange textRange2 = new TextRange(redTextBox.edit.Document.ContentStart, redTextBox.edit.Document.ContentEnd);
                            using (FileStream textStream = new FileStream(openFileDialog.FileName, FileMode.Open))
                                textRange2.Load(textStream, System.Windows.DataFormats.Text);
                            redTextBox.fileName = openFileDialog.FileName;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any error from the load is shown here and the method goes on to its cleanup,
                    // so the command is enabled again.
                    MessageBox.Show(ex.Message, " Load file error          ");
                }
            }
            
            CanOpenFile = true;
            this.Cursor = null;
            Alravio.MathBox.RemoveAllSelections();
            HideAllToolbars();
            // Selections, toolbars and the active box are reset whatever the outcome, so the
            // worksheet is the active box afterwards.
            Box.ActualBox = Box.Worksheet;
        }

        #endregion

        #region LoadXrcc

        public void LoadXrccFile(string name)
        {
            // fileName and the window title are updated only after Store.LoadFile returns.
            ClearAll(true,true);

            FileStream fr = new FileStream(name, FileMode.Open);

            Store.LoadFile(fr);

            fr.Close();

            fileName = name;
            // For example, a path ending in "sheet1.xrcc" gives the title "sheet1 - " followed by
            // appName.
            this.Title = Path.GetFileNameWithoutExtension(name) + " - " + appName;
            if(Global.calculatorBox.canvas.Focusable)
            {
                Global.calculatorBox.canvas.Focus();
            }

            ExtendetRefresh();
        }
        #endregion

        #region FileReopen

        private void InitCommandReopen()
        {
            CommandReopen.InputGestures.Add(KeyGestureAltControlR);
            bindingReopen = new CommandBinding(CommandReopen);
            bindingReopen.CanExecute += CommandReopen_CanExecute;
            bindingReopen.Executed += CommandReopen_Executed;
            CommandBindings.Add(bindingReopen);
        }

        private void CommandReopen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checked again on every command requery, so the command becomes available as soon as
            // the file exists in the current directory.
            e.CanExecute = File.Exists(reopenFileName);
        }

        /// <summary>
        /// Swaps the sheet with the file. If the screen shows sheet A and the file holds sheet B,
        /// then after success the screen shows B and the file holds A, the snapshot taken by
        /// StoreBackup; running it again swaps them back.
        /// </summary>
        public void CommandReopen_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            bool backupStored = false;
            
            try
            {
                StoreBackup();
                backupStored = true;
                ClearAll(false,true);

                readFile = new FileStream(reopenFileName, FileMode.Open);
                Store.LoadFile(readFile);
                readFile.Close();
                // This step is reached only when loading succeeded. After an error, reopenFileName
                // still holds its earlier contents, and the sheet on screen is loaded back from
                // the copy in memory.
                SaveBackup(reopenFileName);

                // Marks the sheet as changed, since its content now comes from the reopen file and
                // not from fileName.
                Global.fileChanged = true;
                if(Global.calculatorBox.canvas.Focusable)
                {
                    Global.calculatorBox.canvas.Focus();
                }

                ExtendetRefresh();
                Global.calculatorBox.Background = Brushes.Transparent;
                Global.calculatorBox.canvas.Background = Brushes.Transparent;
                DrawGrid();
                Box.ActualBox = Box.Worksheet;
                Box.Worksheet.RemoveSelection();
            }
            catch(Exception ex)
            {
                readFile?.Close();
                // The rollback runs only if the snapshot exists; if StoreBackup itself threw,
                // nothing had been cleared yet.
                if (backupStored)
                {
                    ClearAll(false,true);
                    // The stream is rewound because StoreBackup or SaveBackup left its position at
                    // the end.
                    backup.Position = 0;
                    Store.LoadFile(backup);
                }
                Tools.ShowMessage("Load file error", ex.Message);
            }

            this.Cursor = null;
        }

        private void ExtendetRefresh()
        {
            for(Box box = Box.BoxList; box != null; box = box.next)
            {
            }
        }
        #endregion

        #region FileSave_Click

        public void FileSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // FileMode.Create overwrites the existing file in place. With no name, Save As is
                // called with null arguments, which it does not read.
                if (fileName != null && fileName != "")
                {
                    FileStream fs = new FileStream(fileName, FileMode.Create);
                    Store.SaveFile(fs);
                    fs.Close();
                }
                else
                {
                    FileSaveAs_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                Tools.ShowMessage("AlvaDex - file save error", ex.Message);
            }
        }
        #endregion

        #region FileSaveAs_Click

        private void FileSaveAs_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            try
            {
                saveFileDialog.Filter = "TextFile (*.xrcc)|*xrcc;";

                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = saveFileDialog.FileName;
                    // Appends the extension unless ".xrcc" is found exactly at the end:
                    // "Sheet.XRCC" lower-cases to "sheet.xrcc", index 5 equals 10 - 5, so it is
                    // kept; "result" gives -1, which is not 1, so it becomes "result.xrcc".
                    string testText = fileName.ToLower();
                    int index = testText.IndexOf(".xrcc");
                    if (index != testText.Length - 5) fileName += ".xrcc";

                    FileStream fs = new FileStream(fileName, FileMode.Create);
                    Store.SaveFile(fs);
                    fs.Close();
                    // Only Save As and LoadXrccFile update the title; a plain Save keeps it.
                    this.Title = Path.GetFileNameWithoutExtension(fileName) + " - " + appName;
                }
            }
            catch (Exception ex)
            {
                Tools.ShowMessage("AlvaDex - file save error", ex.Message);
            }
        }
        #endregion
        #region FileSaveAsDemo_Click

        private void FileSaveAsDemo_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set only for the duration of the Save As call; errors inside that call's
            // try block are caught there, so they do not skip the reset.
            Store.SaveAsDemo = true;
            FileSaveAs_Click(sender, e);
            Store.SaveAsDemo = false;
        }
        #endregion
        #region MenuItemExit_Click

        private void MenuItemExit_Click(object sender, RoutedEventArgs e)
        {
            // Close runs the window's normal closing path, the same as the title bar's close
            // button.
            this.Close();
        }
        #endregion
    }
}
