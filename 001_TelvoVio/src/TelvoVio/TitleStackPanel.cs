using System.Windows.Controls;

namespace TelvoVio
{
    /// <summary>
    /// The title row of a settings panel.
    /// </summary>
    public class TitleStackPanel : StackPanel
    {
    }
}
