/*
 * Provides a floating, draggable WPF symbol pad that turns button clicks into synthetic key
 * presses for the active math editor. GetKeyCodes maps each button's name to a character, a key
 * and modifier flags. ButtonKey_Click then sends an Escape press, sets the virtual keyboard's
 * Control and Shift state, and hands the key to SendUnicodeChar, which raises one or two
 * VirtualKeyboard clicks. The pad's size and position are copied into Global.symbolPadRect and the
 * stored settings whenever they change, and SetPosition keeps a requested position inside the
 * primary screen's working area. In the free version, four comparison buttons are rewired to show
 * a notice, and a slider subclass stores its selection bounds as integers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using VKeyboard;
using TelvoVio;
using WPF.Controls;

namespace Alravio
{
    public partial class WindowSymbols : Window
    {
        /// <summary>
        /// Static caption strings; the first two put "x" in front of a character from TelvoVio.CX,
        /// the third returns that class's character alone, and the last two return fixed symbols.
        /// </summary>
        static public string symbolSup2 { get { return "x" + TelvoVio.CX.sup2.ToString(); } }
        static public string symbolSub3 { get { return "x" + TelvoVio.CX.sup3.ToString(); } }
        static public string symbolFunction { get { return TelvoVio.CX.Function.ToString(); } }
        static public string symbolPi { get { return "π"; } }
        static public string symbolSumme { get { return "Σ"; } }
        /// <summary>
        /// mainWindow is the owner passed to the constructor and is dereferenced in Closed and
        /// SetPosition; mathBox is the editor captured on activation.
        /// </summary>
        MainWindow mainWindow = null;
        MathBox mathBox = null;
        /// <summary>
        /// Base button font size, 16 until the first resize, then Height / 12; a pad 300 high gives
        /// 25 for buttons and 25 / 1.2 ≈ 20.8 for the text blocks.
        /// </summary>
        private double fontSize = 16;

        public WindowSymbols(MainWindow mw)
        {
            // Must run first, because the handlers, InitFontSize and Init below all touch elements
            // created from the XAML.
            InitializeComponent();
            mainWindow = mw;
            Closed += WindowSymbols_Closed;
            MouseLeftButtonDown += WindowSymbols_MouseLeftButtonDown;
            SizeChanged += WindowSymbols_SizeChanged;
            // Text typed and keys pressed while the pad has focus go to the VKeyboard.KeyConverter
            // handlers.
            TextInput += VKeyboard.KeyConverter.Handle_TextInput;
            PreviewKeyDown += VKeyboard.KeyConverter.Handle_KeyDown;
            Activated += WindowSymbols_Activated;
            Deactivated += WindowSymbols_Deactivated;
            LocationChanged += WindowSymbols_LocationChanged;

            IsTabStop = false;

            // The starting size comes from the saved SymbolPadSize setting, which the SizeChanged
            // handler keeps current.
            Width = NorbeNo.Properties.Settings.Default.SymbolPadSize.Width;
            Height = NorbeNo.Properties.Settings.Default.SymbolPadSize.Height;

            InitFontSize();
            MainGrid.Background = Brushes.White;

            // InitFreeState runs after InitializeComponent because it detaches ButtonKey_Click
            // from buttons wired in XAML; detaching a handler that is not attached does nothing.
            Init();
            InitFreeState();
        }

        ///<summary>Initialize the fraction line.</summary>
        protected void Init()
        {
            TextBlockFraction.Text = "¾¾";
            TextBlockFraction.FontFamily = new FontFamily("Symbol");
        }    

        private void InitFreeState()
        {
            // Only the free version greys the four comparison buttons and swaps their click for
            // the notice; other versions keep ButtonKey_Click.
            if(Global.versionCtrl == VersionsControl.Free)
            {
                ButtonEqual.Foreground = Brushes.LightGray;

                ButtonEqual.Click -= ButtonKey_Click;
                ButtonEqual.Click += WindowFunctions_Click;

                ButtonNotEqual.Foreground = Brushes.LightGray;

                ButtonNotEqual.Click -= ButtonKey_Click;
                ButtonNotEqual.Click += WindowFunctions_Click;

                ButtonLessOrEqual.Foreground = Brushes.LightGray;

                ButtonLessOrEqual.Click -= ButtonKey_Click;
                ButtonLessOrEqual.Click += WindowFunctions_Click;

                ButtonGreaterOrEqual.Foreground = Brushes.LightGray;

                ButtonGreaterOrEqual.Click -= ButtonKey_Click;
                ButtonGreaterOrEqual.Click += WindowFunctions_Click;
            }
        }

        private void WindowFunctions_Click(object sender, RoutedEventArgs e)
        {
                string tst;

                // Any region value other than "German" gets the English text.
                if (MainWindow.ToolTipRegion == "German")
                {
                    tst = "Diese Funktion steht nur in der Vollversion zur Verfügung.";
                }
                else
                {
                    tst = "This function is available only in the full version";
                }    
                MessageBox.Show(tst, "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        void WindowSymbols_LocationChanged(object sender, EventArgs e)
        {
            // Left and Top are truncated to int before being stored in the shared rectangle and
            // the saved location on every move.
            Global.symbolPadRect.X = (int)Left;
            Global.symbolPadRect.Y = (int)Top;
            NorbeNo.Properties.Settings.Default.SymbolPadLocation = Global.symbolPadRect.Location;
        }

        void WindowSymbols_Deactivated(object sender, EventArgs e)
        {
            // Clears the pseudo-focus flag on the editor captured at activation; the null check
            // covers activation when no editor was active.
            if(mathBox != null)
                mathBox.HoldPreudoFocus = false;
        }

        void WindowSymbols_Activated(object sender, EventArgs e)
        {
            // When an editor is active it is stored in mathBox, set to hold pseudo-focus and
            // refreshed; the Deactivated handler clears the flag again.
            if (MathBox.ActiveMathBox != null)
            {
                mathBox = MathBox.ActualMathBox;
                mathBox.HoldPreudoFocus = true;
                mathBox.Refresh();
            }
        }

        void WindowSymbols_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Font size follows the height on every resize, and the truncated size is written to
            // the shared rectangle and the saved setting.
            fontSize = Height / 12d;
            InitFontSize();
            Global.symbolPadRect.Width = (int)Width;
            Global.symbolPadRect.Height = (int)Height;
            NorbeNo.Properties.Settings.Default.SymbolPadSize = Global.symbolPadRect.Size;
        }

        void WindowSymbols_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left mouse button on the window starts a drag, and DragMove needs that
            // button held down, which this event supplies.
            DragMove();
        }

        void WindowSymbols_Closed(object sender, EventArgs e)
        {
            // Focus goes back to the main window only if it can take it; its symbolWindow
            // reference is then cleared and it is notified of the close.
            if(mainWindow.Focusable) 
                mainWindow.Focus();
			mainWindow.symbolWindow = null;
			mainWindow.ClosedSymbolPad();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void InitFontSize()
        {
			ButtonExponent2.FontSize = fontSize;
			ButtonExponent3.FontSize = fontSize;
			ButtonRoot.FontSize = fontSize;
            ButtonFunction.FontSize = fontSize;
			ButtonPi.FontSize = fontSize;
			ButtonSmallParaLeft.FontSize = fontSize;
			ButtonSmallParaRight.FontSize = fontSize;
			ButtonSmallBrackLeft.FontSize = fontSize;
			ButtonSmallBrackRight.FontSize = fontSize;
			ButtonSumme.FontSize = fontSize;
			ButtonEqual.FontSize = fontSize;
			ButtonNotEqual.FontSize = fontSize;
			ButtonLessOrEqual.FontSize = fontSize;
			ButtonGreaterOrEqual.FontSize = fontSize ;
            // Text blocks use 1/1.2 of the button size; with the default 16 that is about 13.3.
            TextBlockFraction.FontSize = fontSize / 1.2;
			TextBlockEnuminator.FontSize = fontSize / 1.2;
			TextBlockDenominator.FontSize = fontSize / 1.2;
        }

        /// <summary>
        /// An x or y of 0 or less means automatic placement: use the saved coordinate if nonzero,
        /// else for x the main window's right edge minus 200, and for y the lower of the
        /// working-area bottom minus Height and the main window's bottom minus half of Height. Both
        /// values are then capped so the pad's right and bottom edges stay in the working area;
        /// with a width of 1920 and Width 250, x = 1800 becomes 1670.
        /// </summary>
        public void SetPosition(double x, double y)
        {
            if (x <= 0)
            {
                if (Global.symbolPadRect.X != 0)
                    x = Global.symbolPadRect.X;
                else
                    x = mainWindow.Left + mainWindow.Width - 200;
            }
            x = Math.Min(x, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width
                            - Width);

            if (y <= 0)
            {
                if (Global.symbolPadRect.Y != 0)
                    y = Global.symbolPadRect.Y;
                else
                {
                    y = (int)Math.Min(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height
                                    - Height,
                                       Global.window.Top + Global.window.Height - Height / 2);
                }
            }
            y = (int)Math.Min(y, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height
                                            - Height);

            // Only Left is clamped at 0; Top and the shared rectangle take y and x exactly as
            // computed above.
            Left = (int)Math.Max(0, x);
            Top = y;
            Global.symbolPadRect.X = (int)x;
            Global.symbolPadRect.Y = (int)y;
        }

        private void ButtonKey_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored when no editor is active. An Escape press with no modifiers goes
            // out before the mapped key, and the virtual keyboard's Control and Shift flags are
            // set from the mapped modifiers.
            if (MathBox.ActiveMathBox != null)
            {
                char ch = (char)0;
                Key key = Key.None;
                ModifierKeys shiftCtrl = ModifierKeys.None;

                GetKeyCodes((Button)sender, ref ch, ref shiftCtrl, ref key);

                VirtualKeyboard.OnVirtualKeyboardClick(this, new VirtualKeyboardEventArgs { key = Key.Escape, keychar = (char)0, control = false, shift = false });
                VirtualKeyboard.IsControl = ((shiftCtrl & ModifierKeys.Control) != 0);
                VirtualKeyboard.IsShift = ((shiftCtrl & ModifierKeys.Shift) != 0);

                // Example: ButtonSumme maps to 'S', Key.S and Control|Shift, so IsControl and
                // IsShift become true and the default case sends 'S' with both flags set.
                SendUnicodeChar(this, key, ch, shiftCtrl);
            }
        }

        /// <summary>
        /// The four comparison characters are not sent as themselves; each becomes two unmodified
        /// clicks: '≡' gives "==", '≠' gives "&lt;&gt;", '≤' gives "&lt;=" and '≥' gives "&gt;=".
        /// Any other character is sent once with its Control and Shift flags.
        /// </summary>
        static public void SendUnicodeChar(object sender, Key key, char ch, ModifierKeys shiftCtrl)
        {
            switch (ch)
            {
                case '≡': // Equal
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = key, keychar = '=', control = false, shift = false });
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = key, keychar = '=', control = false, shift = false });
                    break;

                case '≠': // Not Equal
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = Key.OemComma, keychar = '<', control = false, shift = false });
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = Key.OemPeriod, keychar = '>', control = false, shift = false });
                    break;

                case '≤': // Less Or Equal
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = Key.OemComma, keychar = '<', control = false, shift = false });
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = Key.OemPlus, keychar = '=', control = false, shift = false });
                    break;

                case '≥': // GreaterOrEqual
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = Key.OemPeriod, keychar = '>', control = false, shift = false });
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = Key.OemPlus, keychar = '=', control = false, shift = false });
                    break;

                default:
                    VirtualKeyboard.OnVirtualKeyboardClick(sender, new VirtualKeyboardEventArgs { key = key, keychar = ch, control = (shiftCtrl & ModifierKeys.Control) != 0, shift = (shiftCtrl & ModifierKeys.Shift) != 0 });
                    break;
            }
        }

        /// <summary>
        /// The mapping is chosen by the button's Name string, so renaming a button in XAML drops it
        /// to no case; the caller's defaults are then kept, which are char 0, Key.None and no
        /// modifiers.
        /// </summary>
        private void GetKeyCodes(Button btn, ref char ch, ref ModifierKeys shiftCtrl, ref Key key)
        {
            switch (btn.Name)
            {
                case "ButtonRoot":
                    ch = '1';
                    key = Key.D1;
                    shiftCtrl = ModifierKeys.Control;
                    break;

                case "ButtonExponent2":
                    ch = '2';
                    key = Key.D2;
                    shiftCtrl = ModifierKeys.Control;
                    break;

                case "ButtonExponent3":
                    ch = '3';
                    key = Key.D3;
                    shiftCtrl = ModifierKeys.Control;
                    break;

                case "ButtonFunction":
                    ch = '5';
                    key = Key.D5;
                    shiftCtrl = ModifierKeys.Control;
                    break;

                case "ButtonPi":
                    ch = 'p';
                    key = Key.P;
                    shiftCtrl = ModifierKeys.Control;
                    break;

                case "ButtonSumme":
                    ch = 'S';
                    key = Key.S;
                    shiftCtrl = ModifierKeys.Control | ModifierKeys.Shift;
                    break;

                case "ButtonSmallParaLeft":
                    ch = '(';
                    key = Key.D9;
                    shiftCtrl = ModifierKeys.Shift;
                    break;

                case "ButtonSmallParaRight":
                    ch = ')';
                    key = Key.D0;
                    shiftCtrl = ModifierKeys.Shift;
                    break;

                // The bracket buttons and the comparison buttons leave shiftCtrl as the caller set
                // it, which is None.
                case "ButtonSmallBrackLeft":
                    ch = '[';
                    key = Key.Oem4;
                    break;

                case "ButtonSmallBrackRight":
                    ch = ']';
                    key = Key.Oem6;
                    break;

                case "ButtonFraction":
                    ch = '/';
                    key = Key.Divide;
                    shiftCtrl = ModifierKeys.Control;
                    break;

                case "ButtonEqual":
                    ch = '≡'; // Equal
                    key = Key.OemPlus;
                    break;

                case "ButtonNotEqual":
                    ch = '≠'; // Not Equal
                    key = Key.OemComma;
                    break;

                case "ButtonLessOrEqual":
                    ch = '≤'; // Less Or Equal
                    key = Key.OemComma;
                    break;

                case "ButtonGreaterOrEqual":
                    ch = '≥'; // GreaterOrEqual
                    key = Key.OemPeriod;
                    break;
            }
        }
    }

    /// <summary>
    /// Slider whose selStart and selEnd setters truncate toward zero (3.7 is stored as 3), so both
    /// getters return whole numbers; select and aPos are plain public fields with no logic here.
    /// </summary>
    public class ExtSlider : Slider
    {
        public bool select = false;
        int _selstart = 0;
        int _selEnd = 0;
        public double aPos;

        public double selStart
        {
            get { return _selstart; }
            set { _selstart = (int)value; }
        }

        public double selEnd
        {
            get { return _selEnd; }
            set { _selEnd = (int)value; }
        }
    }
}
