/*
 * Implements a vertical slider box: a title TextBox, a CoolTrackBar and a reference display
 * stacked in one Box, plus a right-click popup menu and a WPF toolbar that both call back into it.
 * Moving the thumb only sets a flag when autocalc is on, and releasing the mouse then runs the
 * calculator once through Global.window. Focus events publish the box as Global.actualSliderBox,
 * show its toolbar and write the name of the linked MathBox variable into the reference display;
 * losing focus clears that display again. SetSelection is a two-call toggle that records a start
 * and then an end value, and trackPanel_Paint draws that range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace Alravio {
	public class SliderBox : Box {
		public const int defaultWidth = 72;
		/// <summary>
		/// Name of the variable this slider is linked to, held as TChar cells that end at the first
		/// cell whose long64 is 0; element 0 also carries the source TextGrid.
		/// </summary>
		TChar[] _referenceName;
		public TChar[] referenceName {
			get { return _referenceName; }
		}									  
		public CoolTrackBar trackBar;
		Panel trackPanel;
		Panel titlePanel;
		protected TXDisplay refDisplay;
		public System.Windows.Controls.ToolBarTray ToolBar { get; set; }

		/// <summary>
		/// The setter keeps the popup menu check and, when present, the toolbar button in step with
		/// the flag.
		/// </summary>
		public bool IsAutoCalc {
			get {
				return _IsAutoCalc;
			}
			set {
				_IsAutoCalc = value;
				if (toolBar != null) {
					((SliderToolBar)ToolBar).buttonAutocalc.IsChecked = value;
				}
				if (popupMenu != null) {
					popupMenu.menuItemAutoCalc.Checked = value;
				}
			}
		}

		public SliderPopupMenu popupMenu = null;
		public MathBox referenceBox = null;
		public Token token = null;
		public string sliderName = "";
		/// <summary>
		/// Height in pixels reserved above the track for the title strip; bottomSpace is the strip
		/// below for the reference display, and SliderBox_SizeChanged derives the track height from
		/// both.
		/// </summary>
		public int titleSpace = 28;				//grafik parameter
		public int bottomSpace = 31;			//grafik parameter
		bool _IsAutoCalc = true;
		public new TextBox titleBox = null;
		/// <summary>
		/// Set by trackBar_ValueChanged while autocalc is on and consumed by trackBar_MouseUp, so a
		/// drag triggers one calculation on release rather than one per step.
		/// </summary>
		bool IsValueChanged = false;
		/// <summary>
		/// Inner width between the left and right margins, shared by the title, track and reference
		/// panels.
		/// </summary>
		public int clientWidth = defaultWidth - Global.marginRight - Global.marginLeft + 1;
		public Rectangle rangeRect = new Rectangle();
		Pen rangePen = new Pen(Color.LightBlue);

		//selection slider parameters
		protected bool _IsSelStartActivated = false;
		/// <summary>
		/// Autocalc state saved by the first SetSelection call and restored by the second.
		/// </summary>
		protected bool saveAutocalc = true;


		public SliderBox(Point dp, Panel parent) : base(parent) {
			Constructor(dp);
		}

		public SliderBox(Point dp) {
			Constructor(dp);
		}

		/// <summary>
		/// Shared setup for both constructors. The popup menu is created first because the
		/// IsAutoCalc setter writes to it. SliderBox_SizeChanged is called directly once the panels
		/// exist, so track and reference heights match the initial size; the toolbar is created
		/// last and registered with MainWindow.
		/// </summary>
		void Constructor(Point dp) {
			boxType = BoxType.Slider;

			popupMenu = new SliderPopupMenu(this);

			left = dp.X;
			top = dp.Y;
			sliderName = GetSliderName();
			IsAutoCalc = Global.IsSliderAutocal;

			trackPanel = new Panel();
			this.Controls.Add(trackPanel);
			trackPanel.Left = Global.marginLeft;
			trackPanel.Top = titleSpace;
			trackPanel.Width = clientWidth;
			trackPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			trackPanel.BackColor = Color.FromArgb(240, 240, 240);
			trackPanel.MouseEnter += new System.EventHandler(TrackBar_MouseEnter);

			titlePanel = new Panel();
			this.Controls.Add(titlePanel);
			titlePanel.Left = Global.marginLeft;
			titlePanel.Top = Global.marginTop;
			titlePanel.Height = titleSpace - Global.marginTop;
			titlePanel.Width = clientWidth;
			titlePanel.Dock = DockStyle.None;
			titlePanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			titlePanel.Show();
			titlePanel.BackColor = Color.FromArgb(240, 240, 240);

			titleBox = new TextBox();
			titlePanel.Controls.Add(titleBox);
			titleBox.Left = 8;
			titleBox.Top = 2;
			titleBox.Height = titlePanel.Height - 4;
			titleBox.Width = titlePanel.Width - 16; ;
			titleBox.Dock = DockStyle.None;
			titleBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			titleBox.Show();
			titleBox.BackColor = Color.FromArgb(240, 240, 240);
			titleBox.Text = sliderName;

			// The display is 64 cells wide, matching the 64-cell buffers filled by
			// GetSelectedName.
			refDisplay = new TXDisplay(64);
			this.Controls.Add(refDisplay);
			refDisplay.Left = Global.marginLeft;
			refDisplay.Top = this.Height - bottomSpace;          //marginBottom
			refDisplay.height = bottomSpace - Global.marginBottom;
			refDisplay.width = clientWidth;
			refDisplay.BorderStyle = System.Windows.Forms.BorderStyle.None;
			refDisplay.Dock = DockStyle.None;
			refDisplay.MouseEnter += new System.EventHandler(TrackBar_MouseEnter);
			refDisplay.Show();
			refDisplay.BackColor = Color.FromArgb(240, 240, 240);

			trackBar = new CoolTrackBar();
			trackBar.Orientation = Orientation.Vertical;
			trackPanel.Controls.Add(trackBar);
			trackBar.Dock = DockStyle.Left;
			trackBar.Width = defaultWidth;
			trackBar.MouseEnter += new System.EventHandler(TrackBar_MouseEnter);
			trackPanel.Show();
			trackBar.Show();

			trackBar.ValueChanged += new EventHandler(trackBar_ValueChanged);
			trackPanel.Paint += new System.Windows.Forms.PaintEventHandler(trackPanel_Paint);
			trackPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(trackPanel_MouseClick);
			trackBar.MouseUp += new MouseEventHandler(trackBar_MouseUp);
			trackBar.MouseDown += new MouseEventHandler(trackBar_MouseDown);
			trackPanel.MouseDown += new MouseEventHandler(trackBar_MouseDown);
			refDisplay.MouseClick += new MouseEventHandler(trackPanel_MouseClick);
			this.GotFocus += new EventHandler(SliderBox_GotFocus);
			this.LostFocus += new EventHandler(SliderBox_LostFocus);
			trackPanel.LostFocus += new EventHandler(SliderBox_LostFocus);
			trackPanel.GotFocus += new EventHandler(SliderBox_GotFocus);
			trackBar.GotFocus += new EventHandler(SliderBox_GotFocus);
			trackBar.LostFocus += new EventHandler(SliderBox_LostFocus);
			titleBox.GotFocus += new EventHandler(titleBox_GotFocus);
			titleBox.LostFocus += new EventHandler(titleBox_LostFocus);
			titleBox.TextChanged += new EventHandler(titleBox_TextChanged);
			this.SizeChanged += new EventHandler(SliderBox_SizeChanged);

			minHeight = 80;
			minWidth = defaultWidth;
			maxWidth = defaultWidth;
			width = defaultWidth;
			SliderBox_SizeChanged(null, null);

			ToolBar = new SliderToolBar(this);
			MainWindow.AddToolBar(ToolBar);
			IsAutoCalc = true;
			Refresh();
		}


		/// <summary>
		/// Unregisters the box as the active slider and takes its toolbar off the main window
		/// before the base class releases the box itself.
		/// </summary>
		public override void FreeBox() {
			if (Global.actualSliderBox == this) {
				Global.actualSliderBox = null;
			}
			MainWindow.HideToolBar(ToolBar);
			MainWindow.RemoveToolBar(ToolBar);
			base.FreeBox();
		}


		/// <summary>
		/// Draws the selected range as a gray frame beside the track, mapping track positions to
		/// pixels with 11-pixel insets at top and bottom. Pixels per step use integer division: a
		/// track height of 200 gives rangeSpace 178, and with Maximum 10 that is 17 per step, so
		/// selStart 2 and selEnd 6 give Y = 11 + 178 - 102 = 87 and Height 68.
		/// </summary>
		void trackPanel_Paint(object sender, PaintEventArgs e) {
			int settingLine = 11;       //Zeilenabstand oben / unten
			int rangeSpace = trackBar.Height - 2 * settingLine;

			rangeRect.Width = 52;
			//need range?
			if (trackBar.select && trackBar.Maximum > 0) {
				rangeRect.Y = settingLine + rangeSpace - rangeSpace / trackBar.Maximum * trackBar.selEnd;
				rangeRect.Height = rangeSpace / trackBar.Maximum * (trackBar.selEnd - trackBar.selStart);
				rangePen.Width = 2f;
				rangePen.Color = Color.Gray;
				e.Graphics.DrawRectangle(rangePen, rangeRect);
			}
		}


		void TitlePanel_Paint(object sender, PaintEventArgs e) {
			e.Graphics.DrawString(sliderName, this.Font, new SolidBrush(Color.Black), 4, 2);
		}
		
		
		/// <summary>
		/// Any thumb movement drops the shown range and records the new position in aPos; with
		/// autocalc on it only marks the value as changed and leaves the calculation to
		/// trackBar_MouseUp.
		/// </summary>
		void trackBar_ValueChanged(object sender, System.EventArgs e) {
			trackBar.select = false;
			trackBar.aPos = trackBar.Value;
			if (this.CanFocus) this.Focus();
			if (IsAutoCalc) {
				IsValueChanged = true;
			}
			trackBar.select = false;
		}


		void trackBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Nothing happens while Global.mathEngine is set; IsValueChanged then stays true and
			// is acted on at a later release.
			if (Global.mathEngine != null) return;
            if (IsValueChanged) {
                Global.window.CommandCalculator_Execute(new object(), null);
                IsValueChanged = false;
            }
		}

		void TrackBar_MouseEnter(object sender, EventArgs e) {
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// The right button opens the popup menu at the click point; this handler is attached to
		/// both the track bar and its panel.
		/// </summary>
		void trackBar_MouseDown(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				popupMenu.Show(this, e.Location);
			}
		}

		void trackPanel_MouseClick(object sender, MouseEventArgs e) {
			if (this.CanFocus) this.Focus();
		}

		/// <summary>
		/// Clears the global active slider, the focus frame and the reference display from column
		/// 0; InvalidateRequerySuggested makes WPF command bindings query CanExecute again.
		/// </summary>
		void SliderBox_LostFocus(object sender, EventArgs e) {
			Global.actualSliderBox = null;
			IsBorderLine = false;
			HasFocus = false;
			ClearReferenceBoxFrom(0);
			Refresh();
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Mirror of the lost-focus path: makes this the active slider, rewrites the title and
		/// reference name, syncs the ribbon autocalc button and shows this box's toolbar.
		/// </summary>
		void SliderBox_GotFocus(object sender, EventArgs e) {
			Global.actualSliderBox = this;
			IsBorderLine = true;
			HasFocus = true;
			titleBox.Text = sliderName;
			WriteReferenceName();
			Global.window.RibbonButtonSliderAutocalc.IsChecked = IsAutoCalc;
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();
			Refresh();
			MainWindow.ShowToolBar(ToolBar);
		}

		/// <summary>
		/// Every edit of the title renames the slider at once.
		/// </summary>
		void titleBox_TextChanged(object sender, EventArgs e) {
			sliderName = titleBox.Text;
		}

		void titleBox_LostFocus(object sender, EventArgs e) {
			titleBox.BackColor = Color.FromArgb(240, 240, 240);
		}

		void titleBox_GotFocus(object sender, EventArgs e) {
			titleBox.BackColor = Color.FromArgb(250, 250, 250);
		}

		/// <summary>
		/// The track panel fills the height between the title strip and the reference strip; for
		/// example a height of 200 gives 200 - 28 - 31 + 1 = 142 pixels.
		/// </summary>
		void SliderBox_SizeChanged(object sender, EventArgs e) {
			trackPanel.Height = this.Height - titleSpace - bottomSpace + 1;
			refDisplay.Top = this.Height - bottomSpace - 1;
		}

		/// <summary>
		/// Returns the first of S1, S2, ... up to S254 that no slider in Global.boxList uses,
		/// checking each candidate against the whole list; if all 254 are taken it returns S254.
		/// The constructor calls it before this box's own sliderName is set, so that empty name
		/// never matches.
		/// </summary>
		string GetSliderName() {
			string sName = "";
			Box bx = null;
			bool bFound;
			int i = 1;

			while (i < 255) {
				sName = "S" + i.ToString();
				bx = Global.boxList;
				bFound = false;
				while (bx != null) {
					if (bx.boxType == BoxType.Slider) {
						if ((bx as SliderBox).sliderName == sName) {
							bFound = true;
							break;
						}
					}
					bx = bx.next;
				}
				if (bFound == false) return sName;
				i++;
			}
			return sName;
		}

		public void RefreshTitle() {
			titleBox.Text = sliderName;
		}

		/// <summary>
		/// Fits the track to a token. For a list token each position indexes one element, so
		/// Maximum is count - 1 and TickFrequency is Maximum / 16 + 1 (100 items give 99 / 16 + 1 =
		/// 7). Control.Invoke runs those assignments on the track bar's UI thread, and tokens
		/// without the List flag get Maximum 0.
		/// </summary>
		public void ResizeTrackRange(Token tk) {
			trackBar.Invoke((Action)(() => { trackBar.Minimum = 0; }));
			if ((tk.typeFlag & NumTypeFlagSet.List) != 0) {
				trackBar.Invoke((Action)(() => { trackBar.Maximum = tk.list.Count - 1; }));
				trackBar.Invoke((Action)(() => { trackBar.TickFrequency = trackBar.Maximum / 16 + 1; }));
			}
			else {
				trackBar.Maximum = 0;
			}
		}

		//--------------------- selection slider methods ----------------------------

		protected bool IsSelStartActivated {
			get {
				return _IsSelStartActivated;
			}
			// The setter also shows the pending-selection state on the ribbon radio button.
			set {
				_IsSelStartActivated = value;
				Global.window.RadioButtonSliderSelection.IsChecked = value;
			}
		}


		/// <summary>
		/// The first call records the current value as selStart and turns autocalc off, so moving
		/// to the end point does not recalculate. The second call stores the current value as the
		/// other end and swaps so selStart never exceeds selEnd (start 7, value 3 gives 3..7). It
		/// then turns range drawing on, restores autocalc and recalculates if autocalc is on.
		/// </summary>
		public void SetSelection() {
			if (!IsSelStartActivated) {
				IsSelStartActivated = true;
				trackBar.selStart = trackBar.Value;
				saveAutocalc = IsAutoCalc;
				IsAutoCalc = false;
			}
			else {
				IsSelStartActivated = false;
				if (trackBar.selStart > trackBar.Value) {
					trackBar.selEnd = trackBar.selStart;
					trackBar.selStart = trackBar.Value;
				}
				else {
					trackBar.selEnd = trackBar.Value;
				}
				trackBar.select = true;
				IsAutoCalc = saveAutocalc;
				if (IsAutoCalc) {
					Global.window.CommandCalculator_Execute(new object(), null);
				}
				trackBar.Refresh();
			}
		}


		/// <summary>
		/// Links the slider to the name selected in the active MathBox; nothing changes when
		/// GetSelectedName finds no name.
		/// </summary>
		public void SetReferenceOnClick() {
			TChar[] name = new TChar[64];
			if (MathBox.ActualMathBox.textGrid.GetSelectedName(ref name)) {
				SetReferenceName(name, MathBox.ActualMathBox);
			}
		}


		/// <summary>
		/// A null MathBox is ignored. The passed array becomes referenceName, and its first cell is
		/// tagged with that box's TextGrid before the display is rewritten.
		/// </summary>
		public void SetReferenceName(TChar[] name, MathBox mb) {
			if (mb != null) {
				_referenceName = new TChar[name.Length + 1];
				_referenceName = name;
				_referenceName[0].textGrid = mb.textGrid;
				referenceBox = mb;
				WriteReferenceName();
            }
        }


        /// <summary>
        /// Copies cells into row 0 of the display up to the first cell whose long64 is 0, then
        /// blanks the remaining columns; the name must hold such a terminator within the array.
        /// </summary>
        public void WriteReferenceName() {
			if (referenceName != null) {
				int i = 0;
				while (referenceName[i].long64 != 0) {
					refDisplay.textGrid.textCell[i, 0] = referenceName[i];
					i++;
				}
				ClearReferenceBoxFrom(i);
			}
		}


		/// <summary>
		/// Blanks row 0 from column i up to the display's colCount and repaints; does nothing while
		/// no reference name is set.
		/// </summary>
		public void ClearReferenceBoxFrom(int i) {
			if (referenceName != null) {
				while (i < refDisplay.textGrid.colCount) {
					refDisplay.textGrid.textCell[i, 0] = new TChar();
					i++;
				}
				refDisplay.Refresh();
			}
		}


	}
}
