/*
 * Builds a Windows Forms context menu for a data table box with undock, send-to-back and close
 * commands, and forwards the latter two to the box passed to the constructor. Show converts the
 * given point into the control's own coordinates before popping up the menu. The box reference is
 * the only state the handlers share.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using WPF.Controls;

namespace AlraVio
{
    public sealed class DBTablePopupMenu : IDisposable
    {
        DBTableBox dataBox;
        private ContextMenu menu = null;
        private MenuItem menuItemChartReference = new MenuItem("Paste reference variable");
        private MenuItem menuItemChartXReference = new MenuItem("Paste X-axis reference");
        private MenuItem menuItemUndocked = new MenuItem("Undocked");
        private MenuItem menuItemSendToBack = new MenuItem("Send to back");
        private MenuItem menuItemClose = new MenuItem("Close Data box");
        private MenuItem menuItemSeperator1 = new MenuItem("-");

        public DBTablePopupMenu(DBTableBox dbTableBox)
        {
            dataBox = dbTableBox;

            // Create the panel's context menu
            menu = new ContextMenu();

            menu.MenuItems.Add(menuItemUndocked);
            menuItemUndocked.Click += new System.EventHandler(menuItemUndocked_Click);

            menu.MenuItems.Add(menuItemSendToBack);
            menuItemSendToBack.Click += new System.EventHandler(menuItemSendToBack_Click);

            menu.MenuItems.Add(menuItemClose);
            menuItemClose.Click += new System.EventHandler(menuItemClose_Click);
        }

        private void menuItemUndocked_Click(object sender, System.EventArgs e)
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Point is a struct, so these adjustments change only the local copy and leave the
        /// caller's value as passed. Example: a control at Left 100, Top 50 with a 30-high tool bar
        /// panel turns (150, 120) into (50, 40).
        /// </summary>
        public void Show(System.Windows.Forms.Control control, Point location)
        {
            //make the location relative to the control, below the top toolbar panel
            location.X -= control.Left;
            location.Y -= (control.Top + (int)Global.window.ToolBarPanelTop.Height);

            //show the menu at that position
            menu.Show(control, location);
        }

        private void menuItemClose_Click(object sender, System.EventArgs e)
        {
            dataBox.FreeBox();
        }

        private void menuItemSendToBack_Click(object sender, System.EventArgs e)
        {
            dataBox.SendToBack();
        }

    }
}
