/*
 * A toolbar for a WpfSliderBox that passes button clicks on to that box: closing, z-order changes,
 * reference pasting, auto-calc toggling and two-click region selection. Only the slider-box
 * constructor stores the box, switches auto-calc on and wires the tooltip language handler; the
 * parameterless constructor only loads the XAML, which leaves sliderBox unset for the handlers.
 * Tooltips are set once at construction from MainWindow.ToolTipRegion and then refreshed whenever
 * MainWindow raises ToolTipRegionChangeFinished. Dispose removes that subscription, so the static
 * event no longer keeps the toolbar reachable. While a region start point is pending, the region
 * button flashes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WPF.Controls;
using TelvoVio;


namespace Alravio
{
    /// <summary>
    /// Interaction logic for SliderToolBox.xaml
    /// </summary>
    /// <summary>
    /// the Slider ToolBox
    /// </summary>
    public partial class SliderToolBox : RedToolBarTray, IDisposable
    {
        /// <summary>
        /// Makes Dispose run the unsubscribe at most once per instance.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// constructor 
        /// </summary>
        public SliderToolBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructor for RedSlider
        /// </summary>
        /// <param name="sb">the slider box</param>
        public SliderToolBox(WpfSliderBox sb)
            :this()
        {
            // Stored before anything else because every button handler below goes through this
            // box.
            sliderBox = sb;
            this.Visibility = Visibility.Visible;
            // A ZIndex of 10 draws the toolbar above sibling elements in the same panel that have
            // a lower ZIndex.
            this.SetValue(Panel.ZIndexProperty, 10);
            this.Height = 28;
            sliderBox.IsAutoCalc = true;

            // initiate the ToolTips
            MainWindow_ToolTipRegionChangeFinished(new ToolTipRegionChangedEventArgs { Region = MainWindow.ToolTipRegion });

            // subscribe to the ToolTip changing Event
            MainWindow.ToolTipRegionChangeFinished += new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChangeFinished);
        }

        /// <summary>
        /// Dispose the sliderBox ToolBox
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;
            // A new delegate still detaches the handler, because delegate equality compares the
            // target instance and method rather than the delegate object.
            MainWindow.ToolTipRegionChangeFinished -= new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChangeFinished);
            disposed = true;
        }

        /// <summary>
        /// represents the sliderBox
        /// </summary>
        private WpfSliderBox sliderBox { get; set; }

        private void BtnHelp_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }

        private void BtnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The toolbar leaves the main window first, and then the box is released.
            MainWindow.RemoveToolBar(this);
            sliderBox.FreeBox();
        }

        private void BtnBringToFront_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            sliderBox.BringToFront();
            // Places the slider one layer above its box so it stays visible after the box comes to
            // the front; a box at ZIndex 5 puts the slider at 6.
            Panel.SetZIndex(sliderBox.RedSlider, Panel.GetZIndex(sliderBox) + 1);
        }

        private void BtnSentoBack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            sliderBox.SendToBack();
        }

        private void BtnAnchor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void BtnReference_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            sliderBox.SetReferenceOnClick();
        }

        private void BtnAutocalc_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The box's flag is toggled first and then mirrored onto the button, so the button
            // always shows the box's actual state.
            sliderBox.IsAutoCalc = !sliderBox.IsAutoCalc;
            BtnAutocalc.IsChecked = sliderBox.IsAutoCalc;
        }

        private void BtnRegion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // If a selection start is pending after SetSelection, the button flashes; otherwise
            // that click finished the range, and the button goes back to transparent.
            sliderBox.SetSelection();
            if (sliderBox.IsSelStartActivated)
            {
                StartFlash();
                return;
            }
            BtnRegion.Background = System.Windows.Media.Brushes.Transparent;
        }

        private ColorAnimation FlashAnimation { get; set; }

        private void StartFlash()
        {
            Color from = MediaDye.CheckedBtnColor;
            // Subtracting an ARGB of (255,0,0,0) lowers only the alpha, so for an opaque checked
            // colour the target is the same colour with zero alpha.
            Color to = Color.Subtract(from, Color.FromArgb(255, 0, 0, 0));
            FlashAnimation = new ColorAnimation(from, to, new Duration(TimeSpan.FromMilliseconds(250)));
            // A 250 ms run with AutoReverse gives one blink every 500 ms, repeated for 10 seconds,
            // which is about 20 blinks before Completed fires.
            FlashAnimation.RepeatBehavior = new RepeatBehavior(TimeSpan.FromSeconds(10));
            FlashAnimation.AutoReverse = true;
            FlashAnimation.Completed += new EventHandler(FlashAnimation_Completed);
            // A new brush is needed because the shared Brushes.Transparent is frozen and cannot be
            // animated.
            BtnRegion.Background = new SolidColorBrush();
            BtnRegion.Background.BeginAnimation(SolidColorBrush.ColorProperty, FlashAnimation);
            return;
        }

        void FlashAnimation_Completed(object sender, EventArgs e)
        {
            // Replacing the animated brush stops the flash once its ten seconds are up.
            BtnRegion.Background = Brushes.Transparent;
        }

        #region Tooltips =================================================================

        private void MainWindow_ToolTipRegionChangeFinished(ToolTipRegionChangedEventArgs e)
        {
            // get the formula tool tips
            if (e.Region == "German")
            {
                // Only the exact string "German" selects German text; any other region falls back
                // to English.
                TBSliderName.ToolTip = new RedToolTip { Title = "Slider Name", Description = "Dieser Name representiert in einer Formel den Wert des Sliders" };
                BtnReference.ToolTip = new RedToolTip { Title = "Referenz Variable", Description = "Setzt die selektierte Variable als Slider Referenz ein" };
                BtnRegion.ToolTip = new RedToolTip { Title = "Bereich auswählen", Description = "Klicken Sie den Button in der ersten Position. Dann schieben Sie den Slider in die zweite Position und klicken den Button erneut" };
            }
            else
            {
                TBSliderName.ToolTip = new RedToolTip { Title = "Slider name", Description = "This name represents the value of the slider in a formula" };
                BtnReference.ToolTip = new RedToolTip { Title = "Paste range variable", Description = "Paste the selected variable as reference to this slider" };
                BtnRegion.ToolTip = new RedToolTip { Title = "Region selection", Description = "Click this button in the first value position. Then move to the second position and repeat." };
            }

            // These three tooltips come from the shared ToolTips texts and are set the same way
            // for every region.
            BtnClose.ToolTip = new RedToolTip { Title = ToolTips.BoxCloseToolTip.Title, Description = ToolTips.BoxCloseToolTip.Description };
            BtnBringToFront.ToolTip = new RedToolTip { Title = ToolTips.BringToFrontTitle, Description = ToolTips.BringToFrontDescription };
            BtnSendToBack.ToolTip = new RedToolTip { Title = ToolTips.SendToBackTitle, Description = ToolTips.SendToBackDescription };

        }
        #endregion Tooltips

    }
}
