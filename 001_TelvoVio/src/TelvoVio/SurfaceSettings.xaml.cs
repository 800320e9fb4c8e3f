/*
 * Builds a side panel of controls for a surface chart's display options and turns each user edit
 * into a SurfaceSettingsChanged event. Each event carries a change type, the new value, and the
 * panel's current target object as sender. Refresh works the other way: it copies a full
 * SurfaceSettingsChangedEventArgs into the private properties and the controls through the Set*
 * methods. The static SurfaceSettingDockPanel holds at most one panel. OpenSurfaceSettingsDialog
 * creates it and animates its width open, and Close animates it shut and clears it once the
 * animation ends. One static color picker is shared by the title, border and background color
 * buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Ribbon;
using RedColorPicker;
using WPF.Controls;

namespace TelvoVio
{
    /// <summary>
    /// Interaction logic for SurfaceSetting.xaml
    /// </summary>
    public partial class SurfaceSettingsBase : DockPanel
    {
        /// <summary>
        /// Signature of the static Closed event; the sender passed is the panel that has just
        /// finished closing.
        /// </summary>
        public delegate void ChartSettingsClosedHandler(object sender);
        /// <summary>
        /// Signature of the static SurfaceSettingsChanged event; OnSurfaceSettingsChanged passes
        /// surfaceBox as the receiver argument, so subscribers can tell which chart a change is
        /// for.
        /// </summary>
        public delegate void SurfaceSettingsChangedEventHandler(object receiver, SurfaceSettingsChangedEventArgs e);
        /// <summary>
        /// The object whose settings the panel edits. It is set by the constructor and replaced by
        /// Refresh, and it is the sender of every change event and the key ResetGroundLevel
        /// compares against.
        /// </summary>
        public object surfaceBox { get; set; }
        /// <summary>
        /// Points to the most recently constructed panel; each constructor call overwrites it.
        /// </summary>
        public static SurfaceSettingsBase Self = null;
        /// <summary>
        /// The defaults below are compared with == by the Set* methods to decide whether the
        /// matching reset button shows as checked, so a value must equal the constant exactly to
        /// count as default.
        /// </summary>
        public const InterpolationType InterpolationDefault = InterpolationType.Bezier;
        public const bool CloseModelDefault = false;
        public const double MeshFaceDefault = 2.5;
        public const double MergeThresholdDefault = 0.2;
        public const double SensitivityDefault = 14D;
        public const double WireThicknessDefault = 0.2;

        public SurfaceSettingsBase(System.Object cb)
        {
            // The named controls used throughout exist only after InitializeComponent, so it must
            // run before the accordion and tooltip calls that follow.
            InitializeComponent();

            surfaceBox = cb;
            Self = this;

            // Both accordions start collapsed, even though TitleOpen and BorderOpen are
            // initialised to true; the close methods set those flags to false to match.
            CloseTitleAccordeon();
            CloseBorderAccordeon();

            // connect to the tooltip system
            ToolTip_ToolTipRegionChangeFinished(new ToolTipRegionChangedEventArgs { Region = Tools.ToolTipRegion });
            // The direct call above applies the tooltips for the region that is current now, and
            // this subscription reapplies them whenever the region changes later.
            Tools.ToolTipRegionChangeFinished += ToolTip_ToolTipRegionChangeFinished;
        }

        #region Connector methodes

        /// <summary>
        /// The sender must be a Canvas, since its Name is read through an as-cast. Every setting in
        /// e is pushed into both the stored property and its control, so the panel shows the chart
        /// that sender belongs to.
        /// </summary>
        public void Refresh(System.Object sender, SurfaceSettingsChangedEventArgs e)
        {
            string myname = (sender as Canvas).Name;

            // Replacing the target first matters: later events and the ResetGroundLevel identity
            // check both use surfaceBox.
            surfaceBox = sender;

            SetTitleText(e.TitleText);
            SetTitleFontSize(e.TitleFontSize);
            SetTitleColor(e.TitleFontColor);
            SetBorderColor(e.BorderColor);
            SetBorderThickness(e.BorderThickness);
            SetBackgroundColor(e.BackgroundColor);
            // SetInterpolation also enables or disables the merge threshold controls, so a chart
            // with interpolation None arrives with them greyed out.
            SetInterpolation(e.Interpolation);
            SetTexture(e.Texture);
            SetCloseModel(e.CloseModel);
            SetMeshFaceSize(e.MeshFaceSize);
            SetCamera(e.Camera);
            SetMergeThreshold(e.MergeThreshold);
            SetSensitivity(e.Sensitivity);
            SetWireThickness(e.WireThickness);
            SetEffect3D(e.Effect3D);
            SetRenderBackground(e.RenderBackside);

            // Changing the slider's Minimum or Maximum can move its Value and raise ValueChanged;
            // the flag makes SliderGroundLevel_ValueChanged ignore that, so the range update is
            // not sent as a user edit.
            DisableGroundChangedEvent = true;
            ResetGroundLevel(sender, e.GroundLevelMin, e.GroundLevelMax);
            // ResetGroundLevel clears the flag before returning, so it is raised again to also
            // cover the Value change that SetGroundLevel makes, and is cleared only after that.
            DisableGroundChangedEvent = true;
            GroundLevelDefault = e.GroundLevelDefault;
            SetGroundLevel(e.GroundLevel);
            DisableGroundChangedEvent = false;
        }

        /// <summary>
        /// Static, so every subscriber hears changes from any panel; the sender argument
        /// (surfaceBox) is the only way to tell targets apart.
        /// </summary>
        public static event SurfaceSettingsChangedEventHandler SurfaceSettingsChanged;
        /// <summary>
        /// The receiver parameter is not used; the event is always raised with the stored
        /// surfaceBox as its sender.
        /// </summary>
        public void OnSurfaceSettingsChanged(object receiver, SurfaceSettingsChangedEventArgs e)
        {
            if (SurfaceSettingsChanged != null)
            {
                SurfaceSettingsChanged(surfaceBox, e);
            }
        }
        #endregion


        #region Open/close panel

        /// <summary>
        /// Static, so one brush applies to whichever panel is open; the setter below pushes a new
        /// value to the open panel at once.
        /// </summary>
        static Brush _PanelBrush = Brushes.AntiqueWhite;
        /// <summary>
        /// The background color of the panel
        /// </summary>
        /// <value>A Brush</value>
        public static Brush PanelBrush
        {
            get { return _PanelBrush; }
            set
            {
                _PanelBrush = value;
                // With no panel open, the new brush is only stored.
                if (SurfaceSettingDockPanel != null)
                {
                    SurfaceSettingDockPanel.SetPanelBrush();
                }
            }
        }
        /// <summary>
        /// Sets the background brush
        /// </summary>
        /// <remarks>The background is set to the value of the static member PanelBrush</remarks>
        private void SetPanelBrush()
        {
            this.Background = PanelBrush;
        }

        /// <summary>
        /// Static event raised by OpenSurfaceSettingsDialog after the opening animation has been
        /// started.
        /// </summary>
        public static event OpeningEventHandler Opening;
        /// <summary>
        /// Fires the public event Opening
        /// </summary>
        /// <remarks>This event indicates, that the surface setting dockpanel is beginning to Open</remarks> 
        public static void OnOpening()
        {
            if (Opening != null)
            {
                Opening();
            }
        }
        /// <summary>
        /// A delegate for the Opening event
        /// </summary>
        public delegate void OpeningEventHandler();

        /// <summary>
        /// The single open panel, or null. OpenSurfaceSettingsDialog refuses to create a second one
        /// while this is set, and the close animation's completion handler clears it.
        /// </summary>
        public static SurfaceSettingsBase SurfaceSettingDockPanel { get; set; }
        /// <summary>
        /// Creates a Surface settings dialog
        /// </summary>
        /// <returns>The instance of Surface settings dialog</returns>
        public static SurfaceSettingsBase OpenSurfaceSettingsDialog(object cb)
        {
            // Returns null rather than the existing panel when one is already open, so callers
            // must handle a null result.
            if (SurfaceSettingDockPanel != null) { return null; }
            SurfaceSettingDockPanel = new SurfaceSettingsBase(cb);
            SurfaceSettingDockPanel.Border.BorderThickness = new Thickness(0);
            SurfaceSettingDockPanel.HorizontalAlignment = HorizontalAlignment.Right;
            // These grid attached properties take effect only once the caller places the returned
            // panel in a Grid; they put it in column 3, row 0.
            Grid.SetColumn(SurfaceSettingDockPanel, 3);
            Grid.SetRow(SurfaceSettingDockPanel, 0);


            // Width is animated from 0 to the inner stack panel's width over 180 ms, so the panel
            // slides open instead of appearing at full size.
            DoubleAnimation ani = new DoubleAnimation(0, SurfaceSettingDockPanel.SurfaceSettingStackPanel.Width, new Duration(TimeSpan.FromMilliseconds(180)));
            SurfaceSettingDockPanel.BeginAnimation(WidthProperty, ani);

            // Listeners are told the panel is opening right after the animation has been started,
            // not after it completes.
            OnOpening();
            return SurfaceSettingDockPanel;
        }

        /// <summary>
        /// Raised from the close animation's completion handler, after the width has reached 0 and
        /// before SurfaceSettingDockPanel is cleared.
        /// </summary>
        public static event ChartSettingsClosedHandler Closed;
        /// <summary>
        /// Close the Surface settings dock panel.
        /// </summary>
        public static void Close()
        {
            // Close with no open panel does nothing. Otherwise the width is animated from the
            // stack panel width back to 0 over the same 180 ms as opening.
            if (SurfaceSettingDockPanel == null) return;
            DoubleAnimation ani = new DoubleAnimation(SurfaceSettingDockPanel.SurfaceSettingStackPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(180)));
            // The panel is torn down only when the shrink finishes; BeginAnimation starts it on
            // the width property.
            ani.Completed += new EventHandler(ChartSettingsMargin_Completed);
            SurfaceSettingDockPanel.BeginAnimation(WidthProperty, ani);
        }
        /// <summary>
        /// The animation completed and closed the Surface settings panel
        /// </summary>
        /// <param name="sender">The animation class that sends the event</param>
        /// <param name="e">unused</param>
        private static void ChartSettingsMargin_Completed(object sender, EventArgs e)
        {
            // The shared color picker is closed together with the panel, so it cannot keep editing
            // a chart whose panel has gone.
            if (colorPicker != null) colorPicker.Close();
            if (Closed != null) Closed(SurfaceSettingDockPanel);
            // Clearing the static last lets the Closed handlers still see the panel through
            // SurfaceSettingDockPanel, and it allows OpenSurfaceSettingsDialog to create a new one
            // afterwards.
            SurfaceSettingDockPanel = null;
        }
        /// <summary>
        /// The user click the close button
        /// </summary>
        /// <param name="sender">The button issuing the event</param>
        /// <param name="e">Unused</param>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the click from routing further up the element tree.
            Close();
            e.Handled = true;
        }

        #endregion

        #region Color picker

        /// <summary>
        /// Static, so all three color buttons, and every panel, share one picker window.
        /// ColorPicker_Closed resets it to null.
        /// </summary>
        public static RedColorPicker.ColorPicker colorPicker = null;
        /// <summary>
        /// Remembers which of this panel's color handlers is attached to the picker, so the next
        /// color button can detach it before attaching its own. Otherwise one pick would change
        /// several colors.
        /// </summary>
        RedColorPicker.ColorPicker.PickColorChangedEventHandler colorChangedHandler = null;

        /// <summary>
        /// Open the color picker
        /// </summary>
        void OpenColorPicker()
        {
            // A new picker is opened only when none exists. A second color click reuses the open
            // window and just switches which handler receives its colors.
            if (colorPicker == null)
            {
                colorPicker = ColorPicker.Open();
                colorPicker.Closed += ColorPicker_Closed;
            }
        }
        /// <summary>
        /// The color picker closed and we destroy the instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorPicker_Closed(object sender, ColorPickerEventArgs e)
        {
            // Dropping the reference makes the next OpenColorPicker call open a fresh picker.
            colorPicker = null;
        }
        #endregion

        #region Title settings

        /// <summary>
        /// if the title accordeon is opened
        /// </summary>
        bool TitleOpen { get; set; } = true;
        /// <summary>
        /// Title state last set by Refresh or by the user. The font size is clamped at the low end
        /// by TitleFontSize_Click.
        /// </summary>
        string TitleText { get; set; } = "";
        double TitleFontSize { get; set; } = 12D;
        Color TitleColor { get; set; } = Colors.Black;


        /// <summary>
        /// Toogles the Title settings accordeon on an off
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void TextBlockTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The TitleOpen flag decides the direction, so the header text acts as a toggle.
            if (TitleOpen)
            {
                CloseTitleAccordeon();
            }
            else
            {
                OpenTitleAccordeon();
            }
        }
        /// <summary>
        /// Opens the Title settings accordeon
        /// </summary>
        void OpenTitleAccordeon()
        {
            GridTitleSettings.Visibility = Visibility.Visible;
            ImageTitleSettingsOpen.Visibility = Visibility.Visible;
            ImageTitleSettingsClosed.Visibility = Visibility.Collapsed;
            TitleOpen = true;
        }
        /// <summary>
        /// Close the Title settings accordeon
        /// </summary>
        void CloseTitleAccordeon()
        {
            GridTitleSettings.Visibility = Visibility.Collapsed;
            ImageTitleSettingsOpen.Visibility = Visibility.Collapsed;
            ImageTitleSettingsClosed.Visibility = Visibility.Visible;
            TitleOpen = false;
        }
        /// <summary>
        /// Change the title text
        /// </summary>
        /// <param name="sender">The text box that sends this event</param>
        /// <param name="e">Unused</param>
        private void ButtonTitleTextOk_Click(object sender, RoutedEventArgs e)
        {
            // The clear button and the OK button share this handler. For the clear button the text
            // box is emptied first, so the event reports an empty title.
            if (sender == ButtonTitleClear)
            {
                TextBoxTitleText.Text = "";
            }
            TitleText = TextBoxTitleText.Text;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.TitleText, TitleText = TitleText });
        }
        /// <summary>
        /// Sets the title text
        /// </summary>
        /// <param name="e">new title text</param>
        private void SetTitleText(string e)
        {
            TitleText = e;
            TextBoxTitleText.Text = e;
        }
        /// <summary>
        /// Changes the font size of the chart title
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void TitleFontSize_Click(object sender, RoutedEventArgs e)
        {
            // Both size buttons share this handler and are told apart by sender. Down stops at 8:
            // with a size of 9 a click gives 8 and raises the event, and with 8 it returns without
            // raising anything. Up has no limit.
            if (sender == BtnTitleFontSizeDown)
            {
                if (TitleFontSize > 8)
                {
                    TitleFontSize--;
                }
                else
                {
                    return;
                }
            }
            else
            {
                TitleFontSize++;
            }
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.TitleFontSize, TitleFontSize = TitleFontSize });
        }
        /// <summary>
        /// Changes the title font size
        /// </summary>
        /// <param name="e">new title font size</param>
        private void SetTitleFontSize(double e)
        {
            TitleFontSize = e;
            TextBlockTitleFontSize.Text = e.ToString();
        }
        /// <summary>
        /// Changes the title color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChartTitleFontColor_Click(object sender, RoutedEventArgs e)
        {
            // Change color
            OpenColorPicker();
            // The handler a previous color button attached is removed first, so the picker feeds
            // only the title color from now on.
            if (colorChangedHandler != null)
            {
                colorPicker.PickColorChanged -= colorChangedHandler;
            }
            colorPicker.PickColorChanged += Picker_TitleFontColorColorChanged;
            colorChangedHandler = Picker_TitleFontColorColorChanged;
            // PreColor is given the current title color, so the picker opens on what the chart
            // already shows.
            colorPicker.PreColor = TitleColor;
        }
        /// <summary>
        /// Sets the title font color
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Color Picker event</param>
        private void Picker_TitleFontColorColorChanged(object sender, ColorPickerEventArgs e)
        {
            // Each color the picker reports is stored and forwarded immediately as a
            // TitleFontColor change.
            TitleColor = e.color;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.TitleFontColor, TitleFontColor = TitleColor });
        }
        /// <summary>
        /// Sets the title color
        /// </summary>
        /// <param name="e">The new title color</param>
        private void SetTitleColor(Color e)
        {
            // The button's background mirrors the color, giving a swatch of the current title
            // color.
            TitleColor = e;
            BtnTitleFontColor.Background = new SolidColorBrush(e);
        }
        #endregion

        #region Border settings

        bool BorderOpen { get; set; } = true;
        double BorderThickness { get; set; } = 1D;
        Color BorderColor { get; set; } = Colors.Silver;
        Color BackgroundColor { get; set; } = Colors.White;

        /// <summary>
        /// Toggles the Border lines accordeon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlockBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same toggle pattern as the title accordion, keyed on BorderOpen.
            if (BorderOpen) CloseBorderAccordeon(); else OpenBorderAccordeon();
        }
        /// <summary>
        /// Open the border lines accordeon
        /// </summary>
        void OpenBorderAccordeon()
        {
            GridBorderSettings.Visibility = Visibility.Visible;
            ImageBorderSettingsOpen.Visibility = Visibility.Visible;
            ImageBorderSettingsClosed.Visibility = Visibility.Collapsed;
            BorderOpen = true;
        }
        /// <summary>
        /// Close the border lines accordeon
        /// </summary>
        void CloseBorderAccordeon()
        {
            GridBorderSettings.Visibility = Visibility.Collapsed;
            ImageBorderSettingsOpen.Visibility = Visibility.Collapsed;
            ImageBorderSettingsClosed.Visibility = Visibility.Visible;
            BorderOpen = false;
        }
        /// <summary>
        /// Changes the border thickness
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChartBorderThickness_Click(object sender, RoutedEventArgs e)
        {
            if (sender == BtnBorderDown)
            {
                // Down never goes below zero: at 1 a click gives 0, and at 0 the value stays 0.
                // The event is still raised in both cases, unlike the title font size.
                if (BorderThickness > 0) BorderThickness--;
            }
            else
            {
                BorderThickness++;
            }
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.BorderThickness, BorderThickness = BorderThickness });
        }
        /// <summary>
        /// Changes the border thickness
        /// </summary>
        /// <param name="e"></param>
        private void SetBorderThickness(double e)
        {
            BorderThickness = e;
            TextBlockBoderThickness.Text = e.ToString();
        }
        /// <summary>
        /// Changes the border line colors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SurfaceBorderColor_Click(object sender, RoutedEventArgs e)
        {
            // Border Colour
            OpenColorPicker();
            // Same handler swap as for the title color, so border picks no longer reach the title
            // or background handlers.
            if (colorChangedHandler != null)
            {
                colorPicker.PickColorChanged -= colorChangedHandler;
            }
            colorPicker.PickColorChanged += Picker_BorderColorChanged;
            colorChangedHandler = Picker_BorderColorChanged;
            colorPicker.PreColor = BorderColor;
        }
        /// <summary>
        /// Sets the border line colors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Picker_BorderColorChanged(object sender, ColorPickerEventArgs e)
        {
            BorderColor = e.color;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.BorderColor, BorderColor = BorderColor });
        }
        /// <summary>
        /// Changes the border color
        /// </summary>
        /// <param name="e"></param>
        private void SetBorderColor(Color e)
        {
            BorderColor = e;
            ButtonBorderColor.Background = new SolidColorBrush(e);
        }
        /// <summary>
        /// Change the background color
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SurfaceBackgroundColor_Click(object sender, RoutedEventArgs e)
        {
            // change background color
            OpenColorPicker();
            // Same handler swap again, so only the background color receives picks until another
            // color button is clicked.
            if (colorChangedHandler != null)
            {
                colorPicker.PickColorChanged -= colorChangedHandler;
            }
            colorPicker.PickColorChanged += SurfaceBackgroundColorChanged;
            colorChangedHandler = SurfaceBackgroundColorChanged;
            colorPicker.PreColor = BackgroundColor;
        }
        /// <summary>
        /// Changes the background color the chart
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SurfaceBackgroundColorChanged(object sender, ColorPickerEventArgs e)
        {
            BackgroundColor = e.color;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.BackgroundColor, BackgroundColor = BackgroundColor });
        }
        /// <summary>
        /// Changes the background 
        /// </summary>
        /// <param name="e"></param>
        private void SetBackgroundColor(Color e)
        {
            BackgroundColor = e;
            ButtonBackgroundColor.Background = new SolidColorBrush(e);
        }
        #endregion

        #region Main

        InterpolationType Interpolation { get; set; } = InterpolationType.Bezier;
        TextureType Texture { get; set; } = TextureType.None;
        bool CloseModel { get; set; } = false;
        CameraType Camera { get; set; } = CameraType.Perspective;

        /// <summary>
        /// Change interpoation type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuInterpolation_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's Name selects the value. A name not listed leaves Interpolation
            // unchanged, but the event is still raised with the current value.
            switch ((sender as RibbonMenuItem).Name)
            {
                case "MenuInterpolationLinear":
                    Interpolation = InterpolationType.Linear;
                    break;
                case "MenuInterpolationBezier":
                    Interpolation = InterpolationType.Bezier;
                    break;
                case "MenuInterpolationNone":
                    Interpolation = InterpolationType.None;
                    break;
            }
            // The change is raised first, then SetInterpolation updates the menu checks, the
            // button label and the merge threshold controls.
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.Interpolation, Interpolation = Interpolation });
            SetInterpolation(Interpolation);
        }
        /// <summary>
        /// Sets the interoplation property
        /// </summary>
        /// <param name="ip"></param>
        private void SetInterpolation(InterpolationType ip)
        {
            // Every item is unchecked first, so exactly one check remains for a listed type and
            // none for any other value.
            MenuInterpolationBezier.IsChecked = false;
            MenuInterpolationLinear.IsChecked = false;
            MenuInterpolationNone.IsChecked = false;
            switch (ip)
            {
                case InterpolationType.Bezier:
                    BtnInterpolation.Label = "Bezier";
                    MenuInterpolationBezier.IsChecked = true;
                    break;
                case InterpolationType.Linear:
                    BtnInterpolation.Label = "Linear";
                    MenuInterpolationLinear.IsChecked = true;
                    break;
                case InterpolationType.None:
                    BtnInterpolation.Label = "None";
                    MenuInterpolationNone.IsChecked = true;
                    break;
            }
            // The merge threshold controls are enabled for Bezier and Linear and disabled for
            // None.
            EnableMergeThreshold(! (ip == InterpolationType.None));
        }
        /// <summary>
        /// Changes the texture type of the surface
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuTexture_Click(object sender, RoutedEventArgs e)
        {
            // Works like interpolation: an unlisted Name keeps the current texture but still
            // raises the event.
            switch ((sender as RibbonMenuItem).Name)
            {
                case "MenuSolidColor":
                    Texture = TextureType.Solid;
                    break;
                case "MenuExactColor":
                    Texture = TextureType.Exact;
                    break;
                case "MenuGradientColor":
                    Texture = TextureType.Gradient;
                    break;
            }
            // As with interpolation, the event is raised before SetTexture updates the checks and
            // the label.
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.Texture, Texture = Texture });
            SetTexture(Texture);
        }
        /// <summary>
        /// Sets the texture property
        /// </summary>
        /// <param name="tt"></param>
        private void SetTexture(TextureType tt)
        {
            MenuExactColor.IsChecked = false;
            MenuGradientColor.IsChecked = false;
            MenuSolidColor.IsChecked = false;
            switch (tt)
            {
                case TextureType.Solid:
                    BtnTexture.Label = "Solid";
                    MenuSolidColor.IsChecked = true;
                    break;
                case TextureType.Exact:
                    MenuExactColor.IsChecked = true;
                    BtnTexture.Label = "Exact";
                    break;
                case TextureType.Gradient:
                    BtnTexture.Label = "Gradient";
                    MenuGradientColor.IsChecked = true;
                    break;
            }
        }
        /// <summary>
        /// Changes if the model is closed on the bottom
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCloseModel_Click(object sender, RoutedEventArgs e)
        {
            // Flips the stored flag and reports it; the toggle button's own checked state is not
            // set here.
            CloseModel = !CloseModel;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.CloseModel, CloseModel = CloseModel });
        }
        /// <summary>
        /// Sets the close model property
        /// </summary>
        /// <param name="b"></param>
        private void SetCloseModel(bool b)
        {
            // Keeps the toggle button's checked state in line with the value passed in from
            // Refresh.
            CloseModel = b;
            BtnCloseModel.IsChecked = b;
        }

        private void BtnCamera_Click(object sender, RoutedEventArgs e)
        {
            // Same Name switch as the other menus: Perspective or Orthographic, with any other
            // name keeping the current camera.
            switch ((sender as RibbonMenuItem).Name)
            {
                case "MenuPerspective":
                    Camera = CameraType.Perspective;
                    break;
                case "MenuOrthographic":
                    Camera = CameraType.Orthographic;
                    break;
            }
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.Camera, Camera = Camera });
            SetCamera(Camera);
        }
        /// <summary>
        /// Unchecks both items, then checks the one matching ct and sets the button label to match.
        /// </summary>
        private void SetCamera(CameraType ct)
        {
            MenuPerspective.IsChecked = false;
            MenuOrthographic.IsChecked = false;
            switch (ct)
            {
                case CameraType.Perspective:
                    BtnCamera.Label = "Perspective";
                    MenuPerspective.IsChecked = true;
                    break;
                case CameraType.Orthographic:
                    MenuOrthographic.IsChecked = true;
                    BtnCamera.Label = "Orthographic";
                    break;
            }
        }

        #endregion

        #region 2D settings

        double MeshFaceSize { get; set; } = MeshFaceDefault;
        double MergeThreshold { get; set; } = MergeThresholdDefault;
        double Sensitivity { get; set; } = SensitivityDefault;
        /// <summary>
        /// Changes the Mesh Facet thickness
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderMeshFace_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // No change event is raised while no target object is stored.
            if (surfaceBox == null) return;
            MeshFaceSize = e.NewValue;
            // A checked reset button marks a value that differs from the default; the user clears
            // it by clicking the button.
            BtnMeshFace.IsChecked = true;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.MeshFaceSize, MeshFaceSize = MeshFaceSize });
        }
        /// <summary>
        /// Resets the mesh face size to default
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void BtnMeshFace_Click(object sender, RoutedEventArgs e)
        {
            BtnMeshFace.IsChecked = false;
            // Resets only the stored size and raises the change; SliderMeshFace's value is left
            // where it was.
            MeshFaceSize = MeshFaceDefault;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.MeshFaceSize, MeshFaceSize = MeshFaceSize });
        }
        /// <summary>
        /// Sets the value of the mesh face size
        /// </summary>
        /// <param name="d">The new value for the mesh face size</param>
        private void SetMeshFaceSize(double d)
        {
            MeshFaceSize = d;
            // Setting the slider can raise SliderMeshFace_ValueChanged, which sets the button
            // checked and raises a change. The comparison below then sets the checked state from
            // the actual value.
            SliderMeshFace.Value = d;
            // Exact comparison: SetMeshFaceSize(2.5) leaves the reset button unchecked, while 2.6
            // or 2.4 checks it.
            if (MeshFaceSize == MeshFaceDefault)
            {
                BtnMeshFace.IsChecked = false;
            }
            else
            {
                BtnMeshFace.IsChecked = true;
            }
        }
        /// <summary>
        /// Merge threshold slider change complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderPointMergeThreshold_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The merge threshold is sent once, when the mouse is released on the slider, using
            // the value that ValueChanged stored during the drag.
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.MergeThreshold, MergeThreshold = MergeThreshold });
        }
        /// <summary>
        /// Stores the new merge threshold while the slider moves
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderPointMergeThreshold_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only stores the value while the slider moves. No event is raised here, so a drag
            // from 0.2 to 0.8 produces one change on release, not one per step.
            MergeThreshold = e.NewValue;
            BtnMergeThreshold.IsChecked = true;
        }

        /// <summary>
        /// Resets the merge threshold to default
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void BtnMergeThreshold_Click(object sender, RoutedEventArgs e)
        {
            BtnMergeThreshold.IsChecked = false;
            // Restores 0.2 and reports it at once, without waiting for a slider release.
            MergeThreshold = MergeThresholdDefault;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.MergeThreshold, MergeThreshold = MergeThreshold });
        }
        /// <summary>
        /// Sets the merge threshold
        /// </summary>
        /// <param name="d">The new merge threshold</param>
        private void SetMergeThreshold(double d)
        {
            MergeThreshold = d;
            SliderPointMergeThreshold.Value = d;
            // Same exact test as mesh face size: the button stays unchecked only for exactly 0.2.
            if (MergeThreshold == MergeThresholdDefault)
            {
                BtnMergeThreshold.IsChecked = false;
            }
            else
            {
                BtnMergeThreshold.IsChecked = true;
            }
        }
        /// <summary>
        /// Enables und disables the merge threshold settings
        /// </summary>
        /// <param name="b"></param>
        void EnableMergeThreshold(bool b)
        {
            // Called by SetInterpolation; all three merge threshold controls change together.
            BtnMergeThreshold.IsEnabled = b;
            SliderPointMergeThreshold.IsEnabled = b;
            TBMergeThreshold.IsEnabled = b;
        }
        /// <summary>
        /// Resets the sensitivity to default
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void BtnSensitivity_Click(object sender, RoutedEventArgs e)
        {
            BtnSensitivity.IsChecked = false;
            // Resets Sensitivity to 14 and raises the change immediately.
            Sensitivity = SensitivityDefault;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.Sensitivity, Sensitivity = Sensitivity });
        }
        /// <summary>
        /// Changes the Sensitivity property 
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void SliderSensitivity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Unlike merge threshold and wire thickness, each slider step raises its own change
            // event, so a drag sends a series of events.
            Sensitivity = e.NewValue;
            BtnSensitivity.IsChecked = true;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.Sensitivity, Sensitivity = Sensitivity });
        }
        /// <summary>
        /// Sets the Sensitivity propery to the given value
        /// </summary>
        /// <param name="d">the new Sensitivity</param>
        private void SetSensitivity(double d)
        {
            Sensitivity = d;
            SliderSensitivity.Value = d;
            // The reset button is unchecked only when the value is exactly 14.
            if (Sensitivity == SensitivityDefault)
            {
                BtnSensitivity.IsChecked = false;
            }
            else
            {
                BtnSensitivity.IsChecked = true;
            }
        }


        #endregion
        
        #region 3D settings

        double GroundLevel { get; set; } = 0D;
        /// <summary>
        /// Public and set by Refresh from each chart's args, so the reset button restores that
        /// chart's default rather than a constant.
        /// </summary>
        public double GroundLevelDefault = 0;
        /// <summary>
        /// While true, SliderGroundLevel_ValueChanged ignores slider movements; Refresh and
        /// ResetGroundLevel set it around their own changes to the slider.
        /// </summary>
        bool DisableGroundChangedEvent = false;

        double WireThickness { get; set; } = 0.2;
        bool Effect3D { get; set; } = false;
        bool RenderBackside { get; set; } = true;

        /// <summary>
        /// Resets the ground level to default
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void BtnGroundLevel_Click(object sender, RoutedEventArgs e)
        {
            BtnGroundLevel.IsChecked = false;
            // Restores the chart's GroundLevelDefault and reports it. The slider position is not
            // changed here.
            GroundLevel = GroundLevelDefault;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.GroundLevel, GroundLevel = GroundLevel });
        }

        private void SliderGroundLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only changes made while the flag is clear are treated as user edits. They are
            // stored, mark the reset button checked and are sent at once.
            if (! DisableGroundChangedEvent)
            {
                GroundLevel = e.NewValue;
                BtnGroundLevel.IsChecked = true;
                OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.GroundLevel, GroundLevel = GroundLevel });
            }
        }
        /// <summary>
        /// Sets the ground level
        /// </summary>
        /// <param name="d">The new ground level</param>
        private void SetGroundLevel(double d)
        {
            // When Refresh calls this, the flag is set, so the Value assignment below does not
            // echo back as a change event.
            GroundLevel = d;
            SliderGroundLevel.Value = d;
            if (GroundLevel == GroundLevelDefault)
            {
                BtnGroundLevel.IsChecked = false;
            }
            else
            {
                BtnGroundLevel.IsChecked = true;
            }
        }
        public void ResetGroundLevel(object sb, double min, double max)
        {
            // The range is applied only when sb is the same object reference as the current
            // target, so a range meant for another chart is ignored.
            if (sb == surfaceBox)
            {
                // The flag stops Value moves caused by the new limits from being sent as edits. It
                // is cleared again at the end, which is why Refresh sets it once more afterwards.
                DisableGroundChangedEvent = true;
                SliderGroundLevel.Maximum = max;
                SliderGroundLevel.Minimum = min;
                DisableGroundChangedEvent = false;
            }
        }
        /// <summary>
        /// Resets the Wire thickness to default
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void BtnWireThickness_Click(object sender, RoutedEventArgs e)
        {
            BtnWireThickness.IsChecked = false;
            // Restores 0.2 and raises the change immediately.
            WireThickness = WireThicknessDefault;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.WireThickness, WireThickness = WireThickness });
        }
        /// <summary>
        /// Changes the Wire thickness with the amount the user desires 
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void SliderWireThickness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Stores the value only, like merge threshold; PreviewMouseUp sends it when the drag
            // ends.
            WireThickness = e.NewValue;
            BtnWireThickness.IsChecked = true;
        }
        /// <summary>
        /// Wire thickness slider change complete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderWireThickness_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // One WireThickness change per mouse release, carrying the last value the slider
            // reported.
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.WireThickness, WireThickness = WireThickness });
        }
        /// <summary>
        /// Sets the Wire thickness to the value given
        /// </summary>
        /// <param name="d">the new Wire thickness</param>
        private void SetWireThickness(double d)
        {
            WireThickness = d;
            SliderWireThickness.Value = d;
            if (WireThickness == WireThicknessDefault)
            {
                BtnWireThickness.IsChecked = false;
            }
            else
            {
                BtnWireThickness.IsChecked = true;
            }
        }
        /// <summary>
        /// Enable and disable the 3D effect
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnEffect3D_Click(object sender, RoutedEventArgs e)
        {
            // Flips the stored flag and reports it, in the same way as the close model toggle.
            Effect3D = !Effect3D;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.Effect3D, Effect3D = Effect3D });
        }
        /// <summary>
        /// Sets the 3D effect option
        /// </summary>
        /// <param name="b"></param>
        private void SetEffect3D(bool b)
        {
            Effect3D = b;
            BtnEffect3D.IsChecked = b;
        }
        /// <summary>
        /// Toggles the rendering of the back side
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRenderBackside_Click(object sender, RoutedEventArgs e)
        {
            // Flips whether the back side is filled and reports the new state.
            RenderBackside = !RenderBackside;
            OnSurfaceSettingsChanged(surfaceBox, new SurfaceSettingsChangedEventArgs { Type = SurfaceChangedEventType.RenderBackside, RenderBackside = RenderBackside });
        }
        /// <summary>
        /// Sets the render back side option
        /// </summary>
        /// <param name="b"></param>
        private void SetRenderBackground(bool b)
        {
            // Despite its name, this sets RenderBackside and the matching toggle button, and
            // Refresh calls it with e.RenderBackside.
            RenderBackside = b;
            BtnRenderBackside.IsChecked = b;
        }
        #endregion
        #region Tooltips

        /// <summary>
        /// Sets the tooltips to the given language
        /// </summary>
        /// <param name="e"></param>
        private void ToolTip_ToolTipRegionChangeFinished(ToolTipRegionChangedEventArgs e)
        {
            // Only the exact region string "German" selects the German descriptions; any other
            // region falls back to English. Tooltip titles stay in English in both branches.
            if (e.Region == "German")
            {
                TBTitle.ToolTip = new RedToolTip { Title = "Title", Description = "Text, Farbe oder Größe der Kopfzeile ändern" };
                BtnTitleFontSizeDown.ToolTip = new RedToolTip { Title = "Font size down", Description = "Verkleinert die Schrift des Titels" };
                BtnTitleFontSizeUp.ToolTip = new RedToolTip { Title = "Font size up", Description = "Vergrößert die Schrift des Titles" };
                BtnTitleFontColor.ToolTip = new RedToolTip { Title = "Title colour", Description = "Ändert die Farbe des Titels" };
                TBBorder.ToolTip = new RedToolTip { Title = "Border", Description = "Breite und Farbe der Umrandung einstellen" };
                BtnBorderDown.ToolTip = new RedToolTip { Title = "Border down", Description = "Verringert die Breite der Umrandung" };
                BtnBorderUp.ToolTip = new RedToolTip { Title = "Border up", Description = "Verbreitert die Umrandung" };
                TBBackground.ToolTip = new RedToolTip { Title = "Background", Description = "Farbe des Hintergrund einstellen" };
                BtnInterpolation.ToolTip = new RedToolTip { Title = "Interpolation", Description = "Ändert die Art der Formgebung in Linear oder Bezier" };
                BtnTexture.ToolTip = new RedToolTip { Title = "Texture", Description = "Bestimmt den Farbverlauf der Oberfläche" };
                BtnCloseModel.ToolTip = new RedToolTip { Title = "Close model", Description = "Das Diagramm wird unten geschlossen" };
                BtnCamera.ToolTip = new RedToolTip { Title = "Camera", Description = "Ändert den Kamera Type in Perspektive oder Orthografisch" };
                SliderMeshFace.ToolTip = new RedToolTip { Title = "Mesh face size", Description = "Die Größe der Flächen, die das Netz des 3D Diagramms erstellen" };
                BtnMeshFace.ToolTip = new RedToolTip { Title = "Reset Mesh face", Description = "Setzt \"Mesh face size\" auf die Voreinsetellung zurück" };
                SliderPointMergeThreshold.ToolTip = new RedToolTip { Title = "Merge threshold", Description = "Der Schwellenwert für die Zusammenführung von Punkten" };
                BtnMergeThreshold.ToolTip = new RedToolTip { Title = "Reset Merge threshold", Description = "Setzt \"Merge threshold\" auf die Voreinsetellung zurück" };
                SliderSensitivity.ToolTip = new RedToolTip { Title = "Sensitivity", Description = "Die Empfindlichkeit, mit der das Diagramm Änderungen zwischen benachbarten Datenwerte darstellt" };
                BtnSensitivity.ToolTip = new RedToolTip { Title = "Reset Sensitivity", Description = "Setzt \"Sensitivity\" auf die Voreinsetellung zurück" };
                SliderGroundLevel.ToolTip = new RedToolTip { Title = "Ground level", Description = "Das Niveau des Bodens im Diagramm" };
                BtnGroundLevel.ToolTip = new RedToolTip { Title = "Reset ground level", Description = "Setzt \"Ground level\" auf die Voreinsetellung zurück" };
                SliderWireThickness.ToolTip = new RedToolTip { Title = "Wire thickness", Description = "Stärke der Linien im Draht Model" };
                BtnWireThickness.ToolTip = new RedToolTip { Title = "Reset wire thickness", Description = "Setzt \"Wire thickness\" auf die Voreinsetellung zurück" };
                BtnEffect3D.ToolTip = new RedToolTip { Title = "Shader effect", Description = "Glättet die Oberfläche" };
                BtnRenderBackside.ToolTip = new RedToolTip { Title = "Fill back side", Description = "Ändert die Unterseite der Fläche farbig oder transparent" };

            }
            else
            {
                // The English set covers the same controls as the German branch, so switching
                // region replaces every tooltip.
                TBTitle.ToolTip = new RedToolTip { Title = "Title", Description = "Change Text, colour or size of the head line" };
                BtnTitleFontSizeDown.ToolTip = new RedToolTip { Title = "Font size down", Description = "Decrease the title font size" };
                BtnTitleFontSizeUp.ToolTip = new RedToolTip { Title = "Font size up", Description = "Incease the title font size" };
                BtnTitleFontColor.ToolTip = new RedToolTip { Title = "Title colour", Description = "Change the title colour" };
                TBBorder.ToolTip = new RedToolTip { Title = "Border", Description = "Change border thickness or colour" };
                BtnBorderDown.ToolTip = new RedToolTip { Title = "Border down", Description = "Decrease the boder thickness" };
                BtnBorderUp.ToolTip = new RedToolTip { Title = "Border up", Description = "Increase the border thickness" };
                TBBackground.ToolTip = new RedToolTip { Title = "Background", Description = "Change background colour" };
                BtnInterpolation.ToolTip = new RedToolTip { Title = "Interpolation", Description = "Defines the shape types. None, Linear or Bezier" };
                BtnTexture.ToolTip = new RedToolTip { Title = "Texture", Description = "Changes the texture of the surface" };
                BtnCloseModel.ToolTip = new RedToolTip { Title = "Close model", Description = "Add side walls to the model, from the model surface down to the bottom" };
                BtnCamera.ToolTip = new RedToolTip { Title = "Camera", Description = "Change the type of the camera to perspektive or orthographic" };
                SliderMeshFace.ToolTip = new RedToolTip { Title = "Mesh face size", Description = "Change the size of the faces that build the mesh of the 3D chart" };
                BtnMeshFace.ToolTip = new RedToolTip { Title = "Reset Mesh face", Description = "Reset \"Mesh face size\" to default" };
                SliderPointMergeThreshold.ToolTip = new RedToolTip { Title = "Merge threshold", Description = "Change the threshold for merging points" };
                BtnMergeThreshold.ToolTip = new RedToolTip { Title = "Reset Merge threshold", Description = "Reset \"Merge threshold\" to default" };
                SliderSensitivity.ToolTip = new RedToolTip { Title = "Sensitivity", Description = "Change the sensitivity with which the chart represents changes between adjacent data values" };
                BtnSensitivity.ToolTip = new RedToolTip { Title = "Reset Sensitivity", Description = "Reset \"Sensitivity\" to default" };
                SliderGroundLevel.ToolTip = new RedToolTip { Title = "Ground level", Description = "Changes the value that indicates the level of the ground in the chart" };
                BtnGroundLevel.ToolTip = new RedToolTip { Title = "Reset ground level", Description = "Reset \"Ground level\" to default" };
                SliderWireThickness.ToolTip = new RedToolTip { Title = "Wire thickness", Description = "Change the thickness of the wire frame" };
                BtnWireThickness.ToolTip = new RedToolTip { Title = "Reset wire thickness", Description = "Reset \"Wire thickness\" to default" };
                BtnEffect3D.ToolTip = new RedToolTip { Title = "Shader effect", Description = "Change the 3D effect of the chart" };
                BtnRenderBackside.ToolTip = new RedToolTip { Title = "Fill back side", Description = "Change the model back side from colour to transparency" };
            }
        }

        #endregion
       
        /// <summary>
        /// Excutes the right button help feature
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">Unused</param>
        private void Help_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Right-clicking the help target raises the shared help event with the key
            // ChartSettingPanel; whatever handles Tools.OnRightMouseHelpClick decides what to
            // show.
            Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = "ChartSettingPanel" });
        }
    }
}
