/*
 * Holds state shared across the main window's partial class: routed UI commands, dependency
 * properties for theme brushes, caption images, region flags and tool tips, and static fields for
 * layout sizes, tool trays, fonts and images. Nothing here runs on its own; the rest of the class
 * reads and sets these values. It also contains a helper that copies a struct to or from raw bytes
 * through unmanaged memory, and the bitmap header layouts that such a copy needs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Canvas = System.Windows.Controls.Canvas;
using Clipboard = System.Windows.Clipboard;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using RowDefinition = System.Windows.Controls.RowDefinition;
using TelvoVio;
using WPF.Controls;
using NorbeNo;

namespace Alravio
{
    public sealed partial class MainWindow : Window, IDisposable
    {
        #region Commands

        /// <summary>
        /// Each RoutedUICommand takes display text, name and owner type; no input gestures are
        /// given, so these commands have no keyboard shortcuts of their own and do nothing until a
        /// command binding supplies handlers.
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
        /// <summary>
        /// Unlike most commands here, the display text and the name differ: "New chart" is shown,
        /// while "ChartNewChart" is the name.
        /// </summary>
        public static RoutedUICommand CommandNewChartBox = new RoutedUICommand("New chart", "ChartNewChart", typeof(MainWindow));
        public static RoutedUICommand CommandNewSlider = new RoutedUICommand("NewSlider", "NewSlider", typeof(MainWindow));
        /// <summary>
        /// Static, so the busy state is shared by every window instance rather than held per
        /// window.
        /// </summary>
        public static bool IsCalulatorBussy { get; set; } = false;
        public static RoutedUICommand CommandCalculate = new RoutedUICommand("Calculate", "Calculate", typeof(MainWindow));
        public static RoutedUICommand CommandClearAll = new RoutedUICommand("Clear all", "ClearAll", typeof(MainWindow));
        public static RoutedUICommand CommandDeleteResults = new RoutedUICommand("Delete results", "DeleteResults", typeof(MainWindow));
        /// <summary>
        /// Display text and name are the same identifier-style string, so that string is what
        /// appears if the command's text is shown.
        /// </summary>
        public static RoutedUICommand CommandStopCalculation = new RoutedUICommand("MathStopCalculation", "MathStopCalculation", typeof(MainWindow));
        public static RoutedUICommand CommandSetRemark = new RoutedUICommand("MathSetRemark", "MathSetRemark", typeof(MainWindow));
        public static RoutedUICommand CommandClearRemark = new RoutedUICommand("MathClearRemark", "MathClearRemark", typeof(MainWindow));
        #endregion

        #region Dependency properties

        #region IsDoubleAccuracy
        /// <summary>
        /// Registered with Window as owner instead of MainWindow; a name can be registered only
        /// once per owner type, which is why registration happens once in a static field.
        /// </summary>
        private static readonly DependencyProperty IsDoubleAccuracyProperty = DependencyProperty.Register("IsDoubleAccuracy", typeof(Boolean), typeof(Window));
        #endregion IsDoubleAccuracy

        #region ToolTipRegion
        /// <summary>
        /// Read once from application settings when the type is first initialized; later changes to
        /// the setting do not reach this field unless it is assigned again.
        /// </summary>
        private static string _toolTipRegion = NorbeNo.Properties.Settings.Default.ToolTipRegion;

        /// <summary>
        /// Unlike the usual event pattern, these delegates take only the event arguments and no
        /// sender.
        /// </summary>
        public delegate void ToolTipRegionChangedEventHandler(ToolTipRegionChangedEventArgs e);

        public delegate void ToolTipRegionChangeFinishedEventHandler(ToolTipRegionChangedEventArgs e);
        #endregion

        #region IsRegion
        #region IsRegionGerman
        private static readonly DependencyProperty IsRegionGermanProperty = DependencyProperty.Register("IsRegionGerman", typeof(Boolean), typeof(Window));
        #endregion IsRegionGerman

        #region IsRegionEnglish
        private static readonly DependencyProperty IsRegionEnglishProperty = DependencyProperty.Register("IsRegionEnglish", typeof(Boolean), typeof(Window));
        #endregion IsRegionEnglish
        #endregion

        #region isCalulatorbussy
        public static bool PipesRunning { get; set; } = false;

        #endregion

        #region CommandNewLabel
        public static RoutedUICommand CommandNewLabel = new RoutedUICommand("New Label", "New Label", typeof(MainWindow));
        #endregion CommandNewLabel

        #region ToolTipUndo
        /// <summary>
        /// No property metadata is supplied, so the default value is null until a tool tip is
        /// assigned.
        /// </summary>
        private static DependencyProperty ToolTipUndoProperty  = DependencyProperty.Register("ToolTipUndo", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipUndo

        #region ToolTipRedo
        private static DependencyProperty ToolTipRedoProperty = DependencyProperty.Register("ToolTipRedo", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipRedo

        #region ToolTipOpen
        private static DependencyProperty ToolTipOpenProperty  = DependencyProperty.Register("ToolTipOpen", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipOpen

        #region ToolTipReopen
        private static DependencyProperty ToolTipReopenProperty = DependencyProperty.Register("ToolTipReopen", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipReopen

        #region ToolTipSave
        private static DependencyProperty ToolTipSaveProperty = DependencyProperty.Register("ToolTipSave", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipSave

        #region ToolTipSaveAs
        private static DependencyProperty ToolTipSaveAsProperty = DependencyProperty.Register("ToolTipSaveAs", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipSaveAs

        #region ToolTipClearAll
        private static DependencyProperty ToolTipClearAllProperty = DependencyProperty.Register("ToolTipClearAll", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipClearAll

        #region ToolTipReset
        private static DependencyProperty ToolTipResetProperty = DependencyProperty.Register("ToolTipReset", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipReset

        #region ToolTipHalt
        private static DependencyProperty ToolTipHaltProperty = DependencyProperty.Register("ToolTipHalt", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipHalt

        #region ToolTipEnter
        private static DependencyProperty ToolTipEnterProperty = DependencyProperty.Register("ToolTipEnter", typeof(RedToolTip), typeof(Window));
        #endregion ToolTipEnter

        /// <summary>
        /// Static tool-bar state is shared by all windows and starts empty.
        /// </summary>
        private static Image GridImage = null;
        private static List<RedToolBarTray> BoxTrayList = new List<RedToolBarTray>();
        private static RedToolBarTray actualToolTray = null;
        private static RedToolBarTray NewToolTray = null;
        /// <summary>
        /// Static initializers run in text order, so this copies actualToolTray while it is still
        /// null; OldTray starts null and does not follow later changes to actualToolTray.
        /// </summary>
        private static RedToolBarTray OldTray = actualToolTray;

        #region ColorPickControl
        public static RedColorPicker.ColorPicker ColorPickPanel { get; set; } = null;
        #endregion ColorPickControl

        #region MenuFontSize
        /// <summary>
        /// Registered without metadata, so the value reads 0.0 until it is set.
        /// </summary>
        public static DependencyProperty MenuFontSizeProperty  = DependencyProperty.Register("MenuFontSize", typeof(Double), typeof(Window)); 
        #endregion

        #endregion Dependency properties

        #region Static properties

        /// <summary>
        /// Starts at 8 device-independent units; being static, one value serves all windows.
        /// </summary>
        public static Double ClientLeft { get; set; } = 8;

        /// <summary>
        /// Sixteen slots, all zero at start.
        /// </summary>
        public static int[] customLabelColors = new int[16];

        /// <summary>
        /// These brush properties have no metadata, so they read null until a theme assigns them.
        /// </summary>
        public static readonly DependencyProperty WindowBorderBrushProperty  = DependencyProperty.Register("WindowBorderBrush", typeof(Brush), typeof(Window));

        public static readonly DependencyProperty WindowForegroundProperty  = DependencyProperty.Register("WindowForeground", typeof(Brush), typeof(Window));

        public static readonly DependencyProperty MouseOverBrushProperty  = DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(Window));

        public static readonly DependencyProperty MousePressBrushProperty  = DependencyProperty.Register("MousePressBrush", typeof(Brush), typeof(Window));

        /// <summary>
        /// The caption-button images are stored as Image elements; an element can have only one
        /// visual parent, so one instance cannot be shown in two places at once.
        /// </summary>
        public static readonly DependencyProperty WindowCloseImageProperty  = DependencyProperty.Register("WindowCloseImage", typeof(Image), typeof(Window));

        public static readonly DependencyProperty WindowMinimizeImageProperty  = DependencyProperty.Register("WindowMinimizeImage", typeof(Image), typeof(Window));

        public static readonly DependencyProperty WindowMaximizeImageProperty  = DependencyProperty.Register("WindowMaximizeImage", typeof(Image), typeof(Window));

        /// <summary>
        /// Created once at type initialization and shared by every window.
        /// </summary>
        public static Images Images = new Images();

        public static MathFonts MathFonts = new MathFonts();

        public static bool FontChangeEnabled = true;
        #endregion Static properties

        public static bool IsDrawLineMode = false;

        public static double IconWidth = 16;
        public static double IconHeight = 16;

        public static double ToolBarFontSize = 12;
        public static double ComboBoxHeight = 22;

        public static bool IsNewsEnabled { get; set; } = true;

        /// <summary>
        /// 1 means no scaling.
        /// </summary>
        public static double ScalingFactor { get; set; } = 1;

        /// <summary>
        /// Starts in Smart mode.
        /// </summary>
        private static WorksheetTips _WorksheetTipsMode = WorksheetTips.Smart;

        public static Grid CenterGrid = null;

        /// <summary>
        /// Starts as an empty string until a start path is assigned.
        /// </summary>
        public static string startPath = "";
        public static WindowHelp shareRegisterDlgWindow = null;
        /// <summary>
        /// A default Rect has origin 0,0 and zero width and height until a real position is stored.
        /// </summary>
        public static System.Windows.Rect Position = new System.Windows.Rect();

        #region nested classes
        /// <summary>
        /// Carries the requested color as a string, not as a Color value.
        /// </summary>
        public class ChangeWindowColorEventArgs : EventArgs
        {
            public string NewColor { get; set; }
        }

        public delegate void ChangeWindowColorEventHandler(object sender, ChangeWindowColorEventArgs e);

        public static class BinaryStructConverter
        {
            /// <summary>
            /// Allocates an unmanaged block of the struct's marshaled size, copies that many bytes
            /// from the start of the array, then marshals the block into T. Extra bytes are
            /// ignored; an array shorter than the size makes Marshal.Copy throw, and the finally
            /// block still frees the memory.
            /// </summary>
            public static T FromByteArray<T>(byte[] bytes) where T : struct
            {
                IntPtr ptr = IntPtr.Zero;
                try
                {
                    // Marshal.SizeOf gives the marshaled size, which follows StructLayout packing:
                    // BITMAPFILEHEADER yields 2+4+2+2+4 = 14 bytes, not the 16 that default
                    // alignment would produce.
                    int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
                    ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                    System.Runtime.InteropServices.Marshal.Copy(bytes, 0, ptr, size);
                    object obj = System.Runtime.InteropServices.Marshal.PtrToStructure(ptr, typeof(T));
                    return (T)obj;
                }
                finally
                {
                    // AllocHGlobal can throw before ptr is assigned, so the check prevents freeing
                    // a zero pointer.
                    if (ptr != IntPtr.Zero)
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }
            }

            /// <summary>
            /// Does the reverse of FromByteArray: marshals the struct into an unmanaged block, then
            /// copies the block into a new managed array of exactly the marshaled size.
            /// </summary>
            public static byte[] ToByteArray<T>(T obj) where T : struct
            {
                IntPtr ptr = IntPtr.Zero;
                try
                {
                    Int32 size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
                    ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                    // fDeleteOld is false because the block is freshly allocated and holds no
                    // earlier structure whose contents would need releasing.
                    System.Runtime.InteropServices.Marshal.StructureToPtr(obj, ptr, false);
                    byte[] bytes = new byte[size];
                    System.Runtime.InteropServices.Marshal.Copy(ptr, bytes, 0, size);
                    return bytes;
                }
                finally
                {
                    if (ptr != IntPtr.Zero)
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }
            }
        }
        #endregion nested classes
        /// <summary>
        /// Pack = 2 removes the two padding bytes that would follow bfType, so the marshaled layout
        /// matches the 14-byte bitmap file header stored at the start of a BMP file.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 2)]
        private struct BITMAPFILEHEADER
        {
            /// <summary>
            /// Stored little-endian as bytes 0x42 0x4D, which are the ASCII letters "BM" that open
            /// a bitmap file.
            /// </summary>
            public static readonly short BM = 0x4D42;
            public short bfType;
            public int bfSize;
            public short bfReserved1;
            public short bfReserved2;
            public int bfOffBits;
        }

        /// <summary>
        /// No StructLayout attribute is needed: C# structs are sequential by default, and these
        /// fields fall on natural alignment with no padding, giving 9×4 + 2×2 = 40 bytes, the
        /// standard size of this header.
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
        }
    }
}
