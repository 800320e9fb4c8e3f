using System.Windows;

using System.Windows.Input;

namespace AlraVio
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
        }

        // These methods are referenced in XAML menu event, they allow access to the main window object
        // which is after the XAML menus are loaded. Otherwise the XAML menu event look for this class
        // for the event procedure.
        private void FileSave_Click(object sender, RoutedEventArgs e)
        {
            // MainWindow.Self must already be set when a XAML menu raises this event, or the call
            // fails.
            Alravio.MainWindow.Self.FileSave_Click(sender, e);
        }

        private void Help_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Alravio.MainWindow.Self.Help_MouseUp(sender, e);
        }
    }
}
