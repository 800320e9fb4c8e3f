/*
 * Provides the two-column name/value list used by the debugger panels. ListPanel stacks a title
 * row and a Name/Value header above an owner-drawn list of Token rows. The header splitter's
 * position sets the x offset where ColumnListBox paints each value. Clicking a list-typed row
 * inserts its elements as indented rows directly beneath it, and clicking it again removes them.
 * The ListHead and ListItem option bits mark expanded rows and child rows, and the watch field
 * holds a child row's indent depth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EvbeTra;
using System.Windows.Forms;

namespace Alravio
{
    public class ColumnListBox : ListBox
    {
        /// <summary>
        /// X offset of the value column, set through tabPosition from ListPanel.valueTab.
        /// </summary>
        int vTab = 0;
        
        private void DrawItem(Object sender, DrawItemEventArgs e)
        {
            Number n;
            // A negative index arrives when there is no item to draw, so nothing is painted.
            if (e.Index < 0) return;
            e.DrawBackground();
            string str = "";
            n = this.Items[e.Index] as Number;
            Brush fgb = new SolidBrush(Color.Black);

            // Items that are not Number get only the background.
            if (n != null)
            {
                if ((EvbeTra.NumberOptionsFlagSet.ListItem&n.options) != 0)
                {
                    // Child rows are indented two spaces per depth level: watch 2 gives four
                    // spaces before the name.
                    int i = n.watch;
                    while (i>0)
                    {
                        str+="  ";
                        i--;
                    }
                }
                str += this.Items[e.Index].ToString();
                e.Graphics.DrawString(str, this.Font, fgb, e.Bounds.Left + 2, e.Bounds.Top);
                // The value is drawn separately at vTab so it lines up under the Value header
                // whatever the length of the name.
                e.Graphics.DrawString(DebugTools.NumToString( n), this.Font, fgb, vTab, e.Bounds.Top);
            }
        }
        public int tabPosition
        {
            set { 
                vTab=value;
            }
        }
        public ColumnListBox()
        {
            // Hooks painting; this handler only runs because ListPanel sets
            // DrawMode.OwnerDrawFixed.
            base.DrawItem += new DrawItemEventHandler(DrawItem);
        }
    }
    public class TitlePanel:Panel
    {
        /// <summary>
        /// Draws a gray line along the bottom pixel row to separate the header rows.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Pen p=new Pen(Color.Gray);
            pe.Graphics.DrawLine(p,this.Left,this.Height-1,this.Width,this.Height-1);
        }
    }
    public class ListPanel : Panel
    {
        TitlePanel leftPanel;
        TitlePanel rightPanel;
        Panel topPanel;
        TitlePanel titlePanel;
        SplitContainer splitter;
        Label leftTitle;
        Label rightTitle;
        Label topTitle;
        /// <summary>
        /// Incremented by Add and returned as the index of the new row.
        /// </summary>
        int highRow;
        int valTab;
        int rowHeight;
        public ColumnListBox listBox;

        public ListPanel(int colWidth)
        {
            rowHeight = 20;
            highRow = -1;
            this.BorderStyle = BorderStyle.None;

            topPanel = new Panel();
            this.Controls.Add(topPanel);
            // The header is 42 pixels high: the 20-pixel title row plus the 22-pixel Name/Value
            // splitter row.
            topPanel.Height = 2 * rowHeight + 2;
            topPanel.Dock = DockStyle.Top;
            topPanel.BorderStyle = BorderStyle.None;
            topPanel.BackColor = System.Drawing.Color.White;

            titlePanel = new TitlePanel();
            topPanel.Controls.Add(titlePanel);
            titlePanel.Height = rowHeight;
            titlePanel.Dock = DockStyle.Top;
            titlePanel.BorderStyle = BorderStyle.None;

            topTitle = new Label();
            titlePanel.Controls.Add(topTitle);
            topTitle.Height = rowHeight - 2;
            topTitle.ForeColor = Color.Black;
            topTitle.Dock = DockStyle.None;
            topTitle.Text = "List Title";
            topTitle.Left = 4;
            topTitle.Top = 1;

            // Its two panes form the Name and Value header cells; the splitter position is reused
            // as the value column offset.
            splitter = new SplitContainer();
            topPanel.Controls.Add(splitter);
            splitter.Dock = DockStyle.Bottom;
            splitter.Width = 2;
            splitter.Height = rowHeight + 2;
            splitter.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.splitter_SplitterMoving);
            splitter.BorderStyle = BorderStyle.None;
            splitter.ForeColor = System.Drawing.Color.Black;
            splitter.BackColor = System.Drawing.Color.Gray;
            leftPanel = new TitlePanel();
            splitter.Panel1.Controls.Add(leftPanel);
            leftPanel.Dock = DockStyle.Fill;
            leftPanel.BorderStyle = BorderStyle.None;
            leftPanel.BackColor = System.Drawing.Color.White;

            rightPanel = new TitlePanel();
            splitter.Panel2.Controls.Add(rightPanel);
            rightPanel.Dock = DockStyle.Fill;
            rightPanel.BorderStyle = BorderStyle.None;
            rightPanel.BackColor = System.Drawing.Color.White;

            leftTitle = new Label();
            leftPanel.Controls.Add(leftTitle);
            leftTitle.AutoSize = true;
            leftTitle.Height = 16;
            leftTitle.Dock = DockStyle.None;
            leftTitle.Text = "Name";
            leftTitle.Left = 4;
            leftTitle.Top = 2;
            topTitle.ForeColor = Color.Black;

            rightTitle = new Label();
            rightPanel.Controls.Add(rightTitle);
            rightTitle.AutoSize = true;
            rightTitle.Height = 16;
            rightTitle.Dock = DockStyle.None;
            rightTitle.Text = "Value";
            rightTitle.Left = 4;
            rightTitle.Top = 2;
            topTitle.ForeColor = Color.Black;


            listBox = new ColumnListBox();
            this.Controls.Add(listBox);
            listBox.Dock = DockStyle.Fill;
            // Owner draw lets ColumnListBox.DrawItem paint the indented name and the value column.
            listBox.DrawMode = DrawMode.OwnerDrawFixed;
            listBox.BorderStyle = BorderStyle.None;
            listBox.Click += new System.EventHandler(this.listBox_Click);
            // The value column starts at the header splitter's initial position.
            valueTab=splitter.SplitterDistance;
        }
        public int valueTab
        {
            set
            {
                valTab = value;
                listBox.tabPosition = value;
            }
            get
            {
                return valTab;
            }
        }
        /// <summary>
        /// Number of rows currently shown, including expanded child rows.
        /// </summary>
        public int rowCount
        {
            get
            {
                return listBox.Items.Count; 
            }
        }
        public void SetListTitle(string s)
        {
            topTitle.Text = s;
        }
        public void SetLeftTitle(string s)
        {
            leftTitle.Text = s;
        }
        public void SetRightTitle(string s)
        {
            rightTitle.Text = s;
        }
        /// <summary>
        /// Toggles a list-typed row: a row marked ListHead is collapsed, and any other list row has
        /// its elements inserted right after it.
        /// </summary>
        private void listBox_Click(object sender, EventArgs e)
        {
            int j = listBox.SelectedIndex;
            if (j < 0) return;
            Number n=  listBox.Items[j] as Number;
            if((NumTypeFlagSet.List&n.typeFlag)!=0)
            {
                int i;
                if((EvbeTra.NumberOptionsFlagSet.ListHead&n.options)!=0)
                {
                    i = j + 1;
                    // Children sit one level deeper than their head, and children of a global head
                    // are always at depth 1.
                    int depth = (EvbeTra.NumberOptionsFlagSet.Global & n.options) != 0 ? 1 : n.watch + 1;
                    // Removes every consecutive ListItem row after the head at or below its element
                    // depth, including elements of nested lists that were expanded.
                    while (i < listBox.Items.Count && (EvbeTra.NumberOptionsFlagSet.ListItem & ((Number)listBox.Items[i]).options) != 0 && ((Number)listBox.Items[i]).watch >= depth)
                    {  // remove des list items
                        ((Number)listBox.Items[i]).options &= ~EvbeTra.NumberOptionsFlagSet.ListHead;
                        listBox.Items.RemoveAt(i);
                    }
                    n.options &= ~EvbeTra.NumberOptionsFlagSet.ListHead; // clear list cursor
                    return;
                }
                // Expand: children go at rows j+1 onward in list order; a non-global head at depth
                // 1 on row 5 with three elements gets them on rows 6 to 8 at depth 2, each flagged
                // ListItem so DrawItem indents it and a later collapse finds it.
                n.options |= EvbeTra.NumberOptionsFlagSet.ListHead;
                int ind;
                if ((EvbeTra.NumberOptionsFlagSet.Global & n.options) != 0)
                {
                    ind = 1;
                }
                else
                {
                    ind = n.watch + 1;
                }
                for (i = 0; i < n.list.Count; i++)
                {
                    listBox.Items.Insert(j + 1 + i, n.list[i]);
                    n.list[i].watch = ind;
                    n.list[i].options |= EvbeTra.NumberOptionsFlagSet.ListItem;
                }
                return;
            }
        }
        private void splitter_SplitterMoving(object sender,SplitterCancelEventArgs e)
        {
            // Moves the value column with the header splitter during the drag and repaints at each
            // step.
            valueTab=e.SplitX;
            listBox.Refresh();
        }

        /// <summary>
        /// Every item must be a Token; any other object throws InvalidCastException at the cast.
        /// </summary>
        public int Add(object obj)
        {
            highRow++;
            listBox.Items.Add((Token)obj);
            return highRow;
        }
        public void Clear()
        {
            // Expansion flags are stripped first so a token shown again later starts collapsed and
            // unindented.
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                ((Token)listBox.Items[i]).options &= ~EvbeTra.NumberOptionsFlagSet.ListHead;
                ((Token)listBox.Items[i]).options &= ~EvbeTra.NumberOptionsFlagSet.ListItem;
            }           
            listBox.Items.Clear();
        }
    }
}
