/*
 * Hosts the function panel in a borderless, resizable tool window that can float or be docked into
 * the main window's left column. The constructor wires window, mouse and version events, restores
 * the saved size and applies the saved dock state. Moving the window updates the saved position
 * and, when its left edge is near the main window's left edge, marks it dockable and tints the
 * panel. Releasing the mouse then moves MainGrid out of this window's Content into
 * MainWindow.CenterGrid, and pressing the title while docked moves it back. Loaded and right-click
 * handlers style function buttons by freeware status and open online help.
 */
using AlraVio;
using NorbeNo.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WPF.Controls;
using Version = WPF.Controls.Version;

namespace FunctionListDialog
{
    /// <summary>
    /// Interaktionslogik für WindowFunctions.xaml
    /// </summary>
    public partial class WindowFunctions : Window
    {
        #region constants
        public double btnPadding = 5; // default basic button padding
        public double btnLeftPadding = 6; // default special button padding
        public double btnRightPadding = 6; // default special button padding
        public double btnTopPadding = 2; // default special button padding
        public double btnBottonPadding = 2; // default special button padding
        #endregion constants

        #region constructor
        /// <summary>
        /// MainWindow is assigned first because the region handler called below and the close and
        /// dock code all read it. Self always points at the most recently constructed instance.
        /// </summary>
        public WindowFunctions(MainWindow mainWindow)
        {
            MainWindow = mainWindow;

            InitializeComponent();

            Self = this;

            Closed += WindowFunctions_Closed;
            Activated += WindowFunctions_Activated;
            Deactivated += WindowFunctions_Deactivated;
            LocationChanged += WindowFunctions_LocationChanged;
            SizeChanged += WindowFunctions_SizeChanged;

            TextInput += VKeyboard.KeyConverter.Handle_TextInput; // support of virtual keyboard
            PreviewKeyDown += VKeyboard.KeyConverter.Handle_KeyDown; // support of virtual keyboard
            MouseLeftButtonUp += WindowFunctions_MouseLeftButtonUp;
            PreviewMouseWheel += WindowFunctions_PreviewMouseWheel;

            TextBlockTitle.MouseLeftButtonDown += TitleBar_MouseLeftButtonDown;
            TextBlockTitle.MouseLeftButtonUp += WindowFunctions_MouseLeftButtonUp;

            Version.VersionChanged += Version_VersionChanged;

            MainWindow.ToolTipRegionChangeFinished += MainWindow_ToolTipRegionChangeFinished;
            // Calls the handler once with the main window's current region, so the window starts
            // in the same state a later change event would give it.
            MainWindow_ToolTipRegionChangeFinished(new TelvoVio.ToolTipRegionChangedEventArgs { Region=MainWindow.ToolTipRegion});

            IsTabStop = false;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            ResizeMode = ResizeMode.CanResizeWithGrip;
            Background = new SolidColorBrush(Colors.White);

            InitColor();

            // A stored width or height of zero counts as nothing saved, so the size from the XAML
            // is kept.
            if (Global.functionRect.Width != 0) Width = Global.functionRect.Width;
            if (Global.functionRect.Height != 0) Height = Global.functionRect.Height;

            InitPanelVisibility();

            // Docking is deferred to the Activated handler, which consumes this flag.
            if (Settings.Default.FPDockLeft) DockLeftOnOpen = true;
            Version.OnVersionChanged(new object(), new Version.VersionChangedEventArgs { IsShareware = Global.IsShareware });
        }

        private void Version_VersionChanged(object sender, Version.VersionChangedEventArgs e)
        {
        }
        #endregion constructor

