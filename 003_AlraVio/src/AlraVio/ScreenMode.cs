/*
 * Defines the screen modes, with Classic marked as the default value, and a WPF menu item that
 * carries one mode.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Alravio
{
    [DefaultValue(ScreenMode.Classic)]
    public enum ScreenMode
    {
        Nil = 0,
        Classic = 1,
        Small = 2,
        Medium = 3,
        Large = 4
    }

    public class ScreenModeMenuItem : MenuItem
    {
        public ScreenMode ScreenMode { get; set; }
    }
}
