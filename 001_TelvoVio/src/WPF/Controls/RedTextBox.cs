using System.Windows.Controls;

namespace WPF.Controls
{
    /// <summary>
    /// The text entry field of a box tool box (unit, result format, label text, rotation angle,
    /// slider reference). Not the worksheet text box of the program, which has the same name in
    /// the program's own namespace.
    /// </summary>
    public class RedTextBox : TextBox
    {
    }
}
