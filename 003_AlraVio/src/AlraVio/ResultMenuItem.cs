/*
 * Menu item carrying the display mode, submode, prefix and text that the result dialog's click
 * handlers read.
 */
using System.Windows.Controls;

namespace Alravio
{
    public class ResultMenuItem : MenuItem
    {
        public DisplayMode displayMode { get; set; }
        public DisplaySubMode displaySubMode { get; set; }
        public Prefix prefix { get; set; }
        public string text { get; set; }
    }
}
