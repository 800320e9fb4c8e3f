/*
 * Shows query results in a read-only data grid inside a box, sizing the frame to the grid and
 * switching header visibility and background style. The constructor wires the grid events,
 * subscribes to toolbar clicks, and applies the header mode and background held in static
 * properties, whose setters also store them in application settings. A toolbar click restyles this
 * box and stores the choice, so boxes created later start with it. Until the first mouse press on
 * the box, grid size changes shrink the frame to fit within 360 by 300. After a press, frame size
 * changes cap the grid's maximum size instead.
 */
using TelvoVio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Alravio {
    public class ResultTableBox : DBTableBox {
        private const double DefaultWidth = 360;
        private const double DefaultHeight = 300;

        private Thickness _BorderWidth;

        /// <summary>
        /// Starts false and is set true by the first preview mouse press. No shown code resets it,
        /// so the box stays in user-resize mode from then on.
        /// </summary>
        private bool FitViewSize { get; set; } = false;

        public bool EnableBorder { get; set; } = true;

        /// <summary>
        /// In Auto mode the column header shows once the table has at least this many columns: 3
        /// columns hide it, 4 show it.
        /// </summary>
        private int _TopHeaderLimit = 4;

        /// <summary>
        /// In Auto mode the row header shows once the table has at least this many rows.
        /// </summary>
        private int _LeftHeaderLimit = 6;

        private HeaderVisibility _IsTopHeader = HeaderVisibility.Auto;

        private HeaderVisibility _IsLeftHeader = HeaderVisibility.Auto;

        /// <summary>
        /// Static, so it is shared by every ResultTableBox. It is written through
        /// ActualHeaderVisibility, which also saves the value to settings.
        /// </summary>
        private static HeaderVisibility _ActualHeaderVisibility;

        private static TableBackground _ActualTableBackground;

        public ResultTableBox(double x, double y, Box parent) : base(x, y, parent) {
            // The frame is indented one column width from x.
            FrameLeft = x + MathFonts.ColWidth;
            // Kept as the baseline that SetTopPosition measures from whenever header visibility
            // changes.
            TopPosition = y;

            view.VerticalAlignment = VerticalAlignment.Top;
            view.BorderBrush = Brushes.Silver;
            view.Background = Brushes.Transparent;
            view.Foreground = MediaDye.HalBrush;
            view.GridLinesVisibility = DataGridGridLinesVisibility.None;
            view.IsReadOnly = true;
            // With no menu and the opening event marked handled, right-clicking the grid shows no
            // context menu.
            view.ContextMenu = null;
            view.ContextMenuOpening += View_ContextMenuOpening;
            view.Loaded += View_Loaded;
            view.AutoGeneratingColumn += View_AutoGeneratingColumn;
            view.LoadingRow += View_LoadingRow;
            view.SizeChanged += View_SizeChanged;
            // Right-button release clears the cell selection and is marked handled.
            view.PreviewMouseRightButtonUp += View_MouseDown;

            PreviewMouseDown += ResultTableBox_PreviewMouseDown;
            PreviewMouseUp += ResultTableBox_PreviewMouseUp;
            MainWindow.ToolTipRegionChanged += MainWindow_ToolTipRegionChanged;
            ToolBar.ResultTableClick += ToolBar_ResultTableClick;

            ToolBar.ButtonUseSelection.Visibility = Visibility.Collapsed;
            ToolBar.ButtonTableBackground.Visibility = Visibility.Visible;
            ToolBar.ButtonShowHeader.Visibility = Visibility.Visible;
            ToolBar.ButtonExternWindow.Visibility = Visibility.Collapsed;

            // Header setters call SetHeader only when the value changes, so applying Auto at this
            // point changes nothing, because Auto is already the field default.
            SetHeaderMode(ActualHeaderVisibility);
            ToolBar.CheckTableHeaderMenu(ActualHeaderVisibility);
            SetBackground(ActualTableBackground);
            ToolBar.CheckTableBackgroundMenu(ActualTableBackground);
        }

        private void MainWindow_ToolTipRegionChanged(ToolTipRegionChangedEventArgs e) {
        }

        /// <summary>
        /// Each choice is applied to this box first and then stored in the static property, which
        /// also saves it to settings.
        /// </summary>
        private void ToolBar_ResultTableClick(object sender, ResultTableEventArgs e) {
            switch (e.EventType) {
            case TableEventType.Header:
                SetHeaderMode(e.ShowHeader);
                ActualHeaderVisibility = e.ShowHeader;
                break;
            case TableEventType.Background:
                SetBackground(e.Background);
                ActualTableBackground = e.Background;
                break;
            }
        }

        /// <summary>
        /// Each setter calls SetHeader if its value changes, so moving both headers can lay out the
        /// grid twice, the first time with one header in the new mode and one in the old.
        /// </summary>
        public void SetHeaderMode(HeaderVisibility mode) {
            switch (mode) {
            case HeaderVisibility.Auto:
                IsTopHeader = HeaderVisibility.Auto;
                IsLeftHeader = HeaderVisibility.Auto;
                break;
            case HeaderVisibility.None:
                IsTopHeader = HeaderVisibility.None;
                IsLeftHeader = HeaderVisibility.None;
                break;
            case HeaderVisibility.Show:
                IsTopHeader = HeaderVisibility.Show;
                IsLeftHeader = HeaderVisibility.Show;
                break;
            }
        }

        private void View_LoadingRow(object sender, DataGridRowEventArgs e) {
            // Pads the one-based row number with leading spaces to the width of the item count, so
            // with 120 items row 7 becomes "  7".
            string s = (e.Row.GetIndex() + 1).ToString();
            string t = view.Items.Count.ToString();
            while (s.Length < t.Length) {
                s = " " + s;
            }
            e.Row.Header = s;
        }

        private void View_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e) {
            // Gives each generated column its own header style that centres the header content.
            e.Column.HeaderStyle = new Style(typeof(System.Windows.Controls.Primitives.DataGridColumnHeader));
            e.Column.HeaderStyle.Setters.Add(new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Center));
        }

        private void View_Loaded(object sender, RoutedEventArgs e) {
            SetTopPosition();
            // The frame starts at the defaults and the grid is capped to the frame interior.
            // View_SizeChanged then shrinks the frame to the grid.
            FrameWidth = DefaultWidth;
            FrameHeight = DefaultHeight;
            view.MaxWidth = DefaultWidth - Box.MarginsH;
            view.MaxHeight = DefaultHeight - Box.MarginsV;
        }

        private void ResultTableBox_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            // On release the frame only shrinks to the grid's actual size plus margins and never
            // grows. This trims empty space left after a drag.
            FrameHeight = Math.Min(FrameHeight, view.ActualHeight + Box.MarginsV);
            FrameWidth = Math.Min(FrameWidth, view.ActualWidth + Box.MarginsH);
        }

        private void ResultTableBox_PreviewMouseDown(object sender, MouseButtonEventArgs e) => FitViewSize = true;

        private void View_SizeChanged(object sender, SizeChangedEventArgs e) {
            if (!FitViewSize) {
                // The frame follows the grid but stays within the defaults. With a 200-wide grid
                // the width is 200 plus MarginsH, and with a 500-wide grid it is 360.
                FrameHeight = Math.Min(view.ActualHeight + Box.MarginsV, DefaultHeight);
                FrameWidth = Math.Min(view.ActualWidth + Box.MarginsH, DefaultWidth);
            }
        }

        private void View_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            e.Handled = true;
        }
        private void View_MouseDown(object sender, MouseButtonEventArgs e) {
            view.UnselectAllCells();
            e.Handled = true;
        }

        protected override void DBTableBox_SizeChanged(object sender, EventArgs e) {
            if (FitViewSize) {
                // The grid's maximum is the frame minus margins, but never less than the margin
                // value. With MarginsV 20, a frame 100 high gives 80 and a frame 30 high gives 20.
                view.MaxHeight = Math.Max(FrameHeight - MarginsV, MarginsV);
                view.MaxWidth = Math.Max(FrameWidth - MarginsH, MarginsH);
                ShowFocusFrame(false);
            }
        }

        /// <summary>
        /// The setter copies the value to the grid. SetBackground sets the grid's border thickness
        /// directly without changing this field.
        /// </summary>
        public Thickness BorderWidth {
            get {
                return _BorderWidth;
            }
            set {
                _BorderWidth = value;
                view.BorderThickness = value;
            }
        }

        /// <summary>
        /// Changing this limit does not call SetHeader, so it takes effect at the next header
        /// update.
        /// </summary>
        public int TopHeaderLimit {
            get {
                return _TopHeaderLimit;
            }
            set {
                _TopHeaderLimit = value;
            }
        }

        public int LeftHeaderLimit {
            get {
                return _LeftHeaderLimit;
            }
            set {
                _LeftHeaderLimit = value;
            }
        }

        /// <summary>
        /// SetHeader runs only when the value actually changes.
        /// </summary>
        public HeaderVisibility IsTopHeader {
            get {
                return _IsTopHeader;
            }
            set {
                if (_IsTopHeader != value) {
                    _IsTopHeader = value;
                    SetHeader();
                }
            }
        }

        public HeaderVisibility IsLeftHeader {
            get {
                return _IsLeftHeader;
            }
            set {
                if (_IsLeftHeader != value) {
                    _IsLeftHeader = value;
                    SetHeader();
                }
            }
        }

        /// <summary>
        /// The setter saves the value to application settings before updating the shared field.
        /// </summary>
        public static HeaderVisibility ActualHeaderVisibility {
            get {
                return _ActualHeaderVisibility;
            }
            set {
                NorbeNo.Properties.Settings.Default.TableHeaderVisibility = value;
                _ActualHeaderVisibility = value;
            }
        }

        public void SetHeader() {
            // A header shows when forced on, or in Auto mode when the count reaches the limit.
            // With 5 columns and a limit of 4, the expression !(4 > 5) gives true.
            bool isColumn = IsTopHeader == HeaderVisibility.Show || (IsTopHeader == HeaderVisibility.Auto && !(TopHeaderLimit > table.Columns.Count));
            bool isRow = IsLeftHeader == HeaderVisibility.Show || (IsLeftHeader == HeaderVisibility.Auto && !(LeftHeaderLimit > table.Rows.Count));
            if (isColumn) {
                if (isRow) {
                    view.HeadersVisibility = DataGridHeadersVisibility.All;
                } else {
                    view.HeadersVisibility = DataGridHeadersVisibility.Column;
                }
            } else {
                if (isRow) {
                    view.HeadersVisibility = DataGridHeadersVisibility.Row;
                } else {
                    view.HeadersVisibility = DataGridHeadersVisibility.None;
                }
            }
            // Showing or hiding the column header changes where the first data row sits, so the
            // frame top is recomputed.
            SetTopPosition();
            UpdateLayout();
        }

        double TopPosition { get; set; }

        public double TopOffset { get; set; }

        public void SetTopPosition() {
            // The frame is raised by the top margin and, when a column header is visible, by 1.2
            // row heights as well. With TopPosition 100, MarginTop 5 and RowHeight 20 this gives
            // 95 without the header, or 71 with it, and TopOffset becomes -71.
            double x = TopPosition - Box.MarginTop;
            if (view.HeadersVisibility == DataGridHeadersVisibility.All || view.HeadersVisibility == DataGridHeadersVisibility.Column) {
                x -= MathFonts.RowHeight * 1.2;
            }
            FrameTop = x;
            TopOffset = -x;
        }

        public double RowLength { get; set; }

        public double RowHeight { get; set; }
        public static TableBackground ActualTableBackground {
            get {
                return _ActualTableBackground;
            }
            set {
                NorbeNo.Properties.Settings.Default.TableBackground = value;
                _ActualTableBackground = value;
            }
        }
        public void SetBackground(TableBackground background) {
            switch (background) {
            case TableBackground.Transparent:
                view.RowBackground = Brushes.Transparent;
                view.AlternatingRowBackground = Brushes.Transparent;
                // The transparent style draws only the left and right border lines.
                view.BorderThickness = EnableBorder ? new Thickness(1, 0, 1, 0) : new Thickness(0);
                view.GridLinesVisibility = DataGridGridLinesVisibility.None;
                view.Background = Brushes.Transparent;
                break;
            case TableBackground.White:
                view.RowBackground = Brushes.White;
                view.AlternatingRowBackground = Brushes.White;
                view.BorderThickness = EnableBorder ? new Thickness(1) : new Thickness(0);
                view.GridLinesVisibility = DataGridGridLinesVisibility.None;
                view.Background = Brushes.White;
                break;
            case TableBackground.Rows:
                view.RowBackground = Brushes.White;
                // Rows alternate between white and this control's own AlternatingRowBackground
                // value, with all grid lines shown.
                view.AlternatingRowBackground = AlternatingRowBackground;
                view.BorderThickness = EnableBorder ? new Thickness(1) : new Thickness(0);
                view.GridLinesVisibility = DataGridGridLinesVisibility.All;
                view.Background = Brushes.White;
                break;
            }
        }
    }
}
