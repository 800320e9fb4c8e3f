/* This file contains the popup menu for the label box.
 */

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;

namespace Alravio
{
    /// <summary>
    /// Wraps a WinForms ContextMenu for a single LabelBox. Every item click either changes a
    /// property on that box or passes the box to a LabelTools method.
    /// </summary>
    public class LabelPopupMenu : IDisposable
    {
        /// <summary>
        /// The one box that every handler acts on. It is set once in the constructor.
        /// </summary>
        private LabelBox labelBox = null;

        private System.Windows.Forms.ContextMenu menu = null;
        private System.Windows.Forms.MenuItem menuItemReference =
                   new System.Windows.Forms.MenuItem("Set reference");
        /// <summary>
        /// A caption of "-" makes WinForms draw this item as a separator line.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItemSeperator0 =
                   new System.Windows.Forms.MenuItem("-");

        private System.Windows.Forms.MenuItem menuItemTransparent =
                   new System.Windows.Forms.MenuItem("Transparent background");
        private System.Windows.Forms.MenuItem menuItemFontSettings =
                   new System.Windows.Forms.MenuItem("Font settings");
        private System.Windows.Forms.MenuItem menuItemFontColor =
                   new System.Windows.Forms.MenuItem("Font color");
        private System.Windows.Forms.MenuItem menuItemBackground =
                   new System.Windows.Forms.MenuItem("Background color");

        /// <summary>
        /// The parent item for the five angle entries. It has no click handler of its own and only
        /// opens the submenu.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItemRotate =
                   new System.Windows.Forms.MenuItem("Rotate");
        /// <summary>
        /// Negative captions map to angles between 0 and 359 in the rotate handler: -90° sets
        /// RotateAngle to 270 and -45° sets it to 315.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItemRotate270 =
                   new System.Windows.Forms.MenuItem("-90°");
        private System.Windows.Forms.MenuItem menuItemRotate315 =
                   new System.Windows.Forms.MenuItem("-45°");
        private System.Windows.Forms.MenuItem menuItemRotate0 =
                   new System.Windows.Forms.MenuItem("0°");
        private System.Windows.Forms.MenuItem menuItemRotate45 =
                   new System.Windows.Forms.MenuItem("45°");
        private System.Windows.Forms.MenuItem menuItemRotate90 =
                   new System.Windows.Forms.MenuItem("90°");

        private System.Windows.Forms.MenuItem menuItemSeperator1 =
                   new System.Windows.Forms.MenuItem("-");
        private System.Windows.Forms.MenuItem menuItemDelete =
                   new System.Windows.Forms.MenuItem("Delete label");

        /// <summary>
        /// Attaches the click handlers and then adds the items in display order. All five angle
        /// items share one handler, which tells them apart by the sender.
        /// </summary>
        public LabelPopupMenu(LabelBox lb)
        {
            labelBox = lb;
            menu = new System.Windows.Forms.ContextMenu();

            menuItemReference.Click += new System.EventHandler(this.MenuItemReference_Click);
            menuItemTransparent.Click += new System.EventHandler(this.menuItemTransparent_Click);
            menuItemFontSettings.Click += new System.EventHandler(this.menuItemFontSettings_Click);
            menuItemFontColor.Click += new System.EventHandler(this.menuItemFontColor_Click);
            menuItemBackground.Click += new System.EventHandler(this.menuItemBackground_Click);
            menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);

            menuItemRotate270.Click += new System.EventHandler(this.menuItemRotate_Click);
            menuItemRotate315.Click += new System.EventHandler(this.menuItemRotate_Click);
            menuItemRotate0.Click += new System.EventHandler(this.menuItemRotate_Click);
            menuItemRotate45.Click += new System.EventHandler(this.menuItemRotate_Click);
            menuItemRotate90.Click += new System.EventHandler(this.menuItemRotate_Click);

            menu.MenuItems.Add(menuItemReference);
            menu.MenuItems.Add(menuItemSeperator0);

            menu.MenuItems.Add(menuItemTransparent);
            menu.MenuItems.Add(menuItemFontSettings);
            menu.MenuItems.Add(menuItemFontColor);
            menu.MenuItems.Add(menuItemBackground);

