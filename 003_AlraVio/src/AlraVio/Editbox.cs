/*
 * Implements a movable text box as a Box subclass that hosts a RichTextBoxPrintCtrl named `edit`.
 * Position and size properties map onto the control's bounds, and resizing recalculates the inner
 * editor inside the global margins. Focus and mouse events keep Global.actualEditBox, the main
 * window's edit panel, its EditToolBar and the EditPopupMenu in step with the caret's font and
 * alignment. FreeBox and the Disposed handler detach the box from that shared global state.
 */
using System;
using System.Windows.Media;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace AlraVio {
    public class EditBox : Box {
        public RichTextBoxPrintCtrl edit;
        public EditToolBar ToolBar;

        public override int left {
            get {
                return this.Left;
            }
            set {
                this.Left = value;
            }
        }

        public override int top {
            get {
                return this.Top;
            }
            set {
                this.Top = value;
            }
        }

        /// <summary>
        /// Setting the width also sizes the editor to fit between the global left and right
        /// margins. For example, with margins of 5 and 5, a width of 200 gives `edit` 190, and
        /// toolBar, when set, gets the same width.
        /// </summary>
        public override int width {
            get {
                return this.Width;
            }
            set {
                this.Width = value;
                // `edit` is dereferenced here, so the constructor must create it before assigning
                // width.
                edit.Width = this.Width - Global.marginLeft - Global.marginRight;
                if (this.toolBar != null) {
                    this.toolBar.Width = edit.Width;
                }
            }
        }

        public override int height {
            get {
                return this.Height;
            }
            set {
                this.Height = value;
                // The editor's height excludes TopMargin above and the global bottom margin below.
                edit.Height = this.Height - TopMargin - Global.marginBottom;
            }
        }

        public bool valid { // true  wenn die EditBox nicht leer ist
            get {
                // Any character above the space code point counts as content, so text of only
                // spaces, tabs or line breaks yields false, while " a" yields true.
                for (int i = 0; i < edit.Text.Length; i++) {
                    if (edit.Text[i] > ' ') return true;
                }
                return false;
            }
        }

        public EditBox(int x, int y, ToolbarVisibility toolbarVisible) : this(x, y, Global.mainPanel, toolbarVisible) {
        }

        public EditBox(int x, int y) : this(x, y, Global.mainPanel, ToolbarVisibility.Preset) {

        }

        public Form1 form = Global.mainForm;
        public EditPopupMenu popupMenu = null;

        /// <summary>
        /// Order matters: `edit` is created before width and height are set, because their setters
        /// resize it. The popup menu and toolbar are created after the event handlers are attached.
        /// </summary>
        public EditBox(int x, int y, Panel parent, ToolbarVisibility toolbarVisible) : base(parent) {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            edit = new RichTextBoxPrintCtrl();
            this.Hide();
            this.Controls.Add(edit);

            this.boxType = BoxType.Edit;
            this.left = x;
            this.top = y;
            this.width = 200;
            this.height = 160;
            this.BackColor = Dye.editPanelColor;
            this.ForeColor = Dye.editPanelColor;

            edit.Left = Global.marginLeft + 2;
            edit.BorderStyle = BorderStyle.None;
            edit.Font = new Font(edit.Font.FontFamily, Global.textFontSize);
            edit.Tag = this;
            this.edit.TabStop = true;
            this.edit.AcceptsTab = true;
            this.edit.SelectionTabs = EditTools.CreateTabs();

            edit.GotFocus += edit_GotFocus;
            edit.LostFocus += edit_LostFocus;
            edit.MouseUp += edit_MouseUp;
            edit.MouseDown += edit_MouseDown;
            edit.SelectionChanged += Global.window.textBoxSelectionChanged;
            edit.TextChanged += edit_TextChanged;
            edit.KeyUp += Edit_KeyUp;
            Disposed += EditBox_Disposed;

            MainWindow.SetEditPanelState(this.Font.Name, this.Font.Size, this.Font.Style, HorizontalAlignment.Left, false);
            edit.HideSelection = false;
            edit.BackColor = Mode.BoxBackColor;
            // Selecting everything before setting the colour makes Mode.UserColor apply from the
            // start of the text.
            edit.SelectAll();
            edit.SelectionColor = Mode.UserColor;

            popupMenu = new EditPopupMenu(this);
            ToolBar = new EditToolBar(this);
            MainWindow.AddToolBar(ToolBar);
            // The toolbar's word-wrap button starts matching the control's current WordWrap value.
            ToolBar.buttonWordWrap.IsChecked = edit.WordWrap;

            edit.Top = TopMargin + 1;
            edit.Show();
            edit.Refresh();
            if (edit.CanFocus) {
                edit.Focus();
                edit.Select(0, 1);
            }
            ResetToolBarAlignButtons(HorizontalAlignment.Left);
        }

        /// <summary>
        /// Clears the shared current-box reference so it never points at a disposed box.
        /// </summary>
        private void EditBox_Disposed(object sender, EventArgs e) {
            if (Global.actualEditBox == this) {
                Global.actualEditBox = null;
            }
        }

        /// <summary>
        /// Clears the global reference, then hides and removes this box's toolbar from the main
        /// window before the base class frees the box.
        /// </summary>
        public override void FreeBox() {
            if (Global.actualEditBox == this) {
                Global.actualEditBox = null;
            }
            MainWindow.HideToolBar(ToolBar);
            MainWindow.RemoveToolBar(ToolBar);
            base.FreeBox();
        }

        /// <summary>
        /// Calls Undo then Redo on every text change. Both calls change the text and raise
        /// TextChanged again, so inTextChanged makes those nested calls return at once. The finally
        /// block resets the flag even if Undo or Redo throws.
        /// </summary>
        void edit_TextChanged(object sender, EventArgs e) {
            if (inTextChanged) return;
            inTextChanged = true;
            try {
                edit.Undo();
                edit.Redo();
            } finally {
                inTextChanged = false;
            }
        }

        private bool inTextChanged = false;

        /// <summary>
        /// Makes this box the current one through edit.Tag, which the constructor sets to this box.
        /// Shows its border and toolbar, then asks the WPF CommandManager to re-query which
        /// commands can execute.
        /// </summary>
        void edit_GotFocus(object sender, EventArgs e) {
            this.HasFocus = true;
            Global.actualEditBox = edit.Tag as EditBox;
            IsBorderLine = true;
            Refresh();

            MainWindow.ShowToolBar(ToolBar);
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        void edit_LostFocus(object sender, EventArgs e) {
            this.HasFocus = false;
            IsBorderLine = false;
            // Disables the main window's text button while no editor has focus.
            Global.window.IsTextButtonEnabled = false;
            Refresh();
        }

        /// <summary>
        /// Copies the selection's font name, size, style and alignment to the edit panel and the
        /// alignment buttons. The copy is skipped when SelectionFont is null, as it is for a
        /// mixed-font selection.
        /// </summary>
        public void edit_MouseUp(object sender, MouseEventArgs e) {
            if (edit.SelectionFont != null) {
                string name = edit.SelectionFont.Name;
                float size = edit.SelectionFont.Size;
                FontStyle style = edit.SelectionFont.Style;
                HorizontalAlignment alignment = edit.SelectionAlignment;
                MainWindow.SetEditPanelState(name, size, style, alignment, true);
                ResetToolBarAlignButtons(alignment);
            }
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Only the right button opens the popup menu; other buttons are left to the control's
        /// default handling.
        /// </summary>
        void edit_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                popupMenu.Show(this, e.Location);
            }
        }

        /// <summary>
        /// Keyboard moves of the caret can enter a paragraph with another alignment, so the buttons
        /// are refreshed after each key release.
        /// </summary>
        private void Edit_KeyUp(object sender, KeyEventArgs e) {
            ResetToolBarAlignButtons(edit.SelectionAlignment);
        }

        public void AlignLeft_Click(object sender, EventArgs e) {
            edit.SelectionAlignment = HorizontalAlignment.Left;
            ResetToolBarAlignButtons(HorizontalAlignment.Left);
        }

        public void AlignCenter_Click(object sender, EventArgs e) {
            edit.SelectionAlignment = HorizontalAlignment.Center;
            ResetToolBarAlignButtons(HorizontalAlignment.Center);
        }

        public void AlignRight_Click(object sender, EventArgs e) {
            edit.SelectionAlignment = HorizontalAlignment.Right;
            ResetToolBarAlignButtons(HorizontalAlignment.Right);
        }

        /// <summary>
        /// Clears all three alignment buttons, then checks the one matching `align`, so at most one
        /// is checked at a time. Nothing is done while ToolBar is null.
        /// </summary>
        public void ResetToolBarAlignButtons(HorizontalAlignment align) {
            if (this.ToolBar != null) {
                ToolBar.buttonAlignLeft.IsChecked = false;
                ToolBar.buttonAlignRight.IsChecked = false;
                ToolBar.buttonAlignCenter.IsChecked = false;

                switch (align) {
                    case HorizontalAlignment.Center:
                        ToolBar.buttonAlignCenter.IsChecked = true;
                        break;
                    case HorizontalAlignment.Left:
                        ToolBar.buttonAlignLeft.IsChecked = true;
                        break;
                    case HorizontalAlignment.Right:
                        ToolBar.buttonAlignRight.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Toggles wrapping on the control, then copies the new state to both the toolbar button
        /// and the popup menu's check mark.
        /// </summary>
        public void ButtonWordWrap_Click(object sender, EventArgs e) {
            edit.WordWrap = !edit.WordWrap;
            ToolBar.buttonWordWrap.IsChecked = edit.WordWrap;
            popupMenu.menuItemWordWrap.Checked = edit.WordWrap;
        }
     }
}
