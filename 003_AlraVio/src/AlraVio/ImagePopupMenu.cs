/*
 * Builds a WinForms context menu for one ImageBox whose items copy its image to the clipboard,
 * switch it to original size, toggle ratio keeping, send it to the back or free it. The
 * constructor wires each click handler and then adds items in display order. The size and ratio
 * items and one separator are added only when the ImageResize bit is set in Global.versionCtrl.
 * Show copies the box's current flags into the check marks before each display, and Dispose
 * releases the menu and every item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alravio
    {
    public sealed class ImagePopupMenu : IDisposable
        {
        private ImageBox imageBox = null;
        private ContextMenu menu = null;   
        private MenuItem menuItemCopy = new MenuItem("Copy image");
        private MenuItem menuItemOriginalSize = new MenuItem("Original size");
        private MenuItem menuItemMaintainRatio = new MenuItem("Maintain ratio");
        private MenuItem menuItemSeperator1 = new MenuItem("-");
        private MenuItem menuItemSendToBack = new MenuItem("Send to back");
        private MenuItem menuItemSeperator2 = new MenuItem("-");
        private MenuItem menuItemClose = new MenuItem("Close image box");
        public ImagePopupMenu(ImageBox ib)
            {
            imageBox = ib;
            menu = new ContextMenu();
            menuItemCopy.Click += new EventHandler(menuItemCopy_Click);
            menuItemOriginalSize.Click += new EventHandler(menuItemOriginalSize_Click);
            menuItemMaintainRatio.Click += new EventHandler(menuItemMaintainRatio_Click);
            menuItemSendToBack.Click += new EventHandler(menuItemSendToBack_Click);
            menuItemClose.Click += new EventHandler(menuItemClose_Click);
            menu.MenuItems.Add(menuItemCopy);
            // Bit test: when the ImageResize bit is clear, the menu holds only Copy, a separator,
            // Send to back and Close.
            if ((Global.versionCtrl & VersionsControl.ImageResize) != 0)
                {
                menu.MenuItems.Add(menuItemOriginalSize);
                menu.MenuItems.Add(menuItemMaintainRatio);
                menu.MenuItems.Add(menuItemSeperator1);
                }
            menu.MenuItems.Add(menuItemSeperator2);
            menu.MenuItems.Add(menuItemSendToBack);
            menu.MenuItems.Add(menuItemClose);
            }
        private void menuItemMaintainRatio_Click(object sender, EventArgs e)
            {
            // Toggles the flag; clicking a checked item clears it.
            imageBox.IsMaintainRatio = !imageBox.IsMaintainRatio;
            }
        private void menuItemOriginalSize_Click(object sender, EventArgs e)
            {
            // This handler only ever sets the flag to true; it never clears it.
            imageBox.IsOriginalSize = true;
            }
        private void menuItemSendToBack_Click(object sender, EventArgs e)
            {
            imageBox.SendToBack();
            }
        private void menuItemClose_Click(object sender, EventArgs e)
            {
            imageBox.FreeBox();
            }
        private void menuItemCopy_Click(object sender, EventArgs e)
            {
            Clipboard.SetImage(imageBox.image);
            }
        public void Show(Control control, Point location)
            {
            // The check marks are read from the box on every Show instead of being updated by the
            // handlers, so flag changes made through other paths also appear.
            menuItemMaintainRatio.Checked = imageBox.IsMaintainRatio;
            menuItemOriginalSize.Checked = imageBox.IsOriginalSize;
            menu.Show(control, location);           
            }
        public void Dispose()
            {
            // Each item is disposed explicitly, including the three that stay outside the menu
            // when the ImageResize bit is clear.
            menu.Dispose();
            menuItemCopy.Dispose();
            menuItemOriginalSize.Dispose();
            menuItemMaintainRatio.Dispose();
            menuItemSeperator1.Dispose();
            menuItemSendToBack.Dispose();
            menuItemSeperator2.Dispose();
            menuItemClose.Dispose();                   
            }    
            
        }
    }
