/*
 * Wraps a WinForms ContextMenu for one ResultBox with two entries, Undock and Delete result, split
 * by a separator line. Deleting disposes the box, while Dispose here frees only the menu, so the
 * owner has to call it separately.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alravio
{
	public sealed class ResultPopupMenu
	{
		public ResultBox resultBox;				
        private ContextMenu menu = new ContextMenu();
        public ResultPopupMenu(ResultBox rb)
		{
            resultBox = rb;
            menu.MenuItems.Add(new MenuItem("Undock", new EventHandler(OnClickUndock)));
            menu.MenuItems.Add(new MenuItem("-"));
            menu.MenuItems.Add(new MenuItem("Delete result", new EventHandler(OnClickDeleteResult)));
		}
        
        private void OnClickDeleteResult(object sender, EventArgs e)
		{
            resultBox.Dispose();
		}
        
        private void OnClickClose(object sender, EventArgs e)
		{
		}

        void OnClickUndock(object sender, EventArgs e)
		{
            // The undock command gets a null sender and null arguments, so the box reaches it only
            // through Global.actualResultBox, which is set just before the call.
            Global.actualResultBox = resultBox;
			Global.window.CommandMathResultUndock_Execute(null,null);
		}

        public void Show(Control control, Point location)
		{
            menu.Show(control, location);
		}

        public void Dispose()
		{
            menu.Dispose();
		}

	}
}
