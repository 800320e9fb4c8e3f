using System.Windows.Controls;

namespace WPF.Controls
{
    public class RedButton : Button
    {
    }
}
