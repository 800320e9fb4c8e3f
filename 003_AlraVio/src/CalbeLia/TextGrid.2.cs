 /*
  * Holds the character matrix of one formula box: three parallel arrays of cells, root records and
  * shift marks, all sized colCount by rowCount and replaced together whenever the grid grows or
  * shrinks. Typed keys reach KeyPressHandle or KeyDownHandler and then InitChar. InitChar writes
  * one cell, opens columns in insert mode and keeps the Numerator, Denominator, Slash, Star and
  * Rism marks of fractions and tall brackets consistent. Column shifts, root levels, brackets and
  * integrals are built from the same primitives, and most edits queue an area on the box's
  * RefreshList and drop the matching CellVisual entries. The cursor (actCol, actRow) is mirrored
  * into the static worksheet grid as box origin plus local cell, and a static event lets every
  * non-result grid react when any cursor moves.
  */
 using System;
 using System.Globalization;
 using System.Windows;
 using System.Windows.Input;
 using System.Runtime.InteropServices;
 using AlraVio;
 using Rectangle = System.Drawing.Rectangle;

namespace CalbeLia
{
	public class TextGrid:IDisposable
	{	
		/// <summary>
		/// Verbindungsmatrix
		/// </summary>
		public Route [,] route;

		/// <summary>
		/// erste 3 Bit für Wurzelebene
		/// </summary>
		const DrawRootBits noRoot = DrawRootBits.dwRootBase;

		/// <summary>
		/// Zeichencode des Wurzelzeichens
		/// </summary>
		const int RootSignChar = 470;

		/// <summary>
		/// Zeichencode des Bruchstrichs
		/// </summary>
		const int StandardSlashChar = 958;

