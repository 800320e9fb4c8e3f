using System.Windows;
using System.Windows.Media;

namespace WPF.Controls
{
    /// <summary>
    /// The colours of the program's window scheme (white, light, blue, dark) for the controls of
    /// this library. SetColors puts the mouse-over and pressed brushes into the application's
    /// resources, where RedRibbonButton and RedRibbonToggleButton take them from, so buttons
    /// already shown change colour too.
    /// </summary>
    public static class WindowColors
    {
        internal static readonly ComponentResourceKey MouseOverBackgroundKey = new ComponentResourceKey(typeof(WindowColors), "MouseOverBackground");
        internal static readonly ComponentResourceKey PressedBackgroundKey = new ComponentResourceKey(typeof(WindowColors), "PressedBackground");

        /// <summary>
        /// No control here draws the window background, foreground or border, so those three
        /// brushes are not used. Without a running application there are no resources to set.
        /// </summary>
        public static void SetColors(Brush background, Brush foreground, Brush mouseOverBackground, Brush pressedBackground, Brush borderBrush)
        {
            if (Application.Current == null) return;

            Application.Current.Resources[MouseOverBackgroundKey] = mouseOverBackground;
            Application.Current.Resources[PressedBackgroundKey] = pressedBackground;
        }
    }
}
