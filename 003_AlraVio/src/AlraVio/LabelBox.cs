/*
 * Represents a free-floating text label on a box's parent surface: the LabelBox itself stays
 * hidden and exposes position, colour, font, text and rotation properties that forward to a
 * RedLabel it owns, which is what the user sees, drags and clicks. Assigning Parent adds that
 * RedLabel to the parent control's Controls, and the clamping in LabelLeft and LabelTop only
 * checks the right and bottom edges once the label has a parent. Left-button drags move the label
 * through those clamped setters, and a click without movement makes it the global current label.
 * Disposal detaches the RedLabel and closes the settings window.
 */
using System;
using System.Windows.Media;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using Controls = System.Windows.Controls;
using Alravio;
using System.Collections.Generic;

namespace Alravio
{
    public class LabelBox : Box
    {
        /// <summary>
        /// All LabelBox instances share this one slot in MainWindow, so at most one settings window
        /// exists at a time, and setting it here replaces it for every label.
        /// </summary>
        public RedLabelWindow window
        {
            get
            {
                return MainWindow.LabelSettingWindow;
            }
            set
            {
                MainWindow.LabelSettingWindow = value;
            }

        }
        /// <summary>
        /// Hides the inherited BackColor; the colour is kept in _BackColor so that IsTransparent
        /// can restore it later, and assigning a colour always turns transparency off.
        /// </summary>
        public new System.Drawing.Color BackColor
        {
            get
            {
                return this._BackColor;
            }
            set
            {
                this.label.BackColor = value;
                this._BackColor = value;
                this._IsTransparent = false;
            }
        }
        public bool IsTransparent
        {
            get
            {
                return this._IsTransparent;
            }
            set
            {
                this._IsTransparent = value;
                if (value)
                {
                    this.label.BackColor = System.Drawing.Color.Transparent;
                }
                else
                {
                    this.label.BackColor = this._BackColor;
                }
            }
        }
        public BorderStyle BorderStyle
        {
            get { return this.label.BorderStyle; }
            set { this.label.BorderStyle = value; }
        }
        public RedLabel label = new RedLabel();
        /// <summary>
        /// Clamps the label horizontally inside its parent: with a parent 500 wide and a label 100
        /// wide, 450 becomes 400 and -5 becomes 0. Without a parent only the lower bound applies.
        /// </summary>
        public int LabelLeft
        {
            get { return this.label.Left; }
            set
            {
                if (value < 0) { this.label.Left = 0; }
                else if (this.label.Parent != null && value > this.label.Parent.Width - this.label.Width)
                {
                    this.label.Left = this.label.Parent.Width - this.label.Width;
                }
                else { this.label.Left = value; }
            }
        }
        /// <summary>
        /// Same clamping as LabelLeft, measured against the parent's height.
        /// </summary>
        public int LabelTop
        {
            get { return this.label.Top; }
            set
            {
                if (value < 0) { this.label.Top = 0; }
                else if (this.label.Parent != null && value > this.label.Parent.Height - this.label.Height)
                {
                    this.label.Top = this.label.Parent.Height - this.label.Height;
                }
                else { this.label.Top = value; }
            }
        }
        public int LabelWidth
        {
            get { return this.label.Width; }
        }
        public int LabelHeight
        {
            get { return this.label.Height; }
        }
        public int LabelRight
        {
            get { return this.label.Right; }
        }
        public int LabelBottom
        {
            get { return this.label.Bottom; }
        }
        public Font Font
        {
            get { return this.label.Font; }
            set { this.label.Font = value; }
        }
        public System.Drawing.Color ForeColor
        {
            get { return this.label.ForeColor; }
            set { this.label.ForeColor = value; }
        }
        /// <summary>
        /// Setting the parent also adds the RedLabel to that control's Controls; the LabelBox
        /// itself is not added.
        /// </summary>
        public Control Parent
        {
            get { return this._parent; }
            set { this._parent = value; value.Controls.Add(this.label); }
        }
        Control _parent = null;
        public Box parentBox = null;
        public string Text
        {
            get { return this.label.NewText; }
            // IsNewSize makes the next paint of the RedLabel shift its position by the change in
            // size, for angles outside the first quadrant.
            set { this.label.NewText = value; this.label.IsNewSize = true; }
        }
        /// <summary>
        /// Filled by LabelTools.LabelReference with the name selected in the active MathBox, 64
        /// TChar long; referenceText holds the same name as a string.
        /// </summary>
        public TChar[] reference = new TChar[64];
        public string referenceText = "";
        public bool symbol = false;
        public bool infoText = false;
        public double RotateAngle
        {
            get { return this.label.RotateAngle; }
            // Keeps the angle in 0..360 by subtracting whole turns and truncating to an integer:
            // 750 gives 30, -30 gives 330, -390 gives 330 and 45.7 gives 45; -360 gives 360, which
            // RedLabel's paint then reduces to 0.
            set
            {
                int cou = (int)(value / 360.0);
                double jo = 0;
                if (value >= 0)
                {
                    this.label.RotateAngle = (int)(value - 360 * cou);
                }
                else
                {
                    jo = value - 360 * cou;
                    this.label.RotateAngle = (int)(360.0 + jo);
                }
            }
        }
        bool _IsTransparent = true;
        System.Drawing.Color _BackColor = System.Drawing.Color.White;
        /// <summary>
        /// Pointer position inside the label at mouse-down; each move step adds the offset from it
        /// to the label's position.
        /// </summary>
        int mouseX = 0, mouseY = 0;
        bool IsLabelCanMove = false;
        /// <summary>
        /// Set as soon as one drag step happens, so that mouse-up can tell a drag from a plain
        /// click.
        /// </summary>
        bool IsLabelMoved = false;
        public System.Drawing.Font defaultFont;
        public LabelPopupMenu popupMenu = null;

