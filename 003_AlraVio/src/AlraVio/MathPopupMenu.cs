/*
 * Provides the right-click menu for one math box. The constructor installs the menu as that box's
 * ContextMenu and wires its items, and the enabled states are recomputed each time the menu opens.
 * Cut, copy and delete act on whichever math box MathBox.FindSelectedBox returns, which can differ
 * from the owning box. Paste, send-to-back and close act on the owning box, or, when the owner is
 * a worksheet, paste goes into a freshly created box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Alravio
{
	public sealed class MathPopupMenu : System.Windows.Controls.ContextMenu
	{
		/// <summary>
		/// Owning box, set once by the constructor and used by paste, send-to-back and close.
		/// </summary>
		private MathBox mathBox										= null;
		private System.Windows.Controls.MenuItem menuItemCut		= new System.Windows.Controls.MenuItem() { Header = "Cut" };
		private System.Windows.Controls.MenuItem menuItemCopy		= new System.Windows.Controls.MenuItem() { Header = "Copy" };
		private System.Windows.Controls.MenuItem menuItemPaste		= new System.Windows.Controls.MenuItem() { Header = "Paste" };
		private System.Windows.Controls.MenuItem menuItemDelete		= new System.Windows.Controls.MenuItem() { Header = "Delete selection" };
		private System.Windows.Controls.MenuItem menuItemSendToBack	= new System.Windows.Controls.MenuItem() { Header = "Send to back" };
		private System.Windows.Controls.MenuItem menuItemClose		= new System.Windows.Controls.MenuItem() { Header = "Delete math box" };
		private System.Windows.Controls.Separator separatorDelete	= new System.Windows.Controls.Separator();

		public System.Windows.Controls.MenuItem MenuItemClose
		{
			get { return menuItemClose; }
			set { menuItemClose = value; }
		}

		public System.Windows.Controls.MenuItem MenuItemSendToBack
		{
			get { return menuItemSendToBack; }
			set { menuItemSendToBack = value; }
		}

		public System.Windows.Controls.Separator SeparatorDelete
		{
			get { return separatorDelete; }
			set { separatorDelete = value; }
		}
		
		/// <summary>
		/// The menu registers itself on the box before its items are added. The items appear in
		/// this order: cut, copy, paste, an unnamed separator, delete selection, send to back, the
		/// exposed SeparatorDelete, and delete math box.
		/// </summary>
		public MathPopupMenu(MathBox mb)
		{
			mathBox = mb;
			mathBox.ContextMenu = this;

			menuItemCut.Click		+= MenuItemCut_Click;
			menuItemCopy.Click		+= MenuItemCopy_Click;
			menuItemPaste.Click		+= MenuItemPaste_Click;
			menuItemDelete.Click	+= MenuItemDelete_Click;
			MenuItemSendToBack.Click += MenuItemSendToBack_Click;
			MenuItemClose.Click += MenuItemClose_Click;

			this.Items.Add(menuItemCut);
			this.Items.Add(menuItemCopy);
			this.Items.Add(menuItemPaste);
			this.Items.Add(new Separator());
			this.Items.Add(menuItemDelete);
			this.Items.Add(MenuItemSendToBack);
			this.Items.Add(separatorDelete);
			this.Items.Add(MenuItemClose);
			mathBox.ContextMenuOpening += MathPopupMenu_ContextMenuOpening;
		}

		/// <summary>
		/// Runs before each display. Paste is enabled only while the clipboard reports valid
		/// content, and cut, copy and delete only while some box reports a selection.
		/// </summary>
		private void MathPopupMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{ 
			menuItemPaste.IsEnabled		= CrabClipboard.IsValid;

			Box selBox								= MathBox.FindSelectedBox();
			menuItemCopy.IsEnabled		= selBox != null;
			menuItemCut.IsEnabled		= selBox != null;
			menuItemDelete.IsEnabled	= selBox != null;
		}

		private void MenuItemCut_Click(object sender, EventArgs e)
		{
			// With no selected box, the clipboard is cleared instead of cut into.
			MathBox selMathbox = MathBox.FindSelectedBox();

			if (selMathbox != null)
			{
				CrabClipboard.MathCut(selMathbox.textGrid, selMathbox.textGrid.selectRect);
				selMathbox.Refresh();
			}
			else CrabClipboard.Clear();
		}

		private void MenuItemCopy_Click(object sender, EventArgs e)
		{
			MathBox selMathbox = MathBox.FindSelectedBox();

			if (selMathbox != null) CrabClipboard.MathCopy(selMathbox.textGrid, ref selMathbox.textGrid.selectRect);
			else CrabClipboard.Clear();
		}

		private void MenuItemPaste_Click(object sender, EventArgs e)
		{
			// A normal box receives the clipboard at its own cursor column and row, and its cursor
			// is then advanced. For a worksheet owner, a new math box is created on Box.Worksheet
			// and the content is pasted into that box instead.
			if (!mathBox.IsWorkSheet)
			{
				CrabClipboard.MathPaste(mathBox.textGrid, mathBox.textGrid.actCol, mathBox.textGrid.actRow);
				mathBox.MoveTextCursor(true);
				mathBox.Refresh();
			}
			else if (MathBox.ActualMathBox != null)
			{
				MathBox newMathBox = MainWindow.NewMathBox(Box.Worksheet);
				CrabClipboard.MathPaste(newMathBox.textGrid, newMathBox.textGrid.actCol, newMathBox.textGrid.actRow);
				MathBox.ActiveMathBox.MoveTextCursor(true);
				newMathBox.Refresh();
			}
		}
		private void MenuItemDelete_Click(object sender, EventArgs e)
		{
			MathBox selMathbox = MathBox.FindSelectedBox();

			if (selMathbox != null)
			{
				// Removes the selected cells, then clears the selection marker before redrawing.
				CrabClipboard.MathDeleteSelection(selMathbox.textGrid);
				selMathbox.textGrid.ClearSelection();
				selMathbox.Refresh();
			}
		}

		private void MenuItemSendToBack_Click(object sender, EventArgs e) => mathBox.SendToBack();
		private void MenuItemClose_Click(object sender, EventArgs e) => mathBox.FreeBox();
	}
}
