/*
 * Builds and drives the right-click context menu for one EditBox, acting on that box's rich text
 * control `edit`. The constructor wires each item's Click handler and adds the items in display
 * order. Clipboard and delete actions and the font dialog are handled here. Alignment and word
 * wrap are routed to the EditBox's own handlers, so the menu and the toolbar share one code path.
 * Show must be used to open the menu, because it refreshes which items are enabled for the current
 * selection and clipboard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraVio {
    public sealed class EditPopupMenu : IDisposable {
        /// <summary>
        /// Owner whose `edit` control every action targets; set once in the constructor and never
        /// null afterwards in the shown code.
        /// </summary>
        EditBox editBox = null;
        ContextMenu menu = null;

        /// <summary>
        /// Items are created with the fields; a caption of "-" makes WinForms draw a separator line
        /// instead of a clickable item.
        /// </summary>
        MenuItem menuItemFont = new MenuItem("Font");
        MenuItem menuItemSeperator0 = new MenuItem("-");
        MenuItem menuItemCut = new MenuItem("Cut");
        MenuItem menuItemCopy = new MenuItem("Copy");
        MenuItem menuItemPaste = new MenuItem("Paste");
        MenuItem menuItemSeperator1 = new MenuItem("-");
        MenuItem menuItemAlignLeft = new MenuItem("Align left");
        MenuItem menuItemCenter = new MenuItem("Center");
        MenuItem menuItemAlignRight = new MenuItem("Align right");
        MenuItem menuItemSeperator3 = new MenuItem("-");
        MenuItem menuItemDelete = new MenuItem("Delete selection");
        MenuItem menuItemSendToBack = new MenuItem("Send to back");
        /// <summary>
        /// Public so EditBox.ButtonWordWrap_Click can set its check mark to match the control's
        /// WordWrap state.
        /// </summary>
        public MenuItem menuItemWordWrap = new MenuItem("Word wrap");
        MenuItem menuItemSeperator2 = new MenuItem("-");
        MenuItem menuItemClose = new MenuItem("Close text box");

        public EditPopupMenu(EditBox eb) {
            editBox = eb;

            menu = new System.Windows.Forms.ContextMenu();

            menuItemFont.Click += new System.EventHandler(menuItemFont_Click);

            menuItemCut.Click += new System.EventHandler(menuItemCut_Click);
            menuItemCopy.Click += new System.EventHandler(menuItemCopy_Click);
            menuItemPaste.Click += new System.EventHandler(menuItemPaste_Click);

            // Alignment and word wrap reuse EditBox's public handlers, which also update the
            // toolbar buttons, so both stay in step whichever one the user clicks.
            menuItemAlignLeft.Click += editBox.AlignLeft_Click;
            menuItemCenter.Click += editBox.AlignCenter_Click;
            menuItemAlignRight.Click += editBox.AlignRight_Click;

            menuItemWordWrap.Click += editBox.ButtonWordWrap_Click;

            menuItemDelete.Click += new System.EventHandler(menuItemDelete_Click);

            menuItemSendToBack.Click += new System.EventHandler(menuItemSendToBack_Click);

            menuItemClose.Click += new System.EventHandler(menuItemClose_Click);

            // Display order follows these Add calls, not the numbers in the separator field names:
            // Seperator3 appears before Seperator2.
            menu.MenuItems.Add(menuItemFont);
            menu.MenuItems.Add(menuItemSeperator0);

            menu.MenuItems.Add(this.menuItemCut);
            menu.MenuItems.Add(this.menuItemCopy);
            menu.MenuItems.Add(this.menuItemPaste);
            menu.MenuItems.Add(menuItemSeperator1);

            menu.MenuItems.Add(menuItemAlignLeft);
            menu.MenuItems.Add(menuItemCenter);
            menu.MenuItems.Add(menuItemAlignRight);
            menu.MenuItems.Add(menuItemSeperator3);

            menu.MenuItems.Add(menuItemWordWrap);

            menu.MenuItems.Add(menuItemDelete);
            menu.MenuItems.Add(menuItemSendToBack);
            menu.MenuItems.Add(menuItemSeperator2);

            menu.MenuItems.Add(this.menuItemClose);
        }

        /// <summary>
        /// Shows a font dialog seeded with the selection's font and colour. SelectionFont is
        /// skipped when null, which happens when the selection mixes fonts, so the dialog then
        /// opens with its default font.
        /// </summary>
        private void menuItemFont_Click(object sender, EventArgs e) {
            FontDialog dialog = new FontDialog();
            dialog.ShowColor = true;
            dialog.ShowEffects = true;
            dialog.ShowHelp = false;
            dialog.ScriptsOnly = true;
            if (editBox.edit.SelectionFont != null) {
                // A clone is passed in so the dialog never holds the control's own Font instance.
                dialog.Font = (Font)editBox.edit.SelectionFont.Clone();
            }
            dialog.Color = editBox.edit.SelectionColor;
            // The dialog's font and colour are applied only when it is closed with OK.
            if (dialog.ShowDialog() == DialogResult.OK) {
                editBox.edit.SelectionFont = (Font)dialog.Font.Clone();
                editBox.edit.SelectionColor = dialog.Color;
            }
            // The modal dialog takes focus away, so it is handed back to the text control when the
            // dialog closes.
            if (editBox.edit.CanFocus) {
                editBox.edit.Focus();
            }
            dialog.Dispose();
        }

        private void menuItemSendToBack_Click(object sender, EventArgs e) {
            editBox.SendToBack();
        }

        private void menuItemClose_Click(object sender, EventArgs e) {
            editBox.FreeBox();
        }

        private void menuItemDelete_Click(object sender, EventArgs e) {
            // Assigning an empty string removes the selected text without touching the clipboard,
            // unlike Cut.
            editBox.edit.SelectedText = "";
        }

        private void menuItemCut_Click(object sender, EventArgs e) {
            editBox.edit.Cut();
        }

        private void menuItemCopy_Click(object sender, EventArgs e) {
            editBox.edit.Copy();
        }

        private void menuItemPaste_Click(object sender, EventArgs e) {
            editBox.edit.Paste();
        }

        /// <summary>
        /// Enables Cut, Copy and Delete only when at least one character is selected, and Paste
        /// only when the clipboard holds text, then opens the menu at `location` relative to
        /// `control`.
        /// </summary>
        public void Show(Control control, Point location) {
            this.menuItemCut.Enabled = (editBox.edit.SelectionLength > 0);
            this.menuItemCopy.Enabled = (editBox.edit.SelectionLength > 0);
            this.menuItemPaste.Enabled = Clipboard.ContainsText();
            this.menuItemDelete.Enabled = (editBox.edit.SelectionLength > 0);
            menu.Show(control, location);

        }

        /// <summary>
        /// Releases the context menu and the menu item objects named below.
        /// </summary>
        public void Dispose() {
            this.menu.Dispose();
            this.menuItemCut.Dispose();
            this.menuItemCopy.Dispose();
            this.menuItemPaste.Dispose();
            this.menuItemSeperator1.Dispose();
            this.menuItemDelete.Dispose();
            this.menuItemSendToBack.Dispose();
            this.menuItemSeperator2.Dispose();
            this.menuItemClose.Dispose();
        }
    }
}
