/*
 * Toolbar tray that edits the formatting of one RedTextBox and moves that box between container
 * boxes. The constructor binds the box, fills the font-name and font-size combos, and subscribes
 * to the editor's change events, so toggle buttons and combos follow the formatting at the caret
 * while button clicks call the matching editor method and usually give focus back to the editor.
 * The three colour buttons share the main window's colour picker panel: each click sets
 * ActualColorMode and attaches its own PickColorChanged handler, and the Terminated handler
 * detaches them. Anchoring waits for the next Box.ActualBoxChanged while the anchor button
 * flashes, then reparents the text box into the chosen box and shifts its frame offsets. Tooltips
 * are rebuilt in German or English whenever the main window finishes a region change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using RedColorPicker;
using TelvoVio;
using Tools = Alravio.Tools;
using WPF.Controls;
using RedTextBox = Alravio.RedTextBox;

namespace AlraVio
{
    public partial class EditToolBox : RedToolBarTray, IDisposable
    {
        /// <summary>
        /// Backing field for IsAnchored; the property setter also repaints BtnAnchor to match.
        /// </summary>
        private bool _IsAnchored = false;
        /// <summary>
        /// Range captured from the editor's selection on every selection change and when the font
        /// or back colour button opens the picker; it is read to preload the picker with the
        /// selection's current colour.
        /// </summary>
        TextRange SelectedRange;
        /// <summary>
        /// Main window reference taken from Global.window when the instance is created.
        /// </summary>
        private MainWindow mw = Global.window;
        /// <summary>
        /// System font families sorted by FontNameComparer; the combo items are added in this same
        /// order, so an index into this list is also an index into ComboBoxFontName.
        /// </summary>
        private List<FontFamily> fontList = null;
        /// <summary>
        /// Cleared while Edit_CurrentFontNameChanged moves the combo to the editor's font, so the
        /// SelectionChanged that follows does not write that font back as the typing font and
        /// global default when nothing is selected.
        /// </summary>
        private bool ComboSelectionEnabled = true;
        /// <summary>
        /// Same guard as ComboSelectionEnabled, for the font-size combo during
        /// Edit_CurrentFontSizeChanged.
        /// </summary>
        private bool ComboFontSizeSelectionEnabled = true;

        /// <summary>
        /// Which colour the shared picker is editing: text foreground, text highlight, or the whole
        /// editor background.
        /// </summary>
        private enum ColorMode
        {
            Font,
            Back,
            TextBox
        }

        /// <summary>
        /// Set by each colour button; Edit_ColorSelectionChanged reads it to decide which colour of
        /// a new selection to show in the picker.
        /// </summary>
        private ColorMode ActualColorMode = ColorMode.Font;

        #region Init

        /// <summary>
        /// Loads only the XAML; no editBox is bound, so any handler that touches editBox needs the
        /// other constructor.
        /// </summary>
        public EditToolBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the toolbar to one text box; editBox must be assigned first because both combo
        /// initialisers and the following subscriptions use editBox.edit.
        /// </summary>
        public EditToolBox(RedTextBox eb)
            : this()
        {
            editBox = eb;

            // The name combo must be filled before the editor can report a font name, since
            // Edit_CurrentFontNameChanged indexes into fontList.
            InitFontNameCombo();
            InitFontSizeCombo();

            // Keeps toolbar clicks from stealing the editor's selection; see
            // EditToolBar_PreviewMouseDown.
            PreviewMouseDown += EditToolBar_PreviewMouseDown;
            editBox.edit.TextFontWeightChanged += Edit_TextFontWeightChanged;
            editBox.edit.ItalicStyleChanged += Edit_TextFontStyleChanged;
            editBox.edit.CurrentTextDecorationChanged += Edit_TextDecorationChanged;
            // The selection hook keeps an open colour picker in step with whatever text is
            // selected next.
            editBox.edit.SelectionChanged += Edit_ColorSelectionChanged;
            editBox.edit.TextBaselineAlignmentChanged += Edit_BaselineAlignmentChanged;
            editBox.edit.TextAlignChanged += Edit_TextAlignChanged;

            // Applies tooltips once for the current region before subscribing, so they exist
            // before any region change is reported.
            MainWindow_ToolTipRegionChanged(new ToolTipRegionChangedEventArgs()
            {
                Region = MainWindow.ToolTipRegion
            });

            MainWindow.ToolTipRegionChangeFinished += MainWindow_ToolTipRegionChanged;

            // Reports the current shareware flag to WPF.Controls.Version with this toolbar as
            // sender.
            WPF.Controls.Version.OnVersionChanged(this, new WPF.Controls.Version.VersionChangedEventArgs() { IsShareware = Global.IsShareware });
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Makes repeated Dispose calls return early.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Detaches this toolbar's PreviewMouseDown and the static ToolTipRegionChangeFinished
        /// handler; a subscription on a static event keeps the subscriber reachable for as long as
        /// it stays attached.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;

            PreviewMouseDown -= EditToolBar_PreviewMouseDown;
            MainWindow.ToolTipRegionChangeFinished -= MainWindow_ToolTipRegionChanged;

            disposed = true;
        }

        #endregion
        #region Handle EditBox

        /// <summary>
        /// The text box this toolbar formats and moves; set only by the constructor that takes a
        /// RedTextBox.
        /// </summary>
        RedTextBox editBox { get; set; }

        #endregion

        // This is to ensure clicking a button does not destroy the selection.
        void EditToolBar_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The press is swallowed only while the box has focus; when it is not focused the
            // press routes as usual.
            if (editBox.IsFocused)
            {
                e.Handled = true;
            }
        }

        #region Button operations

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // The close button frees the text box through RedTextBox.FreeBox.
            editBox.FreeBox();
        }

        private void BtnBringToFront_Click(object sender, RoutedEventArgs e)
        {
            // Z-order changes are delegated to the static Box helpers with the edited box as
            // target.
            Box.BringToFront(editBox);
        }

        private void BtnSendToBack_Click(object sender, RoutedEventArgs e)
        {
            Box.SendToBack(editBox);
        }

        /// <summary>
        /// The setter only records the state and paints the anchor button; the actual reparenting
        /// is done by BtnAnchor_Click and Box_ActualBoxChanged.
        /// </summary>
        public bool IsAnchored
        {
            get { return _IsAnchored; }
            set
            {
                _IsAnchored = value;
                if (value)
                {
                    BtnAnchor.Background = MediaDye.CheckedBtnBackground;
                }
                else
                {
                    BtnAnchor.Background = Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// Marks the toolbar as anchored and paints the button checked, without moving editBox.
        /// </summary>
        public void SetAnchorState()
        {
            IsAnchored = true;
            BtnAnchor.Background = MediaDye.CheckedBtnBackground;
        }

        /// <summary>
        /// Toggles anchoring: an anchored box is detached onto the worksheet at once, while an
        /// unanchored one enters pick mode until the user selects a target box.
        /// </summary>
        private void BtnAnchor_Click(object sender, RoutedEventArgs e)
        {
            if (IsAnchored)
            {
                // While anchored the parent is taken to be a Box; the frame is shifted by the
                // parent's offset, e.g. a child at 10,20 in a box at 100,50 lands at 110,70.
                Box b = editBox.Parent as Box;
                b.Children.Remove(editBox);
                editBox.FrameLeft += b.FrameLeft;
                editBox.FrameTop += b.FrameTop;
                Box.Worksheet.Children.Add(editBox);
                BtnAnchor.Background = Brushes.Transparent;
                IsAnchored = false;
            }
            else
            {
                // Removing before adding leaves a single subscription even if the button is
                // clicked again during a flash.
                Box.ActualBoxChanged -= Box_ActualBoxChanged;
                Box.ActualBoxChanged += Box_ActualBoxChanged;
                // The flash marks pick mode and lasts until a box is chosen or its ten-second run
                // ends.
                StartFlash();
            }
        }

        /// <summary>
        /// The sender is the newly active box; a valid pick moves editBox into it, converting its
        /// frame offsets into that box's coordinates.
        /// </summary>
        void Box_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            // Selecting no box or the worksheet itself skips the anchoring and only stops the pick
            // below. The flash runs on until its own Completed.
            if (sender != null && sender != Box.Worksheet)
            {
                Box b = sender as Box;

                // Rejects editBox itself and any box IsChild reports for it, since moving into one
                // of those would make the box its own ancestor.
                if (!editBox.IsChild(b) && (b != editBox))
                {
                    // The frame is shifted by the target's offset, e.g. a box at 110,70 dropped
                    // into a box at 100,50 ends at 10,20 relative to it.
                    Box d = editBox.Parent as Box;
                    d.Children.Remove(editBox);
                    editBox.FrameLeft -= b.FrameLeft;
                    editBox.FrameTop -= b.FrameTop;
                    b.Children.Add(editBox);
                    IsAnchored = true;
                }
                else
                {
                    // This early return skips the unsubscribe at the end, so pick mode stays
                    // active and the user can still choose another box while the flash runs.
                    MainWindow.StatusText = "Circular reference";
                    Console.Beep();
                    return;
                }
                // Completed is detached first so FlashAnimation_Completed cannot later paint the
                // button transparent after it is set to the checked colour below.
                FlashAnimation.Completed -= FlashAnimation_Completed;
                FlashAnimation.BeginAnimation(SolidColorBrush.ColorProperty, null);
                BtnAnchor.Background = MediaDye.CheckedBtnBackground;
            }
            // Ends pick mode after any pick that was not rejected, including no box or the
            // worksheet.
            Box.ActualBoxChanged -= Box_ActualBoxChanged;
        }

        /// <summary>
        /// Animation of the anchor button's colour; a new one is built on each StartFlash.
        /// </summary>
        ColorAnimation FlashAnimation { get; set; }

        public object ButtonAlignCenter { get; private set; }

        /// <summary>
        /// Builds a pulse from the checked colour to the same colour with its alpha channel
        /// removed. Subtracting FromArgb(255,0,0,0) takes 255 off alpha only, so a fully opaque
        /// checked colour fades to alpha 0. Each leg lasts 250 ms and AutoReverse doubles that to a
        /// 500 ms cycle, so the ten-second repeat gives about 20 pulses.
        /// </summary>
        private void StartFlash()
        {
            Color GreyTransparent = Color.Subtract(MediaDye.CheckedBtnColor, Color.FromArgb(255, 0, 0, 0));
            FlashAnimation = new ColorAnimation(MediaDye.CheckedBtnColor,
                    // to
                    GreyTransparent,
                    // over
                    new Duration(TimeSpan.FromMilliseconds(250)));
            FlashAnimation.RepeatBehavior = new RepeatBehavior(TimeSpan.FromSeconds(10));  // 10 seconds at most...
            FlashAnimation.AutoReverse = true;
            FlashAnimation.Completed += FlashAnimation_Completed;
            // A new SolidColorBrush is assigned because a frozen brush such as Brushes.Transparent
            // cannot be animated.
            BtnAnchor.Background = new SolidColorBrush();
            BtnAnchor.Background.BeginAnimation(SolidColorBrush.ColorProperty, FlashAnimation);
        }

        /// <summary>
        /// Runs when the ten seconds are over without a pick: clears the button and leaves pick
        /// mode, so later box selections no longer anchor this box.
        /// </summary>
        void FlashAnimation_Completed(object sender, EventArgs e)
        {
            BtnAnchor.Background = Brushes.Transparent;
            Box.ActualBoxChanged -= Box_ActualBoxChanged;
        }

        private void BtnUndo_Click(object sender, RoutedEventArgs e)
        {
            // Undo and redo are delegated to the editor's own history.
            editBox.edit.Undo();
        }

        private void BtnRedo_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.Redo();
        }

        #endregion

        #region Text Editor tools
        #region ComboBoxRedFontName

        /// <summary>
        /// Lists every system font as a StackPanel of the name beside a sample drawn in that font;
        /// the panel's Tag keeps the name string that the selection handler applies.
        /// </summary>
        private void InitFontNameCombo()
        {
            fontList = new List<FontFamily>(Fonts.SystemFontFamilies);
            fontList.Sort(new FontNameComparer());

            foreach (FontFamily font in fontList)
            {
                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Horizontal;
                sp.Height = 22;
                TextBlock tbName = new TextBlock();
                tbName.Width = 120;
                tbName.Height = 22;
                tbName.Text = font.ToString();

                TextBlock tbSample = new TextBlock();
                tbSample.Width = 120;
                tbSample.Height = 22;
                tbSample.Text = "ABC abc 123";
                tbSample.FontFamily = font;

                sp.Children.Add(tbName);
                sp.Children.Add(tbSample);

                ComboBoxFontName.Items.Add(sp);

                // The handlers read the font name back from Tag rather than from the child
                // TextBlock.
                sp.Tag = font.ToString();
            }

            // Subscribed only after the items exist, so a reported font name can be mapped to a
            // combo index.
            editBox.edit.CurrentFontNameChanged += Edit_CurrentFontNameChanged;
        }

        /// <summary>
        /// The editor reports its font name in PropertyName; if no family in fontList equals the
        /// one built from it, IndexOf gives -1, the combo shows no selection and
        /// ComboFontName_SelectionChanged returns on the null item.
        /// </summary>
        private void Edit_CurrentFontNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ComboSelectionEnabled = false;
            ComboBoxFontName.SelectedIndex = fontList.IndexOf(new FontFamily(e.PropertyName));
            ComboSelectionEnabled = true;
        }

        /// <summary>
        /// With selected text the chosen font is applied to that text whatever the guard flag says;
        /// with no selection it becomes the typing font and the global default, but only when the
        /// change did not come from Edit_CurrentFontNameChanged.
        /// </summary>
        private void ComboFontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((e.OriginalSource as ComboBox).SelectedItem == null) return;
            TextSelection sel = editBox.edit.Selection;
            if (sel != null && !sel.IsEmpty)
            {
                editBox.edit.SelectionFontName = ((StackPanel)(e.OriginalSource as ComboBox).SelectedItem).Tag as string;
            }
            else
            {
                if (ComboSelectionEnabled)
                {
                    string FontName = ((StackPanel)(e.OriginalSource as ComboBox).SelectedItem).Tag as string;
                    // Storing the name in Global.textFontFamily makes it the program-wide default
                    // as well as this editor's typing font.
                    Global.textFontFamily = FontName;
                    editBox.edit.CurrentFontName = FontName;
                    editBox.edit.IsFontChanged = true;
                }
            }
        }

        #endregion

        #region ComboBoxFontSize

        private void InitFontSizeCombo()
        {
            ComboBoxFontSize.Items.Add("8");
            ComboBoxFontSize.Items.Add("9");
            ComboBoxFontSize.Items.Add("10");
            ComboBoxFontSize.Items.Add("11");
            ComboBoxFontSize.Items.Add("12");
            ComboBoxFontSize.Items.Add("14");
            ComboBoxFontSize.Items.Add("16");
            ComboBoxFontSize.Items.Add("18");
            ComboBoxFontSize.Items.Add("20");
            ComboBoxFontSize.Items.Add("22");
            ComboBoxFontSize.Items.Add("24");
            ComboBoxFontSize.Items.Add("26");
            ComboBoxFontSize.Items.Add("28");
            ComboBoxFontSize.Items.Add("32");
            ComboBoxFontSize.Items.Add("36");
            ComboBoxFontSize.Items.Add("40");
            ComboBoxFontSize.Items.Add("48");
            ComboBoxFontSize.Items.Add("56");
            ComboBoxFontSize.Items.Add("64");
            ComboBoxFontSize.Items.Add("72");
            ComboBoxFontSize.Items.Add("80");


            // Subscribed after the list exists so the editor's size reports can be shown in the
            // combo.
            editBox.edit.CurrentFontSizeChanged += Edit_CurrentFontSizeChanged;
        }

        /// <summary>
        /// Sets Text rather than an index, so a size the list does not hold, such as 13, is still
        /// displayed.
        /// </summary>
        private void Edit_CurrentFontSizeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ComboFontSizeSelectionEnabled = false;
            ComboBoxFontSize.Text = e.PropertyName;
            ComboFontSizeSelectionEnabled = true;
        }

        /// <summary>
        /// Mirrors the font-name handler: selected text gets the size directly, otherwise the size
        /// becomes the typing size unless Edit_CurrentFontSizeChanged is the source.
        /// </summary>
        private void ComboBoxFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((e.OriginalSource as ComboBox).SelectedValue == null) return;

            TextSelection sel = editBox.edit.Selection;
            if (sel != null && !sel.IsEmpty)
            {
                editBox.edit.SelectionFontSize = Convert.ToDouble((e.OriginalSource as ComboBox).SelectedValue);
            }
            else
            {
                if (ComboFontSizeSelectionEnabled)
                {
                    double size = Convert.ToDouble((e.OriginalSource as ComboBox).SelectedValue);
                    editBox.edit.CurrentFontSize = size;
                    editBox.edit.IsFontChanged = true;
                }
            }

        }

        #endregion

        #region Grow/Shrink

        private void ButtonFontGrow_Click(object sender, RoutedEventArgs e)
        {
            // ShiftFontSize is passed false for growing and true for shrinking, as the two buttons
            // use it.
            editBox.edit.ShiftFontSize(false);
        }

        private void ButtonFontShrink_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.ShiftFontSize(true);
        }

        private void Edit_TextFontStyleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The editor reports the style as a string; only "Italic" checks the button.
            BtnStyleItalic.IsChecked = (e.PropertyName == "Italic");
        }

        private void ButtonItalic_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.ToggleItalicStyle();
            // Focus goes back to the editor so typing continues at the caret with the new style.
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        private void Edit_TextFontWeightChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // "SemiBold" drives the bold button and "Thin" the thin button; any other weight name
            // leaves both unchecked.
            BtnStyleBold.IsChecked = (e.PropertyName == "SemiBold");
            BtnStyleThin.IsChecked = (e.PropertyName == "Thin");
        }

        private void ButtonBold_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.ToggleFontWeightBold();
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        private void ButtonThin_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.ToggleFontWeightThin();
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        #endregion

        #region Under/Über/Strike
        private void Edit_TextDecorationChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // At most one decoration button is checked; the names must match the editor's strings
            // exactly, including "OverLine".
            BtnStyleUnderline.IsChecked = (e.PropertyName == "Underline");
            BtnStyleStrikeThrough.IsChecked = (e.PropertyName == "Strikethrough");
            BtnStyleOverline.IsChecked = (e.PropertyName == "OverLine");
        }

        private void ButtonUnderline_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.ToggleTextDecorationUnderline();
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        private void ButtonStrikethrough_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.ToggleStrikethrough();
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        private void ButtonOverline_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.ToggleOverline();
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        #endregion

        #region Colors

        /// <summary>
        /// Expects PropertyName as "#AARRGGBB" and parses each pair as hex, e.g. "#FF3366CC" gives
        /// A 255, R 51, G 102, B 204, which becomes the picker's preview colour; a string shorter
        /// than nine characters makes Substring throw.
        /// </summary>
        private void Edit_CurrentColorBrushChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (MainWindow.ColorPickPanel != null)
            {
                string colour = e.PropertyName;
                int A = Convert.ToInt16(colour.Substring(1, 2), 16);
                int R = Convert.ToInt16(colour.Substring(3, 2), 16);
                int G = Convert.ToInt16(colour.Substring(5, 2), 16);
                int B = Convert.ToInt16(colour.Substring(7, 2), 16);
                MainWindow.ColorPickPanel.PreColor = Color.FromArgb((byte)A, (byte)R, (byte)G, (byte)B);
            }
        }

        /// <summary>
        /// On each selection change, while the picker panel exists and the selection is not empty,
        /// shows the colour of the current mode in the picker. A mixed selection returns
        /// DependencyProperty.UnsetValue from GetPropertyValue, which is not a Brush, so black or
        /// transparent is used instead.
        /// </summary>
        private void Edit_ColorSelectionChanged(object sender, RoutedEventArgs e)
        {
            SelectedRange = new TextRange(editBox.edit.Selection.Start, editBox.edit.Selection.End);
            if (!SelectedRange.IsEmpty)
            {
                if (MainWindow.ColorPickPanel != null)
                {
                    object GetColor = null;
                    if (SelectedRange != null && !SelectedRange.IsEmpty)
                    {
                        switch (ActualColorMode)
                        {
                            case ColorMode.Font:
                                GetColor = SelectedRange.GetPropertyValue(TextElement.ForegroundProperty);
                                if (!(GetColor is Brush)) GetColor = Brushes.Black;
                                break;
                            case ColorMode.Back:
                                GetColor = SelectedRange.GetPropertyValue(TextElement.BackgroundProperty);
                                if (!(GetColor is Brush)) GetColor = Brushes.Transparent;
                                break;
                            case ColorMode.TextBox:
                                // In TextBox mode the selection is irrelevant; the editor's own
                                // background is read.
                                GetColor = editBox.edit.Background;
                                if (!(GetColor is Brush)) GetColor = Brushes.Transparent;
                                break;
                        }
                    }
                    MainWindow.ColorPickPanel.PreColor = (GetColor as SolidColorBrush).Color;
                }
            }
        }

        /// <summary>
        /// Closing the picker terminates it; this toolbar's subscriptions are removed in
        /// ColorPickPanel_Terminated.
        /// </summary>
        private void ColorPick_Closed(object sender, ColorPickerEventArgs e)
        {
            MainWindow.ColorPickPanel.Terminate();
        }

        /// <summary>
        /// Removes all three PickColorChanged handlers whichever button opened the picker; removing
        /// a handler that was never added has no effect.
        /// </summary>
        private void ColorPickPanel_Terminated(object sender, ColorPickerEventArgs e)
        {
            MainWindow.ColorPickPanel.PickColorChanged -= FontColor_PickColorChanged;
            MainWindow.ColorPickPanel.PickColorChanged -= BGroundColorPicker_PickColorChanged;
            MainWindow.ColorPickPanel.PickColorChanged -= FontBackColor_PickColorChanged;
            editBox.edit.CurrentForegroundChanged -= Edit_CurrentColorBrushChanged;
            MainWindow.ColorPickPanel.Closed -= ColorPick_Closed;
            ResetCheckMarks();
        }

        /// <summary>
        /// Unchecks the three colour buttons so the caller can check just its own, then returns
        /// focus to the editor.
        /// </summary>
        private void ResetCheckMarks()
        {
            BtnFontColor.IsChecked = false;
            BtnBackColor.IsChecked = false;
            BtnBackgroundColor.IsChecked = false;
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        #region Font Color

        /// <summary>
        /// InitColorPicker must run first because ColorPickPanel is used right after; the picker is
        /// then preloaded with the selection's foreground, black when it has no single brush.
        /// </summary>
        private void ButtonFontColor_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.InitColorPicker();
            ActualColorMode = ColorMode.Font;
            MainWindow.ColorPickPanel.Terminated += ColorPickPanel_Terminated;
            editBox.edit.CurrentForegroundChanged += Edit_CurrentColorBrushChanged;
            MainWindow.ColorPickPanel.Closed += ColorPick_Closed;
            MainWindow.ColorPickPanel.PickColorChanged += FontColor_PickColorChanged;
            ResetCheckMarks();
            BtnFontColor.IsChecked = true;
            MainWindow.ColorPickPanel.Title = "Font colour";
            TextSelection sel = editBox.edit.Selection;

            if (sel != null)
            {
                SelectedRange = new TextRange(sel.Start, sel.End);
                object GetColor = SelectedRange.GetPropertyValue(TextElement.ForegroundProperty);
                if (!(GetColor is Brush)) GetColor = Brushes.Black;
                MainWindow.ColorPickPanel.PreColor = (GetColor as SolidColorBrush).Color;
            }

        }

        /// <summary>
        /// Each picked colour is applied to the selected text at once through SetForeground.
        /// </summary>
        private void FontColor_PickColorChanged(object sender, ColorPickerEventArgs e)
        {
            editBox.edit.SetForeground((sender as ColorPicker).PickColor);
        }

        #endregion

        #region Back Color
        /// <summary>
        /// Unlike the other colour buttons, nothing is set up when the editor has no selection
        /// object.
        /// </summary>
        private void buttonFontBackColor_Click(object sender, RoutedEventArgs e)
        {
            TextSelection sel = editBox.edit.Selection;

            if (sel != null)
            {
                MainWindow.InitColorPicker();
                ActualColorMode = ColorMode.Back;
                MainWindow.ColorPickPanel.Terminated += ColorPickPanel_Terminated;
                editBox.edit.CurrentBackgroundChanged += Edit_CurrentColorBrushChanged;
                MainWindow.ColorPickPanel.Closed += ColorPick_Closed;
                MainWindow.ColorPickPanel.PickColorChanged += FontBackColor_PickColorChanged;
                ResetCheckMarks();
                BtnBackColor.IsChecked = true;
                MainWindow.ColorPickPanel.Title = "Font back colour";
                SelectedRange = new TextRange(sel.Start, sel.End);
                object GetColor = SelectedRange.GetPropertyValue(TextElement.BackgroundProperty);
                if (!(GetColor is Brush)) GetColor = Brushes.Transparent;
                MainWindow.ColorPickPanel.PreColor = (GetColor as SolidColorBrush).Color;
            }
        }

        /// <summary>
        /// Each picked colour is applied as the selected text's highlight through SetBackground.
        /// </summary>
        private void FontBackColor_PickColorChanged(object sender, ColorPickerEventArgs e)
        {
            editBox.edit.SetBackground((sender as ColorPicker).PickColor);
        }

        #endregion

        #region TextBox back color

        /// <summary>
        /// Edits the whole editor's background, so no text range is read and no editor colour event
        /// is hooked.
        /// </summary>
        private void ButtonBackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.InitColorPicker();
            ActualColorMode = ColorMode.TextBox;
            MainWindow.ColorPickPanel.Terminated += ColorPickPanel_Terminated;
            MainWindow.ColorPickPanel.Closed += ColorPick_Closed;
            MainWindow.ColorPickPanel.PickColorChanged += BGroundColorPicker_PickColorChanged;
            ResetCheckMarks();
            BtnBackgroundColor.IsChecked = true;
            MainWindow.ColorPickPanel.Title = "Box back colour";
            object GetColor = editBox.edit.Background;
            if (!(GetColor is Brush)) GetColor = Brushes.Transparent;
            MainWindow.ColorPickPanel.PreColor = (GetColor as SolidColorBrush).Color;
        }

        private void BGroundColorPicker_PickColorChanged(object sender, ColorPickerEventArgs e)
        {
            // Takes the colour from the event args and replaces the editor's background brush with
            // a new one.
            editBox.edit.Background = new SolidColorBrush(e.color);
        }

        #endregion
        #endregion

        #region Sub/Super

        private void ButtonSuperScript_Click(object sender, RoutedEventArgs e)
        {
            // Sub- and superscript toggles return focus to the editor like the other style
            // buttons.
            editBox.edit.ToggleSuperScript();
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        private void Edit_BaselineAlignmentChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // "Top" checks the superscript button and "Subscript" the subscript button; other
            // baseline values uncheck both.
            BtnSuperscript.IsChecked = (e.PropertyName == "Top");
            BtnSubscript.IsChecked = (e.PropertyName == "Subscript");
        }

        private void ButtonSubscript_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.ToggleSubScript();
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        #endregion

        #region Align

        private void ButtonAlignLeft_Click(object sender, RoutedEventArgs e)
        {
            // Alignment goes through SetTextAlign; the buttons' checked state is set later by
            // Edit_TextAlignChanged.
            editBox.edit.SetTextAlign(TextAlignment.Left);
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        private void ButtonAlignCenter_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.SetTextAlign(TextAlignment.Center);
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        private void ButtonAlignRight_Click(object sender, RoutedEventArgs e)
        {
            editBox.edit.SetTextAlign(TextAlignment.Right);
            if (editBox.edit.Focusable) editBox.edit.Focus();
        }

        private void Edit_TextAlignChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Exactly one align button is checked when the editor reports "Left", "Center" or
            // "Right"; any other value clears all three.
            BtnAlignRight.IsChecked = (e.PropertyName == "Right");
            BtnAlignLeft.IsChecked = (e.PropertyName == "Left");
            BtnAlignCenter.IsChecked = (e.PropertyName == "Center");
        }
        #endregion

        private void buttonSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Select all works on the editor's whole document.
            editBox.edit.SelectAll();
        }
        #endregion

        /// <summary>
        /// Rebuilds every tooltip from scratch: "German" gives German descriptions and any other
        /// region gets English ones. The first four use shared ToolTips descriptions in both cases,
        /// and the titles stay English throughout.
        /// </summary>
        private void MainWindow_ToolTipRegionChanged(ToolTipRegionChangedEventArgs e)
        {

            BtnClose.ToolTip = new RedToolTip() { Title = "Close", Description = ToolTips.BoxCloseToolTip.Description };
            BtnBringToFront.ToolTip = new RedToolTip() { Title = "Bring to Front", Description = ToolTips.BoxBringToFrontToolTip.Description };
            BtnSendToBack.ToolTip = new RedToolTip() { Title = "Send to back", Description = ToolTips.BoxSendToBackToolTip.Description };
            BtnAnchor.ToolTip = new RedToolTip() { Title = "Anchor", Description = ToolTips.AnchorDescription };

            if (e.Region == "German")
            {
                BtnUndo.ToolTip = new RedToolTip() { Title = "Undo", Description = "Macht die letzte Aktion in der Textbox rückgängig" };
                BtnRedo.ToolTip = new RedToolTip() { Title = "Redo", Description = "Wiederholt die letzte Aktion in der Textbox" };

                ComboBoxFontName.ToolTip = new RedToolTip() { Title = "Font Name", Description = "Ändern des Zeichensatz" };
                ComboBoxFontSize.ToolTip = new RedToolTip() { Title = "Font Size", Description = "Ändern der Schriftgröße" };
                BtnGrowFont.ToolTip = new RedToolTip() { Title = "Grow font", Description = "Vergrößert die selktierten Zeichen" };
                BtnShrinkFont.ToolTip = new RedToolTip() { Title = "Shrink font", Description = "Verkleinert die selktierten Zeichen" };

                BtnStyleBold.ToolTip = new RedToolTip() { Title = "Bold", Description = "Umschalten der Fettschrift" };
                BtnStyleItalic.ToolTip = new RedToolTip() { Title = "Italic", Description = "Umschalten der Kursivschrift" };
                BtnStyleThin.ToolTip = new RedToolTip() { Title = "Thin", Description = "Umschalten auf dünne Schrift", FooterTitle = "Wird nur bei einigen Zeichensätzen unterstützt", FooterDescription = "Z.B.: Segoe UT" };
                BtnStyleUnderline.ToolTip = new RedToolTip() { Title = "Underline", Description = "Unterstreicht den Text" };
                BtnStyleStrikeThrough.ToolTip = new RedToolTip() { Title = "Strike through", Description = "Streicht den Text durch" };
                BtnStyleOverline.ToolTip = new RedToolTip() { Title = "Overline", Description = "Zieht eine Linie über den Text" };

                BtnFontColor.ToolTip = new RedToolTip() { Title = "Text colour", Description = "Ändert die Textfarbe" };
                BtnBackColor.ToolTip = new RedToolTip() { Title = "Text highlight colour", Description = "Markiert den Texthintergrund in einer anderen Farbe" };

                BtnSuperscript.ToolTip = new RedToolTip() { Title = "Superscript", Description = "Schreibt den Text kleiner und höher als normalen Text" };
                BtnSubscript.ToolTip = new RedToolTip() { Title = "Subscript", Description = "Schreibt den Text kleiner und tiefer als normalen Text" };

                BtnAlignLeft.ToolTip = new RedToolTip() { Title = "Align text left", Description = "Text wird links positioniert" };
                BtnAlignCenter.ToolTip = new RedToolTip() { Title = "Centre", Description = "Text wird zentriert" };
                BtnAlignRight.ToolTip = new RedToolTip() { Title = "Align text right", Description = "Text wird rechts positioniert" };
                BtnSelectAll.ToolTip = new RedToolTip() { Title = "Select all", Description = "Gesamten Text selektieren" };
            }
            else
            {
                BtnUndo.ToolTip = new RedToolTip() { Title = "Undo", Description = "Reverses the last text box action" };
                BtnRedo.ToolTip = new RedToolTip() { Title = "Redo", Description = "Repeats the last text box action" };

                ComboBoxFontName.ToolTip = new RedToolTip() { Title = "Font name", Description = "Change the font name" };
                ComboBoxFontSize.ToolTip = new RedToolTip() { Title = "Font size", Description = "Change the font size" };
                BtnGrowFont.ToolTip = new RedToolTip() { Title = "Grow font", Description = "Increase the font size" };
                BtnShrinkFont.ToolTip = new RedToolTip() { Title = "Shrink font", Description = "Reduce the font size" };

                BtnStyleBold.ToolTip = new RedToolTip() { Title = "Bold", Description = "Change to a heavier font" };
                BtnStyleItalic.ToolTip = new RedToolTip() { Title = "Italic", Description = "Change to an italic font" };
                BtnStyleThin.ToolTip = new RedToolTip() { Title = "Thin", Description = "Change to a thinner font", FooterTitle = "Supported only for some fonts", FooterDescription = "Example: Segoe UT" };
                BtnStyleUnderline.ToolTip = new RedToolTip() { Title = "Underline", Description = "Draw a line below the text" };
                BtnStyleStrikeThrough.ToolTip = new RedToolTip() { Title = "Strike through", Description = "Draw a line through the text" };
                BtnStyleOverline.ToolTip = new RedToolTip() { Title = "Overline", Description = "Draw a line above the text" };

                BtnFontColor.ToolTip = new RedToolTip() { Title = "Text colour", Description = "Change the text colour" };
                BtnBackColor.ToolTip = new RedToolTip() { Title = "Text highlight colour", Description = "Make text look like it was market with a highlighter pen" };

                BtnSuperscript.ToolTip = new RedToolTip() { Title = "Superscript", Description = "Draw the text smaller an higher than regular text" };
                BtnSubscript.ToolTip = new RedToolTip() { Title = "Subscript", Description = "Draw the text smaller and lower than regular text" };

                BtnAlignLeft.ToolTip = new RedToolTip() { Title = "Align text left", Description = "Align text to the left" };
                BtnAlignCenter.ToolTip = new RedToolTip() { Title = "Centre", Description = "Centre text" };
                BtnAlignRight.ToolTip = new RedToolTip() { Title = "Align text right", Description = "Align text to the right" };
                BtnSelectAll.ToolTip = new RedToolTip() { Title = "Select all" };
            }
        }

        private void Help_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Forwards the clicked element and the mouse button that changed to
            // Tools.HelpComponentHandler.
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }

        private void ToolBarBox_MouseButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
    }
}