        #region event
        #region event window
        private void WindowFunctions_Activated(object sender, EventArgs e)
        {
            if (MathBox.ActiveMathBox != null)
            {
                // Kept in a field so Deactivated releases the same math box, even if
                // MathBox.ActualMathBox changes meanwhile.
                mathBox = MathBox.ActualMathBox;
                // Sets HoldPreudoFocus while this window is active; Deactivated clears it on the
                // same box held in the field.
                mathBox.HoldPreudoFocus = true;
                mathBox.Refresh();
            }

            // we must dock left only in the activated event, because it is the last event where the Width of the window is adjusted to the padding content
            if (DockLeftOnOpen)
            {
                // CanDockLeft is forced true because DockPanelLeft does nothing without it, and a
                // saved dock state has not gone through the position check in LocationChanged.
                // Clearing DockLeftOnOpen keeps later activations from docking again.
                CanDockLeft = true;
                DockPanelLeft();
                DockLeftOnOpen = false;
            }
        }

        private void WindowFunctions_Deactivated(object sender, EventArgs e)
        {
            if (mathBox != null)
            {
                mathBox.HoldPreudoFocus = false;
            }
        }

        /// <summary>
        /// Hands focus back and tells the main window the panel is gone, then hides the splitter
        /// and resets the left column to Auto so the empty dock column shrinks. IsDockedLeft is
        /// left as it is, so the next window created docks again.
        /// </summary>
        private void WindowFunctions_Closed(object sender, EventArgs e)
        {
            if(MainWindow.Focusable) MainWindow.Focus();
            MainWindow.ClosedFunctionWindow();

            MainWindow.GridSplitterLeft.Visibility = Visibility.Collapsed;
            MainWindow.LeftDock.Width = GridLength.Auto;
        }

        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (MainWindow.Focusable) MainWindow.Focus();
            MainWindow.ClosedFunctionWindow();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // When docked, MainGrid is taken out of the main window's grid and made this window's
            // Content again, so closing does not leave the panel behind in the main window.
            if (IsDockedLeft)
            {
                MainWindow.CenterGrid.Children.Remove(MainGrid);
                Content = MainGrid;
            }

            Close();
        }
        #endregion

