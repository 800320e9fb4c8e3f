using System;
using System.Linq;
using System.Text;
using System.Windows.Media;

namespace TelvoVio
{
    public static class MediaDye
    {

        public static Color ColorFromInt(int colorValue)
        {
            // BitConverter yields the bytes in machine order, so on little-endian hardware index 0
            // is the lowest byte; 0x80FF0000 therefore gives A=0x80, R=0xFF, G=0, B=0.
            byte[] colorBytes = BitConverter.GetBytes(colorValue);
            return Color.FromArgb(colorBytes[3], colorBytes[2], colorBytes[1], colorBytes[0]);
        }

        public static Brush BrushFromInt(int colorValue)
        {
            return new SolidColorBrush(ColorFromInt(colorValue));
        }

        public static int ColorToInt(Color color)
        {
            // Inverse of ColorFromInt: bytes are laid out B, G, R, A so that
            // ColorToInt(ColorFromInt(v)) returns v on the same byte order.
            return BitConverter.ToInt32(new byte[4] { color.B, color.G ,color.R, color.A}, 0);
        }

        public static int BrushToInt(SolidColorBrush brush)
        {
            return ColorToInt(brush.Color);
        }

        public static Color GridColor { get; } = Color.FromArgb(255, 232, 232, 238);
        public static Color HalColor { get; } = Color.FromArgb(255, 20, 80, 160);
        public static Color RemColor { get; } = Color.FromArgb(255, 120, 180, 40);
        public static Color UserColor { get; } = Color.FromArgb(255, 0, 0, 0);

        public static Brush HalBrush { get; } = new SolidColorBrush(Color.FromArgb(255, 20, 80, 160));
        public static Brush EscBrush { get; } = new SolidColorBrush(Color.FromArgb(255, 200, 80, 0));

        public static Brush RemBrush { get; } = new SolidColorBrush(RemColor);

        public static Brush UserBrush { get; } = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        /// <summary>
        /// Alpha 64 keeps content under the selection visible.
        /// </summary>
        public static Brush SelectionBrush { get; } = new SolidColorBrush(Color.FromArgb(64, 128, 160, 192));

        /// <summary>
        /// White with alpha 0, so box backgrounds are fully transparent by default.
        /// </summary>
        public static Brush BoxBackgound { get; } = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));


        /// <summary>
        /// This is a mutable field that is read when CheckedBtnBackground is created, so changing
        /// it later does not alter that brush.
        /// </summary>
        public static Color CheckedBtnColor = Color.FromArgb(255, 183, 215, 248);

        /// <summary>
        /// light blue
        /// </summary>
        public static Brush CheckedBtnBackground { get; } = new SolidColorBrush(CheckedBtnColor);

        /// <summary>
        /// transparent
        /// </summary>
        public static Brush CheckedBtnBorderBrush { get; } = Brushes.Transparent;


        /// <summary>
        /// almost white blue
        /// </summary>
        public static Color MouseOverBackgroundColor { get; } = Color.FromArgb(255, 212, 230, 247);

        /// <summary>
        /// almost white blue
        /// </summary>
        public static Brush MouseOverBackgroundBrush { get; } = new SolidColorBrush(MouseOverBackgroundColor);

        /// <summary>
        /// almost white blue
        /// </summary>
        public static Color MouseOverBorderColor { get; } = MouseOverBackgroundColor;

        /// <summary>
        /// almost white blue
        /// </summary>
        public static Brush MouseOverBorderBrush { get; } = new SolidColorBrush(MouseOverBorderColor);


        /// <summary>
        /// ligth blue
        /// </summary>
        public static Color PressedBtnColor { get; } = Color.FromArgb(255, 183, 215, 248);

        /// <summary>
        /// ligth blue
        /// </summary>
        public static Brush PressedBtnBrush { get; } = new SolidColorBrush(PressedBtnColor);

        /// <summary>
        /// ligth blue
        /// </summary>
        public static Brush PressedBorderBrush { get; } = new SolidColorBrush(PressedBtnColor);

        /// <summary>
        /// gradient from white to dark white
        /// </summary>
        public static Brush ComboBackground { get; } = new LinearGradientBrush(Color.FromRgb(240, 240, 240), Color.FromRgb(229, 229, 229), 0);

        /// <summary>
        /// gray
        /// </summary>
        public static Brush ComboBorderBrush { get; } = new SolidColorBrush(Color.FromRgb(172, 172, 172));

        /// <summary>
        /// dark blue
        /// </summary>

        public static Color StartPageColor { get; } = Color.FromArgb(255, 0, 102, 170);
        public static Brush StartColorBrush { get; } = new SolidColorBrush(StartPageColor);


        /// <summary>
        /// gray, for controls that the free edition greys out
        /// </summary>
        public static Brush DisabledForegroundBrush { get; } = new SolidColorBrush(Color.FromRgb(160, 160, 160));

        /// <summary>
        /// the window colour schemes: white, light, blue and dark
        /// </summary>
        public static Color WindowWhiteOver { get; } = Color.FromArgb(255, 232, 239, 247);
        public static Color WindowWhitePressed { get; } = Color.FromArgb(255, 201, 224, 247);
        public static Color WindowLight { get; } = Color.FromArgb(255, 223, 233, 245);
        public static Color WindowLightOver { get; } = Color.FromArgb(255, 252, 242, 200);
        public static Color WindowLightPressed { get; } = Color.FromArgb(255, 250, 220, 150);
        public static Brush WindowLightBrush { get; } = new SolidColorBrush(WindowLight);
        public static Color WindowLightTool { get; } = Color.FromArgb(255, 240, 244, 250);
        public static Brush WindowLightToolBrush { get; } = new SolidColorBrush(WindowLightTool);
        public static Color WindowBlue { get; } = Color.FromArgb(255, 43, 87, 154);
        public static Color WindowDark { get; } = Color.FromArgb(255, 60, 60, 60);
        public static Color WindowDarkOver { get; } = Color.FromArgb(255, 90, 90, 90);
        public static Color WindowDarkPressed { get; } = Color.FromArgb(255, 120, 120, 120);

        /// <summary>
        /// light blue, behind a checked menu item
        /// </summary>
        public static Brush CheckedMenuBackground { get; } = new SolidColorBrush(CheckedBtnColor);

        /// <summary>
        /// almost white
        /// </summary>
        public static Brush ToolTipBackcolor { get; } = new SolidColorBrush(Color.FromRgb(250, 250, 250));

        /// <summary>
        /// dark green, for the prefix letters of a result
        /// </summary>
        public static Brush PrefixBrush { get; } = new SolidColorBrush(Color.FromRgb(0, 128, 64));

        /// <summary>
        /// the grid cursor: black in insert mode, red in override mode
        /// </summary>
        public static Brush InsertCursorBrush { get; } = Brushes.Black;
        public static Brush OverrideCursorBrush { get; } = Brushes.Red;
    }
}
