using System;
using System.Windows;

namespace Alravio
{
    public partial class WindowInfo : Window
    {
        public WindowInfo()
        {
            InitializeComponent();
            Closed += WindowInfo_Closed;
            WindowStyle = WindowStyle.ToolWindow;
        }
        public WindowInfo(bool cancelBtn)
        {
            InitializeComponent();
            ButtonCancel.Visibility = Visibility.Visible;
            Closed += WindowInfo_Closed;
        }

        private void WindowInfo_Closed(object sender, EventArgs e)
        {
            // Global.window may be null here, so it is checked before its reference is cleared.
            if (Global.window != null) Global.window.wi = null;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void InitTitle()
        {
            // Assigning replaces any earlier text, so calling InitTitle again starts the message
            // over.
            TextBlockInfo.Text = "AlvaDex Calculator\n";
            TextBlockInfo.Text += "Version: " + Global.version.ToString() + "\n\n";
            TextBlockInfo.Text += "Copyright: 2017 - AlvaDex Software\n\n";
        }
        
        public void InitTitle(string msgText)
        {
            // The base title is written first because it replaces the text; msgText is then
            // appended after it.
            InitTitle();
            TextBlockInfo.Text += msgText;
        }
    }
}
