using NorbeNo.Properties;
using System.Windows;
using System.Windows.Controls;

namespace VKeyboard
{
    /// <summary>
    /// Interaction logic for VirtualKeyboard.xaml
    /// </summary>
    public partial class VirtualKeyboard : Window
    {
    }

}
