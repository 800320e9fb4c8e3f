/*
 * Holds shared WPF colors and brushes for toolbars, panels and borders as static fields, and picks
 * a toolbar border color from the saved ToolbarColor setting. Setting ToolbarBackColor stores the
 * brush, raises ToolbarBackgroundChanged and copies the brush to
 * TelvoVio.PipeMonitorBase.PanelBrush, so subscribers and that panel brush follow each assignment.
 */
using System.Windows.Media;

using Color = System.Windows.Media.Color;

namespace Alravio
{
    public static class Dye
    {
        /// <summary>
        /// Reads the setting on each get, so a changed setting shows on the next read; "White" and
        /// any unknown value both give BorderForSolidWhite, "Light" gives the old-white border and
        /// "Blue" the gradient border.
        /// </summary>
        public static Color BorderForToolbarColor
        {
            get
            {
                switch (NorbeNo.Properties.Settings.Default.ToolbarColor)
                {
                    case "White":
                        return BorderForSolidWhite;
                    case "Light":
                        return BorderForSolidOldWhite;
                    case "Blue":
                        return BorderForBlueGradient;
                    default:
                        return BorderForSolidWhite;
                }
            }
        }

        private static Brush _toolbarBackColor;
        public static Brush ToolbarBackColor
        {
            get => _toolbarBackColor;
            set
            {
                _toolbarBackColor = value;
                // Sender is null because the property is static, and the event fires on every set,
                // even when the same brush is assigned again.
                OnToolbarBackgroundChanged(null, new ToolbarChangeEventArgs { ToolbarBrush = _toolbarBackColor });
            }
        }

        public static event ToolbarBackgroundChangedEventHandler ToolbarBackgroundChanged;
        public delegate void ToolbarBackgroundChangedEventHandler(object sender, ToolbarChangeEventArgs e);

        public static void OnToolbarBackgroundChanged(object sender, ToolbarChangeEventArgs e)
        {
            // Subscribers run before PanelBrush is updated; with no handler attached the invoke is
            // skipped but PanelBrush is still set.
            ToolbarBackgroundChanged?.Invoke(sender, e);
            TelvoVio.PipeMonitorBase.PanelBrush = e.ToolbarBrush;
        }

        public static Brush ActivFrameColor = Brushes.DarkGray;

        public static Brush FunctionPanelBackground = Brushes.White;
        public static Brush PanelDockColor = Brushes.LightBlue;

        public static Color BoxBackgroundColor = Colors.Transparent;
        public static Brush BoxBackground = Brushes.Transparent;

        public static Color ToolBarSolidDark = Color.FromRgb(45, 45, 46);
        /// <summary>
        /// Built once from ToolBarSolidDark when the class initializes, so reassigning that Color
        /// field later leaves this brush unchanged; the same holds for the other brushes built from
        /// colors below.
        /// </summary>
        public static Brush ToolBarDarkBrush = new SolidColorBrush(ToolBarSolidDark);
        public static Color BorderForSolidDark = Color.FromRgb(0, 0, 0);

        public static Color ToolBarSolidOldWhite = Color.FromRgb(244, 245, 246);
        public static Brush ToolBarOldWhiteBrush = new SolidColorBrush(ToolBarSolidOldWhite);
        public static Color BorderForSolidOldWhite = Color.FromRgb(212, 212, 212);
        public static Brush BorderForOldWhiteBrush = new SolidColorBrush(BorderForSolidOldWhite);

        public static Color ToolBarSolidWhite = Color.FromRgb(255, 255, 255);
        public static Brush ToolBarWhiteBrush = new SolidColorBrush(ToolBarSolidWhite);
        public static Color BorderForSolidWhite = Color.FromRgb(220, 220, 220);

        public static Color toolBarStartColor = Color.FromRgb(232, 244, 255);
        public static Color toolBarEndColor = Color.FromRgb(190, 220, 235);
        /// <summary>
        /// Both points sit at x 0.5, so the gradient runs straight from top (start color) to bottom
        /// (end color).
        /// </summary>
        public static Brush BlueGradientColorBrush = new LinearGradientBrush(
            toolBarStartColor,
            toolBarEndColor,
            new System.Windows.Point(0.5, 0.0),
            new System.Windows.Point(0.5, 1.0));
        public static Color BorderForBlueGradient = Color.FromRgb(192, 192, 192);

        public static Color BoxToolTrayColor = Colors.White;
        public static Brush BoxToolTrayBrush = Brushes.White;
    }
}