        public LabelBox()
            : base()
        {
            boxType = BoxType.Label;
            // The box itself stays hidden; only the RedLabel appears, once it is added to a
            // parent.
            this.Hide();
            label.labelBox = this;
            label.Show();
            // A separate copy, so later changes to label.Font do not alter the remembered default.
            defaultFont = (Font)label.Font.Clone();
            label.MouseDown += new MouseEventHandler(label_MouseDown);
            label.MouseMove += new MouseEventHandler(label_MouseMove);
            label.MouseUp += new MouseEventHandler(label_MouseUp);
            this.Disposed += new EventHandler(LabelBox_Disposed);
            popupMenu = new LabelPopupMenu(this);
        }

        void LabelBox_Disposed(object sender, EventArgs e)
        {
            if (_parent != null) _parent.Controls.Remove(label);
            // Closes whichever settings window is open, because the slot is shared by all labels.
            if (window != null)
            {
                window.Close();
                window = null;
            }
        }
        public void Free()
        {
            // Clears the global current label first, so it no longer refers to this box once it is
            // disposed.
            if (Global.actualLabelBox == this)
            {
                Global.actualLabelBox = null;
            }
            FreeBox();
            Dispose(true);
        }

        void label_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                IsLabelCanMove = true;
                mouseX = e.X;
                mouseY = e.Y;
            }
        }

        /// <summary>
        /// e.X and e.Y are relative to the label, which moves with each step, so e.X - mouseX is
        /// the pointer's movement since the last step; the clamped setters stop the label at the
        /// parent's edges.
        /// </summary>
        void label_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsLabelCanMove && e.Button == MouseButtons.Left)
            {
                (sender as RedLabel).labelBox.LabelLeft += (e.X - mouseX);
                (sender as RedLabel).labelBox.LabelTop += (e.Y - mouseY);
                IsLabelMoved = true;
            }
        }

        void label_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a click without dragging selects the label.
            if (!IsLabelMoved)
            {
                this.SetActualLabel(sender as RedLabel);
            }
            IsLabelCanMove = false;
            IsLabelMoved = false;
        }
        /// <summary>
        /// Makes the label's box the global current one, shows its angle in the ribbon rotate box
        /// and draws a single border around the label; the final call asks WPF to re-query every
        /// command's CanExecute, so ribbon commands that depend on the current label refresh their
        /// enabled state.
        /// </summary>
        public void SetActualLabel(RedLabel label)
        {
            Global.actualLabelBox = label.labelBox;
            Global.window.RibbonTextBoxLabelRotateAngle.Text = Global.actualLabelBox.RotateAngle.ToString();
            label.BorderStyle = BorderStyle.FixedSingle;
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
        

        public override void Refresh()
        {
            label.Refresh();
        }
        public void PrintLabel(Graphics graph, System.Drawing.Rectangle rec)
        {
            label.PrintLabel(graph, rec);
        }
    }
}
