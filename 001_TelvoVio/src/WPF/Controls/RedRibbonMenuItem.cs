using System.Windows.Controls.Ribbon;

namespace WPF.Controls
{
    /// <summary>
    /// A ribbon menu item; the function window tells it apart from its other menu entries by this
    /// type.
    /// </summary>
    public class RedRibbonMenuItem : RibbonMenuItem
    {
    }
}
