/*
 * Builds the WPF tool bar tray shown on a data table box. The tray holds a locked, transparent
 * tool bar with close and send-to-back buttons, the box's file name and a "Use selection" check
 * box. Both buttons call back into the box given to the constructor. The name block and check box
 * are public fields, so other code can change the name or read the check state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPF.Controls;

namespace AlraVio
{
    public class DbTableToolBar : ToolBarTray
    {
        DBTableBox dbBox;
        private WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
        private WPF.Controls.ToolBar toolBarSettings = new WPF.Controls.ToolBar();
        private WPF.Controls.ToolBar toolBarOptions = new WPF.Controls.ToolBar();
        private Button CloseButton = new Button();
        private Button SendToBackButton = new Button();
        private Separator seperator1 = new Separator();
        public TextBlock NameBlock = new TextBlock();
        private Separator seperator2 = new Separator();
        public CheckBox CheckUseSelection = new CheckBox();

        public DbTableToolBar(DBTableBox dbTableBox)
        {
            dbBox = dbTableBox;
            Background = Brushes.Transparent;
            ToolBars.Add(toolBar);
            ToolBarTray.SetIsLocked(toolBar, true);
            toolBar.Background = new SolidColorBrush(Colors.Transparent);
            toolBar.IsOverflowButtonVisible = Visibility.Visible;
            CloseButton.Content = Tools.CloneImage(Global.window.ImageClose);
            CloseButton.ToolTip = ToolTips.BoxCloseToolTip;
            CloseButton.Click += ButtonClose_Click;
            toolBar.Items.Add(CloseButton);
            // The close button and the name block never overflow, so they stay on the bar when it
            // is narrow. The send-to-back button and the check box may move into the overflow
            // menu, whose button is made visible above.
            System.Windows.Controls.ToolBar.SetOverflowMode(CloseButton, OverflowMode.Never);

            SendToBackButton.Content = Tools.CloneImage(Global.window.ImageSendToBack);
            SendToBackButton.ToolTip = ToolTips.BoxSendToBackToolTip;
            SendToBackButton.Click += ButtonSendToBack_Click;
            toolBar.Items.Add(SendToBackButton);

            toolBar.Items.Add(seperator1);

            NameBlock = new TextBlock();
            NameBlock.FontSize = 13;
            // The leading space pads the file name away from the separator before it.
            NameBlock.Text = " " + dbBox.fileName;
            toolBar.Items.Add(NameBlock);

            toolBar.Items.Add(seperator2);

            System.Windows.Controls.ToolBar.SetOverflowMode(NameBlock, OverflowMode.Never);

            CheckUseSelection.Content = "Use selection";
            // The negative top margin is matched by the bottom margin, so the check box moves up
            // two pixels and keeps its total height.
            CheckUseSelection.Margin = new Thickness(0, -2, 0, 2);
            CheckUseSelection.FontSize = 12;
            toolBar.Items.Add(CheckUseSelection);

        }

        private void ButtonSendToBack_Click(object sender, RoutedEventArgs e)
        {
            dbBox.SendToBack();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            dbBox.FreeBox();
        }
    }
}
