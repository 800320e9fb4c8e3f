/*
 * A toggle button that reacts to global version changes and can flash. When the static
 * Version.VersionChanged event fires, the handler hides, shows or greys the button from its Hide
 * and Disable flags, but only while IsAutoVersion is set. OnClick sends clicks to OnClickDisabled
 * instead of toggling while the button is disabled and the current version is freeware. Flashing
 * uses three one-shot timers. UpTimer and DownTimer restart each other to alternate IsChecked, and
 * LimitTimer ends the cycle and raises FlashTerminated.
 */
using RCPanel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Timers;

namespace TelvoVio
{
    /// <summary>
    /// Interaction logic for XToggleButton.xaml
    /// </summary>
    public partial class XToggleButton : ToggleButton
    {
        public XToggleButton() : base()
        {
            InitializeComponent();
            // Subscribing to the static event ties each instance to the global version state, and
            // the handler below applies visibility and disabled brushes on each change.
            WPF.Controls.Version.VersionChanged += new WPF.Controls.Version.VersionChangedEventHandler(Global_VersionChanged);

        }

        public string HelpLink { get; set; }
            
        static public readonly DependencyProperty IsAutoVersionProperty = DependencyProperty.Register("IsAutoVersion", typeof(bool), typeof(XToggleButton));
        public bool HideFreeware
        {
            get { return (bool)GetValue(HideFreewareProperty); }
            set { SetValue(HideFreewareProperty, value); }
        }
        static public readonly DependencyProperty HideFreewareProperty = DependencyProperty.Register("HideFreeware", typeof(bool), typeof(XToggleButton));
        public bool HideShareware
        {
            get { return (bool)GetValue(HideSharewareProperty); }
            set { SetValue(HideSharewareProperty, value); }
        }
        static public readonly DependencyProperty HideSharewareProperty = DependencyProperty.Register("HideShareware", typeof(bool), typeof(XToggleButton));
        public bool IsAutoVersion
        {
            get { return (bool)GetValue(IsAutoVersionProperty); }
            set { SetValue(IsAutoVersionProperty, value); }
        }

        static public readonly DependencyProperty DisableFreewareProperty = DependencyProperty.Register("DisableFreeware", typeof(bool), typeof(XToggleButton));
        public bool DisableFreeware
        {
            get { return (bool)GetValue(DisableFreewareProperty); }
            set { SetValue(DisableFreewareProperty, value); }
        }

        /// <summary>
        /// True only when both flags are set. OnClick also checks the global Version.IsFreeware, so
        /// a disabled button still toggles in non-freeware versions.
        /// </summary>
        bool IsDisabled
        {
            get { return DisableFreeware && IsAutoVersion; }
        }

