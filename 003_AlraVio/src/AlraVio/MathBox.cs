using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using WPF.Controls;
using FunctionListDialog;
using VKeyboard;
using TelvoVio;
using EvbeTra;
using EvbeTra.Units;

namespace Alravio
{
    public class MathBox : Box
    {
        #region Member
        public TextGrid textGrid = null;
        public MathCanvas canvas = new MathCanvas();
        public MathToolBox toolBox = null;
        public ResultBox ResultTable = null;

        public Image TextCursor { get; set; } = null;

        public List<RefreshItem> RefreshList = new List<RefreshItem>();
        public char actualChar;
        static MathBox _actualMathBox = null;
        public Point mouseDownPos = new Point();
        Point mouseDownCell = new Point();
        public MathPopupMenu menu = null;
        public int ACounter = _counter + 1;
        static int _counter = 0;
        public override double minWidth { get; set; } = ((double)1 * MathFonts.ColWidth + MathMarginsH);
        public static bool DisableSelections { get; set; } = false;
        public double PenWidth = actualPenWidth;
        public static int actualPenWidth = 1;
        public static bool MathKeyDownHandled = false;
        public static bool MathKeyUpHandled = false;
        bool borderVisible = false;
        private bool _IsWorkSheet = false;
        private bool _IsCursorVisible = false;
        private bool _SyncExternTask = false;
        public bool IsStatic { get; set; } = false;
        System.Drawing.Font _mbFont = null;
        public float _fontSize = MathFonts.FontSize;
        private bool _IsPrefixInput = false;
        protected DisplayMode _displayMode = DisplayTools.DisplayMode;
        private static TriMode _triMode;
        protected int _fixDigits = DisplayTools.FixPlaces;
        protected int _floatDigits = DisplayTools.FloatPlaces;
        protected Prefix _aPrefix = Prefix.AutoPrefix;
        protected Prefix _ePrefix = Prefix.Nil;
        Unit _preferUnit = null;
        public string _FormatText = "";
        public bool gridEnabled = true;
        Orientation _ListOrientation = Orientation.Vertical;
        public Token tok = null;
        bool _tableBoxVisible = true;
        DisplaySubMode _displaySubMode;
        public bool Undocked { get; set; } = false;
        public bool doClip = false;
        protected bool _TableAxisVisible = false;
        public Rect _clipRect = new Rect(0, 0, 0, 0);
        public Rect mathClip;
        public Rect boxRect;
        public System.Drawing.Region mathRegion = new System.Drawing.Region();
        System.Drawing.Region clipRegion = new System.Drawing.Region();
        private bool disposed = false;
        public bool HoldEmpty { get; set; } = false;
        #endregion

        #region properties
        public MathPopupMenu PopupMenu { get; set; }

        public static int Counter
        {
            get
            {
                _counter++;
                return _counter;
            }
        }

        public static MathBox ActiveMathBox
        {
            get
            {
                if (Box.ActualBox != null && Box.ActualBox is MathBox)
                {
                    return (Box.ActualBox as MathBox);
                }
                else return null;
            }
        }

        public static MathBox ActualMathBox
        {
            get { return _actualMathBox; }
            set { _actualMathBox = value; }
        }

        public static void ResetActualMathBox()
        {
            _actualMathBox = null;
        }

        public bool IsWorkSheet
        {
            get
            {
                return _IsWorkSheet;
            }
            set
            {
                _IsWorkSheet = value;
                textGrid.IsWorkSheet = value;
                if (value)
                {
                    TextGrid.WorksheetGrid = textGrid;
                    textGrid.Name = "WorksheetGrid";
                    Box.Worksheet = this;
                    Box.Worksheet.Name = "Worksheet";
                    if (PopupMenu != null)
                    {
                        PopupMenu.MenuItemClose.Visibility= Visibility.Collapsed;
                        PopupMenu.MenuItemSendToBack.Visibility = Visibility.Collapsed;
                        PopupMenu.SeparatorDelete.Visibility = Visibility.Collapsed;
                    }
                }                
                if (toolBox != null)
                {
                    toolBox.BtnMathBoxClose.IsEnabled = !value;
                    toolBox.BtnMathBringToFront.IsEnabled = !value;
                    toolBox.BtnMathSendToBack.IsEnabled = !value;
                    toolBox.BtnMathExcelFrame.IsEnabled = !value;
                    toolBox.ButtonRemark.IsEnabled = !value;
                    toolBox.ButtonRemoveRemark.IsEnabled = !value;
                }
            }
        }

