using System.Windows.Controls;

namespace WPF.Controls
{
    /// <summary>
    /// The tool bar tray every box tool box derives from and has as its XAML root (MathToolBox,
    /// EditToolBox, SliderToolBox, ClassToolBox, LabelToolBox, ChartToolBox, ExcelToolBox); the
    /// main window keeps them in one list and shows the one of the active box.
    /// </summary>
    public class RedToolBarTray : ToolBarTray
    {
    }
}
