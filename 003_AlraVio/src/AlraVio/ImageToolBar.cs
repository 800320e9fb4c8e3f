/*
 * Provides a WPF toolbar tray holding one locked, transparent toolbar with close, send-to-back and
 * copy buttons for an ImageBox. In every version except Free, it also holds original-size and
 * maintain-ratio check boxes separated by a blank TextBlock. The wired click handlers call
 * straight into the box, and the tray keeps no state beyond that reference. Icons are cloned from
 * images on Global.window, so every toolbar gets its own elements. buttonSize and buttonRatio are
 * public, so outside code can read or set their checked state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPF.Controls;



namespace Alravio
    {
    public class ImageToolBar : ToolBarTray  
        {      
        private ImageBox imageBox;    
        private WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
        public CheckBox buttonSize = new CheckBox();
        public CheckBox buttonRatio = new CheckBox();
        private Button buttonClose = new Button();
        private Button buttonSendToBack = new Button();
        private Button buttonCopy = new Button();    
        private TextBlock tb1 = new TextBlock();      

        /// <summary>
        /// Leaves imageBox unset and the tray empty; only the other constructor builds the toolbar.
        /// </summary>
        public ImageToolBar()
            {                
            }

        public ImageToolBar(ImageBox ib)
            {            
            imageBox = ib;

            Background = Brushes.Transparent;
            toolBar.Background = new SolidColorBrush(Colors.Transparent);
            toolBar.IsThumbVisible = Visibility.Collapsed;
            
            ToolBars.Add(toolBar);

            IsLocked = true;

            // A WPF element can have only one visual parent, so the window's shared icon is cloned
            // for each button.
            buttonClose.Content = Tools.CloneImage(Global.window.ImageClose);
            buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
            buttonClose.Click += new RoutedEventHandler(buttonClose_Click);
            // Not focusable, so clicking a button does not take keyboard focus.
            buttonClose.Focusable = false;

            buttonSendToBack.Content = Tools.CloneImage(Global.window.ImageSendToBack);
            buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
            buttonSendToBack.Click += new RoutedEventHandler(buttonSendToBack_Click);
            buttonSendToBack.Focusable = false;

            buttonCopy.Content = Tools.CloneImage(Global.window.ImageCopy);
            buttonCopy.ToolTip = ToolTips.ImageCopyToolTip;
            buttonCopy.Click += new RoutedEventHandler(buttonCopy_Click);
            buttonCopy.Focusable = false;
            

            buttonSize.Content = Tools.CloneImage(Global.window.ImageSize);
            // Clone gives each check box its own brush instead of sharing the static instance.
            buttonSize.BorderBrush = MainWindow.toolBoxActivFrameColor.Clone();
            buttonSize.ToolTip = ToolTips.ImageOriginalSizeToolTip;
            buttonSize.Click += new RoutedEventHandler(buttonSize_Click);
            buttonSize.Focusable = false;

            // A single space, used as a small gap between the size and ratio check boxes.
            tb1.Text = " ";

            buttonRatio.Content = Tools.CloneImage(Global.window.ImageRatio);
            buttonRatio.BorderBrush = MainWindow.toolBoxActivFrameColor.Clone();
            buttonRatio.ToolTip = ToolTips.ImageMaintainRatioToolTip;
            buttonRatio.Click += new RoutedEventHandler(buttonRatio_Click);
            buttonRatio.Focusable = false;
            
            toolBar.Items.Add(buttonClose);
            toolBar.Items.Add(buttonSendToBack);                 
            toolBar.Items.Add(buttonCopy);
            // Unlike the popup menu's test of the ImageResize bit, this checks only that the
            // version is not exactly Free.
            if( Global.versionCtrl != VersionsControl.Free)
                {               
                toolBar.Items.Add(buttonSize); 
                toolBar.Items.Add(tb1);    
                toolBar.Items.Add(buttonRatio);              
                }         
            }
        
        private void buttonHide_Click(object sender, RoutedEventArgs e)
            {
            MainWindow.HideBoxToolBar(imageBox);
            }

            
        private void buttonSendToBack_Click(object sender, RoutedEventArgs e)
            {
            imageBox.SendToBack();
            }

        private void buttonCopy_Click(object sender, RoutedEventArgs e)
            {
            // Uses the WinForms clipboard from WPF code, the same call the popup menu makes.
            System.Windows.Forms.Clipboard.SetImage(imageBox.image);
            }          
            
            
        private void buttonSize_Click(object sender, RoutedEventArgs e)
            {
            // Sets only true; the check box's own toggled state is not read here.
            imageBox.IsOriginalSize = true;
            }

        private void buttonRatio_Click(object sender, RoutedEventArgs e)
            {
            // IsChecked is a nullable bool, so "== true" maps both unchecked and indeterminate
            // (null) to false.
            imageBox.IsMaintainRatio = buttonRatio.IsChecked == true;
            }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
            {
            imageBox.FreeBox();
            }
        }
    }
