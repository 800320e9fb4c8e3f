/*
 * Hosts a scrolling flow-chart editor (the ScrollBase in Viewer) inside a box and gives it a
 * context menu that inserts Function, Define, Let, Next and While statement panels into a grid of
 * flow panels. The constructor sets the frame, creates and places the viewer, wires mouse, size
 * and focus events, and builds the menu. Clicking the box makes it the current box and moves focus
 * into the viewer, whose focus events switch the focus frame on and off. Each insert handler first
 * calls TestActivation on FlowPanel.ActivePanel, then checks the TypeName of the active panel and
 * its parent. It inserts new rows at the active panel's grid row, or calls FlowError, which writes
 * a status message and beeps.
 */
using AlraVio;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvbeTra;

namespace AldeTia
{
    public class FlowBox : Box
    {
        public List<TChar> XString = new List<TChar>();

         /// <summary>
         /// Places the box at (x, y) with a default 320 by 260 frame; initFunction is passed
         /// through to the ScrollBase.
         /// </summary>
         public FlowBox(double x, double y, Panel parent,
                        ToolbarVisibility toolbarVisibility, bool initFunction)
            : base(parent)
        {
            FrameTop = y;
            FrameLeft = x;
            FrameWidth = 320;
            FrameHeight = 260;
            IsFocusFrameVisible = false;
            Background = Brushes.White;
            boxType = BoxType.Flow;

            // The viewer sits at the margin offset, and FlowBox_SizeChanged keeps it sized to the
            // box minus the margins.
            Viewer = new ScrollBase(this,initFunction);
            Children.Add(Viewer);
            Canvas.SetLeft(Viewer, MarginLeft);
            Canvas.SetTop(Viewer, MarginTop);

            MouseLeftButtonDown += new MouseButtonEventHandler(FlowBox_MouseLeftButtonDown);
            SizeChanged += new SizeChangedEventHandler(FlowBox_SizeChanged);
            Viewer.GotFocus += new RoutedEventHandler(Viewer_GotFocus);
            Viewer.LostFocus += new RoutedEventHandler(Viewer_LostFocus);
            // The menu object must exist before InitMenu, because InitMenu adds its items to
            // ContextMenu.Items.
            ContextMenu = new ContextMenu();
            InitMenu();
        }

        public ScrollBase Viewer { get; set; }

        /// <summary>
        /// The setter copies the name into both Viewer.ModuleName and SpaceName; the getter reads
        /// only the viewer's copy.
        /// </summary>
        public string ModulName
        {
            get { return Viewer.ModuleName; }
            set { Viewer.ModuleName = value; SpaceName = value; }
        }

        public List<FlowItem> FlowList { get; set; }

        /// <summary>
        /// Keeps the viewer inside the margins; for example, a box 320 wide with MarginsH of 20
        /// gives a viewer 300 wide.
        /// </summary>
        private void FlowBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Viewer.Width = Width - MarginsH;
            Viewer.Height = Height - MarginsV;
        }

