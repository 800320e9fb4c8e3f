namespace Alravio {
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  
  
  /// <summary>
  /// A canvas that keeps track of its visual children and  
  /// is capable of hit-testing. 
  /// </summary>
  public class MathCanvas : System.Windows.Controls.Canvas { 
    public VisualTable CellVisual;
    private List<Visual> _visuals = new List<Visual>();

    /// <summary>
    /// Creates a new MathCanvas instance. Initializes  
    /// the visuals list and for holding visual child  
    /// elements. 
    /// </summary> 
    public MathCanvas() {
      CellVisual = new VisualTable(this);
    }
  
    /// <summary>
    /// Overriden. Returns the number of visual child elements. 
    /// </summary>
    protected override int VisualChildrenCount {
      get {
        // Must stay in step with GetVisualChild, which places the extra drawings after the
        // ordinary children.
        return base.VisualChildrenCount + _visuals.Count;
      }
    }
  
    /// <summary>
    /// Overriden. Returns the visual child specified by the given  
    /// index. 
    /// </summary>
    /// <param name="index">The index of the visual child.</param>
    /// <returns>The visual child.</returns>
    protected override Visual GetVisualChild(int index) {
      // Indices below the base count belong to the Canvas's ordinary children; the rest map into
      // _visuals, so with 3 ordinary children index 4 returns _visuals[1].
      if (index < base.VisualChildrenCount) {
        return base.GetVisualChild(index);
      }
      else {
        return _visuals[index - base.VisualChildrenCount];
      }
    }
  
    /// <summary>
    /// Adds a visual child element to this instance. 
    /// </summary>
    /// <param name="visual">The visual child element.</param>
    internal void AddVisual (Visual visual) {
      _visuals.Add(visual);
      AddVisualChild(visual);
      AddLogicalChild(visual);
    }
    /// <summary>
    /// Adds a visual child element to this instance. 
    /// </summary>
    /// <param name="visual">The visual child element.</param>
    internal void AddVisual (Visual visual,bool addLogicalChild) {
      _visuals.Add(visual);
      AddVisualChild(visual);
    }
    /// <summary>
    /// Removes a visual child element from this instance. 
    /// </summary> 
    /// <param name="visual">The visual child element.</param> 
    private void RemoveVisual(Visual visual) {
      try {
        _visuals.Remove(visual);
        RemoveVisualChild(visual);
        RemoveLogicalChild(visual);
      }
      catch (Exception Ex) {
        Error.UseErrorTextPos("Runtime error : "+3039.ToString("#:")+Ex.Message+" >");
      }
    }
    /// <summary>
    /// Clears all visuals from this instance. 
    /// </summary> 
    private void ClearVisuals() {
      foreach (Visual visual in _visuals) {
        RemoveVisualChild(visual);
        RemoveLogicalChild(visual);
      }
      _visuals.Clear();
    }
  
    /// <summary>
    /// Performs hit-testing against this instance to determine if a  
    /// (child) visual element was hit at the specified point 
    /// (in pixels). 
    /// </summary>
    /// <param name="point">The point to hit-test against.</param>
    /// <returns>The <see cref="DrawingVisual"/> that was hit, 
    /// otherwise null.</returns>
    internal DrawingVisual GetVisual(Point point) {
      HitTestResult hitResult = VisualTreeHelper.HitTest(this, point);
  
      // Returns null when the element hit is not a DrawingVisual, such as an ordinary child
      // element.
      return hitResult == null ? null : hitResult.VisualHit as DrawingVisual;
    } 
  
    /// <summary>
    /// Gets or sets the data source for this grid.
    /// </summary>
    public TextGrid Grid { get; set; }

    /// <summary>
    /// A visual table represents a width x height array of visual 
    /// child elements. 
    /// </summary>
    public class VisualTable {
      private MathCanvas mc;
      private DrawingVisual[,] table;
      internal VisualTable(MathCanvas c) {
        mc =c;
      }
      /// <summary>
      /// Gets or sets the visual child element. 
      /// </summary>
      /// <param name="col">The column</param>  
      /// <param name="row">The row</param>         
      public DrawingVisual this[int col, int row] {
        get { return table[col, row]; }
        // Detaches the drawing already in the cell before storing the new one, so a replaced
        // drawing does not stay on the canvas. Assigning null only clears the cell. Errors beep
        // and show status text instead of propagating.
        set {
          try {
            if (table[col, row] != null) {
              mc.RemoveVisual(table[col, row]);
            }
            table[col, row] = value;
            if (value != null) {
              mc.AddVisual(value);
            }
          }
          catch (Exception Ex) {
            System.Console.Beep();
            MainWindow.StatusText="VisualTable Error: "+Ex.Message;
          }
        }
      }
      /// <summary>
      /// Must run before the indexer, GetLength, ClearVisuals or Resize, which all use the table.
      /// Cells start empty.
      /// </summary>
      public void NewVisualTable(int cols, int rows) {
        table = new DrawingVisual[cols, rows];
      }
      /// <summary>
      /// Dimension 0 is columns and 1 is rows.
      /// </summary>
      public int GetLength(int i) {
        return table.GetLength(i);
      }
      /// <summary>
      /// Clears all visual children from this instance. 
      /// </summary>
      public void ClearVisuals() {
        // Detaches every drawing and empties its cell, but keeps the table's dimensions.
        for (int c = 0; c < table.GetLength(0); c++) {
          for (int r = 0; r < table.GetLength(1); r++) {
            if (table[c, r] != null) {
              mc.RemoveVisual(table[c, r]);
              table[c, r] = null;
            }
          }
        }
      }
      /// <summary>
      /// Resizes the visual table to the specified width and height, 
      /// keeping the existing elements that still fit. 
      /// </summary>
      /// <param name="rect">The desired width and height.</param> 
      public void Resize(Rect rect) {
        // Sizes are truncated, so a width of 4.9 gives 4 columns.
        DrawingVisual[,] newTable = new DrawingVisual[(int) rect.Width, (int)rect.Height];
  
        // Only the overlap is copied: resizing 10x8 to 6x12 keeps columns 0-5 and rows 0-7, and
        // the new rows start empty.
        for (int c = 0; c < Math.Min(table.GetLength(0), (int)rect.Width); c++) {
          for (int r = 0; r < Math.Min(table.GetLength(1), (int)rect.Height); r++) {
            if (table[c, r] != null) {
              newTable[c, r] = table[c, r];
            }
          }
        }
  
        for (int c = 0; c < table.GetLength(0); c++) {
          for (int r = 0; r < table.GetLength(1); r++) {
            if (table[c, r] != null && (c >= (int)rect.Width || r >= (int)rect.Height)) {
              mc.RemoveVisual(table[c, r]);
            }
          }
        }
  
        table = null;
        table = newTable;
      }
    }
  }
}
