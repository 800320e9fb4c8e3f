/*
 * Builds the right-click menu for one image box and turns each menu command into a call on that
 * box. The constructor stores the box, attaches a click handler to each item, then adds the items
 * in display order with separators between the groups. The size, ratio, anchor and delete commands
 * call members of ParentBox. Send to back goes through the static Box.SendToBack with the box as
 * its argument. The menu changes no layout itself; the box or Box does the work.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Printing;

namespace Alravio
{
    public class ImageContextMenu : ContextMenu
    {
        /// <summary>
        /// The image box every command acts on, set once by the constructor.
        /// </summary>
        protected virtual ImageBox ParentBox { get; set; }

        /// <summary>
        /// Built by a field initializer, so each menu instance gets its own items. The icon is
        /// loaded when the menu is constructed, and Tools.ResourcePath plus the file name must form
        /// an absolute URI, or the Uri constructor throws.
        /// </summary>
        protected WPF.Controls.XMenuItem ItemSize = new WPF.Controls.XMenuItem()
        {
            Header = "Original size", Icon = new Image() { Source =
            BitmapFrame.Create(new Uri(Tools.ResourcePath + "move_back.png", UriKind.Absolute)) },
            IsAutoVersion = false, HideFreeware = true,
        };

        protected WPF.Controls.XMenuItem ItemRatio = new WPF.Controls.XMenuItem()
        {
            Header = "Original ratio", Icon = new Image() { Source =
            BitmapFrame.Create(new Uri(Tools.ResourcePath + "move_back.png", UriKind.Absolute)) },
            IsAutoVersion = false, HideFreeware = true,
        };

        protected MenuItem ItemSendToBack = new MenuItem()
        {
            Header = "Send to back",
            Icon = new Image() { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "move_back.png", UriKind.Absolute)) }
        };

        protected MenuItem ItemAnchor = new MenuItem()
        {
            Header = "Anchor",
            Icon = new Image() { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "anchor16.png", UriKind.Absolute)) }
        };

        protected MenuItem ItemClose = new MenuItem()
        {
            Header = "Delete image box",
            Icon = new Image() { Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "close16.png", UriKind.Absolute)) }
        };

        protected Separator SeperatorReference = new Separator();

        protected Separator SeperatorChartType = new Separator();

        /// <summary>
        /// Handlers are attached before the items are added. The order of the Items.Add calls is
        /// the order shown on screen.
        /// </summary>
        public ImageContextMenu(ImageBox ib)
        {
            ParentBox = ib;

            ItemSize.Click += new RoutedEventHandler(ItemSize_Click);
            ItemRatio.Click += new RoutedEventHandler(ItemRatio_Click);
            ItemAnchor.Click += new RoutedEventHandler(ItemAnchor_Click);
            ItemSendToBack.Click += new RoutedEventHandler(ItemSendToBack_Click);
            ItemClose.Click += new RoutedEventHandler(CloseItem_Click);

            Items.Add(ItemSize);
            Items.Add(ItemRatio);
            Items.Add(new Separator());
            Items.Add(ItemAnchor);
            Items.Add(ItemSendToBack);
            Items.Add(new Separator());
            Items.Add(ItemClose);

            Opened += ImagePopupMenu_Opened;
        }

        private void ItemRatio_Click(object sender, RoutedEventArgs e)
        {
            // Only sets the box's flag; any resizing is left to the box.
            ParentBox.IsMaintainRatio = true;
        }

        private void ItemSize_Click(object sender, RoutedEventArgs e)
        {
            // Like the ratio command, this sets a flag and leaves applying it to the box.
            ParentBox.IsOriginalSize = true;
        }

        private void ImagePopupMenu_Opened(object sender, RoutedEventArgs e)
        {
            SetCheckmarks();
        }

        public void SetCheckmarks()
        {            
        }

        private void ItemAnchor_Click(object sender, RoutedEventArgs e)
        {
            ParentBox.SetAnchor();
        }

        private void ItemSendToBack_Click(object sender, RoutedEventArgs e)
        {
            // Reordering goes through the static Box.SendToBack, not through a method on the box.
            Box.SendToBack(ParentBox);
        }

        private void CloseItem_Click(object sender, RoutedEventArgs e)
        {
            // The box deletes itself through FreeBox.
            ParentBox.FreeBox();
        }
    }
}
