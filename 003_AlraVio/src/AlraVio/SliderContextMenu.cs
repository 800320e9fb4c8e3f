/*
 * Builds the right-click menu of a slider box with two working commands: send the box behind the
 * others through Box.SendToBack, and delete it through the box's FreeBox.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media.Imaging;

namespace AlraVio
{
    public class SliderContextMenu : ContextMenu
    {
        protected virtual WpfSliderBox ParentBox { get; set; }
        /// <summary>
        /// The items are instance fields, so each menu builds its own; a WPF MenuItem can sit in
        /// only one menu. Their icons load as absolute URIs under Tools.ResourcePath when the menu
        /// is constructed, so a path that does not form an absolute URI throws here.
        /// </summary>
        protected MenuItem ItemSendToBack = new MenuItem
        {
            Header = "Send to back",
            Icon = new Image { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "move_back.png", UriKind.Absolute)) }
        };

        protected MenuItem ItemAnchor = new MenuItem
        {
            Header = "Anchor",
            Icon = new Image { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "anchor16.png", UriKind.Absolute)) }
        };

        protected MenuItem ItemClose = new MenuItem
        {
            Header = "Delete slider box",
            Icon = new Image { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "close16.png", UriKind.Absolute)) }
        };

        protected Separator SeperatorReference = new Separator();
        protected Separator SeperatorChartType = new Separator();

        public SliderContextMenu(WpfSliderBox ib)
        {
            // Both click handlers act on ParentBox, so it is set before any item is wired.
            ParentBox = ib;

            ItemSendToBack.Click += new RoutedEventHandler(ItemSendToBack_Click);
            ItemClose.Click += new RoutedEventHandler(CloseItem_Click);

            Items.Add(ItemSendToBack);
            Items.Add(new Separator());
            Items.Add(ItemClose);

            Opened += new RoutedEventHandler(ImagePopupMenu_Opened);
        }

        private void ImagePopupMenu_Opened(object sender, RoutedEventArgs e) { SetCheckmarks();}
        public void SetCheckmarks() { }
        private void ItemSendToBack_Click(object sender, RoutedEventArgs e) { Box.SendToBack(ParentBox); }
        private void CloseItem_Click(object sender, RoutedEventArgs e) { ParentBox.FreeBox(); }
    }

}