		/// <summary>
		/// erste 7 Bit für Zeichen
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray,ArraySubType=UnmanagedType.I1,SizeConst=8)]
		public TChar [,] textCell;

		/// <summary>
		/// Informationsmatrix des oberen Endes von Wurzel-Klammern
		/// </summary>
		public RootInfo [,] rootInfo;

		/// <summary>
		/// bitMatrix zum Rechtsverschieben von Zellenblöcken
		/// </summary>
		public bool [,] moveBits;

		/// <summary>
		/// Owning box. Its canvas, RefreshList and boxType are read throughout, so it must be set
		/// before Init runs.
		/// </summary>
		public Alravio.MathBox mathBox;

		int dummy;

		public Alravio.MathCanvas canvas
		{
			get {return mathBox.canvas;}
		}

		/// <summary>
		/// Copy of MathBox.Counter taken when the grid is constructed.
		/// </summary>
		public int ACounter;

		public string Name{get;set;}

		/// <summary>
		/// Inhalt der Matrix hat sich geändert
		///	Einmaliges Abfragen der Grössenänderung der Grid
		/// </summary>
		bool _sizeChanged;
        public bool sizeChanged
        {
            get
            {
                if (_sizeChanged)
                {
                    _sizeChanged = false;
                    return true;
                }
                else
                    return false;
            }
            set
            {
                _sizeChanged = value;
            }
        }

		/// <summary>
		/// Speicher für die Cursorposition im Arbeitsblatt
		/// </summary>
		public static int WorksheetCursorCol
		{
			// Reads and writes the worksheet grid's private field directly, bypassing its actCol
			// setter, so no cursor event fires and WorksheetGrid must already be set.
			get{return WorksheetGrid._actCol;}
			set{WorksheetGrid._actCol = value;}
		}
		public static int WorksheetCursorRow
        {
			get{return WorksheetGrid._actRow;}
			set{WorksheetGrid._actRow = value;}
		}

		int _MathBoxColPosition;
		/// <summary>
		/// Setting the box's column origin on the worksheet also moves the shared worksheet cursor
		/// to origin plus local column. For example, origin 5 with actCol 2 puts the worksheet
		/// cursor at column 7.
		/// </summary>
		public int MathBoxColPosition
		{
			get{return _MathBoxColPosition;}
			set
			{
				_MathBoxColPosition = value;
				WorksheetCursorCol = value + actCol;
			}
		}

		int _MathBoxRowPosition;
		/// <summary>
		/// Row counterpart of MathBoxColPosition: the worksheet cursor row becomes origin plus
		/// actRow.
		/// </summary>
		public int MathBoxRowPosition
		{
			get{return _MathBoxRowPosition;}
			set
			{
				_MathBoxRowPosition = value;
				WorksheetCursorRow = value + actRow;
			}
		}

		int _minCol = 0;
		/// <summary>
		/// linke Grenze der definierten Spalten
		/// </summary>
		public int minCol{get{return _minCol;} set{_minCol = value;}}

		int _minRow = 0;
		/// <summary>
		/// obere Grenze der definierten Zeilen
		/// </summary>
		public int minRow{get{return _minRow;} set{_minRow = value;}}

		int _highCol;
		/// <summary>
		/// Index of the last column, always colCount - 1. There is no setter, so it changes only
		/// through colCount.
		/// </summary>
		public int highCol
		{
			get
			{
				return _highCol;
			}
		}

		/// <summary>
		/// Anzahl der Spalten, wobei die Selektionslinien mitrechnen
		/// </summary>
		public int colCount
		{
			get{return highCol + 1;}
			// Only the bound moves here; the arrays are not reallocated. The methods in this class
			// that change colCount then build new arrays through NewFields. The selection's right
			// edge is clamped so shrinking never leaves it beyond the last column.
			set
			{
				_highCol = value - 1;
				if (selectRect.right > highCol)
					selectRect.right = highCol;
			}
		}

		public int resultCol{get; set;} = 0;

		int _highRow;
		public int highRow
		{
			get
			{
				return _highRow;
			}
		}

		/// <summary>
		/// Anzahl der Zeilen, wobei die Selektionslinien mitrechnen
		/// </summary>
		public int rowCount
		{
			get{return highRow + 1;}
			// Same rule as colCount: the bound changes, the arrays do not, and the selection's
			// bottom edge is clamped to the new last row.
			set
			{
				_highRow = value - 1;
				if (selectRect.bottom > highRow)
					selectRect.bottom = highRow;
			}
		}

		public int  resultRow{get; set;} = 0;
		/// <summary>
		/// Aktuelle Zeile
		/// </summary>
		int _actRow = 0;
		/// <summary>
		/// In math boxes a change clamps negatives to 0 and mirrors the row into the worksheet
		/// cursor. An embedded box uses its row origin plus the row and also clears IsTextChanged;
		/// the worksheet itself uses the plain row. It then raises TextCursorPositionChanged. Other
		/// box types just store the value, negatives included.
		/// </summary>
		public int actRow
		{
			get{return _actRow;}
			set
			{
				if (mathBox.boxType == BoxType.Math)
				{
					if (_actRow != value)
					{
						_actRow = value;
						if (_actRow < 0) _actRow = 0;
						if (!IsWorkSheet)
						{
							WorksheetGrid._actRow = MathBoxRowPosition + _actRow;
							if(IsTextChanged)
								IsTextChanged = false;
						}
						else WorksheetCursorRow = _actRow;
						OnTextCursorPositionChanged(this,new TextGridChangedArgs
						{
							mathBox = mathBox,
							column = _actCol,
							row = _actRow,
							IsHandled = false
						});
					}
				}
				else
					_actRow = value;
			}
		}
		/// <summary>
		/// Writes the shared worksheet row directly, without the worksheet grid's actRow setter and
		/// its event.
		/// </summary>
		public void SetWorksheetRow(int r){WorksheetGrid._actRow = r;}

		/// <summary>
		/// aktuelle Spaltenposition
		/// </summary>
		int _actCol = 0;
		/// <summary>
		/// Same steps as actRow: clamp at 0, mirror into the worksheet cursor, then raise the
		/// cursor event. Unlike actRow, it does not touch IsTextChanged.
		/// </summary>
		public int actCol
		{
			get
			{
				return _actCol;
			}
			set
			{
				if (mathBox.boxType == BoxType.Math)
				{
					if (_actCol != value)
					{
						if (value < 0)
							_actCol = 0;
						else
							_actCol = value;
						if (!IsWorkSheet)
						{
							WorksheetGrid._actCol = MathBoxColPosition + _actCol;
						}
						else
							WorksheetCursorCol = _actCol;

						OnTextCursorPositionChanged(this,new TextGridChangedArgs
						{
							mathBox = mathBox,
							column = _actCol,
							row = _actRow,
							IsHandled = false
						});
					}
				}
				else
					_actCol = value;
			}
		}
		public void SetWorksheetCol(int c){WorksheetGrid._actCol = c;}

		public int oldCol;
		public int oldRow;

		/// <summary>
		/// Sets both coordinates at once without clamping and without updating the worksheet
		/// cursor. In math boxes the cursor event fires even when the position is unchanged.
		/// </summary>
		public Point actPos
		{
			set
			{
				if (mathBox.boxType == BoxType.Math)
				{
					if (_actCol != value.X || _actRow != value.Y)
				    {
					   _actCol = (int)value.X;
					   _actRow = (int)value.Y;
				    }
					OnTextCursorPositionChanged(this,new TextGridChangedArgs
					{
						mathBox = mathBox,
						column = _actCol,
						row = _actRow,
						IsHandled = false
					});
				}
				else
				{
					_actCol = (int)value.X;
				    _actRow = (int)value.Y;
				}
			}
		}

		/// <summary>
		/// Set true on every cursor event and false when an embedded box takes focus. The arrow-key
		/// methods refocus the worksheet canvas only while it is true.
		/// </summary>
		public static bool WorkSheetCanFocused{get;set;}

		#region TextGridChangedHandler
		public delegate void TextCursorPositionChangedEventHandler(object sender, TextGridChangedArgs e);
		/// <summary>
		/// Static, so every subscribed grid receives the cursor moves of every other grid. The
		/// constructor subscribes all grids except those of ResultBox.
		/// </summary>
		public static event TextCursorPositionChangedEventHandler TextCursorPositionChanged;
		#endregion
		
		public void OnTextCursorPositionChanged(object sender, TextGridChangedArgs e)
		{
			WorkSheetCanFocused = true;//avoids focusing on canvas, keys specific on this grid
			TextCursorPositionChanged?.Invoke(sender, e);
		}

		/// <summary>
		/// Writes the local cursor without the setters' clamping or event. For an embedded box it
		/// then moves the worksheet grid's cursor through that grid's setters, which do raise the
		/// event.
		/// </summary>
		public void ForceCursorPosition(Point pos)
		{
			_actCol = (int)pos.X;
			_actRow = (int)pos.Y;
			if (!IsWorkSheet)
			{
				WorksheetGrid.actRow = MathBoxRowPosition + _actRow;
				WorksheetGrid.actCol = MathBoxColPosition + _actCol;
			}
		}

		/// <summary>
		/// TChar an der aktuellen Position
		/// </summary>
		public TChar actCell
		{
			// Indexes with the current cursor without a bounds check, so the cursor must lie
			// inside the grid.
			get{return textCell[actCol, actRow];}
		}

		/// <summary>
		/// speichert die Benutzte Spalte der ResultBox zwischen
		/// </summary>
		int _usesCol;
		public int usedCol
		{
			// Returns the larger of the last non-empty column and the stored value. The setter can
			// therefore raise the reported column but never push it below the content.
			get{return Math.Max(GetUsedCol(),_usesCol);}
			set{_usesCol = value;}
		}

		public int usedRow;
		public int originalCols = 0;
		public int originalRows = 0;

		bool disposed = false;
		bool _selected = false;

		/// <summary>
		/// Normalised by SetSelection. Selected needs both the _selected flag and a rectangle
		/// larger than one cell.
		/// </summary>
		public RedRect selectRect;
        #region constructors and destructors
        /// <summary>
        /// Drops the arrays and both event subscriptions once; later calls return at once. Until
        /// this runs, the static TextCursorPositionChanged event keeps a reference to the grid.
        /// </summary>
        public void Dispose()
        {
	        if(disposed)
		        return;
	     
	        textCell = null;
	        rootInfo = null;
	        moveBits = null;
            TextCursorPositionChanged -= TextGrid_TextCursorPositionChanged;
            Alravio.MainWindow.ResetCalculator -= new Alravio.MainWindow.ResetCalculatorEventHandler(MainWindow_ResetCalculator);
            disposed=true;
        }
        
        /// <summary>
        /// Result boxes are not subscribed to cursor moves. Init builds the default PreColCount by
        /// PreRowCount grid and its visual table through the box's canvas, so the canvas must exist
        /// already.
        /// </summary>
        public TextGrid(Alravio.MathBox mb)
		{
			mathBox = mb;
            if (!(mathBox is ResultBox))
                TextCursorPositionChanged += TextGrid_TextCursorPositionChanged;
			Init();
			Alravio.MainWindow.ResetCalculator += new Alravio.MainWindow.ResetCalculatorEventHandler(MainWindow_ResetCalculator);
			ACounter = MathBox.Counter;
        }
 #endregion

        #region vorgegebene Maximal Grösse
        /// <summary>
		/// Spaltenbreite vorgeben
		/// </summary>		
		public static int PreColCount = 3;
		
		/// <summary>
		/// Zeilenhöhe vorgeben
		/// </summary>		
		public static int PreRowCount = 1;

		/// <summary>
		/// maximale Spaltenbreite
		/// </summary>		
		public static int MaxColCount = 65535;
		
		/// <summary>
		/// maximale Zeilenzahl
		/// </summary>		
		public static int MaxRowCount = 65535;

		#endregion

		/// <summary>
		/// The counts are set first because NewFields sizes the arrays from colCount and rowCount.
		/// The cursor is then reset to the origin and the visual table rebuilt at the same size.
		/// </summary>
		public void Init(int cols, int rows)
		{
			colCount = cols;
			rowCount = rows;

			NewFields(out textCell, out rootInfo, out moveBits);
		    
			actCol = 0;
			actRow = 0;
			originalCols = colCount;
			originalRows = rowCount;
			
			canvas.CellVisual.NewVisualTable(cols, rows);
		}
		
		public void Init()
		{
			Init(PreColCount, PreRowCount);
			canvas.CellVisual.NewVisualTable(PreColCount, PreRowCount);
		}
		
		public static bool NewBoxCreated {get; set;} = false;
		/// <summary>
		/// On a calculator reset only ordinary formula boxes drop their result cells; result boxes
		/// and the worksheet keep their contents.
		/// </summary>
		private void MainWindow_ResetCalculator(object sender, EventArgs e)
		{
			if (mathBox is ResultBox || mathBox.IsWorkSheet)
			{
				return;
			}
			else ClearResult();
		}
		/// <summary>
		/// löscht die Matrix
		/// </summary>
		public void ClearResult()
		{
			// Only cells flagged Hal are blanked, together with their visuals. Pending refreshes
			// are then discarded and the box is shrunk to what is left.
			for (int col = 0; col < colCount; col++)
			{
				for (int row = 0; row < rowCount; row++)
				{
					if ((textCell[col, row].flags & CharFlagSet.Hal) != 0)
					{
						NewTChar(ref textCell[col, row]);
						canvas.CellVisual[col, row] = null;
					}
				}
			}
			mathBox.RefreshList.Clear();
			ResizeBox();
		}
		/// <summary>
		/// passt die MathBox an den Textinhalt an
		/// </summary>
		public void ResizeBox()
		{
			// The worksheet grid is never resized here. Example: with the last used column 4 and
			// the last used row 2, the grid becomes 6 columns by 3 rows, leaving one empty column
			// after the content and no spare row. The copy rectangle keeps cells 0..4 by 0..2.
			if (!IsWorkSheet)
			{
			Size size = new Size();
			GetHighestUsedCells(ref size);
			Rect r = new Rect();

			r.X = 0;
			r.Y = 0;
			r.Width = (int)size.Width;
			r.Height = (int)size.Height;
			colCount = (int)size.Width + 2;
			rowCount = (int)size.Height + 1;
			ResizeGrid(r);
                mathBox.Refresh();
			}
		}

		#region TextCursorPosition
		/// <summary>
		/// Herausfinden, ob sich die Textzelle in dieser MathBox befindet
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TextGrid_TextCursorPositionChanged(object sender, TextGridChangedArgs e)
		{
			// Runs in every subscribed grid for each cursor move. When the worksheet grid is the
			// sender, it copies its own cursor into the shared worksheet position. An embedded box
			// checks whether that position now falls inside it, and the worksheet redraws its text
			// cursor.
			if (sender == WorksheetGrid && IsWorkSheet)
			{
				WorksheetCursorCol = actCol;
				WorksheetCursorRow = actRow;
			}
            if (!IsWorkSheet)
                CursorControl(sender);
			else
				mathBox.MoveTextCursor(true);
		}

		/// <summary>
		/// Acts only when the worksheet cursor lies inside this box, from its origin to origin plus
		/// highCol and highRow. The box then takes focus when its canvas allows, and the local
		/// cursor becomes the worksheet position minus the origin. For example, origin (10,4) and
		/// worksheet cursor (12,5) give local (2,1).
		/// </summary>
		private void CursorControl(object sender)
		{
			//nur für MathBoxen die sich nicht im Arbeitsblatt befinden

			if (!IsWorkSheet &&
				WorksheetCursorCol >= MathBoxColPosition &&
			    WorksheetCursorRow >= MathBoxRowPosition &&
			    WorksheetCursorCol <= MathBoxColPosition + highCol &&
			    WorksheetCursorRow <= MathBoxRowPosition + highRow)
			{
                if (sender != WorksheetGrid || sender != this)
                {
                    if (mathBox.canvas.Focusable)
                    {
                        mathBox.canvas.Focus();
                        WorkSheetCanFocused = false;
                    }
                }

                actCol = WorksheetCursorCol - MathBoxColPosition;
				actRow = WorksheetCursorRow - MathBoxRowPosition;
                mathBox.MoveTextCursor(true);
			}
		}
        #endregion

        /// <summary>
        /// The single grid of the worksheet. The static cursor properties and the embedded boxes'
        /// coordinate mapping all go through it, so it must be set before any embedded box moves
        /// its cursor.
        /// </summary>
        public static TextGrid WorksheetGrid
		{
			get; set;
		}

		public bool IsWorkSheet
		{get; set;}

		/// <summary>
		/// On the worksheet a key press raises CreateMathBox for a new formula box and returns
		/// false; inside a box it returns true.
		/// </summary>
		public bool TestBoxLevel(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (IsWorkSheet)
			{
				OnCreateMathBox(sender, e);
				return false;
			}
			return true;
		}

		public delegate void CreateMathBoxEventHandler(object sender, KeyEventArgs e);
		public event CreateMathBoxEventHandler CreateMathBox;
		/// <summary>
		/// NewBoxCreated is set before the event, so SetUndo stores NewBox snapshots instead of
		/// Restore ones while the flag stays set.
		/// </summary>
		public void OnCreateMathBox(object sender, KeyEventArgs e)
		{
			NewBoxCreated = true;
			CreateMathBox?.Invoke(sender, e);
		}

		/// <summary>
		/// definiert ob der Bereich selektiert ist
		/// </summary>
		public bool Selected
		{
			// True only when a selection was started and it spans more than one cell; a one-cell
			// rectangle does not count.
			get{return _selected && IsSelected;}
		}

		#region Selection
		public void ResetSelection()
		{
			_selected = false;
			selectRect = new RedRect();
		}
		/// <summary>
		/// Normalises the corners, so left 5 and right 2 become 2..5. The _selected flag is set
		/// even for one cell, but only a rectangle larger than one cell is queued for redraw in
		/// Selection mode.
		/// </summary>
		public void SetSelection(RedRect rect)
		{
			_selected = true;
			if (rect.left > rect.right)
			{
				selectRect.left = rect.right;
				selectRect.right = rect.left;
			}
			else
			{
				selectRect.left = rect.left;
				selectRect.right = rect.right;
			}
			if (rect.top > rect.bottom)
			{
				selectRect.top = rect.bottom;
				selectRect.bottom = rect.top;
			}
			else
			{
				selectRect.top = rect.top;
				selectRect.bottom = rect.bottom;
			}
			if (IsSelected)
			{
				Rect r = new Rect();
				r.X = selectRect.left;
				r.Y = selectRect.top;
				r.Width = selectRect.Width;
				r.Height = selectRect.Height;
                RefreshItem item = new RefreshItem(r);
				item.Mode = RefreshMode.Selection;
				mathBox.RefreshList.Add(item);
			}
		}
		public void InitSelectionRect(int leftCol, int topRow, int rightCol, int botRow)
		{
			RedRect rect = new RedRect();
			rect.left = leftCol;
			rect.top = topRow;
			rect.right = rightCol;
			rect.bottom = botRow;
			SetSelection(rect);
		}
		/// <summary>
		/// Anchors a one-cell selection at the given cell with the flag cleared. The cursor-key
		/// methods then set the flag and widen one edge at a time.
		/// </summary>
		void InitSelectionRect(int col, int row)
		{
			selectRect.left = col;
			selectRect.right = col;
			selectRect.top = row;
			selectRect.bottom = row;
			_selected = false;
		}
		/// <summary>
		/// Collapses the selection to the cursor cell, whereas ResetSelection replaces it with a
		/// new default rectangle.
		/// </summary>
		public void ClearSelection()
		{
			_selected = false;
			selectRect.left = actCol;
			selectRect.right = actCol;
			selectRect.top = actRow;
			selectRect.bottom = actRow;
		}
		
		/// <summary>
		/// prüft ob ein Bereich selektiert wurde
		/// </summary>
		 public bool IsSelected
		{
			get
			{
				return !(selectRect.left == selectRect.right && selectRect.top == selectRect.bottom);
			}
		}
		#endregion

		/// <summary>
		/// Cells flagged Esc or Rem come back as an empty TChar, so tests made through Cell see
		/// remarks and Esc cells as blank. Direct textCell reads still see their contents.
		/// </summary>
		public TChar Cell(int col, int row)
		{
			TChar tChar;
			if ((textCell[col, row].flags & (CharFlagSet.Esc | CharFlagSet.Rem)) != 0)
			{
				tChar = new TChar();
			}
			else
			{
				tChar = textCell[col, row];
			}
			return tChar;
		}

		public void ExecRepaint()
		{
            mathBox.UpdateLayout();
		}

		/// <summary>
		/// Resets a cell in place to a default TChar. Passing an array element by ref writes into
		/// the array itself.
		/// </summary>
		public void NewTChar(ref TChar ch)
		{
			ch = new TChar();
		}
		
		/// <summary>
		/// Copies the inclusive area Left..Right by Top..Bottom of the current arrays into the
		/// target at the same indices. The area is clamped to the current array size, so a
		/// shrinking grid keeps only what fits. Rect.Right is X plus Width, so callers pass highCol
		/// and highRow as Width and Height to mean last indices: Rect(0,0,4,2) copies columns 0..4
		/// and rows 0..2.
		/// </summary>
		public void CopyToGrid(ref TChar [,] text, ref RootInfo [,] root, ref bool [,] move, Rect rect)
		{
			double right = Math.Min(rect.Right, textCell.GetLength(0) - 1);
			double bottom = Math.Min(rect.Bottom, textCell.GetLength(1) - 1);
		
			for (int col = (int)rect.Left; col <= right; col++)
			{
				for (int row = (int)rect.Top; row <= bottom; row++)
				{
					text[col, row] = textCell[col, row];
					root[col, row] = rootInfo[col, row];
					move[col, row] = moveBits[col, row];
				}
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                new Point(rect.Left, rect.Top),
				                new Point(right, bottom)));
		}
        /// <summary>
        /// Copies System.Drawing rectangle s to d cell by cell, with an offset, and drops the
        /// source visuals. Right and Bottom are X plus Width and Y plus Height and are included.
        /// Root sign cells get roTop, roBottom and rootBase shifted by the row offset. For example,
        /// InsertFirstRow copies from row 0 to row 1, so a root spanning rows 0..2 becomes 1..3.
        /// </summary>
        public void CopyToGrid(ref TChar[,] text, ref RootInfo[,] root, ref bool[,] move, Rectangle s, Rectangle d)
        {
            int col;
            int xcol;
            int row;
            int xrow;
            short add = (short)(d.Top - s.Top);
            xcol = d.Left;
            for (col = s.Left; col <= s.Right; col++)
            {
                xrow = d.Top;
                for (row = s.Top; row <= s.Bottom; row++)
                {
                    canvas.CellVisual[col, row] = null;
                    text[xcol, xrow] = textCell[col, row];
                    root[xcol, xrow] = rootInfo[col, row];
                    move[xcol, xrow] = moveBits[col, row];
                    if (text[xcol,xrow].dblChar == RootSignChar)
                    {
                        root[xcol, xrow].roBottom += add;
                        root[xcol, xrow].rootBase += add;
                        root[xcol, xrow].roTop += add;
                    }
                    xrow++;
                }
                xcol++;
            }
            mathBox.RefreshList.Add(new RefreshItem(
                                new Point(d.Left, d.Top),
                                new Point(d.Right, d.Bottom)));
        }

		#region InsertString
		/// <summary>
		/// Overwrite-style write: each character goes only into an empty cell or an Esc cell. The
		/// first occupied cell stops the write with false, and characters already written stay. For
		/// example, "ab" at column 3 fills 3 and 4, leaves the cursor at 5, raises usedCol to at
		/// least 5 and queues columns 3..4 for redraw.
		/// </summary>
		public bool WriteString(string s, CharFlagSet cf)
		{
			int tCol = actCol;
			int col;

			// One snapshot covers the whole string. CanStore is lowered while the characters go in
			// and raised again on either exit.
			UndoX.Store(mathBox, UndoAction.Restore);
			UndoX.CanStore--;
			for (int i = 0; i < s.Length; i++)
			{
				if (textCell[actCol, actRow].long64  == 0 || (textCell[actCol, actRow].flags & CharFlagSet.Esc) != 0) 
				{
					InitChar(s[i], actCol, actRow, out col, true);
					if (cf != 0)
						textCell[actCol, actRow].flags |= cf; 
					IncCursor();
				}
				else
				{
					UndoX.CanStore++;
					return false;
				}
			}
			UndoX.CanStore++;
			usedCol = Math.Max(usedCol, actCol);
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(tCol, actRow),
				                        new Point(actCol - 1, actRow)));
			return true;
		}
		
		/// <summary>
		/// Like WriteString, but occupied cells do not stop it. The first occupied cell switches
		/// insert mode on, and it stays on for the rest of the string so InitChar opens a column
		/// before each character. The caller's insert mode is restored on both exits, and false
		/// comes only from a failed InitChar.
		/// </summary>
		public bool InsertString(string s,CharFlagSet cf)
		{
			bool insert = Mode.InsertMode;
			int tCol = actCol;
			int col;
			
			UndoX.Store(mathBox, UndoAction.Restore);
			UndoX.CanStore--;
			
			for (int i = 0; i < s.Length; i++)
			{
				if (textCell[actCol, actRow].long64 != 0)
				{
					Mode.InsertMode = true;
				}
				if(InitChar(s[i], actCol, actRow, out col, true))
				{
				    if (cf != 0)
					    textCell[actCol, actRow].flags |= cf; 
					IncCursor();
				}
				else
				{
					Mode.InsertMode = insert;
					UndoX.CanStore++;
					return false;
				}

			}
			UndoX.CanStore++;
			usedCol = Math.Max(usedCol, actCol);
			Mode.InsertMode = insert;
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(tCol , actRow),
				                        new Point(actCol - 1, actRow)));
			return true;
		}
		
		public bool WriteString(string s)
		{
			return WriteString(s, 0);
		}

		/// <summary>
		/// Every character gets the Rem flag, which Cell then reports as blank.
		/// </summary>
		public bool WriteRemark(string s)
		{
			return WriteString(s, CharFlagSet.Rem);
		}
		#endregion

		#region Grid-Handles
		/// <summary>
		/// Allocates all three arrays at the current colCount by rowCount without touching the
		/// fields. The resize methods here then copy into them and hand them to AssignFields.
		/// </summary>
		public void NewFields(out TChar [,] c,out RootInfo[,] r,out bool [,] m)
		{
			c = new TChar [colCount, rowCount];
			r = new RootInfo[colCount, rowCount];
			m = new bool [colCount, rowCount];
		}
		
		/// <summary>
		/// Replaces the arrays with empty ones of the current size and rebuilds the visual table,
		/// which discards all content.
		/// </summary>
		public void ResizeGrid()
		{
			canvas.CellVisual.NewVisualTable(colCount, rowCount);

			textCell = new TChar[colCount, rowCount];
			rootInfo = new RootInfo[colCount, rowCount];
			moveBits = new bool[colCount, rowCount];
		}
		
		/// <summary>
		/// With visuals true, the old visuals are cleared first, while textCell still has the old
		/// size, so every old cell index is reached.
		/// </summary>
		void AssignFields(TChar [,] c, RootInfo[,] r, bool [,] m, bool visuals)
		{
			if (visuals) RemoveGridVisuals();
			
			textCell = null;
			rootInfo = null;
			moveBits = null;
			
			textCell = c;
			rootInfo = r;
			moveBits = m;
		}

		/// <summary>
		/// Objekte von der Bitmap entfernen
		/// </summary>
		public void RemoveGridVisuals()
        {
	        if (textCell != null)
	        {
		        int cols = textCell.GetLength(0);
		        int rows = textCell.GetLength(1);
		        for (int col = 0; col < cols; col++)
		        {
			        for (int row = 0; row < rows; row++)
			        {
				        canvas.CellVisual[col, row] = null;
			        }
		        }
	        }
        }

        public void RemoveGridVisual(int col, int row)
        {
	        mathBox.canvas.CellVisual[col, row] = null;
        }

        /// <summary>
        /// Inhalt der Cellmatrix hat sich geändert und muss gespeichert werden
        /// </summary>
        public bool IsTextChanged{get;set;}
		#endregion

		#region BaseMethodsInsert
		/// <summary>
		/// fügt ein Zeichen in die Textmatrix ein
		/// </summary>
		/// <param name="ch">einzufügendes Zeichen</param>
		/// <param name="col">aktuelle Spalte</param>
		/// <param name="row">aktuelle Zeile</param>
		/// <param name="returnCol">neue Spalte</param>
		/// <param name="execInsert">spaltet falls Insert gesetzt und execInsert wahr eine neue Spalte ab</param>
		public bool InitChar(char ch, int col, int row, out int returnCol, bool execInsert)
		{
			bool success=true;
			bool numerator, denominator, slash, bracketCenter, remark;
			int xCol, yRow;
			returnCol = col;
			Global.fileChanged = true;
		    IsTextChanged = true;
			SetUndo(ch);//Extensions-Flags werden bis Insert abgefragt
			if (Mode.InsertMode & execInsert)
			{
				InsertCol();
			}
			// Keeps at least one column to the right of col, because later steps read col + 1.
			// After this loop col is below highCol, and the row loop makes row exist.
			while (col >= highCol)
				AppendCol();

			while (row > highRow)
				AppendRow();
			// When a numerator cell gets a character and the cell below-right (col+1,row+1) is not
			// part of the bar, a column is opened in the bar row. The cursor is moved to that row
			// for the call and set back afterwards.
			if (ch != 0 && (textCell[col, row].flags & CharFlagSet.Numerator) != 0)
			{
				if (col == highCol)
					AppendCol();
				if ((textCell[col + 1, row + 1].flags & CharFlagSet.Slash) == 0)
				{
					actRow = row + 1;
					InsertCol();
					actRow = row;
				}
			}
			// When the cell below-left is not bar, or the write is in column 0, another column is
			// opened and the write moves one column right. The cursor follows it.
			if (ch != 0 && (textCell[col, row].flags & CharFlagSet.Numerator) != 0 &&
			    ((col == 0 && row < highRow) || (textCell[col - 1, row + 1].flags & CharFlagSet.Slash) == 0))
			{
				InsertCol();
				col++;
				actCol = col;
			}
			// Mirror of the numerator case for a denominator cell: the bar row above is opened
			// when the cell above-right is not bar.
			if (ch != 0 && (textCell[col, row].flags & CharFlagSet.Denominator) != 0)
			{
				if (col == highCol)
					AppendCol();
				if ((textCell[col + 1, row - 1].flags & CharFlagSet.Slash) == 0)
				{
					actRow = row - 1;
					InsertCol();
					actRow = row;
				}
			}
			// Mirror of the numerator case: with no bar above-left, or in column 0, a column is
			// opened and the write shifts right.
			if (ch != 0 && (textCell[col, row].flags & CharFlagSet.Denominator) != 0 && (col == 0 || (textCell[col - 1, row - 1].flags & CharFlagSet.Slash) == 0))
			{
				InsertCol();
				col++;
				actCol = col;
			}
			
			yRow = row;
			xCol = col;
			if ((textCell[col, row].flags & CharFlagSet.Star) != 0)
			{
				Console.Beep();
				return false;
			}
			
			// The marks are read before NewTChar below wipes the cell.
			numerator = (textCell[col, row].flags & CharFlagSet.Numerator) != 0;
			denominator = (textCell[col, row].flags & CharFlagSet.Denominator) != 0;
			slash = (textCell[col, row].flags & CharFlagSet.Slash) != 0;
			bracketCenter = (textCell[col, row].flags & CharFlagSet.Rism) != 0;
			remark = (textCell[col, row].flags & CharFlagSet.Rem) != 0;
			NewTChar(ref textCell[col, row]);
			textCell[col, row].baseChar = ch;
			if (Global.actualCharset != CharSet.Ansi)
			{
				textCell[col, row].flags |= CharFlagSet.Symbol;
			}
			if (MathKeyboard.SuperMode)
			{
				textCell[col, row].flags |= CharFlagSet.Super;
			}
			if (MathKeyboard.SubMode)
			{
				textCell[col, row].flags |= CharFlagSet.Sub;
			}
			if (remark)
			{
				textCell[col, row].flags |= CharFlagSet.Rem;
			}
			if (numerator)
			{
				textCell[col, row].flags |= CharFlagSet.Numerator;
			}
			if (denominator)
			{
				textCell[col, row].flags |= CharFlagSet.Denominator;
			}
			// Overwriting a bar cell with anything other than the '¾' that WriteSlash writes
			// removes the numerator and denominator marks above and below it.
			if (slash && ch != '¾')
			{
				textCell[col, row - 1].flags &= ~CharFlagSet.Numerator;
				textCell[col, row + 1].flags &= ~CharFlagSet.Denominator;
			}
			
			// A root sign being overwritten has its root level taken out first, so no cell keeps
			// the flags of a root that no longer exists.
			if (rootInfo[col, row].level != 0)
			{
				DeleteRootLevel(rootInfo[col, row].level, col, row);
			}
			
			// Overwriting a tall bracket's centre lifts the Star marks above and below, because
			// InitChar refuses Star cells. Those two cells are then deleted through DeleteChar,
			// which comes back into InitChar with '\0'.
			if (bracketCenter)
			{
				textCell[col, row - 1].flags &= ~CharFlagSet.Star;
				textCell[col, row + 1].flags &= ~CharFlagSet.Star;
				if (!DeleteChar(col, row - 1))
				{
					return success;
				}
				if (!DeleteChar(col, row + 1))
				{
					return success;
				}
				returnCol = col;
			}
			return success;
		}

		/// <summary>
		/// Chooses a NewBox or a Restore snapshot by the static NewBoxCreated flag. One snapshot is
		/// stored per call.
		/// </summary>
		private void SetUndo(char ch)
		{
			if(NewBoxCreated)
				UndoX.Store(mathBox,UndoAction.NewBox);
			else
				UndoX.Store(mathBox,UndoAction.Restore);
		}

		/// <summary>
		/// Deletes the cursor cell by writing '\0' through InitChar with insert disabled, then also
		/// zeroes dblChar. No repaint is done here; DeleteChar adds the layout update.
		/// </summary>
		public void FastDeleteChar()
		{
			int col;
		
			if (InitChar('\0', actCol, actRow, out col, false))
			{
				textCell[actCol, actRow].dblChar = 0;
			}
		}

		public void DeleteChar()
		{
			FastDeleteChar();

			ExecRepaint();
		}

		/// <summary>
		/// The out argument reuses col, so the dblChar reset targets the column InitChar reports
		/// back. Returns false when InitChar refuses, for example on a Star cell.
		/// </summary>
		public bool DeleteChar(int col, int row)
		{
			bool success = false;

			if (InitChar('\0', col, row, out col, false))
			{
				textCell[col, row].dblChar = 0;

				ExecRepaint();

				success = true;
			}
			return success;
		}
		
		/// <summary>
		/// Steps left first and does nothing at column 0. In insert mode the emptied column is also
		/// closed, and then the box is fitted to its content.
		/// </summary>
		public void BackSpace()
		{
			if (CursorLeft(false))
			{
				FastDeleteChar();
				if (Mode.InsertMode)
				{
					DeleteCol();
				}
				
				ResizeBox();
			}
		}
		/// <summary>
		/// automatischer Seitenumbruch
		/// </summary>
		/// <param name="row"></param>
		public void SplitHorizontal(double row)
		{
			// NaN stands for the cursor row. Row 0 and rows beyond highRow are ignored.
			if (double.IsNaN(row))
				row = actRow;
			if (row <= 0 || row > highRow)
				return;
			if (actCol < highCol) // rechts neben Bruch
			{
				int r = (int) row;
				for (int col = 0; col < colCount; col++)
				{
					if ((textCell[col,r].flags & CharFlagSet.Slash)!= 0)
					{
						SplitHorizontal(r + 2);
					}

					if ((textCell[col, r].flags & CharFlagSet.Denominator) != 0)
					{
						SplitHorizontal(r + 1);
					}
				}
			}
		}
		#endregion
		
		#region Delete results
		private void DeleteTempResultBoxes()
		{
			if (Global.tempResultBoxes)
			{
				for (Box box = Box.BoxList; box != null; box = box.next)
				{
				}
				Global.tempResultBoxes = false;
			}
		}
		#endregion
		
		#region Block Operations
		
		private void FindMoveRows(ref int start, ref int stop)
		{
			int col;
			RedRect r;
			
			start = actRow;
			stop = actRow;
			r = new RedRect();
			col = actCol;
			while (col <= highCol)
			{
				if (textCell[col, stop].long64 != 0)
				{
					break;
				}
				col++;
			}
			start = r.top;
			stop = r.bottom;
		}
		
		/// <summary>
		/// A column past highCol is appended and counted as free.
		/// </summary>
		private bool TestFreeColumn(int col, int tRow, int bRow)
		{
			int j, k;
			bool success = true;
		
			if (col > highCol)
			{
				AppendCol();
				return true;
			}
		
			while (tRow <= bRow)
			{
				j = col;
				while (j > 0 && Cell(j, tRow).long64 == 0 && rootInfo[j, tRow].long64 == 0)
				{
					j--;
				}
				j++;
				k = j + Global.freeCols;
				while (j > 0 && j < k && j < highCol && Cell(j, tRow).long64 == 0 && rootInfo[j, tRow].long64 == 0)
				{
					j++;
				}
				tRow++;
			}
			return success;
		}

		/// <summary>
		/// verschiebt alle Spalten vom Rechteck aus mithilfe der maskShift-Routine
		/// </summary>
		private bool MoveBlockRight(RedRect rect)
		{
			int col, row;
			bool success = false;

			if (TestFreeColumn(rect.right + 1, rect.top, rect.bottom)) 
			{
				for (col = rect.right, row = rect.top; col >= rect.left;)
				{
					canvas.CellVisual[col + 1, row] = null;
					textCell[col + 1, row] = Cell(col, row);
					rootInfo[col + 1, row] = rootInfo[col, row];
					if (col == rect.left)
					{
						NewTChar(ref textCell[col, row]);
						rootInfo[col, row] = new RootInfo();
					}
					row++;
					if (row > rect.bottom)
					{
						row = rect.top;
						col--;
					}
				}
				success = true;
				mathBox.RefreshList.Add(new RefreshItem(
					                        new Point(rect.left,row),
					                        new Point(rect.right + 1, row)));
			}
			return success;
		}

		/// <summary>
		/// Coordinates outside the grid report false, so callers can probe neighbours such as col+1
		/// or row-1 without their own bounds checks.
		/// </summary>
		private bool TestFlag(int aCol, int aRow, CharFlagSet flag)
		{
			bool flagSet = false;
		
			if (aCol >= 0 && aCol <= highCol && aRow >= 0 && aRow <= highRow)
			{
				flagSet = (flag & Cell(aCol, aRow).flags) != 0;
			}
			return flagSet;
		}

		/// <summary>
		/// Opens space through InsertCol(RedRect) for the given rows. col only sets the right edge;
		/// InsertCol takes the left edge and the flags it tests from the cursor.
		/// </summary>
		private void MoveColRight(int col, int topRow, int botRow)
		{
			RedRect r = new RedRect();

			r.left = col;
			r.right = col;
			r.top = topRow;
			r.bottom = botRow;
			InsertCol(r);
		}

		/// <summary>
		/// Esc cells count as empty here but Rem cells do not, unlike Cell, which blanks both.
		/// </summary>
		private bool IsEmpty(int aCol, int aRow)
		{
			return IgnoreResult(aCol, aRow).long64 == 0 && rootInfo[aCol, aRow].long64 == 0;
		}

		/// <summary>
		/// Only Esc cells are masked to empty; Rem cells come back as stored.
		/// </summary>
		public  TChar IgnoreResult(int col, int row)
		{
			TChar tChar =  textCell[col, row];

			if ((textCell[col, row].flags & CharFlagSet.Esc) != 0)
			{
				tChar = new TChar();
			}
			return tChar;
		}

		private bool PosInRect(int aCol, int aRow, RedRect rect)
		{
			return (aCol >= rect.left && aCol <= rect.right && aRow >= rect.top && aRow <= rect.bottom);
		}


		/// <summary>
		/// Recomputes the derived marks over the whole grid: Numerator and Denominator from the
		/// bars, then the calcFlags of every root from its sign and drawFlags.
		/// </summary>
		private void ResetBits()
		{
			RedRect window;
			
			window = new RedRect();
			window.left = 0;
			window.top = 0;
			window.right = highCol;
			window.bottom = highRow;
			
			SetSlashBits(window);
			SetRootBits(window);	
		}
		
		/// <summary>
		/// The first pass clears all calcFlags in the area. The second walks right from each root
		/// sign while the top row carries that level's draw bit and sets the level's calc bit on
		/// every row from roTop to roBottom. For example, a root at column 2 with roTop 1, roBottom
		/// 3 and draw bits in columns 3..5 marks rows 1..3 of columns 3..5.
		/// </summary>
		private void SetRootBits(RedRect r)
		{
			int col, row;
			col = r.left;
			while (col <= r.right)
			{
				row = r.top;
				while (row <= r.bottom)
				{
					rootInfo[col,row].calcFlags = 0;
					row++;
				}
				col++;
			}
		
			col = r.left;
			while (col <= r.right)
			{
				row = r.top;
				while (row <= r.bottom)
				{
					if (rootInfo[col, row].level != 0)
					{
						int lCol, lRow, rowTop, rowBot;
						DrawRootBits level;
						DrawRootFlagSet mask;
		
						level = rootInfo[col, row].level;
						rowTop = rootInfo[col, row].roTop;
						rowBot = rootInfo[col, row].roBottom;
						lRow = rowTop;
						lCol = col + 1;
						mask = (DrawRootFlagSet)((int)1 << (byte)level);
						while ((mask & rootInfo[lCol,lRow].drawFlags) != 0)
						{
							while (lRow <= rowBot)
							{
								rootInfo[lCol,lRow].calcFlags |= (CalcRootFlagSet)mask;
								lRow++;
							}
							lRow = rowTop;
							lCol++;
						}
					}
					row++;
				}
				col++;
			}
		}
		
		/// <summary>
		/// Clears Numerator and Denominator everywhere in the area, then marks the cells above and
		/// below each Slash cell. Row 0 and the last row are not searched for bars, since they lack
		/// a neighbour on one side. Cell is used, so a Slash flag on an Esc or Rem cell does not
		/// count.
		/// </summary>
		private void SetSlashBits(RedRect r)
		{
			int col, row;
		
			col = r.left;
			while (col <= r.right)
			{
				row = r.top;
				while (row <= r.bottom)
				{
					textCell[col, row].flags &= ~(CharFlagSet.Numerator | CharFlagSet.Denominator);
					row++;
				}
				col++;
			}
			
			r.top = Math.Max(r.top,1);
			r.bottom = Math.Min(r.bottom,highRow-1);
		
			col = r.left;
			while (col <= r.right)
			{
				row = r.top;
				while (row <= r.bottom)
				{
					if ((Cell(col, row).flags & CharFlagSet.Slash) != 0)
					{
						textCell[col, row - 1].flags |= CharFlagSet.Numerator;
						textCell[col, row + 1].flags |= CharFlagSet.Denominator;
					}
					row++;
				}
				col++;
			}
		}
		#endregion
		
		#region InsertCol
		public bool xInsertCol()
		{
			RedRect r = new RedRect();
			int col, row;
			bool success = true;
		
			col = actCol;
			row = actRow;
			
			while (col <= highCol && IsEmpty(col, row))
			{
				col++;
			}
			
			if (col > highCol)
			{
				return true;
			}
		
			if (success)
			{
				if (PosInRect(actCol, actRow, r))
				{
					success = MaskShiftRight(col, row, r) && ShiftRight(r);
				}
				else
				{
					success = MoveBlockRight(r);
				}
			}
			
			DeleteTempResultBoxes();
			ResetBits();
			if (!ColEmpty(highCol))
			{
				AppendCol();
			}
			return success;
		}
		
		/// <summary>
		/// Moves every cell marked in moveBits one column right, walking columns right to left so a
		/// moved cell never overwrites one still waiting. A marked cell in the last column cannot
		/// move: the method beeps, queues a refresh and returns false, and the moves already made
		/// stay. A vacated cell is blanked only when its left neighbour is not moving in as well
		/// and the moved cell is not bar, so bars stay continuous.
		/// </summary>
		private bool ShiftRight(RedRect rect)
		{
			int aCol, aRow, nr;
			CharFlagSet cCharFlagSet;
			DrawRootBits level;
			byte bits;
			bool success = true;
		
			aCol = rect.right;
			while (aCol >= rect.left)
			{
				aRow = rect.top;
				while (aRow <= rect.bottom)
				{
					if (moveBits[aCol, aRow])
					{
						if (aCol == highCol)
						{
							success = false;
							Console.Beep();
							mathBox.RefreshList.Add(new RefreshItem(
								                        new Point(rect.left, rect.top),
								                        new Point(highCol, rect.bottom)));
							return success;
						}
						canvas.CellVisual[aCol + 1, aRow] = null;
						textCell[aCol + 1, aRow] = Cell(aCol, aRow);
						rootInfo[aCol + 1, aRow] = rootInfo[aCol, aRow];
						moveBits[aCol, aRow] = false;
						if (aCol == 0 || !moveBits[aCol - 1, aRow])
						{
							cCharFlagSet = Cell(aCol + 1,aRow).flags; 
							if ((cCharFlagSet & CharFlagSet.Slash) == 0)
							{
								NewTChar(ref textCell[aCol, aRow]);
							}
						}
						
						// A moved root sign has its level reset to dwRootBase at the old column.
						if (rootInfo[aCol, aRow].level != 0)
						{
							level = rootInfo[aCol, aRow].level;
		
							for (nr = rootInfo[aCol, aRow].roTop; nr <= rootInfo[aCol, aRow].roBottom; nr++)
							{
								bits = 1;
								rootInfo[aCol + 1, aRow].drawFlags &= ~(DrawRootFlagSet)(bits << (byte)level);
								rootInfo[aCol, aRow].drawFlags &= ~DrawRootFlagSet.dsRootBase;
							}
							rootInfo[aCol, aRow].level =DrawRootBits.dwRootBase;
						}
					}
					aRow++;
				}
				aCol--;
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(rect.left, rect.top),
				                        new Point(rect.right+1, rect.bottom)));
			return success;
		}
		
		/// <summary>
		/// Builds the moveBits mask for a right shift starting at (aCol,aRow). Walking columns up
		/// to rect.right, it marks cells and widens the row band maskBegin..maskStop to pull in
		/// what must move together: the bar row of a fraction whose bar does not continue, every
		/// row of a root sign, and the rows above and below a tall bracket centre. Cells next to a
		/// separate structure stay unmarked (probablyOk). The loop stops as soon as success turns
		/// false, and marks set until then stay.
		/// </summary>
		private bool MaskShiftRight(int aCol, int aRow, RedRect rect)
		{
			int maskBegin, maskStop, col, row;
			bool success = true, probablyOk;
			CalcRootFlagSet calcFlags, mask;
			CalcRootBits level;
			DrawRootFlagSet bitMask, draw;
			long nr;
			byte bits;
		
		
			maskStop = aRow;
			maskBegin = aRow;
			col = aCol;
			probablyOk = false;
			bits = 0;
		
			if (rect.right >= highCol)
			{
				if (!ColEmpty(highCol))
				{
					AppendCol();
				}
			}
		
			while (success && col <= rect.right && col <= highCol)
			{
				row = maskBegin;
				bits++;
				while (success && row <= maskStop && row <= highRow)
				{
					probablyOk = false;
						
					// A numerator cell whose bar does not continue at col+1: when text stands to
					// its left, the bar cell below is pulled into the move; otherwise this cell is
					// left in place.
					if (TestFlag(col, row, CharFlagSet.Numerator) && !TestFlag(col + 1, row + 1, CharFlagSet.Slash))
					{
						if (Cell(col - 1, row).dblChar != 0)
						{
							moveBits[col, row + 1] = true;
							maskStop = Math.Max(maskStop, row + 1);
							if (col == rect.right)
							{
								success = TestFreeColumn(col + 1, row, row + 1);
							}
						}
						else
						{
							probablyOk = true;
						}
					}
					// Mirror for a denominator cell: with text to its left, the bar cell above
					// moves along.
					if (TestFlag(col, row, CharFlagSet.Denominator) && !TestFlag(col + 1, row - 1, CharFlagSet.Slash))
					{
						if (Cell(col - 1, row).dblChar != 0)
						{
							moveBits[col, row - 1] = true;
							maskBegin = Math.Min(maskBegin, row - 1);
							if (col == rect.right)
							{
								success = TestFreeColumn(col + 1, row - 1, row);
							}
						}
						else
						{
							probablyOk = true;
						}
					}
		
					// Root levels that end at this column, present here but absent at col+1: the
					// row above holding that level's draw bit is found and marked, so the root's
					// top line moves with the cell.
					if (col < highCol && rootInfo[col,row].calcFlags != 0 && !probablyOk)
					{
						calcFlags = rootInfo[col, row].calcFlags & ~rootInfo[col + 1, row].calcFlags;
						level = CalcRootBits.caRoot1;
						while (level <= CalcRootBits.caRootMax)
						{
							mask = (CalcRootFlagSet)((int)1 << (byte)level);
							if ((mask & calcFlags) != 0)
							{
								nr = row;
								while (nr >= 0)
								{
									draw = (DrawRootFlagSet)((int)1 << (byte)level);
									if ((draw & rootInfo[col, nr].drawFlags) != 0)
									{
										moveBits[col, nr] = true;
										break;
									}
									nr--;
								}
							}
							level = (CalcRootBits)(1 + (byte)level);
						}
					}
		
					// A root sign marks every row of its span and widens the band to
					// roTop..roBottom.
					if (rootInfo[col,row].level != 0)
					{
						nr = rootInfo[col, row].roTop;
						while (nr <= rootInfo[col, row].roBottom)
						{
							moveBits[col, nr] = true;
							nr++;
						}
						maskBegin = Math.Min(maskBegin, rootInfo[col, row].roTop);
						maskStop = Math.Max(maskStop, rootInfo[col, row].roBottom);
					}
		
					// A draw bit that starts at col+1 and is absent here means a root's top line
					// begins right after this cell, so the cell itself is not marked.
					if (col < highCol)
					{
						bitMask = (DrawRootFlagSet) (rootInfo[col + 1, row].drawFlags & ~rootInfo[col, row].drawFlags);
						bitMask &= ~DrawRootFlagSet.dsRootBase;
						if ((int)bitMask != 0)
							probablyOk = true;
					}
		
					// A bracket centre pulls its Star cells above and below into the move.
					if ((Cell(col, row).flags & CharFlagSet.Rism) != 0)
					{
						moveBits[col, row - 1] = true;
						moveBits[col, row + 1] = true;
		
						maskBegin = Math.Min(maskBegin, row - 1);
						maskStop = Math.Max(maskStop, row + 1);
					}
		
					// A Star cell pulls in the centre and the opposite Star, on whichever side the
					// centre lies.
					if ((Cell(col, row).flags & CharFlagSet.Star) != 0)
					{
						if (row > 1 && (Cell(col, row - 1).flags & CharFlagSet.Rism) != 0)
						{
							moveBits[col, row - 1] = true;
							moveBits[col, row - 2] = true;
							maskBegin = Math.Min(maskBegin, row - 2);
						}
						else if (row < highRow - 1 && (Cell(col, row + 1).flags & CharFlagSet.Rism) != 0)
						{
							moveBits[col, row + 1] = true;
							moveBits[col, row + 2] = true;
							maskStop = Math.Max(maskStop, row + 2);
						}
					}
		
					// Any cell not excused above is marked. In the rectangle's right-most column
					// it is marked only when TestFreeColumn finds room beyond it.
					if (!probablyOk)
					{
						if (col == rect.right)
						{
							success = TestFreeColumn(col + 1, row, row);
						}
						if (success)
						{
							moveBits[col, row] = true;
						}
					}
					row++;
				}
				col++;
			}
			return success;
		}
		
		/// <summary>
		/// Opens one cell at col inside a remark run. It finds the end of the Rem cells, appending
		/// columns as needed, and clears space after the run with TakeSpaceToRight. The run is then
		/// shifted one cell right from col and the cell at col is emptied. Outside a block move,
		/// the new blank gets the Rem flag so it stays part of the remark.
		/// </summary>
		private void InsertComment(int col, int row, bool blockMove)
		{
			int endCol = col;
			while ((textCell[endCol, row].flags & CharFlagSet.Rem) != 0)
			{
				endCol++;
				if (endCol > highCol)
					AppendCol();
			}
			RedRect r = new RedRect();
			r.right = endCol;
			r.top = row;
			r.bottom = row;
			TakeSpaceToRight(r,0);	
			int iCol = col;

			while (endCol > col)
			{
				textCell[endCol, row] = textCell[endCol - 1, row];
				endCol--;
			}
			NewTChar(ref textCell[endCol, row]);
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(endCol+1 , row),
				                        new Point(col, row)));
			if (!blockMove)
			{
				textCell[endCol, row].flags = CharFlagSet.Rem;
			}
		}

		/// <summary>
		/// Clears columns rect.right+1 through rect.right+space+1 in rows rect.top..rect.bottom,
		/// stopping at the grid's end. Remark cells in the first of these columns are pushed along
		/// with InsertComment. Other content without Hal gets its whole expression found by
		/// Router.SeekExpressionRect and shifted right through ShiftToRight, which first clears
		/// space beyond it the same way. The expression's left column is then blanked.
		/// </summary>
		private void TakeSpaceToRight(RedRect rect, int space)
		{
			for (var col = rect.right + 1; col <= rect.right + space + 1; col++)
			{
				if (col >= colCount)
				{
					return;
				}
				for (var row = rect.top; row <= rect.bottom; row++)
				{
					bool expressionSize = false;//move space to right
					if (textCell[col, row].long64 != 0)
					{
						//move content to left within comment
						if ((textCell[col, row].flags & CharFlagSet.Rem) != 0)
						{
							if (col <= rect.right + 1)
							{
								InsertComment(col, row, true);
							}
						}
						else if ((textCell[col, row].flags & CharFlagSet.Hal) == 0)
						{
								expressionSize = true;
						}
					}
					if (expressionSize)
					{
						RedRect r = new RedRect();
						Router.SeekExpressionRect(this, col, row, ref r);
						if (r.right >= highCol)
						{
							AppendCol();
						}

						// Only the part of the expression right of the cursor is moved.
						r.left = Math.Max(actCol + 1, r.left);
						ShiftToRight(r, true);
						for (int row1 = r.top; row1 <= r.bottom; row1++)
						{
							NewTChar(ref textCell[r.left, row1]);
							rootInfo[r.left, row1] = new RootInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Prepares the cursor column just opened by ShiftToRight. In each row, a bar at the cursor
		/// or just left of it is continued into this column with its numerator and denominator
		/// marks. The cursor row's character is cleared, and the root extents are reset, since
		/// ShiftToRight leaves a copy of each root record behind.
		/// </summary>
		private void HandleCsrCol(RedRect rect)
		{
			for (int row = rect.top; row <= rect.bottom; row++)
			{
				if ((textCell[actCol, row].flags & (CharFlagSet.Slash)) != 0 || (actCol > 0 && (textCell[actCol - 1, row].flags & (CharFlagSet.Slash)) != 0))
				{
					textCell[actCol, row].flags |= CharFlagSet.Slash;
					textCell[actCol, row - 1].flags |= CharFlagSet.Numerator;
					textCell[actCol, row + 1].flags |= CharFlagSet.Denominator;
				}
				if (row == actRow)
				{
					textCell[actCol, row].baseChar = (char)0;
				}
				rootInfo[actCol, row].rootBase = 0;
				rootInfo[actCol, row].roTop = 0;
				rootInfo[actCol, row].roBottom = 0;
				rootInfo[actCol, row].level = DrawRootBits.dwRootBase;
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(actCol, rect.top),
				                        new Point(actCol, rect.bottom)));
		}
		
		/// <summary>
		/// Clears space first, then moves the rectangle one column right. With fullRange every row
		/// moves. Otherwise all rows move only from the first column holding fraction, bracket or
		/// root structure in the cursor row; left of it only the cursor row moves, and that
		/// boundary column is blanked. For example, with columns 2..6 and a bar at column 4:
		/// columns 4..6 move in every row, 2..3 only in the cursor row, and column 4 is cleared.
		/// rootInfo moves in every row.
		/// </summary>
		private void ShiftToRight(RedRect rect, bool fullRange)
		{
			//space
			TakeSpaceToRight(rect,Global.freeCols);
			
			int firstEmpty = int.MaxValue;
			if (!fullRange)
			{
				firstEmpty = rect.left;

				while (firstEmpty <= rect.right)
				{
					if ((textCell[firstEmpty, actRow].flags & (CharFlagSet.Slash | CharFlagSet.Numerator | CharFlagSet.Denominator | CharFlagSet.Rism | CharFlagSet.Star)) != 0)
					{
						break;
					}
					if (rootInfo[firstEmpty, actRow].rootBase != 0)
					{
						break;
					}
					firstEmpty++;
				}
			}

			for (int col = rect.right; col >= rect.left; col--)
			{
				int row = rect.top;
				while (row <= rect.bottom)
				{
					if (fullRange || row == actRow || col >= firstEmpty)
					{
						MoveCell(col + 1, row, col, row,false);
						if (col == firstEmpty)
						{
							NewTChar(ref textCell[col, row]);
						}
					}
					rootInfo[col + 1, row] = rootInfo[col, row];
					row++;
				}
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(rect.left,rect.top),
				                        new Point(rect.right+1,rect.bottom)));
		}
		
		/// <summary>
		/// Opens a gap at the cursor inside a numerator and finds the first column after the
		/// Numerator run. If the run is one cell long, or its second-to-last cell holds text,
		/// everything from the run's last column is shifted right first. The numerator characters
		/// from the cursor on then move one cell right and the cursor cell is cleared. Insert mode
		/// is off meanwhile and restored at the end.
		/// </summary>
		private void ShiftNuminatorRight(RedRect rect)
		{
			bool insert = Mode.InsertMode;
			int col = actCol;
			Mode.InsertMode = false;
			while ((textCell[col, actRow].flags & CharFlagSet.Numerator) != 0)
				col++;
			if (textCell[col - 2, actRow].baseChar != 0 || col == actCol + 1)
			{
				rect.left = col - 1;
				ShiftToRight(rect, true);
			}


			int tCol = col - 2;
			while (tCol >= actCol)
			{
				MoveCell(tCol + 1, actRow, tCol, actRow, false);
				rootInfo[tCol + 1, actRow] = rootInfo[tCol, actRow];
				tCol--;
			}
			textCell[actCol, actRow].dblChar = 0;
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(actCol,actRow),
				                        new Point(col-1,actRow)));
			Mode.InsertMode = insert;
		}
		
		/// <summary>
		/// Mirror of ShiftNuminatorRight for the Denominator run in the cursor row.
		/// </summary>
		private void ShiftDenominatorRight(RedRect rect)
		{
			bool insert = Mode.InsertMode;
			int col = actCol;
			Mode.InsertMode = false;
			while ((textCell[col, actRow].flags & CharFlagSet.Denominator) != 0)
				col++;
			if (textCell[col - 2, actRow].baseChar != 0 || col == actCol + 1)
			{
				rect.left = col - 1;
				ShiftToRight(rect, true);
			}
			int tCol = col - 2;
			while (tCol >= actCol)
			{
				MoveCell(tCol + 1, actRow, tCol, actRow, false);
				rootInfo[tCol + 1, actRow] = rootInfo[tCol, actRow];
				tCol--;
			}
			textCell[actCol, actRow].dblChar = 0;
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(actCol, actRow),
				                        new Point(col - 1, actRow)));
			Mode.InsertMode = insert;
		}
		#endregion

		/// <summary>
		/// Opens a column at the cursor. Nothing happens, and true is returned, when the cursor
		/// cell carries efUserUnlock or the cursor is in the last column. A remark starting right
		/// of the cursor is widened with InsertComment instead. Otherwise the cursor's expression
		/// rectangle from Router.SeekExpressionRect is shifted.
		/// </summary>
		public bool InsertCol()
		{
			RedRect rect = new RedRect();
			Router.SeekExpressionRect(this, actCol, actRow, ref rect);
			int col = actCol;

			if ((rootInfo[col,actRow].reserveFlags & ExtendFlagSet.efUserUnlock) != 0)
			{
				return true;
			}

			col++;

			if (col == colCount)
			{
				return true;
			}

			if ((textCell[col,actRow].flags & CharFlagSet.Rem  ) != 0)
			{
				InsertComment(col,actRow, false);
				return true;
			}


			return InsertCol(rect);

		}

		/// <summary>
		/// Stellt einen Bruch, falls nötig, komplett dar
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public bool InsertCol(RedRect rect)
		{
			bool success = true;

			if (rect.right >= highCol - 1)
			{
				AppendCol();
			}

			if ((textCell[actCol, actRow].flags & CharFlagSet.Numerator) != 0)
			{
				ShiftNuminatorRight(rect);
			}
			else if ((textCell[actCol, actRow].flags & CharFlagSet.Denominator) != 0)
			{
				ShiftDenominatorRight(rect);
			}
			else
			{
				rect.left = actCol;
				ShiftToRight(rect, false);
				HandleCsrCol(rect);
			}
			return success;
		}

		#region BlockMoves
		/// <summary>
		/// Finds the first non-empty cell from col on in this row. A remark there is pulled left
		/// with DeleteRemark starting one cell before it; otherwise its expression rectangle is
		/// moved one column left.
		/// </summary>
		private void MoveNextBlockToLeft(int col, int row)
		{
			int i;
			
			i = col;
			while (textCell[i, row].long64 == 0)
				i++;
			
			if ((textCell[i, row].flags & CharFlagSet.Rem) != 0)
			{
				DeleteRemark(i - 1);
				return;
			}
			RedRect r = new RedRect();
			//Block erkennen und verschieben
			Router.SeekExpressionRect(this, i, row, ref r);
			MoveBlockToLeft(r);
		}
		
		/// <summary>
		/// Closes the gap at r.left-1. In a multi-row expression only the cursor row moves, and
		/// only up to the first bar, numerator, denominator, bracket or tall-root cell; a
		/// single-row expression moves whole. blockEnd stays true when the boundary column and the
		/// one before are empty in every row, or the boundary is in column 0 or 1. The rest of the
		/// rectangle then moves left and its last column is cleared; otherwise only the boundary
		/// cell of the cursor row is cleared.
		/// </summary>
		private void MoveBlockToLeft(RedRect r)
		{
			bool blockEnd;
			
			int col;
		
			blockEnd = true;
			col = r.left;
			if (r.bottom > r.top)
			{
				while (col <= r.right)
				{
					if ((textCell[col, actRow].flags & (CharFlagSet.Slash | CharFlagSet.Numerator | CharFlagSet.Denominator | CharFlagSet.Rism | CharFlagSet.Star)) != 0)
					{
						break;
					}
					if (textCell[col, actRow].dblChar == RootSignChar && rootInfo[col, actRow].roBottom > rootInfo[col, actRow].roTop)
					{
						break;
					}
					if (rootInfo[col, actRow].rootBase != 0)
					{
						break;
					}
					col++;
				}
				col--;
			}
			else
			{
				col = r.right;
			}
		
			RemoveGridVisual(r.left - 1, actRow);
			int i = r.left;
			while (i <= col)
			{
				MoveCell(i - 1, actRow, i, actRow, false);
				rootInfo[i - 1, actRow] = rootInfo[i, actRow];
				i++;
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(r.left-1,actRow),
				                        new Point(col,actRow)));
		
			if (col <= r.right)
			{
				for (int tRow = r.top; tRow <= r.bottom; tRow++)
				{
					if (col >= 2)
		                if (!(textCell[col, tRow].long64 == 0 && textCell[col-1, tRow].long64 == 0 && rootInfo[col, tRow].long64 == 0) || (rootInfo[col - 1, tRow].long64 != 0))
						blockEnd = false;
				}
			}
			if (blockEnd)
			{
				for (int tCol = col + 1; tCol <= r.right; tCol++)
				{
					int tRow = r.top;
					while (tRow <= r.bottom)
					{
						MoveCell(tCol - 1, tRow, tCol, tRow, false);
						rootInfo[tCol - 1, tRow] = rootInfo[tCol, tRow];
						tRow++;
					}
				}
				mathBox.RefreshList.Add(new RefreshItem(
					                        new Point(col, r.top),
					                        new Point(r.right, r.bottom)));
			}
			if (blockEnd)
			{
				for (int tRow = r.top; tRow <= r.bottom; tRow++)
				{
					if (tRow == actRow || r.right >= col)
					{
						NewTChar(ref textCell[r.right, tRow]);
						rootInfo[r.right, tRow] = new RootInfo();
					}
				}
			}
			else 
			{	
				NewTChar(ref textCell[col, actRow]);
				rootInfo[col, actRow] = new RootInfo();
 				rootInfo[col, actRow].calcFlags = rootInfo[col, actRow].calcFlags;
                rootInfo[col, actRow].drawFlags = rootInfo[col, actRow].drawFlags;
                mathBox.RefreshList.Add(new RefreshItem(col, actRow));
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(r.left,r.top),
				                        new Point(r.right,r.bottom)));
		}
		
		/// <summary>
		/// Finds the first column after the bar run starting at the cursor, growing the grid if the
		/// bar reaches the edge. The bar shortens by one only when the numerator and denominator
		/// cells of its second-to-last column are empty. The last bar column and the cells above
		/// and below it are then cleared, take the next column's root data, and the rest moves
		/// left. Otherwise it beeps.
		/// </summary>
		private void DeleteFractionLine(RedRect r)
		{
			int col;
		
			col = actCol;
			while ((textCell[col, actRow].flags & CharFlagSet.Slash) != 0)
			{
				col++;
				if (col == colCount)
					AppendCol();
			}
				
			if (textCell[col-2,actRow-1].dblChar == 0 && textCell[col-2, actRow+1].dblChar == 0)
			{
				NewTChar(ref textCell[col - 1, actRow]);
				NewTChar(ref textCell[col - 1, actRow - 1]);
				NewTChar(ref textCell[col - 1, actRow + 1]);
				rootInfo[col - 1, actRow] = rootInfo[col, actRow];
				rootInfo[col - 1, actRow - 1] = rootInfo[col, actRow - 1];
				rootInfo[col - 1, actRow + 1] = rootInfo[col, actRow + 1];
				r.left = col;
				r.right = Math.Max(r.right, col);
				MoveBlockToLeft(r);
			}
			else
			{
				Console.Beep();
			}
		}
		
		/// <summary>
		/// Moves the numerator characters right of the cursor one cell left, over the cursor cell.
		/// The last numerator cell then takes the root calcFlags of the bar cell below it, and its
		/// drawFlags are derived from them.
		/// </summary>
		private void DeleteNumerator(RedRect r)
		{
			int col;
		
		    //endCol
			col = actCol;
			while ((textCell[col, actRow].flags & CharFlagSet.Numerator) != 0)
			{
				col++;
			}

			int i = actCol + 1;
			while (i < col)
			{
				MoveCell(i - 1, actRow, i, actRow, false);
				rootInfo[i - 1, actRow] = rootInfo[i, actRow];
				i++;
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(actCol, actRow),
				                        new Point(col - 1, actRow)));

			rootInfo[col - 1, actRow].calcFlags = rootInfo[col - 1, actRow + 1].calcFlags;
		    rootInfo[col - 1, actRow].drawFlags = (DrawRootFlagSet)rootInfo[col - 1, actRow].calcFlags;
			mathBox.RefreshList.Add(new RefreshItem(col - 1, actRow));
		}

		private void DeleteNumerator170728_alt(RedRect r)
		{
			int col;

			//endCol
			col = actCol;
			while ((textCell[col, actRow].flags & CharFlagSet.Numerator) != 0)
			{
				col++;
			}

			int i = actCol + 1;
			while (i < col)
			{
				MoveCell(i - 1, actRow, i, actRow, false);
				rootInfo[i - 1, actRow] = rootInfo[i, actRow];
				i++;
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(actCol, actRow),
				                        new Point(col - 1, actRow)));

			rootInfo[col - 1, actRow].calcFlags = rootInfo[col - 1, actRow + 1].calcFlags;
			rootInfo[col - 1, actRow].drawFlags = (DrawRootFlagSet)rootInfo[col - 1, actRow].calcFlags;
			mathBox.RefreshList.Add(new RefreshItem(col - 1, actRow));
		}

		/// <summary>
		/// Mirror of DeleteNumerator for a denominator: the last cell takes the calcFlags of the
		/// bar cell above it.
		/// </summary>
		private void DeleteDenuminator(RedRect r)
		{
			int col;
		
			col = actCol;
			while ((textCell[col, actRow].flags & CharFlagSet.Denominator) != 0)
			{
				col++;
			}
		
			int i = actCol + 1;
			while (i < col)
			{
				MoveCell(i - 1, actRow, i, actRow, false);
				rootInfo[i - 1, actRow] = rootInfo[i, actRow];
				i++;
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(actCol, actRow),
				                        new Point(col - 1, actRow)));
			rootInfo[col-1, actRow].calcFlags = rootInfo[col-1, actRow - 1].calcFlags;
		}
		#endregion
		
		#region Delete Remark
		private void DeleteRemark()
		{
			DeleteRemark(actCol);
		}

		/// <summary>
		/// Pulls the remark cells right of col one cell left in the cursor row, stopping at the
		/// first cell without Rem or with cfSuperBracket. It then clears the last moved cell's
		/// character and Rem flag. For example, Rem cells at 3..6 with col 2 move to 2..5, and cell
		/// 6 is cleared.
		/// </summary>
		private void DeleteRemark(int col)
		{
			int i = col + 1;
			while (i < colCount)
			{
				if ((textCell[i, actRow].flags & CharFlagSet.Rem) == 0)
				{
					break;
				}
				if ((textCell[i, actRow].flags & CharFlagSet.cfSuperBracket) != 0)
				{
					break;
				}
				MoveCell(i - 1, actRow, i, actRow, false);
				i++;
			}
			textCell[i - 1, actRow].dblChar = 0;
			textCell[i - 1, actRow].flags &= ~CharFlagSet.Rem;
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(col, actRow),
				                        new Point(i, actRow)));
		}
		#endregion
		
		#region DeleteCol
		/// <summary>
		/// Closes a column at the cursor. A remark cell goes to DeleteRemark. Otherwise the first
		/// non-empty cell at or right of the cursor gives the expression; nothing happens if the
		/// row is empty from the cursor on. Outside that expression the next block is pulled left;
		/// inside it, the cursor cell's role picks bar, numerator, denominator or a plain left
		/// shift of what follows the cursor.
		/// </summary>
		public void DeleteCol()
		{
			if ((textCell[actCol, actRow].flags & CharFlagSet.Rem) != 0)
			{
				DeleteRemark();
				ExecRepaint();
				return;
			}
			int col = actCol;
			while (textCell[col, actRow].long64 == 0)
			{
				col++;
				if (col >= colCount)
					return;
			}
			RedRect r = new RedRect();
			Router.SeekExpressionRect(this, col, actRow, ref r);

		    if (actCol < r.left || actCol > r.right)
			{
				MoveNextBlockToLeft(actCol, actRow);
			}
			else if ((textCell[actCol, actRow].flags & CharFlagSet.Slash) != 0)
			{
				DeleteFractionLine(r);
			}	
			else if ((textCell[actCol, actRow].flags & CharFlagSet.Numerator) != 0)
			{
				DeleteNumerator(r);
			}
			else if ((textCell[actCol, actRow].flags & CharFlagSet.Denominator) != 0)
			{
				DeleteDenuminator(r);
			}
			else
			{
				r.left = actCol + 1;
				MoveBlockToLeft(r);
			}
		}
		#endregion
		#region InsertRow results
		/// <summary>
		/// Arbeitsblätter verbinden: InsertRow um Sheet-Boxen ihre Position mitzuteilen handle siehe MoveTextCursor
		/// 
		/// </summary>
        public void InsertRow()
        {
            Box box = Box.BoxList;
            if (IsWorkSheet)
            {
                while (box != null)
                {
                    if (box is MathBox)
                    {
                        if ((box as MathBox).textGrid.MathBoxRowPosition >= actRow)
                        {
                            MathBox mb = box as MathBox;
                            Point pos = MathBox.CellPosition(mb.textGrid.MathBoxColPosition, mb.textGrid.MathBoxRowPosition + 1);
                            mb.FrameTop = pos.Y;
                        }
                    }
                    box = box.next;
                }
            }
            else
            {
                while (box != null)
                {
                    if (box is MathBox)
                    {
                        if ((box as MathBox).textGrid.MathBoxRowPosition >= MathBoxRowPosition)
                        {
                            MathBox mb = box as MathBox;
                            Point pos = MathBox.CellPosition(mb.textGrid.MathBoxColPosition, mb.textGrid.MathBoxRowPosition + 1);
                            mb.SetRasterPosition(pos.X, pos.Y);
                        }
                    }
                    box = box.next;
                }
            }
		}

        /// <summary>
        /// Refuses when another box sits on this box's worksheet row: it beeps and shows a status
        /// message in German or English, chosen by MainWindow.ToolTipRegion. Otherwise this box is
        /// freed unless it is the worksheet, boxes on lower rows move up one row, and the worksheet
        /// takes focus with its cursor one row below this box's old origin.
        /// </summary>
        public void DeleteRow()
        {
            Box box = Box.BoxList;
            int csrX = MathBoxColPosition;
            int csrY = MathBoxRowPosition;
            while (box != null)
            {
                if (box != mathBox && box is MathBox && (box as MathBox).textGrid.MathBoxRowPosition == MathBoxRowPosition)
                {
                    Console.Beep();
                    if (MainWindow.ToolTipRegion != "German")
                        MainWindow.StatusText = "Can not delete a line containing the additional formulas";
                    else
                        MainWindow.StatusText = "Eine Zeile die zusätzliche Formeln enthält kann nicht gelöscht werden";
                    return;
                }
                box = box.next;
            }
            if (!mathBox.IsWorkSheet)
            mathBox.FreeBox();


            box = Box.BoxList;
            while (box != null)
            {
                if (box is MathBox)
                {
                    if ((box as MathBox).textGrid.MathBoxRowPosition > MathBoxRowPosition)
                    {
                        MathBox mb = box as MathBox;
                        Point pos = MathBox.CellPosition(mb.textGrid.MathBoxColPosition, mb.textGrid.MathBoxRowPosition - 1);
                        mb.SetRasterPosition(pos.X, pos.Y);
                    }
                }
                box = box.next;
            }
            Box.Worksheet.textGrid.SetCursorPosition(new Point(csrX, csrY + 1));
            Box.Worksheet.Focusable = true;
            Box.Worksheet.Focus();
        }
		#endregion
		#region Slash
		/// <summary>
		/// Writes one bar cell at (c,r) and marks the cells above and below as numerator and
		/// denominator. The refusal test looks at the cursor cell and the cells directly above and
		/// below it, not at (c,r): fraction marks there beep and preset mbInvalidPos. A negative c
		/// opens column 0 first and adds one to the caller's col. On the last row a row is appended
		/// so r+1 exists.
		/// </summary>
		public bool WriteSlash(int c, int r, ref int col, bool execInsert)
		{
			bool success = true;
		
			if (actRow == highRow)
			{
				AppendRow();
			}
			
			if (((textCell[actCol,actRow].flags & (CharFlagSet.Numerator | CharFlagSet.Denominator)) != 0)
			    || ((textCell[actCol,actRow + 1].flags & (CharFlagSet.Numerator | CharFlagSet.Denominator)) != 0)
			    || ((textCell[actCol,actRow - 1].flags & ( CharFlagSet.Numerator| CharFlagSet.Denominator)) != 0))
			{
				Console.Beep();
				Global.msg.preset(Msg.mbInvalidPos);
				return false;
			}
			if (c < 0)
			{
				c = 0;
				actCol = c;
				success = InsertCol();
				col += 1;
			}
			
			if (success && InitChar('¾', c, r, out c, execInsert))
			{
				textCell[c, r].flags |= CharFlagSet.Symbol;
				actCol = c;
				IncCursor();
				if (success)
				{
					textCell[c, r].flags |= CharFlagSet.Slash;
					textCell[c, r - 1].flags |= CharFlagSet.Numerator;
					textCell[c, r + 1].flags |= CharFlagSet.Denominator;
					mathBox.RefreshList.Add(new RefreshItem(c, r));
				}
			}
			return success;
		}

		#region Brackets

		/// <summary>
		/// Scans left from aCol over '\0' and '¿' cells and turns each '(' '[' '{' it passes into a
		/// tall bracket through InitBracket, moving the cursor there. The first other character
		/// ends the scan at once and leaves the cursor at the last bracket made; reaching past
		/// column 0 restores the cursor.
		/// </summary>
		bool CheckBracketLeft(int aCol, int aRow)
		{
			bool success = true;
			int col = actCol;
		
			while (aCol >= 0)
			{
				switch (textCell[aCol, aRow].baseChar)
				{
					case '(':
						success = InitBracket(230, 231, 232, aCol, aRow);
						actCol = aCol;
						break;
		
					case '[':
						success = InitBracket(233, 234, 235, aCol, aRow);
						actCol = aCol;
						break;
		
					case '{':
						success = InitBracket(236, 237, 238, aCol, aRow);
						actCol = aCol;
						break;
		
					case '\0':
					case '¿':
						break;
		
					default:
						return success;
				}
		
				aCol--;
			}
		  
			actCol = col;
			return success;
		}
		
		/// <summary>
		/// Mirror of CheckBracketLeft for ')' ']' '}', scanning right up to highCol; a full scan
		/// restores the cursor.
		/// </summary>
		bool CheckBracketRight(int aCol, int aRow)
		{
			int col;
			bool success = true;
		
			col = actCol;
			while (aCol < highCol)
			{
				switch (textCell[aCol, aRow].baseChar)
				{
					case ')':
						success = InitBracket(246, 247, 248, aCol, aRow);
						actCol = aCol;
						break;
		
					case ']':
						success = InitBracket(249, 250, 251, aCol, aRow);
						actCol = aCol;
						break;
		
					case '}':
						success = InitBracket(252, 253, 254, aCol, aRow);
						actCol = aCol;
						break;
		
					case '\0':
					case '¿':
						break;
		
					default:
						return success;
				}
		
				aCol++;
			}
		 
			actCol = col;
			return true;
		}
		
		/// <summary>
		/// Turns the cursor position into a fraction bar. Next to an existing bar cell the bar just
		/// grows by one. When the row above is free around the cursor, or the cell above-left is a
		/// bracket Star, room is made and three bar cells col-1..col+1 are written, then adjacent
		/// brackets may be made tall. When text stands above, the bar is drawn under that text
		/// instead. Finally the bar is extended right while the rows above or below still hold
		/// text.
		/// </summary>
		private void Slash(bool execInsert)
		{
			int col = actCol;
			int row = actRow;
		
			if (col > 0 && textCell[col - 1, row].dblChar == StandardSlashChar)
			{
			    WriteSlash(col, row, ref col, execInsert);
			}
			else
			{
				if (actCol == 0 || actCol > 1 && (textCell[actCol - 2, actRow].flags & CharFlagSet.Slash) != 0)
				{
					if (!InsertCol())
					{
						Console.Beep();
						Global.msg.preset(Msg.mbLineToLong);
						return;
					}
					col++;
				}
				
				// Keeps col+1 below highCol, because cells at col+1 are read below.
				while (col + 1 >= highCol)
					AppendCol();
				if ((textCell[col - 1, row - 1].dblChar == 0 && textCell[col + 1, row - 1].dblChar == 0) || (textCell[col - 1, row - 1].flags & CharFlagSet.Star) != 0)
				{
					if (textCell[col - 1, row].dblChar != 0)
					{
						if (textCell[col + 1, row].dblChar == 0 || InsertCol())
						{
							col++;
						}
						else
						{
							Console.Beep();
							Global.msg.preset(Msg.mbLineToLong);
							return;
						}
					}
					if (textCell[col + 1, row].dblChar != 0)
					{
						if (!InsertCol())
						return;
					}
					// Drops the snapshot stored for this keystroke. The first WriteSlash stores a
					// fresh one through InitChar, and CanStore is lowered around the other two bar
					// cells.
					UndoX.RemoveLastItem();
					if (WriteSlash(col - 1, row, ref col, execInsert))
					{
						UndoX.CanStore--;
						if (WriteSlash(col, row, ref col, execInsert) && WriteSlash(col + 1, row, ref col, execInsert))
						{
							if (Global.bracketAutoSize)
							{
								// A bracket that already stands needs no new column, so insert mode is
								// off while it is made tall.
								bool insert = Mode.InsertMode;
								Mode.InsertMode = false;
								bool tall = CheckBracketLeft(col - 2, row) && CheckBracketRight(col + 2, row);
								Mode.InsertMode = insert;
								if (!tall)
								{
									Console.Beep();
									UndoX.CanStore++;
									return;
								}
							}
						}
						UndoX.CanStore++;
					}
				}
				else
				{
					if (col == 0)
					{
						InsertCol();
						col++;
					}
					//line up from cursor
					var aCol = col - 1;
					// Walks left past columns with text above or below. Reaching column 0 instead
					// opens a new column 0 and moves col right.
					while (textCell[aCol, row - 1].dblChar != 0 || textCell[aCol, row + 1].dblChar != 0)
					{
						if (aCol > 0)
						{
							aCol--;
						}
						else
						{
							actCol = 0;
							InsertCol();
							col++;
							break;
						}
					}
		
					// A character in the main row at the start column is kept: a column is opened
					// after it and the bar starts there.
					if (textCell[aCol, row].dblChar != 0)
					{
						actCol = aCol + 1;
						InsertCol();
						aCol++;
						col++;
					}
					while (aCol <= col)
					{
						int parameter = 0;
						if (!WriteSlash(aCol, row, ref parameter, false))
							return;
						aCol++;
					}
				}
				// Text above or below to the right lengthens the bar until both rows are empty;
				// cells that are already bar are skipped.
				if (textCell[col + 1, row - 1].dblChar != 0 || textCell[col, row - 1].dblChar != 0)
				{
					int aCol = col + 1;
					while (textCell[aCol, row - 1].dblChar != 0 || textCell[aCol, row + 1].dblChar != 0)
					{
						aCol = aCol + 1;
					}
					while (col <= aCol)
					{
						if (textCell[col, row].dblChar != StandardSlashChar)
						{
							WriteSlash(col, row, ref col, false);
						}
						col++;
					}
				}
			}
		}
		
		/// <summary>
		/// Builds a three-row bracket at tCol from the three given codes for top, centre and
		/// bottom. A missing row above or below is added first, and inserting the top row shifts
		/// tRow down by one. It refuses with a beep when a neighbouring row holds bracket parts
		/// that do not belong to this centre, or when the cells above or below hold characters. The
		/// bottom is written first, then the top, then the centre; a failure clears the pieces
		/// already written. The cursor ends after the centre on tRow.
		/// </summary>
		public bool InitBracket(int top, int cen, int bot, int tCol, int tRow)
		{
			bool success = true;
		
			if (tRow <= 0)
			{
				InsertFirstRow();
				tRow++;
			}
		
			if (tRow >= highRow)
			{
				AppendRow();
			}

			if ((textCell[tCol, tRow].flags & CharFlagSet.Rism) == 0 && ((textCell[tCol, tRow - 1].flags & (CharFlagSet.Rism | CharFlagSet.Star)) != 0 || (textCell[tCol, tRow + 1].flags & (CharFlagSet.Rism | CharFlagSet.Star)) != 0))
			{
				Console.Beep();
				return false;
			}

			// Rebuilding an existing tall bracket: the Star marks are lifted first, since InitChar
			// refuses to write into a Star cell.
			if ((textCell[tCol, tRow].flags & CharFlagSet.Rism) != 0)
			{
				textCell[tCol, tRow + 1].flags &= ~CharFlagSet.Star;
				textCell[tCol, tRow - 1].flags &= ~CharFlagSet.Star;
			}


			if (textCell[tCol, tRow + 1].dblChar != 0 || textCell[tCol, tRow - 1].dblChar != 0)
			{
				Console.Beep();
				return false;
			}
		
			// In insert mode a column is opened over all three rows for the bracket.
			if (Mode.InsertMode)
			{
				MoveColRight(tCol, tRow - 1, tRow + 1);
				// The opened column is the bracket's own and keeps no marks of a fraction line
				// beside it.
				for (int row = tRow - 1; row <= tRow + 1; row++)
					NewTChar(ref textCell[tCol, row]);
			}
		
			if (InitChar(Convert.ToChar(bot), tCol, tRow + 1, out tCol, false))
			{
				textCell[tCol, tRow + 1].flags |= CharFlagSet.Star | CharFlagSet.Symbol;
				actRow = tRow + 1;
				actCol = tCol;
				UndoX.CanStore--;
				if (InitChar(Convert.ToChar(top), tCol, tRow - 1, out tCol, false))
				{
					textCell[tCol, tRow - 1].flags |= CharFlagSet.Star | CharFlagSet.Symbol;
					actRow = tRow - 1;
					if (!InitChar(Convert.ToChar(cen), tCol, tRow, out tCol, false))
					{
						success = false;
						NewTChar(ref textCell[tCol, tRow + 1]);
						NewTChar(ref textCell[tCol, tRow - 1]);
						actRow = tRow;
						Console.Beep();
					}
					else
					{
						// Assigned rather than combined, so the centre drops any Super, Sub or Rem
						// mark that InitChar gave it.
						textCell[tCol, tRow].flags = CharFlagSet.Rism | CharFlagSet.Symbol;
						actRow = tRow;
						IncCursor();
					}
				}
				else
				{
					success = false;
					NewTChar(ref textCell[tCol, tRow - 1]);
					actRow = tRow;
					Console.Beep();
				}
				UndoX.CanStore++;
			}
			else
			{
				success = false;
			}
		
			actRow = tRow;
			return success;

		}

		/// <summary>
		/// Looks right from aCol for the first cell with a character, stopping before highCol.
		/// Returns true only if that cell is a bar or a bracket centre, so an opening bracket
		/// becomes tall only directly before a fraction or a tall bracket.
		/// </summary>
		private bool CheckSlashRight(int aCol, int aRow)
		{
			bool slashFound = false;
		
			while (aCol < highCol)
			{
				if (textCell[aCol, aRow].baseChar != 0)
				{

                    if ((textCell[aCol, aRow].flags & (CharFlagSet.Rism | CharFlagSet.Slash)) != 0)
			        {
			            slashFound = true;
			        }
					break;
				}
				aCol++;
			}
			return slashFound;
		}

		/// <summary>
		/// Mirror of CheckSlashRight looking left; column 0 itself is never examined.
		/// </summary>
		private bool CheckSlashLeft(int aCol, int aRow)
		{
			bool slashFound = false;
		
			while (aCol > 0)
			{
				if (textCell[aCol, aRow].baseChar != 0)
				{
                    if ((textCell[aCol,aRow].flags & (CharFlagSet.Rism | CharFlagSet.Slash))!=0)
					{
					    slashFound = true;
					}
					break;
				}
				aCol--;
			}
			return slashFound;
		}

		/// <summary>
		/// Writes an ordinary one-cell bracket through InitChar, with insert mode honoured, and
		/// steps the cursor past it on success.
		/// </summary>
		private bool WriteShortBracket(char ch, ref int tCol,int tRow)
		{
			bool success = true;

			if (InitChar(ch, tCol, tRow, out tCol, true))
			{
				mathBox.RefreshList.Add(new RefreshItem(tCol,tRow));
				IncCursor();
			}
			else
			{
				success = false;
			}
			return success;
		}

		/// <summary>
		/// With automatic sizing on and a bar or bracket centre as the next character to the right,
		/// '(' '[' '{' become tall brackets. Otherwise, or for other characters, a one-cell bracket
		/// is written.
		/// </summary>
		private bool InitOpenBracket(char ch, int tCol,int tRow)
		{
			bool success = true;
		
			if (Global.bracketAutoSize)
			{
				if (CheckSlashRight(tCol, tRow))
				{
					switch (ch)
					{
						case '(':
							success = InitBracket(230, 231, 232, tCol, tRow);
							break;

						case '[':
							success = InitBracket(233, 234, 235, tCol, tRow);
							break;

						case '{':
							success = InitBracket(236, 237, 238, tCol, tRow);
							break;
					}
				}
				else 
				{
					success = WriteShortBracket(ch, ref tCol,tRow);
				}
			}
			else
			{
				success = WriteShortBracket(ch, ref tCol,tRow);
			}
			return success;
		}

		/// <summary>
		/// Mirror of InitOpenBracket for ')' ']' '}', testing the nearest character to the left.
		/// </summary>
		private bool InitCloseBracket(char ch, int tCol,int tRow)
		{
			bool success = true;
		
			if (Global.bracketAutoSize)
			{
				if (CheckSlashLeft(tCol, tRow))
				{
					switch (ch)
					{
						case ')':
							success = InitBracket(246, 247, 248, tCol, tRow);
							break;

						case ']':
							success = InitBracket(249, 250, 251, tCol, tRow);
							break;

						case '}':
							success = InitBracket(252, 253, 254, tCol, tRow);
							break;
					}
				}
				else
				{
					success = WriteShortBracket(ch, ref tCol,tRow);
				}
			}
			else
			{
				success = WriteShortBracket(ch, ref tCol,tRow);
			}
			return success;
		}

		#endregion

		#region Root Level
		/// <summary>
		/// Checks whether the root one level above rootBit around (aCol,aRow) still needs that
		/// level. It finds that root's top row from the draw bit and its sign column from the calc
		/// bit, then scans its rows down to the sign's roBottom for any cell still at level
		/// rootBit. If there is none, the whole root drops one level: calc bits, draw bits on its
		/// top row, and the level of its sign. The same check then runs from that sign while the
		/// mask stays below 128.
		/// </summary>
		private void RootLevelDown(CalcRootBits rootBit, int aCol, int aRow)
		{
			int i, j, l, lCol, lRow, rowTop, rowBot, lastCol;
			CalcRootFlagSet mask, mask1;
			DrawRootFlagSet draw;
			bool isEmpty;
		
			mask = (CalcRootFlagSet)((int)1 << (byte)rootBit);
			draw = (DrawRootFlagSet)((int)1 << (byte)rootBit);
			mask1 = mask;
			mask = (CalcRootFlagSet)((int)mask << 1);
			draw = (DrawRootFlagSet)((int)draw << 1);
		
			if ((mask & rootInfo[aCol, aRow].calcFlags) != 0)
			{
				lCol = aCol;
				lRow = aRow;
				while ((mask & rootInfo[lCol, lRow].calcFlags) != 0)
				{
					if ((draw & rootInfo[lCol, lRow].drawFlags) != 0)
					{
						break;
					}
					lRow--;
				}
		
				j = lRow;
				while ((mask & rootInfo[lCol, j].calcFlags) != 0)
				{
					lCol--;
				}
		
				l = lCol + 1;
				i = lCol;
				rowTop = j;
				rowBot = rootInfo[i, j].rootBase;
				rowTop = rootInfo[i, rowBot].roBottom;
		
				isEmpty = true;
				lCol = l;
				lRow = j;
				while (lRow <= rowTop)
				{
					while ((mask & rootInfo[lCol, lRow].calcFlags) != 0)
					{
						if ((mask1 & rootInfo[lCol, lRow].calcFlags) != 0)
						{
							isEmpty = false;
						}
						lCol++;
						if (lCol > highCol)
						{
							break;
						}
					}
					lCol = l;
					lRow++;
				}
		
				lastCol = l;
				if (isEmpty)
				{
					lCol = l;
					lRow = j;
					while (lRow <= rowTop)
					{
						while ((mask & rootInfo[lCol, lRow].calcFlags) != 0)
						{
							if (lRow == j)
							{
								rootInfo[lCol, lRow].drawFlags &= ~(DrawRootFlagSet)mask;
								rootInfo[lCol, lRow].drawFlags |= (DrawRootFlagSet)mask1;
							}
							rootInfo[lCol, lRow].calcFlags &= ~(CalcRootFlagSet)mask;
							rootInfo[lCol, lRow].calcFlags |= (CalcRootFlagSet)mask1;
							lastCol = lCol;
							lCol++;
							if (lCol > highCol)
							{
								break;
							}
						}
						lCol = l;
						lRow++;
					}
					rootInfo[i, rowBot].level -= 1;
				}
				if (isEmpty && (int)mask < 128)
				{
					RootLevelDown(rootBit, i, rowBot);
				}

				mathBox.RefreshList.Add(new RefreshItem(
					                        new Point(l,j),
					                        new Point(lastCol,rowTop)));
			}
		}
		
		/// <summary>
		/// Removes the root whose sign is at (aCol,aRow) at level drawRootBit. The sign loses its
		/// base bit and level. Walking right along its top row while the level's draw bit is set,
		/// that draw bit and the calc bit on every row down to roBottom are cleared. RootLevelDown
		/// then lowers an enclosing root that no longer needs its level. Finally the rootBase links
		/// at roTop and roBottom and the sign's own extent are cleared.
		/// </summary>
		public void DeleteRootLevel(DrawRootBits drawRootBit,int aCol,int aRow)
		{
			int col, rowTop;
			DrawRootFlagSet mask;
			
			mask = (DrawRootFlagSet)((int)1 << (byte)drawRootBit);
			
			rowTop = rootInfo[aCol, aRow].roTop;
			col = aCol + 1;
		
			rootInfo[aCol, aRow].drawFlags &= ~DrawRootFlagSet.dsRootBase;
			rootInfo[aCol, aRow].level = DrawRootBits.dwRootBase;
			
			double colRight = col;
			double rowBot = rowTop;
			while (col < colCount && (mask & rootInfo[col,rowTop].drawFlags) != 0)
			{
				rootInfo[col, rowTop].drawFlags &= ~(DrawRootFlagSet)mask;
				for (int row = rowTop ; row <= rootInfo[aCol, aRow].roBottom; row++)
				{
					rootInfo[col, row].calcFlags &= ~(CalcRootFlagSet)mask;
					rowBot = row;
				}
				colRight = col;
				col++;
			}
			RootLevelDown((CalcRootBits)drawRootBit, aCol, aRow);
			rootInfo[aCol, rootInfo[aCol, aRow].roTop].rootBase = 0;
			rootInfo[aCol, rootInfo[aCol, aRow].roBottom].rootBase = 0;
			rootInfo[aCol, aRow].roTop = 0;
			rootInfo[aCol, aRow].roBottom = 0;
			
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(aCol + 1,rowTop),
				                        new Point(colRight,rowBot)));
		}
		
		/// <summary>
		/// Raises the root covering (aCol,aRow) at level rootBit by one level. Its columns come
		/// from the calc bit of that level, its top row from the draw bit, and its bottom from the
		/// sign's roBottom. If the area already lies in a root of the next level, that root is
		/// raised first, recursively; a failure there returns false. Then the bit moves to the next
		/// level in the calc flags of the area and the draw flags of the top row, and the sign's
		/// level rises.
		/// </summary>
		private bool RootLevelUp(CalcRootBits rootBit, int aCol, int aRow, RedRect baseRect)
		{
			int i, j;
			CalcRootBits level2 ;
			RedRect r = new RedRect();
			int leftCol, rootBase;
			CalcRootFlagSet mask;
			DrawRootFlagSet draw ;
			bool success = false;
		
			level2 = rootBit;
			level2 = (CalcRootBits)((int)level2 + 1);
		
			i = aCol;
			mask = (CalcRootFlagSet)((int)1 << (byte)rootBit);
			while ((mask & rootInfo[i, aRow].calcFlags) != 0)
			{
				i--;
			}
		
			leftCol = i;
			r.left = leftCol + 1;
		
			i = aCol;
			mask = (CalcRootFlagSet)((int)1 << (byte)rootBit);
			while ((mask & rootInfo[i, aRow].calcFlags) != 0)
			{
				i++;
				if (i > highCol)
				{
					break;
				}
			}
			r.right = i - 1;
			
			j = aRow;
			draw = (DrawRootFlagSet)((int)1 << (byte)rootBit);
			while ((draw & rootInfo[aCol, j].drawFlags) == 0)
			{
				j--;
			}
			r.top = j;
			
			rootBase = rootInfo[leftCol, r.top].rootBase;
			r.bottom = rootInfo[leftCol, rootBase].roBottom;
		
			mask = (CalcRootFlagSet)((int)1 << (byte)level2);
			if ((mask & rootInfo[aCol, aRow].calcFlags) != 0)
			{
				if (!RootLevelUp(level2, aCol, aRow, r))
				{
					return success;
				}
			}
			
			for (i = r.left; i <= r.right; i++)
			{
				for (j = r.top; j <= r.bottom; j++)
				{
					if (j == r.top)
					{
						draw = (DrawRootFlagSet)((int)1 << (byte)rootBit);
						rootInfo[i, j].drawFlags &= ~(DrawRootFlagSet)draw;
						draw = (DrawRootFlagSet)((int)1 << (byte)level2);
						rootInfo[i, j].drawFlags |= (DrawRootFlagSet)draw;
					}
					mask = (CalcRootFlagSet)((int)1 << (byte)rootBit);
					rootInfo[i, j].calcFlags &= ~(CalcRootFlagSet)mask;
					mask = (CalcRootFlagSet)((int)1 << (byte)level2);
					rootInfo[i, j].calcFlags |= (CalcRootFlagSet)mask;
				}
			}
			rootInfo[leftCol,rootBase].level += 1;

			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(r.left,r.top),
				                        new Point(r.right,r.bottom)));
			return true;
		}

		/// <summary>
		/// Marks (aCol,aRow) as a root sign at rootBit and pushes the root already using that level
		/// up by one. If that fails, mbTooManyRoots is preset.
		/// </summary>
		private void InsertRootLevel(CalcRootBits rootBit, int aCol, int aRow, RedRect rect)
		{
			rootInfo[aCol, aRow].drawFlags |= DrawRootFlagSet.dsRootBase;
			rootInfo[aCol, aRow].level = (DrawRootBits)rootBit;
			if (!RootLevelUp(rootBit, aCol, aRow, rect))
			{
				Global.msg.preset(Msg.mbTooManyRoots);
			}
			ExecRepaint();
		}

		#endregion

		#region Integral
		/// <summary>
		/// Insert-mode integral: a tall sign from three codes, then a column opened after it for
		/// the lower limit 'a' below and the upper limit 'b' above. Then '¦', '(', 'x', ')', 'd',
		/// 'x' are written in the main row, each followed by a cursor step. Each write runs only
		/// while the earlier ones succeeded, and the cursor ends after the last character when the
		/// grid has room.
		/// </summary>
		private bool InsertIntegral(int tCol, int tRow)
		{
			bool success = InitBracket(243, 244, 245, tCol, tRow);
			tCol++;
			MoveColRight(tCol,tRow - 1,tRow + 1);
			if (success)
			{
				success = InitChar('a', tCol, tRow + 1, out tCol, false);
			}
			if (success)
			{
				success = InitChar('b', tCol, tRow - 1, out tCol, false);
			}
			
			actRow = tRow;
		
			actCol = tCol + 1;
			InsertCol();
			
			if (success)
			{
				success = InitChar('¦', actCol, actRow, out tCol, false);
			}
			if (success)
			{
				textCell[actCol, actRow].flags |= CharFlagSet.Symbol;
				IncCursor();
			}
			if (success)
			{
				success = InitChar('(', tCol + 1, tRow, out tCol, true);
			}
			IncCursor();
			if (success)
			{
				success = InitChar('x', tCol + 1, tRow, out tCol, true);
			}
			IncCursor();
			if (success)
			{
				success = InitChar(')', tCol + 1, tRow, out tCol, true);
			}
			IncCursor();
			if (success)
			{
				success = InitChar('d', tCol + 1, tRow, out tCol, true);
			}
			IncCursor();
			if (success)
			{
				success = InitChar('x', tCol + 1, tRow, out tCol, true);
			}
			IncCursor();
			
			if (success && tCol <= highCol)
			{
				actCol = tCol;
			}			
			if (success && tCol < highCol)
			{
				actCol = tCol + 1;
			}
			
			return success;
		}
		
		/// <summary>
		/// Ensures rows above and below the main row; adding the top row shifts tRow down by one.
		/// Insert mode delegates to InsertIntegral. Otherwise the same sign, limits and body are
		/// written in place over the existing cells.
		/// </summary>
		private bool WriteIntegral(int tCol, int tRow)
		{
		
			if (tRow <= 0)
			{
				InsertFirstRow();
				tRow++;
			}
		
			if (tRow >= highRow)
			{
				AppendRow();
			}
		
			if (Mode.InsertMode)
			{
				return InsertIntegral(tCol,tRow);
			}
			else
			{
				bool success = InitBracket(243, 244, 245, tCol, tRow);

				if (success)
				{
					success = InitChar('a', tCol + 1, tRow + 1, out tCol, true);
				}
				if (success)
				{
					actRow = tRow + 1;
					success = InitChar('b', tCol, tRow - 1, out tCol, true);
				}

				if (success)
				{
					actRow = tRow - 1;
					success = InitChar('¦', tCol + 1, tRow, out tCol, true);
				}
				if (success)
				{
					textCell[tCol, tRow].flags |= CharFlagSet.Symbol;
					actRow = tRow;
					IncCursor();
				}
				if (success)
				{
					success = InitChar('(', tCol + 1, tRow, out tCol, true);
					IncCursor();
				}
				if (success)
				{
					success = InitChar('x', tCol + 1, tRow, out tCol, true);
					IncCursor();
				}
				if (success)
				{
					success = InitChar(')', tCol + 1, tRow, out tCol, true);
					IncCursor();
				}
				if (success)
				{
					success = InitChar('d', tCol + 1, tRow, out tCol, true);
				}
				if (success)
				{
					success = InitChar('x', tCol + 1, tRow, out tCol, true);
					IncCursor();
				}
				if (success && tCol <= highCol)
				{
					actCol = tCol;
				}			
				if (success && tCol < highCol)
				{
					actCol = tCol + 1;
				}
				return success;
			}
		}
		#endregion

		/// <summary>
		/// Acts when the cursor stands on a root sign left of the selection, turning that sign into
		/// a root over the selected area. The sign's old level is removed first, then roTop and
		/// roBottom are recorded and both rows point back to the sign through rootBase. Math-symbol
		/// columns at the right end are trimmed off. Finally the chosen level's draw bit is set on
		/// the top row and its calc bit on every row. Any exception ends in a status message.
		/// </summary>
		public void SelectHandler()
		{
			try
			{
			    if (textCell[actCol, actRow].dblChar == RootSignChar)
			    {
				    RedRect r = new RedRect();
			        int col = actCol;
			        int row = actRow;
			        CalcRootBits level = CalcRootBits.caRoot1;
			        CalcRootBits nl;
			        int xCol, xRow;
			        DrawRootFlagSet draw;
			        CalcRootFlagSet calc;
			        int b = (int)level;

			        r = new RedRect() {left = col + 1, right = selectRect.right, top = selectRect.top, bottom = selectRect.bottom};

			        if (col < selectRect.left)
			        {
				        if (rootInfo[col, row].level != 0)
				        {
					        level = (CalcRootBits)rootInfo[col, row].level;
					        DeleteRootLevel((DrawRootBits)level, col, row);
				        }

				        rootInfo[col, row].roTop = (byte)r.top;
				        rootInfo[col, row].roBottom = (byte)r.bottom;
				        rootInfo[col, r.bottom].rootBase = (byte)row;
				        rootInfo[col, r.top].rootBase = (byte)row;

				        nl = CalcRootBits.caRootBase;
				        for (CalcRootBits l = CalcRootBits.caRootMax; l > 0; l--)
				        {
					        if (b != 0)
						        b = (int)l;
					        calc = (CalcRootFlagSet)((int)1 << (byte)l);
					        if ( b != 0)
						        b = (int)calc;
					        if ((calc & rootInfo[col, row].calcFlags) != 0)
					        {
						        nl = l;
					        }
				        }
				        // nl ends as the lowest level whose calc bit the sign cell itself carries,
				        // which is the innermost root around it. At caRootMax no further level is
				        // possible.
				        if (nl == CalcRootBits.caRootMax)
				        {
					        Global.msg.preset(Msg.mbTooManyRoots);
					        Console.Beep();
					        return;
				        }

				        // An enclosing root must cover the whole new area; a cell outside it gives
				        // mbRootParentErr.
				        if (nl != 0)
				        {
					        for (xCol = r.left; xCol <= r.right; xCol++)
					        {
						        for (xRow = r.top; xRow <= r.bottom; xRow++)
						        {
							        calc = (CalcRootFlagSet)((int)1 << (byte)nl);
							        if ((calc & rootInfo[xCol, xRow].calcFlags) == 0)
							        {
								        Global.msg.preset(Msg.mbRootParentErr);
								        Console.Beep();
								        return;
							        }
						        }
					        }
				        }
				        // Searches for the lowest level no cell of the area already uses. A cell
				        // in use bumps the level and restarts the scan from the left column.
				        xCol = r.left;
				        level = CalcRootBits.caRoot1;
				        while (xCol <= r.right)
				        {
					        xRow = r.top;
					        while (xRow <= r.bottom)
					        {
						        calc = (CalcRootFlagSet)((int)1 << (byte)level);
						        if ((calc & rootInfo[xCol, xRow].calcFlags) != 0)
						        {
							        if (level == CalcRootBits.caRootMax)
							        {
								        Global.msg.preset(Msg.mbRootParentErr);
								        Console.Beep();
								        return;
							        }
							        level += 1;
							        xCol = r.left - 1;
						        }
						        xRow++;
					        }
					        xCol++;
				        }
				        // When the free level is not below the innermost enclosing one, the new
				        // root takes that level, and InsertRootLevel pushes the enclosing root one
				        // level up.
				        if (nl != 0)
				        {
					        if (level >= nl)
					        {
						        level = nl;
						        InsertRootLevel(level, actCol, actRow, r);
					        }
				        }
				        rootInfo[col, row].level = (DrawRootBits)level;
				        rootInfo[col, row].drawFlags |= DrawRootFlagSet.dsRootBase;
				        if (Global.actualWorkState == WorkState.wsEdit)
					        r.right = Math.Min(r.right, highCol);
				        bool lastCharAACMoved = false;
				        // From the right end, each column holding a math symbol moves r.right left
				        // of it; the first column with any other character stops the trimming.
				        for (xCol = r.right; xCol > r.left; xCol--)
				        {
					        for (xRow = r.top; xRow <= r.bottom; xRow++)
					        {
						        var ch = textCell[xCol, xRow].baseChar;
						        if (char.GetUnicodeCategory(ch) == UnicodeCategory.MathSymbol)
						        {
							        r.right = xCol - 1;
						        }
						        else if (ch != '\0')
						        {
							        lastCharAACMoved = true;
						        }
					        }

					        if (lastCharAACMoved) 
				                break;
				        }

				        for (xCol = r.left; xCol <= r.right; xCol++)
				        {
					        draw = (DrawRootFlagSet)((int)1 << (byte)level);
					        rootInfo[xCol, r.top].drawFlags |= draw;
					        for (xRow = r.top; xRow <= r.bottom; xRow++)
					        {
						        calc = (CalcRootFlagSet)((int)1 << (byte)level);
						        rootInfo[xCol, xRow].calcFlags |= calc;
						        if (Global.actualWorkState == WorkState.wsHal)
						        {
							        textCell[xCol, xRow].flags |= CharFlagSet.Hal;
						        }
					        }
				        }
				        mathBox.RefreshList.Add(new RefreshItem(
					                                new Point(col,r.top),
					                                new Point(r.right,r.bottom)));
			        }
			    }
			}
			catch (Exception e)
			{
				MainWindow.StatusText = 3036.ToString("# Selection: ") + e.Message;
			}
		}

		/// <summary>
		/// Gives the selection's top-left when a selection exists, else the cursor.
		/// </summary>
		private void InitNamePos(ref int col, ref int row)
		{
		    if (Selected)
            {
                col = selectRect.left;
                row = selectRect.top;
			}
		    else
		    {
                col = actCol;
	            row = actRow;
            }
		}

	    ///<summary>
	    ///Only one-line variables are at the cursor, or offset columns from it
		///</summary>
		public string GetNameOnPosition(int offset)
		{
			// A cell with code 214 returns "Ö" at once. Otherwise the whole run of letters and
			// digits around the column is collected, with an escape character before each Symbol
			// cell. Leading characters that are not letters are then stripped, escape included, so
			// "2x1" gives "x1" and an all-digit run gives "".
			string v = "";
			int iCol = actCol + offset;
			int iRow = actRow;

		    if (textCell[iCol, iRow].baseChar == 214)
		        return "Ö";
		    if (!char.IsLetterOrDigit(textCell[iCol, iRow].baseChar))
			{
				return "";
			}

		    // get till the begin
			while (iCol >= 0 && char.IsLetterOrDigit(textCell[iCol, iRow].baseChar))
			{
				iCol--;
			}
			iCol++;
			while (iCol < colCount && char.IsLetterOrDigit(textCell[iCol, iRow].baseChar))
			{
				if ((textCell[iCol, iRow].flags & CharFlagSet.Symbol) != 0)
				{
					v += "\u001B";
				}
				v += textCell[iCol, iRow].baseChar;
				iCol++;
			}
			// monitor void base characters (blanks, TAG ...)
			while (!char.IsLetter(v[0]))
			{
				if (v.Length > 1)
				{
					v = v.Substring(1);
				}
				else
				{
					v = "";
					return v;
				}
			}
			return v;
		}

		/// <summary>
		/// Shows the worksheet tool tip of the function whose name ends offset columns from the
		/// cursor, e.g. -2 right after a function was inserted as "sin(|)".
		/// </summary>
		public void ShowWorksheetToolTip(int offset)
		{
			string name = GetNameOnPosition(offset);
			if (name != "")
				FunctionListDialog.WindowFunctions.ShowTextToolTip(mathBox, name);
		}

		/// <summary>
		/// A box with a row above and below the main row, as fractions need.
		/// </summary>
		public bool IsMultiLine
		{
			get { return rowCount > 1; }
		}

		/// <summary>
		/// Adds the row above the main row the way TestForSlash does; the content stays in place on
		/// screen. The row below is added with AppendRow.
		/// </summary>
		public void MakeMultiLine()
		{
			InsertTopRow();
			CursorDown(true);
			mathBox.FrameTop -= MathFonts.RowHeight;
			MathBoxRowPosition--;
		}

		/// <summary>
		/// The last column of the fraction bar that starts at col, or col when no bar is there.
		/// </summary>
		public int FindSlashEnd(int col, int row)
		{
			if ((textCell[col, row].flags & CharFlagSet.Slash) != 0)
			{
				while (col < highCol && (textCell[col + 1, row].flags & CharFlagSet.Slash) != 0)
					col++;
			}
			return col;
		}

		/// <summary>
		/// Copies the run of letters and digits around the selection's top-left, or around the
		/// cursor, into text and ends it with an empty TChar. The selection must lie on one row and
		/// the cell at the name position must be a letter, else the method beeps and shows "Invalid
		/// reference". text must hold the run plus the terminator.
		/// </summary>
		public bool GetSelectedName(ref TChar[] text)
		{
			NewTChar(ref text[0]);

			if (selectRect.top != selectRect.bottom)
			{
				Console.Beep();
				MainWindow.StatusText = "Invalid reference";
				return false;
			}

			{
				int iCol = 0;
				int iRow = 0;
				InitNamePos(ref iCol, ref iRow);

				if (!char.IsLetter(textCell[iCol, iRow].baseChar))
				{
					Console.Beep();
					MainWindow.StatusText = "Invalid reference";
					return false;
				}
			}

			int col = 0;
			int row = 0;
			int textCol = 0;

			InitNamePos(ref col, ref row);

			while (col >= 0 && char.IsLetterOrDigit(textCell[col, row].baseChar))
			{
				col--;
			}
			col++;

			while (col < colCount && char.IsLetterOrDigit(textCell[col, row].baseChar))
			{
				text[textCol] = textCell[col, row];
				col++;
				textCol++;
			}
			NewTChar(ref text[textCol]);
			return true;
		}
		/// <summary>
		/// Like GetSelectedName, but copies only from the name position rightwards, without walking
		/// back to the run's start, and sets no status text.
		/// </summary>
		public bool xGetSelectedName(ref TChar[] text)
		{
			NewTChar(ref text[0]);
			if (selectRect.top != selectRect.bottom)
			{
				Console.Beep();
				return false;
			}
			int iCol = 0;
			int iRow = 0;
			InitNamePos(ref iCol, ref iRow);
			if (!char.IsLetter(textCell[iCol, iRow].baseChar))
				return false;
			int col = 0;
			int row = 0;
			int textCol = 0;
			
			InitNamePos(ref col, ref row);

			while (col < colCount && char.IsLetterOrDigit(textCell[col, row].baseChar))
			{
				text[textCol] = textCell[col, row];
				col++;
				textCol++;
			}
			NewTChar(ref text[textCol]);
			return true;
		}

		/// <summary>
		/// String form of the same rightward copy, with an escape character before each Symbol cell
		/// as in GetNameOnPosition.
		/// </summary>
		public bool SelectedEscName(ref string text)
		{
			text = "";
			if (selectRect.top != selectRect.bottom)
			{
				Console.Beep();
				return false;
			}
			int iCol = 0;
			int iRow = 0;
			InitNamePos(ref iCol, ref iRow);
			if (!char.IsLetter(textCell[iCol, iRow].baseChar))
			{
				return false;
			}
			int col = 0;
			int row = 0;
			InitNamePos(ref col, ref row);

			while (col < colCount && char.IsLetterOrDigit(textCell[col, row].baseChar))
			{
				if ((textCell[col, row].flags & CharFlagSet.Symbol) != 0)
				{
					text += '\u001B';
				}
				text += textCell[col, row].baseChar;
				col++;
			}
			return true;
		}

		/// <summary>
		/// Grows the grid by one empty column on the right, up to MaxColCount. The copy area is
		/// taken from highCol and highRow before colCount rises, so exactly the old cells are
		/// copied. The old visuals are kept and the visual table is resized to match.
		/// </summary>
		public bool AppendCol()
		{
			TChar[,] c;
			RootInfo[,] r;
			bool[,] m;
			Rect rect = new Rect();

			rect.X = 0;
			rect.Y = 0;
			rect.Width = highCol;
			rect.Height = highRow;
		
			if (colCount >= MaxColCount)
			{
				return false;
			}
		
			colCount = colCount + 1;
			NewFields(out c, out r, out m);
			CopyToGrid(ref c, ref r, ref m, rect);
			AssignFields(c, r, m, false);
			sizeChanged = true;
			mathBox.SetSize();

			originalCols = colCount;

			canvas.CellVisual.Resize(new Rect(0, 0,colCount,rowCount));
			return true;
		}
		
		/// <summary>
		/// Drops the last column. colCount falls first, so the copy area and the new arrays both
		/// end at the new highCol. The old visuals are cleared and the whole grid is queued for
		/// redraw.
		/// </summary>
		public void CutLastCol()
		{
			colCount--;

			TChar[,] c;
			RootInfo[,] r;
			bool[,] m;
			Rect rect = new Rect();

			rect.X = 0;
			rect.Y = 0;
			rect.Width = highCol;
			rect.Height = highRow;
		
			NewFields(out c, out r, out m);
			CopyToGrid(ref c, ref r, ref m, rect);
			AssignFields(c, r, m, true);
			sizeChanged = true;
			mathBox.SetSize();
			originalCols = colCount;
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0, 0),
				                        new Point(colCount - 1, rowCount - 1)));

			canvas.CellVisual.Resize(new Rect(0, 0,colCount,rowCount));
		}
		
		/// <summary>
		/// Adds an empty column 0 and moves every old cell one column right. After colCount rises,
		/// the source Rectangle(0,0,highCol-1,highRow) spans all old columns, and the destination,
		/// built before the rise, starts at column 1. An active selection shifts with its cells.
		/// </summary>
		public bool InsertFirstCol()
		{
			TChar[,] c;
			RootInfo[,] r;
			bool[,] m;
			Rectangle rect = new Rectangle(1,0,highCol,highRow);
			
			if (colCount >= MaxColCount)
			{
				return false;
			}
		
			colCount = colCount + 1;

			NewFields(out c, out r, out m);
			Rectangle r1 = new Rectangle(0, 0, highCol - 1, highRow);
			CopyToGrid(ref c, ref r, ref m, r1, rect);
			AssignFields(c, r, m, true);
			sizeChanged = true;
			if (Selected)
			{
				selectRect.left++;
				selectRect.right++;
			}
			mathBox.SetSize();
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0, 0),
				                        new Point(colCount - 1, rowCount - 1)));
			canvas.CellVisual.Resize(new Rect(0, 0,colCount,rowCount));
			return true;
		}
		
		/// <summary>
		/// Drops column 0 and moves the rest one column left. The selection's right edge shrinks by
		/// one while its left edge stays.
		/// </summary>
		public void RemoveFirstCol()
		{
			colCount--;
		
			TChar[,] c;
			RootInfo[,] r;
			bool[,] m;
			Rectangle rect = new Rectangle(0,0,highCol,highRow);
		
			NewFields(out c, out r, out m);

			Rectangle r1 = new Rectangle(1, 0, highCol, highRow);
			CopyToGrid(ref c, ref r, ref m, r1, rect);
			AssignFields(c, r, m, true);
			if (Selected)
			{
				selectRect.right--;
			}
			sizeChanged = true;
			mathBox.SetSize();
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0, 0),
				                        new Point(colCount - 1, rowCount - 1)));
			canvas.CellVisual.Resize(new Rect(0, 0,colCount,rowCount));
		}
		
		/// <summary>
		/// Pulls the cursor back inside the grid after a shrink; only the upper limits are checked.
		/// </summary>
		public void CursorControl()
		{
			if (actCol > highCol)
			{
				actCol = highCol;
			}
			if (actRow > highRow)
			{
				actRow = highRow;
			}
		}
		#endregion
		#region Grid Tests
		
		/// <summary>
		/// Columns run from sCol to eCol inclusive, rows from sRow to eRow inclusive.
		/// </summary>
		public bool IsGridClear(int sCol, int eCol, int sRow, int eRow)
		{
			// An empty range, with the start after the end, counts as clear.
			bool success = true;
			for (var col = sCol; col <= eCol; col++)
			{
				for (var row = sRow; row <= eRow; row++)
				{
					if (textCell[col, row].long64 != 0)
					{
						return false;
					}

					if (rootInfo[col, row].long64 != 0)
					{
						return false;
					}
				}
			}
			return success;
		}

		
		/// <summary>
		/// Rebuilds the arrays at the current colCount by rowCount and copies rect into them,
		/// clamped to the old size. Callers set the counts beforehand, because NewFields reads
		/// them. The cursor is then pulled inside and the visual table rebuilt.
		/// </summary>
		public void ResizeGrid(Rect rect)
		{
			TChar[,] c;
			RootInfo[,] r;
			bool[,] m;
		
			NewFields(out c, out r, out m);
			CopyToGrid(ref c, ref r, ref m, rect);
		
			AssignFields(c, r, m, true);
			sizeChanged = true;
			CursorControl();
			canvas.CellVisual.NewVisualTable(colCount, rowCount);
			mathBox.SetSize();
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0, 0),
				                        new Point(colCount - 1, rowCount - 1)));
		}
		
		/// <summary>
		/// Makes room for a block of cols by rows at the cursor. It fails when the part of that
		/// block already inside the grid holds anything. Otherwise the grid grows to at least
		/// actCol+cols+1 columns and actRow+rows rows and never shrinks. For example, cursor (4,0)
		/// and a 3 by 2 block in a 5 by 1 grid test only cell (4,0), then the grid becomes 8 by 2.
		/// </summary>
		public bool AddToCursor(int cols,int rows)
		{
			int newCol = Math.Max(actCol + cols + 1,colCount);
			int newRow = Math.Max(actRow + rows, rowCount);
		
			if (!IsGridClear(actCol,
							 Math.Min(actCol + cols - 1,highCol),
			                 actRow,
			                 Math.Min(actRow + rows - 1,highRow)))
			{
				return false;
			}
		
			if (newCol == colCount && newRow == rowCount)
			{
				return true;
			}
			originalCols = colCount;
			originalRows = rowCount;
			Rect r = new Rect();

			r.X = 0;
			r.Y = 0;
			r.Width = highCol;
			r.Height = highRow;
		
			colCount = newCol;
			rowCount = newRow;
		
			ResizeGrid(r);
			return true;
		}
		#endregion
		#region Get Highest
		/// <summary>
		/// Width and Height carry the last used column and row indices, not counts; an empty grid
		/// gives 0 and 0.
		/// </summary>
		public void GetHighestUsedCells(ref Size size)
		{
			size = GetHighestUsedCells();
		}
		public Size GetHighestUsedCells()
		{
			return new Size(GetUsedCol(), GetUsedRow());
		}
		/// <summary>
		/// Bounding box of the content as position and size. Content in columns 2..5 of row 1 gives
		/// (2,1,4,1); an empty grid gives (0,0,1,1).
		/// </summary>
		public Rect GetUsedRect()
		{
			int col = GetFirstUsedCol();
			int row = GetFirstUsedRow();
			int width = GetUsedCol() - col + 1;
			int height = GetUsedRow() - row + 1;
			return new Rect(col,row,width,height);
		}

		public int GetUsedCol()
		{
			for (int col = highCol; col >= 0; col--)
			{
				if (!ColEmpty(col))
				{
					return col;
				}
			}
			return 0;
		}
		public int GetUsedRow()
		{
			for (int row = highRow; row >= 0; row--)
			{
				if (!RowEmpty(row))
				{
					return row;
				}
			}
			return 0;
		}

		public int GetFirstUsedCol()
		{
			for (int col = 0; col < colCount; col++)
			{
				if (!ColEmpty(col))
				{
					return col;
				}
			}
			return 0;
		}

		public int GetFirstUsedRow()
		{
			for (int row = 0; row < rowCount; row++)
			{
				if (!RowEmpty(row))
				{
					return row;
				}
			}
			return 0;
		}

		/// <summary>
		/// Last column with a character in the cursor row, or -1 when there is none. Only baseChar
		/// is tested, so cells holding only flags count as empty.
		/// </summary>
		public int lastUsedCell
		{
			get
			{
				int iCol = highCol;
				while (textCell[iCol, actRow].baseChar == 0)
				{
					iCol--;
					if (iCol < 0)
						return iCol;
				}
				return iCol;
			}
		}

		/// <summary>
		/// First column with a character in the cursor row; 0 when none is found before highCol.
		/// </summary>
		public int firstUsedCell
		{
			get
			{
				int iCol = 0;
				while (textCell[iCol, actRow].baseChar == 0)
				{
					iCol++;
					if (iCol == highCol)
						return 0;
				}
				return iCol;
			}
		}


		/// <summary>
		/// A cell counts as used when its text or its root record is non-zero.
		/// </summary>
		public bool RowEmpty(int row)
		{
			for (int aCol = 0; aCol <= highCol; aCol++)
			{
				if (textCell[aCol, row].long64 != 0 || rootInfo[aCol, row].long64 != 0)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// An index error is swallowed, so a column outside the arrays reports empty.
		/// </summary>
		public bool ColEmpty(int col)
		{
			for (var row = 0; row <= highRow; row++)
			{
				try
				{
					if (textCell[col, row].long64 != 0 || rootInfo[col, row].long64 != 0)
					{
						return false;
					}
				}
				catch (Exception)
				{
					
				}
			}
			return true;
		}
		
		public bool SheetEmpty()
		{
			for (int row = 0; row <= highRow; row++)
			{
				if (!RowEmpty(row))
				{
					return false;
				}
			}
			return true;
		}
		#endregion
		#region Append Row
		/// <summary>
		/// Adds an empty row at the bottom, up to MaxRowCount. It copies and assigns like
		/// AppendCol, but the old visuals are cleared and the whole grid is queued for redraw.
		/// </summary>
		public bool AppendRow()
		{
			TChar[,] t;
			RootInfo[,] r;
			bool[,] m;
			Rect rect = new Rect();

			rect.X = 0;
			rect.Y = 0;
			rect.Width = highCol;
			rect.Height = highRow;
		
			if (rowCount >= MaxRowCount)
			{
				return false;
			}
		
			rowCount = rowCount + 1;

			NewFields(out t, out r, out m);
			CopyToGrid(ref t, ref r, ref m, rect);
			AssignFields(t, r, m, true);
			sizeChanged = true;
			mathBox.SetSize();
			originalRows = rowCount;
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0, 0),
				                        new Point(colCount - 1, rowCount - 1)));
			canvas.CellVisual.Resize(new Rect(0, 0,colCount,rowCount));
			return true;
		}

		/// <summary>
		/// Drops the last row: rowCount falls first, so only rows up to the new highRow are copied.
		/// </summary>
		public void CutLastRow()
		{
			--rowCount;

			TChar[,] t;
			RootInfo[,] r;
			bool[,] m;
			Rect rect = new Rect();

			rect.X = 0;
			rect.Y = 0;
			rect.Width = highCol;
			rect.Height = highRow;
		
			NewFields(out t, out r, out m);
			CopyToGrid(ref t, ref r, ref m, rect);
			AssignFields(t, r, m, true);
			sizeChanged = true;
			mathBox.SetSize();
			originalRows = rowCount;
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0, 0),
				                        new Point(colCount - 1, rowCount - 1)));
			canvas.CellVisual.Resize(new Rect(0, 0,colCount,rowCount));
		}

		/// <summary>
		/// Adds an empty row 0 and moves all old rows down one. CopyToGrid adds 1 to the root rows
		/// of every root sign, and an active selection moves down with its cells.
		/// </summary>
		public bool InsertFirstRow()
		{
			TChar[,] t;
			RootInfo[,] r;
			bool[,] m;
			Rectangle rect = new Rectangle(0,1,highCol,highRow);
			
			if (rowCount >= MaxRowCount)
			{
				return false;
			}
		
			rowCount = rowCount + 1;

			NewFields(out t, out r, out m);
			Rectangle r1 = new Rectangle(0, 0, highCol, highRow - 1);
			CopyToGrid(ref t, ref r, ref m, r1, rect);
			AssignFields(t, r, m, true);
			sizeChanged = true;
			
			if (Selected)
			{
				selectRect.top++;
				selectRect.bottom++;
			}
			mathBox.SetSize();
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0, 0),
				                        new Point(colCount - 1, rowCount - 1)));
			canvas.CellVisual.Resize(new Rect(0, 0,colCount,rowCount));
			return true;
		}
		
		/// <summary>
		/// Drops row 0 and moves the rest up; the root rows of root signs drop by one. The
		/// selection's bottom edge shrinks while its top stays.
		/// </summary>
		public void RemoveFirstRow()
		{
			--rowCount;
		
			TChar[,] t;
			RootInfo[,] r;
			bool[,] m;
			Rectangle rect = new Rectangle(0,0,highCol,highRow);
		
			NewFields(out t, out r, out m);
			Rectangle r1 = new Rectangle(0, 1, highCol, highRow);
			CopyToGrid(ref t, ref r, ref m, r1, rect);
			AssignFields(t, r, m, true);
			if (Selected)
			{
				selectRect.bottom--;
			}
			sizeChanged = true;
			mathBox.SetSize();
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0, 0),
				                        new Point(colCount - 1, rowCount - 1)));
		canvas.CellVisual.Resize(new Rect(0, 0,colCount,rowCount));
		}
		#endregion
		#region Cursor Positioning
		public void GetCursorPosition(ref Point cursorPosition)
		{
			cursorPosition.X = actCol;
			cursorPosition.Y = actRow;
		}
		
		/// <summary>
		/// Goes through actPos, so there is no clamping and the worksheet cursor is not updated,
		/// unlike ForceCursorPosition.
		/// </summary>
		public void SetCursorPosition(Point cursorPosition)
		{
			actPos = new Point((int)cursorPosition.X, (int)cursorPosition.Y);
		}

		/// <summary>
		/// Scans columns left to right, each from row 0 down to the cursor row, for the first cell
		/// holding a character other than ':'. The cursor moves to that column, or to 0 when there
		/// is none, and keeps its row. For example, ':' in column 0 and 'x' in column 2 of row 0
		/// put the cursor in column 2.
		/// </summary>
		public void Return()
		{
			int tRow = actRow;
			int iRow = 0;
			int iCol = 0;
			int col = -1;

			while (col == -1)
			{
				if (textCell[iCol, iRow].dblChar == 0 || textCell[iCol, iRow].baseChar == ':')
				{
					iRow++;
					if (iRow > tRow)
					{
						iCol++;
						iRow = 0;
					}
					if (iCol > highCol)
						col = 0;
				}
				else
					col = iCol;
			}
			actCol = col;
		}
		/// <summary>
		/// Acts only on the last row: a row is appended and the cursor steps down to it.
		/// </summary>
		public void LineFeed()
		{
			if (actRow == highRow)
			{
				AppendRow();
				CursorDown(false);
			}
		}

		/// <summary>
		/// The loop leaves actCol below highCol, so after the step the cursor is at most highCol
		/// and still inside the grid.
		/// </summary>
		public void IncCursor()
		{
			while (actCol > (highCol - 1))
				AppendCol();

			actCol++;
		}
		
		public void ResetCursor()
		{
			actCol = 0;
			actRow = 0;
			ExecRepaint();
		}

		/// <summary>
		/// At the right edge a column is appended first, so the step never leaves the grid.
		/// </summary>
		private void CursorRight(bool repaint)
		{
			if (actCol == highCol)
			{
				AppendCol();
			}
		
			actCol = actCol + 1;
		
			if (repaint)
			{
				ExecRepaint();
			}
		}

		/// <summary>
		/// reduzieren der Zeichen in der Zeile
		/// </summary>
		/// <param name="repaint"></param>
		/// <returns></returns>
		private bool CursorLeft(bool repaint)
		{
			if (actCol == 0)
			{
				return false;
			}
		
			actCol  = actCol - 1;
			if (Selected)
			{
				SelectHandler();
			}
		
			if (repaint)
			{
				ExecRepaint();
			}
			return true;
		}

		private void CursorUp(bool repaint)
		{
			if (actRow == 0)
			{
				return;
			}
		
			actRow  = actRow - 1;
		
			if (repaint)
			{
				ExecRepaint();
			}
		}

		/// <summary>
		/// On the last row a row is appended first, so the step never leaves the grid.
		/// </summary>
		private void CursorDown(bool repaint)
		{
			if (actRow == highRow)
			{
				AppendRow();
			}
		
			actRow = actRow + 1;
		
			if (repaint)
			{
				ExecRepaint();
			}
		}

        /// <summary>
        /// mit Tastenzuweisung
        /// </summary>
        /// <param name="shift"></param>
        public void CursorLeftKey(bool shift)
        {
            if (actCol == 0)
            {
                WorksheetGrid.actCol = MathBoxColPosition;
                WorksheetGrid.actRow = MathBoxRowPosition + actRow;
                WorksheetGrid.CursorLeft(false);
                if (WorkSheetCanFocused)
                    WorksheetGrid.mathBox.canvas.Focus();
            }
            else
            {
                if (actCol == highCol && ColEmpty(actCol))
                {
                    if (CursorLeft(false))
                    {
                        if (MathKeyboard.IsControlKey && mathBox.FrameWidth > mathBox.minWidth)
                        {
                            if (ColEmpty(highCol - 1))
                            {
                                CutLastCol();
                            }
                        }
                    }
                }
                else
                    CursorLeft(false);

                if (shift)
                {
                    if (!Selected)
                    {
                        InitSelectionRect(actCol + 1, actRow);
                    }
                    _selected = true;
                    if (selectRect.left > actCol)
                    {
                        selectRect.left = actCol;
                    }
                    else
                    {
                        selectRect.right = actCol;
                    }
                }
                else
                {
                    ClearSelection();
                }
            }
        }

        /// <summary>
        /// At the last column the cursor passes to the worksheet: box origin plus local cursor,
        /// then one step right there. The method returns before any selection handling.
        /// </summary>
        public void CursorRightKey(bool shift)
        {
            if (actCol == highCol)
            {
                WorksheetGrid.actCol = actCol + MathBoxColPosition;
                WorksheetGrid.actRow = actRow + MathBoxRowPosition;
                WorksheetGrid.CursorRight(false);
                if (WorkSheetCanFocused)
                    WorksheetGrid.mathBox.canvas.Focus();
                return;
            }
            else
            {
                CursorRight(false);
            }
			if (shift)
			{
				if (!Selected)
				{
					InitSelectionRect(actCol - 1, actRow);
				}
				_selected = true;
				if (selectRect.right < actCol) selectRect.right = actCol; else selectRect.left = actCol;
			}
			else
			{
				ClearSelection();
			}
			mathBox.UpdateLayout();
		}

		/// <summary>
		/// From row 0 the cursor moves to the worksheet row above the box. Leaving an empty last
		/// row with Ctrl held and the frame taller than its minimum removes that row.
		/// </summary>
		public void CursorUpKey(bool shift)
		{
			if (actRow == 0)
			{
				WorksheetGrid.actCol = MathBoxColPosition + actCol;
				WorksheetGrid.actRow = MathBoxRowPosition;
				WorksheetGrid.CursorUp(false);
		        if (WorkSheetCanFocused)
			        WorksheetGrid.mathBox.canvas.Focus();
			    return;
			}

			if (actRow == highRow)
			{
				if (RowEmpty(actRow))
				{
					CursorUp(false);
					if (MathKeyboard.IsControlKey && mathBox.FrameHeight > mathBox.minHeight)
					{
						CutLastRow();
					}
				}
				else
				{
					CursorUp(false);
				}
			}
			else
			{
				CursorUp(false);
			}
			if (shift)
			{
				if (!Selected)
				{
					InitSelectionRect(actCol, actRow + 1);
				}
				_selected = true;
				if (selectRect.top > actRow) 
				{
					selectRect.top = actRow;
				} 
				else 
				{
					selectRect.bottom = actRow;
				}
			}
			else
			{
				ClearSelection();
			}
			mathBox.UpdateLayout();
		}
		
		/// <summary>
		/// From the last row the cursor passes to the worksheet row below; otherwise it steps down
		/// and Shift extends the selection.
		/// </summary>
		public void CursorDownKey(bool shift)
        {
            if (actRow == highRow)
			{
				WorksheetGrid.actCol = actCol + MathBoxColPosition;
				WorksheetGrid.actRow = actRow + MathBoxRowPosition;
				WorksheetGrid.CursorDown(false);
				if (WorkSheetCanFocused)
					WorksheetGrid.mathBox.canvas.Focus();
				return;
			}
			
			CursorDown(false);
			
			if (shift)
			{
				if (!Selected)
				{
					InitSelectionRect(actCol, actRow - 1);
				}
				_selected = true;
				if (selectRect.bottom < actRow) 
				{
					selectRect.bottom = actRow;
				} 
				else 
				{
					selectRect.top = actRow;
				}
			} 
			else 
			{
				ClearSelection();
			}
			mathBox.UpdateLayout();
		}
		#endregion
		#region Input Handlers
		
		/// <summary>
		/// Fractions are refused in superscript mode. A bar needs rows above and below it. On row 0
		/// a top row is inserted, the cursor follows the text down, and the frame and the box's
		/// worksheet row move up one row. On the last row a row is appended.
		/// </summary>
		public void TestForSlash(bool execInsert)
		{
			if (!MathKeyboard.SuperMode)
            {
				if (actRow == 0)
				{
					InsertTopRow();
					CursorDown(true);
					mathBox.FrameTop -= MathFonts.RowHeight;
					MathBoxRowPosition--;
				}
				if (actRow == highRow)
				{
					AppendRow();
				}
				Slash(execInsert);
			}
			else
			{
				Console.Beep();
			}

		}
		public void TestForSlash(int col, int row, bool execInsert)
		{
			actCol = col;
			actRow = row;
			TestForSlash(execInsert);
		}
		#endregion
		#region Insert Top Row
		/// <summary>
		/// Inserts an empty row at the cursor row and pushes it and everything below down one. It
		/// refuses with a beep if a cell in that row is bar, denominator, bracket centre or the
		/// lower Star of a tall bracket. It also refuses for a cell with root data whose root's top
		/// row is not this row. Non-zero rootBase, roTop and roBottom links of moved cells are
		/// raised by one.
		/// </summary>
		public void InsertTopRow()
		{
			int col, tRow;
			tRow = actRow;
		
			for (col = 0; col <= highCol; col++)
			{
				if ((textCell[col,tRow].flags & (CharFlagSet.Slash | CharFlagSet.Denominator | CharFlagSet.Rism)) != 0
					||
					((textCell[col,tRow].flags & CharFlagSet.Star) != 0 && (textCell[col,tRow + 1].flags & CharFlagSet.Rism) == 0)
					||
					(rootInfo[col,tRow].lowDblWord != 0 && rootInfo[col,rootInfo[col,tRow].rootBase].roTop != tRow))
				{
					Console.Beep();
					return;
				}
			}
		
			AppendRow();
			tRow = actRow;
			// Rows are walked from the bottom up, so each row is copied down before it is
			// overwritten.
			for (var row = highRow; row >= tRow; row--)
			{
				col = 0;
		        while (col <= highCol)
				{
					if (row > tRow)
					{
						MoveCell(col, row, col, row - 1, false);
						rootInfo[col, row] = rootInfo[col, row - 1];
		
						if (rootInfo[col, row].rootBase != 0)
						{
							rootInfo[col, row].rootBase = (byte)(rootInfo[col, row].rootBase + 1);
						}
						if (rootInfo[col, row].roTop != 0)
						{
							rootInfo[col, row].roTop = (byte)(rootInfo[col, row].roTop + 1);
						}
						if (rootInfo[col, row].roBottom != 0)
						{
							rootInfo[col, row].roBottom = (byte)(rootInfo[col, row].roBottom + 1);
						}
					}
					else
					{
						NewTChar(ref textCell[col, row]);
						rootInfo[col, row] = new RootInfo();
					}
					col++;
				}
			}
			mathBox.RefreshList.Add(new RefreshItem(
				                        new Point(0,tRow),
				                        new Point(highCol,highRow)));
			ExecRepaint();
			DeleteTempResultBoxes();
		}
		#endregion

		/// <summary>
		/// The flags go on the cursor cell. KeyPressHandle calls this before IncCursor, while the
		/// cursor still stands on the character just written.
		/// </summary>
		private void SetEscFlags(int col, int row)
		{
			textCell[actCol,actRow].flags |= CharFlagSet.Esc; 
			textCell[actCol,actRow].flags |= CharFlagSet.Bold;
		}

		/// <summary>
		/// Among boxes on the given worksheet row, returns the one with the smallest column origin
		/// at or right of the worksheet cursor column (this box's origin plus actCol), or null.
		/// This box itself qualifies when actCol is 0.
		/// </summary>
		public MathBox FindNextBoxInRow(int row)
		{
			MathBox mb = null;
			for (Box box = Box.BoxList; box != null; box = box.next)
			{
				if (box is MathBox)
				{
					MathBox xmb = box as MathBox;
					if (xmb.textGrid.MathBoxRowPosition == row)
					{
						if (mb == null)
						{
							if (xmb.textGrid.MathBoxColPosition >= MathBoxColPosition + actCol)
								mb = xmb;
						}
						else
						{
							if (xmb.textGrid.MathBoxColPosition < mb.textGrid.MathBoxColPosition)
								if (xmb.textGrid.MathBoxColPosition >= MathBoxColPosition + actCol)
									mb = xmb;
						}
					}
				}
			}
			return mb;
		}

		/// <summary>
		/// Among boxes on the given worksheet row, returns the nearest one left of this box, the
		/// one with the largest origin below this box's origin, or null.
		/// </summary>
		public MathBox FindPreBoxInRow(int row)
		{
			MathBox mb = null;
			for (Box box = Box.BoxList; box != null; box = box.next)
			{
				if (box is MathBox)
				{
					MathBox xmb = box as MathBox;
					if (xmb.textGrid.MathBoxRowPosition == row)
					{
						if (mb == null)
						{
							if (xmb.textGrid.MathBoxColPosition < MathBoxColPosition)
								mb = xmb;
						}
						else
						{
							if (xmb.textGrid.MathBoxColPosition > mb.textGrid.MathBoxColPosition)
								if (xmb.textGrid.MathBoxColPosition < MathBoxColPosition)
									mb = xmb;
						}
					}
				}
			}
			return mb;
		}

		public void KeyDownMovesHandler(KeyEventArgs e)
		{
			switch (e.Key)
			{

					case Key.Left:
						CursorLeftKey(MathKeyboard.IsShiftKey);
						e.Handled = true;
						break;

					case Key.Right:
						CursorRightKey(MathKeyboard.IsShiftKey);
						e.Handled = true;
						break;

					case Key.Up:
						CursorUpKey(MathKeyboard.IsShiftKey);
						e.Handled = true;
						break;

					case Key.Down:
						CursorDownKey(MathKeyboard.IsShiftKey);
						e.Handled = true;
						break;

				// End first jumps just past the last character of the cursor row. Pressed again
				// there, it moves the worksheet cursor to the next box in the same row, if any.
				case Key.End:
					if (actCol <= lastUsedCell)
					{
						actCol = lastUsedCell + 1;
					}
					else
				    {
					    MathBox mb = FindNextBoxInRow(IsWorkSheet ? actRow : MathBoxRowPosition);
					    if (mb != null)
					    {
							WorksheetGrid.SetCursorPosition(
								new Point(mb.textGrid.MathBoxColPosition,
								WorksheetCursorRow));
					    }
				    }

					e.Handled = true;
					break;

				// Home first jumps to the first character. Pressed there, it moves to the previous
				// box in the row; with none, the worksheet is enabled and focused and its cursor
				// goes to column 0.
				case Key.Home:
					if (actCol != firstUsedCell)
					{
						actCol = firstUsedCell;
					}
				    else
				    {
					    MathBox mb = FindPreBoxInRow(IsWorkSheet ? actRow : MathBoxRowPosition);
						if (mb != null)
						{
							WorksheetGrid.SetCursorPosition(
								new Point(mb.textGrid.MathBoxColPosition,
								          WorksheetCursorRow));
						}
						else
						{
							Box.Worksheet.IsEnabled = true;
							Box.Worksheet.Focusable = true;
							Box.Worksheet.Focus();
							WorksheetGrid.SetCursorPosition(new Point(0,WorksheetCursorRow));
						}
					}
					e.Handled = true;
					break;

			}
		}

		public void KeyDownHandler(KeyEventArgs e)
		{
			// col and row are taken before the action, so refresh items refer to the cell where
			// the key was pressed.
			int col = actCol, row = actRow;

			switch (e.Key)
			{
				case Key.Back:
					BackSpace();
					e.Handled = true;
					mathBox.RefreshList.Add(new RefreshItem(actCol,row));
					break;

				// Shift+Delete deletes the worksheet row. With a selection, Delete only drops the
				// selection and redraws its area. Otherwise the cursor cell is emptied and its
				// column closed, as long as the grid has more than one column.
				case Key.Delete:
					if (MathKeyboard.IsShiftKey)
					{
						DeleteRow();
					}
					else
					{
						if (Selected)
						{
							mathBox.RefreshList.Add(new RefreshItem(selectRect.Rect));
							ResetSelection();
						}
						else
						{
							if (colCount > 1)
							{
								FastDeleteChar();
								DeleteCol();
								mathBox.RefreshList.Add(new RefreshItem(actCol,row));
							}
						}
					}
					e.Handled = true;
					break;


				case Key.D1:
					if (MathKeyboard.IsControlKey && !MathKeyboard.IsShiftKey)
					{
						if (InitChar('Ö', col, row, out col, true))
						{
							textCell[col, row].flags |= CharFlagSet.Symbol;
							IncCursor();
							mathBox.RefreshList.Add(new RefreshItem(col, row));
						}
						e.Handled = true;
					}
					break;

				case Key.D2:
					if (MathKeyboard.IsControlKey && !MathKeyboard.IsShiftKey)
					{
						if (InitChar('2', col, row, out col, true))
						{
							textCell[col, row].flags |= CharFlagSet.Super;
							IncCursor();
							e.Handled = true;
							mathBox.RefreshList.Add(new RefreshItem(col,row));
						}
					}
					break;

                case Key.D3:
					if (MathKeyboard.IsControlKey && !MathKeyboard.IsShiftKey)
					{
						if (InitChar('3', col, row, out col, true))
						{
							textCell[col, row].flags |= CharFlagSet.Super;
							IncCursor();
							e.Handled = true;
							mathBox.RefreshList.Add(new RefreshItem(col, row));
						}
					}
					break;

                // Ctrl+5 writes '¦' as Symbol, but not in the Free version; there it beeps and
                // returns with a status message before the key is marked handled.
                case Key.D5:
					if (MathKeyboard.IsControlKey && !MathKeyboard.IsShiftKey)
					{
						if(Global.versionCtrl != VersionsControl.Free)
						{
							if (InitChar('¦', col, row, out col, true))
							{
								textCell[col, row].flags |= CharFlagSet.Symbol;
								IncCursor();
							}
						}
						else
						{
							Console.Beep();
							MainWindow.StatusText = "This function is available only in the full version";
							return;
						}
						e.Handled = true;
						mathBox.RefreshList.Add(new RefreshItem(col, row));
					}
					break;


                case Key.Help:
				break;
				case Key.D0:
				break;
				case Key.D4:
				break;

			}
		}

		/// <summary>
		/// Worksheet grids ignore typed characters, and demo files refuse them with a status
		/// message. The number-pad dot becomes '.'. Ctrl with a letter other than J or V writes
		/// that letter with the charset None, so InitChar adds Symbol, and the key is then
		/// consumed. Some keys merge with the character to their left by overwriting it: '::',
		/// '&lt;=', '&gt;=', '==', '&lt;&gt;', '&gt;&gt;'. '*' is written as '∙'. The selection
		/// collapses at the end.
		/// </summary>
		public void KeyPressHandle(char KeyChar)
		{
			if(mathBox.IsWorkSheet)
				return;
			Global.ctrlVPaste = false;
		    int col = actCol, row = actRow;
			if(Global.IsDemoFile)
			{
				Console.Beep();
				MainWindow.StatusText = "Demo mode: Keyboard disabled";
			}
			else
			{
				if(MathKeyboard.IsNumberDot)
				{
					KeyChar = '.';
				}
				if ((KeyChar >= 'A' && KeyChar <= 'Z' || KeyChar >= 'a' && KeyChar <= 'z')
				    && KeyChar != 'J' && KeyChar != 'V' && KeyChar != 'j' && KeyChar != 'v')
				{
					if (MathKeyboard.IsControlKey)
					{
						Global.actualCharset = CharSet.None;
						if (InitChar(KeyChar, col, row, out col, true))
						{
							mathBox.RefreshList.Add(new RefreshItem(col,row));
							IncCursor();
						}
                        KeyChar = '\0'; //handled
						Global.actualCharset = CharSet.Ansi;
					}
				}
				else if (KeyChar == ' ')
				{
					if (InitChar(' ', col, row, out col, true))
					{
						textCell[actCol, actRow].dblChar = 0;
						mathBox.RefreshList.Add(new RefreshItem(col,row));
						IncCursor();
					}
				}

				else if (KeyChar == '[')
				{
					InitOpenBracket(KeyChar, col, row);
				}
				else if (KeyChar == ']')
				{
					InitCloseBracket(KeyChar, col, row);
				}
				else if (KeyChar == '(' || KeyChar == '{')
				{
					InitOpenBracket(KeyChar, col, row);
				}
				else if (KeyChar == ')' || KeyChar == '}')
				{
					InitCloseBracket(KeyChar, col, row);
				}
				else if (KeyChar == ':')
				{
					if (col > 0 && textCell[col - 1, row].baseChar == ':')
					{
						bool tempInsert = Mode.InsertMode;
						Mode.InsertMode = false;
						KeyChar = TelvoVio.CX.Correstponds;
						col--;
						actCol--;
						if (InitChar(KeyChar, col, row, out col, true))
						{
							mathBox.RefreshList.Add(new RefreshItem(col,row));
							IncCursor();
						}
						Mode.InsertMode = tempInsert;
					}
					else if (InitChar(':', col, row, out col, true))
					{
					    textCell[col, row].flags |= CharFlagSet.cfNewExpression;
						mathBox.RefreshList.Add(new RefreshItem(col,row));
						IncCursor();
					}
				}
				else if (KeyChar == '=')
				{
					// Sub- and superscript modes are switched off before a relation sign is
					// written.
					if (MathKeyboard.SubMode)
					{
						MainWindow.SetSubScript(null, null);
					}
					if (MathKeyboard.SuperMode)
					{
						MainWindow.SetSuperScrip(null, null);
					}
					bool tempInsert = Mode.InsertMode;//da sonst BreakInline wegen insert falsch
					if (col > 0 && textCell[col - 1, row].baseChar == '<')
					{
						Mode.InsertMode = false;
						KeyChar = '≤';
						col--;
						actCol--;
					}
					if (col > 0 && textCell[col - 1, row].baseChar == '>')
					{
						Mode.InsertMode = false;
						KeyChar = '≥';
						col--;
						actCol--;
					}
					if (col > 0 && textCell[col - 1, row].baseChar == '=')
					{
						Mode.InsertMode = false;
						KeyChar = '≡';
						col--;
						actCol--;
					}
					if(InitChar(KeyChar,col,row,out col, true))
					{
						mathBox.RefreshList.Add(new RefreshItem(col, row));
						IncCursor();
					}
					Mode.InsertMode = tempInsert;
				}
				else if (KeyChar == '>')
				{
					bool tempInsert = Mode.InsertMode;
					if (col > 0 && textCell[col - 1, row].baseChar == '<')
					{
						Mode.InsertMode = false;
						KeyChar = '≠';
						col--;
						actCol--;
					}
					else if (col > 0 && textCell[col - 1, row].baseChar == '>')
					{
						Mode.InsertMode = false;
						KeyChar = '≫';
						col--;
						actCol--;
					}
					if (InitChar(KeyChar,col,row,out col, true))
					{
						mathBox.RefreshList.Add(new RefreshItem(col,row));
						IncCursor();
					}
					Mode.InsertMode = tempInsert;
				}
				else if (KeyChar == '*')
				{
					if (InitChar('∙',col,row,out col, true))
					{
						mathBox.RefreshList.Add(new RefreshItem(col, row));
						IncCursor();
					}
				}
				// Ctrl+'/' steps past the cursor and builds a fraction. A '/' typed after a '/'
				// turns that character into a fraction, and a '/' next to a bar lengthens the bar;
				// otherwise '/' is written as text.
				if (KeyChar == '/')
				{
					if (MathKeyboard.IsControlKey)
					{
						// The snapshot of this keystroke, which Slash drops for its own.
						SetUndo(KeyChar);
						IncCursor();
						TestForSlash( true);
					}
					else if (col > 0 && textCell[col - 1, row].baseChar == '/')
					{
						textCell[col - 1, row].dblChar = 0;
						TestForSlash(true);
					}
					else if (col > 0 && textCell[col - 1, row].dblChar == StandardSlashChar)
					{
						TestForSlash(true);
					}
					else
					{
						if (InitChar(KeyChar,col,row,out col, true))
						{
							mathBox.RefreshList.Add(new RefreshItem(col,row));
							IncCursor();
						}
					}
				}
				// These ranges leave out the keys handled above: space, brackets, ':', '=', '>',
				// '*' and '/'. Letters and digits written here also get Esc and Bold in escape
				// mode.
				if ((KeyChar >= '!' && KeyChar <= '\'')
				    || (KeyChar >= '+' && KeyChar <= '.')
				    || (KeyChar >= '0' && KeyChar <= '9')
				    || (KeyChar >= ';' && KeyChar <= '<')
				    || (KeyChar >= '?' && KeyChar <= 'Z')
				    || (KeyChar >= '^' && KeyChar <= 'z')
				    || KeyChar == '\\' || KeyChar == '|' || KeyChar == '~'
				    )
				{
					if (InitChar(KeyChar, col, row, out col, true))
					{
						if((KeyChar >= 'A' && KeyChar <= 'Z') 
						   || (KeyChar >= 'a' && KeyChar <= 'z') 
						   || (KeyChar >= '0' && KeyChar <= '9'))
						{
							if (Global.escMode)
								SetEscFlags(col,row);
						}
						mathBox.RefreshList.Add(new RefreshItem(col,row));
						IncCursor();
					}
				}
				ClearSelection();
			}
		}

		/// <summary>
		/// Verschieben einer Cell mithilfe eines Cell-Pointers
		/// </summary>
		/// <param name="toCol"></param>
		/// <param name="toRow"></param>
		/// <param name="fromCol"></param>
		/// <param name="fromRow"></param>
		/// <param name="refresh"></param>
		public void MoveCell(int toCol,int toRow,int fromCol,int fromRow,bool refresh)
		{
			// Only textCell moves, and the source cell is left as it is: callers blank vacated
			// cells and copy rootInfo themselves. The target's visual is dropped so it is drawn
			// again.
			canvas.CellVisual[toCol,toRow] = null;
			textCell[toCol, toRow] = textCell[fromCol, fromRow];
			if (refresh)
				mathBox.RefreshList.Add(new RefreshItem(toCol, toRow));
		}
	}
}
