/*
 * Turns a floating number-pad window into a source of simulated key presses for the math box that
 * has focus. Each button click is mapped by its control name to a character, a key code and
 * modifiers, and these are raised through the VirtualKeyboard events, with Escape always sent
 * first. While the window is active, the math box it takes from MathBox is told to hold its pseudo
 * focus, and it is released on deactivation. Moving or resizing the window writes its bounds into
 * Global.numPadRect and the application settings, and the constructor and SetPosition read them
 * back.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using VKeyboard;
using System.Linq;

namespace Alravio
{
    public partial class WindowNumberKeys : Window
    {
        /// <summary>
        /// Owner window; it is refocused and notified when the pad closes, and its bounds supply
        /// the default position.
        /// </summary>
        MainWindow mainWindow = null;
        /// <summary>
        /// Math box that was given pseudo focus on the last activation, kept so Deactivated
        /// releases that same box; null until the first activation finds an active box.
        /// </summary>
        MathBox mathBox = null;

        /// <summary>
        /// Starts at 16 and is recomputed on every resize as Height / 14, so a 280 px tall pad
        /// gives 20.
        /// </summary>
        double fontSize = 16;

        public WindowNumberKeys(MainWindow mw)
        {
            InitializeComponent();

            mainWindow = mw;
            // Every handler is attached here, so settings persistence and focus handling start as
            // soon as the window exists.
            Closed += WindowNumberKeys_Closed;
            MouseLeftButtonDown += WindowNumberKeys_MouseLeftButtonDown;
            SizeChanged += WindowNumberKeys_SizeChanged;
            Activated += WindowNumberKeys_Activated;
            Deactivated += WindowNumberKeys_Deactivated;
            LocationChanged += WindowNumberKeys_LocationChanged;

            IsTabStop = false;

            // The captions of these three keys are assigned as single characters in code.
            KeyNewLine.Content = '¿';
            KeySpace.Content  = '®';
            KeyBack.Content = '¬';
            
            InitFontSize();

            // A zero coordinate counts as nothing saved, so the saved width and height are applied
            // only when the matching saved position is nonzero.
            if (Global.numPadRect.X != 0)
            {
                Width = Global.numPadRect.Width;
            }

            if (Global.numPadRect.Y != 0)
            {
                Height = Global.numPadRect.Height;
            }
        }

        private void WindowNumberKeys_Deactivated(object sender, EventArgs e)
        {
            if (mathBox != null)
            {
                mathBox.HoldPreudoFocus = false;
            }
        }

        private void WindowNumberKeys_Activated(object sender, EventArgs e)
        {
            if (MathBox.ActiveMathBox != null)
            {
                mathBox = MathBox.ActualMathBox;
                mathBox.HoldPreudoFocus = true;
                // Refresh redraws the box so the held focus shows at once, even though the
                // keyboard focus is now in this window.
                mathBox.Refresh();
            }
        }

        private void WindowNumberKeys_LocationChanged(object sender, EventArgs e)
        {
            // Left and Top are truncated to integers before they are stored and persisted.
            Global.numPadRect.X = (int) Left;
            Global.numPadRect.Y = (int) Top;

            NorbeNo.Properties.Settings.Default.NumberPadLocation = Global.numPadRect.Location;
        }

        private void WindowNumberKeys_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            fontSize = Height / 14;
            InitFontSize();
            Global.numPadRect.Width = (int)Width;
            Global.numPadRect.Height = (int)Height;

            NorbeNo.Properties.Settings.Default.NumberPadSize = Global.numPadRect.Size;
        }

        private void WindowNumberKeys_Closed(object sender, EventArgs e)
        {
            // Focus goes back to the owner before it is told the pad is gone, so typing continues
            // in the main window.
            if (mainWindow.Focusable) mainWindow.Focus();
            // The owner's reference is cleared first, so ClosedNumberPad sees the pad as already
            // closed.
            mainWindow.numberKeypad = null;
            mainWindow.ClosedNumberPad();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void WindowNumberKeys_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void InitFontSize()
        {
            Key1.FontSize = fontSize;
            Key2.FontSize = fontSize;
            Key3.FontSize = fontSize;
            Key4.FontSize = fontSize;
            Key5.FontSize = fontSize;
            Key6.FontSize = fontSize;
            Key7.FontSize = fontSize;
            Key8.FontSize = fontSize;
            Key9.FontSize = fontSize;
            Key0.FontSize = fontSize;

            KeySub.FontSize = fontSize;
            KeyAdd.FontSize = fontSize;
            KeyMul.FontSize = fontSize;
            KeyDiv.FontSize = fontSize;

            KeyBack.FontSize = fontSize;
            KeyNewLine.FontSize = fontSize;
            KeySpace.FontSize = fontSize;
            KeyEnter.FontSize = fontSize;

            KeyEqual.FontSize = fontSize;
            KeyDecimal.FontSize = fontSize;
        }

        public void SetPosition(double x, double y)
        {
            if (x <= 0)
            {
                // A value of zero or less means the caller gave no position: use the saved X, or
                // else place the pad 200 px left of the main window's right edge, so Left 100 and
                // Width 800 give 700.
                if (Global.numPadRect.X != 0) x = Global.numPadRect.X;
                else x = (mainWindow.Left + mainWindow.Width - 200);
            }
            // Clamp so the right edge stays inside the primary screen's working area, whatever
            // monitor the owner is on.
            x = Math.Min(x, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - Width);
            if (y <= 0)
            {
                // With no Y given, use the saved Y, or else put the pad's midline at the main
                // window's bottom edge, capped so it stays on screen.
                if (Global.numPadRect.Y != 0) y = Global.numPadRect.Y;
                else y = (int)Math.Min(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - Height, (Global.window.Top + Global.window.Height - Height / 2));
            }
            y = (int)Math.Min(y, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - Height);
            // The left edge is floored at 0 because the width clamp can go negative on a narrow
            // screen.
            Left = (int)Math.Max(0, x);
            Top = y;
            // Stored so a later call that passes zero reuses this spot.
            Global.numPadRect.X = (int)x;
            Global.numPadRect.Y = (int)y;
        }

        private void ButtonKey_Click(object sender, RoutedEventArgs e)
        {
            if (MathBox.ActiveMathBox != null)
            {
                char ch = '\0';
                Key key = Key.None;
                ModifierKeys shiftCtrl = ModifierKeys.None;                
                GetKeyCodes((Button)sender, ref ch, ref shiftCtrl, ref key);

                // The static flags are set before the events fire, so handlers that read them see
                // the same modifiers as the event arguments.
                VirtualKeyboard.IsControl = (shiftCtrl & ModifierKeys.Control) != 0;
                VirtualKeyboard.IsShift = (shiftCtrl & ModifierKeys.Shift) != 0;
                // An Escape press with no modifiers is sent before every key.
                VirtualKeyboard.OnVirtualKeyboardClick(this, new VirtualKeyboardEventArgs()
                {
                    key = Key.Escape, keychar = '\0', control = false, shift = false
                });
                VirtualKeyboard.OnVirtualKeyboardClick(this, new VirtualKeyboardEventArgs()
                {
                    key = key, keychar = ch, control = (shiftCtrl & ModifierKeys.Control) != 0, shift = (shiftCtrl & ModifierKeys.Shift) != 0
                });
            }
        }

        private void GetKeyCodes(Button btn, ref char ch, ref ModifierKeys shiftCtrl, ref Key key)
        {
            // Names that match no case leave the caller's defaults unchanged: '\0', Key.None and
            // no modifiers.
            switch (btn.Name)
            {
                case "Key1": ch = '1'; key = Key.D1; break;
                case "Key2": ch = '2'; key = Key.D2; break;
                case "Key3": ch = '3'; key = Key.D3; break;
                case "Key4": ch = '4'; key = Key.D4; break;
                case "Key5": ch = '5'; key = Key.D5; break;
                case "Key6": ch = '6'; key = Key.D6; break;
                case "Key7": ch = '7'; key = Key.D7; break;
                case "Key8": ch = '8'; key = Key.D8; break;
                case "Key9": ch = '9'; key = Key.D9; break;
                case "Key0": ch = '0'; key = Key.D0; break;

                case "KeyDiv": ch = '/'; key = Key.Divide; break;
                case "KeyMul": ch = '*'; key = Key.Multiply; break;
                case "KeySub": ch = '-'; key = Key.Subtract; break;
                case "KeyAdd": ch = '+'; key = Key.Add; break;

                // Enter and NewLine both send Return with '\r'; only the modifier differs, Control
                // for Enter and Shift for NewLine, so receivers must tell them apart by it.
                case "KeyEnter": ch = '\r'; key = Key.Return; shiftCtrl = ModifierKeys.Control; break;
                case "KeySpace": ch =  ' '; key = Key.Space; break;
                case "KeyDecimal": ch = '.'; key = Key.Decimal; break;
                case "KeyNewLine": ch = '\r'; key = Key.Return; shiftCtrl = ModifierKeys.Shift; break;
                case "KeyBack": ch = '\b'; key = Key.Back; break;

                // '=' is sent as OemPlus, the key that carries '=' unshifted on a US layout.
                case "KeyEqual": ch = '='; key = Key.OemPlus; break;
            }
        }
    }
}