        /// <summary>
        /// Runs the base box handling, makes this box current, marks the event handled so it stops
        /// here, then focuses the viewer, which raises Viewer_GotFocus.
        /// </summary>
        private void FlowBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Box_MouseLeftButtonDown(this, e);
            SetActualBox();
            e.Handled = true;
            Viewer.Focus();
        }

        public FlowBox ActualFlowBox { get; set; }

        private void Viewer_GotFocus(object sender, RoutedEventArgs e)
        {
            IsFocusFrameVisible = true;
            HasFocus = true;
        }

        /// <summary>
        /// Clears ActualFlowBox but leaves the static Box.ActualBox pointing at this box.
        /// </summary>
        private void Viewer_LostFocus(object sender, RoutedEventArgs e)
        {
            ActualFlowBox = null;
            HasFocus = false;
            IsFocusFrameVisible = false;
        }

        /// <summary>
        /// Box.ActualBox is static and shared by all boxes, while ActualFlowBox is per instance;
        /// raising the viewer one z-index above the box draws it on top.
        /// </summary>
        private void SetActualBox()
        {
            Box.ActualBox = this;
            ActualFlowBox = this;
            IsFocusFrameVisible = true;

            Panel.SetZIndex(Viewer, Panel.GetZIndex(this) + 1);
        }

        /// <summary>
        /// Scans the parent's FlowList for the item whose grid row is one above the given panel's
        /// row and returns the first match; for a panel in row 0 nothing matches row -1, so null is
        /// returned.
        /// </summary>
        public FlowPanel GetPrevBox(FlowPanel panel)
        {
            FlowPanel parent = panel.ParentPanel;
            int thisRow = Grid.GetRow(panel);
            foreach (FlowItem item in parent.FlowList)
            {
                if (Grid.GetRow(item.Panel) == thisRow - 1)
                {
                    return item.Panel;
                }
            }

            return null;
        }

        #region ContextMenu
        /// <summary>
        /// Builds an Insert submenu with five statement entries, then Remove, a separator and
        /// Close; each call appends another full set of items.
        /// </summary>
        public void InitMenu()
        {
            #region Insert Item
            MenuItem InsertItem = new MenuItem { Header = "Insert" };
            ContextMenu.Items.Add(InsertItem);
            MenuItem ItemFunction = new MenuItem { Header = "Function" };
            ItemFunction.Click += new RoutedEventHandler(ItemFunction_Click);
            InsertItem.Items.Add(ItemFunction);

            MenuItem ItemDefine = new MenuItem { Header = "Define" };
            InsertItem.Items.Add(ItemDefine);
            ItemDefine.Click += new RoutedEventHandler(ItemDefine_Click);

            MenuItem ItemLet = new MenuItem { Header = "Let" };
            InsertItem.Items.Add(ItemLet);
            ItemLet.Click += new RoutedEventHandler(ItemLet_Click);

            MenuItem ItemNext = new MenuItem { Header = "Next" };
            InsertItem.Items.Add(ItemNext);
            ItemNext.Click += new RoutedEventHandler(ItemNext_Click);

            MenuItem ItemWhile = new MenuItem { Header = "While" };
            InsertItem.Items.Add(ItemWhile);
            ItemWhile.Click += new RoutedEventHandler(ItemWhile_Click);


            #endregion

            MenuItem Remove = new MenuItem { Header = "Remove" };
            Remove.Click += new RoutedEventHandler(ItemRemove_Click);
            this.ContextMenu.Items.Add(Remove);

            this.ContextMenu.Items.Add(new Separator());

            MenuItem CloseItem = new MenuItem { Header = "Close" };
            CloseItem.Click += new RoutedEventHandler(CloseItem_Click);
            this.ContextMenu.Items.Add(CloseItem);

        }

        /// <summary>
        /// Removes the active panel's row only when TestActivation finds an active panel with a
        /// parent.
        /// </summary>
        private void ItemRemove_Click(object sender, RoutedEventArgs e)
        {
            if (TestActivation(FlowPanel.ActivePanel))
            {
                FlowPanel.RemoveRow(FlowPanel.ActivePanel);
            }
        }

        /// <summary>
        /// A While may only replace the position of a FlowSpace whose parent is a FlowFunction; any
        /// other combination reaches the error at the end.
        /// </summary>
        private void ItemWhile_Click(object sender, RoutedEventArgs e)
        {
            if (TestActivation(FlowPanel.ActivePanel))
            {
                FlowPanel panel = FlowPanel.ActivePanel.ParentPanel;
                string active = FlowPanel.ActivePanel.TypeName;
                switch (panel.TypeName)
                {
                    case "FlowFunction":
                        switch (active)
                        {
                            case "FlowSpace":
                                // The While and a visible-line space are both inserted at the
                                // active space's row index, the While first.
                                int row = Grid.GetRow(FlowPanel.ActivePanel);
                                FlowWhile W = new FlowWhile(this);
                                panel.InsertRow(W, row, "While", false);
                                panel.InsertRow(new FlowSpace(this) { LineVisibility = true },
                                                            row, "Space", false);
                                // Rows 1 to 3 of the new While are filled with a space, a Let
                                // preset to x and x + 1, and a closing Space4.
                                W.InsertRow(new FlowSpace(this), 1, "Space", false);
                                FlowLet L = new FlowLet(this) { IdText = "x", ArgsText = "x + 1" };
                                W.InsertRow(L, 2, "Let", false);
                                W.InsertRow(new FlowSpace4(this), 3, "Space4", false);

                                // Returning here skips the FlowError call that every unmatched
                                // case falls through to.
                                return;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                FlowError("Die While-Anweisung kann hier nicht eingefügt werden",
                        "Insertion of While statement is not allowed at this position");
            }
        }

        /// <summary>
        /// A Define is accepted inside a FlowFunction or FlowPanel, next to an existing Define or
        /// in place of a space; unlike Let and Next, it calls InsertRow without the false argument.
        /// </summary>
        private void ItemDefine_Click(object sender, RoutedEventArgs e)
        {
            if (TestActivation(FlowPanel.ActivePanel))
            {

                FlowPanel panel = FlowPanel.ActivePanel.ParentPanel;
                string active = FlowPanel.ActivePanel.TypeName;
                switch (panel.TypeName)
                {
                    case "FlowFunction":
                    case "FlowPanel":
                        switch (active)
                        {
                            case "FlowDefine":
                            case "FlowSpace":
                                int row = Grid.GetRow(FlowPanel.ActivePanel);
                                FlowDefine D = new FlowDefine(this);
                                panel.InsertRow(D, row, "Define");
                                // When the target was a space, an extra visible-line space is also
                                // inserted; when the target was another Define, the new one gets a
                                // bottom border of 0 (left, top and right stay 1).
                                if (FlowPanel.ActivePanel is FlowSpace)
                                {
                                    panel.InsertRow(new FlowSpace(this) { LineVisibility = true },
                                                                    row, "Space");
                                }
                                else
                                {
                                    D.BorderThickness = new Thickness(1, 1, 1, 0);
                                }

                                return;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                    FlowError("Die Define-Anweisung kann hier nicht eingefügt werden",
                                    "Insertion of Define statement is not allowed at this position");
            }
        }

        /// <summary>
        /// A Let is accepted inside a FlowFunction or FlowWhile, next to an existing Let or in
        /// place of a space; the space and border handling matches Define.
        /// </summary>
        private void ItemLet_Click(object sender, RoutedEventArgs e)
        {
            if (TestActivation(FlowPanel.ActivePanel))
            {
                FlowPanel panel = FlowPanel.ActivePanel.ParentPanel;
                string active = FlowPanel.ActivePanel.TypeName;
                switch (panel.TypeName)
                {
                    case "FlowFunction":
                    case "FlowWhile":
                        switch (active)
                        {
                            case "FlowLet":
                            case "FlowSpace":
                                int row = Grid.GetRow(FlowPanel.ActivePanel);
                                FlowLet L = new FlowLet(this);
                                panel.InsertRow(L, row, "Let", false);
                                if (FlowPanel.ActivePanel is FlowSpace)
                                {
                                    panel.InsertRow(new FlowSpace(this) { LineVisibility = true },
                                                                row, "Space", false);
                                }
                                else
                                {
                                    L.BorderThickness = new Thickness(1, 1, 1, 0);
                                }

                                return;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                    FlowError("Die Let-Anweisung kann hier nicht eingefügt werden",
                                    "Insertion of Let statement is not allowed at this position");
            }
        }

        /// <summary>
        /// Same placement rules as Let, for a Next: parent FlowFunction or FlowWhile, active panel
        /// FlowNext or FlowSpace.
        /// </summary>
        private void ItemNext_Click(object sender, RoutedEventArgs e)
        {
            if (TestActivation(FlowPanel.ActivePanel))
            {
                FlowPanel panel = FlowPanel.ActivePanel.ParentPanel;
                string active = FlowPanel.ActivePanel.TypeName;
                switch (panel.TypeName)
                {
                    case "FlowFunction":
                    case "FlowWhile":
                        switch (active)
                        {
                            case "FlowNext":
                            case "FlowSpace":
                                int row = Grid.GetRow(FlowPanel.ActivePanel);
                                FlowNext N = new FlowNext(this);
                                panel.InsertRow(N, row, "Next", false);
                                if (FlowPanel.ActivePanel is FlowSpace)
                                {
                                    panel.InsertRow(new FlowSpace(this) { LineVisibility = true },
                                                                    row, "Space", false);
                                }
                                else
                                {
                                    N.BorderThickness = new Thickness(1, 1, 1, 0);
                                }

                                return;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                FlowError("Die Next-Anweisung kann hier nicht eingefügt werden",
                                "Insertion of Next statement is not allowed at this position");
            }
        }

        /// <summary>
        /// Functions are checked by the parent's Name being "ContentPanel", not by TypeName, so
        /// they can only be added at that level.
        /// </summary>
        private void ItemFunction_Click(object sender, RoutedEventArgs e)
        {
            if (TestActivation(FlowPanel.ActivePanel))
            {
                FlowPanel panel = FlowPanel.ActivePanel.ParentPanel;
                if (panel != null && panel.Name == "ContentPanel")  
                {
                    int row = Grid.GetRow(FlowPanel.ActivePanel);
                    FlowFunction f = new FlowFunction(this);
                    // The function and a space with LineVisibility false are both inserted at the
                    // active panel's row index.
                    panel.InsertRow(f, row, "Function");
                    panel.InsertRow(new FlowSpace(this) { LineVisibility = false },
                                                row, "Space");
                    #region Create FlowFunction
                    // Fills the new function with five rows, 0 to 4: a Space4, the header with
                    // IdText "Name", a space, the result with IdText "1", and a closing Space4.
                    FlowSpace4 s4 = new FlowSpace4(this);
                    f.InsertRow(s4, 0, "Space4");
                    // HeaderPanel and ResultPanel are stored on the function as well as inserted
                    // as rows, so they can be reached directly later.
                    f.HeaderPanel = new FlowArgs(this) { IdText = "Name", KeyWord = "Function" };
                    f.InsertRow(f.HeaderPanel, 1, "FunctionHeader");
                    // The round shape is applied to the header after it has been inserted into the
                    // function.
                    f.HeaderPanel.SetRoundShape();
                    f.InsertRow(new FlowSpace(this), 2, "Space");
                    f.ResultPanel = new FlowResult(this) { IdText = "1", KeyWord = "Result" };
                    f.InsertRow(f.ResultPanel, 3, "Result");
                    FlowSpace4 end = new FlowSpace4(this);
                    f.InsertRow(end, 4, "Space4");
                    #endregion
                }
                else
                {
                    FlowError("Eine Funktion kann nur auf der Modulebene eingefügt werden",
                              "Insertion of functions is only allowed at module level");
                }
            }
        }
        
        /// <summary>
        /// Close hands the whole box to FreeBox.
        /// </summary>
        private void CloseItem_Click(object sender, RoutedEventArgs e)
        {
            FreeBox();
        }

        /// <summary>
        /// Passes only when a panel is active and has a ParentPanel, because every insert handler
        /// reads ParentPanel; a panel with no parent gets the same error as no panel at all.
        /// </summary>
        private bool TestActivation(FlowPanel panel)
        {
            if (panel != null && panel.ParentPanel != null)
            {
                return true;
            }
            else
            {
                FlowError("Es ist kein Panel aktiviert", "No activated panel found");
                return false;
            }
        }

        private void FlowError(string ger, string eng)
        {
            // A Lingo value of 0 selects the German message; any other value selects the English
            // one.
            MainWindow.StatusText = (int)RealTools.Lingo == 0 ? ger : eng;
            System.Console.Beep();
        }
        #endregion

    }
}
