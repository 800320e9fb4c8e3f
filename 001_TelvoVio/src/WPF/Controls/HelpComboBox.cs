using System.Windows.Controls;

namespace WPF.Controls
{
    /// <summary>
    /// The combo box of the box tool boxes (digit places, font name and size). Its help comes from
    /// the tool box's MouseUp handler, which opens the help page of the control clicked.
    /// </summary>
    public class HelpComboBox : ComboBox
    {
    }
}
