/*
 * A tree of WPF panels for a block-style flow editor. Each FlowPanel is a Border wrapping a
 * DockPanel that holds a Grid. Child panels are stacked in numbered grid rows by InsertRow, which
 * also records them in the parent's FlowList and links them back through ParentPanel; RemoveRow
 * and PullDown undo that. Static state is shared by every panel: the highlighted ActivePanel, the
 * zoom factor, the last click time, and the static events ActivePanelChanged and
 * ZoomFactorChanged. Subclasses build rows of text blocks and text boxes whose editing is switched
 * on by a click and off by Enter or by any change of the active panel.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RCPanel;
using System.Windows.Shapes;
using System.Windows.Input;
using EvbeTra;

namespace AldeTia
{
    /// <summary>
    /// Base panel whose Background swaps between DefaultBackground and ActiveBackground when it
    /// becomes or stops being the static ActivePanel.
    /// </summary>
    public class FlowPanel : Border
    {
        //--------------------------------------------------
        public static Brush BorderBrush1 = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
        public static Brush Solid1 = new SolidColorBrush(Color.FromArgb(255, 240, 255, 240));
        public static Brush KeyFontBrush = new SolidColorBrush(Color.FromRgb(0x28, 0x5C, 0xC0));
        public Brush DefaultBackground { get; set; } = Brushes.Transparent;
        /// <summary>
        /// A 0x16 alpha over black, so an active panel is only slightly darkened over whatever lies
        /// behind it.
        /// </summary>
        public Brush ActiveBackground { get; set; } = new SolidColorBrush(Color.FromArgb(0x16, 0, 0, 0));
        public Brush DefaultForeground { get; set; } = Brushes.Black;
        public Brush ActiveForeGround { get; set; } = Brushes.Black;

        //--------------------------------------------------
        public FlowPanel(FlowBox box)
        {
            // Dock is a field initializer, so it already exists when the constructor body runs and
            // can become the Border's child here.
            Child = Dock;
            Background = DefaultBackground;
            Grid = new Grid();
            Dock.Children.Add(Grid);
            Dock.Margin = new Thickness(2, 0, 2, 0);
            Box = box;
            BorderThickness = new Thickness(0);
            BorderBrush = Brushes.Gray;
            FlowList = new List<FlowItem>();

            PreviewMouseLeftButtonDown += FlowPanel_PreviewMouseLeftButtonDown;
            MouseLeftButtonDown += FlowPanel_MouseLeftButtonDown;
            MouseRightButtonDown += FlowPanel_MouseRightButtonDown;
            // ScrollBase.DefaultWidthChanged is a static event, so every panel constructed gets
            // its Width set from each broadcast unless a subclass overrides the handler.
            ScrollBase.DefaultWidthChanged += ScrollBase_DefaultWidthChanged;
            SizeChanged += FlowPanel_SizeChanged;

            // With the default zoom of 1.2 this gives 13.2; the value is fixed at construction and
            // is not recomputed when the zoom later changes.
            DefaultFontSize = 11 * ZoomFactor;
        }

        public double MouseYPosition { get; set; }

        public static object ClickPanel { get; set; }

        /// <summary>
        /// Records what was right-clicked: a click on a TextBox or TextBlock stores its Parent in
        /// the static ClickPanel, any other source is stored as it is.
        /// </summary>
        private void FlowPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            MouseYPosition = 0;
            object source = e.OriginalSource;
            if (source is TextBox)
            {
                ClickPanel = (source as TextBox).Parent;
            }
            else if (source is TextBlock)
            {
                ClickPanel = (source as TextBlock).Parent;
            }
            else
            {
                ClickPanel = source;
            }
        }

        public FlowBox Box { get; set; }
        public Grid Grid { get; set; }
        public DockPanel Dock = new DockPanel();
        public List<FlowItem> FlowList { get; set; }

        public int DockLevel { get; set; }
        public FlowPanel ParentPanel { get; set; }


        /// <summary>
        /// Static backing field behind an instance property, so setting ZoomFactor on any one panel
        /// changes it for all panels.
        /// </summary>
        private static double _ZoomFactor = 1.2;
        public double ZoomFactor
        {
            get => _ZoomFactor;
            set
            {
                _ZoomFactor = value;
                // The event is raised with a null sender; subscribers get the new value through
                // FlowEventArgs.Value.
                OnZoomFactorChanged(null, new FlowEventArgs { Value = value });
            }
        }
        public double DefaultFontSize { get; set; }

        private static FlowPanel _ActivPanel;
        public static FlowPanel ActivePanel
        {
            get
            {
                return _ActivPanel;
            }
            // Restores the previous panel's default background, highlights the new one and raises
            // ActivePanelChanged for it. The event fires before _ActivPanel is overwritten, so a
            // handler that reads ActivePanel still sees the previous panel. Assigning null only
            // clears the old highlight and raises no event.
            set
            {
                if (_ActivPanel != null)
                {
                    _ActivPanel.Background = _ActivPanel.DefaultBackground;
                }
                if (value != null)
                {
                    value.Background = value.ActiveBackground;
                    value.OnActivePanelChanged(value, new EventArgs());
                }
                _ActivPanel = value;
            }
        }

        public string TypeName { get; set; } = "FlowPanel";
        public bool IsLocked { get; set; } = false;

        #region Callbacks
        /// <summary>
        /// Virtual so that subclasses such as FlowName can ignore width broadcasts and keep their
        /// own width.
        /// </summary>
        protected virtual void ScrollBase_DefaultWidthChanged(object sender, FlowEventArgs e)
        {
            Width = e.Value;
        }

        /// <summary>
        /// Bubbling handler: the innermost panel under the mouse makes itself active, and marking
        /// the event handled stops the enclosing panels from claiming the same click.
        /// </summary>
        private void FlowPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ActivePanel = this;
            if (Focusable)
            {
                Focus();
            }
            e.Handled = true;
        }
        /// <summary>
        /// The tunnelling preview runs on the outer panels before the bubbling handler, clearing
        /// any highlight so only the panel that finally handles the click stays active.
        /// </summary>
        private void FlowPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ActivePanel = null;
        }

        private void FlowPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
        //--------------------------------------------------
        public delegate void ActivePanelChangedHandler(object sender, EventArgs e);
        /// <summary>
        /// Static event, so each subscriber (every FlowName and FlowArgs instance) is notified
        /// whenever any panel becomes active.
        /// </summary>
        public static event ActivePanelChangedHandler ActivePanelChanged;
        protected void OnActivePanelChanged(object sender, EventArgs e)
        {
            if (ActivePanelChanged != null)
                ActivePanelChanged(sender, e);
        }
        //--------------------------------------------------
        public delegate void ZoomFactorChangedHandler(object sender, EventArgs e);
        public static event ZoomFactorChangedHandler ZoomFactorChanged;
        protected void OnZoomFactorChanged(object sender, EventArgs e)
        {
            if (ZoomFactorChanged != null)
                ZoomFactorChanged(sender, e);
        }

        #endregion
        #region Methods
        /// <summary>
        /// Reads the Grid.Row attached value of this panel inside its parent's grid, not a row of
        /// its own Grid.
        /// </summary>
        public double GridRow
        {
            get => Grid.GetRow(this);
        }

        /// <summary>
        /// Adds a second grid to Dock; the one made by the constructor stays in Dock, and Grid,
        /// which InsertRow uses, now refers to the new one.
        /// </summary>
        public void InitGrid()
        {
            Grid = new Grid();
            Dock.Children.Add(Grid);
        }

        public void InsertRow(FlowPanel panel, int row, string key)
        {
            InsertRow(panel, row, key, false);
        }
        /// <summary>
        /// With atRow false a new Auto row is appended and every child at or below the target row
        /// moves down one. Example: children in rows 0, 1 and 2 with row = 1 end up in rows 0, 2
        /// and 3, and the new panel takes row 1. With atRow true nothing shifts; rows are only
        /// added until the index exists, so the panel may share a row with an existing child.
        /// </summary>
        public void InsertRow(FlowPanel panel, int row, string key, bool atRow)
        {
            if (Grid != null)
            {
                if (!atRow)
                {
                    Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    foreach (UIElement ui in Grid.Children)
                    {
                        int r = Grid.GetRow(ui);
                        if (r >= row)
                        {
                            Grid.SetRow(ui, r + 1);
                        }
                    }
                }
                else while(Grid.RowDefinitions.Count <=row)
                {
                        Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                Grid.Children.Add(panel);
                Grid.SetRow(panel, row);
                // Nesting depth and back-link are what RemoveRow relies on to find the owning grid
                // and FlowList.
                panel.DockLevel = DockLevel + 1;
                panel.ParentPanel = this;

                // FlowList grows in insertion order, not in row order, so its sequence can differ
                // from the visual order after inserts in the middle.
                FlowList.Add(new FlowItem
                {
                    Panel = panel,
                    Key = key
                });
            }
        }

        /// <summary>
        /// Removes a panel from its parent's grid and FlowList and closes the gap. A locked panel
        /// is reported through RealTools.ArgError with a German and an English message. Any
        /// exception inside the try, including a panel with no ParentPanel, is shown in the main
        /// window's status text with a beep instead of propagating.
        /// </summary>
        public static void RemoveRow(FlowPanel panel)
        {
            try 
            { 
                if (panel.IsLocked) RealTools.ArgError("Diese Zeile kann nur mit dem kompletten Anweisungsblock gelöscht werden",
                                "This line can only be deleted with the complete statement block");

                Grid g = panel.ParentPanel.Grid;
                int r = Grid.GetRow(panel);
                // Neighbours are looked up before anything moves, because PullDown renumbers the
                // rows.
                FlowPanel above = GetRowPanel(g, r - 1);
                FlowPanel below = GetRowPanel(g, r + 1);
                RemovePanel(panel.ParentPanel.FlowList, panel);
                g.Children.Remove(panel);
                PullDown(g, r);

                // If the removed row sat between two FlowSpace panels, the lower spacer is removed
                // too, so that two gaps do not follow each other. After the first PullDown that
                // spacer already sits at row r, which is why the second PullDown starts at r
                // again. FlowSpace4 has TypeName "FlowPanel" and is not matched here.
                if (above?.TypeName == "FlowSpace" && below?.TypeName == "FlowSpace")
                {
                    RemovePanel(panel.ParentPanel.FlowList, below);
                    g.Children.Remove(below);
                    PullDown(g, r);
                }
            }
            catch(Exception e)
            {
                Alravio.MainWindow.StatusText = e.Message;
                Console.Beep();
            }
        }

        /// <summary>
        /// Expects the slot at row to be empty. It moves the panel in each later row up by one and
        /// drops the last row definition. Example: four rows with row 1 emptied puts the panels
        /// from rows 2 and 3 into rows 1 and 2 and leaves three rows. On a grid with no row
        /// definitions, RemoveAt(-1) throws.
        /// </summary>
        public static void PullDown(Grid grid, int row)
        {
            int r;
            for(r = row + 1; r < grid.RowDefinitions.Count; r++)
            {
                FlowPanel f = GetRowPanel(grid, r);
                if (f != null)
                {
                    Grid.SetRow(f, r - 1);
                }
            }
            grid.RowDefinitions.RemoveAt(grid.RowDefinitions.Count - 1);
        }

        /// <summary>
        /// Returns right after Remove, which ends the foreach before it can continue over the
        /// modified list; only the first matching item is removed.
        /// </summary>
        public static void RemovePanel(List<FlowItem> list, FlowPanel panel)
        {
            foreach (FlowItem item in list)
            {
                if (item.Panel == panel)
                {
                    list.Remove(item);
                    return;
                }
            }
        }

        /// <summary>
        /// foreach casts every child to FlowPanel, so the grid must hold only FlowPanel children.
        /// It returns the first panel in the requested row, or null if that row is empty or out of
        /// range.
        /// </summary>
        public static FlowPanel GetRowPanel(Grid grid, int row)
        {
            foreach(FlowPanel p in grid.Children)
            {
                if (Grid.GetRow(p) == row) return p;
            }
            return null;
        }

        /// <summary>
        /// Gives the panel rounded corners with a thin grey outline and centres it; FlowResult uses
        /// it.
        /// </summary>
        public void SetRoundShape()
        {
            CornerRadius = new CornerRadius(8);
            BorderThickness = new Thickness(1);
            BorderBrush = BorderBrush1;
            HorizontalAlignment = HorizontalAlignment.Center;
        }


        private static int ClickTime { get; set; }

        /// <summary>
        /// e.Timestamp is in milliseconds. A click within 500 ms of the stored time counts as a
        /// double click and leaves the stored time unchanged; otherwise the stored time is updated.
        /// Example: clicks at 1000, 1300 and 1600 give false, true, false, because 1600 is not
        /// below 1000 + 500. ClickTime is static, so clicks on different panels are compared with
        /// each other.
        /// </summary>
        public static bool IsDoubleClick(MouseButtonEventArgs e)
        {
            if (e.Timestamp < ClickTime + 500)
            {
                return true;
            }
            else
            {
                ClickTime = e.Timestamp;
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Vertical gap row, 8 * ZoomFactor high (9.6 at the default zoom), with a centred grey
    /// connector line; its TypeName is what RemoveRow checks for when merging spacers.
    /// </summary>
    public class FlowSpace : FlowPanel
    {
        public FlowSpace(FlowBox box) : base(box)
        {
            Height = 8 * ZoomFactor;
            VerticalAlignment = VerticalAlignment.Top;
            TypeName = "FlowSpace";
            FlowLine = new Line { X1 = 0, X2 = 0, Y1 = 0, Y2 = Height };
            LineVisibility = true;
            FlowLine.Stroke = Brushes.Gray;
            FlowLine.HorizontalAlignment = HorizontalAlignment.Center;
            Grid.Children.Add(FlowLine);
            ZoomFactorChanged += FlowSpace_ZoomFactorChanged;
        }

        /// <summary>
        /// Resets the line end to the panel's current Height; Height itself is not recalculated
        /// here.
        /// </summary>
        private void FlowSpace_ZoomFactorChanged(object sender, EventArgs e)
        {
            FlowLine.Y2 = Height;
        }

        public bool AutoSpace { get; set; } = false;
        public Line FlowLine;
        /// <summary>
        /// Visibility is expressed through stroke thickness, 1 when shown and 0 when hidden, so the
        /// line keeps its place in the layout either way.
        /// </summary>
        public bool LineVisibility
        {
            get => FlowLine.StrokeThickness > 0;
            set => FlowLine.StrokeThickness = value ? 1 : 0;
        }
    }
    //--------------------------------------------------
    public class FlowSpace4 : FlowPanel
    {
        /// <summary>
        /// Smaller gap of 4 * ZoomFactor with no line; its TypeName stays "FlowPanel".
        /// </summary>
        public FlowSpace4(FlowBox box) : base(box)
        {
            Height = 4 * ZoomFactor;
            VerticalAlignment = VerticalAlignment.Top;
        }
    }
    //--------------------------------------------------
    public class FlowName : FlowPanel
    {
        /// <summary>
        /// Row of keyword, symbol and identifier box. The three elements are added to Dock after
        /// the base grid, so the DockPanel shows them left to right in the order they are added.
        /// The Grid property is replaced by a fresh three-column grid, which FlowArgs later widens.
        /// Height is 20 * ZoomFactor (24 at the default zoom), and a NaN width lets the row size to
        /// its content.
        /// </summary>
        public FlowName(FlowBox box) : base(box)
        {
            Height = 20 * ZoomFactor;
            Width = double.NaN;
            TypeName = "FlowName";
            Grid = new Grid();

            Grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.ColumnDefinitions.Add(new ColumnDefinition());

            KeyTextBlock = new TextBlock
            {
                Margin = new Thickness(8, 0, 0, 0),
                Foreground = KeyFontBrush,
                FontSize = DefaultFontSize
            };
            Dock.Children.Add(KeyTextBlock);
            Grid.SetColumn(KeyTextBlock, 0);


            SymbolBlock = new TextBlock
            {
                Margin = new Thickness(0, 0, 0, 0),
                Foreground = DefaultForeground,
                FontSize = DefaultFontSize
            };
            Dock.Children.Add(SymbolBlock);
            Grid.SetColumn(SymbolBlock, 1);

            IdTextBox = new TextBox
            {
                Margin = new Thickness(4, 0, 8, 0),
                Foreground = DefaultForeground,
                FontSize = DefaultFontSize
            };
            Dock.Children.Add(IdTextBox);
            Grid.SetColumn(IdTextBox, 2);
            // Starts read-only and borderless, so the name looks like plain text until it is
            // clicked.
            EnableIdInput = false;

            KeyTextBlock.GotFocus += BText_GotFocus;
            KeyTextBlock.LostFocus += BText_LostFocus;
            // Two handlers go on the static event, so any change of active panel reaches every
            // FlowName: one resets the keyword colours and the other ends identifier editing.
            ActivePanelChanged += FlowName_ActivePanelChanged;
            IdTextBox.PreviewTextInput += NameTextBlock_TextInput;
            IdTextBox.PreviewMouseLeftButtonDown += IdTextBox_MouseLeftButtonDown;
            ActivePanelChanged += FlowName_ActivePanelChanged1;
        }

        private void FlowName_ActivePanelChanged1(object sender, EventArgs e)
        {
            EnableIdInput = false;
        }

        /// <summary>
        /// Preview handler, so it runs before the TextBox itself reacts to the click, making this
        /// row active and its identifier editable.
        /// </summary>
        private void IdTextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FlowPanel.ActivePanel = this;
            EnableIdInput = true;
        }

        /// <summary>
        /// Enter arrives as a "\r" text input and ends editing; the character is not marked
        /// handled.
        /// </summary>
        private void NameTextBlock_TextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text.Contains("\r"))
            {
                EnableIdInput = false;
            }
        }


        /// <summary>
        /// Empty override: name rows keep their auto width instead of following ScrollBase width
        /// broadcasts.
        /// </summary>
        protected override void ScrollBase_DefaultWidthChanged(object sender, FlowEventArgs e)
        {
        }


        #region Callbacks
        //--------------------------------------------------
        private void FlowName_ActivePanelChanged(object sender, EventArgs e)
        {
            if (FlowPanel.ActivePanel != this)
            {
                BText_LostFocus(sender, null);
            }
        }
        private void BText_LostFocus(object sender, RoutedEventArgs e)
        {
            KeyTextBlock.Background = DefaultBackground;
            KeyTextBlock.Foreground = KeyFontBrush;
        }
        //--------------------------------------------------
        private void BText_GotFocus(object sender, RoutedEventArgs e)
        {
            FlowPanel.ActivePanel = this;
            KeyTextBlock.Background = ActiveBackground;
            KeyTextBlock.Foreground = KeyFontBrush;
        }
        #endregion
        #region Propperties
        /// <summary>
        /// The getter falls back to an empty string and the setter does nothing when the text block
        /// has not been created yet.
        /// </summary>
        public string KeyWord
        {
            get => KeyTextBlock != null ? KeyTextBlock.Text : "";
            set
            {
                if (KeyTextBlock != null)
                {
                    KeyTextBlock.Text = value;
                }
            }
        }
        protected TextBlock KeyTextBlock { get; set; }

        public string IdText
        {
            get => IdTextBox != null ? IdTextBox.Text : "";
            set
            {
                if (IdTextBox != null)
                {
                    IdTextBox.Text = value;
                }
            }
        }
        public TextBox IdTextBox { get; set; }

        public string Symbol
        {
            get => SymbolBlock != null ? SymbolBlock.Text : "";
            set
            {
                if (SymbolBlock != null)
                {
                    SymbolBlock.Text = value;
                }
            }
        }
        public TextBlock SymbolBlock { get; set; }


        private bool _EnableTextInput;
        /// <summary>
        /// Setting true makes this row active first, which raises ActivePanelChanged to all
        /// subscribers, and only then styles the box as an editable field. Setting false hides the
        /// border and caret, makes it read-only and clears the selection with Select(0, 0).
        /// </summary>
        public bool EnableIdInput
        {
            get => _EnableTextInput;
            set
            {
                _EnableTextInput = value;
                if (value)
                {
                    FlowPanel.ActivePanel = this;
                    IdTextBox.BorderThickness = new Thickness(1);
                    IdTextBox.Background = Brushes.White;
                    IdTextBox.CaretBrush = Brushes.Black;
                    IdTextBox.IsReadOnly = false;
                }
                else
                {
                    IdTextBox.BorderThickness = new Thickness(0);
                    IdTextBox.Background = Brushes.Transparent;
                    IdTextBox.CaretBrush = Brushes.Transparent;
                    IdTextBox.IsReadOnly = true;
                    IdTextBox.Select(0, 0);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Extends the name row with a right symbol, a bracketed argument box and a closing bracket;
    /// the four extra columns bring the grid to seven, matching the indices 0 to 6 used.
    /// </summary>
    public class FlowArgs : FlowName
    {
        public FlowArgs(FlowBox box) : base(box)
        {
            Grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.ColumnDefinitions.Add(new ColumnDefinition());
            Grid.ColumnDefinitions.Add(new ColumnDefinition());
            RightSymbolBlock = new TextBlock
            {
                Foreground = DefaultForeground,
                FontSize = DefaultFontSize
            };

            Dock.Children.Add(RightSymbolBlock);
            Grid.SetColumn(RightSymbolBlock, 3);

            LeftBracketBlock = new TextBlock
            {
                Foreground = DefaultForeground,
                FontSize = DefaultFontSize,
                Text = "("
            };
            Dock.Children.Add(LeftBracketBlock);
            Grid.SetColumn(LeftBracketBlock, 4);

            // MinWidth 8 keeps an empty argument box wide enough to be clicked.
            ArgsTextBox = new TextBox
            {
                MinWidth = 8,
                Foreground = DefaultForeground,
                FontSize = DefaultFontSize
            };

            Dock.Children.Add(ArgsTextBox);
            Grid.SetColumn(ArgsTextBox, 5);

            RightBracketBlock = new TextBlock
            {
                Margin = new Thickness(0, 0, 8, 0),
                Foreground = DefaultForeground,
                FontSize = DefaultFontSize,
                Text = ")"
            };

            Dock.Children.Add(RightBracketBlock);
            Grid.SetColumn(RightBracketBlock, 6);

            // Arguments also start read-only, as the identifier does in the base constructor.
            EnableArgsInput = false;

            TypeName = "FlowArgs";
            ArgsTextBox.PreviewMouseLeftButtonDown += ArgsTextBox_PreviewMouseLeftButtonDown;
            

            // Every FlowArgs subscribes to the static event, so any change of active panel ends
            // argument editing on all of them.
            ActivePanelChanged += FlowArgs_ActivePanelChanged;
            ArgsTextBox.PreviewTextInput += ArgsTextBox_PreviewTextInput;
        }

        private void ArgsTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if(e.Text.Contains("\r"))
            {
                EnableArgsInput = false;
            }
        }

        private void FlowArgs_ActivePanelChanged(object sender, EventArgs e)
        {
            EnableArgsInput = false;
        }

        private void ArgsTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FlowPanel.ActivePanel = this;
            EnableArgsInput = true;
        }

        public TextBox ArgsTextBox { get; set; }

        /// <summary>
        /// The getter has no null check; the constructor always creates ArgsTextBox, so only the
        /// setter guards.
        /// </summary>
        public string ArgsText
        {
            get => ArgsTextBox.Text;
            set
            {
                if (ArgsTextBox != null)
                {
                    ArgsTextBox.Text = value;
                }
            }
        }

        private bool _EnableArgsInput;
        public bool EnableArgsInput
        {
            get => _EnableArgsInput;
            set
            {
                _EnableArgsInput = value;
                if (value)
                {
                    FlowPanel.ActivePanel = this;
                    ArgsTextBox.BorderThickness = new Thickness(1);
                    ArgsTextBox.Background = Brushes.White;
                    ArgsTextBox.CaretBrush = Brushes.Black;
                    ArgsTextBox.IsReadOnly = false;
                }
                else
                {
                    ArgsTextBox.BorderThickness = new Thickness(0);
                    ArgsTextBox.Background = Brushes.Transparent;
                    ArgsTextBox.CaretBrush = Brushes.Transparent;
                    ArgsTextBox.IsReadOnly = true;
                    ArgsTextBox.Select(0, 0);
                }
            }
        }

        public TextBlock LeftBracketBlock { get; set; }
        public TextBlock RightBracketBlock { get; set; }

        public string LeftBracket
        {
            get => LeftBracketBlock.Text;
            set => LeftBracketBlock.Text = value;
        }
        public string RightBracket
        {
            get => RightBracketBlock.Text;
            set => RightBracketBlock.Text = value;
        }
        public TextBlock RightSymbolBlock { get; set; }
        public string RightSymbol
        {
            get => RightSymbolBlock.Text;
            set => RightSymbolBlock.Text = value;
        }
    }

    /// <summary>
    /// Name row drawn as a rounded bubble with " =" as its symbol; its identifier stops being
    /// editable as soon as the box loses focus.
    /// </summary>
    public class FlowResult : FlowName
    {
        public FlowResult(FlowBox box) : base(box)
        {
            SetRoundShape();
            Symbol = " =";
            TypeName = "FlowResult";
            IdTextBox.LostFocus += NameTextBlock_LostFocus;
        }

        private void NameTextBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            EnableIdInput = false;
        }

        private void FlowResult_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsDoubleClick(e))
            {
                EnableIdInput = true;
            }
            else
            {
                FlowPanel.ActivePanel = this;
            }
        }
    }
    //--------------------------------------------------
    public class FlowFunction : FlowPanel
    {
        public FlowFunction(FlowBox box) : base(box)
        {
            InitGrid();
            TypeName = "FlowFunction";
            BorderThickness = new Thickness(1);
            DefaultBackground = Solid1;
            Background = Solid1;
            HorizontalAlignment = HorizontalAlignment.Center;
        }

        public FlowArgs HeaderPanel { get; set; }

        /// <summary>
        /// These accessors forward to HeaderPanel and ResultPanel, which must be assigned before
        /// they are used.
        /// </summary>
        public string FunctionName
        {
            get => HeaderPanel.IdText;
            set => HeaderPanel.IdText = value;
        }

        public string Args
        {
            get => HeaderPanel.ArgsText;
            set => HeaderPanel.ArgsText = value;
        }

        public FlowResult ResultPanel { get; set; }
        public string Result
        {
            get => ResultPanel.IdText;
            set => ResultPanel.IdText = value;
        }
    }
    //--------------------------------------------------
    public class FlowLet : FlowArgs
    {
        public FlowLet(FlowBox box) : base(box)
        {
            TypeName = "FlowLet";
            BorderThickness = new Thickness(1);
            BorderBrush = FlowPanel.BorderBrush1;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            Margin = new Thickness(8, 0, 8, 0);
            KeyTextBlock.Margin = new Thickness(12, 0, 4, 0);

            KeyWord = "Let";
            IdText = "x";
            Symbol = "";
            ArgsText = "0";
            LeftBracket = "";
            RightBracket = "";
            RightSymbol = "=";
            IdTextBox.Margin = new Thickness(4, 0, 0, 0);
        }
    }
    //--------------------------------------------------
    public class FlowDefine : FlowArgs
    {
        public FlowDefine(FlowBox box) : base(box)
        {
            TypeName = "FlowDefine";
            BorderThickness = new Thickness(1);
            BorderBrush = FlowPanel.BorderBrush1;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            Margin = new Thickness(8, 0, 8, 0);

            KeyWord = "Define";
            IdText = "x";
            Symbol = "";
            ArgsText = "0";
            LeftBracket = "";
            RightBracket = "";
            RightSymbol = "=";

            VLine = new Line {
                X1 = 2.4,
                X2 = 2.4,
                Y1 = 0,
                Y2 = Height,
                Stroke = Brushes.Gray,
                StrokeThickness = 1
            };
            Dock.Children.Insert(0, VLine);
            ZoomFactorChanged += FlowSpace_ZoomFactorChanged;
            IdTextBox.Margin = new Thickness(4, 0, 0, 0);
        }

        private void FlowSpace_ZoomFactorChanged(object sender, EventArgs e)
        {
            VLine.Y2 = Height;
        }

        public Line HLine;
        public Line VLine;
    }
    //--------------------------------------------------
    public class FlowWhile : FlowPanel
    {
        public FlowWhile(FlowBox box) : base(box)
        {
            InitGrid();
            TypeName = "FlowWhile";
            BorderThickness = new Thickness(1);
            DefaultBackground = Solid1;
            Background = Solid1;
            HorizontalAlignment = HorizontalAlignment.Center;
            Args = new FlowArgs(box)
            {
                KeyWord = "While ",
                ArgsText = "x < 1",
                Margin = new Thickness(-1, 0, -1, 0),
                BorderThickness = new Thickness(0, 0, 0, 1),
                TypeName = "Args",
                IsLocked = true
            };
            InsertRow(Args, 0, "WhileHeader",false);
            Args.IdTextBox.Visibility = Visibility.Collapsed;
            VLine = new Line
            {
                X1 = 16.8,
                X2 = 16.8,
                Stroke = Brushes.Gray,
                StrokeThickness = 1
            };
            Dock.Children.Insert(0, VLine);
            Dock.SizeChanged += Dock_SizeChanged;
            Args.SizeChanged += Dock_SizeChanged;
        }

        /// <summary>
        /// Keeps the line running from just under the header (Args.Height, 24 at the default zoom)
        /// to the bottom of the block whenever the block or its header changes size.
        /// </summary>
        private void Dock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            VLine.Y1 = Args.Height;
            VLine.Y2 = Dock.ActualHeight;
        }

        public Line VLine { get; set; }
        public FlowArgs Args { get; set; }
        public FlowLet Let { get; set; }
        /// <summary>
        /// Reads and writes the header's collapsed identifier box, which holds text even though it
        /// is not shown.
        /// </summary>
        public string HeaderIdText
        {
            get => Args.IdText;
            set => Args.IdText = value;
        }
        //--------------------------------------------------
        public string HeaderArgsText
        {
            get => Args.ArgsText;
            set => Args.ArgsText = value;
        }
    }
    //--------------------------------------------------
    public class FlowNext : FlowArgs
    {
        public FlowNext(FlowBox  box) : base(box)
        {
            TypeName = "FlowNext";
            BorderThickness = new Thickness(1);
            BorderBrush = FlowPanel.BorderBrush1;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            Margin = new Thickness(8, 0, 8, 0);
            KeyTextBlock.Margin = new Thickness(12, 0, 4, 0);

            KeyWord = "Next";
            IdText = "x";
            Symbol = "";
            RightSymbol = "=";
            LeftBracket = "";
            ArgsText = "0";
            RightBracket = "";

            IdTextBox.Margin = new Thickness(4, 0, 0, 0);
        }
    }
}
