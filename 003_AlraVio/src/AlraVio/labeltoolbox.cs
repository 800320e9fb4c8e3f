/*
 * Provides a ribbon-style toolbar tray bound to one LabelBoxWpf, which edits that label's content
 * (a referenced variable or plain text), font family and size, rotation, colours and transparency,
 * and moves it between a parent box and the worksheet. Toolbar controls write straight to the
 * label's properties. The public methods TextChanged, RotationChanged, FontFamilyChanged,
 * FontSizeChanged and TransparencyChanged work the other way and set the controls from the label,
 * with flags muting the combo handlers so a sync isn't written back. Anchoring is a two-step pick:
 * the anchor button arms a one-shot Box.ActualBoxChanged subscription and flashes for ten seconds,
 * and the next chosen box or the timeout ends it. Tool tip texts follow MainWindow's region and
 * are reapplied whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using System.Windows.Controls.Ribbon;

using WPF.Controls;
using TelvoVio;
using Tools = Alravio.Tools;
using RedTextBox = WPF.Controls.RedTextBox;

using System.ComponentModel;


namespace AlraVio
{
    /// <summary>
    /// Interaktionslogik für LabelToolBox.xaml
    /// </summary>
    /// 

    public partial class LabelToolBox : RedToolBarTray, IDisposable
    {

        /// <summary>
        /// Backing field for IsAnchored; SetAnchorColor reads it directly, so it recolours the
        /// button without going through the setter.
        /// </summary>
        private bool _IsAnchored;


        #region Cleanup

        /// <summary>
        /// Dispose only flips this flag, so a second call returns at once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// The label this toolbox edits; every handler reads it, and only the label constructor
        /// assigns it, so a toolbox built with the parameterless constructor has none.
        /// </summary>
        public LabelBoxWpf labelBox
        {
            get;
            set;
        }


        /// <summary>
        /// Marks the toolbox disposed; nothing else is released here.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
        }
        #endregion

        /// <summary>
        /// Loads the XAML so the named controls exist; the label constructor chains here first
        /// because everything it does touches those controls.
        /// </summary>
        public LabelToolBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// System font families in the same sorted order as CBFontName's items, so an index found
        /// in this list is also the combo index.
        /// </summary>
        List<System.Windows.Media.FontFamily> fontList = null;


       /// <summary>
       /// Order matters here: the tool tips are created before the region handler casts them, and
       /// that handler is called once with the current region before subscribing, so the texts
       /// exist from the start and follow later region changes.
       /// </summary>
       public LabelToolBox(LabelBoxWpf lb) :this()
        {
            labelBox = lb;
            // Set through the property so the anchor button shows the checked background from the
            // start.
            IsAnchored = true;

            BtnReference.Label = "Reference";

            InitFontNameComboBox();
            InitFontSizeComboBox();

            this.Background = Brushes.Transparent;

            InitToolTips();
            MainWindow_ToolTipRegionChanged(new ToolTipRegionChangedEventArgs { Region = MainWindow.ToolTipRegion });
            MainWindow.ToolTipRegionChangeFinished += new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
        }

        private void BtnHelp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Forwards the clicked control and the mouse button that was pressed to the shared
            // help handler.
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }


        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing is handed to the label itself; the toolbox does not remove anything on its
            // own.
            labelBox.FreeBox();
        }

        /// <summary>
        /// True while the label sits inside a box rather than on the worksheet; the setter keeps
        /// the anchor button's background in step, checked colour when true and transparent when
        /// false.
        /// </summary>
        public bool IsAnchored
        {
            get { return _IsAnchored; }
            set
            {
                _IsAnchored = value;

                if (value == true)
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
        /// Reapplies the anchor button's background from the stored state without changing the
        /// state, for when something else has replaced that brush.
        /// </summary>
        public void SetAnchorColor()
        {
            if (_IsAnchored == true)
            {
                BtnAnchor.Background = MediaDye.CheckedBtnBackground;
            }
            else
            {
                BtnAnchor.Background = Brushes.Transparent;
            }
        }


        /// <summary>
        /// Acts as a toggle: when anchored it detaches the label at once; when not anchored it only
        /// arms a pick and flashes, and the actual anchoring happens in Box_ActualBoxChanged.
        /// </summary>
        private void BtnAnchor_Click(object sender, RoutedEventArgs e)
        {
            if (IsAnchored == true)
            {
                Box box = labelBox.Parent as Box;

                box.Children.Remove(labelBox);

                // Converts the label's frame from coordinates inside the box to worksheet
                // coordinates by adding the box's offset: a label at 10 inside a box at 100 ends
                // at 110.
                labelBox.FrameLeft += box.FrameLeft;
                labelBox.FrameTop += box.FrameTop;

                Box.Worksheet.Children.Add(labelBox);

                BtnAnchor.Background = Brushes.Transparent;
                IsAnchored = false;
            }
            else
            {
                // Removing before adding keeps a single subscription when the button is clicked
                // again while a pick is armed, so one box choice runs the handler once.
                Box.ActualBoxChanged -= new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
                Box.ActualBoxChanged += new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
                // The flash shows that a pick is armed; when it completes after ten seconds it
                // disarms the pick if no box was chosen.
                StartFlash();
            }
        }


        /// <summary>
        /// Handles one pick armed by the anchor button: the next box made current becomes the
        /// label's parent. Choosing no box, the worksheet or any label ends the pick without
        /// moving anything.
        /// </summary>
        private void Box_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            // Only a real box other than the worksheet or a label can become the parent; every
            // other choice falls through to the unsubscribe at the end.
            if (sender != null && sender != Box.Worksheet && !(sender is LabelBoxWpf))
            {
                Box box = sender as Box;
                // A box nested inside this label, or the label itself, would make the label its
                // own ancestor, so that choice is refused.
                if (labelBox.IsChild(box) == false && box != labelBox)
                {
                    (labelBox.Parent as Box).Children.Remove(labelBox);
                    // Reverse of the detach: subtracting the new parent's offset turns worksheet
                    // position 110 in a box at 100 into 10 inside it.
                    labelBox.FrameLeft -= box.FrameLeft;
                    labelBox.FrameTop -= box.FrameTop;
                    box.Children.Add(labelBox);
                    IsAnchored = true;
                }
                else
                {
                    // Returns before the unsubscribe below, so the pick stays armed and the button
                    // keeps flashing until another box is chosen or the flash times out.
                    MainWindow.StatusText = "Circular reference";
                    Console.Beep();
                    return;
                }

                // Detaches the timeout handler and clears the animation before the button takes
                // the checked colour.
                FlashAnimation.Completed -= new EventHandler(FlashAnimation_Completed);
                FlashAnimation.BeginAnimation(SolidColorBrush.ColorProperty, null);

                BtnAnchor.Background = MediaDye.CheckedBtnBackground;
            }
            // Reached on success and for every non-box choice, which makes the pick one-shot.
            Box.ActualBoxChanged -= new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);

        }

        /// <summary>
        /// Kept so the pick handler can reach the running flash and detach its Completed handler.
        /// </summary>
        private ColorAnimation FlashAnimation
        {
            get;
            set;
        }


        private void StartFlash()
        {

            // Subtracting a colour whose only nonzero channel is a full alpha leaves red, green
            // and blue unchanged and lowers alpha by the full amount, so an opaque checked colour
            // fades to transparent.
            Color color = Color.Subtract(MediaDye.CheckedBtnColor, Color.FromArgb(255, 0, 0, 0));

            // 250 ms each way with AutoReverse makes a 500 ms blink; repeating over a 10 second
            // span gives 20 blinks before Completed fires.
            FlashAnimation = new ColorAnimation(MediaDye.CheckedBtnColor, color, new Duration(TimeSpan.FromMilliseconds(250)));
            FlashAnimation.RepeatBehavior = new RepeatBehavior(TimeSpan.FromSeconds(10));
            FlashAnimation.AutoReverse = true;
            FlashAnimation.Completed += new EventHandler(FlashAnimation_Completed);

            // Predefined brushes such as Brushes.Transparent are frozen and cannot be animated, so
            // a new brush carries the animation.
            BtnAnchor.Background = new SolidColorBrush();

            BtnAnchor.Background.BeginAnimation(SolidColorBrush.ColorProperty, FlashAnimation);
        }

        /// <summary>
        /// Timeout path: clears the button and disarms the pick when no box was chosen while the
        /// button flashed.
        /// </summary>
        private void FlashAnimation_Completed(object sender, EventArgs e)
        {

            BtnAnchor.Background = Brushes.Transparent;

            Box.ActualBoxChanged -= new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
        }

        /// <summary>
        /// Syncs from the label: in text mode the content box shows the plain text, otherwise the
        /// reference name, and the menu button names the mode.
        /// </summary>
        public void TextChanged(LabelChangedEventArgs e)
        {
            if (e.IsInfoText == true)
            {
                BtnReference.Label = "Text";
                TBContent.Text = e.Text;
            }
            else
            {
                BtnReference.Label = "Reference";
                TBContent.Text = e.ReferenceText;
            }
        }


        /// <summary>
        /// The button is set to reference mode even when no name was selected and LabelReference
        /// changed nothing.
        /// </summary>
        private void MIReference_Click(object sender, RoutedEventArgs e)
        {
            LabelReference(labelBox);
            BtnReference.Label = "Reference";
        }

        /// <summary>
        /// Copies the name selected in the current math box into the label as its reference and
        /// needs no toolbox state; nothing changes when there is no current math box or no selected
        /// name.
        /// </summary>
        public static void LabelReference(LabelBoxWpf lb)
        {
            MathBox mb = MathBox.ActualMathBox;

            if (mb != null)
            {
                // Buffer for the selected name; it is copied whole from index 0, so the label's
                // reference array must hold at least 64 elements or CopyTo throws.
                TChar[] txA = new TChar[64];

                if (mb.textGrid.GetSelectedName(ref txA) == true)
                {
                    txA.CopyTo(lb.reference, 0);
                    lb.referenceText = Tools.TxToUnicode(lb.reference);
                    // Braces mark a reference in the displayed text: a selected name x shows as
                    // {x}.
                    lb.Text = "{" + lb.referenceText + "}";
                    lb.Refresh();
                }
            }
        }


        private void MIText_Click(object sender, RoutedEventArgs e)
        {
            // Switches the label to plain-text mode and takes the content box text as it stands.
            labelBox.IsInfoText = true;
            labelBox.InfoText = TBContent.Text;
            BtnReference.Label = "Text";
        }

        private void BtnRotationApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Parsed with the shared ListTools culture; text that doesn't parse or overflows a
                // double throws, which is caught below, so the label keeps its angle and the
                // message is shown.
                double angle = Convert.ToDouble(TBRotationAngle.Text, ListTools.culture);
                labelBox.RotateAngle = angle;
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, "Invalid rotate angle");
            }
        }


        private void MIRotation_Click(object sender, RoutedEventArgs e)
        {
            // Picks the preset by menu item name and sets both the angle box and the label, so the
            // box shows the applied angle; an unknown name does nothing.
            switch ((sender as RibbonMenuItem).Name)
            {
                case "MIRotation90P":
                    TBRotationAngle.Text = "90";
                    labelBox.RotateAngle = 90;
                    break;

                case "MIRotation45P":
                    TBRotationAngle.Text = "45";
                    labelBox.RotateAngle = 45;
                    break;

                case "MIRotation0":
                    TBRotationAngle.Text = "0";
                    labelBox.RotateAngle = 0;
                    break;

                case "MIRotation45M":
                    TBRotationAngle.Text = "-45";
                    labelBox.RotateAngle = -45;
                    break;

                case "MIRotation90M":
                    TBRotationAngle.Text = "-90";
                    labelBox.RotateAngle = -90;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Syncs from the label: shows the new rotation in the angle box.
        /// </summary>
        public void RotationChanged(LabelChangedEventArgs e)
        {
            TBRotationAngle.Text = e.Rotation.ToString();
        }

        /// <summary>
        /// Highlights the focused text box, and LostFocus restores the combo background; the sender
        /// must be a RedTextBox.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as RedTextBox).Background = Brushes.Silver;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (sender as RedTextBox).Background = MediaDye.ComboBackground;
        }


        #region FontSize
        /// <summary>
        /// The selection handler is muted while the combo moves to the label's family, so this sync
        /// is not written back to the label; a name matching no listed family gives index -1, which
        /// clears the selection.
        /// </summary>
        public void FontFamilyChanged(string name)
        {
            ComboSelectionEnabled = false;
            CBFontName.SelectedIndex = fontList.IndexOf(new FontFamily(name));
            ComboSelectionEnabled = true;
        }

        void InitFontNameComboBox()
        {

            // Copied into a list so it can be sorted with FontNameComparer; the combo items below
            // are added in this sorted order.
            fontList = new List<System.Windows.Media.FontFamily>(System.Windows.Media.Fonts.SystemFontFamilies);
            fontList.Sort(new FontNameComparer());

            foreach (FontFamily family in fontList)
            {
                // Each entry pairs the family name with a sample line drawn in that family.
                StackPanel PanelSingle = new StackPanel();
                PanelSingle.Orientation = Orientation.Horizontal;
                PanelSingle.Height = 22;

                TextBlock tb = new TextBlock();
                tb.Width = 120;
                tb.Height = 22;
                tb.Text = family.ToString();

                TextBlock test = new TextBlock();
                test.Width = 120;
                tb.Height = 22;
                test.Text = "ABC abc 123";
                test.FontFamily = family;

                PanelSingle.Children.Add(tb);
                PanelSingle.Children.Add(test);

                CBFontName.Items.Add(PanelSingle);
                // The item is a panel, so the family name string is stored in Tag for the
                // selection handler to read.
                PanelSingle.Tag = family.ToString();
            }

            CBFontName.Width = 120;
            CBFontName.Height = 22;

            CBFontName.Focusable = false;
        }

        /// <summary>
        /// False only during FontFamilyChanged, muting the font name selection handler for
        /// programmatic changes.
        /// </summary>
        private bool ComboSelectionEnabled = true;

        /// <summary>
        /// User pick: reads the family name from the selected panel's Tag and applies it to the
        /// label.
        /// </summary>
        private void CBFontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboSelectionEnabled == true)
            {
                StackPanel sp = (StackPanel)(e.OriginalSource as ComboBox).SelectedItem;
                string s = (string)sp.Tag;

                labelBox.FontFamilyName = s;
            }
        }

        /// <summary>
        /// Sizes are added as strings, so SelectedValue is a string that the selection handler
        /// converts to a double.
        /// </summary>
        void InitFontSizeComboBox()
        {
            CBFontSize.Items.Add("8");
            CBFontSize.Items.Add("9");
            CBFontSize.Items.Add("10");
            CBFontSize.Items.Add("11");
            CBFontSize.Items.Add("12");
            CBFontSize.Items.Add("14");
            CBFontSize.Items.Add("16");
            CBFontSize.Items.Add("18");
            CBFontSize.Items.Add("20");
            CBFontSize.Items.Add("22");
            CBFontSize.Items.Add("24");
            CBFontSize.Items.Add("26");
            CBFontSize.Items.Add("28");
            CBFontSize.Items.Add("32");
            CBFontSize.Items.Add("36");
            CBFontSize.Items.Add("40");
            CBFontSize.Items.Add("48");
            CBFontSize.Items.Add("56");
            CBFontSize.Items.Add("64");
            CBFontSize.Items.Add("72");
            CBFontSize.Items.Add("80");

        }

        /// <summary>
        /// Same muting role as ComboSelectionEnabled, for the size combo during FontSizeChanged.
        /// </summary>
        private bool ComboFontSizeSelectionEnabled = true;

        /// <summary>
        /// Setting Text on the combo can select the matching item, e.g. 12 selects "12", and the
        /// flag keeps that selection from being written back to the label.
        /// </summary>
        public void FontSizeChanged(double v)
        {
            ComboFontSizeSelectionEnabled = false;
            CBFontSize.Text = v.ToString();
            ComboFontSizeSelectionEnabled = true;
        }

        private void ComboBoxFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboFontSizeSelectionEnabled == true)
            {
                // Converts the selected item string with the current culture: "14" gives 14.0.
                Double v = Convert.ToDouble((e.OriginalSource as ComboBox).SelectedValue);

                labelBox.FontSize = v;
            }
        }
        #endregion

        /// <summary>
        /// Opens the shared colour picker preset to the label's current foreground, which must be a
        /// SolidColorBrush; each colour picked while it is open goes straight to the label, and
        /// closing unhooks both handlers.
        /// </summary>
        private void BtnForeground_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.InitColorPicker();
            MainWindow.ColorPickPanel.PreColor = (labelBox.ForeColorBrush as SolidColorBrush).Color;
            MainWindow.ColorPickPanel.PickColorChanged += new RedColorPicker.ColorPicker.PickColorChangedEventHandler(ForegroundColor_PickColorChanged);

            MainWindow.ColorPickPanel.Closed += new RedColorPicker.ColorPicker.ColorPickerClosedHandler(FontColorPickPanel_Closed);

        }

        /// <summary>
        /// Unhooks both handlers so later uses of the shared picker for other targets don't change
        /// this label's colour.
        /// </summary>
        private void FontColorPickPanel_Closed(object sender, RedColorPicker.ColorPickerEventArgs e)
        {
            MainWindow.ColorPickPanel.PickColorChanged -= new RedColorPicker.ColorPicker.PickColorChangedEventHandler(ForegroundColor_PickColorChanged);

            MainWindow.ColorPickPanel.Closed -= new RedColorPicker.ColorPicker.ColorPickerClosedHandler(FontColorPickPanel_Closed);
        }

        void ForegroundColor_PickColorChanged(object sender, RedColorPicker.ColorPickerEventArgs e)
        {
            labelBox.ForeColorBrush = new SolidColorBrush(e.color);
        }


        /// <summary>
        /// Same pattern as the foreground button, applied to the label's background brush.
        /// </summary>
        private void BtnBackground_Click(object sender, RoutedEventArgs e)
        {

            MainWindow.InitColorPicker();
            MainWindow.ColorPickPanel.PreColor = (labelBox.BackColorBrush as SolidColorBrush).Color;
            MainWindow.ColorPickPanel.PickColorChanged += new RedColorPicker.ColorPicker.PickColorChangedEventHandler(BackgroundColor_PickColorChanged);

            MainWindow.ColorPickPanel.Closed += new RedColorPicker.ColorPicker.ColorPickerClosedHandler(BackColorPickPanel_Closed);

        }

        /// <summary>
        /// Mirror of FontColorPickPanel_Closed for the background handlers.
        /// </summary>
        private void BackColorPickPanel_Closed(object sender, RedColorPicker.ColorPickerEventArgs e)
        {
            MainWindow.ColorPickPanel.PickColorChanged -= new RedColorPicker.ColorPicker.PickColorChangedEventHandler(BackgroundColor_PickColorChanged);

            MainWindow.ColorPickPanel.Closed -= new RedColorPicker.ColorPicker.ColorPickerClosedHandler(BackColorPickPanel_Closed);

        }

        void BackgroundColor_PickColorChanged(object sender, RedColorPicker.ColorPickerEventArgs e)
        {
            labelBox.BackColorBrush = new SolidColorBrush(e.color);
        }

        /// <summary>
        /// Flips the label's transparency; TransparencyChanged sets the button state from the
        /// label's side.
        /// </summary>
        private void BtnTransparent_Click(object sender, RoutedEventArgs e)
        {
            labelBox.IsTransparent = !labelBox.IsTransparent;
        }

        public void TransparencyChanged(bool transparency)
        {
            BtnTransparent.IsChecked = transparency;
        }

        /// <summary>
        /// Creates a RedToolTip for each control; this must run before
        /// MainWindow_ToolTipRegionChanged, which casts these tool tips to set their texts.
        /// </summary>
        private void InitToolTips()
        {
            BtnClose.ToolTip = new RedToolTip();
            BtnAnchor.ToolTip = new RedToolTip();
            BtnReference.ToolTip = new RedToolTip();
            MIReference.ToolTip = new RedToolTip();
            MIText.ToolTip = new RedToolTip();
            CBFontName.ToolTip = new RedToolTip();
            CBFontSize.ToolTip = new RedToolTip();
            BtnRotation.ToolTip = new RedToolTip();
            TBRotationAngle.ToolTip = new RedToolTip();
            BtnRotationApply.ToolTip = new RedToolTip();
            BtnForeground.ToolTip = new RedToolTip();
            BtnBackground.ToolTip = new RedToolTip();
            BtnTransparent.ToolTip = new RedToolTip();
        }

        /// <summary>
        /// Sets the texts for the given region: "German" gives German texts and any other value
        /// English, while the close and rotation titles and the anchor texts are the same for both.
        /// </summary>
        void MainWindow_ToolTipRegionChanged(ToolTipRegionChangedEventArgs e)
        {
            (BtnRotation.ToolTip as RedToolTip).Title = "Rotation";

            (BtnClose.ToolTip as RedToolTip).Title = "Close";


            if (e.Region == "German")
            {
                (BtnClose.ToolTip as RedToolTip).Description = "Schließt das Label";

                (BtnReference.ToolTip as RedToolTip).Title = "Label Inhalt";
                (BtnReference.ToolTip as RedToolTip).Description = "Legt den Inhalt des Labels fest.";

                (MIReference.ToolTip as RedToolTip).Title = "Referenz Variable";
                (MIReference.ToolTip as RedToolTip).Description = "Setzt die selektierte Variable als Referenz ein. Der Wert der Variable wird im Label angezeigt.";

                (MIText.ToolTip as RedToolTip).Title = "Label Text";
                (MIText.ToolTip as RedToolTip).Description = "Der folgende Text wird im Label angezeigt.";

                (CBFontName.ToolTip as RedToolTip).Title = "Font Name";
                (CBFontName.ToolTip as RedToolTip).Description = "Ändert den Name des Zeichensatz.";

                (CBFontSize.ToolTip as RedToolTip).Title = "Font Size";
                (CBFontSize.ToolTip as RedToolTip).Description = "Ändert die Größe der Zeichen.";

                (BtnRotation.ToolTip as RedToolTip).Description = "Dreht das Label entsprechend dem angegebenen Winkel in Grad.";

                (TBRotationAngle.ToolTip as RedToolTip).Title = "Rotation Winkel";
                (TBRotationAngle.ToolTip as RedToolTip).Description = "Eingabe des Rotation Winkel in Grad.";

                (BtnRotationApply.ToolTip as RedToolTip).Title = "Rotation Winkel setzen";
                (BtnRotationApply.ToolTip as RedToolTip).Description = "Dreht das Label entsprechend dem eingegebenen Winkel.";

                (BtnForeground.ToolTip as RedToolTip).Title = "Vordergrund Farbe";
                (BtnForeground.ToolTip as RedToolTip).Description = "Ändert die Farbe der Zeichen.";

                (BtnBackground.ToolTip as RedToolTip).Title = "Hintergrung Farbe";
                (BtnBackground.ToolTip as RedToolTip).Description = "Ändert die Farbe des Hintergrund.";

                (BtnTransparent.ToolTip as RedToolTip).Title = "Transparent";
                (BtnTransparent.ToolTip as RedToolTip).Description = "Hintergrund ist Transparent.";
            }
            else
            {
                (BtnClose.ToolTip as RedToolTip).Description = "Closes the Label";

                (BtnReference.ToolTip as RedToolTip).Title = "Label content";
                (BtnReference.ToolTip as RedToolTip).Description = "Sets the labels content.";

                (MIReference.ToolTip as RedToolTip).Title = "Reference variable";
                (MIReference.ToolTip as RedToolTip).Description = "Sets the selected variable as reference. This variables value is displayed in the label.";

                (MIText.ToolTip as RedToolTip).Title = "Label Text";
                (MIText.ToolTip as RedToolTip).Description = "The text on the right is displayed in the label.";

                (CBFontName.ToolTip as RedToolTip).Title = "Font name";
                (CBFontName.ToolTip as RedToolTip).Description = "Changes the font name.";

                (CBFontSize.ToolTip as RedToolTip).Title = "Font size";
                (CBFontSize.ToolTip as RedToolTip).Description = "Changes the font size.";

                (BtnRotation.ToolTip as RedToolTip).Description = "Rotates the label according to the specified angle in degrees.";

                (TBRotationAngle.ToolTip as RedToolTip).Title = "Rotation angle";
                (TBRotationAngle.ToolTip as RedToolTip).Description = "Enter the rotation angle in degrees.";

                (BtnRotationApply.ToolTip as RedToolTip).Title = "Enter rotation angle";
                (BtnRotationApply.ToolTip as RedToolTip).Description = "Rotates the label according to the specified angle.";

                (BtnForeground.ToolTip as RedToolTip).Title = "Foreground colour";
                (BtnForeground.ToolTip as RedToolTip).Description = "Changes the font colour.";

                (BtnBackground.ToolTip as RedToolTip).Title = "Background colour";
                (BtnBackground.ToolTip as RedToolTip).Description = "Changes the background colour.";

                (BtnTransparent.ToolTip as RedToolTip).Title = "Transparent";
                (BtnTransparent.ToolTip as RedToolTip).Description = "Changes the background to transparent.";
            }

            (BtnAnchor.ToolTip as RedToolTip).Title = ToolTips.AnchorTitle;
            (BtnAnchor.ToolTip as RedToolTip).Description = ToolTips.AnchorDescription;
        }


    }
}