            menu.MenuItems.Add(menuItemRotate);
            menuItemRotate.MenuItems.Add(menuItemRotate270);
            menuItemRotate.MenuItems.Add(menuItemRotate315);
            menuItemRotate.MenuItems.Add(menuItemRotate0);
            menuItemRotate.MenuItems.Add(menuItemRotate45);
            menuItemRotate.MenuItems.Add(menuItemRotate90);

            menu.MenuItems.Add(menuItemSeperator1);
            menu.MenuItems.Add(menuItemDelete);

            // Takes the initial checkmark from the box. Show repeats this because the value can
            // change elsewhere while the menu is hidden.
            menuItemTransparent.Checked = labelBox.IsTransparent;
        }

        /// <summary>
        /// Disposes the menu items listed below, including the rotate parent item and its five
        /// angle entries.
        /// </summary>
        public void Dispose()
        {
            menuItemTransparent.Dispose();
            menuItemFontSettings.Dispose();
            menuItemFontColor.Dispose();
            menuItemBackground.Dispose();

            menuItemRotate.Dispose();
            menuItemRotate270.Dispose();
            menuItemRotate315.Dispose();
            menuItemRotate0.Dispose();
            menuItemRotate45.Dispose();
            menuItemRotate90.Dispose();

            menuItemSeperator1.Dispose();
            menuItemDelete.Dispose();
        }

        void MenuItemReference_Click(object sender, EventArgs e)
        {
            LabelTools.LabelReference(labelBox);
        }

        /// <summary>
        /// Compares the sender by reference against the five angle items. For example, clicking
        /// "45°" sets RotateAngle to 45. Any other sender returns early and leaves the box
        /// untouched.
        /// </summary>
        private void menuItemRotate_Click(object sender, EventArgs e)
        {
            if (sender == menuItemRotate270)
            {
                labelBox.RotateAngle = 270;
            }
            else if (sender == menuItemRotate315)
            {
                labelBox.RotateAngle = 315;
            }
            else if (sender == menuItemRotate0)
            {
                labelBox.RotateAngle = 0;
            }
            else if (sender == menuItemRotate45)
            {
                labelBox.RotateAngle = 45;
            }
            else if (sender == menuItemRotate90)
            {
                labelBox.RotateAngle = 90;
            }
            else { return; }

            // Once the angle is set, the box's label is made the actual one and the main window's
            // rotation-angle command handler is called with null sender and arguments. Finally the
            // box is repainted so the new angle shows.
            labelBox.SetActualLabel(labelBox.label);
            Global.window.CommandLabelRotationAngle_Executed(null, null);
            labelBox.Refresh();
        }

        private void menuItemBackground_Click(object sender, EventArgs e)
        {
            LabelTools.SetBackground(labelBox);
        }

        private void menuItemFontColor_Click(object sender, EventArgs e)
        {
            LabelTools.SetFontColor(labelBox);
        }

        private void menuItemFontSettings_Click(object sender, EventArgs e)
        {
            LabelTools.FontSetting(labelBox);
        }

        /// <summary>
        /// Clears the global actual-box reference before freeing the box, but only when that
        /// reference points at this box. Otherwise the global would keep a freed box.
        /// </summary>
        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            if ( Global.actualLabelBox == labelBox )
            {
                Global.actualLabelBox = null;
            }

            labelBox.FreeBox();
        }

        /// <summary>
        /// Toggles the checkmark first and then copies it to the box, so the menu and the box end
        /// up agreeing after the click.
        /// </summary>
        private void menuItemTransparent_Click(object sender, EventArgs e)
        {
            menuItemTransparent.Checked = !menuItemTransparent.Checked;
            labelBox.IsTransparent = menuItemTransparent.Checked;
        }

        /// <summary>
        /// Re-reads IsTransparent before showing the menu, because the settings window's checkbox
        /// can also change it.
        /// </summary>
        public void Show(System.Windows.Forms.Control control, System.Drawing.Point location)
        {
            menuItemTransparent.Checked = labelBox.IsTransparent;
            menu.Show(control, location);
        }
    }
}
