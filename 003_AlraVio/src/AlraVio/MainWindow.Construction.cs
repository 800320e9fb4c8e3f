/*
 * Builds and wires up the main calculator window and runs the animated panels around its
 * worksheet. The constructor sets the per-process browser emulation mode, builds the XAML and
 * publishes the instance through Self and Global.window. It then subscribes to calculation, error,
 * chart, colour-picker and pipe events, copies the shipped user.config into the per-user settings
 * location and reloads it, and shows the start page while the window itself stays hidden. Box tool
 * trays are switched by a small state machine over actualToolTray, NewToolTray and OldTray, with
 * an overlay panel whose brush colour animation fades each change in or out. The colour picker and
 * chart type panels are single instances added to ContentGrid, slid open by a width animation, and
 * removed and cleared only when their closing animation finishes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Diagnostics;
using System.Printing;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Ribbon;
using TelvoVio;
using Alravio;
using RedColorPicker;
using Microsoft.Win32;
using WPF.Controls;
using EvbeTra;
using System.Collections.ObjectModel;
using Media = System.Windows.Media;
using System.Net.NetworkInformation;
using System.Windows.Interop;
using System.Threading;
using IO = System.IO;

namespace Alravio
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : Window, IDisposable
    {

        #region base window and calculator canvases

        public Stream backup = null;

        /// <summary>
        /// Rebuilds the tray list from scratch: every tray in BoxTrayList is removed from the
        /// BoxToolsPanel canvas, the list is emptied, and only the worksheet's toolbox tray is
        /// added back and shown. OldTray and actualToolTray are cleared first, so the
        /// tray-switching state starts empty before that tray is shown.
        /// </summary>
        public static void ClearToolBars()
        {
            OldTray = null;
            actualToolTray = null;
            if (BoxTrayList.Count > 0)
            {

                foreach (RedToolBarTray tray in BoxTrayList)
                {
                    BoxToolsPanel.Children.Remove(tray);
                }
            }
            BoxTrayList.Clear();

            AddToolBar((RedToolBarTray)Box.Worksheet.toolBox);
            ShowBoxToolBar(Box.Worksheet);
        }

        /// <summary>
        /// Hides every tray in BoxTrayList and drops any pending or previous tray, but leaves
        /// actualToolTray as it was.
        /// </summary>
        public static void HideAllToolbars()
        {
            try
            {
                NewToolTray = null;
                OldTray = null;

                foreach (RedToolBarTray tray in BoxTrayList)
                {
                    tray.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
                // A failure while hiding only puts a fixed message in the status bar; trays not
                // yet reached keep their visibility.
                StatusText = "Unexpected error " + 3046.ToString();
            }
        }

        /// <summary>
        /// Acts only on the tray currently shown. When a tray of another type is waiting in
        /// NewToolTray, the overlay is shown and its brush animates from clear to the tray colour,
        /// and FadeOutAnimation_Completed does the swap. When the pending tray has the same type,
        /// the completion handler is called at once, so the swap happens without a fade. With
        /// nothing pending, that handler does nothing and the tray stays visible.
        /// </summary>
        public static void HideToolBar(RedToolBarTray tray)
        {
            if (actualToolTray == tray)
            {
                if (NewToolTray != null && tray.GetType() != NewToolTray.GetType())
                {
                    FadeOutBrush.BeginAnimation(SolidColorBrush.ColorProperty, FadeOutAnimation);
                    Global.window.PanelBoxToolbarsFront.Background = FadeOutBrush;
                    Global.window.PanelBoxToolbarsFront.Visibility = Visibility.Visible;
                }
                else
                {
                    FadeOutAnimation_Completed(null, null);
                }
            }
        }

        /// <summary>
        /// Switches the visible tray to the given one. A request for the tray already shown, or any
        /// request while Box.BoxLock is set, is ignored. If another tray is showing, the request is
        /// parked in NewToolTray and the current tray is hidden first; the fade-out completion
        /// calls back here once actualToolTray is null.
        /// </summary>
        public static void ShowToolBar(RedToolBarTray tray)
        {
            if (actualToolTray != tray)
            {
                if (!Box.BoxLock)
                {
                    if (actualToolTray != null)
                    {
                        NewToolTray = tray;
                        HideToolBar(actualToolTray);
                    }
                    else
                    {

                        // The fade-in runs on the first show (OldTray null) or when the previous
                        // tray has another type. Moving between two trays of the same class shows
                        // the new one without the overlay. For example, a tray of class A replaced
                        // by one of class B fades, while two trays of class A switch at once.
                        if (OldTray == null)
                        {
                            ToolTrayFadeIn();
                        }
                        else if (OldTray.GetType() != tray.GetType())
                        {
                            ToolTrayFadeIn();
                        }
                        // The tray is made visible at once beneath the overlay, whose animation
                        // gives the visible fade. Clearing NewToolTray and OldTray leaves only
                        // actualToolTray set, which is the resting state.
                        tray.Visibility = Visibility.Visible;
                        actualToolTray = tray;
                        NewToolTray = null;
                        OldTray = null;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the overlay panel in front and animates its brush from the tray colour to the clear
        /// version of it, so the tray underneath appears gradually. FadeInAnimation_Completed
        /// collapses the overlay afterwards.
        /// </summary>
        private static void ToolTrayFadeIn()
        {
            Global.window.PanelBoxToolbarsFront.Visibility = Visibility.Visible;
            FadeInBrush.BeginAnimation(SolidColorBrush.ColorProperty, FadeInAnimation);
            Global.window.PanelBoxToolbarsFront.Background = FadeInBrush;
        }

        /// <summary>
        /// Creates both animations and brushes, so it must run before any tray switch. c is the
        /// tray colour with 255 taken from its alpha: an opaque BoxToolTrayColor (A = 255) gives A
        /// = 0 with the same RGB. Fade-in therefore runs from colour to clear, and fade-out from
        /// clear to colour. Both last panelAnimationSpeet milliseconds. The colours are captured
        /// here, so a later change to Dye.BoxToolTrayColor only takes effect if this runs again.
        /// </summary>
        private static void InitFade()
        {
            Color c = Color.Subtract(Dye.BoxToolTrayColor, Color.FromArgb(255, 0, 0, 0));

            FadeInAnimation = new ColorAnimation(Dye.BoxToolTrayColor, c, new Duration(TimeSpan.FromMilliseconds(panelAnimationSpeet)));
            FadeInBrush = new SolidColorBrush();
            FadeInAnimation.Completed += new EventHandler(FadeInAnimation_Completed);
            FadeOutAnimation = new ColorAnimation(c, Dye.BoxToolTrayColor, new Duration(TimeSpan.FromMilliseconds(panelAnimationSpeet)));
            FadeOutBrush = new SolidColorBrush();
            FadeOutAnimation.Completed += new EventHandler(FadeOutAnimation_Completed);
        }

        /// <summary>
        /// Runs when the fade-out ends, or is called directly by HideToolBar for same-type swaps.
        /// It acts only while a tray is pending. The current tray is collapsed and remembered in
        /// OldTray, and actualToolTray is cleared so ShowToolBar takes its no-current-tray branch
        /// and shows the pending tray. OldTray then decides whether that show fades in. The overlay
        /// is still visible here at full tray colour, so a fade-in for a tray of another type picks
        /// up from there.
        /// </summary>
        private static void FadeOutAnimation_Completed(object sender, EventArgs e)
        {
            if (NewToolTray != null)
            {
                actualToolTray.Visibility = Visibility.Collapsed;
                OldTray = actualToolTray;
                actualToolTray = null;
                if (NewToolTray != null)
                {
                    ShowToolBar(NewToolTray);
                }
                NewToolTray = null;
                return;
            }
        }

        private static void FadeInAnimation_Completed(object sender, EventArgs e)
        {
            // Ends a transition by collapsing the overlay that covered the trays.
            Global.window.PanelBoxToolbarsFront.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region colour picker operations

        /// <summary>
        /// Returns the single colour picker panel. If one already exists it is not added again:
        /// Terminate is called on it and the same instance is returned. Otherwise a new picker is
        /// placed left-aligned and borderless in column 4, row 0 of ContentGrid, and its width
        /// animates from 0 to ColorPanel.Width.
        /// </summary>
        public static ColorPicker InitColorPicker()
        {
            if (ColorPickPanel != null)
            {
                ColorPickPanel.Terminate();
                return ColorPickPanel;
            }

            ColorPickPanel = new ColorPicker();
            Global.window.ContentGrid.Children.Add(ColorPickPanel);
            ColorPickPanel.Closed += new ColorPicker.ColorPickerClosedHandler(ColorPicker_Closed);
            ColorPickPanel.Border.BorderThickness = new Thickness(0);
            ColorPickPanel.HorizontalAlignment = HorizontalAlignment.Left;
            ColorPickPanel.Show();

            Grid.SetColumn(ColorPickPanel, 4);
            Grid.SetRow(ColorPickPanel, 0);
            DoubleAnimation W = new DoubleAnimation(0, ColorPickPanel.ColorPanel.Width, new Duration(TimeSpan.FromMilliseconds(panelAnimationSpeet)));
            ColorPickPanel.BeginAnimation(StackPanel.WidthProperty, W);
            return ColorPickPanel;
        }


        /// <summary>
        /// The picker slides shut by animating its width back to 0; it stays in ContentGrid until
        /// that animation completes. A close that arrives after ColorPickPanel has been cleared is
        /// ignored.
        /// </summary>
        private static void ColorPicker_Closed(object sender, ColorPickerEventArgs e)
        {
            if (ColorPickPanel != null)
            {
                DoubleAnimation P = new DoubleAnimation(ColorPickPanel.ColorPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(panelAnimationSpeet)));
                P.Completed += new EventHandler(ColorPickerDockMargin_Completed);
                ColorPickPanel.BeginAnimation(Border.WidthProperty, P);
            }
        }

        private static void ColorPickerDockMargin_Completed(object sender, EventArgs e)
        {
            // The panel is removed and the field cleared only after the slide ends.
            // InitColorPicker called during the closing animation therefore still finds the old
            // instance and reuses it.
            Global.window.ContentGrid.Children.Remove(ColorPickPanel);
            ColorPickPanel = null;
        }
        /// <summary>
        /// Handles the static ColorPicker.OpenColorPanel event wired in the constructor; the panel
        /// goes back through e.Picker to the control that raised the event.
        /// </summary>
        private void ColorPicker_OpenColorPanel(object sender, ColorPickerEventArgs e)
        {
            e.Picker = InitColorPicker();
        }

        #endregion

        #region chart type operations

        /// <summary>
        /// Non-null exactly while a chart type panel is in ContentGrid, including during its
        /// closing animation.
        /// </summary>
        public static ChartTypePanel ChartTypeDockPanel { get; set; }

        public static void SetChartTypePanelColor(Brush brush)
        {
            if (ChartTypeDockPanel != null)
            {
                ChartTypeDockPanel.Background = brush;
            }
        }

        /// <summary>
        /// Opens the chart type panel for the given chart. If one is already open or still sliding
        /// shut, it returns false and does nothing. Otherwise the new panel is right-aligned in
        /// column 3, row 0, its width animates from 0 to ChartTypeStackPanel.Width, and true is
        /// returned.
        /// </summary>
        public static bool OpenChartTypeDialog(ChartBox cb)
        {
            if (ChartTypeDockPanel != null)
            {
                return false; ;
            }

            ChartTypeDockPanel = new ChartTypePanel(cb);
            Global.window.ContentGrid.Children.Add(ChartTypeDockPanel);
            ChartTypeDockPanel.Closed += new ChartTypePanel.ChartTypeClosedHandler(ChartTypeDockPanel_Closed);
            ChartTypeDockPanel.Border.BorderThickness = new Thickness(0);
            ChartTypeDockPanel.HorizontalAlignment = HorizontalAlignment.Right;
            Grid.SetColumn(ChartTypeDockPanel, 3);
            Grid.SetRow(ChartTypeDockPanel, 0);
            DoubleAnimation W = new DoubleAnimation(0, ChartTypeDockPanel.ChartTypeStackPanel.Width, new Duration(TimeSpan.FromMilliseconds(panelAnimationSpeet)));
            ChartTypeDockPanel.BeginAnimation(StackPanel.WidthProperty, W);

            return true;
        }

        private static void ChartTypeDockPanel_Closed(object sender, ChartEventArgs e)
        {
            // Animates the open panel back to width 0; removal waits for
            // ChartTypeMargin_Completed.
            DoubleAnimation P = new DoubleAnimation(ChartTypeDockPanel.ChartTypeStackPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(panelAnimationSpeet)));
            P.Completed += new EventHandler(ChartTypeMargin_Completed);
            ChartTypeDockPanel.BeginAnimation(Border.WidthProperty, P);
        }

        private static void ChartTypeMargin_Completed(object sender, EventArgs e)
        {
            Global.window.ContentGrid.Children.Remove(ChartTypeDockPanel);
            // Clearing the property here is what lets OpenChartTypeDialog open the next panel.
            ChartTypeDockPanel = null;
        }
        #endregion

        #region menu font size

        /// <summary>
        /// Wraps the MenuFontSizeProperty dependency property. The menu items change it in steps of
        /// 1 between 8 and 22 and copy each change into the settings value.
        /// </summary>
        public double MenuFontSize
        {
            get { return (double)GetValue(MenuFontSizeProperty); }
            set { SetValue(MenuFontSizeProperty, value); }
        }

        private void MItemMenuFontSizeZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Shrinks by 1 only while above 8, so 9 becomes 8 and a further click only beeps. The
            // settings value is updated but not saved here.
            if (MenuFontSize > 8)
            {
                MenuFontSize -= 1;
                NorbeNo.Properties.Settings.Default.MenuFontSize = MenuFontSize;
            }
            else
            {
                System.Console.Beep();
            }
        }

        private void MItemMenuFontSizeReset_Click(object sender, RoutedEventArgs e)
        {
            // Returns to 14 whatever the current size is, and records it in the settings.
            MenuFontSize = 14;
            NorbeNo.Properties.Settings.Default.MenuFontSize = MenuFontSize;
        }

        private void MItemMenuFontSizeZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Grows by 1 while below 22, so 21 becomes 22 and the next click beeps. A fractional
            // size such as 21.5 can still step once, to 22.5.
            if (MenuFontSize < 22)
            {
                MenuFontSize += 1;
                NorbeNo.Properties.Settings.Default.MenuFontSize = MenuFontSize;
            }
            else
            {
                System.Console.Beep();
            }

        }
        #endregion


        /// <summary>
        /// Chooses between white and black window icons. Only the IsWindowMaximized setter reads
        /// it, so it must be set before that setter runs.
        /// </summary>
        public static bool IsDarkishWindow { get; set; }

        /// <summary>
        /// Each set rebuilds WindowMaximizeImage, even for an unchanged value. True gives a restore
        /// icon and false a maximize icon, white for a dark window and black otherwise.
        /// </summary>
        public static bool IsWindowMaximized
        {
            get
            {
                return _IsWindowMaximized;
            }
            set
            {
                _IsWindowMaximized = value;
                if (value)
                {
                    if (IsDarkishWindow)
                    {
                        WindowMaximizeImage = new Image() { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "restore16white.png")) };
                    }
                    else
                    {
                        WindowMaximizeImage = new Image() { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "restore16black.png")) };
                    }
                }
                else
                {

                    if (IsDarkishWindow)
                    {
                        WindowMaximizeImage = new Image() { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "maximize_white20.png")) };
                    }
                    else
                    {
                        WindowMaximizeImage = new Image() { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "maximize_black20.png")) };
                    }
                }
            }
        }


        /// <summary>
        /// This and the following static brush and image properties wrap dependency properties on
        /// Self, so static code can restyle the window chrome. Each one dereferences Self and so
        /// needs the constructor to have run.
        /// </summary>
        public static Brush WindowBorderBrush
        {
            get
            {
                return (Brush)Self.GetValue(WindowBorderBrushProperty);
            }
            set
            {
                Self.SetValue(WindowBorderBrushProperty, value);
            }
        }

        public static Brush WindowForeground
        {
            get
            {
                return (Brush)Self.GetValue(WindowForegroundProperty);
            }
            set
            {
                Self.SetValue(WindowForegroundProperty, value);
            }
        }



        public static Brush MouseOverBrush
        {
            get
            {
                return (Brush)Self.GetValue(MouseOverBrushProperty);
            }
            set
            {
                Self.SetValue(MouseOverBrushProperty, value);
            }
        }

        public static Brush MousePressBrush
        {
            get
            {
                return (Brush)Self.GetValue(MousePressBrushProperty);
            }
            set
            {
                Self.SetValue(MousePressBrushProperty, value);
            }
        }

        public static Image WindowCloseImage
        {
            get
            {
                return (Image)Self.GetValue(WindowCloseImageProperty);
            }
            set
            {
                Self.SetValue(WindowCloseImageProperty, value);
            }
        }

        public static Image WindowMinimizeImage
        {
            get
            {
                return (Image)Self.GetValue(WindowMinimizeImageProperty);
            }
            set
            {
                Self.SetValue(WindowMinimizeImageProperty, value);
            }
       }

        public static Image WindowMaximizeImage
        {
            get
            {
                return (Image)Self.GetValue(WindowMaximizeImageProperty);
            }
            set
            {
                Self.SetValue(WindowMaximizeImageProperty, value);
            }
        }


        /// <summary>
        /// Assigned in the constructor right after InitializeComponent; the static status and
        /// chrome properties all go through it.
        /// </summary>
        public static MainWindow Self { get; set; }

        public System.Drawing.Printing.PageSettings defaultPageSettings { get; set; }



        /// <summary>
        /// sets the status bar text
        /// </summary>
        public static string StatusText
        {
            get 
            { 
                return Self.StatusTextBlock.Text; 
            }
            set
            {
                // Only the text before the first carriage return is shown, so "Saved\r\nDetails"
                // becomes "Saved". Because the test is i > 0, text that starts with '\r' is kept
                // whole.
                int i = value.IndexOf('\r');
                if (i > 0)
                {
                    value = value.Substring(0, i);
                }
                // Non-empty text gets two leading spaces as padding; an empty string clears the
                // bar without padding.
                if (value != "")
                {
                    Self.StatusTextBlock.Text = "  " + value;
                }
                else
                {
                    Self.StatusTextBlock.Text = "";
                }
                // Every text change resets the colours to black on transparent, so StatusBackColor
                // and StatusForeColor must be set after the text they should highlight.
                Self.StatusTextBlock.Background = Brushes.Transparent;
                Self.StatusTextBlock.Foreground = Brushes.Black; 
            }
        }

        public Color StatusBackColor
        {
            set
            {
                StatusTextBlock.Background = new SolidColorBrush(value);
            }
        }

        public Color StatusForeColor
        {
            set
            {
                StatusTextBlock.Foreground = new SolidColorBrush(value);
            }
        }
        /// <summary>
        /// sets the visibility of status-bar if Config.status has been updated
        /// </summary>
        public bool StatusVisible
        {
            set
            {
            }
        }

        public string LongLabel
        {
            get
            {
                return ("Test-String");
            }
        }

        /// <summary>
        /// The canvas that holds the tray controls. It is assigned from BoxToolsTrayBackCanvas near
        /// the end of the constructor, and ClearToolBars depends on it.
        /// </summary>
        public static Canvas BoxToolsPanel { get; set; }

        public VKeyboard.VirtualKeyboard virtualKeyboard = null;
        public QuantitiesTable quantitiesTable = null;
        public FunctionListDialog.WindowFunctions functionWindow = null;
        public WindowSymbols symbolWindow = null;
        public WindowNumberKeys numberKeypad = null;

        public string appName = "AlvaDex Calculator";
        public string utilityPath = "./Utilities/";
        public WindowInfo wi = null;
        public int modulCnt = 1;

        #region base window constructor
        public MainWindow()
        {
            // The start frame appears before anything else is built and is closed only once the
            // start page is up.
            ShowStartFrame();

            // Called before InitializeComponent, so the emulation value is in the registry before
            // any XAML element is created.
            SetBrowserFeatureControl();

            InitializeComponent();

            // Self, and Global.window a few lines below, are set before the handlers and helpers
            // that follow, because the static properties and the toolbar and panel code reach the
            // window through them.
            Self = this;

            WorkDesk = WorksheetCanvas;

            Panel.SetZIndex(WorkDesk, 4);

            // SetConfigPath needs these arguments for the program directory, and MainWindow_Loaded
            // uses them for an optional file to open.
            commandLineArgs = Environment.GetCommandLineArgs();
            CenterGrid = ContentGrid;

            DataContext = this;
            Thread.CurrentThread.Name = "MainThread";

            Global.window = this;

            evh = new EVH(this);

            Closed += new EventHandler(MainWindow_Closed);
            this.GotFocus += new RoutedEventHandler(MainWindow_GotFocus);
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
            LocationChanged += new EventHandler(MainWindow_LocationChanged);
            SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);

            // These are static events, so the handlers stay attached to the class events for the
            // life of the process unless they are removed.
            Box.Recalculation += new Box.RefreshCalculation(Box_Recalculation);
            NumberTools.TriModeChanged += new NumberTools.TriModeChangedEventHandler(Mode_TriModeChanged);
            NumberTools.MathModeChanged += new NumberTools.MathModeChangedEventHandler(Mode_MathModeChanged);
            NumberErrors.ChangeErrorPosition +=new NumberErrors.ChangeErrorPositionEventHandler(NumberErrors_ChangeErrorPosition);
            NumberErrors.SetErrorMessage +=new NumberErrors.SetErrorMessageEventHandler(NumberErrors_SetErrorMessage);
            NumberErrors.UseErrorPosition +=new NumberErrors.UseErrorPositionEventHandler(NumberErrors_UseErrorPosition);
            NumberErrors.UseErrorTextPosition +=new NumberErrors.UseErrorTextPositionEventHandler(NumberErrors_UseErrorTextPosition);

            ChartSeriesBase.Closed += new ChartSeriesBase.ChartSettingClosedHandler(ChartPanelBase_Closed);
            ChartAxisXBase.Closed += new ChartAxisXBase.ChartAxisXPanelClosedHandler(ChartPanelBase_Closed);
            ChartAxisYBase.Closed += new ChartAxisYBase.ChartAxisClosedHandler(ChartAxisYBase_Closed);

            ColorPicker.OpenColorPanel += new ColorPicker.OpenColorPanelEventHandler(ColorPicker_OpenColorPanel);
            TelvoVio.Tools.RightMouseHelpClick += (s, help) => Tools.OpenOnlineHelp(help.Help, true);
            ToolTipRegionChanged += new ToolTipRegionChangedEventHandler(MainWindow_ToolTipRegionChanged);

            PipeMonitorBase.PipeCountChanged += new PipeMonitorBase.PipeCountChangedEventHandler(PipeMonitorBase_PipeCountChanged);
            PipeMonitorBase.PipeCountError += new PipeMonitorBase.PipeCountErrorEventHandler(PipeMonitorBase_PipeCountError);

            GridSplitterLeft.DragCompleted += GridSplitterLeft_DragCompleted;    

            // The math font combos are filled from MathFonts only after InitializeMathFonts has
            // run.
            LoadSystemFonts();
            InitializeMathFonts();
            ComboMathFontName.Text = MathFonts.AnsiFontName;
            ComboMathFontSize.Text = MathFonts.FontSize.ToString();


            ToolTips.InitToolTipsEng();

            RefreshTooltipBinding();

            InitRoutedCommands();

            SearchExternTooltips();

            // SetConfigPath copies the shipped settings into the per-user file and reloads them;
            // InitPreferences runs after it, so it sees the reloaded settings.
            SetConfigPath();
            InitPreferences();

            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            StartPage.Self = new StartPage();
            StartPage.Self.InitStartPage();
            StartPage.Self.Show();
            StartPage.IsStartPageVisible = true;

            InitVersionCtrl();
            // startFrame is closed only after the start page is shown and InitVersionCtrl has run.
            startFrame.Close();
            startFrame = null;
            BoxToolsPanel = BoxToolTrayBackCanvas;

            // The tray canvas and the fade animations are prepared here, ready for any later tray
            // switch.
            InitFade();

            WorkSheetScroller = WorkSheetView;
            PlayGroung();

            // Construction ends with the window hidden and the start page shown in its place.
            Visibility = Visibility.Hidden;

        }
        
        public void Dispose()
        {
            readFile.Dispose();
        }

        /// <summary>
        /// Calls the two-argument Beep overload twice, first with 1200 and then with 600, each time
        /// with 100.
        /// </summary>
        public static void Beep()
        {
            Beep(1200, 100);
            Beep(600, 100);
        }
        #endregion
 

        #region ribbon tootip preparation

        private System.Windows.Controls.Ribbon.RibbonToolTip RibbonMenuButtonPrefixToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();

        private System.Windows.Controls.Ribbon.RibbonToolTip RibbonMenuItemPrefixAutoToolTip = new System.Windows.Controls.Ribbon.RibbonToolTip();

        #endregion
        #region private KeyGestures

        private bool CanOpenFile = true;
        private KeyGesture KeyGestureAltControlO =
          new KeyGesture(System.Windows.Input.Key.O,
          ModifierKeys.Alt | ModifierKeys.Control);
        private KeyGesture KeyGestureAltControlR =
          new KeyGesture(System.Windows.Input.Key.R,
          ModifierKeys.Alt | ModifierKeys.Control);

        public KeyGesture KeyGestureAltCtrlZ =
          new KeyGesture(System.Windows.Input.Key.Z,
          ModifierKeys.Alt | ModifierKeys.Control);

        public KeyGesture KeyGestureAltCtrlY =
          new KeyGesture(System.Windows.Input.Key.Y,
          ModifierKeys.Alt | ModifierKeys.Control);

        #endregion

        #region base window keyboard/mouse event handlers (virtual keyboard)

        // VIRTUAL KEYBOARD

        private KeyGesture KeyGestureF8 = new KeyGesture(Key.F8, ModifierKeys.None);
        private KeyGesture KeyGestureControlEnter =
          new KeyGesture(System.Windows.Input.Key.Enter, ModifierKeys.Control);
        private KeyGesture KeyGestureF6 = new KeyGesture(Key.F6, ModifierKeys.None);
        private KeyGesture KeyGestureF7 = new KeyGesture(Key.F7, ModifierKeys.None);

        /// <summary>
        /// Field initializers run before the constructor body, so this reads the KeyboardRegion
        /// setting before SetConfigPath copies and reloads the settings file.
        /// </summary>
        private KeyboardMode _keyboardMode = (KeyboardMode)NorbeNo.Properties.Settings.Default.KeyboardRegion;

        #endregion

        #region toolbar

        private void RedXToolTip_ToolTipOpen1(object sender, RedToolTipArgs e)
        {
            StatusText = e.Height.ToString();
        }

        private void RedRibbon_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides the ribbon's title area: PART_TitleHost is looked up in the applied template
            // and its parent's parent is collapsed. If the template has no such part, nothing
            // changes.
            object templateItem = RedRibbon.Template.FindName("PART_TitleHost", RedRibbon);


            if (templateItem != null)
            {
                ((UIElement)((FrameworkElement)(templateItem as ContentPresenter).Parent).Parent).Visibility = Visibility.Collapsed;
            }
        }

        private void GridSplitterLeft_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // store the width of function parser panel
            if (functionWindow != null)
                {
                    // The first column's ActualWidth becomes the function window width. The stored
                    // size truncates it to whole pixels with a height of 400, so 312.7 gives 312
                    // by 400. Nothing is stored while no function window exists.
                    functionWindow.Width = ContentGrid.ColumnDefinitions[0].ActualWidth;
                    NorbeNo.Properties.Settings.Default.FunctionPadSize =
                        new System.Drawing.Size((int)ContentGrid.ColumnDefinitions[0].ActualWidth, 400);
                }            
        }

        #endregion


        // About Browser Emulation mode:
        // In IE, there is an emulation feature that lets you specify the default browser emulation mode 
        // for a particular application that hosts the web browser control.
        // Here's a list of emulation mode: http://msdn.microsoft.com/en-us/library/ee330730.aspx#browser_emulation. 
        // In a nutshell, you can put a name of your application's executable file in this registry key to 
        // specify emulation mode for your application

        
        private uint GetBrowserEmulationMode()
        {
            int _browserEmulationMode = 7;
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer", RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.QueryValues))
            {
                // svcVersion is tried first and Version second; with neither present the method
                // returns 7000 directly, with no mapping.
                object value = regKey.GetValue("svcVersion");
                if (null == value)
                {
                    value = regKey.GetValue("Version");
                    if (null == value)
                        return 7000; // Internet explorer 7 emulation (default)
                }

                // Only the major part before the first dot is parsed, so "11.0.9600" gives 11 and
                // "9.0.8112" gives 9. A failed parse leaves 0.
                int.TryParse(value.ToString().Split('.')[0], out _browserEmulationMode);
            }

            uint _mode = 11000; // Internet explorer 11. Webpages containing standards-based !DOCTYPE directives are displayed in IE11 Standards mode. 
            // Majors 7 to 10 map to 7000 to 10000; anything else, including 11 or a failed parse,
            // keeps 11000.
            switch (_browserEmulationMode)
            {
                case 7: _mode = 7000; break;
                case 8: _mode = 8000; break;
                case 9: _mode = 9000; break;
                case 10: _mode = 10000; break;
            }

            return _mode;
        }

        private void SetBrowserFeatureControlKey(string feature, string appName, uint value)
        {
            // The FeatureControl subkey for the feature is created under HKEY_CURRENT_USER if
            // needed. The value is written as a DWORD named after the executable, replacing any
            // earlier value.
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(
                @"Software\Microsoft\Internet Explorer\Main\FeatureControl\" + feature,
                RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                regKey.SetValue(appName, value, RegistryValueKind.DWord);
            }
        }

        private void SetBrowserFeatureControl()
        {
            // http://msdn.microsoft.com/en-us/library/ee330720(v=vs.85).aspx

            // FeatureControl settings are per-process
            var fileName = System.IO.Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);

            // make the control is not running inside Visual Studio Designer
            if (String.Compare(fileName, "devenv.exe", true) == 0 || String.Compare(fileName, "XDesProc.exe", true) == 0)
                return;
            uint _mode = GetBrowserEmulationMode(); // Web Page are shown in specified IE-Version Mode
            // The value name is the bare file name of the running executable, so it applies to
            // every copy of the program with that name for this user.
            SetBrowserFeatureControlKey("FEATURE_BROWSER_EMULATION", fileName, _mode);
        }


        private void PlayGroung()
        {
            // initialize the tooltip
            CutToolTip = new RibbonToolTip();

            List<double> a = new List<double>() { 2, 6, 4, 6, 8, 9, 5, 3 };

            // Fraction mode is switched off on every launch, after InitPreferences has already
            // run.
            Mode.IsFractionEnabled = false;
        }




        private void SetConfigPath()
        {
            // program directory, used to find the configuration file ./Tools/Settings/user.config
            startPath = System.IO.Path.GetDirectoryName(commandLineArgs[0]);
            // Overlay the user.config at actual location with user.config in tools path
            Configuration c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            // userPath is the per-user roaming-and-local user.config that the settings class
            // loads; it need not exist yet.
            userPath = c.FilePath;
            SettingsToAppData();
            // Reload drops values already read, so Settings.Default picks up the file just copied.
            NorbeNo.Properties.Settings.Default.Reload();
        }

        /// <summary>
        /// Set by SetConfigPath and used by both settings copy methods.
        /// </summary>
        public string userPath = "";
        /// <summary>
        /// SettingsToAppData fills this with the part of userPath before the AlvaDex folder, and
        /// SettingsToToolData deletes the AlvaDex folder beneath it.
        /// </summary>
        private string appDataDir = "";

        private void SettingsToAppData()
        {
            try
            {
                int idx = userPath.IndexOf("AlvaDex");
                // idx - 1 drops the backslash before AlvaDex, so appDataDir has no trailing
                // separator.
                appDataDir = userPath.Substring(0, idx - 1);
                if (!Directory.Exists(appDataDir + "\\AlvaDex"))
                {
                    Directory.CreateDirectory(appDataDir + "\\AlvaDex");
                }


                // idx + 8 is the position just after the eight characters of "AlvaDex"; section1
                // runs from there to the next backslash.
                int idx1 = userPath.IndexOf("\\", idx + 8);
                string section1 = userPath.Substring(idx + 8, idx1 - idx - 8);

                if (!Directory.Exists(appDataDir + "\\AlvaDex\\" + section1))
                {
                    Directory.CreateDirectory(appDataDir + "\\AlvaDex\\" + section1);
                }


                int idx2 = userPath.IndexOf("\\", idx1 + 1);
                string section2 = userPath.Substring(idx1 + 1, idx2 - idx1 - 1);

                if (!Directory.Exists(appDataDir + "\\AlvaDex\\" + section1 + "\\" + section2))
                {
                    Directory.CreateDirectory(appDataDir + "\\AlvaDex\\" + section1 + "\\" + section2);
                }

                // FileMode.Create truncates an existing per-user file, so its earlier contents are
                // fully replaced.
                FileStream source = new FileStream(startPath + "\\Tools\\Settings\\user.config", FileMode.Open);
                FileStream target = new FileStream(userPath, FileMode.Create);
                source.CopyTo(target);
                source.Close();
                target.Close();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Reverse of SettingsToAppData: copies the per-user config back into Tools\Settings, then
        /// deletes the per-user file and the whole AlvaDex folder under appDataDir recursively.
        /// Relies on appDataDir set by SettingsToAppData earlier; errors are swallowed.
        /// </summary>
        private void SettingsToToolData()
        {
            try
            {
               FileStream source = new FileStream(userPath, FileMode.Open);
               if (!Directory.Exists(startPath + "\\Tools"))
               {
                    Directory.CreateDirectory(startPath + "\\Tools");
               }
               if (!Directory.Exists(startPath + "\\Tools\\Settings"))
               {
                   Directory.CreateDirectory(startPath + "\\Tools\\Settings");
               }
               // The settings file under the program directory is replaced whole, as in
               // SettingsToAppData.
               FileStream target = new FileStream(startPath + "\\Tools\\Settings\\user.config", FileMode.Create);
               source.CopyTo(target);
               target.Close();
               source.Close();

                // The deletes run only if the copy succeeded, because any exception jumps straight
                // to the catch. The recursive delete removes everything under appDataDir\AlvaDex,
                // not just the folders SettingsToAppData created.
                File.Delete(userPath);
                Directory.Delete(appDataDir + "\\AlvaDex", true);
                 

            }
            catch (Exception)
            { }
        }

        private Dictionary<string, Assembly> loaded = new Dictionary<string, Assembly>();


        /// <summary>
        /// Resolves an assembly the runtime could not find by loading it from a manifest resource
        /// whose name ends with the simple name plus ".dll". A full name such as "Foo,
        /// Culture=neutral" yields "Foo", so a resource like "Alravio.Foo.dll" matches. The first
        /// match wins; with no match, null is returned and the load fails as usual.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly r_Assembly = Assembly.GetExecutingAssembly();
            List<string> r_Resources = new List<string>(r_Assembly.GetManifestResourceNames());
            string _l_AssemblyName = new AssemblyName(args.Name).Name;
            string l_Resource = string.Format("{0}.dll", _l_AssemblyName);
            string _l_ResourceName = r_Resources.Where(ern => ern.EndsWith(l_Resource)).FirstOrDefault();

            if (!string.IsNullOrWhiteSpace(_l_ResourceName))
            {
                using (Stream r_Stream = r_Assembly.GetManifestResourceStream(_l_ResourceName))
                {
                    Byte[] r_Assembly_Data = new Byte[r_Stream.Length];
                    // The whole resource is read into one buffer sized from Length and loaded from
                    // bytes, so the resulting assembly has no file location.
                    r_Stream.Read(r_Assembly_Data, 0, r_Assembly_Data.Length);

                    Assembly _l_Asm = Assembly.Load(r_Assembly_Data);
                    string _l_TypeNamespace = _l_Asm.GetTypes().Where(t => t.Name == _l_AssemblyName).Select(t => t.Namespace).FirstOrDefault();
                    return Assembly.Load(r_Assembly_Data);
                }
            }
            return null;
        }

        private ObservableCollection<FontFamily> _systemFonts = new ObservableCollection<FontFamily>();

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // UpdateLayout forces a layout pass so sizes are known before the calculator box
            // opens. A second command-line argument is loaded as a file instead of showing the
            // start page; further arguments are ignored. Position then records the initial bounds,
            // which the location and size handlers keep current.
            this.UpdateLayout();
            OpenCalculatorBox();
            Global.calculatorBox.Visibility = Visibility.Visible;
            if (commandLineArgs.Length > 1)
            {
                LoadXrccFile(commandLineArgs[1]);
            }
            else
            {
                StartPage.ShowStartPage();
            }
            Position.X = this.Left;
            Position.Y = this.Top;
            Position.Width = this.Width;
            Position.Height = this.Height;
        }


        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            Position.X = this.Left;
            Position.Y = this.Top;
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Besides the size, this refreshes ClientTop and WorkSheetVisible, the visible part of
            // the worksheet in its own coordinates. With offsets 100 and 40 and a 600 by 400
            // viewport, it becomes the rectangle (100, 40, 600, 400).
            Position.Height = e.NewSize.Height;
            Position.Width  = e.NewSize.Width;

            ClientTop = TitleHeight;
            WorkSheetVisible = new Rect(WorkSheetView.HorizontalOffset, WorkSheetView.VerticalOffset, 
                WorkSheetView.ViewportWidth, WorkSheetView.ViewportHeight);
        }

        // zoom preview
        private Canvas PreviewCanvas { get; set; } = null;
        private double PreviewRatio { get; set; } = 0.5;

        /// <summary>
        /// This and the scroller, visible-area and ClientTop properties below are static, so static
        /// code can reach the worksheet. The constructor assigns the canvas and scroller, and each
        /// resize refreshes the other two.
        /// </summary>
        public static System.Windows.Controls.Canvas WorkDesk { get; set; }



        public static ScrollViewer WorkSheetScroller { get; set; }
        public static Rect WorkSheetVisible { get; set; }
        public static double ClientTop { get; set; }

        private bool StopButtonEnabled = true;        

    }
}
