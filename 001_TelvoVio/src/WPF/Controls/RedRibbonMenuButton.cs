/*
 * Declares a ribbon menu button that adds no members or behaviour of its own.
 */
using System.Windows.Controls.Ribbon;

namespace WPF.Controls
{
    public class RedRibbonMenuButton : RibbonMenuButton
    {
    }
}