        /// <summary>
        /// Sizes are truncated to whole pixels in Global.functionRect and copied into the settings.
        /// </summary>
        private void WindowFunctions_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Global.functionRect.Width = (int)Width;
            Global.functionRect.Height = (int)Height;
            Settings.Default.FunctionPadSize = Global.functionRect.Size;
        }

        private void WindowFunctions_LocationChanged(object sender, EventArgs e)
        {
            Global.functionRect.X = (int)this.Left;
            Global.functionRect.Y = (int)this.Top;
            Settings.Default.FunctionPadLosition = Global.functionRect.Location;

            // Offsets are measured against the main window. For example, with the main window at
            // Left 100, Top 50 and this window at Left 110, Top 200, dLeft is 10 and dTop is 150,
            // which is inside the dock zone.
            var dLeft = this.Left - MainWindow.Position.Left;
            var dTop = this.Top - MainWindow.Position.Top;
            var dRight = (MainWindow.Position.Left + MainWindow.Position.Width) - (this.Left + this.Width);

            // The dock zone is a left edge from 5 px left to 20 px right of the main window's left
            // edge and a top between 60 and 300 px below its top. Inside it the dock color serves
            // as a visual cue and the flag is set for the next mouse release.
            if (dLeft < 20 && dLeft > -5 && dTop > 60 && dTop < 300)
            {
                MainGrid.Background = Dye.PanelDockColor;
                CanDockLeft = true;
            }
            else
            {
                MainGrid.Background = Dye.FunctionPanelBackground;
                CanDockLeft = false;
            }
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Undocking ends in DragMove, so the same press carries on dragging the now
                // floating window.
                if (IsDockedLeft) UndockPanel();
            }
        }

        private void WindowFunctions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // DockingEnabled is cleared while docking runs, so no other dock or undock starts
            // meanwhile. Docking happens only if the last move left the window inside the zone.
            if(DockingEnabled)
            {
                DockingEnabled = false;
                if (CanDockLeft)
                {
                    DockPanelLeft();
                }
                DockingEnabled = true;
            }
        }

        private void TextBlockTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging the title only moves the window while it floats.
            if (!IsDockedLeft) this.DragMove();
        }


        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if (IsDockedLeft && e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Gets the function name, lower-cased, from a button's content or from a menu item's Tag,
        /// falling back to its Header. It looks the name up by exact match in Tools.functions. A
        /// name that is not found leaves the control unchanged. For example, a button labelled
        /// "Sin" is looked up as "sin".
        /// </summary>
        private void ButtonFunction_Loaded(object sender, RoutedEventArgs e)
        {
            string strFunction="";
            RedButton btn=null;
            XMenuItem mItem=null;

            if (sender is RedButton)
            {
                btn = sender as RedButton;
                strFunction = btn.Content.ToString().ToLower();
            }
            else
            if (sender is XMenuItem)
            {
                mItem = sender as XMenuItem;
                if (mItem.Tag != null) strFunction = mItem.Tag.ToString().ToLower();
                else strFunction = mItem.Header.ToString().ToLower();
            }

            Functions function = Tools.functions.Find(x => x.name.Equals(strFunction));
            if (function == null)
            {
                return;
            }

            if (sender is RedButton)
            {
                // Freeware functions stay fully usable. Other functions are flagged for version
                // control and dimmed to 0.4 opacity while the program runs as freeware.
                if (function.IsFreeware == true)
                {
                    btn.Visibility = Visibility.Visible;
                    btn.IsAutoVersion = false;
                    btn.Opacity = 1;
                }
                else
                {
                    btn.IsAutoVersion = true;
                    btn.DisableFreeware = true;
                    if (Version.IsFreeware == true) btn.Opacity = 0.4;
                    else                            btn.Opacity = 1;
                }

                btn.BorderThickness = new Thickness(1);
            }
            else
            if (sender is XMenuItem)
            {
                if (function.IsFreeware == true)
                {
                    mItem.Visibility = Visibility.Visible;
                    mItem.IsAutoVersion = false;
                }
                else
                {
                    mItem.IsAutoVersion = true;
                    mItem.DisableFreeware = true;
                }
            }
            else
            if (sender is RedRibbonMenuItem)
            {
                if (function.IsFreeware == true)
                {
                    mItem.Visibility = Visibility.Visible;
                    mItem.IsAutoVersion = false;
                }
                else
                {
                    mItem.IsAutoVersion = true;
                    mItem.DisableFreeware = true;
                }
            }
        }

        /// <summary>
        /// Opens online help for the clicked function. A RedButton's non-empty HelpLink takes
        /// priority; otherwise string content is lower-cased and used as the help key. For a Menu,
        /// the header of its first item is used. Buttons with non-string content open nothing.
        /// </summary>
        private void ButtonFunction_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            string strFunction = "";
            if (sender is Button)
            {
                Button btn = sender as Button;
                if (btn is RedButton)
                {
                    if ((btn as RedButton).HelpLink != null && (btn as RedButton).HelpLink != "")
                    {
                        Tools.OpenOnlineHelp((btn as RedButton).HelpLink);
                        return;
                    }
                }
                
                if (btn.Content is string)
                {
                    strFunction = btn.Content as string;
                    strFunction = strFunction.ToLower();
                    Tools.OpenOnlineHelp(strFunction);
                }
            }
            else
            if (sender is Menu)
            {
                strFunction = ((sender as Menu).Items[0] as MenuItem).Header as string;
                strFunction = strFunction.ToLower();
                Tools.OpenOnlineHelp(strFunction);
            }
        }

        private void Help_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }

        private void WindowFunctions_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Reacts only when Control is the sole modifier held. A standard wheel notch of 120
            // changes the size by 0.3 points, clamped to 9..20. Marking the event handled stops
            // the panel from scrolling as well.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                fontSize += e.Delta/400.0;
                fontSize = Math.Max(9, fontSize);
                fontSize = Math.Min(20, fontSize);

                InitFontSize();
                e.Handled = true;
            }
        }
        #endregion event

        #region properties
        /// <summary>
        /// Static handle to the latest instance, replaced by each constructor call.
        /// </summary>
        public static WindowFunctions Self { get; set; }
        public MainWindow MainWindow { get; set; } = null;
        private MathBox mathBox = null;
        public Brush borderColor = Brushes.Gray;
        public double fontSize = 12;
        #endregion properties

        #region init
        #region init color
        private void InitColor()
        {
            MainGrid.Background = Dye.FunctionPanelBackground;
        }
        #endregion init color

        #region init function panel
        /// <summary>
        /// A coordinate of zero or less means use the saved position, or a default if none is
        /// saved. For example, with no saved X and a main window at Left 100 and Width 800, x
        /// becomes 700. Only the right edge is then limited to the primary screen's working width;
        /// y is not clamped.
        /// </summary>
        public void SetPosition(double x, double y)
        {
            if (x <= 0)
            {
                if (Global.functionRect.X != 0)
                {
                    x = Global.functionRect.X;
                }
                else
                {
                    x = MainWindow.Left + MainWindow.Width - 200;
                }
            }
            if (y <= 0)
            {
                if (Global.functionRect.Y != 0)
                {
                    y = Global.functionRect.Y;
                }
                else
                {
                    y = MainWindow.Top + 100;
                }
            }

            var w = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
            x = System.Math.Min(w-this.Width, x);

            Left =  x;
            Top = y;
        }
        #endregion init function panel
        #endregion init

        /// <summary>
        /// Needs the left button pressed, because it ends in DragMove. The floating window is
        /// placed 140 px below the main window's client top. DockingEnabled is restored before
        /// DragMove, which returns only when the button is released. The height is reset after the
        /// drag.
        /// </summary>
        void UndockPanel()
        {
            if (DockingEnabled)
            {
                if (IsDockedLeft)
                {
                    DockingEnabled = false;
                    MainWindow.CenterGrid.Children.Remove(MainGrid);
                    if (IsDockedLeft)
                    {
                        Left = MainWindow.Position.Left + MainWindow.ClientLeft;
                        Top = MainWindow.Position.Top + MainWindow.ClientTop + 140;
                        IsDockedLeft = false;
                    }
                    Content = MainGrid;
                    Visibility = Visibility.Visible;

                    MainWindow.GridSplitterLeft.Visibility = Visibility.Collapsed;
                    MainWindow.LeftDock.Width = GridLength.Auto;
                    DockingEnabled = true;
                    DragMove();
                    Height = DefaultHeight;
                }
            }
        }

        void DockPanelLeft()
        {
            if (CanDockLeft)
            {
                // Content is cleared first because a WPF element can have only one logical parent,
                // and MainGrid must leave the window before joining CenterGrid.
                Content = null;
                MainWindow.CenterGrid.Children.Add(MainGrid);
                MainWindow.GridSplitterLeft.Visibility = Visibility.Visible;
                // The left column takes the window's current width so the docked panel keeps its
                // size. The window is collapsed rather than closed so it can take the grid back
                // when undocked.
                MainWindow.LeftDock.Width = new GridLength(Width);
                Grid.SetColumn(MainGrid, 0);

                IsDockedLeft = true;
                MainGrid.Background = Dye.FunctionPanelBackground;
                Visibility = Visibility.Collapsed;
                CanDockLeft = false;
            }
        }

        /// <summary>
        /// Backed by Settings.Default.FPDockLeft, so the dock state carries over to the next window
        /// created.
        /// </summary>
        public bool IsDockedLeft { get =>Settings.Default.FPDockLeft; set => Settings.Default.FPDockLeft = value; }
        bool DockLeftOnOpen = false;
        /// <summary>
        /// Set by LocationChanged when inside the dock zone and by Activated; DockPanelLeft needs
        /// it and then clears it.
        /// </summary>
        public bool CanDockLeft = false;
        public bool DockingEnabled = true;
        bool ArrayColumnsPanelVisibility=false;
        bool ArrayRowsPanelVisibility = false;
        bool ArraySortingPanelVisibility = false;
        bool SpecialPanelVisibility = false;
        bool TonePanelVisibility = false;
        bool StatisticsPanelVisibility = false;
    }
}
