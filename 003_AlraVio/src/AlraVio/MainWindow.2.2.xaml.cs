/*
 * Declares the shared, mostly static state of the main window: routed commands for file, edit and
 * calculation actions, dependency properties for tool tips, theme colours and caption images,
 * layout defaults, and tool bar tray bookkeeping. Static fields are initialised once, when the
 * type is first used, in the order they appear, so a field that reads another sees only the values
 * set above it. It also holds a generic helper that copies a struct to and from a byte array
 * through a temporary unmanaged buffer. Two structs give the bitmap file header and info header
 * their fixed marshalled layouts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using AlvaDexSerializeBinary;
using WPF.Controls;
using Util;
using TelvoVio;
using RedColorPicker;
using Util.Translation;
using Images = Util.Images;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Image = System.Windows.Controls.Image;
using FontFamily = System.Windows.Media.FontFamily;
using FontStyle = System.Windows.FontStyle;
using System.Windows.Controls;
using System.Security.Permissions;
using AlvaDexApi;
using System.Windows.Media.Effects;
using System.Speech;
using System.Windows.Shapes;
using Path = System.IO.Path;
using System.Security.Cryptography;
using System.Windows.Xps.Packaging;
using System.Windows.Controls.Primitives;
using System.Runtime.Serialization.Json;
using System.Numerics;
using RCNumerics;
using MathNet.Numerics.LinearAlgebra.Double;
using System.Windows.Interop;
using RCPanel;
using RCPanel.Ribbon;
using NorbeNo.Properties;
using Alravio;
using static Alravio.Util.Definitions;
using std = RCNumerics.std;
using System.Xaml;
using XamlReader = System.Windows.Markup.XamlReader;
using System.Windows.Forms;
using alvaDex.Source.Undo;
using Alravio.WPFControls;
using System.Windows.Documents;
using Alravio.Util;

namespace Alravio
{
    /// <summary>
    /// This is the Main window of the program.
    /// </summary>
    public sealed partial class MainWindow
    {
        #region Helper classes
        /// <summary>
        /// Event data for ChangeWindowColorEventHandler; the new colour travels as a string, not as
        /// a Brush.
        /// </summary>
        public class ChangeWindowColorEventArgs : EventArgs
        {
            public string NewColor { get; set; }
        }

        #endregion
        #region Delegates

        public delegate void ChangeWindowColorEventHandler(object sender, ChangeWindowColorEventArgs e);

        public delegate void ResetCalculatorEventHandler(object sender, EventArgs e);

        public delegate void StartCalculationEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Unlike the other delegates, the two tool tip region delegates take only the event data,
        /// with no sender argument.
        /// </summary>
        public delegate void ToolTipRegionChangedEventHandler(ToolTipRegionChangedEventArgs e);

        public delegate void ToolTipRegionChangeFinishedEventHandler(ToolTipRegionChangedEventArgs e);

        #endregion
        #region Variables

        /// <summary>
        /// Static, so one value is shared across the whole process; it starts false and changes
        /// only through its setter.
        /// </summary>
        public static bool PipesRunning { get; set; } = false;

        /// <summary>
        /// Read from the saved application settings once, at type initialisation; later changes to
        /// that setting do not reach this field by themselves.
        /// </summary>
        private static string _toolTipRegion = NorbeNo.Properties.Settings.Default.ToolTipRegion;

        #region dependancy IsDoubleAccuracy

        /// <summary>
        /// Registered with Window as owner type, not MainWindow, so the value can be set on any
        /// Window; registering the same name for Window a second time would throw
        /// ArgumentException.
        /// </summary>
        private static readonly DependencyProperty IsDoubleAccuracyProperty =
            DependencyProperty.Register("IsDoubleAccuracy", typeof(bool),
            typeof(Window));

        private static readonly DependencyProperty IsRegionGermanProperty =
            DependencyProperty.Register("IsRegionGerman", typeof(bool),
            typeof(Window));

        private static readonly DependencyProperty IsRegionEnglishProperty =
            DependencyProperty.Register("IsRegionEnglish", typeof(bool),
            typeof(Window));

        #endregion

        /// <summary>
        /// Each command gets display text, then a name, then MainWindow as owner; here text and
        /// name match, while some commands below use a different name, such as ChartNewChart.
        /// </summary>
        public static RoutedUICommand CommandOpen = new RoutedUICommand("Open file", "Open file", typeof(MainWindow));
        public static RoutedUICommand CommandReopen = new RoutedUICommand("Reopen", "Reopen", typeof(MainWindow));
        public static RoutedUICommand CommandUndo = new RoutedUICommand("Undo", "Undo", typeof(MainWindow));
        public static RoutedUICommand CommandRedo = new RoutedUICommand("Redo", "Redo", typeof(MainWindow));
        public static RoutedUICommand CommandCut = new RoutedUICommand("Cut", "Cut", typeof(MainWindow));
        public static RoutedUICommand CommandCopy = new RoutedUICommand("Copy", "Copy", typeof(MainWindow));
        public static RoutedUICommand CommandPaste = new RoutedUICommand("Paste", "Paste", typeof(MainWindow));
        public static RoutedUICommand CommandDeleteSelection = new RoutedUICommand("Delete selection", "Delete selection", typeof(MainWindow));
        public static RoutedUICommand CommandPasteImage = new RoutedUICommand("Paste Image", "Paste Image", typeof(MainWindow));
        public static RoutedUICommand CommandNewChartBox = new RoutedUICommand("New chart", "ChartNewChart", typeof(MainWindow));
        public static RoutedUICommand CommandNewSlider = new RoutedUICommand("NewSlider", "NewSlider", typeof(MainWindow));

        /// <summary>
        /// A plain static auto property, so setting it raises no change notification for bindings.
        /// </summary>
        public static bool IsCalulatorBussy { get; set; } = false;
        public static RoutedUICommand CommandCalculate = new RoutedUICommand("Calculate", "Calculate", typeof(MainWindow));
        public static RoutedUICommand CommandClearAll = new RoutedUICommand("Clear all", "ClearAll", typeof(MainWindow));
        public static RoutedUICommand CommandDeleteResults = new RoutedUICommand("Delete results", "DeleteResults", typeof(MainWindow));
        /// <summary>
        /// The stop, remark and clear-remark commands use key-like strings such as
        /// MathStopCalculation as both text and name.
        /// </summary>
        public static RoutedUICommand CommandStopCalculation = new RoutedUICommand("MathStopCalculation", "MathStopCalculation", typeof(MainWindow));
        public static RoutedUICommand CommandSetRemark = new RoutedUICommand("MathSetRemark", "MathSetRemark", typeof(MainWindow));
        public static RoutedUICommand CommandClearRemark = new RoutedUICommand("MathClearRemark", "MathClearRemark", typeof(MainWindow));

        public static RoutedUICommand CommandNewLabel = new RoutedUICommand("New Label", "New Label", typeof(MainWindow));

        #region Tooltip

        #region Tooltip: Dependancy properties in XAML namespace

        /// <summary>
        /// Unlike the setup properties below, this field is public and not readonly, so it can be
        /// reassigned at run time.
        /// </summary>
        public static DependencyProperty MenuFontSizeProperty = DependencyProperty.Register("MenuFontSize", typeof(Double),
           typeof(Window));

        #region ToolTipText: Dependancy properties

        /// <summary>
        /// Each tool tip property holds a RedToolTip and is registered for Window without metadata,
        /// so its default value is null until set.
        /// </summary>
        private static DependencyProperty ToolTipUndoProperty =
        DependencyProperty.Register("ToolTipUndo", typeof(RedToolTip),
        typeof(Window));
        private static DependencyProperty ToolTipRedoProperty =
        DependencyProperty.Register("ToolTipRedo", typeof(RedToolTip),
        typeof(Window));

        private static DependencyProperty ToolTipOpenProperty =
            DependencyProperty.Register("ToolTipOpen", typeof(RedToolTip),
            typeof(Window));

        private static DependencyProperty ToolTipReopenProperty =
            DependencyProperty.Register("ToolTipReopen", typeof(RedToolTip),
            typeof(Window));

        private static DependencyProperty ToolTipSaveProperty =
            DependencyProperty.Register("ToolTipSave", typeof(RedToolTip),
            typeof(Window));

        private static DependencyProperty ToolTipSaveAsProperty =
            DependencyProperty.Register("ToolTipSaveAs", typeof(RedToolTip),
            typeof(Window));

        private static DependencyProperty ToolTipClearAllProperty =
         DependencyProperty.Register("ToolTipClearAll", typeof(RedToolTip),
         typeof(Window));

        private static DependencyProperty ToolTipResetProperty =
                DependencyProperty.Register("ToolTipReset", typeof(RedToolTip),
                typeof(Window));

        private static DependencyProperty ToolTipHaltProperty =
            DependencyProperty.Register("ToolTipHalt", typeof(RedToolTip),
            typeof(Window));

        private static DependencyProperty ToolTipEnterProperty =
        DependencyProperty.Register("ToolTipEnter", typeof(RedToolTip),
        typeof(Window));

        #endregion


        #endregion

        #endregion
        #region Setup Menu

        /// <summary>
        /// Theme brushes and caption button images, registered without metadata, so each reads as
        /// null until a value is set.
        /// </summary>
        public static readonly DependencyProperty WindowBorderBrushProperty =
            DependencyProperty.Register("WindowBorderBrush", typeof(Brush),
            typeof(Window));

        public static readonly DependencyProperty WindowForegroundProperty =
            DependencyProperty.Register("WindowForeground", typeof(Brush),
            typeof(Window));

        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush),
            typeof(Window));

        public static readonly DependencyProperty MousePressBrushProperty =
            DependencyProperty.Register("MousePressBrush", typeof(Brush),
            typeof(Window));

        public static readonly DependencyProperty WindowCloseImageProperty =
            DependencyProperty.Register("WindowCloseImage", typeof(Image),
            typeof(Window));

        public static readonly DependencyProperty WindowMinimizeImageProperty =
            DependencyProperty.Register("WindowMinimizeImage", typeof(Image),
            typeof(Window));

        public static readonly DependencyProperty WindowMaximizeImageProperty =
            DependencyProperty.Register("WindowMaximizeImage", typeof(Image),
            typeof(Window));

        /// <summary>
        /// Single shared instances created at type initialisation and reached through these static
        /// fields.
        /// </summary>
        public static Images Images = new Images();

        public static MathFonts MathFonts = new MathFonts();

        public static bool FontChangeEnabled = true;

        #endregion

        #region Statics

        /// <summary>
        /// Starts null, so any code that reads it before it is assigned gets null.
        /// </summary>
        public static Grid CenterGrid = null;
        /// <summary>
        /// A default Rect: origin at 0,0 with zero width and height, which is not the same as
        /// Rect.Empty.
        /// </summary>
        public static Rect Position = new Rect();

        public static double ClientLeft { get; set; } = 8;

        /// <summary>
        /// Sixteen entries, each zero until filled.
        /// </summary>
        public static int[] customLabelColors = new int[16];

        #region IsDrawLineMode

        public static bool IsDrawLineMode = false;

        #endregion
        #region IconWidth

        /// <summary>
        /// Default 16
        /// </summary>
        public static double IconWidth = 16;

        #endregion
        #region IconHeight

        /// <summary>
        /// Default 16
        /// </summary>
        public static double IconHeight = 16;

        #endregion

        public static double ToolBarFontSize = 12;

        public static double ComboBoxHeight = 22;

        public static WindowHelp shareRegisterDlgWindow = null;

        #region Startpfad

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public static string startPath = "";

        #endregion
        public static bool IsNewsEnabled { get; set; } = true;

        /// <summary>
        /// A factor of 1 means no scaling.
        /// </summary>
        public static double ScalingFactor { get; set; } = 1;

        #endregion

        #region Fields and Events

        private static Image GridImage = null;
        /// <summary>
        /// Static, so the same list is seen by every window instance; it starts empty.
        /// </summary>
        private static List<RedToolBarTray> BoxTrayList = new List<RedToolBarTray>();
        private static RedToolBarTray actualToolTray = null;
        private static RedToolBarTray NewToolTray = null;
        /// <summary>
        /// Static initialisers run in textual order, so this copies the value actualToolTray holds
        /// at that moment, which is null; later assignments to actualToolTray do not update
        /// OldTray.
        /// </summary>
        private static RedToolBarTray OldTray = actualToolTray;

        /// <summary>
        /// The tips mode starts as Smart.
        /// </summary>
        private static WorksheetTips _WorksheetTipsMode = WorksheetTips.Smart;

        public static ColorPicker ColorPickPanel { get; set; } = null;

        #endregion

        #region BinaryStructConvert

        /// <summary>
        /// Both conversions allocate a temporary unmanaged buffer of Marshal.SizeOf(T) bytes and
        /// release it in a finally block, whether or not marshalling throws.
        /// </summary>
        public static class BinaryStructConverter
        {
            /// <summary>
            /// Scan to memory rom byte [] to Struct
            /// </summary>
            /// <typeparam name="T">Struct Type</typeparam>
            /// <param name="bytes">byte[] data</param>
            /// <returns></returns>
            public static T FromByteArray<T>(byte[] bytes) where T : struct
            {
                // Starts as IntPtr.Zero so the finally block can tell whether the allocation
                // happened before freeing.
                IntPtr stuPtr = IntPtr.Zero;

                try
                {
                    int size = Marshal.SizeOf(typeof(T));
                    stuPtr = Marshal.AllocHGlobal(size);

                    // Copies exactly size bytes: an array shorter than size makes Marshal.Copy
                    // throw, and bytes beyond size are ignored; for BITMAPFILEHEADER size is 14,
                    // so only the first 14 bytes are read.
                    Marshal.Copy(bytes, 0, stuPtr, size);

                    // Builds a boxed T from the buffer using T's marshalled layout; the cast below
                    // unboxes it.
                    object obj = Marshal.PtrToStructure(stuPtr, typeof(T));

                    return (T)obj;
                }
                finally
                {
                    if (stuPtr != IntPtr.Zero)
                        Marshal.FreeHGlobal(stuPtr);
                }
            }

            /// <summary>
            /// Put the structure into memory and convert it into byte [] form to read and write the return,
            /// which is used by serial port, network communications to transmit data, easy and convenient
            ///  
            /// </summary>
            /// <typeparam name="T">Struct Type</typeparam>
            /// <param name="obj">Value</param>
            /// <returns></returns>
            public static byte[] ToByteArray<T>(T obj) where T : struct
            {
                IntPtr stuPtr = IntPtr.Zero;

                try
                {
                    int size = Marshal.SizeOf(typeof(T));
                    stuPtr = Marshal.AllocHGlobal(size);

                    // fDeleteOld is false because the buffer was just allocated and holds no
                    // earlier structure whose contents would need freeing.
                    Marshal.StructureToPtr(obj, stuPtr, false);

                    // The result has exactly size bytes, for example 40 for BITMAPINFOHEADER.
                    byte[] bytes = new byte[size];
                    Marshal.Copy(stuPtr, bytes, 0, size);

                    return bytes;
                }
                finally
                {
                    if (stuPtr != IntPtr.Zero)
                        Marshal.FreeHGlobal(stuPtr);
                }
            }
        }
        /// <summary>
        /// Pack = 2 places bfSize directly after bfType at offset 2, giving 2 + 4 + 2 + 2 + 4 = 14
        /// bytes; default packing would align bfSize to offset 4 and make the struct 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        struct BITMAPFILEHEADER
        {
            /// <summary>
            /// Static, so it is not part of the marshalled layout; written little-endian it yields
            /// the bytes of the letters B then M, the value bfType carries in a bitmap file.
            /// </summary>
            public static readonly short BM = 0x4D42;
            public short bfType;
            public int bfSize;
            public short bfReserved1;
            public short bfReserved2;
            public int bfOffBits;
        };

        /// <summary>
        /// Default sequential layout needs no padding here, because the two shorts together fill
        /// four bytes, so the struct marshals to 3 × 4 + 2 × 2 + 6 × 4 = 40 bytes.
        /// </summary>
        private struct BITMAPINFOHEADER
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
        };

        #endregion

        #endregion
    }
}
