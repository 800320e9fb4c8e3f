using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alravio
{
    /// <summary>
    /// Interaction logic for StartWindow.xaml
    /// </summary>
    public partial class StartWindow : Window
    {
        public StartWindow()
        {
            InitializeComponent();
            TextBlockVersionString.Text = "Version: " + Global.version.ToString();
            TextBlockCopyright.Text = Global.CopyRight;
        }

        /// <summary>
        /// The splash has no title bar, and a press of any mouse button closes it.
        /// </summary>
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
