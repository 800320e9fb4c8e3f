/*
 * Small WPF helper types: each menu item subclass carries one enum value (display mode, date-time
 * sub mode, prefix or tool tray view), and IconWidth holds a width that notifies bindings when it
 * changes.
 */
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Controls.Ribbon;

namespace Alravio
{
    public class DisplayModeMenuItem : RibbonMenuItem
    {
        public DisplayMode DisplayMode { get; set; }
    }

    public class DateTimeMenuItem : RibbonMenuItem
    {
        public DisplaySubMode DisplaySubMode { get; set; }
    }

    public class PrefixMenuItem : RibbonMenuItem
    {
        public Prefix PrefixName { get; set; }
    }

    public class ToolBoxVisionMenuItem : MenuItem
    {
        public ToolTrayView ToolTrayView { get; set; }
    }

    public class IconWidth : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void ValueChanged(string property) { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(property)); } }

        int width;

        public int Width
        {
            get { return width; }
            set
            {
                // An equal value returns early, so PropertyChanged fires only on a real change.
                if (width == value) return;
                width = value;
                ValueChanged("Width");
            }
        }
    }
}
