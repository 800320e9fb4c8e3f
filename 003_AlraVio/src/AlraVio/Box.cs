/*
 * Provides the base WPF canvas for the boxes on a worksheet and lets the user move and resize them
 * with the mouse. Every box that calls AddBox joins one static doubly linked list (BoxList with
 * next/prev), which FreeBox and FindNamedBox walk. Hovering runs CursorMode to pick an edge or
 * corner zone and sets canMove/canSize. A left press then turns on moveMode or sizeMode and
 * captures the mouse, MouseMove applies pointer deltas to the frame, and MouseUp clamps, docks,
 * snaps and records an undo step. Static ActualBox/ClickedBox properties and static z-index
 * counters are shared by all boxes, and the focus frame is drawn as an Image child.
 */
using System;
using System.Collections.Generic;
using UndoAction = AlraVio.UndoAction;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Automation;
using System.ComponentModel;

namespace Alravio
{
    public partial class Box:Canvas,IDisposable
    {
        #region private variables
        /// <summary>
        /// Guards Dispose so the event handlers are detached at most once, even when FreeBox and a
        /// caller both dispose.
        /// </summary>
        private bool disposed { get; set; }=false;

        #endregion
        #region public static class variables       
        /// <summary>
        /// Expression-bodied, so each read returns the same constant and, unlike the static fields
        /// MarginLeft/MarginRight further down, these cannot be reassigned.
        /// </summary>
        public static int MarginTop => 8;
        public static int MarginBottom => 8;
        public static int MathMarginTop => 1;    // vertical margins in math box
        public static int MathMarginBottom => 1;
        #endregion
        #region static methoden
        /// <summary>
        /// Finds the named box.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
 
        public static Box FindNamedBox(string name)
        {
            // Searches from the head of the global list, so every box registered through AddBox is
            // a candidate.
            return FindNamedBox(name, BoxList);
        }
        public static Box FindNamedBox(string name, Box start)
        {
            // Linear walk along next that returns the first box whose SpaceName matches. Because
            // AddBox prepends, the most recently added match wins. A null start or no match gives
            // null.
            for (Box b = start; b != null; b = b.next)
            {
                if (b.SpaceName == name)
                {
                    return b;
                }
            }
            return null;
        }
        #endregion
        #region non static methods
        /// <summary>
        /// Prepends this box to the global list, so the newest box is always the head.
        /// </summary>
        public void AddBox()
        {
            if (BoxList != null)
            {
                // The old head's prev must point back here, or FreeBox on the old head could not
                // relink its neighbours.
                BoxList.prev = this;
                next = BoxList;
            }
            BoxList = this;
            // Records the current Global.idCounter value; the counter is not advanced here.
            globalId = Global.idCounter;
        }

        /// <summary>
        /// Tears the box down: it signals undo, unlinks from the global list, removes itself from
        /// its canvas parent, closes a result box's undock window, frees child boxes and then
        /// disposes.
        /// </summary>
        public virtual void FreeBox()
        {
 
            // The undo signal is sent before anything is unlinked. CanStore is lowered here and
            // raised again at the end, bracketing the nested FreeBox calls made by FreeChilds; if
            // anything in between throws, it stays lowered.
            UndoX.Signal(this, UndoAction.Free);
            UndoX.CanStore--;
            // Unlinking example: for A <-> this <-> C, C.prev becomes A and A.next becomes C. With
            // no prev this box is the head, so BoxList moves on to next.
            if (next != null)
            {
                next.prev = prev;
            }
            if (prev != null)
            {
                prev.next = next;
            }
            else
            {
                BoxList = next;
            }
            // Collapsed before removal so it stops rendering even if the parent is not a Canvas
            // and the removal below is skipped.
            this.Visibility = Visibility.Collapsed;
            if(this.Parent as Canvas !=null)
            {
                (this.Parent as Canvas).Children.Remove(this);
            }
            // Relies on boxType matching the runtime type: for a box tagged Result that is not a
            // ResultBox, the as-casts give null and the calls throw.
            if (boxType == BoxType.Result)
            {
                if((this as ResultBox).formUndock!=null)
                {
                    (this as ResultBox).formUndock.Close();
                }
                (this as ResultBox).Dispose();
            }
            // Children are freed before Dispose detaches this box's own handlers.
            FreeChilds();
            Dispose();
            UndoX.CanStore++;
 

        }
        /// <summary>
        /// Finds child boxes by scanning the whole global list for entries whose WPF Parent is this
        /// box, rather than walking Children.
        /// </summary>
        private void FreeChilds()
        {
            for (Box b = Box.BoxList; b != null; b = b.next)
            {
                // Removing the child from Children first clears its Parent, so the child's own
                // FreeBox skips the canvas removal. FreeBox relinks b's neighbours but leaves
                // b.next as it was, so the loop can still advance from b.
                if (this == b.Parent)
                {
                    Children.Remove(b);
                    b.FreeBox();
                }

            }
        }
        #endregion

        #region Events

        public static event ClickedBoxChangedEventHandler ClickedBoxChanged;
        public delegate void ClickedBoxChangedEventHandler(object sender, BoxChangeValueEventArgs e);
        /// <summary>
        /// Raises the static ClickedBoxChanged event; with no subscribers nothing happens.
        /// </summary>
        public static void OnClickedBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            if (ClickedBoxChanged != null)
            {
                ClickedBoxChanged(sender, e);
            }
        }
        // actualBox is set by MouseEnter and MouseLeave Events
        // clickedBox is set by MouseClick and represents the selected box
        private static Box _ClickedBox;
        public static Box ClickedBox
        {
            get => _ClickedBox;
            // Raises ClickedBoxChanged on every assignment, even when the same box or null is
            // assigned again.
            set
            {
                _ClickedBox = value;
                OnClickedBoxChanged(value, new BoxChangeValueEventArgs());
            }
        }