        public bool IsValid
        {
            get
            {
                for (int col = 0; col < textGrid.colCount; col++)
                {
                    for (int row = 0; row < textGrid.rowCount; row++)
                    {
                        if (textGrid.textCell[col, row].long64 != 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public override bool IsCursorVisible
        {
            get
            {
                return _IsCursorVisible;
            }
            set
            {
                _IsCursorVisible = value;
                if (value)
                {
                    CreateCursor();
                    HasCuror = this;
                }
                else
                {
                    RemoveCursor();
                }
            }
        }

        public bool SyncExternTask
        {
            get
            {
                return _SyncExternTask;
            }
            set
            {
                _SyncExternTask = value;
                if (toolBox != null)
                {
                    if (value)
                    {
                        toolBox.BtnExternTask.Background = MediaDye.CheckedBtnBackground;
                    }
                    else
                    {
                        toolBox.BtnExternTask.Background = Brushes.Transparent;
                    }
                }
            }
        }

        public System.Drawing.Font MbFont
        {
            get
            {
                return _mbFont;
            }
            set
            {
                _mbFont = MathFonts.AnsiFont.Clone() as System.Drawing.Font;
                MainWindow.Self.SetMathBoxComboFontName(_mbFont.FontFamily.Name);
            }
        }

        public float FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                _fontSize = value;
                MainWindow.Self.SetMathBoxComboFontSize(value);
            }
        }

        public EvbeTra.TriMode TriMode
        {
            get
            {
                return _triMode;
            }
            set
            {
                _triMode = value;
                if (value == TriMode.radian)
                {
                    Global.window.SetRadianBtnOnCheck();
                }
                else if (value == TriMode.degrees)
                {
                    Global.window.SetDegreeBtnOnCheck();
                }
                else
                {
                    Global.window.SetGradianBtnOnCheck();
                }
            }
        }

        public bool IsPrefixInput
        {
            get
            {
                return _IsPrefixInput;
            }
            set
            {
                _IsPrefixInput = value;
            }
        }
        #endregion

        #region Events
        public delegate void DisplayModeChangedEventHandler(object sender, MathBoxEventArgs e);

        public static event DisplayModeChangedEventHandler DisplayModeChanged;

        public void OnDisplayModeChanged(object sender, MathBoxEventArgs e)
        {
            DisplayModeChanged?.Invoke(sender, e);
        }

        public delegate void FixPlacesChangedEventHandler(object sender, MathBoxEventArgs e);

        public static event FixPlacesChangedEventHandler FixPlacesChanged;

        public void OnFixPlacesChanged(object sender, MathBoxEventArgs e)
        {
            FixPlacesChanged?.Invoke(sender, e);
        }

        public delegate void FloatPlacesChangedEventHandler(object sender, MathBoxEventArgs e);

        public static event FloatPlacesChangedEventHandler FloatPlacesChanged;

        public void OnFloatPlacesChanged(object sender, MathBoxEventArgs e)
        {
            FloatPlacesChanged?.Invoke(sender, e);
        }

        public delegate void PrefixChangedEventHandler(object sender, MathBoxEventArgs e);

        public static event PrefixChangedEventHandler PrefixChanged;

        public void OnPrefixChanged(object sender, MathBoxEventArgs e)
        {
            PrefixChanged?.Invoke(sender, e);
        }        

        public DisplayMode displayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                _displayMode = value;
                if (toolBox != null)
                {
                    toolBox.SetDisplayModeButtonText(displayMode);
                    toolBox.SetMathBoxPlacesComboText(this);
                    toolBox.SetDisplayModeButtonText(value);
                }
            }
        }

        public DisplaySubMode displaySubMode
        {
            get
            {
                return _displaySubMode;
            }
            set
            {
                _displaySubMode = value;
                if (toolBox != null)
                {
                    toolBox.SetDisplaySubModeCheckMark(value);
                }
            }
        }

        public void MainWindow_DisplayModeChanged(object sender, MathBoxEventArgs e)
        {
            if (sender != this)
            {
                displayMode = e.Mode;
                displaySubMode = e.SubMode;
            }
        }

        public int FixDigits
        {
            get
            {
                return _fixDigits;
            }
            set
            {
                _fixDigits = value;
                if (toolBox != null)
                {
                    toolBox.SetMathBoxPlacesComboText(this);
                }
            }
        }

        public void SetFixDigits(int d)
        {
            _fixDigits = d;
        }
        private void MainWindow_FixPlacesChanged(object sender, MathBoxEventArgs e)
        {
            if (sender != this)
            {
                FixDigits = e.DigitPlaces;
            }
        }

        public int FloatDigits
        {
            get
            {
                return _floatDigits;
            }
            set
            {
                _floatDigits = value;
                if (toolBox != null)
                {
                    toolBox.SetMathBoxPlacesComboText(this);
                }
            }
        }

        public void SetFloatDigits(int d)
        {
            _floatDigits = d;
        }
        private void MainWindow_FloatPlacesChanged(object sender, MathBoxEventArgs e)
        {
            if (sender != this)
            {
                FloatDigits = e.DigitPlaces;
            }
        }

        public int digits
        {
            set
            {
                if (_displayMode == DisplayMode.Fix)
                {
                    FixDigits = value;
                }
                else
                    FloatDigits = value;
            }
        }

        public Prefix aPrefix
        {
            get
            {
                return _aPrefix;
            }
            set
            {
                _aPrefix = value;
                if (toolBox != null)
                {
                    toolBox.SetPrefixButtomText();
                }
            }
        }

        public void SetPrefixA(Prefix x)
        {
            _aPrefix = x;
        }

        public Prefix ePrefix
        {
            get
            {
                return _ePrefix;
            }
            set
            {
                _ePrefix = value;
                if (toolBox != null)
                {
                    toolBox.SetPrefixButtomText();
                }
            }
        }

        public void SetPrefixE(Prefix x)
        {
            _ePrefix = x;
        }
        private void MainWindow_PrefixChanged(object sender, MathBoxEventArgs e)
        {
            if (sender != this)
            {
                aPrefix = e.APrefix;
                ePrefix = e.EPrefix;
            }
        }

        public void CopyOutputParm(MathBox mb)
        {
            _displayMode = mb.displayMode;
            _aPrefix = mb.aPrefix;
            _ePrefix = mb.ePrefix;
            _fixDigits = mb.FixDigits;
            _floatDigits = mb.FloatDigits;
            _fontSize = mb.FontSize;
        }

        public Unit PreferUnit
        {
            get
            {
                return _preferUnit;
            }
            set
            {
                _preferUnit = value;
                if (toolBox != null && value != null)
                {
                    toolBox.TextBoxPreferUnit.Text = value.symbol;
                }
            }
        }
        public string FormatText
        {
            get
            {
                return _FormatText;
            }
            set
            {
                _FormatText = value;
                if (toolBox != null && value != null)
                {
                    toolBox.TextBoxResultFormat.Text = value;
                }
            }
        }

        public Orientation ListOrientation
        {
            get
            {
                return _ListOrientation;
            }
            set
            {
                _ListOrientation = value;
                if (toolBox != null)
                {
                    toolBox.SetListOrientationButton(value);
                }
            }
        }

        public bool tableBoxVisible
        {
            get
            {
                return _tableBoxVisible;
            }
            set
            {
                _tableBoxVisible = value;
                if (toolBox != null)
                {
                    if (value)
                    {
                        toolBox.BtnMathExcelFrame.Background = MediaDye.CheckedBtnBackground;
                    }
                    else
                    {
                        toolBox.BtnMathExcelFrame.Background = System.Windows.Media.Brushes.Transparent;
                    }
                }
            }
        }
        #endregion

        private Rect clipRect
        {
            get
            {
                return _clipRect;
            }
            set
            {
                _clipRect = value;
            }
        }

        public bool TableAxisVisible
        {
            get
            {
                return _TableAxisVisible;
            }
            set
            {
                _TableAxisVisible = value;
            }
        }
       
        public MathBox() : this(0, 0) { }

        public MathBox(double x, double y)
        {

            canvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            canvas.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            canvas.Background = Brushes.Transparent;
            this.Children.Add(canvas);
            canvas.Margin = new Thickness(1, MathMarginTop, 0, 0);
            canvas.Focusable = true;
            canvas.Name = "MathBoxCanvas";
            this.Name = "MathBox";

            if (!(this is ResultBox))
            {
                toolBox = new MathToolBox(this);
                toolBox.mathBox = this;
                MainWindow.AddToolBar(toolBox);
            }

            System.Windows.Controls.Panel.SetZIndex(this, 10);
            System.Windows.Controls.Panel.SetZIndex(canvas, 11);

            boxType = BoxType.Math;

            displayMode = DisplayTools.DisplayMode;
            TriMode = NumberTools.triMode;

            x -= (MathFonts.ColWidth / 2 + Box.MarginLeft);
            y -= (MathFonts.RowHeight / 2 + Box.MathMarginTop);

            SetRasterPosition(x, y);
           
            textGrid = new TextGrid(this);

            boxRect = GetBoxRect(BoxType.Math);

            base.FrameWidth = boxRect.Width;
            base.FrameHeight = boxRect.Height;
            resizeEnabled = false;
            minHeight = MathFonts.RowHeight + 2 * MathMarginTop;

            base.minWidth = (MathFonts.ColWidth * 2) + 2 * Box.MarginLeft;

            textGrid.originalCols = textGrid.colCount;
            textGrid.originalRows = textGrid.rowCount;

            this.Background = MediaDye.BoxBackgound;

            canvas.Grid = textGrid;

            this.PreviewMouseDown += new MouseButtonEventHandler(MathBox_PreviewMouseDown);
            this.MouseRightButtonDown += new MouseButtonEventHandler(MathBox_MouseRightButtonDown);
            this.MouseUp += new MouseButtonEventHandler(MathBox_MouseUp);
            this.MouseMove += new MouseEventHandler(MathBox_MouseMove);
            this.SizeChanged += new SizeChangedEventHandler(MathBox_SizeChanged);

            if (!(this is ResultBox))
            {
                canvas.LostFocus += new RoutedEventHandler(MathBox_LostFocus);
                canvas.GotFocus += new RoutedEventHandler(MathBox_GotFocus);

                this.PreviewKeyDown += new KeyEventHandler(MathBox_PreviewKeyDown);
                this.KeyDown += new KeyEventHandler(MathKeyDown1);
                this.KeyDown += new KeyEventHandler(MathKeyDown2);
                this.KeyUp += new KeyEventHandler(MathKeyUp);

                ActualBoxChanged += new ActualBoxChangedEventHandler(MathBox_ActualBoxChanged);

            }
            
            textGrid.CreateMathBox += new TextGrid.CreateMathBoxEventHandler(TextGrid_CreateMathBox);

            FixPlacesChanged += new FixPlacesChangedEventHandler(MainWindow_FixPlacesChanged);
            FloatPlacesChanged += new FloatPlacesChangedEventHandler(MainWindow_FloatPlacesChanged);
            DisplayModeChanged += new DisplayModeChangedEventHandler(MainWindow_DisplayModeChanged);
            PrefixChanged += new PrefixChangedEventHandler(MainWindow_PrefixChanged);

            VirtualKeyboard.VirtualKeyboardClick += new VirtualKeyboard.VirtualKeyboardClickEventHandler(VirtualKeyboard_VirtualKeyboardClick);

            Refresh();

            this.BringToFront();
          
            if (canvas.Focusable)
            {
                canvas.Focus();
            }
            this.IsHitTestVisible = true;

            if (!IsWorkSheet)
            {
                PopupMenu = new MathPopupMenu(this);
            }
        }

        public override void Dispose()
        {
            if (disposed) return;
            base.Dispose();
            this.PreviewMouseDown -= new MouseButtonEventHandler(MathBox_PreviewMouseDown);
            this.MouseRightButtonDown -= new MouseButtonEventHandler(MathBox_MouseRightButtonDown);
            this.MouseUp -= new MouseButtonEventHandler(MathBox_MouseUp);
            this.MouseMove -= new MouseEventHandler(MathBox_MouseMove);
            this.SizeChanged -= new SizeChangedEventHandler(MathBox_SizeChanged);
            ActualBoxChanged -= new ActualBoxChangedEventHandler(MathBox_ActualBoxChanged);
            textGrid.CreateMathBox -= new TextGrid.CreateMathBoxEventHandler(TextGrid_CreateMathBox);
            FixPlacesChanged -= new FixPlacesChangedEventHandler(MainWindow_FixPlacesChanged);
            FloatPlacesChanged -= new FloatPlacesChangedEventHandler(MainWindow_FloatPlacesChanged);
            DisplayModeChanged -= new DisplayModeChangedEventHandler(MainWindow_DisplayModeChanged);
            PrefixChanged -= new PrefixChangedEventHandler(MainWindow_PrefixChanged);

            canvas.LostFocus -= new RoutedEventHandler(MathBox_LostFocus);
            canvas.GotFocus -= new RoutedEventHandler(MathBox_GotFocus);

            this.PreviewKeyDown -= new KeyEventHandler(MathBox_PreviewKeyDown);

            this.KeyDown -= new KeyEventHandler(MathKeyDown1);
            this.KeyDown -= new KeyEventHandler(MathKeyDown2);
            this.KeyUp -= new KeyEventHandler(MathKeyUp);

            VirtualKeyboard.VirtualKeyboardClick -= new VirtualKeyboard.VirtualKeyboardClickEventHandler(VirtualKeyboard_VirtualKeyboardClick);


            RefreshList.Clear();
            canvas.CellVisual.ClearVisuals();
            canvas.CellVisual = null;
            textGrid.Dispose();
            if (toolBox != null)
            {
                MainWindow.RemoveToolBar(toolBox);
                toolBox.Dispose();
                toolBox = null;
            }
            this.ContextMenu = null;
            disposed = true;
        }

        #region EventHandler
        private void MathBox_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            if (sender == this)
            {
                _actualMathBox = sender as MathBox;
                if (sender != Box.Worksheet)
                {
                    IsFocusFrameVisible = true;
                }
                if (!canvas.IsFocused)
                {
                    canvas.Focus();
                }
                else
                {
                    if (toolBox != null)
                    {
                        MainWindow.ShowToolBar(toolBox);
                    }
                }
            }
            else
            {
                IsFocusFrameVisible = false;
            }
            WindowFunctions.HideTextToolTip();
        }

