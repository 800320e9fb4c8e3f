using System.Windows.Controls;

namespace WPF.Controls
{
    /// <summary>
    /// A panel that wraps a box tool tray: MainWindow lists the tray and shows the panel.
    /// </summary>
    public class RedToolPanel : DockPanel
    {
        RedToolBarTray toolTray;

        public RedToolBarTray ToolTray
        {
            get { return toolTray; }
            set
            {
                Children.Remove(toolTray);
                toolTray = value;
                Children.Add(value);
            }
        }
    }
}
