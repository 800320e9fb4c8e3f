/*
 * Draws line traces, one per buffer, on a light green panel placed inside a PlotBox. The
 * constructor creates the panel, sizes it through RefreshSize, creates the drawing pen and sets up
 * a 40 ms timer that is left disabled. Each resize recomputes the panel size, sets yOffset to half
 * the panel height and rebuilds rayCount buffers, each holding one point per pixel column. The
 * panel's Paint handler then shifts the drawing down by yOffset and draws every buffer's points as
 * one connected line.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Threading;

namespace Alravio
{
    /// <summary>
    /// One node of a singly linked list, holding the points of one trace in ray and the following
    /// node in next.
    /// </summary>
    public class ScopeBuffer
    {
        public ScopeBuffer next;
        public Point[] ray;

        public ScopeBuffer() { }
    }

    public class ScopeBox : PlotBox
    {
        private Color backColor = Color.LightGreen;
        private Color axisColor = Color.Green;
        private Color rayColor = Color.DarkGreen;

        private Pen rayPen;

        private DispatcherTimer timer = new DispatcherTimer();
        private TimeSpan timeSpan = TimeSpan.FromSeconds(0.04);

        private Panel scope = null;
        private int rayCount = 2;

        private int yOffset = 0;

        private ScopeBuffer buffer=null;

        public ScopeBox(Point location)
        {
            boxType = BoxType.Scope;
            left = location.X;
            top = location.Y;

            scope = new Panel();
            scope.BackColor = Color.LightGreen;

            this.Controls.Add(scope);

            scope.Left = 8;  // The scope panel is inside the PlotBox
            scope.Top = 8;   // 8 pixel from the top

            RefreshSize();   // Set the size and position of the scope panel

            scope.Show();
            scope.BackColor = Color.LightGreen;
            rayPen = new Pen(new SolidBrush(rayColor));

            timer.IsEnabled = false;  // Start with non-activ timer.
            timer.Interval = timeSpan;
            timer.Tick += new EventHandler(timer_Tick);

            this.Resize += new EventHandler(ScopeBox_Resize);
            scope.Paint += new PaintEventHandler(scope_Paint);
        }

        void timer_Tick(object sender, EventArgs e)
        {
        }

        private void scope_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;

            // Orient the scope to the middle
            System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
            // Shifting by yOffset puts a point with Y = 0 on the panel's middle line. For example,
            // a panel 160 high draws Y = 0 at row 80.
            m.Translate(0, (float)yOffset);
            e.Graphics.Transform = m;

            // The loop walks the list from its head, and skips a buffer whose point array is
            // empty.
            for (ScopeBuffer b = buffer; b != null; b = b.next)
            {
                if (b.ray.Length != 0)
                {
                    e.Graphics.DrawLines(rayPen, b.ray);
                }
            }
        }

        private void ScopeBox_Resize(object sender, EventArgs e)
        {
            RefreshSize();
            // The offset is computed after RefreshSize, so it uses the new panel height. The
            // buffers are rebuilt because their length must match the new panel width.
            yOffset = scope.Height / 2;
            NewBuffer(rayCount);
        }

        /// <summary>
        /// Discards the old list and prepends n new nodes. Each node gets one point per panel pixel
        /// column, with X equal to the column index and Y left at 0. For a panel width of 276, X
        /// runs from 0 to 275, and every trace starts as a flat line through the middle.
        /// </summary>
        private void NewBuffer(int n)
        {
            ScopeBuffer s = null;
            buffer = null;

            for ( int i = 0; i < n; i++ )
            {
                s = new ScopeBuffer();
                s.ray = new Point[scope.Width];

                for ( int j = 0; j < s.ray.Length; j++ )
                {
                    s.ray[j].X = j;
                }

                s.next = buffer;
                buffer = s;
            }
        }

        /// <summary>
        /// The panel sits at (8, 8) and is made 24 pixels narrower and 40 pixels shorter than the
        /// box. With width 300 and Height 200 it becomes 276 × 160. The width is read from the
        /// width field and the height from the Height property.
        /// </summary>
        protected void RefreshSize()
        {
            scope.Width = width - 3 * 8;
            scope.Height = Height - 2 * 20;
        }
    }
}