        private void TextGrid_CreateMathBox(object sender, KeyEventArgs e)
        {
            MathBox newbox = MainWindow.NewMathBox(sender as MathBox);
            if (e != null)
            {
                newbox.RaiseEvent(e);
            }
            else
            {
                newbox.textGrid.KeyPressHandle((char)sender);
            }
        }

        private void MathBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsCursorMoved = false;
            mouseDownPos = e.GetPosition(this);
            mouseDownCell = PosToCell(mouseDownPos.X, mouseDownPos.Y, true);
            DisableSelections = false;
            WindowFunctions.HideTextToolTip();
        }

        private void MathBox_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            MathBox mb = sender as MathBox;
            Box.ActualBox = mb;
            Point cell = mb.PosToCell(mouseDownPos.X, mouseDownPos.Y, false);
            mb.textGrid.SetCursorPosition(cell);
        }

        protected override void Box_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Box.MouseLeftButtonDownHandled) return;
            textGrid.oldCol = textGrid.actCol;
            textGrid.oldRow = textGrid.actRow;
            textGrid.ForceCursorPosition(PosToCell(mouseDownPos.X, mouseDownPos.Y, true));
            textGrid.actCol = (int)mouseDownCell.X;
            textGrid.actRow = (int)mouseDownCell.Y;
            FetchCursor();
            if( canvas.Focusable) canvas.Focus();
            textGrid.SelectHandler();
            textGrid.ResetSelection();
            RemoveSelection();
            DisableDrawItem("quantityFrame");
            if (Cursor == null)
            {
                MoveTextCursor(true);
            }
            if (IsErrorFrameVisibel)
            {
                IsErrorFrameVisibel = false;
            }
            if (e.ClickCount == 2)
            {
                MathBox_DoubleClick(sender, e);
                e.Handled = true;
                Box.MouseLeftButtonDownHandled = true;
                Refresh();
            }
            else
            {
                if (canvas.Focusable) canvas.Focus();
                base.Box_MouseLeftButtonDown(sender, e);
                e.Handled = true;
                Box.ActualBox = this;
                Refresh();
                Box.MouseLeftButtonDownHandled = true;
                this.CaptureMouse();
            }
        }

        protected void MathBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Box_MouseUp(sender, e);
            if (sizeChangedSignal)
            {
                MoveTextCursor(true);
                RefreshMathBox();
                CheckGridSize();
                sizeChangedSignal = false;
                OnMathBoxSizeChanged(this, new EventArgs());
            }
            this.ReleaseMouseCapture();
        }

        private void CheckGridSize()
        {
            ShowFocusFrame(false);
        }

        public delegate void MathBoxSizeChangedEventHandler(object sender, EventArgs e);

        public event MathBoxSizeChangedEventHandler MathBoxSizeChanged;

        protected void OnMathBoxSizeChanged(object sender, EventArgs e)
        {
            MathBoxSizeChanged?.Invoke(sender, e);
        }

        protected void MathBox_DoubleClick(object sender, EventArgs e)
        {
            if (textGrid.rootInfo[textGrid.actCol, textGrid.actRow].level != 0)
            {
                DrawRootBits rt = textGrid.rootInfo[textGrid.actCol, textGrid.actRow].level;
                textGrid.DeleteRootLevel(rt, textGrid.actCol, textGrid.actRow);
            }
            else
            {
                
                if (!(Global.versionCtrl == VersionsControl.Free))
                {
                    RedRect xrect = new RedRect();

                    Router.SeekExpressionRect(textGrid, textGrid.actCol, textGrid.actRow, ref xrect);

                    if ((xrect.right > xrect.left) || (xrect.bottom > xrect.top))
                    {
                        if (textGrid.actCol == xrect.left)
                        {
                            MainWindow.Self.OpenResultWindow(this, xrect, mouseDownPos.X, mouseDownPos.Y);
                        }
                    }
                }
            }
        }

        private void MathBox_MouseMove(object sender, MouseEventArgs e)
        {
            if ((moveMode || sizeMode))
            {
                return;
            }
            Point mouse_up = new Point();
            Point tempPos = e.GetPosition(this);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                mouse_up = PosToCell(tempPos.X, tempPos.Y, false);
                if (Math.Abs(mouseDownPos.X - tempPos.X) > MathFonts.ColWidth/2 || Math.Abs(mouseDownPos.Y - tempPos.Y) > MathFonts.RowHeight/2)
                {
                    RedRect SelectRect = new RedRect();
                    SelectRect.left = (int)mouseDownCell.X;
                    SelectRect.top = (int)mouseDownCell.Y;
                    SelectRect.right = (int)mouse_up.X;
                    SelectRect.bottom = (int)mouse_up.Y;

                    if (!DisableSelections)
                    {
                        textGrid.SetSelection(SelectRect);
                        Refresh();
                    }
                }
                if (this == Box.Worksheet)
                {
                    GetPointerPos(this, e, ref tempPos);

                    if (!MainWindow.IsPositionVisible(tempPos.X, tempPos.Y))
                    {
                        MainWindow.ScrollTo(tempPos.X, tempPos.Y, 0.2);
                    }
                }
                e.Handled = true;
            }
        }

        private static MathBox HasCuror { get; set; } = null;

        private void FetchCursor()
        {
            if (HasCuror != null)
            {
                HasCuror.IsCursorVisible = false;
            }
            HasCuror = this;
            IsCursorVisible = true;
            IsCursorMoved = false;
        }

        protected void MathBox_LostFocus(object sender, EventArgs e)
        {
            IsFocusFrameVisible = false;
            if (textGrid.SheetEmpty() && !IsWorkSheet && !IsStatic)
            {
                if (!HoldEmpty)
                {
                    FreeBox();
                }
                else
                {
                    HoldEmpty = false;
                }
            }
            else
            {
                if (HoldPreudoFocus)
                {
                    return;
                }
                RemoveCursor();
            }
        }

        public void MathBox_GotFocus(object sender, RoutedEventArgs e)
        {
            Box.ActualBox = this;
            this.BringToFront();
            FetchCursor();

            borderVisible = (Mode.mathBoxFrame != 0);
            TriMode = NumberTools.triMode;

            canvas.FocusVisualStyle = new Style();

            HoldPreudoFocus = false;

            if (toolBox != null)
            {
                MainWindow.ShowToolBar(toolBox);
            }
        }

        bool sizeChangedSignal = false;

        private void MathBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            mathRegion = new System.Drawing.Region(new System.Drawing.RectangleF((float)(FrameLeft), (float)FrameTop, (float)this.Width, (float)this.Height));
            canvas.Width = FrameWidth - MarginsH;
            canvas.Height = FrameHeight - MathMarginsV;
            if (IsWorkSheet)
            {
                MainWindow.WorkDesk.Height = this.Height;
                MainWindow.WorkDesk.Width = this.Width;                
            }
            sizeChangedSignal = true;
        }

        protected override void ResizeMathGrid()
        {
            SetGridSizeFromBoxSize();
            SetSize();
            textGrid.originalCols = textGrid.colCount;
            textGrid.originalRows = textGrid.rowCount;
        }

        #endregion

        #region KeyBoard

        bool IsCursorMoved = false;
        bool IsVirtualKeyClick = false;
        char VirtualChar { get; set; }

        private void VirtualKeyboard_VirtualKeyboardClick(object sender, VirtualKeyboardEventArgs e)
        {
            if (ActiveMathBox == this)
            {
                IsCursorMoved = false;
                IsVirtualKeyClick = true;
                VirtualChar = e.keychar;
                MathKeyDownHandled = false;
                MathKeyUpHandled = false;
                MathKeyboard.IsVirtualControlKey = e.control;
                MathKeyboard.IsVirtualShiftKey = e.shift;
                PresentationSource ps = PresentationSource.FromVisual(this);
                if (ps == null)
                {
                    return;
                }
                this.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, ps, 0, e.key) { RoutedEvent = Keyboard.KeyDownEvent });
                IsVirtualKeyClick = false;
                MathKeyboard.IsVirtualControlKey = false;
                MathKeyboard.IsVirtualShiftKey = false;
            }
        }

        bool IsPressHandled = false;

        private void MathBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!canvas.IsFocused)
                {
                    return;
                }
                MathKeyDownHandled = false;
                MathKeyUpHandled = false;
                IsCursorMoved = false;

                MathKeyboard.IsNumberDot = (e.Key == Key.Decimal);

                Error.ClearError();

                if (IsErrorFrameVisibel)
                {
                    IsErrorFrameVisibel = false;
                }
                
                switch (e.Key)
                {
                    case Key.Cancel:
                    case Key.LineFeed:
                    case Key.Clear:
                    case Key.Pause:
                    case Key.Capital:
                    case Key.KanaMode:
                    case Key.JunjaMode:
                    case Key.FinalMode:
                    case Key.HanjaMode:
                    case Key.ImeConvert:
                    case Key.ImeNonConvert:
                    case Key.ImeAccept:
                    case Key.ImeModeChange:
                    case Key.Print:
                    case Key.Execute:
                    case Key.Snapshot:
                    case Key.Help:
                    case Key.LWin:
                    case Key.RWin:
                    case Key.Apps:
                    case Key.Sleep:
                    case Key.NumLock:
                    case Key.LeftShift:
                    case Key.RightShift:
                    case Key.LeftCtrl:
                    case Key.RightCtrl:
                    case Key.BrowserBack:
                    case Key.BrowserForward:
                    case Key.BrowserRefresh:
                    case Key.BrowserStop:
                    case Key.BrowserSearch:
                    case Key.BrowserFavorites:
                    case Key.BrowserHome:
                    case Key.VolumeMute:
                    case Key.VolumeDown:
                    case Key.VolumeUp:
                    case Key.MediaNextTrack:
                    case Key.MediaPreviousTrack:
                    case Key.MediaStop:
                    case Key.MediaPlayPause:
                    case Key.LaunchMail:
                    case Key.SelectMedia:
                    case Key.LaunchApplication1:
                    case Key.LaunchApplication2:
                    case Key.AbntC1:
                    case Key.AbntC2:
                    case Key.ImeProcessed:
                    case Key.System:
                    case Key.OemAttn:
                    case Key.OemFinish:
                    case Key.OemCopy:
                    case Key.OemAuto:
                    case Key.OemEnlw:
                    case Key.OemBackTab:
                    case Key.Attn:
                    case Key.CrSel:
                    case Key.ExSel:
                    case Key.EraseEof:
                    case Key.Play:
                    case Key.Zoom:
                    case Key.NoName:
                    case Key.Pa1:
                    case Key.OemClear:
                        e.Handled = true;
                        return;
                }    
                
            }
            catch (Exception)
            {
            }
        }

        public void MoveTextCursorOffsetV(double pixel)
        {
            double row = pixel / MathFonts.RowHeight;
            Box.Worksheet.Focus();
            Box.ActualBox = Box.Worksheet;
            Box.Worksheet.textGrid.actCol = TextGrid.WorksheetCursorCol;
            Box.Worksheet.textGrid.actRow = TextGrid.WorksheetCursorRow + (int)row;
            MoveTextCursor(true);
        }

        public void MathKeyDown1(object sender, KeyEventArgs e)
        {
            try
            {
                if (Box.KeyHandled) return;
                if (MathKeyDownHandled) return;
                if (MathKeyboard.IsAltKey) return;
                if (!canvas.IsFocused)
                {
                    return;
                }

#if !DEBUG
                if (Global.IsDemoFile && Global.originalLizenz == VersionsControl.Free)
                {
                    return;
                }
#endif
                double offset = 0;
                if (MathKeyboard.IsControlKey)
                {
                    switch (e.Key)
                    {
                        case Key.Left:
                            offset = MainWindow.WorkSheetScroller.HorizontalOffset - MathFonts.ColWidth;
                            MainWindow.WorkSheetScroller.ScrollToHorizontalOffset(offset);
                            e.Handled = true;
                            return;
                        case Key.Right:
                            {
                                offset = MainWindow.WorkSheetScroller.HorizontalOffset + MathFonts.ColWidth;
                                MainWindow.WorkSheetScroller.ScrollToHorizontalOffset(offset);
                                e.Handled = true;
                            }
                            return;
                        case Key.Up:
                            offset = MainWindow.WorkSheetScroller.VerticalOffset - MathFonts.RowHeight;
                            MainWindow.WorkSheetScroller.ScrollToVerticalOffset(offset);
                            e.Handled = true;
                            return;
                        case Key.Down:
                            offset = MainWindow.WorkSheetScroller.VerticalOffset + MathFonts.RowHeight;
                            MainWindow.WorkSheetScroller.ScrollToVerticalOffset(offset);
                            e.Handled = true;
                            return;
                    }
                }

                if (e.Key == Key.Prior)
                {
                    double vOffset = MainWindow.WorkSheetScroller.VerticalOffset;
                    offset = vOffset - (MainWindow.WorkSheetScroller.ActualHeight) + MathFonts.RowHeight;
                    offset = offset - (offset % MathFonts.RowHeight);
                    MainWindow.WorkSheetScroller.ScrollToVerticalOffset(offset);
                    MainWindow.WorkSheetScroller.UpdateLayout();
                    e.Handled = true;
                    return;
                }
                if (e.Key == Key.Next)
                {
                    double vOffset = MainWindow.WorkSheetScroller.VerticalOffset;
                    offset = vOffset + MainWindow.WorkSheetScroller.ActualHeight - MathFonts.RowHeight;
                    offset = offset - (offset % MathFonts.RowHeight);
                    MainWindow.WorkSheetScroller.ScrollToVerticalOffset(offset);
                    MainWindow.WorkSheetScroller.UpdateLayout();
                    e.Handled = true;
                    return;
                }
                
                ExecEditKeyDown(sender, e);

                if( textGrid.IsSelected)
                {
                    CreateSelection( );
                }
                else
                {
                    RemoveSelection();
                }

            }
            catch (Exception)
            {
            }
        }

        public void ExecEditKeyDown(object sender, KeyEventArgs e)
        {
            if( !canvas.IsFocused)
            {
                return;
            }
            Error.ResetStatusEditColor();
            char ch;
            if (IsVirtualKeyClick)
            {
                ch = VirtualChar;
            }
            else
            {
                ch = MathKeyboard.GetCharFromKey(e.Key);
            }
            ContEditKeyDown(sender, ch, e);
        }
        
        public void ContEditKeyDown(object sender, char ch, KeyEventArgs e)
        {
            Key key = e.Key;
            if (MathKeyboard.IsAltKey)
            {
                AltKeyHandle(key);
                return;
            }
            textGrid.KeyDownMovesHandler(e);
            switch (key)
            {
                case Key.F1:
                    KeyF1Handler();
                    return;
                case Key.F2:
                    if (MathKeyboard.IsControlKey)
                    {
                        Global.window.ClearRemark_Execute(null, null);
                    }
                    else
                    {
                        Global.window.SetRemark_Execute(null, null);
                    }
                    return;
                case Key.F3:
                    MainWindow.SetSuperScrip(null, null);
                    return;
                case Key.F4:
                    MainWindow.SetSubScript(null, null);
                    return;
                case Key.F5:
                    Global.window.ClearActualBlock();
                    return;
                case Key.F6:
                    Global.window.CommandClearAll_Execute(null, null);
                    return;
                case Key.F7:
                    Global.window.CommandDeleteResults_Execute(null, null);
                    return;
                case Key.F8:
                    Global.window.CommandCalculator_Execute(new object(), null);
                    return;
                case Key.F9:
                    return;
                case Key.F10:
                    return;
                case Key.F11:
                    return;
            }

            if (!e.Handled && key != Key.Insert)
            {
                if (!textGrid.TestBoxLevel(sender, e))
                {
                    e.Handled = true;
                    return;
                }
            }

            textGrid.KeyDownHandler(e);

            if (e.Handled)
            {
                Refresh();
            }
            else
            {
                switch (key)
                {
                    case Key.Return:
                        Global.ctrlReturnCrutch = true;
                        {
                            if (MathKeyboard.IsControlKey)
                            {
                                Global.window.CommandCalculator_Execute(new object(), null);
                            }
                            if (MathKeyboard.SubMode)
                            {
                                MainWindow.SetSubScript(null, null);
                            }
                            if (MathKeyboard.SuperMode)
                            {
                                MainWindow.SetSuperScrip(null, null);
                            }
                            else if (sender != null)
                            {
                                if (textGrid.actCol > 0 && (textGrid.textCell[textGrid.actCol - 1, textGrid.actRow].flags & CharFlagSet.Numerator) != 0)
                                {
                                    MoveCursorToNumerator();
                                }
                                else if ((textGrid.textCell[textGrid.actCol, textGrid.actRow].flags & CharFlagSet.Denominator) != 0)
                                {
                                    MoveCursorToDenominator();
                                }
                                else if ((textGrid.textCell[textGrid.actCol, textGrid.actRow].flags & CharFlagSet.Slash) != 0)
                                {
                                    MoveCursorToSlashEnd();
                                }
                            }
                        }
                        break;
                }

                if (ch == '6')
                {
                    if (MathKeyboard.IsControlKey)
                    {
                        MainWindow.SetSuperScrip(null, null);
                        e.Handled = true;
                        return;
                    }
                }

                if (key == Key.OemComma && MathKeyboard.IsControlKey)
                {
                    if (MathKeyboard.IsShiftKey)
                    {
                        MainWindow.SetSuperScrip(null, null);
                    }
                    else
                    {
                        MainWindow.SetSubScript(null, null);
                    }
                    e.Handled = true;
                }
                else if (ch == '_' &&  MathKeyboard.IsControlKey)
                {
                    MainWindow.SetSubScript(null, null);
                    e.Handled = true;
                }
                else
                {
                    if (key == Key.Return)
                    {
                        if (MathKeyboard.IsShiftKey)
                        {
                            textGrid.actCol = 0;
                            textGrid.actRow = textGrid.highRow;
                            textGrid.CursorDownKey(true);
                            Global.ctrlReturnCrutch = true;
                        }
                    }
                    if (key == Key.Insert)
                    {
                        if (MathKeyboard.IsShiftKey)
                        {
                            textGrid.InsertRow();
                        }
                        else if (MathKeyboard.IsControlKey)
                        {
                            textGrid.InsertCol();
                        }
                        else
                        {
                            Mode.InsertMode = !Mode.InsertMode;
                        }
                    }
                    if (ch == ')')
                    {
                        WindowFunctions.HideTextToolTip();
                    }
                    SystemTests(key);

                    if (key == Key.F12 && MathKeyboard.IsControlKey && MathKeyboard.IsShiftKey)
                    {
                        Global.sysTestPrepare = true;
                        MainWindow.StatusText = "SYSTEM TEST ON";
                    }
                    if (Global.editMessage != "")
                    {
                        MainWindow.StatusText = Global.editMessage;
                        Global.editMessage = "";
                    }
                }
            }
        }

        private void KeyF1Handler()
        {
            string name = "";
            if (WindowFunctions.ActualTipName != null)
            {
                name = WindowFunctions.ActualTipName;
            }
            else
            {
                name = textGrid.GetNameOnPosition(0);
            }
            if (name != "")
            {
                Tools.OpenOnlineHelp(name, false);
            }
        }

        protected void MathKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (Box.KeyHandled) return;
                if (MathKeyUpHandled) return;
                if (Mode.mathBoxFrame == MathBoxFrame.mfOneType)
                {
                    borderVisible = false;
                }
                Refresh();
                MathKeyUpHandled = true;
            }
            catch (Exception)
            {
            }
        }

        public void MathKeyDown2(object sender, KeyEventArgs e)
        {
            try
            {
                if (Box.KeyHandled) return;
                if (MathKeyDownHandled) return;
                MathKeyDownHandled = true;

#if !DEBUG
                if (Global.IsDemoFile && Global.originalLizenz == VersionsControl.Free)
                {
                    MainWindow.StatusText = "This is a demo file - keyboard is locked";
                    System.Console.Beep();
                    return;
                }
#endif
                if (!IsPressHandled)
                {
                    ExecuteMathKeyPress(e.Key, e);
                }
                Refresh();
            }
            catch (Exception)
            {
            }
        }

        public void ExecuteMathKeyPress(Key key, KeyEventArgs e)
        {
            if (IsVirtualKeyClick)
            {
                actualChar = VirtualChar;
            }
            else
            {
                actualChar = MathKeyboard.GetCharFromKey(key);
            }
            if (MathKeyboard.IsControlKey && textGrid.Selected)
            {
                if (key == Key.X)
                {
                    Global.window.CommandCut_Execute(null, null);
                    Global.ctrlVPaste = true;
                }
                else if (key == Key.C)
                {
                    Global.window.CommandCopy_Execute(null, null);
                    Global.ctrlVPaste = true;
                }
                else textGrid.KeyPressHandle(actualChar);
            }
            else if (MathKeyboard.IsControlKey && key == Key.V)
            {
                Global.window.CommandPaste_Execute(null, null);
            }
            else
            {
                textGrid.KeyPressHandle(actualChar);
            }
            if (actualChar == '=' && Mode.AutoCalcEnabled == AutoCalc.OnEqual)
            {
                Mode.autoCalcActiv = true;
                Global.window.CommandCalculator_Execute(null, null);
            }
            Global.ctrlReturnCrutch = false;
            if (!textGrid.IsSelected)
            {
                RemoveSelection();
            }
            IsPrefixInput = false;
            if (e.Key == Key.Escape)
            {
                IsPrefixInput = true;
            }
        }

        private void AltKeyHandle(Key key)
        {
            if (MathKeyboard.IsControlKey)
            {
                switch (key)
                {
                    case Key.O:
                        Global.window.CommandFileOpen_Executed(null, null);
                        break;
                    case Key.R:
                        Global.window.CommandReopen_Executed(null, null);
                        break;
                    case Key.S:
                        MainWindow.Self.FileSave_Click(null, null);
                        break;
                    case Key.Y:
                        Global.window.CommandRedo_Executed(null, null);
                        break;
                    case Key.Z:
                        Global.window.CommandUndo_Executed(null, null);
                        break;
                }
            }
        }

        private bool SystemTests(Key key)
        {
            if (Global.sysTestPrepare)
            {
                switch (key)
                {
                    case Key.D1:
                        Global.rootTest = true;
                        Global.sysTestPrepare = false;
                        Refresh();
                        return true;
                    case Key.D2:
                        Global.textCellTest = true;
                        Global.sysTestPrepare = false;
                        Refresh();
                        return true;
                    case Key.D3:
                        Global.cellInfoTest = true;
                        Global.sysTestPrepare = false;
                        return true;
                    case Key.D4:
                        DemoSortOn();
                        Global.sysTestPrepare = false;
                        return true;
                    case Key.D5:
                        DemoSortOff();
                        Global.sysTestPrepare = false;
                        return true;
                    case Key.F9:
                        if (MathKeyboard.IsControlKey)
                        {
                            if (Router.MakeRoute())
                            {
                                Router.DrawRoute(textGrid);
                            }
                            else
                                if (Error.IsError)
                            {
                                MainWindow.StatusText = "  ERROR : " + Error.GetErrorMsg() + "\r";
                                Console.Beep();

                            }
                        }
                        else
                        {
                            if (NumberTools.bgWorker != null)
                            {
                                NumberTools.bgWorker.CancelAsync();
                            }
                        }
                        return true;
                }
            }
            Global.sysTestPrepare = false;
            return false;
        }
        #endregion

        #region Math

        public static string GetResultButtonText(DisplayMode mb)
        {
            switch (mb)
            {
                case DisplayMode.ExponentScien:
                    return "Scienfic Exp";
                case DisplayMode.ExponentTech:
                    return "Technic Exp";
                case DisplayMode.Float:
                    return "Floating Pt";
                case DisplayMode.Fix:
                    return "Fixed Pt";
                case DisplayMode.Hex:
                    return "Hex";
                case DisplayMode.Bin:
                    return "Binary";                 
                case DisplayMode.Octal:
                    return "Octal";
                case DisplayMode.Prefix:
                    return "Prefix";
                case DisplayMode.DateTime:
                    return "Date Time";
                default:
                    return "";
            }
        }

        public void SetBoxPosition(int col, int row)
        {
            Point cr = CellPosition(col, row);
            FrameLeft = cr.X - 1;
            FrameTop = cr.Y - MathMarginTop;
        }

        public Point PosToCell(double x, double y, bool offset)
        {
            int col = (int)((x - 1 - 1) / MathFonts.ColWidth);
            int row = (int)((y - MathMarginTop - 1) / MathFonts.RowHeight);

            col = Math.Max(col, 0);
            row = Math.Max(row, 0);
            col = Math.Min(textGrid.highCol, col);
            row = Math.Min(textGrid.highRow, row);

            if (offset)
            {
                if ((textGrid.textCell[col, row].flags & CharFlagSet.Slash) != 0)
                {
                    int tempY = (int)((y - MathMarginTop - 1) % MathFonts.RowHeight);
                    if (tempY < MathFonts.RowHeight / 2 + 1)
                    {
                        row--;
                    }

                    else
                    {
                        row++;
                    }
                }
            }

            return new Point(col, row);
        }

        public Point PosToCellF(double x, double y)
        {
            Point cr = new Point((((float)x - MarginLeft - 1) / MathFonts.ColWidth), (((float)y - MathMarginTop - 1) / MathFonts.RowHeight));
            return cr;
        }

        public Rect CellRect(double col, double row)
        {
            Rect r = new Rect();
            if (boxType == BoxType.TXDisplay)
            {
                r.X = (MathFonts.ColWidth * col);
                r.Y = (MathFonts.RowHeight * row);
            }
            else
            {
                r.X = (MathFonts.ColWidth * col);
                r.Y = (MathFonts.RowHeight * row);
            }
            r.Width = MathFonts.ColWidth;
            r.Height = MathFonts.RowHeight;

            return r;
        }

        static public Point CellPosition(float col, float row)
        {
            return new Point() { X = (col * MathFonts.ColWidth + 1), Y = (row * MathFonts.RowHeight + MathMarginTop)};
        }

        public Point AbsolutCellPosition(int col, int row)
        {
            col += textGrid.MathBoxColPosition;
            row += textGrid.MathBoxRowPosition;
            return CellPosition(col, row);
        }

        public Rect GetBoxRect(BoxType bt)
        {
            Rect r = new Rect();
            if (bt == BoxType.Math)
            {
                r = new Rect(0, 0, (CellRect(textGrid.highCol, textGrid.highRow).Right + MathMarginsH), (CellRect(textGrid.highCol, textGrid.highRow).Bottom + MathMarginsV));
                return r;
            }
            else if (bt == BoxType.Result)
            {
                r = new Rect(0, 0, CellRect(textGrid.highCol, textGrid.highRow).Right, CellRect(textGrid.highCol, textGrid.highRow).Bottom);
                return r;
            }
            else return new Rect();
        }

        public void SetSize()
        {
            if (Number.IsUserBreak)
            {
                throw new Exception("User break");
            }
            boxRect = GetBoxRect(boxType);
            FrameWidth = boxRect.Width;
            FrameHeight = boxRect.Height;            
        }

        public void SetGridSizeFromBoxSize()
        {
            TextGrid tg = textGrid;
            Size size = new Size();
            tg.GetHighestUsedCells(ref size);
            int colCount = (int)((this.Width - MathFonts.ColWidth - MarginsH - 1) / MathFonts.ColWidth);
            int rowCount = (int)((this.Height - MathFonts.RowHeight - MathMarginsV - 1) / MathFonts.RowHeight);
            colCount = Math.Max(colCount, (int)size.Width + 1);
            rowCount = Math.Max(rowCount, (int)size.Height);
            tg.actCol = Math.Min(tg.oldCol,colCount);
            tg.actRow = Math.Min(tg.oldRow,rowCount);
            tg.colCount = colCount + 1;
            tg.rowCount = rowCount + 1;
            tg.ResizeGrid(new Rect(0, 0, colCount, rowCount));
            textGrid.originalCols = textGrid.colCount;
            textGrid.originalRows = textGrid.rowCount;
        }

        private void MoveCursorToNumerator()
        {
            int col = textGrid.actCol;
            int row = textGrid.actRow;
            if (row < 0) return;
            while (col - 2 >= 0)
            {
                if ((textGrid.textCell[col - 2, row].flags & CharFlagSet.Numerator) == 0) break;
                col--;
            }
            textGrid.actCol = col;
            textGrid.actRow = (row - 1);
        }

        private void MoveCursorToDenominator()
        {
            int col = textGrid.actCol;
            int row = textGrid.actRow + 1;
            while (col - 2 >= 0)
            {
                if ((textGrid.textCell[col - 2, row].flags & CharFlagSet.Numerator) == 0) break;
                col--;
            }
            textGrid.actCol = col;
            textGrid.actRow = (row + 1);
        }

        private void MoveCursorToSlashEnd()
        {
            int col = textGrid.actCol;
            int row = textGrid.actRow - 1;
            while ((textGrid.textCell[col, row].flags & CharFlagSet.Numerator) != 0)
            {
                col++;
                if (col > textGrid.highCol) textGrid.AppendCol();
            }
            if (col <= textGrid.highCol)
            {
                textGrid.actCol = col;
                textGrid.actRow = row;
            }
            else Console.Beep();
        }

        public Rect UsedBoxRect(BoxType bt)
        {
            Rect r = new Rect();
            r = CellRect(textGrid.usedCol, textGrid.usedRow);
            if (bt == BoxType.Result)
            {
                r = new Rect(0, 0, r.Right, r.Bottom);
                return r;
            }
            else return new Rect();
        }

        public void SetUsedSize()
        {
            boxRect = UsedBoxRect(boxType);
            FrameWidth = boxRect.Width;
            FrameHeight = boxRect.Height;
        }

        public void CreateCursor()
        {
            if( TextCursor != null)
            {
                canvas.Children.Remove(TextCursor);
            }
            Image image = new Image();
            image.Name = "TextCursor";
            GeometryDrawing gd = new GeometryDrawing();

            gd.Pen = new Pen(Brushes.Transparent, 0);
            Size size;
            if (Mode.InsertMode)
            {
                size = new Size(MathFonts.ColWidth * 0.15, MathFonts.RowHeight * 0.95);
                gd.Brush = MediaDye.InsertCursorBrush;
            }
            else
            {
                size = new Size(MathFonts.ColWidth, MathFonts.RowHeight * 0.95);
                gd.Brush = MediaDye.OverrideCursorBrush;
            }
            RectangleGeometry rg = new RectangleGeometry(new Rect(size));
            PathGeometry pg = new PathGeometry();
            pg.AddGeometry(rg);
            gd.Geometry = pg;

            DrawingImage drawing = new DrawingImage(gd);
            drawing.Freeze();

            image.Source = drawing;

            canvas.Children.Add(image);

            TextCursor = image;

            System.Windows.Controls.Panel.SetZIndex(TextCursor, 7);
            MoveTextCursor(true);
        }

        public void RemoveCursor()
        {
            canvas.Children.Remove(TextCursor);
        }

        public static bool TextCursorEnabled { get; set; } = true;

        Rect LastPosition = new Rect();

        public bool CursorAnimationEnabled { get; set; } = true;

        public void MoveTextCursor(bool absolute)
        {
            try
            {
                if (TextCursor == null) return;
                if (!TextCursorEnabled) return;
                if (IsCursorMoved && !absolute) return;
                if (textGrid.textCell == null) return;
                Rect r = CellRect(textGrid.actCol, textGrid.actRow);
                int col = Math.Min(textGrid.textCell.GetUpperBound(0), textGrid.actCol);
                int row = Math.Min(textGrid.textCell.GetUpperBound(1), textGrid.actRow);
                if ((textGrid.textCell[col, row].flags & CharFlagSet.Numerator) != 0)
                {
                    r.Y += MathFonts.NumeratorOffset;
                }
                if ((textGrid.textCell[col, row].flags & CharFlagSet.Denominator) != 0)
                {
                    r.Y -= MathFonts.DenominatorOffset;
                }
                ScrollToCursor();
                double oldY = LastPosition.Y;
                double oldX = LastPosition.X;
                if (Math.Abs(r.X - oldX) > MathFonts.ColWidth)
                {
                    CursorAnimationEnabled = false;
                }
                TranslateTransform tt = new TranslateTransform();
                TextCursor.RenderTransform = tt;
                if (CursorAnimationEnabled)
                {
                    DoubleAnimation da = new DoubleAnimation(oldY, r.Y, TimeSpan.FromMilliseconds(90));
                    DoubleAnimation ra = new DoubleAnimation(oldX, r.X, TimeSpan.FromMilliseconds(90));
                    tt.BeginAnimation(TranslateTransform.XProperty, ra);
                    tt.BeginAnimation(TranslateTransform.YProperty, da);
                }
                else
                {
                    tt.X = r.X;
                    tt.Y = r.Y;
                }
                LastPosition = r;
                CursorAnimationEnabled = true;
                IsCursorMoved = true;
            }
            catch (Exception)
            {
            }
        }

        public void ScrollToCursor()
        {
            if (Name == "MathBox") return;
            Point p = AbsolutCellPosition(textGrid.actCol, textGrid.actRow);
            bool scroll = false;
            double offset = 0;
            double min = MainWindow.WorkSheetScroller.HorizontalOffset;
            double max = MainWindow.WorkSheetScroller.ViewportWidth + min;
            double width = max - min;
            if (p.X < min)
            {
                offset = p.X;
                scroll = true;
            }
            double px2 = (p.X + MathFonts.ColWidth);
            if (px2 > max)
            {
                offset = px2 - width;
                scroll = true;
            }
            if (scroll)
            {
                MainWindow.WorkSheetScroller.ScrollToHorizontalOffset(offset);
            }
            offset = 0;
            min = MainWindow.WorkSheetScroller.VerticalOffset;
            max = MainWindow.WorkSheetScroller.ViewportHeight + min;
            double height = max - min; 
            scroll = false;
            if (p.Y < min)
            {
                offset = p.Y;
                scroll = true;
            }
            double py2 = (p.Y + MathFonts.RowHeight);
            if (py2 > max)
            {
                offset = py2 - height;
                scroll = true;
            }
            if (scroll)
            {
                MainWindow.WorkSheetScroller.ScrollToVerticalOffset(offset);
            }
        }

        public static void SetInsertModeCursor(bool mode)
        {
            for (Box b = Box.BoxList; b!= null; b = b.next)
            {
                if (b is MathBox)
                {
                    MathBox mb1 = b as MathBox;
                    if (mb1.IsCursorVisible)
                    {
                        mb1.CreateCursor();
                    }
                    if (!mode)
                    {
                        TextGrid tg = mb1.textGrid;
                        if ((tg.textCell[tg.actCol, tg.actRow].flags & CharFlagSet.Slash) != 0)
                        {
                            tg.actCol++;
                            tg.actRow = 0;
                        }

                    }
                }
            }
        }

        private Image Selection = null;

        public void CreateSelection()
        {
            try
            {
                if (Selection != null)
                {
                    Children.Remove(Selection);
                }
                Point p1 = CellPosition(textGrid.selectRect.left, textGrid.selectRect.top);
                Point p2 = CellPosition(textGrid.selectRect.right, textGrid.selectRect.bottom);
                Selection = new Image();
                Selection.Name = "selection";
                GeometryDrawing gd = new GeometryDrawing();

                gd.Pen = new Pen(new SolidColorBrush(MediaDye.GridColor), 1);
                double dx = Math.Max(p2.X - p1.X + MathFonts.ColWidth - 1, 0);
                double dy = Math.Max(p2.Y - p1.Y + MathFonts.RowHeight - 1, 0);
                Size size = new Size(dx, dy);

                gd.Brush = MediaDye.SelectionBrush;
                RectangleGeometry rg = new RectangleGeometry(new Rect(size));
                PathGeometry pg = new PathGeometry();
                pg.AddGeometry(rg);
                gd.Geometry = pg;

                DrawingImage drawing = new DrawingImage(gd);
                drawing.Freeze();

                Selection.Source = drawing;

                this.Children.Add(Selection);
                System.Windows.Controls.Panel.SetZIndex(Selection, 7);
                Canvas.SetLeft(Selection, p1.X);
                Canvas.SetTop(Selection, p1.Y);
            }
            catch (Exception ex)
            {
                MainWindow.StatusText = "Error " + 3040 + ": " + ex.Message;
            }
        }

        public void RemoveSelection()
        {
           RemoveAllSelections();
        }

        public void RemoveActualSelection()
        {
            if (Selection != null)
            {
                Children.Remove(Selection);
            }
            textGrid.ClearSelection();
        }

        public static void RemoveAllSelections()
        {
            for (Box b = Box.BoxList; b != null; b = b.next)
            {
                if (b is MathBox && (b as MathBox).Selection != null)
                {
                    (b as MathBox).RemoveActualSelection();
                    b.UpdateLayout();

                }
            }
            if (Box.Worksheet.Selection != null)
            {
                Box.Worksheet.RemoveActualSelection();
                Box.Worksheet.UpdateLayout();
            }
        }
        public static void HideSelections()
        {
            for (Box b = BoxList; b != null; b = b.next)
            {
                if (b is MathBox && (b as MathBox).Selection != null)
                {
                    (b as MathBox).Selection.Visibility= Visibility.Hidden;
                    b.UpdateLayout();

                }
            }
            if (Worksheet.Selection != null)
            {
                Worksheet.Selection.Visibility = Visibility.Hidden;
                Worksheet.UpdateLayout();
            }
        }

        public static void ShowSelection()
        {
            for (Box b = BoxList; b != null; b = b.next)
            {
                if (b is MathBox && (b as MathBox).Selection != null)
                {
                    (b as MathBox).Selection.Visibility= Visibility.Visible;
                }
            }
            if (Worksheet.Selection != null)
            {
                Worksheet.Selection.Visibility = Visibility.Visible;
            }
        }
        
        public static Rect GetUsedWorksheetPixels()
        {
            Rect r = new Rect();
            for (Box b = BoxList; b != null; b = b.next)
            {
                r.X = Math.Min(b.FrameLeft, r.Left);
                r.Y = Math.Min(b.FrameTop, r.Top);
                r.Width = Math.Max(b.FrameWidth + b.FrameLeft, r.Width);
                r.Height = Math.Max(b.FrameHeight + b.FrameTop, r.Height);
            }
            return r;
        }

        #region Update Cells

        public void Refresh()
        {
            foreach (RefreshItem refreshItem in RefreshList)
            {
                if (refreshItem.Mode == RefreshMode.Cell)
                {
                    WriteChar(textGrid, refreshItem.Cell);
                }
                else if (refreshItem.Mode == RefreshMode.Range)
                {
                    WriteRect(textGrid, refreshItem.Range);
                }
                else if (refreshItem.Mode == RefreshMode.Selection)
                {
                    CreateSelection();
                }
            }
            RefreshList.Clear();
        }

        public static void RefreshAll() //Refreshes all visible MathBox in Desk
        {
            for (Box b = BoxList; b != null; b = b.next)
            {
                if (b.boxType == BoxType.Math)
                {
                    (b as MathBox).canvas.CellVisual.ClearVisuals();
                    (b as MathBox).WriteRect((b as MathBox).textGrid, new Rect(0, 0, (b as MathBox).textGrid.highCol, (b as MathBox).textGrid.highRow));
                }
            }
        }

        public void RefreshMathBox()
        {
            WriteRect(textGrid, new Rect(0, 0, textGrid.highCol, textGrid.highRow));
        }

        private void WriteRect(TextGrid tg, Rect rect)
        {
            WriteRect(tg, (int)rect.Left, (int)rect.Top, (int)rect.Right, (int)rect.Bottom);
        }

        private void WriteRect(TextGrid tg, int leftCol, int topRow, int rightCol, int bottomRow)
        {
            for (int row = topRow; row <= Math.Min(bottomRow,tg.textCell.GetUpperBound(1)); row++)
            {
                for (int col = leftCol; col <= Math.Min(rightCol, tg.textCell.GetUpperBound(0)); col++)
                {
                    if (tg.textCell[col, row].long64 != 0 || tg.rootInfo[col, row].long64 != 0)
                    {
                        if (col < canvas.CellVisual.GetLength(0))
                        {
                            WriteChar(tg, col, row);
                        }
                    }
                    else
                    {
                        canvas.CellVisual[col, row] = null;
                    }
                }
            }
        }

        public void WriteChar(TextGrid tg)
        {
            WriteChar(tg, tg.actCol, tg.actRow);
        }

        public void WriteChar(TextGrid tg, Point cr)
        {
            WriteChar(tg, (int)cr.X, (int)cr.Y);
        }

        public void WriteChar(TextGrid tg, int col, int row)
        {
            bool localFlag = true;
            Rect r = CellRect(col,row);
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext ctx = drawingVisual.RenderOpen();
            try
            {
                if (textGrid.rootInfo[col, row].drawFlags != 0)
                {
                    localFlag = WriteRoot(ctx, col, row, tg.textCell[col, row].flags);
                }
                if ((textGrid.textCell[col, row].flags & CharFlagSet.Slash) != 0)
                {
                    WriteSlash(ctx, col, row);
                }
                else if (localFlag)
                {
                    double X, Y;
                    FormattedText fText = FormatDisplayText(textGrid, col, row, out X, out Y);
                    if ((tg.textCell[col, row].flags & CharFlagSet.Numerator) != 0)
                    {
                        r.Y += MathFonts.NumeratorOffset;
                        r.X += textGrid.textCell[col, row].Xoffset;
                    }
                    if ((tg.textCell[col, row].flags & CharFlagSet.Denominator) != 0)
                    {
                        r.Y -= MathFonts.DenominatorOffset;
                        r.X += textGrid.textCell[col, row].Xoffset;
                    }
                    ctx.DrawText(fText, new Point(X + r.X, Y + r.Y));
                }
                ctx.Close();
                canvas.CellVisual[col, row] = drawingVisual;
            }
            catch (Exception)
            {

            }

        }

        private FormattedText FormatDisplayText(TextGrid tg, int col, int row, out double X, out double Y)
        {
            string s = "";
            if (textGrid.textCell[col, row].baseChar > ' ')
            {
                if ((textGrid.textCell[col, row].flags & CharFlagSet.Symbol) == 0)
                {
                    s += textGrid.textCell[col, row].baseChar;
                }
                else
                {
                    s += (CX.SymbolToUnicode(textGrid.textCell[col, row].baseChar));
                }
            }
            Rect r = CellRect(col, row);
            Brush foreBrush;
            if ((textGrid.textCell[col, row].flags & CharFlagSet.Hal) != 0)
            {
                if ((textGrid.textCell[col, row].flags & CharFlagSet.Esc) != 0)
                {
                    foreBrush = MediaDye.EscBrush;
                }
                else
                {
                    foreBrush = MediaDye.HalBrush;
                }
            }
            else if ((textGrid.textCell[col, row].flags & CharFlagSet.Rem) != 0)
            {
                foreBrush = MediaDye.RemBrush;
            }
            else if ((textGrid.textCell[col, row].flags & CharFlagSet.Prefix) != 0)
            {
                foreBrush = MediaDye.PrefixBrush;
            }
            else
            {
                foreBrush = MediaDye.UserBrush;
            }
            string fontName = "";
            if ((textGrid.textCell[col, row].flags & CharFlagSet.Symbol) != 0)
            {
                fontName = MathFonts.AnsiFontName;
            }
            else
            {
                fontName = MathFonts.AnsiFontName;
            }

            X = MathFonts.CellOffsetX;
            Y = MathFonts.CellOffsetY;
            double fontSize = MathFonts.FontSize;

            SetCharOffset(col, row, ref X, ref Y, ref fontSize);

            FormattedText fText = new FormattedText(
                       s,
                       System.Globalization.CultureInfo.CurrentCulture,
                       System.Windows.FlowDirection.LeftToRight,
                       new Typeface(fontName),
                       (double)fontSize * 1.25 * MainWindow.ScalingFactor,
                       foreBrush);
            return fText;
        }

        private void SetCharOffset(int aCol, int aRow, ref double X, ref double Y, ref double fontSize)
        {
            Y = Y + (int)(MathFonts.ColWidth / 8);

            if (((textGrid.textCell[aCol, aRow].flags) & CharFlagSet.Sub) != 0)
            {
                Y = Y + (int)(MathFonts.ColWidth * 60 / 100);
                fontSize = (fontSize * 70 / 100);
                
            }
            if (((textGrid.textCell[aCol, aRow].flags) & CharFlagSet.Sup) != 0)
            {
                Y = Y - (int)(MathFonts.ColWidth * -3 / 100);
                fontSize = (fontSize * 70 / 100);
            }

            if (textGrid.textCell[aCol, aRow].dblChar == XChar.Root)
            {
                X = X - MathFonts.ColWidth / 2;
            }
        }

        private void WriteSlash(DrawingContext ctx, int col, int row)
        {
            double test = (MathFonts.FontSize + 10) / 40;
            if (MathFonts.FontSize < 22) test = 0.5;

            Rect r = CellRect(col, row);
            double Yval = (int)(r.Top + (r.Bottom - r.Top) / 1.65) + 0.5;
            Pen halPen;
            if ((textGrid.textCell[col, row].flags & CharFlagSet.comment) != 0)
            {
                halPen = new Pen(MediaDye.RemBrush, test);
            }
            else if ((textGrid.textCell[col, row].flags & CharFlagSet.hal) != 0)
            {
                if ((textGrid.textCell[col, row].flags & CharFlagSet.Esc) != 0)
                {
                    halPen = new Pen(MediaDye.EscBrush, test);
                }
                else
                {
                    halPen = new Pen(MediaDye.HalBrush, test);
                }
            }
            else if ((textGrid.textCell[col, row].flags & CharFlagSet.Prefix) != 0)
            {
                halPen = new Pen(MediaDye.PrefixBrush, test);
            }
            else
            {
                halPen = new Pen(MediaDye.UserBrush, test);
            }
            ctx.DrawLine(halPen, new Point(r.Left, Yval), new Point(r.Right, Yval));
        }

        private bool WriteRoot(DrawingContext ctx, int col, int row, CharFlagSet flags)
        {
            bool localFlag = true;
            double test = MathFonts.RowHeight / 40;
            PathGeometry pg = new PathGeometry();
            Rect r = CellRect(col, row);

            Pen halPen;

            bool IsAbove = false;
            int rl = col;
            while (rl >= 0)
            {
                if (textGrid.rootInfo[rl, row].rootBase > row)
                {
                    IsAbove = true;
                    break;
                }
                rl--;
            }

            if ((flags & CharFlagSet.Denominator) != 0)
            {
                r.Y -= MathFonts.DenominatorOffset;
            }
            if ((flags & CharFlagSet.Numerator) != 0 || IsAbove)
            {
                r.Y += MathFonts.NumeratorOffset;
            }

            double Yval = (r.Top + MathFonts.CellOffsetY + 3 * test);
            double Yval0 = Yval;

            if ((textGrid.textCell[col, row].flags & CharFlagSet.comment) != 0)
            {
                halPen = new Pen(MediaDye.RemBrush, test);
            }
            else if ((textGrid.textCell[col, row].flags & CharFlagSet.hal) != 0)
            {
                halPen = new Pen(MediaDye.HalBrush, test);
            }
            else if ((textGrid.textCell[col, row].flags & CharFlagSet.Prefix) != 0)
            {
                halPen = new Pen(MediaDye.PrefixBrush, test);
            }
            else
            {
                halPen = new Pen(MediaDye.UserBrush, test);
            }

            for (DrawRootBits dr = DrawRootBits.dwRoot1; dr <= DrawRootBits.dwRoot7; dr++)
            {
                DrawRootFlagSet drf = (DrawRootFlagSet)(1 << (byte)dr);
                if ((drf & textGrid.rootInfo[col, row].drawFlags) != 0)
                {
                    Yval = Yval0 - test * ((int)dr - 1) * 3.5;
                    LineGeometry x2 = new LineGeometry(new Point(r.Left, Yval), new Point(r.Right, Yval));
                    pg.AddGeometry(x2);
                    Yval += test;
                }

                if (dr == textGrid.rootInfo[col, row].level)
                {
                    Rect sourceRect;
                    Rect targetRect;
                    if (textGrid.rootInfo[col, row].roBottom == 0 && row != 0)
                    {
                        sourceRect = CellRect(col, row);
                        targetRect = CellRect(col, row);
                    }
                    else
                    {
                        sourceRect = CellRect(col, textGrid.rootInfo[col, row].roTop);
                        if ((sourceRect.Bottom - sourceRect.Top) != MathFonts.RowHeight)
                        {
                            return true;
                        }
                        if ((flags & CharFlagSet.Numerator) != 0 ||
                            textGrid.rootInfo[col, row].roTop < textGrid.rootInfo[col, row].roBottom)
                        {
                            sourceRect.Y += MathFonts.NumeratorOffset;
                        }
                        if ((flags & CharFlagSet.Denominator) != 0)
                        {
                            sourceRect.Y -= MathFonts.DenominatorOffset;
                        }
                        targetRect = CellRect(col, textGrid.rootInfo[col, row].roBottom);
                        if ((targetRect.Bottom - targetRect.Top) != MathFonts.RowHeight)
                        {
                            return true;
                        }
                        if ((flags & CharFlagSet.Numerator) != 0)
                        {
                            targetRect.Y += MathFonts.NumeratorOffset;
                        }
                        if ((flags & CharFlagSet.Denominator) != 0 ||
                            textGrid.rootInfo[col, row].roTop < textGrid.rootInfo[col, row].roBottom)
                        {
                            targetRect.Y -= MathFonts.DenominatorOffset;
                        }
                    }

                    Yval = Yval0 - test * ((int)dr - 1) * 3.5;
                    Yval = Yval - r.Top + sourceRect.Top;
                    double x1 = r.Left + MathFonts.ColWidth / 8;
                    double x2 = r.Left + MathFonts.ColWidth / 3;
                    double x3 = r.Bottom - MathFonts.RowHeight * 0.75;

                    double tx = r.Left + MathFonts.ColWidth / 2;
                    double yh = (targetRect.Bottom - (int)(MathFonts.RowHeight / 6));
                    double tx2 = r.Right - (int)(MathFonts.ColWidth / 6);

                    PathFigure pf = new PathFigure();
                    pf.StartPoint = new Point(x1, x3);
                    pf.Segments.Add(new LineSegment(new Point(x2, x3), true));
                    pf.Segments.Add(new LineSegment(new Point(tx, yh), true));
                    pf.Segments.Add(new LineSegment(new Point(tx2, Yval), true));
                    pf.Segments.Add(new LineSegment(new Point(r.Right, Yval), true));
                    pg.Figures.Add(pf);

                    localFlag = false;
                }
            }
            ctx.DrawGeometry(Brushes.Transparent, halPen, pg);
            return localFlag;
        }

        #endregion

        #endregion

        #region Error

        public Image ErrorFrameImage { get; set; } = null;

        public Image ShowErrorFrame(Rect rect)
        {
            RectangleGeometry rg = new RectangleGeometry(rect);

            GeometryDrawing gd = new GeometryDrawing(Brushes.Transparent, new Pen(Brushes.Red, 1), rg);

            DrawingImage drawing = new DrawingImage(gd);
            drawing.Freeze();

            ErrorFrameImage = new Image();
            ErrorFrameImage.Source = drawing;
            this.Children.Add(ErrorFrameImage);

            Canvas.SetLeft(ErrorFrameImage, 7);
            return ErrorFrameImage;
        }

        public void HideErrorFrame()
        {
            if (ErrorFrameImage != null)
            {
                this.Children.Remove(ErrorFrameImage);
                ErrorFrameImage = null;
            }
        }

        public Image ErrorCellImage { get; set; } = null;

        public Image ShowErrorCell(Rect rect)
        {
            RectangleGeometry rg = new RectangleGeometry(rect);

            GeometryDrawing gd = new GeometryDrawing(Brushes.Transparent, new Pen(Brushes.Blue, 1), rg);

            DrawingImage drawing = new DrawingImage(gd);
            drawing.Freeze();

            ErrorCellImage = new Image();
            ErrorCellImage.Source = drawing;
            this.Children.Add(ErrorCellImage);

            Canvas.SetLeft(ErrorCellImage, rect.Left + 1);
            Canvas.SetTop(ErrorCellImage, rect.Top + MathMarginTop);
            return ErrorCellImage;
        }

        public void HideErrorCell()
        {
            if (ErrorCellImage != null)
            {
                this.Children.Remove(ErrorCellImage);
                ErrorCellImage = null;
            }
        }

        #endregion

        #region Copy/Paste

        public static MathBox FindSelectedBox()
        {
            MathBox child = null;
            for (Box b = BoxList; b != null; b = b.next)
            {
                if (b is MathBox)
                {
                    child = b as MathBox;
                    if (child.textGrid.IsSelected)
                    {
                        return child;
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