        public static event ActualBoxChangedEventHandler ActualBoxChanged;
        public delegate void ActualBoxChangedEventHandler(object sender, BoxChangeValueEventArgs e);
        /// <summary>
        /// Besides raising ActualBoxChanged, any change of the hovered box closes the open colour
        /// picker panel.
        /// </summary>
        public static void OnActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            if (ActualBoxChanged != null)
            {
                ActualBoxChanged(sender, e);
            }
            if (MainWindow.ColorPickPanel != null)
            {
                MainWindow.ColorPickPanel.Close();
            }
        }
        /// <summary>
        /// While true, assigning ActualBox still updates ClickedBox and fires its event, but it
        /// neither stores the new box nor raises ActualBoxChanged.
        /// </summary>
        public static bool BoxLock { get; set; } = false; // verhindert den BoxChanged-Event beim Löschen der Boxen
        private static Box _actualBox = null;
        public static Box ActualBox
        {
            get => _actualBox;
            // ClickedBox is set first and unconditionally. ActualBoxChanged fires only when the
            // stored box really changes, so assigning the same box twice raises it once.
            set
            {
                ClickedBox = value;
                if (BoxLock == true) return;
                if (_actualBox != value)
                {
                    _actualBox = value;
                    OnActualBoxChanged(value, new BoxChangeValueEventArgs());
                }
            }
        }
        /// <summary>
        /// Shared worksheet box; GetScreenPosition reads its FrameTop, so it must be set before
        /// that method is called.
        /// </summary>
        public static MathBox Worksheet = null;
        public static bool IsActivationDisabled { get; set; } = false;

        public int UndoId { get; set; }
        private static int _UndoIdCounter = 0;
        /// <summary>
        /// Reading this property has a side effect: each read pre-increments the counter, so the
        /// first box gets 1, the next 2, and so on. Read it only where a new id is wanted.
        /// </summary>
        private static int UndoIdCounter
        {
            get
            {
                _UndoIdCounter++;
                return _UndoIdCounter;
            }
        }
        #endregion
        #region Dateiname, Title
        private string _fileName = "";
        public string fileName
        {
            get => _fileName;
            // Every assignment raises the static FileNameChanged event with the new name, even
            // when the value is unchanged.
            set
            {
                _fileName = value;
                OnFileNameChanged(this, new FileNameEventArgs() { Name = value });
            }
        }
        public static event FileNameChangedEventHandler FileNameChanged;
        public delegate void FileNameChangedEventHandler(object sender, FileNameEventArgs e);

        /// <summary>
        /// Instance method, but it raises a static event, so subscribers receive file name changes
        /// from all boxes and must tell them apart by sender.
        /// </summary>
        public void OnFileNameChanged(object sender, FileNameEventArgs e)
        {
            if (FileNameChanged != null)
            {
                FileNameChanged(sender, e);
            }
        }
        #endregion
        #region public variables
        public int globalId = 0;
        /// <summary>
        /// Links of the global list maintained by AddBox and FreeBox; a box that never called
        /// AddBox keeps both null.
        /// </summary>
        public Box next;
        public Box prev;
        /// <summary>
        /// Head of the global list, and the start point of FindNamedBox, FreeChilds and
        /// HitMathPosition.
        /// </summary>
        public static Box BoxList;

        public string SpaceName { get; set; } = "";
        public MathList BoxMathList;
        public BoxType boxType;
        /// <summary>
        /// ResetFocus reads this after a mouse-up and gives keyboard focus back to it when it is a
        /// RichTextBox.
        /// </summary>
        protected object ChildBox; // zur Zeit immer RichtextBox oder WorksheetBox

        public int referenceNumber = 0;
        public int parentReferenceNumber = 0;
        public System.Windows.Controls.Panel homeParent=null;
        public bool referenceFrame = false;
        public Pen pen = new Pen(new SolidColorBrush(Colors.Black), 1);
        /// <summary>
        /// Acts as a sentinel head. NewDrawListNode appends after it and DisableDrawItem starts
        /// matching at drawList.next, so the head itself is never matched or removed.
        /// </summary>
        public DrawList drawList = new DrawList();
        public bool HoldPreudoFocus = false;
        #endregion
        #region private variables
        /// <summary>
        /// Written by the hover branch of Box_MouseMove from CursorMode, then read during a resize
        /// drag to decide which edges follow the pointer.
        /// </summary>
        private BoxCursor boxCursor = BoxCursor.bcDefault; // Aktueller Cursorstyle
        #endregion
        #region public properties
        public bool HasFocus { get; set; } = false;
        /// <summary>
        /// Set only while hovering over a move or resize zone; a left press turns it into moveMode
        /// or sizeMode.
        /// </summary>
        public bool canMove { get; set; } = false;
        private bool _moveMode = false;
        public bool canSize { get; set; } = false;
        private bool _sizeMode = false;

        #endregion
        #region public bool properties
        /// <summary>
        /// When false, the hover code maps every edge or corner zone to a move, and ShowFocusFrame
        /// omits the corner handles.
        /// </summary>
        public bool resizeEnabled = true;
        public bool movingEnabled = true;
        protected bool drawLineMode = false;
        #endregion
        #region Mouse-Events
        /// <summary>
        /// Both hold sheet-relative pointer positions from GetPointerPos. oldPosition is replaced
        /// after every drag step, so each MouseMove applies only the delta since the previous
        /// event.
        /// </summary>
        private System.Windows.Point oldPosition = new System.Windows.Point();
        private System.Windows.Point newPosition = new System.Windows.Point();
        /// <summary>
        /// Frame position captured on the left press; MouseUp compares against it to decide whether
        /// to store a Move or Resize undo step.
        /// </summary>
        public double MoveStartX = 0;
        public double MoveStartY = 0;
        #endregion
        #region private variables
        private bool _errorFrameVisible = false;
        private bool _FocusFrameVisible = false;

        #endregion
        #region internal properties
        /// <summary>
        /// Set true for the length of a drag. While it is true, setting IsFocusFrameVisible to
        /// false keeps the drawn frame on screen.
        /// </summary>
        public bool LockBorderLine { get; set; } = false;

        #endregion
        #region protected variables
        protected BorderType _solidBorder = BorderType.None;
        public int borderWidth = 0;
        /// <summary>
        /// Mirrors the requested frame values, not the clamped ones. With the default minWidth of
        /// 32, setting FrameWidth to 10 gives Width 32 but _rectangle.Width 10.
        /// </summary>
        protected Rect _rectangle = new Rect();
        #endregion
        #region public properties
        /// <summary>
        /// Mimimale Breite, nicht für die Math-Box definier
        /// </summary>
        public virtual double minWidth { get; set; } = 2 * MarginsH;
        /// <summary>
        /// Evaluated once per instance from the static MathMarginsV, so it is 4 unless that field
        /// was changed before construction. The minWidth default above follows MarginsH the same
        /// way, giving 32.
        /// </summary>
        public double minHeight { get; set; } = 2 * MathMarginsV;
        /// <summary>
        /// Zero means no upper limit: the resize code applies Math.Min only when maxWidth &gt; 0.
        /// </summary>
        public double maxWidth = 0; // muss in derKlasse initeilisiert werden

        #endregion
        #region public variables
        /// <summary>
        /// Cell coordinates inside the parent MathBox as returned by PosToCellF; (0,0) when the
        /// parent is not a MathBox.
        /// </summary>
        public System.Windows.Point gridLocation = new System.Windows.Point();
        #endregion
        #region Konstanten
        public const int MathMarginLeft = 1;
        /// <summary>
        /// CursorMode uses moveMargin as the width of the edge band that moves the box and
        /// sizeMargin as the side of the corner squares that resize it.
        /// </summary>
        public const int moveMargin = 4;
        public const int sizeMargin = 8;
        public const int showMargin = 24;

        public static int MarginLeft = 8;
        public static int MarginRight = 8;
        public static int MarginsH = 16;
        public static int MarginsV = 16;

        public static int MathMarginsV = 2;
        public static int MathMarginsH = 2;

        // Toolbox
        static public int toolBoxHeight = 25;
        static public int toolBoxWidth = 25;
        #endregion
        #region Konstructor, initialize
        /// <summary>
        /// The chained parameterless constructor runs first, before the box has a parent, so its
        /// InitGridPosition call always yields (0,0). Only afterwards is the box added to parent
        /// and remembered as homeParent.
        /// </summary>
        public Box(Panel parent) : this()
        {
            parent.Children.Add(this);
            homeParent = parent;
        }
        // erzeugt eine box, die nicht als child in einen Parent aufgenommen wird
        public Box()
        {
            // The box has no parent yet, so the grid location is reset to (0,0) whatever FrameLeft
            // and FrameTop return.
            InitGridPosition(FrameLeft, FrameTop);
            MouseUp += new MouseButtonEventHandler(Box_MouseUp);
            MouseMove += new MouseEventHandler(Box_MouseMove);
            PreviewMouseDown += new MouseButtonEventHandler(Box_PreviewMouseDown);
            MouseLeftButtonDown += new MouseButtonEventHandler(Box_MouseLeftButtonDown);
            MouseRightButtonDown += new MouseButtonEventHandler(Box_MouseRightButtonDown);
            SizeChanged += new SizeChangedEventHandler(Box_SizeChanged);
            PreviewKeyDown += new KeyEventHandler(Box_PreviewKeyDown);
            // The descriptor reports changes of the Cursor dependency property through
            // Box_CursorChanged. The same handler is also attached to this class's own
            // CursorChanged event.
            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(CursorProperty, typeof(Box));
            this.CursorChanged += new PropertyChangedEventHandler(Box_CursorChanged);
            dpd.AddValueChanged(this, new EventHandler(Box_CursorChanged));

            // Lets subclasses react to z-index changes by overriding OnZIndexChanged.
            DependencyPropertyDescriptor dpde = DependencyPropertyDescriptor.FromProperty(Panel.ZIndexProperty, typeof(Box));
            dpde.AddValueChanged(this, new EventHandler(this.OnZIndexChanged));
            // Each new box gets a z-index above every earlier BringToFront call, so the newest box
            // starts on top.
            BringToFront();
            UndoId = UndoIdCounter; // wichtig für Rückgängig-Funkltion
 
        }
        /// <summary>
        /// Detaching works with new delegate instances because delegates compare equal when target
        /// and method match. The flag makes repeated calls do nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (disposed) return;
            MouseUp -= new MouseButtonEventHandler(Box_MouseUp);
            MouseMove -= new MouseEventHandler(Box_MouseMove);
            PreviewMouseDown -= new MouseButtonEventHandler(Box_PreviewMouseDown);
            MouseLeftButtonDown -= new MouseButtonEventHandler(Box_MouseLeftButtonDown);
            MouseRightButtonDown -= new MouseButtonEventHandler(Box_MouseRightButtonDown);
            SizeChanged -= new SizeChangedEventHandler(Box_SizeChanged);
            PreviewKeyDown -= new KeyEventHandler(Box_PreviewKeyDown);
            CursorChanged -= new PropertyChangedEventHandler(Box_CursorChanged);
            disposed = true;
        }
        #endregion
        #region Events und Properties

        #region Dock-Funktion
        public bool IsDocked { get; set; }
        #endregion
        #region public bools
        /// <summary>
        /// Reset on each PreviewKeyDown so that a key press starts out unhandled.
        /// </summary>
        protected static bool KeyHandled = false;
        /// <summary>
        /// Static, so it is shared by all boxes. PreviewMouseDown tunnels from the outer box to the
        /// inner one and clears it, then MouseLeftButtonDown bubbles from the inner box outward.
        /// The innermost box acts and sets it, so the outer boxes return early.
        /// </summary>
        protected static bool MouseLeftButtonDownHandled
        {
            get { return _MouseLeftButtonDownHandled; }
            set { _MouseLeftButtonDownHandled = value; }
        }
        private static bool _MouseLeftButtonDownHandled = false;
        public bool moveMode
        {
            get => _moveMode;
            // Capturing the mouse keeps MouseMove and MouseUp arriving at this box when a fast
            // drag leaves its bounds; clearing the flag releases the capture.
            set
            {
                _moveMode = value;
                if (value)
                    CaptureMouse();
                else
                    ReleaseMouseCapture();
            }
        }
        public bool sizeMode
        {
            get => _sizeMode;
            set
            {
                _sizeMode = value;
                if (value)
                    CaptureMouse();
                else
                    ReleaseMouseCapture();
            }
        }
        #endregion
        #region Eigenschaften für den Undo-Thread
        /// <summary>
        /// BringToFront hands out UpZIndex and counts it up, while SendToBack hands out DownZIndex
        /// and counts it down. Each front call therefore outranks all earlier ones, and each back
        /// call sits below all earlier ones.
        /// </summary>
        private static int UpZIndex = 1073741825;
        private static int DownZIndex = 1073741823;

        public double ResizeStartWidth { get; set; }
        public double ResizeStartHeight { get; set; }
        #endregion
        #region ErrorFrame: bei Error-Boxen temporär für den Fonzen angezeigt
        public bool IsErrorFrameVisibel
        {
            get { return _errorFrameVisible; }
            // Setting false unlinks the first draw item named "error frame" and the first named
            // "error cell". Setting true only records the flag.
            set
            {
                _errorFrameVisible = value;
                if (!value)
                {
                    DisableDrawItem("error frame");
                    DisableDrawItem("error cell");
                }
            }
        }
        #endregion
        #region FocusFrame: wird für jede Box angezeigt
        public bool IsFocusFrameVisible
        {
            get { return _FocusFrameVisible; }
            // While LockBorderLine is true, a false value leaves the drawn frame in place. A true
            // value always redraws it. In both cases the flag is stored and FocusFrameChanged is
            // raised.
            set
            {
                if (value || LockBorderLine == false)
                {
                    _FocusFrameVisible = value;
                    if (value == true)
                    {
                        ShowFocusFrame(false);
                    }
                    else
                    {
                        HideFocusFrame();
                    }
                }
                _FocusFrameVisible = value;
                OnBorderLineChanged(this, new BoxChangeValueEventArgs() { focused = value });
            }
        }
        public static event FocusFrameChangedEventHandler FocusFrameChanged;
        public delegate void FocusFrameChangedEventHandler(object sender, BoxChangeValueEventArgs e);
        /// <summary>
        /// Raises the static FocusFrameChanged event; the IsFocusFrameVisible setter calls it on
        /// every assignment.
        /// </summary>
        public static void OnBorderLineChanged(object sender, BoxChangeValueEventArgs e)
        {
            if (FocusFrameChanged != null) FocusFrameChanged(sender, e);
        }
        #endregion
        #region CursorVisible

        public virtual bool IsCursorVisible { get; set; }
        #endregion
        #region solidBorder
        public BorderType solidBorder
        {
            set
            {
                _solidBorder = value;
                switch (value)
                {
                    case BorderType.None:
                        borderWidth = 0;
                        break;
                    case BorderType.Invisible:
                    case BorderType.Solid:
                        borderWidth = 1;
                        break;
                }
            }
            get { return _solidBorder; }
        }
        #endregion
        #region Rectangle Sifted
        public Rect rectangle
        {
            get { return _rectangle; }
        }
        /// <summary>
        /// The setter also keeps _rectangle and the parent-grid cell in step with the canvas
        /// position.
        /// </summary>
        public virtual double FrameLeft
        {
            get
            {
                return GetLeft(this);
            }
            set
            {
                // Canvas.Left is relative to the parent panel, so every Frame* value is in the
                // parent's coordinates.
                SetLeft(this, value);
                _rectangle.X = value;
                InitGridPosition(value, FrameTop);
            }
        }

        public virtual double FrameTop
        {
            get => GetTop(this);

            set
            {
                SetTop(this, value);
                _rectangle.Y = value;
                InitGridPosition(FrameLeft, value);

            }
        }
        /// <summary>
        /// Despite the name, these return FrameLeft/FrameTop, which are relative to the parent
        /// panel.
        /// </summary>
        public double absolutX
        {
            get => FrameLeft;
        }
        public double absolutY
        {
            get => FrameTop;
        }

        public virtual double FrameWidth
        {
            set
            {
                // The visible width is clamped to minWidth, while _rectangle keeps the raw value.
                Width = Math.Max(value, minWidth);
                _rectangle.Width = value;
            }
            get
            {
                return Width;
            }
        }
        public virtual double FrameHeight
        {
            set
            {
                // MathBoxes take the height as given; every other box is held at minHeight or
                // more.
                if(this as MathBox is MathBox)
                {
                    Height= value;
                }
                else
                {
                    Height = Math.Max(value, minHeight);
                }
                _rectangle.Height = value;
            }
            get
            {
                return Height;
            }
        }
        #endregion
        #endregion
        #region Methoden
        #region Events
        /// <summary>
        /// Called for every change of Panel.ZIndex through the descriptor registered in the
        /// constructor.
        /// </summary>
        protected virtual void OnZIndexChanged(object sender, EventArgs e)
        {
        }
        public delegate void RefreshCalculation();
        public static event RefreshCalculation Recalculation;
        /// <summary>
        /// Raises the static Recalculation event, if any handler is attached.
        /// </summary>
        public static void Recalc()
        {
            if (Recalculation != null)
            {
                Recalculation();
            }
        }
        void Box_CursorChanged(object sender, EventArgs e)
        {
        }

        public event PropertyChangedEventHandler CursorChanged;
        private void OnCursorChanged(System.Windows.Input.Cursor cursor)
        {
            if (CursorProperty != null)
            {
                CursorChanged(this, new PropertyChangedEventArgs(cursor.ToString()));
            }
        }
        #endregion
        #region SetAnchor
        public virtual void SetAnchor(bool b)
        {
        }
        #endregion
        #region MoveX und MoveY
        /// <summary>
        /// Moves the x axle.
        /// </summary>
        /// <param name="x">The x.</param>
        public void MoveX(int x)
        {
            // Never lets the left edge go below 0: with FrameLeft 3, MoveX(-5) gives 0, not -2.
            // MoveY clamps the top in the same way.
            FrameLeft = Math.Max(FrameLeft + x, 0);
        }
        public void MoveY(int y)
        {
            FrameTop = Math.Max(FrameTop + y, 0);
        }
        #endregion
        #region Zeichenanzeige ein- und ausschalten
        /// <summary>
        /// Neues Element in DrarList aufnehmen
        /// </summary>
        private DrawList NewDrawListNode()
        {
            DrawList n = new DrawList();
            DrawList h = drawList;
            while (h.next != null)
            {
                h = h.next;
            }
            h.next = n;
            n.prev = h;
            return n;
        }
        /// <summary>
        /// Füge neue Box vor ersten Elementen, welche die Farbe
        /// bestimmen.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="rect"></param>
        /// <param name="pen"></param>
        public DrawList AddDrawItem(DrawSign ds, Rect rect, Pen pen, string name)
        {
            // Appends at the tail after the sentinel head and returns the new node so the caller
            // can adjust it. Duplicate names are allowed.
            DrawList nd = NewDrawListNode();
            nd.drawSign = ds;
            nd.rect = rect;
            nd.pen = pen;
            nd.name = name;
            nd.cnt = 1;
            return nd;
        }
        /// <summary>
        /// Disables the draw item.
        /// </summary>
        /// <param name="name">The name.</param>
        public void DisableDrawItem(string name)
        {
            // pre ist das Element vor einem Element el mit dem gesuchten Namen.
            // el wird aus wird aus der Liste ausgekettet.
            DrawList pre = drawList;
            // After a match, el.next is set to null, so the loop ends at once: each call removes
            // only the first node with that name.
            for (DrawList el = drawList.next; el != null; el = el.next)
            {
                if (el.name == name)
                {
                    pre.next = el.next;
                    el.next = null;
 
                }
                pre = el;
            }
        }
        #endregion
        #region Mouseposition errechnen, bezogen auf die aktuelle Box
        /// <summary>
        /// Gets the position of the pointer.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        /// <param name="p">The position.</param>
        /// Liefert die absolute Mausposition
        /// relative zur Ecke oben links im Sheet
        /// Achtung . Die Methode funktioniert nur, wenn die Parentbox
        /// die linke obere Ecke bei x = y = 0 im Sheet positioniert ein Position.x
        /// wäre nämlich relative zur Parentbox.
        public void GetPointerPos(object sender, System.Windows.Input.MouseEventArgs e, ref System.Windows.Point p)
        {
            // Adds the sender's frame offset to the position inside this box. Example: pointer at
            // (5,7) in a box at left 100, top 40 gives (105,47). If sender is not a Box, p is left
            // unchanged.
            if (sender is Box)
            {
                System.Windows.Point pos = e.GetPosition(this);
                p.X = pos.X + (sender as Box).FrameLeft;
                p.Y = pos.Y + (sender as Box).FrameTop;
            }
        }
        #endregion
        #region Mouse-Events
        private void Box_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            KeyHandled = false;
        }
        /// <summary>
        /// Clearing the shared flag here, during the tunnelling phase, lets the innermost box claim
        /// the following MouseLeftButtonDown. The requery call makes WPF re-evaluate the CanExecute
        /// state of its commands.
        /// </summary>
        private void Box_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MouseLeftButtonDownHandled = false;
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// Handles the MouseRightButtonDown event of the Box control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Box_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point pos = e.GetPosition(this);
            // Ctrl or Shift with the right button starts a selection rectangle of zero size at the
            // sheet position; Box_MouseMove then grows it.
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
            {
                MainWindow.IsDrawLineMode = true;
                PrintTools.SelectionRect = new Rect(pos.X + FrameLeft, pos.Y + FrameTop, 0, 0);
            }
        }
        /// <summary>
        /// Handles the MouseLeftButtonDown event of the Box control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        protected virtual void Box_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (MouseLeftButtonDownHandled) return;
            if (movingEnabled)
            {
                // A MathBox that is the worksheet never moves or resizes; any other box prepares a
                // drag.
                if ((this is MathBox) == false || (this as MathBox).IsWorkSheet == false)
                {
                    // Stores the sheet-relative start point for the incremental deltas used in
                    // Box_MouseMove.
                    GetPointerPos(sender, e, ref oldPosition);
                    if (canMove == true)
                    {
                        // Entering moveMode captures the mouse through the property setter.
                        moveMode = true;
                        (sender as Canvas).Cursor = Cursors.SizeAll;
                        MoveStartX = FrameLeft;
                        MoveStartY = FrameTop;
                    }
                    if (canSize == true)
                    {
                        // The start frame and size are recorded so MouseUp can tell whether the
                        // resize changed anything and can store the old values for undo.
                        sizeMode = true;
                        MoveStartX = FrameLeft;
                        MoveStartY = FrameTop;
                        ResizeStartHeight = FrameHeight;
                        ResizeStartWidth = FrameWidth;
                    }
                    // Draws the thick dashed frame and locks it, so it stays visible during the
                    // drag even if IsFocusFrameVisible is false.
                    ShowFocusFrame(false);
                    LockBorderLine = true;
                }
            }
            MouseLeftButtonDownHandled = true;  // nur eine Box darf moved oder sized Mode haben
        }
        /// <summary>
        /// Handles the MouseUp event of the Box control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        protected virtual void Box_MouseUp(object sender, MouseButtonEventArgs e)

        {
 

            if (moveMode)
            {
                // Keeps at least 32 units of the box to the right of the sheet's left edge.
                // Example: width 50, parent offset 0, FrameLeft -40 gives 10 < 32, so FrameLeft
                // becomes -18 and the right edge sits at 32.
                double parMarLeft = 0;
                if (Parent is Box) parMarLeft = (Parent as Box).FrameLeft;

                if ((FrameWidth + (FrameLeft + parMarLeft)) < 32)
                {
                    if (Parent is Box)
                    {
                        // With a parent box at left 20 and width 50, FrameLeft becomes -38, which
                        // again puts the right edge at 20 - 38 + 50 = 32 in sheet coordinates.
                        FrameLeft = 32- parMarLeft - Width;
                    }
                    else
                    {
                        FrameLeft = 32 - Width;
                    }
                }
                double parMarTop = 0;
                if (Parent is Box) parMarTop = (Parent as Box).FrameTop;

                // The same rule applied vertically: the bottom edge ends up at least 32 units
                // below the sheet top.
                if ((Height + (FrameTop + parMarTop)) < 32)
                {
                    if (Parent is Box)
                    {
                        FrameTop = 32 - parMarTop - Height;
                    }
                    else
                    {
                        FrameTop = 32 - Height;
                    }
                }
 
                // Docking reads the keyboard modifiers at the moment of release: Shift undocks and
                // Control docks.
                DockToMathBox(FrameLeft, FrameTop);
                // MathBoxes snap to the character raster, which also updates gridLocation through
                // the Frame setters. Other boxes only recompute their cell in the parent grid.
                if ((this as MathBox) != null)
                {
 
                    SetRasterPosition(FrameLeft, FrameTop);
                }
                else
                {
                    InitGridPosition(FrameLeft, FrameTop);
                }
                // A drag that ends where it started stores no undo step.
                if (FrameLeft != MoveStartX || FrameTop != MoveStartY)
                {
                    UndoX.Store(this, UndoAction.Move, MoveStartX, MoveStartY);
                }
            }
            else if (sizeMode)
            {
                // After a resize a MathBox rebuilds its grid. An undo step holding the old
                // position and size is stored only if the size changed.
                if (this.boxType == BoxType.Math)
                {
                    ResizeMathGrid();
                }
                if (FrameWidth != ResizeStartWidth || FrameHeight != ResizeStartHeight)
                {
                    UndoX.Store(this, UndoAction.Resize, MoveStartX, MoveStartY, ResizeStartWidth, ResizeStartHeight);
                }
            }
            canMove = false;
            // Clearing the modes releases the mouse capture taken on the left press.
            moveMode = false;
            sizeMode = false;
            if (MainWindow.IsDrawLineMode == true)
            {
                DrawReferenceLine(e);
            }
            // Removes the frame drawn during the drag when it should not stay visible.
            if (IsFocusFrameVisible == false) HideFocusFrame();
            LockBorderLine = false;
            // Runs after every mouse-up so that typing goes back to the rich text child.
            ResetFocus();
 
        }
        /// <summary>
        /// Does nothing unless the child box is a RichTextBox.
        /// </summary>
        private void ResetFocus()
        {
            if ((ChildBox as System.Windows.Controls.RichTextBox) != null)
            {
                (ChildBox as System.Windows.Controls.RichTextBox).Focus();
            }
        }
        private void DrawReferenceLine(MouseEventArgs e)
        {
            // Ends the selection mode that the right-button press started.
            MainWindow.IsDrawLineMode = false;
            MathBox actMathBox;
            System.Windows.Point pos = e.GetPosition(this);
            if (e.RightButton == MouseButtonState.Pressed)
            {
                if (MathBox.ActualMathBox != null)
                {
                    actMathBox = MathBox.ActualMathBox;
                }
            }
        }


        protected virtual void OnBoxMove()
        {
        }
        /// <summary>
        /// Handles three cases in turn: growing the selection rectangle, dragging (moving or
        /// resizing), and plain hovering, which chooses the cursor zone.
        /// </summary>
        void Box_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point pos = e.GetPosition(this);

            if (MainWindow.IsDrawLineMode)
            {
                // Converts the pointer to sheet coordinates. Width and height are clamped to 0, so
                // dragging up or left of the start point leaves an empty rectangle.
                PrintTools.SelectionRect.Width = Math.Max(0, pos.X + FrameLeft - PrintTools.SelectionRect.X);
                PrintTools.SelectionRect.Height = Math.Max(0, pos.Y + FrameTop - PrintTools.SelectionRect.Y);
            }
            else if ((moveMode == true || sizeMode == true) && movingEnabled == true)
            {
                if (NorbeNo.Properties.Settings.Default.IsCalculator == false)
                {
                    // Outside calculator mode, holding Shift while dragging a box whose parent is
                    // a MathBox lifts it out into the calculator box.
                    if (Parent is MathBox && Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        UndockFromMathbox();
                        IsDocked = false;
                    }
                }

                GetPointerPos(sender, e, ref newPosition);
                if (moveMode == true)
                {
                    double FrameLeftOld = FrameLeft;

                    // Moves by the pointer delta. Example: old (100,50), new (104,48) moves the
                    // box 4 right and 2 up.
                    FrameLeft = FrameLeft - oldPosition.X + newPosition.X;
                    FrameTop = FrameTop - oldPosition.Y + newPosition.Y;
                }
                else
                {
                    double x, y;
                    double minW = minWidth;
                    double minH = minHeight;
                    if (this is MathBox)
                    {
                        // A MathBox must stay at least one column wider than minWidth.
                        minW = minWidth + MathFonts.ColWidth;
                    }
                    switch (boxCursor)
                    {
                        case BoxCursor.bcSizeSO:
                            // Resizing from the right and bottom edges, with left and top fixed.
                            // Old (100,100) and new (110,105) give x = -10 and y = -5, so width
                            // grows by 10 and height by 5, each clamped to the minimum.
                            x = (double)(oldPosition.X - newPosition.X);
                            y = (double)(oldPosition.Y - newPosition.Y);
                            FrameWidth = Math.Max(FrameWidth - x, minW);
                            FrameHeight = Math.Max(FrameHeight - y, minH);
                            if (maxWidth > 0)
                            {
                                // The cap is applied after the minimum, so when maxWidth is below
                                // minW the cap wins.
                                FrameWidth = Math.Min(maxWidth, FrameWidth);
                            }
                            break;
                        case BoxCursor.bcSizeNW:
                            // Resizing from the left and top edges: the top-left corner follows
                            // the pointer and the size grows by the same amount in the opposite
                            // direction.
                            x = (double)(oldPosition.X - newPosition.X);
                            y = (double)(oldPosition.Y - newPosition.Y);
                            FrameTop = FrameTop - y;
                            FrameLeft = FrameLeft - x;
                            FrameWidth = Math.Max(FrameWidth + x, minW);
                            FrameHeight = Math.Max(FrameHeight + y, minH);
                            if (maxWidth > 0)
                            {
                                FrameWidth = Math.Min(maxWidth, FrameWidth);
                            }
                            break;
                        case BoxCursor.bcSizeNO:
                            // Resizing from the top and right edges: the top follows the pointer,
                            // width grows when the pointer moves right and height grows when it
                            // moves up.
                            x = (double)(oldPosition.X - newPosition.X);
                            y = (double)(oldPosition.Y - newPosition.Y);
                            FrameTop = FrameTop - y;
                            FrameWidth = Math.Max(FrameWidth - x, minW);
                            FrameHeight = Math.Max(FrameHeight + y, minH);
                            if (maxWidth > 0)
                            {
                                FrameWidth = Math.Min(maxWidth, FrameWidth);
                            }
                            break;
                        case BoxCursor.bcSizeSW:
                            // Resizing from the left and bottom edges: the left edge follows the
                            // pointer, height grows when the pointer moves down and width grows
                            // when it moves left.
                            x = (double)(oldPosition.X - newPosition.X);
                            y = (double)(oldPosition.Y - newPosition.Y);
                            FrameLeft = FrameLeft - x;
                            FrameHeight = Math.Max(FrameHeight - y, minH);
                            FrameWidth = Math.Max(FrameWidth + x, minW);
                            if (maxWidth > 0)
                            {
                                FrameWidth = Math.Min(maxWidth, FrameWidth);
                            }
                            break;
                    }
                }
                // Makes the next event measure only from this position, so the deltas do not add
                // up twice.
                oldPosition = newPosition;
                // Marking the event handled stops the parent boxes' MouseMove handlers from
                // dragging as well.
                e.Handled = true;
            }
            else // normaler Mouse-Move
            {
                // Hover mode: the flags are rebuilt from the zone under the pointer on every move.
                canMove = false;
                canSize = false;
                if (movingEnabled == true)
                {
                    boxCursor = CursorMode(pos.X, pos.Y);
                    // With resizing turned off, a corner zone still allows moving the box.
                    if (this.resizeEnabled == false && boxCursor != BoxCursor.bcDefault)
                    {
                        boxCursor = BoxCursor.bcMove;
                    }
                }
                // A ResultBox never gets canMove or canSize from this handler. For it, any zone
                // other than the move band resets the cursor and the zone to default.
                if ((this as ResultBox) == null)
                {
                    // The worksheet box keeps its cursor and never becomes movable or sizable
                    // here.
                    if ((this is MathBox) == false || (this as MathBox).IsWorkSheet == false)     // hier nur wenn nicht Worksheet
                    {
                        switch (boxCursor)
                        {
                            case BoxCursor.bcMove:
                                (sender as Canvas).Cursor = Cursors.SizeAll;
                                canMove = true;
                                break;
                            case BoxCursor.bcSizeNO:
                            case BoxCursor.bcSizeSW:
                                // This branch normally stays unused, because the mapping above
                                // already turns corners into bcMove when resizing is off.
                                if (resizeEnabled == false)
                                {
                                    (sender as Panel).Cursor = Cursors.SizeAll;
                                }
                                else
                                {
                                    (sender as Box).Cursor = Cursors.SizeNESW;
                                    canSize = true;
                                }
                                break;
                            case BoxCursor.bcSizeNW:
                            case BoxCursor.bcSizeSO:
                                if (resizeEnabled == false)
                                {
                                    (sender as Panel).Cursor = Cursors.SizeAll;
                                }
                                else
                                {
                                    (sender as Panel).Cursor = Cursors.SizeNWSE;
                                    canSize = true;
                                }
                                break;
                            default:
                                (sender as Panel).Cursor = null;
                                canMove = false;
                                canSize = false;
 
                                break;
                        }
                    }
                }
                else
                {
                    if (boxCursor != BoxCursor.bcMove)
                    {
                        Cursor = null;
                        boxCursor = BoxCursor.bcDefault;
                        canMove = false;
                        canSize = false;
                    }
                }
            }
        }
        /// <summary>
        /// Blendet auch, im Falle von FocusFrameVisible den FocusFrame aus;
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Box_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // sonst würde der Rahmen im "moveMode" stehen bleiben
            if (IsFocusFrameVisible == true) ShowFocusFrame(false);
        }
        #endregion

        /*
        int8 CursorMode: liefert zu einem Punkt in der Zeichfläche denm Status des Mouse-Cursors;
   */
        public BoxCursor CursorMode(double x, double y)
        {
            BoxCursor boxCursor = BoxCursor.bcDefault;
            // Zeiger innerhalb der Box rechts oder Links einen Margin
            if ((x <= moveMargin && x > 0) || (x >= (this.Width - moveMargin) && x <= this.Width)
                               || (y < moveMargin && y > 0) || (y >= (this.Height - moveMargin) && y <= this.Height))
            {
                boxCursor = BoxCursor.bcMove;
            }
            if (x <= sizeMargin && x > 0)
            {
                if (y <= sizeMargin && y > 0)
                {
                    boxCursor = BoxCursor.bcSizeNW;
                }
                else if ((this.Height - y) >= 0 && (this.Height - y) <= sizeMargin)
                {
                    boxCursor = BoxCursor.bcSizeSW;
                }
            }
            else if ((this.Width - x) >= 0 && (this.Width - x) <= sizeMargin)
            {
                if (y <= sizeMargin && y > 0)
                {
                    boxCursor = BoxCursor.bcSizeNO;
                }
                else if ((this.Height - y) >= 0 && (this.Height - y) <= sizeMargin)
                {
                    boxCursor = BoxCursor.bcSizeSO;
                }
            }
            return boxCursor;
        }

        /// <summary>
        /// Rounds x and y to the nearest column and row, with an exact half rounding down. Example
        /// with ColWidth 10: x = 27 gives 30 and x = 25 gives 20. Because C# % keeps the sign, a
        /// negative x such as -7 gives 0.
        /// </summary>
        public void SetRasterPosition(double x, double y)
        {
            double posCol = x % MathFonts.ColWidth;
            if (posCol > MathFonts.ColWidth / 2)
            {
                posCol -= MathFonts.ColWidth;
            }
            FrameLeft = x - posCol;
            double posRow = y % MathFonts.RowHeight;
            if (posRow > MathFonts.RowHeight / 2)
            {
                posRow -= MathFonts.RowHeight;
            }
            FrameTop = y - posRow;
            // Only valid on a MathBox, because the cast is not checked. The grid position is
            // stored as whole column and row indexes taken from the snapped frame.
            if ((this as MathBox).textGrid != null)
            {
                (this as MathBox).textGrid.MathBoxColPosition = (int)(FrameLeft / MathFonts.ColWidth);
                (this as MathBox).textGrid.MathBoxRowPosition = (int)(FrameTop / MathFonts.RowHeight);
            }

        }
        /// <summary>
        /// Converts a position in the parent's coordinates into a cell of the parent MathBox. With
        /// any other parent, or none, the location is (0,0).
        /// </summary>
        public void InitGridPosition(double x, double y)
        {
            if (Parent as MathBox != null)
            {
                MathBox par = (MathBox)Parent;
                gridLocation = par.PosToCellF(x, y);
            }
            else
            {
                gridLocation = new System.Windows.Point();
            }
        }
        public void InitGridPosition()
        {
            InitGridPosition(FrameLeft, FrameTop);
        }

        /// <summary>
        /// Does nothing in calculator mode. For a box that is not a MathBox, Shift undocks it from
        /// a MathBox parent, and Control looks for a MathBox under (x, y) to dock into, skipping
        /// this box itself by searching again from its next entry.
        /// </summary>
        private void DockToMathBox(double x, double y)
        {
            if (!NorbeNo.Properties.Settings.Default.IsCalculator)
            {
                if ((this is MathBox) == false && Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    if (Parent as MathBox != null)
                    {
                        UndockFromMathbox();
                        IsDocked = false;
                    }
                }
                if ((this is MathBox) == false && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    Box b = HitMathPosition(x, y);
                    if (b != null)
                    {
                        if (b == this)
                        {
                            b = HitMathPosition(x, y, b.next);
                        }
                        if (b != null)
                        {
                            DockToMathbox(b);
                            IsDocked = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Each call places the element below every element sent back before, so the element sent
        /// back last is the lowest.
        /// </summary>
        public static void SendToBack(UIElement box)
        {
            System.Windows.Controls.Panel.SetZIndex(box, DownZIndex);
            DownZIndex--;
        }
        public void SendToBack()
        {
            SendToBack(this);
        }
        /// <summary>
        /// Example: with UpZIndex at 10 the box gets 10 and the counter becomes 11. Each
        /// LabelBoxWpf child then gets counter + 1 (12) while the counter moves to 13, so every
        /// label ranks above the other children.
        /// </summary>
        public static void BringToFront(UIElement box)
        {
            SetZIndex(box, UpZIndex);
            UpZIndex++;
            if (box is Box)
            {
                foreach (var v in (box as Box).Children)
                {
                    if (v is LabelBoxWpf)
                    {
                        SetZIndex((LabelBoxWpf)v, UpZIndex + 1);
                        UpZIndex += 2;
                    }
                }
            }
 
        }
        public void BringToFront()
        {
            BringToFront(this);
 
        }

        public void Refresh()
        {
            
        }
        /// <summary>
        /// Dockt die Box in der Bildschirmebene in die Mathebox.
        /// Kein Dock des Buffers, dazu muss Dock gleich true sein.
        /// </summary>
        /// <param name="b">Die darunter liegende Box</param>
        public void DockToMathbox(Box b)
        {
            (this.Parent as MathBox).Children.Remove(this);
            (b as MathBox).Children.Add(this);
            FrameLeft = FrameLeft - b.FrameLeft;
            FrameTop = FrameTop - b.FrameTop;
        }

        /// <summary>
        /// Undockt aus aktueller MathBox
        /// </summary>
        public void UndockFromMathbox()
        {
            Box par = (Box)this.Parent;
            (this.Parent as MathBox).Children.Remove(this);
            Global.calculatorBox.Children.Add(this);
            Panel.SetZIndex(this, 20);
        }

        protected virtual void ResizeMathGrid()
        {
        }
        public MathBox HitMathPosition(double x, double y, Box b)
        {
            return (null);
        }
        public MathBox HitMathPosition(double x, double y)
        {
            return HitMathPosition(x, y, Box.BoxList);
        }
        public void Demo(Key key)
        {
        }
        public void DemoSortOn()
        {
        }
        public void DemoSortOff()
        {
        }
        /// <summary>
        /// Replaces any existing frame. It builds one geometry from the outline plus four 6x6
        /// corner handles (only when resizeEnabled), renders it into a frozen DrawingImage and adds
        /// it as a child. A thin frame uses a 1-unit light grey dotted line; otherwise a 0.85-unit
        /// grey dashed line is used.
        /// </summary>
        protected void ShowFocusFrame(bool thin)
        {
            if (FocusFrame != null)
            {
                HideFocusFrame();
            }

            // The outline runs from the origin to Width-1 by Height-1 in the box's own
            // coordinates.
            Rect frame = new Rect(new System.Windows.Point(0, 0), new System.Windows.Size(this.Width - 1, this.Height - 1));
            GeometryDrawing drawing = new GeometryDrawing();
            Pen dashedPen;


            if (thin)
            {
                dashedPen = new Pen(new SolidColorBrush(Color.FromRgb(160, 160, 160)), 1);
                dashedPen.DashStyle = DashStyles.Dot;
            }
            else
            {
                dashedPen = new Pen(Brushes.Gray, .85);
                dashedPen.DashStyle = DashStyles.Dash;
            }
            drawing.Brush = Brushes.Transparent;
            drawing.Pen = dashedPen;

            PathGeometry aGeometry = new PathGeometry();
            RectangleGeometry aRectGeometry = new RectangleGeometry(frame);
            aGeometry.AddGeometry(aRectGeometry);
            if (resizeEnabled)
            {
                Rect ortSO = new Rect(new System.Windows.Point(0, 0), new System.Windows.Size(6, 6));
                // The handles sit one unit inside the right and bottom edges, matching the inset
                // outline.
                Rect ortSW = new Rect(new System.Windows.Point(this.Width - 7, 0), new System.Windows.Size(6, 6));
                Rect ortWO = new Rect(new System.Windows.Point(0, this.Height - 7), new System.Windows.Size(6, 6));
                Rect ortWW = new Rect(new System.Windows.Point(this.Width - 7, this.Height - 7), new System.Windows.Size(6, 6));
                RectangleGeometry aRectGeometryNW = new RectangleGeometry(ortSO);
                RectangleGeometry aRectGeometrySW = new RectangleGeometry(ortSW);
                RectangleGeometry aRectGeometryWO = new RectangleGeometry(ortWO);
                RectangleGeometry aRectGeometryWW = new RectangleGeometry(ortWW);
                aGeometry.AddGeometry(aRectGeometryNW);
                aGeometry.AddGeometry(aRectGeometrySW);
                aGeometry.AddGeometry(aRectGeometryWO);
                aGeometry.AddGeometry(aRectGeometryWW);
            }
            drawing.Geometry = aGeometry;
            DrawingImage imageSource = new DrawingImage(drawing);
            // A frozen image cannot be modified; any change needs a new image, which is why every
            // redraw builds one from scratch.
            imageSource.Freeze();
            FocusFrame = new System.Windows.Controls.Image();
            FocusFrame.Source = imageSource;
 
            this.Children.Add(FocusFrame);
        }

        private System.Windows.Controls.Image FocusFrame = null;
        /// <summary>
        /// Safe to call repeatedly; once the frame is removed, the field is null and later calls do
        /// nothing.
        /// </summary>
        protected void HideFocusFrame()
        {
            if (FocusFrame != null)
            {
                Children.Remove(FocusFrame);
                FocusFrame = null;
            }
        }
        /// <summary>
        /// Adds the main window's origin, the worksheet top, a fixed offset of 8 and the two
        /// toolbar row heights to the frame position. The row heights are read with Height.Value,
        /// so they must be fixed GridLength values, and Worksheet must be set.
        /// </summary>
        public System.Windows.Point GetScreenPosition()
        {
            return new System.Windows.Point()
            {
                X = this.FrameLeft + MainWindow.Self.Left,
                Y = this.FrameTop + Worksheet.FrameTop + MainWindow.Self.Top +
                8 + MainWindow.Self.RowBoxToolbar.Height.Value + MainWindow.Self.RowToolTray.Height.Value
            };
        }

        /// <summary>
        /// Depth-first search through Children. It descends only into children that are Boxes, so a
        /// box nested inside some other panel is not found.
        /// </summary>
        public bool IsChild(Box box)
        {
            foreach (var child in this.Children)
            {
                if (child == box)
                {
                    return true;
                }
                if (child is Box)
                {
                    if ((child as Box).IsChild(box))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
 
        #endregion
    }

}