        protected virtual void Global_VersionChanged(object sender, WPF.Controls.Version.VersionChangedEventArgs e)
        {
            // With IsAutoVersion false the event is ignored, and Visibility and Foreground keep
            // their current values.
            if (IsAutoVersion)
            {

                // AutoVersion
                if (HideFreeware && e.IsFreeware) {
                    this.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (HideShareware && e.IsShareware) {
                    this.Visibility = System.Windows.Visibility.Collapsed;
                }
                else {
                    this.Visibility = System.Windows.Visibility.Visible;
                }

                if (DisableFreeware && e.IsFreeware)
                {
                    // Only TextBlocks that are direct children of a DockPanel content get the same
                    // brush. Elements nested deeper, or content of any other type, are left alone.
                    Foreground = MediaDye.DisabledForegroundBrush;

                    if ((Content as DockPanel) != null)
                    {
                        foreach (object o in (Content as DockPanel).Children)
                        {
                            if ((o as TextBlock) != null)
                            {
                                ((TextBlock)o).Foreground = MediaDye.DisabledForegroundBrush;
                            }
                        }
                    }
                }
            }
        }

        #region click

        protected override void OnClick()
        {
            // Skipping base.OnClick means no toggle, no Click event and no command. ClickDesabled
            // subscribers are told instead and may suppress the freeware alert.
            if (IsDisabled && WPF.Controls.Version.IsFreeware)
            {
                this.OnClickDisabled(this, new WPF.Controls.ClickDisabledEventArgs());
            }
            else
            {
                base.OnClick();
            }
        }

        public event ClickDisabledEventHandler ClickDesabled;
        public delegate void ClickDisabledEventHandler(object sender, WPF.Controls.ClickDisabledEventArgs e);

        /// <summary>
        /// Handlers run first and may set e.Handled to true. If none does, FreewareAlert is called
        /// afterwards.
        /// </summary>
        public void OnClickDisabled(object sender, WPF.Controls.ClickDisabledEventArgs e)
        {
            if (ClickDesabled != null)
            {
                ClickDesabled(sender, e);
            }

            if (!e.Handled)
            {
                RCPanel.MessageBox.FreewareAlert();
            }
        }

        #endregion

        #region Flashing

        public event FlashTerminatedEventHandler FlashTerminated;
        public delegate void FlashTerminatedEventHandler(object sender);
        protected void OnFlashTerminated(object sender)
        {
            if (FlashTerminated != null)
            {
                FlashTerminated(sender);
            }
        }

        /// <summary>
        /// System.Timers timers raise Elapsed on a thread-pool thread, so the handlers send
        /// IsChecked changes through Dispatcher.BeginInvoke.
        /// </summary>
        Timer UpTimer { get; set; }
        Timer DownTimer { get; set; }
        Timer LimitTimer { get; set; }

        /// <summary>
        /// Intervals are in milliseconds. Values set by the four-argument StartFlash stay in place
        /// and are reused by later one-argument calls.
        /// </summary>
        double UpTime { get; set; } = 400;
        double DownTime { get; set; } = 400;
        double LimitTime { get; set; } = 0;

        /// <summary>
        /// Chooses whether UpTimer or DownTimer runs first.
        /// </summary>
        bool StartHigh { get; set; } = true;

        /// <summary>
        /// Each call disposes any earlier timers and then builds three new ones.
        /// </summary>
        void RunTimer()
        {
            // Disposing here keeps a second StartFlash from leaving the previous up/down pair
            // alternating alongside the new one.
            UpTimer?.Dispose();
            DownTimer?.Dispose();
            LimitTimer?.Dispose();
            
            UpTimer = new Timer(UpTime);
            DownTimer = new Timer(DownTime);
            // LimitTime must be above zero here, because the Timer constructor rejects an interval
            // of zero or less. StartFlash sets it before each run.
            LimitTimer = new Timer(LimitTime);

            UpTimer.Elapsed += new ElapsedEventHandler(UpTimer_Elapsed);
            DownTimer.Elapsed += new ElapsedEventHandler(DownTimer_Elapsed);
            LimitTimer.Elapsed += new ElapsedEventHandler(LimitTimer_Elapsed);

            // Each timer fires once and is then restarted by the other, so the chain stops as soon
            // as either is stopped.
            UpTimer.AutoReset = false;
            DownTimer.AutoReset = false;
            LimitTimer.AutoReset = false;

            // Trace with StartHigh true and 400/400: IsChecked becomes false at 400 ms, true at
            // 800 ms and false at 1200 ms, until LimitTimer fires. IsChecked itself is not set at
            // the start.
            if (StartHigh)
            {
                UpTimer.Start();
            }
            else
            {
                DownTimer.Start();
            }

            LimitTimer.Start();
        }

        /// <summary>
        /// This stops the alternation but leaves IsChecked as the last phase set it.
        /// FlashTerminated is raised on the timer thread, not the UI thread.
        /// </summary>
        void LimitTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            UpTimer.Stop();
            DownTimer.Stop();
            OnFlashTerminated(this);
        }

        void DownTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // BeginInvoke queues the change on the UI thread without waiting, so UpTimer
                // starts at once and its interval counts from this point.
                Dispatcher.BeginInvoke(new Action(() =>
            {
                IsChecked = true;
            }));
                UpTimer.Start();
            }
            catch (Exception) { }
        }

        void UpTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
            {
                IsChecked = false;
            }));
                DownTimer.Start();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The value becomes the LimitTimer interval in milliseconds. UpTime, DownTime and
        /// StartHigh keep their current values.
        /// </summary>
        public void StartFlash(double ticks)
        {
            LimitTime = ticks;
            RunTimer();
        }

        /// <summary>
        /// Sets the phase lengths and the starting phase, then passes the first argument on as the
        /// overall limit interval.
        /// </summary>
        public void StartFlash(double seconds, double up, double down, bool startHigh)
        {
            UpTime = up;
            DownTime = down;
            StartHigh = startHigh;
            StartFlash(seconds);
        }

        /// <summary>
        /// Stops whichever timers exist without disposing them and sets the final IsChecked.
        /// FlashTerminated is not raised on this path.
        /// </summary>
        public void StopFlash(bool check)
        {
            LimitTimer?.Stop();
            UpTimer?.Stop();
            DownTimer?.Stop();
            IsChecked = check;
        }
        #endregion
    }
}
