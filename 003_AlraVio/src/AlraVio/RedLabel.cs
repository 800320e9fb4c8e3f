/*
 * Draws a label's text itself at any angle. ExecPaint measures NewText in the current font, sizes
 * the control to the bounding box of the rotated text, picks the drawing origin by the quadrant of
 * the angle, and draws through a translated and rotated transform. The same routine serves screen
 * painting and printing, with PrintLabel adding a background fill and an offset. Right-click shows
 * the owning LabelBox's popup menu and double-click opens its settings window, so labelBox must be
 * set before the user can interact with the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Alravio
{
    public class RedLabel : Label
    {
        private Rectangle rect;
        public string NewText
        {
            get { return this._NewText; }
            set { this._NewText = value; }
        }
        public LabelBox labelBox = null;

        public RedLabel()
        {
            this.NewText = "";
            // AutoSize is off because ExecPaint sets Width and Height itself.
            this.AutoSize = false;
            this.ForeColor = System.Drawing.Color.Black;
            this.RotateAngle = 0;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BringToFront();
            this.MouseDown += new MouseEventHandler(RedLabel_MouseDown);
            this.DoubleClick += new EventHandler(RedLabel_DoubleClick);
        }

        void RedLabel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                labelBox.popupMenu.Show(this, e.Location);
            }
        }

        void RedLabel_DoubleClick(object sender, EventArgs e)
        {
            // Opens a window only when none is open; the slot is shared by all labels, so
            // double-clicking any label does nothing while one is open.
            if (labelBox.window == null)
            {
                labelBox.window = new RedLabelWindow(labelBox);
                labelBox.window.Left = PointToScreen(new Point(10, 30)).X;
                labelBox.window.Top = PointToScreen(new Point(10, 30)).Y;
                labelBox.window.Show();
            }
        }
        public bool IsNewSize = true;
        public int RotateAngle = 0;
        private string _NewText = string.Empty;
        private string Text = "";
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ExecPaint(e.Graphics, new Rectangle());
        }
        protected void ExecPaint(Graphics graphics,Rectangle offset)
        {
            Func<double, double> RadConv = (angle => Math.PI * angle / 180.0);
            System.Drawing.Brush brush = new SolidBrush(this.ForeColor);
            // Wraps at the parent's width, so Parent must be set before painting.
            SizeF strSize = graphics.MeasureString(NewText, this.Font, this.Parent.Width);
            // Brings any angle into 0..359: -30 gives 330.
            int plusMinus = (RotateAngle % 360 + 360) % 360;
            double rad = RadConv(plusMinus);
            int XSin = (int)Math.Ceiling(strSize.Height * Math.Sin(rad));
            int XCos = (int)Math.Ceiling(strSize.Width * Math.Cos(rad));
            int YSin = (int)Math.Ceiling(strSize.Width * Math.Sin(rad));
            int YCos = (int)Math.Ceiling(strSize.Height * Math.Cos(rad));
            // Bounding box of the rotated text, each term rounded up: text 100 by 20 at 30 degrees
            // gives X = 10 + 87 = 97 and Y = 50 + 18 = 68.
            int X = Math.Abs(XSin) + Math.Abs(XCos);
            int Y = Math.Abs(YSin) + Math.Abs(YCos);
            this.Width = X;
            this.Height = Y;
            int quadrant = (0 <= plusMinus && plusMinus < 90) ? 1 :
                        (90 <= plusMinus && plusMinus < 180) ? 2 :
                        (180 <= plusMinus && plusMinus < 270) ? 3 :
                        (270 <= plusMinus && plusMinus < 360) ? 4 : 0;
            // The origin is where the unrotated text's top-left corner goes so that the rotated
            // text fits the box: at 30 degrees, quadrant 1, it is (10, 0).
            int x = 0, y = 0;
            if (quadrant == 1)
            {
                x = Math.Abs(XSin);
            }
            else if (quadrant == 2)
            {
                x = X;
                y = Math.Abs(YCos);
                // After a text change the label is moved by the size difference from the previous
                // paint. In this quadrant that keeps its right edge in place; quadrant 3 keeps the
                // right and bottom edges and quadrant 4 the bottom edge. On the first paint rect
                // is still empty, so the shift is the whole new size.
                if (IsNewSize)
                {
                    Left += rect.Width - this.Width;
                    IsNewSize = false;
                }
            }
            else if (quadrant == 3)
            {
                x = Math.Abs(XCos);
                y = Y;
                if (IsNewSize)
                {
                    Top += rect.Height - this.Height;
                    Left += rect.Width - this.Width;
                    IsNewSize = false;
                }
            }
            else if (quadrant == 4)
            {
                y = Math.Abs(YSin);
                if (IsNewSize)
                {
                    Top += rect.Height - this.Height;
                    IsNewSize = false;
                }
            }
            graphics.TranslateTransform(x + offset.X, y + offset.Y);
            graphics.RotateTransform(RotateAngle);
            graphics.DrawString(NewText, this.Font, brush, 0, 0);
            // Resets to identity, so later drawing on the same Graphics, such as a print page, is
            // not rotated.
            graphics.Transform = new Matrix();
            // Remembers the bounds for the next IsNewSize adjustment.
            rect.X = this.Left;
            rect.Y = this.Top;
            rect.Width = this.Width;
            rect.Height = this.Height;
        }

        public void PrintLabel(Graphics graph, System.Drawing.Rectangle rec)
        {
            // Transparent labels print with no fill; otherwise the whole rectangle rec is filled,
            // and the text is then drawn offset by rec's position.
            if (this.BackColor != System.Drawing.Color.Transparent)
            {
                SolidBrush backgroundBrush = new SolidBrush(this.BackColor);
                graph.FillRectangle(backgroundBrush, rec);
            }
            ExecPaint(graph, rec);
        }
    }
}
