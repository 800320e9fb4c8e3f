/*
 * Hosts the debugger window, a top-most tool window that stacks four name/value list panels
 * (trace, watch, local variables and global variables) in three nested horizontal splitters, and
 * holds the step and run flags that its click handlers set. Each handler sets flags and calls
 * DebugTools.DisableDebugMenues. The flags are read back through continues, nextStep, stepOver and
 * ignoreBreak. Reading continues or ignoreBreak clears its flag, so one click is consumed by one
 * read. Panel rows are Token objects appended by AddTrace, AddWatch, SetLocalValue and
 * SetGlobalValue, and Reset empties all of them.
 */
using EvbeTra;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Alravio
{
    public class Debug : Form
    {

        /// <summary>
        /// Layout: hSplit0 holds trace on top and hSplit1 below, hSplit1 holds watch on top and
        /// hSplit2 below, and hSplit2 holds local above global.
        /// </summary>
        private System.Windows.Forms.SplitContainer hSplit0;
        private System.Windows.Forms.SplitContainer hSplit1;
        private System.Windows.Forms.SplitContainer hSplit2;
        public ListPanel trace;
        public ListPanel watch;
        public ListPanel global;
        public ListPanel local;
        /// <summary>
        /// Set by every click handler and cleared when read through continues.
        /// </summary>
        private bool vCont = false;
        /// <summary>
        /// vStep stays set until ClearNextStep; overStep stays set until ClearStepOver or a Step
        /// Into, Run or Ignore Break click.
        /// </summary>
        private bool vStep = false;
        private bool overStep = false;
        private bool ignoreBrk = false;
        /// <summary>
        /// Watched tokens in the order added; ShowWatchValues rebuilds the watch panel from this
        /// list.
        /// </summary>
        private List<Token> watchList;
        private System.ComponentModel.IContainer components = null;

        public Debug()
        {
            // Registers this form as the shared instance, so DebugTools sees it even when the form
            // is created directly rather than through DebugTools.Show.
            DebugTools.debug = this;
            this.TopMost = true;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;

            hSplit0 = new SplitContainer();
            this.Controls.Add(hSplit0);
            hSplit0.Dock = DockStyle.Fill;
            hSplit0.BorderStyle = BorderStyle.FixedSingle;
            hSplit0.Orientation = Orientation.Horizontal;
            hSplit0.ForeColor = SystemColors.Control;
            hSplit0.Location = new System.Drawing.Point(0, 0);
            hSplit0.Panel1MinSize = 40;
            hSplit0.Panel2MinSize = 120;
            // The trace panel gets a quarter of the outer height; the lower three quarters hold
            // the other three panels.
            hSplit0.SplitterDistance = hSplit0.Height / 4;
            hSplit0.SplitterWidth = 2;
            // All three splitters share these two handlers, which only switch the cursor during
            // and after a drag.
            hSplit0.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.hSplit0_SplitterMoved);
            hSplit0.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.hSplit0_SplitterMoving);


            hSplit1 = new SplitContainer();
            hSplit0.Panel2.Controls.Add(hSplit1);
            hSplit1.Dock = DockStyle.Fill;
            hSplit1.BorderStyle = BorderStyle.FixedSingle;
            hSplit1.Orientation = Orientation.Horizontal;
            hSplit1.ForeColor = SystemColors.Control;
            hSplit1.Location = new System.Drawing.Point(0, 0);
            hSplit1.Panel1MinSize = 40;
            hSplit1.Panel2MinSize = 80;
            // The watch panel takes a third of the height left below the trace panel.
            hSplit1.SplitterDistance = hSplit1.Height / 3;
            hSplit1.SplitterWidth = 2;
            hSplit1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.hSplit0_SplitterMoved);
            hSplit1.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.hSplit0_SplitterMoving);


            hSplit2 = new SplitContainer();
            hSplit1.Panel2.Controls.Add(hSplit2);
            hSplit2.Dock = DockStyle.Fill;
            hSplit2.BorderStyle = BorderStyle.FixedSingle;
            hSplit2.Orientation = Orientation.Horizontal;
            hSplit2.ForeColor = SystemColors.Control;
            hSplit2.Location = new System.Drawing.Point(0, 0);
            hSplit2.Panel1MinSize = 40;
            hSplit2.Panel2MinSize = 40;
            // The local and global panels split the remaining height evenly.
            hSplit2.SplitterDistance = hSplit2.Height / 2;
            hSplit2.SplitterWidth = 2;
            hSplit2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.hSplit0_SplitterMoved);
            hSplit2.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.hSplit0_SplitterMoving);


            // Each ListPanel is built with the form's client width and then docked to fill its
            // splitter pane.
            trace = new ListPanel(this.ClientSize.Width);
            trace.SetListTitle("Trace List");
            hSplit0.Panel1.Controls.Add(trace);
            trace.Location = new System.Drawing.Point(0, 0);
            trace.Dock = DockStyle.Fill;

            watch = new ListPanel(this.ClientSize.Width);
            watch.SetListTitle("Watch List");
            hSplit1.Panel1.Controls.Add(watch);
            watch.Location = new System.Drawing.Point(0, 0);
            watch.Dock = DockStyle.Fill;

            local = new ListPanel(this.ClientSize.Width);
            local.SetListTitle("Local Variables");
            hSplit2.Panel1.Controls.Add(local);
            local.Location = new System.Drawing.Point(0, 0);
            local.Dock = DockStyle.Fill;

            global = new ListPanel(this.ClientSize.Width);
            global.SetListTitle("Global Variables");
            hSplit2.Panel2.Controls.Add(global);
            global.Location = new System.Drawing.Point(0, 0);
            global.Dock = DockStyle.Fill;
            // Starts empty; Reset later replaces it with a fresh empty list.
            watchList = new List<Token>(1);
        }

        private void hSplit0_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            Cursor.Current = System.Windows.Forms.Cursors.NoMoveVert;
        }

        private void hSplit0_SplitterMoved(object sender, SplitterEventArgs e)
        {
            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Lower-case wrapper over Form.Visible.
        /// </summary>
        public bool visible
        {
            get
            {
                return Visible; 
            }
            set
            {
                Visible = value; 
            }
        }
        /// <summary>
        /// Index of the last row in the trace panel, or -1 when it is empty; AddTrace reads it
        /// right after appending, so it yields the new row's index.
        /// </summary>
        public int highWatch
        {
            get
            {
                return trace.rowCount - 1;
            }
        }
        /// <summary>
        /// rowCount - 1 of the global panel, so -1 when empty; highLocal does the same for the
        /// local panel.
        /// </summary>
        public int highGlobal
        {
            get
            {
                return global.rowCount - 1;
            }
        }
        public int highLocal
        {
            get
            {
                return local.rowCount - 1;
            }
        }
        /// <summary>
        /// Read-and-clear: returns true once after a click and resets vCont, so a second read
        /// returns false until another click.
        /// </summary>
        public bool continues
        {
            get
            {
                bool c = vCont;
                vCont = false;
                return c;
            }
        }
        /// <summary>
        /// Unlike continues, reading does not clear the flag; only ClearNextStep does.
        /// </summary>
        public bool nextStep
        {
            get
            {
                return vStep;
            }
        }
        public void SetNextStep()
        {
            vStep = true;
        }
        public void ClearNextStep()
        {
            vStep = false;
        }
        /// <summary>
        /// Stepping over also implies a step, so both flags are raised together; ClearStepOver
        /// drops only overStep.
        /// </summary>
        public void SetStepOver()
        {
            overStep = true;
            vStep = true;
        }
        public void ClearStepOver()
        {
            overStep = false;
        }
        public bool stepOver
        {
            get
            {
                return overStep;
            }
        }
        /// <summary>
        /// The getter clears the flag the same way continues does; the setter only stores the
        /// value.
        /// </summary>
        public bool ignoreBreak
        {
            get
            {
                bool b = ignoreBrk;
                ignoreBrk = false;
                return b;
            }
            set
            {
                ignoreBrk = value;
            }
        }
        /// <summary>
        /// Step Into turns on step mode, turns off step-over and raises vCont for one read of
        /// continues; the menu flags stay off until EnableDebugMenues is called again.
        /// </summary>
        public void OnStepIntoClick()
        {
            overStep = false;
            vStep = true;
            vCont = true;
            DebugTools.DisableDebugMenues();
        }
        public void OnStepOverClick()
        {
            overStep = true;
            vStep = true;
            vCont = true;
            DebugTools.DisableDebugMenues();
        }
        /// <summary>
        /// Run clears both stepping flags, so only the continue flag is left set.
        /// </summary>
        public void OnRunClick()
        {
            vCont = true;
            overStep = false;
            vStep = false;
            DebugTools.DisableDebugMenues();
        }
        public void OnIgnoreBreakClick()
        {
            vCont = true;
            overStep = false;
            vStep = false;
            DebugTools.DisableDebugMenues();
            // Set after DisableDebugMenues through the property setter; the next read of
            // ignoreBreak returns true and clears it.
            ignoreBreak = true;
        }


        public void SetTraceValue(Number n)
        {
        }
        
        /// <summary>
        /// Empties all four panels (ListPanel.Clear also strips list expansion flags from their
        /// tokens) and discards the watch list, so tokens that were watched must be added again.
        /// </summary>
        public void Reset()
        {
            trace.Clear();
            local.Clear();
            global.Clear();
            watch.Clear();
            watchList=new List<Token>(100);
        }
        public void AddVariable(Token n, ListPanel vle)
        {
            vle.Add(n);
        }
        public void AddTrace(Token n)
        {
            AddVariable(n, trace);
            // Marks the token as traced and records its row index in its watch field; with 3 rows
            // before the add, the list then has 4 rows and watch becomes 3.
            n.options |= NumberOptionsFlagSet.Trace;
            n.watch = highWatch;
        }
        public void AddWatch(Token n)
        {
            // A token already in the list (compared with ==) is ignored, so each token appears
            // once in the watch panel.
            for (int i = 0; i < watchList.Count; i++)
            {
                if (n == watchList[i])return;
            }

            AddVariable(n, watch);
            watchList.Add(n);
        }
        public void ShowWatchValues()
        {
            // Clearing also removes any expanded list rows; the watched tokens are then re-added
            // in insertion order and the list is repainted, so the values read at paint time are
            // current.
            watch.Clear();
            for(int i = 0;i < watchList.Count;i++)
            {
                AddVariable(watchList[i],watch);
            }
            watch.listBox.Refresh();
        }
        public void SetTraceValue(Token n)
        {
            // Rows read their value from the token at paint time, so a repaint is enough to show a
            // new value; n itself is not used.
            trace.listBox.Refresh();
        }
        public void SetGlobalValue(Token n)
        {
            // Appends without checking for duplicates; EnableDebugMenues empties the local and
            // global panels so they start empty each time the menus are enabled.
            AddVariable(n,global);
        }
        public void SetLocalValue(Token n)
        {
            AddVariable(n, local);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 390);
            this.Name = "Form2";
            this.Text = "Form2";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
