/*
 * Implements a floating on-screen keyboard window that turns button clicks into key events for the
 * math editor. A click on a character key is mapped by GetKeyCodes from the button's name to a WPF
 * Key and a character, then raised through the static VirtualKeyboardClick event, after an Escape
 * event, while IsActivated is true. Shift and Ctrl are latching toggles held in shiftDown and
 * controlDown. Toggling either one recolours both matching keys and relabels the keyboard through
 * InitButtons. Resizing rescales column widths and font sizes, and size and position are written
 * to Global.keyBoardRect and the user settings so a later instance reopens with the same geometry.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Numerics;
using AlraVio;
using NorbeNo.Properties;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace VKeyboard
{
    public partial class VirtualKeyboard : Window
    {


        /// <summary>
        /// Set to the most recently constructed instance at the end of the constructor, which gives
        /// other code a static handle to the keyboard window.
        /// </summary>
        public static VirtualKeyboard Self;

        /// <summary>
        /// Signature shared by subscribers of VirtualKeyboardClick; the args carry the key, the
        /// typed character and the Ctrl and Shift state.
        /// </summary>
        public delegate void VirtualKeyboardClickEventHandler(object sender, VirtualKeyboardEventArgs e);
        
        /// <summary>
        /// Static, so handlers receive clicks from whichever instance raises them and do not need a
        /// reference to a particular window.
        /// </summary>
        public static event VirtualKeyboardClickEventHandler VirtualKeyboardClick;
        /// <summary>
        /// Raises VirtualKeyboardClick with IsActivated set to true while the handlers run, so code
        /// that handles ordinary keyboard input can read the flag to tell that the key came from
        /// this window. With no subscribers it only toggles the flag.
        /// </summary>
        public static void OnVirtualKeyboardClick(object sender, VirtualKeyboardEventArgs e)
        {
            IsActivated = true;
            // The null check skips the call when nobody has subscribed; invoking a null delegate
            // would throw.
            if (VirtualKeyboardClick != null) VirtualKeyboardClick(sender, e);
            // Reset afterwards so that later keys from the physical keyboard do not look virtual;
            // if a handler throws, this line is not reached and the flag stays true.
            IsActivated = false;
        }
        /// <summary>
        /// Owner that is notified when this window closes. It starts null and must be assigned
        /// before the window is closed, because VirtualKeyboard_Closing dereferences it.
        /// </summary>
        public MainWindow mainWindow = null;
        /// <summary>
        /// Font sizes for character keys (large) and for named keys such as Shift or Enter (small).
        /// These defaults apply until the first resize recomputes them from the window size.
        /// </summary>
        public float largeFontSize = 16;
        public float smallFontSize = 12;

        /// <summary>
        /// Latched modifier state. A click on either matching key toggles it, and it stays set
        /// until that key is clicked again; Key_Click never clears it.
        /// </summary>
        private bool controlDown = false;
        private bool shiftDown = false;
        /// <summary>
        /// Static state read by event subscribers. IsActivated is true only while
        /// OnVirtualKeyboardClick is raising the event, and IsControl and IsShift hold the modifier
        /// state that Key_Click copies just before it raises its events.
        /// </summary>
        public static bool IsActivated = false;
        public static bool IsControl = false;
        public static bool IsShift = false;

        /// <summary>
        /// Background for a latched Shift or Ctrl key; defaultColor restores the key when the latch
        /// is released.
        /// </summary>
        private Color downColor = Color.FromRgb(192, 192, 221);        
        private Color defaultColor = Color.FromRgb(221, 221, 221);

        /// <summary>
        /// The MathBox flagged on activation. It is kept so that the same box is unflagged on
        /// deactivation, even if the active box has changed in between.
        /// </summary>
        MathBox mathBox;

        /// <summary>
        /// Builds the layout, applies the default column widths and font sizes, wires the window
        /// events, then restores the stored size.
        /// </summary>
        public VirtualKeyboard()
        {
            this.InitializeComponent();

            InitSize();
            InitFontSize();

            // Handlers are attached before the stored width and height are applied below, so that
            // size change reaches VirtualKeyboard_SizeChanged, which rescales and saves the fonts
            // and column widths.
            this.Closing += new System.ComponentModel.CancelEventHandler(VirtualKeyboard_Closing);
            this.SizeChanged += new SizeChangedEventHandler(VirtualKeyboard_SizeChanged);
            this.Activated += new EventHandler(VirtualKeyboard_Activated);
            this.Deactivated += new EventHandler(VirtualKeyboard_Deactivated);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(VirtualKeyboard_MouseLeftButtonDown);
            this.LocationChanged += new EventHandler(VirtualKeyboard_LocationChanged);
            this.GotFocus += new RoutedEventHandler(VirtualKeyboard_GotFocus);
            this.LostFocus += new RoutedEventHandler(VirtualKeyboard_LostFocus);

            // Keeps the window out of the Tab navigation order.
            this.IsTabStop = false;

            this.MainGrid.Background = GlobalWpf.funcButtonColor;
            // A zero dimension in Global.keyBoardRect means no size was stored, so the size from
            // the layout is kept.
            if (Global.keyBoardRect.Width != 0) this.Width = Global.keyBoardRect.Width;
            if (Global.keyBoardRect.Height != 0) this.Height = Global.keyBoardRect.Height;
            // Assigned last, so Self never refers to an instance whose handlers and size are not
            // yet set up.
            Self = this;
        }

        /// <summary>
        /// Clears the flag on the box remembered at activation. If activation never found a box,
        /// mathBox is null and nothing happens.
        /// </summary>
        private void VirtualKeyboard_Deactivated(object sender, EventArgs e)
        {
            if (mathBox != null) mathBox.HoldPreudoFocus = false;
        }

        /// <summary>
        /// When this window is activated, marks the current math box with HoldPreudoFocus,
        /// refreshes it and remembers it for VirtualKeyboard_Deactivated. Nothing is marked when no
        /// box is active.
        /// </summary>
        private void VirtualKeyboard_Activated(object sender, EventArgs e)
        {
            if (MathBox.ActiveMathBox != null) {
                mathBox = MathBox.ActualMathBox;
                mathBox.HoldPreudoFocus = true;
                mathBox.Refresh();
            }
        }

        /// <summary>
        /// Persists the top-left corner after every move, including drags started by
        /// VirtualKeyboard_MouseLeftButtonDown; the coordinates are truncated to whole pixels. A
        /// stored 0 is read by SetLocation as no value.
        /// </summary>
        private void VirtualKeyboard_LocationChanged(object sender, EventArgs e)
        {
            Global.keyBoardRect.X = (int)this.Left;
            Global.keyBoardRect.Y = (int)this.Top;
            Settings.Default.KeyboardLocation = Global.keyBoardRect.Location;
        }
        /// <summary>
        /// Rescales the layout to the new size and persists it. Example: a 960 by 280 window gives
        /// largeFontSize 280 / 14 = 20 and smallFontSize 960 / 48 = 20; at 720 by 210 both become
        /// 15.
        /// </summary>
        private void VirtualKeyboard_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Column widths come first. InitFontSize must follow the two assignments below,
            // because it only copies the field values onto the keys.
            InitSize();
            // The cast truncates, so sizes move in whole points: a height of 300 gives 21 rather
            // than 21.43.
            this.largeFontSize = (int)(this.Height / 14);
            this.smallFontSize = (int)(this.Width / 48);
            InitFontSize();

            // Stored as truncated integers; the constructor reads these back and treats 0 as
            // unset.
            Global.keyBoardRect.Height = (int)this.Height;
            Global.keyBoardRect.Width = (int)this.Width;
            Settings.Default.KeyboardSize = Global.keyBoardRect.Size;
        }


        

        /// <summary>
        /// Returns focus to the main window, if it can accept focus, and then tells it that the
        /// keyboard is closing.
        /// </summary>
        void VirtualKeyboard_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Focus is requested only when the main window is focusable, because a non-focusable
            // element cannot take it.
            if (this.mainWindow.Focusable) mainWindow.Focus();
            this.mainWindow.ClosedVirtualKeyboard();
        }

        /// <summary>
        /// Close button handler. Closing runs VirtualKeyboard_Closing, which notifies mainWindow.
        /// </summary>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A left press on the window outside a control that handles the press starts a drag. The
        /// resulting moves are saved by VirtualKeyboard_LocationChanged.
        /// </summary>
        void VirtualKeyboard_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }



        void VirtualKeyboard_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        void VirtualKeyboard_GotFocus(object sender, RoutedEventArgs e)
        {
            
        }




        /// <summary>
        /// Sizes the wide keys' grid columns as fixed fractions of the window width. For a 950-wide
        /// window, Backspace and Tab get 950 / 9.5 = 100, Caps Lock and Enter 118.75, each Shift
        /// about 135.7 and each Ctrl 95.
        /// </summary>
        private void InitSize()
        {
            // A GridLength built from a double is an absolute pixel width, so these columns do not
            // follow the window by themselves; the method has to run again on every resize.
            GridBackspace.Width = new GridLength(this.Width / 9.5);
            GridTab.Width = new GridLength(this.Width / 9.5);
            GridCapsLock.Width = new GridLength(this.Width / 8.0);
            GridEnter.Width = new GridLength(this.Width / 8.0);

            GridShiftLeft.Width = new GridLength(this.Width / 7.0);
            GridShiftRight.Width = new GridLength(this.Width / 7.0);
            GridControlLeft.Width = new GridLength(this.Width / 10.0);
            GridControlRight.Width = new GridLength(this.Width / 10.0);

        }

        /// <summary>
        /// Positions the window. A coordinate of 0 means choose one automatically; any other value
        /// is clamped so the window does not extend past the right or bottom edge of the primary
        /// screen's working area.
        /// </summary>
        public void SetLocation(int x, int y)
        {
            // Automatic x: the saved position if one was stored, otherwise the main window's left
            // edge.
            if (x == 0)
            {
                if (Global.keyBoardRect.X != 0) x = Global.keyBoardRect.X;
                else x = (int)Global.window.Left;
            }
            else
            {
                // Clamp example: with a 1920-wide working area and an 800-wide keyboard, x = 1500
                // becomes min(1500, 1120) = 1120.
                x = (int)(Math.Min(x, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width));
            }

            if (y == 0)
            {
                // Automatic y: the saved position if one was stored. Otherwise the keyboard is
                // centred on the main window's bottom edge (Top + Height minus half the keyboard
                // height), unless that would push it below the working area. Example: main window
                // Top 100 and Height 800, keyboard height 300 and working height 1080 give
                // min(780, 750) = 750.
                if (Global.keyBoardRect.Y != 0)
                    y = Global.keyBoardRect.Y;
                else y = (int)(Math.Min(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height, Global.window.Top + Global.window.Height - this.Height / 2));
            }
            else
            {
                // An explicit y is clamped only at the bottom; unlike x, it has no floor at 0.
                y = (int)(Math.Min(y, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height));
            }
            // Left is floored at 0, which matters when the keyboard is wider than the working area
            // and the clamp above produced a negative x.
            this.Left = Math.Max(0, x);
            this.Top = y;
        }

        /// <summary>
        /// Toggles the Ctrl latch. Both Ctrl keys get the same colour, so they show as one
        /// modifier.
        /// </summary>
        void KeyControl_Click(object sender, RoutedEventArgs e)
        {
            if (controlDown)
            {
                KeyControlLeft.Background = new SolidColorBrush(defaultColor);
                KeyControlRight.Background = new SolidColorBrush(defaultColor);
                controlDown = false;
            }
            else
            {
                KeyControlLeft.Background = new SolidColorBrush(downColor);
                KeyControlRight.Background = new SolidColorBrush(downColor);
                controlDown = true;
            }
            // Relabelling must follow the flag change, because InitButtons reads both flags to
            // pick its branch.
            InitButtons();
        }

        /// <summary>
        /// Same toggle for Shift. Because the latch is not released after a key is sent, Shift
        /// stays in effect for every following key until it is clicked again.
        /// </summary>
        void KeyShift_Click(object sender, RoutedEventArgs e)
        {
            
            if (shiftDown)
            {
                KeyShiftLeft.Background = new SolidColorBrush(defaultColor);
                KeyShiftRight.Background = new SolidColorBrush(defaultColor);
                shiftDown = false;
            }
            else
            {
                KeyShiftLeft.Background = new SolidColorBrush(downColor);
                KeyShiftRight.Background = new SolidColorBrush(downColor);
                shiftDown = true;
            }
            InitButtons();
        }
        
        /// <summary>
        /// Handles every character key and sends nothing unless a math box is active. Two events go
        /// out in order: an Escape with no modifiers and no character, then the pressed key with
        /// the latched modifiers.
        /// </summary>
        void Key_Click(object sender, RoutedEventArgs e)
        {
            if(MathBox.ActiveMathBox != null) {
                char keychar = '\0';
                Key key = Key.None;
                key = System.Windows.Input.Key.None;
                int keyValue = 0;
                // Copied into the statics before both events are raised. Handlers of the leading
                // Escape event therefore already see the latched modifier state, even though that
                // event's args carry false.
                IsControl = controlDown;
                IsShift = shiftDown;
                // A button whose name GetKeyCodes does not match leaves key as Key.None and
                // keychar as '\0', and those values are still sent in the second event.
                GetKeyCodes(((Button)sender), ref key, ref keychar, ref keyValue);
                OnVirtualKeyboardClick(this, new VirtualKeyboardEventArgs() { key = Key.Escape , keychar = '\0', control = false, shift = false});
                OnVirtualKeyboardClick(this, new VirtualKeyboardEventArgs() { key = key , keychar = keychar, control = IsControl, shift = IsShift});
            }
        }
        /// <summary>
        /// Maps a button to its key by the button's Name, so a renamed button in the layout matches
        /// no case. The character depends only on shiftDown: controlDown changes the labels drawn
        /// by InitButtons but not the character produced. Example: KeyA with Shift latched yields
        /// Key.A and 'A', and without Shift 'a'.
        /// </summary>
        private void GetKeyCodes(Button btn, ref System.Windows.Input.Key key,  ref char ch, ref int keyValue)
        {

            switch (btn.Name)
            {
                // Backspace and Enter produce a key but no character. keyValue receives the
                // matching WinForms key code only for these two and Space.
                case "KeyBackspace":
                  keyValue = (int)System.Windows.Forms.Keys.Back; key = Key.Back; ch = '\0'; break;
                case "KeyEnter":
                  keyValue = (int)System.Windows.Forms.Keys.Enter; key = Key.Return; ch = '\0'; break;
                case "KeySpace":
                  // Space is the only named key here that also produces a character.
                  keyValue = (int)System.Windows.Forms.Keys.Space; key = Key.Space; ch = ' '; break;
                // Digit keys follow the US layout shift pairs; for example, Shift with Key9 gives
                // '('.
                case "Key0":
                  ch = shiftDown ? ')': '0' ; key = Key.D0; break;
                case "Key1":
                  ch = shiftDown ? '!': '1'; key = Key.D1; break;
                case "Key2":
                  ch = shiftDown ? '@' : '2'; key = Key.D2; break;
                case "Key3":
                  ch = shiftDown ? '#' : '3'; key = Key.D3; break;
                case "Key4":
                  ch = shiftDown ? '$' : '4';key = Key.D4; break;
                case "Key5":
                  ch = shiftDown ? '%' : '5'; key = Key.D5; break;
                case "Key6":
                  ch = shiftDown ? '^' : '6'; key = Key.D6; break;
                case "Key7":
                  ch = shiftDown ? '&' : '7'; key = Key.D7; break;
                case "Key8":
                  ch = shiftDown ? '*' : '8'; key = Key.D8; break;
                case "Key9":
                  ch = shiftDown ? '(' : '9'; key = Key.D9; break;
                case "KeyA":
                  ch = shiftDown ? 'A': 'a'; key = Key.A; break;
                case "KeyB":
                  ch = shiftDown ? 'B' : 'b'; key = Key.B; break;
                case "KeyC":
                  ch = shiftDown ? 'C' : 'c'; key = Key.C; break;
                case "KeyD":
                  ch = shiftDown ? 'D' : 'd'; key = Key.D; break;
                case "KeyE":
                  ch = shiftDown ? 'E' : 'e'; key = Key.E; break;
                case "KeyF":
                  ch = shiftDown ? 'F' : 'f'; key = Key.F; break;
                case "KeyG":
                  ch = shiftDown ? 'G' : 'g'; key = Key.G; break;
                case "KeyH":
                  ch = shiftDown ? 'H' : 'h'; key = Key.H; break;
                case "KeyI":
                  ch = shiftDown ? 'I' : 'i'; key = Key.I; break;
                case "KeyJ":
                  ch = shiftDown ? 'J' : 'j'; key = Key.J; break;
                case "KeyK":
                  ch = shiftDown ? 'K' : 'k'; key = Key.K; break;
                case "KeyL":
                  ch = shiftDown ? 'L' : 'l'; key = Key.L; break;
                case "KeyM":
                  ch = shiftDown ? 'M' : 'm'; key = Key.M; break;
                case "KeyN":
                  ch = shiftDown ? 'N' : 'n'; key = Key.N; break;
                case "KeyO":
                  ch = shiftDown ? 'O' : 'o'; key = Key.O; break;
                case "KeyP":
                  ch = shiftDown ? 'P' : 'p'; key = Key.P; break;
                case "KeyQ":
                  ch = shiftDown ? 'Q' : 'q'; key = Key.Q; break;
                case "KeyR":
                  ch = shiftDown ? 'R' : 'r'; key = Key.R; break;
                case "KeyS":
                  ch = shiftDown ? 'S' : 's'; key = Key.S; break;
                case "KeyT":
                  ch = shiftDown ? 'T' : 't'; key = Key.T; break;
                case "KeyU":
                  ch = shiftDown ? 'U' : 'u'; key = Key.U; break;
                case "KeyV":
                  ch = shiftDown ? 'V' : 'v'; key = Key.V; break;
                case "KeyW":
                  ch = shiftDown ? 'W' : 'w'; key = Key.W; break;
                case "KeyX":
                  ch = shiftDown ? 'X' : 'x'; key = Key.X; break;
                case "KeyY" :
                  ch = shiftDown ? 'Y' : 'y'; key = Key.Y; break;
                case "KeyZ":
                  ch = shiftDown ? 'Z' : 'z'; key = Key.Z; break;
                // Punctuation keys map to the WPF Oem key at the same US layout position; for
                // example, KeySemicolon maps to Oem1 and KeyQuotes to Oem7.
                case "KeySemicolon":
                  ch = shiftDown ? ':' : ';'; key = Key.Oem1; break;
                case "KeyEqual":
                  ch = shiftDown ? '+' : '='; key = Key.OemPlus; break;
                case "KeyComma":
                  ch = shiftDown ? '<' : ','; key = Key.OemComma; break;
                case "KeyMinus":
                  ch = shiftDown ? '_' : '-'; key = Key.OemMinus; break;
                case "KeyPoint":
                  ch = shiftDown ? '>' : '.'; key = Key.OemPeriod; break;
                case "KeySlash":
                  ch = shiftDown ? '?' : '/'; key = Key.Oem2; break;
                case "KeyTilde":
                  ch = shiftDown ? '~' : '`'; key = Key.Oem3; break;
                case "KeyBracketL":
                  ch = shiftDown ? '{' : '['; key = Key.Oem4; break;
                case "KeyBackslash":
                  ch = shiftDown ? '|' : '\\'; key = Key.Oem5; break;
                case "KeyBracketR":
                  ch = shiftDown ? '}' : ']' ; key = Key.Oem6; break;
                case "KeyQuotes":
                  ch = shiftDown ? '"' : '\''; key = Key.Oem7; break;


            }
        }

        /// <summary>
        /// Applies the two font sizes. Character keys get largeFontSize, and Backspace, Tab, Caps
        /// Lock, Enter, both Shift keys, both Ctrl keys and Space get smallFontSize. It runs from
        /// the constructor with the default sizes and after every resize.
        /// </summary>
        public void InitFontSize()
        {
            this.KeyTilde.FontSize = largeFontSize;
            this.Key1.FontSize = largeFontSize;
            this.Key2.FontSize = largeFontSize;
            this.Key3.FontSize = largeFontSize;
            this.Key4.FontSize = largeFontSize;
            this.Key5.FontSize = largeFontSize;
            this.Key6.FontSize = largeFontSize;
            this.Key7.FontSize = largeFontSize;
            this.Key8.FontSize = largeFontSize;
            this.Key9.FontSize = largeFontSize;
            this.Key0.FontSize = largeFontSize;
            this.KeyMinus.FontSize = largeFontSize;
            this.KeyEqual.FontSize = largeFontSize;
            this.KeyBackspace.FontSize = smallFontSize;

            this.KeyTab.FontSize = smallFontSize;
            this.KeyQ.FontSize = largeFontSize;
            this.KeyW.FontSize = largeFontSize;
            this.KeyE.FontSize = largeFontSize;
            this.KeyR.FontSize = largeFontSize;
            this.KeyT.FontSize = largeFontSize;
            this.KeyY.FontSize = largeFontSize;
            this.KeyU.FontSize = largeFontSize;
            this.KeyI.FontSize = largeFontSize;
            this.KeyO.FontSize = largeFontSize;
            this.KeyP.FontSize = largeFontSize;
            this.KeyBracketL.FontSize = largeFontSize;
            this.KeyBracketR.FontSize = largeFontSize;
            this.KeyBackslash.FontSize = largeFontSize;

            this.KeyCapsLock.FontSize = smallFontSize;
            this.KeyA.FontSize = largeFontSize;
            this.KeyS.FontSize = largeFontSize;
            this.KeyD.FontSize = largeFontSize;
            this.KeyF.FontSize = largeFontSize;
            this.KeyG.FontSize = largeFontSize;
            this.KeyH.FontSize = largeFontSize;
            this.KeyJ.FontSize = largeFontSize;
            this.KeyK.FontSize = largeFontSize;
            this.KeyL.FontSize = largeFontSize;
            this.KeySemicolon.FontSize = largeFontSize;
            this.KeyQuotes.FontSize = largeFontSize;
            this.KeyEnter.FontSize = smallFontSize;

            this.KeyShiftLeft.FontSize = smallFontSize;
            this.KeyZ.FontSize = largeFontSize;
            this.KeyX.FontSize = largeFontSize;
            this.KeyC.FontSize = largeFontSize;
            this.KeyV.FontSize = largeFontSize;
            this.KeyB.FontSize = largeFontSize;
            this.KeyN.FontSize = largeFontSize;
            this.KeyM.FontSize = largeFontSize;
            this.KeyComma.FontSize = largeFontSize;
            this.KeyPoint.FontSize = largeFontSize;
            this.KeySlash.FontSize = largeFontSize;
            this.KeyShiftRight.FontSize = smallFontSize;

            this.KeyControlLeft.FontSize = smallFontSize;
            this.KeySpace.FontSize = smallFontSize;
            this.KeyControlRight.FontSize = smallFontSize;
        }
        /// <summary>
        /// Relabels the keys for the current Shift and Ctrl combination by choosing one of four
        /// branches. Only Content and FontFamily change, because the characters sent are decided
        /// separately in GetKeyCodes. Some branches set FontFamily on only some keys, so a key a
        /// branch skips keeps the font left by the previous combination.
        /// </summary>
        private void InitButtons()
        {
            // Neither modifier: plain US labels, in Arial on every key except the tilde key, whose
            // font is never assigned.
            if (!this.shiftDown && !this.controlDown)
            {
                this.KeyTilde.Content = "`";
                this.Key1.Content = "1";
                this.Key1.FontFamily = new FontFamily("Arial");
                this.Key2.Content = "2";
                this.Key2.FontFamily = new FontFamily("Arial");
                this.Key3.Content = "3";
                this.Key3.FontFamily = new FontFamily("Arial");
                this.Key4.Content = "4";
                this.Key4.FontFamily = new FontFamily("Arial");
                this.Key5.Content = "5";
                this.Key5.FontFamily = new FontFamily("Arial");
                this.Key6.Content = "6";
                this.Key6.FontFamily = new FontFamily("Arial");
                this.Key7.Content = "7";
                this.Key7.FontFamily = new FontFamily("Arial");
                this.Key8.Content = "8";
                this.Key8.FontFamily = new FontFamily("Arial");
                this.Key9.Content = "9";
                this.Key9.FontFamily = new FontFamily("Arial");
                this.Key0.Content = "0";
                this.Key0.FontFamily = new FontFamily("Arial");
                this.KeyMinus.Content = "-";
                this.KeyMinus.FontFamily = new FontFamily("Arial");
                this.KeyEqual.Content = "=";
                this.KeyEqual.FontFamily = new FontFamily("Arial");
                this.KeyBackspace.Content = "Backspace";
                this.KeyBackspace.FontFamily = new FontFamily("Arial");

                this.KeyQ.Content = "q";
                this.KeyQ.FontFamily = new FontFamily("Arial");
                this.KeyW.Content = "w";
                this.KeyW.FontFamily = new FontFamily("Arial");
                this.KeyE.Content = "e";
                this.KeyE.FontFamily = new FontFamily("Arial");
                this.KeyR.Content = "r";
                this.KeyR.FontFamily = new FontFamily("Arial");
                this.KeyT.Content = "t";
                this.KeyT.FontFamily = new FontFamily("Arial");
                this.KeyY.Content = "y";
                this.KeyY.FontFamily = new FontFamily("Arial");
                this.KeyU.Content = "u";
                this.KeyU.FontFamily = new FontFamily("Arial");
                this.KeyI.Content = "i";
                this.KeyI.FontFamily = new FontFamily("Arial");
                this.KeyO.Content = "o";
                this.KeyO.FontFamily = new FontFamily("Arial");
                this.KeyP.Content = "p";
                this.KeyP.FontFamily = new FontFamily("Arial");
                this.KeyBracketL.Content = "[";
                this.KeyBracketL.FontFamily = new FontFamily("Arial");
                this.KeyBracketR.Content = "]";
                this.KeyBracketR.FontFamily = new FontFamily("Arial");
                this.KeyBackslash.Content = @"\";
                this.KeyBackslash.FontFamily = new FontFamily("Arial");

                this.KeyA.Content = "a";
                this.KeyA.FontFamily = new FontFamily("Arial");
                this.KeyS.Content = "s";
                this.KeyS.FontFamily = new FontFamily("Arial");
                this.KeyD.Content = "d";
                this.KeyD.FontFamily = new FontFamily("Arial");
                this.KeyF.Content = "f";
                this.KeyF.FontFamily = new FontFamily("Arial");
                this.KeyG.Content = "g";
                this.KeyG.FontFamily = new FontFamily("Arial");
                this.KeyH.Content = "h";
                this.KeyH.FontFamily = new FontFamily("Arial");
                this.KeyJ.Content = "j";
                this.KeyJ.FontFamily = new FontFamily("Arial");
                this.KeyK.Content = "k";
                this.KeyK.FontFamily = new FontFamily("Arial");
                this.KeyL.Content = "l";
                this.KeyL.FontFamily = new FontFamily("Arial");
                this.KeySemicolon.Content = ";";
                this.KeySemicolon.FontFamily = new FontFamily("Arial");
                this.KeyQuotes.Content = "'";
                this.KeyQuotes.FontFamily = new FontFamily("Arial");
                this.KeyEnter.Content = "Enter";
                this.KeyEnter.FontFamily = new FontFamily("Arial");

                this.KeyShiftLeft.Content = "Shift";
                this.KeyShiftLeft.FontFamily = new FontFamily("Arial");
                this.KeyZ.Content = "z";
                this.KeyZ.FontFamily = new FontFamily("Arial");
                this.KeyX.Content = "x";
                this.KeyX.FontFamily = new FontFamily("Arial");
                this.KeyC.Content = "c";
                this.KeyC.FontFamily = new FontFamily("Arial");
                this.KeyV.Content = "v";
                this.KeyV.FontFamily = new FontFamily("Arial");
                this.KeyB.Content = "b";
                this.KeyB.FontFamily = new FontFamily("Arial");
                this.KeyN.Content = "n";
                this.KeyN.FontFamily = new FontFamily("Arial");
                this.KeyM.Content = "m";
                this.KeyM.FontFamily = new FontFamily("Arial");
                this.KeyComma.Content = ",";
                this.KeyComma.FontFamily = new FontFamily("Arial");
                this.KeyPoint.Content = ".";
                this.KeyPoint.FontFamily = new FontFamily("Arial");
                this.KeySlash.Content = "/";
                this.KeySlash.FontFamily = new FontFamily("Arial");
                this.KeyShiftRight.Content = "Shift";
                this.KeyShiftRight.FontFamily = new FontFamily("Arial");

                this.KeyControlLeft.Content = "Ctrl";
                this.KeyControlLeft.FontFamily = new FontFamily("Arial");
                this.KeySpace.Content = "Space";
                this.KeySpace.FontFamily = new FontFamily("Arial");
                this.KeyControlRight.Content = "Ctrl";
                this.KeyControlRight.FontFamily = new FontFamily("Arial");

            }
            else if (this.shiftDown && this.controlDown)
            {
                // Shift and Ctrl together: letters and both bracket keys switch to the Symbol
                // font, with upper-case letter labels. Digits keep their plain labels, except
                // Key4, which shows '$'.
                this.KeyTilde.Content = "~";
                this.Key1.Content = "1";
                this.Key1.FontFamily = new FontFamily("Arial");
                this.Key2.Content = "2";
                this.Key2.FontFamily = new FontFamily("Arial");
                this.Key3.Content = "3";
                this.Key3.FontFamily = new FontFamily("Arial");
                this.Key4.Content = "$";
                this.Key4.FontFamily = new FontFamily("Arial");
                this.Key5.Content = "5";
                this.Key5.FontFamily = new FontFamily("Arial");
                this.Key6.Content = "6";
                this.Key7.Content = "7";
                this.Key8.Content = "8";
                this.Key9.Content = "9";
                this.Key0.Content = "0";
                this.KeyMinus.Content = "-";
                this.KeyEqual.Content = "=";
                this.KeyBackspace.Content = "Backspace";

                this.KeyQ.FontFamily = new FontFamily("Symbol");
                this.KeyQ.Content = "Q";
                this.KeyW.Content = "W";
                this.KeyW.FontFamily = new FontFamily("Symbol");
                this.KeyE.Content = "E";
                this.KeyE.FontFamily = new FontFamily("Symbol");
                this.KeyR.Content = "R";
                this.KeyR.FontFamily = new FontFamily("Symbol");
                this.KeyT.Content = "T";
                this.KeyT.FontFamily = new FontFamily("Symbol");
                this.KeyY.Content = "Y";
                this.KeyY.FontFamily = new FontFamily("Symbol");
                this.KeyU.Content = "U";
                this.KeyU.FontFamily = new FontFamily("Symbol");
                this.KeyI.Content = "I";
                this.KeyI.FontFamily = new FontFamily("Symbol");
                this.KeyO.Content = "O";
                this.KeyO.FontFamily = new FontFamily("Symbol");
                this.KeyP.Content = "P";
                this.KeyP.FontFamily = new FontFamily("Symbol");
                this.KeyBracketL.Content = "{";
                this.KeyBracketL.FontFamily = new FontFamily("Symbol");
                this.KeyBracketR.Content = "}";
                this.KeyBracketR.FontFamily = new FontFamily("Symbol");
                this.KeyBackslash.Content = "|";

                this.KeyA.Content = "A";
                this.KeyA.FontFamily = new FontFamily("Symbol");
                this.KeyS.Content = "S";
                this.KeyS.FontFamily = new FontFamily("Symbol");
                this.KeyD.Content = "D";
                this.KeyD.FontFamily = new FontFamily("Symbol");
                this.KeyF.Content = "F";
                this.KeyF.FontFamily = new FontFamily("Symbol");
                this.KeyG.Content = "G";
                this.KeyG.FontFamily = new FontFamily("Symbol");
                this.KeyH.Content = "H";
                this.KeyH.FontFamily = new FontFamily("Symbol");
                this.KeyJ.Content = "J";
                this.KeyJ.FontFamily = new FontFamily("Symbol");
                this.KeyK.Content = "K";
                this.KeyK.FontFamily = new FontFamily("Symbol");
                this.KeyL.Content = "L";
                this.KeyL.FontFamily = new FontFamily("Symbol");
                this.KeySemicolon.Content = ":";
                this.KeyQuotes.Content = "\"";
                this.KeyEnter.Content = "Enter";

                this.KeyShiftLeft.Content = "Shift";
                this.KeyZ.Content = "Z";
                this.KeyZ.FontFamily = new FontFamily("Symbol");
                this.KeyX.Content = "X";
                this.KeyX.FontFamily = new FontFamily("Symbol");
                this.KeyC.Content = "C";
                this.KeyC.FontFamily = new FontFamily("Symbol");
                this.KeyV.Content = "V";
                this.KeyV.FontFamily = new FontFamily("Symbol");
                this.KeyB.Content = "B";
                this.KeyB.FontFamily = new FontFamily("Symbol");
                this.KeyN.Content = "N";
                this.KeyN.FontFamily = new FontFamily("Symbol");
                this.KeyM.Content = "M";
                this.KeyM.FontFamily = new FontFamily("Symbol");
                this.KeyComma.Content = "<";
                this.KeyPoint.Content = ">";
                this.KeySlash.Content = "?";
                this.KeySlash.FontFamily = new FontFamily("Arial");

            }
            else if (this.controlDown)
            {
                // Ctrl alone: letters switch to the Symbol font with lower-case labels, and Key1,
                // Key5 and KeySlash also use Symbol. Key2 and Key3 show '^2' and '^3', and Key9
                // and Key0 show parentheses.
                this.KeyTilde.Content = "`";
                this.Key1.Content = "Ö";
                this.Key1.FontFamily = new FontFamily("Symbol");
                this.Key2.Content = "^2";
                this.Key2.FontFamily = new FontFamily("Arial");
                this.Key3.Content = "^3";
                this.Key3.FontFamily = new FontFamily("Arial");
                this.Key4.Content = "4";
                this.Key4.FontFamily = new FontFamily("Arial");
                this.Key5.Content = "¦";
                this.Key5.FontFamily = new FontFamily("Symbol");
                this.Key6.Content = "6";
                this.Key7.Content = "7";
                this.Key8.Content = "8";
                this.Key9.Content = "(";
                this.Key0.Content = ")";
                this.KeyMinus.Content = "-";
                this.KeyEqual.Content = "=";
                this.KeyBackspace.Content = "Backspace";

                this.KeyQ.FontFamily = new FontFamily("Symbol");
                this.KeyQ.Content = "q";
                this.KeyW.Content = "w";
                this.KeyW.FontFamily = new FontFamily("Symbol");
                this.KeyE.Content = "e";
                this.KeyE.FontFamily = new FontFamily("Symbol");
                this.KeyR.Content = "r";
                this.KeyR.FontFamily = new FontFamily("Symbol");
                this.KeyT.Content = "t";
                this.KeyT.FontFamily = new FontFamily("Symbol");
                this.KeyY.Content = "y";
                this.KeyY.FontFamily = new FontFamily("Symbol");
                this.KeyU.Content = "u";
                this.KeyU.FontFamily = new FontFamily("Symbol");
                this.KeyI.Content = "i";
                this.KeyI.FontFamily = new FontFamily("Symbol");
                this.KeyO.Content = "o";
                this.KeyO.FontFamily = new FontFamily("Symbol");
                this.KeyP.Content = "p";
                this.KeyP.FontFamily = new FontFamily("Symbol");
                this.KeyBracketL.Content = "[";
                this.KeyBracketR.Content = "]";
                this.KeyBackslash.Content = "\\";

                this.KeyA.Content = "a";
                this.KeyA.FontFamily = new FontFamily("Symbol");
                this.KeyS.Content = "s";
                this.KeyS.FontFamily = new FontFamily("Symbol");
                this.KeyD.Content = "d";
                this.KeyD.FontFamily = new FontFamily("Symbol");
                this.KeyF.Content = "f";
                this.KeyF.FontFamily = new FontFamily("Symbol");
                this.KeyG.Content = "g";
                this.KeyG.FontFamily = new FontFamily("Symbol");
                this.KeyH.Content = "h";
                this.KeyH.FontFamily = new FontFamily("Symbol");
                this.KeyJ.Content = "j";
                this.KeyJ.FontFamily = new FontFamily("Symbol");
                this.KeyK.Content = "k";
                this.KeyK.FontFamily = new FontFamily("Symbol");
                this.KeyL.Content = "l";
                this.KeyL.FontFamily = new FontFamily("Symbol");
                this.KeySemicolon.Content = ";";
                this.KeyQuotes.Content = "'";
                this.KeyEnter.Content = "Enter";

                this.KeyShiftLeft.Content = "Shift";
                this.KeyZ.Content = "z";
                this.KeyZ.FontFamily = new FontFamily("Symbol");
                this.KeyX.Content = "x";
                this.KeyX.FontFamily = new FontFamily("Symbol");
                this.KeyC.Content = "c";
                this.KeyC.FontFamily = new FontFamily("Symbol");
                this.KeyV.Content = "v";
                this.KeyV.FontFamily = new FontFamily("Symbol");
                this.KeyB.Content = "b";
                this.KeyB.FontFamily = new FontFamily("Symbol");
                this.KeyN.Content = "n";
                this.KeyN.FontFamily = new FontFamily("Symbol");
                this.KeyM.Content = "m";
                this.KeyM.FontFamily = new FontFamily("Symbol");
                this.KeyComma.Content = ",";
                this.KeyPoint.Content = ".";
                this.KeySlash.Content = "¾";
                this.KeySlash.FontFamily = new FontFamily("Symbol");



            }
            else if (this.shiftDown)
            {
                // Shift alone: upper-case letters and the US shifted symbols. The letter keys are
                // set back to Arial, which undoes the Symbol font left on them by either Ctrl
                // state.
                this.KeyTilde.Content = "~";
                this.Key1.Content = "!";
                this.Key1.FontFamily = new FontFamily("Arial");
                this.Key2.Content = "@";
                this.Key2.FontFamily = new FontFamily("Arial");
                this.Key3.Content = "#";
                this.Key3.FontFamily = new FontFamily("Arial");
                this.Key4.Content = "$";
                this.Key4.FontFamily = new FontFamily("Arial");
                this.Key5.Content = "%";
                this.Key5.FontFamily = new FontFamily("Arial");
                this.Key6.Content = "^";
                this.Key7.Content = "&";
                this.Key8.Content = "*";
                this.Key9.Content = "(";
                this.Key0.Content = ")";
                this.KeyMinus.Content = "_";
                this.KeyEqual.Content = "+";
                this.KeyBackspace.Content = "Backspace";

                this.KeyQ.Content = "Q";
                this.KeyQ.FontFamily = new FontFamily("Arial");
                this.KeyW.Content = "W";
                this.KeyW.FontFamily = new FontFamily("Arial");
                this.KeyE.Content = "E";
                this.KeyE.FontFamily = new FontFamily("Arial");
                this.KeyR.Content = "R";
                this.KeyR.FontFamily = new FontFamily("Arial");
                this.KeyT.Content = "T";
                this.KeyT.FontFamily = new FontFamily("Arial");
                this.KeyY.Content = "Y";
                this.KeyY.FontFamily = new FontFamily("Arial");
                this.KeyU.Content = "U";
                this.KeyU.FontFamily = new FontFamily("Arial");
                this.KeyI.Content = "I";
                this.KeyI.FontFamily = new FontFamily("Arial");
                this.KeyO.Content = "O";
                this.KeyO.FontFamily = new FontFamily("Arial");
                this.KeyP.Content = "P";
                this.KeyP.FontFamily = new FontFamily("Arial");
                this.KeyBracketL.Content = "{";
                this.KeyBracketR.Content = "}";
                this.KeyBackslash.Content = "|";

                this.KeyA.Content = "A";
                this.KeyA.FontFamily = new FontFamily("Arial");
                this.KeyS.Content = "S";
                this.KeyS.FontFamily = new FontFamily("Arial");
                this.KeyD.Content = "D";
                this.KeyD.FontFamily = new FontFamily("Arial");
                this.KeyF.Content = "F";
                this.KeyF.FontFamily = new FontFamily("Arial");
                this.KeyG.Content = "G";
                this.KeyG.FontFamily = new FontFamily("Arial");
                this.KeyH.Content = "H";
                this.KeyH.FontFamily = new FontFamily("Arial");
                this.KeyJ.Content = "J";
                this.KeyJ.FontFamily = new FontFamily("Arial");
                this.KeyK.Content = "K";
                this.KeyK.FontFamily = new FontFamily("Arial");
                this.KeyL.Content = "L";
                this.KeyL.FontFamily = new FontFamily("Arial");
                this.KeySemicolon.Content = ":";
                this.KeyQuotes.Content = "\"";
                this.KeyEnter.Content = "Enter";

                this.KeyShiftLeft.Content = "Shift";
                this.KeyZ.Content = "Z";
                this.KeyZ.FontFamily = new FontFamily("Arial");
                this.KeyX.Content = "X";
                this.KeyX.FontFamily = new FontFamily("Arial");
                this.KeyC.Content = "C";
                this.KeyC.FontFamily = new FontFamily("Arial");
                this.KeyV.Content = "V";
                this.KeyV.FontFamily = new FontFamily("Arial");
                this.KeyB.Content = "B";
                this.KeyB.FontFamily = new FontFamily("Arial");
                this.KeyN.Content = "N";
                this.KeyN.FontFamily = new FontFamily("Arial");
                this.KeyM.Content = "M";
                this.KeyM.FontFamily = new FontFamily("Arial");
                this.KeyComma.Content = "<";
                this.KeyPoint.Content = ">";
                this.KeySlash.Content = "?";
                this.KeySlash.FontFamily = new FontFamily("Arial");
                this.KeyShiftRight.Content = "Shift";

                this.KeyControlLeft.Content = "Ctrl";
                this.KeySpace.Content = "Space";
                this.KeyControlRight.Content = "Ctrl";
            }
        }


    }
}
