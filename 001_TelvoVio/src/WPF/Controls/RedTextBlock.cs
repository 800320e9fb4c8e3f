using System.Windows.Controls;

namespace WPF.Controls
{
    /// <summary>
    /// The caption text of a box tool box (e.g. "Unit", "Format" in MathToolBox).
    /// </summary>
    public class RedTextBlock : TextBlock
    {
    }
}
