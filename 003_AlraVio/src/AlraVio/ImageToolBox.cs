using System.Windows;
using System.Windows.Media;
using WPF.Controls;

namespace Alravio
{
    /// <summary>
    /// The tool bar of an ImageBox, shown in the box tool tray while the image is the actual box:
    /// close, send to back and anchor, the same actions as the image's context menu. The anchor
    /// button is highlighted while the image is anchored in another box.
    /// </summary>
    public class ImageToolBox : RedToolBarTray
    {
        private readonly ImageBox imageBox;
        private readonly WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
        private readonly RedRibbonButton BtnClose = new RedRibbonButton() { Label = "Close", Focusable = false };
        private readonly RedRibbonButton BtnSendToBack = new RedRibbonButton() { Label = "Send to back", Focusable = false };
        private readonly RedRibbonButton BtnAnchor = new RedRibbonButton() { Label = "Anchor", Focusable = false };

        private bool _IsAnchored = false;

        /// <summary>
        /// The setter keeps the anchor button's background in step with the anchored state.
        /// </summary>
        public bool IsAnchored
        {
            get { return _IsAnchored; }
            set
            {
                _IsAnchored = value;
                BtnAnchor.Background = value ? MediaDye.CheckedBtnBackground : Brushes.Transparent;
            }
        }

        public ImageToolBox(ImageBox ib)
        {
            imageBox = ib;
            IsLocked = true;
            toolBar.IsOverflowButtonVisible = Visibility.Collapsed;

            BtnClose.ToolTip = new RedToolTip() { Title = "Close", Description = ToolTips.BoxCloseToolTip.Description };
            BtnSendToBack.ToolTip = new RedToolTip() { Title = "Send to back", Description = ToolTips.BoxSendToBackToolTip.Description };
            BtnAnchor.ToolTip = new RedToolTip() { Title = "Anchor", Description = ToolTips.AnchorDescription };

            BtnClose.Click += BtnClose_Click;
            BtnSendToBack.Click += BtnSendToBack_Click;
            BtnAnchor.Click += BtnAnchor_Click;

            toolBar.Items.Add(BtnClose);
            toolBar.Items.Add(BtnSendToBack);
            toolBar.Items.Add(BtnAnchor);
            ToolBars.Add(toolBar);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            imageBox.FreeBox();
        }

        private void BtnSendToBack_Click(object sender, RoutedEventArgs e)
        {
            Box.SendToBack(imageBox);
        }

        private void BtnAnchor_Click(object sender, RoutedEventArgs e)
        {
            imageBox.SetAnchor();
        }
    }
}
