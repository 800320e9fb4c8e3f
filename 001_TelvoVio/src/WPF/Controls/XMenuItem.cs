using System.Windows;
using System.Windows.Controls;
using TelvoVio;

namespace WPF.Controls
{
    /// <summary>
    /// A menu item that follows the edition the way TelvoVio.XButton does: with IsAutoVersion set,
    /// HideFreeware collapses it and DisableFreeware greys it out when Version.VersionChanged
    /// reports the free edition, and a click on a DisableFreeware item in the free edition raises
    /// ClickDesabled and shows the freeware alert instead of Click.
    /// </summary>
    public class XMenuItem : MenuItem
    {
        public static readonly DependencyProperty IsAutoVersionProperty = DependencyProperty.Register("IsAutoVersion", typeof(bool), typeof(XMenuItem));
        public static readonly DependencyProperty HideFreewareProperty = DependencyProperty.Register("HideFreeware", typeof(bool), typeof(XMenuItem));
        public static readonly DependencyProperty DisableFreewareProperty = DependencyProperty.Register("DisableFreeware", typeof(bool), typeof(XMenuItem));

        public XMenuItem()
        {
            // As in XButton, hiding and greying out happen only when a VersionChanged event is
            // raised; the static event keeps every item it was subscribed from.
            Version.VersionChanged += Version_VersionChanged;
        }

        public bool IsAutoVersion
        {
            get { return (bool)GetValue(IsAutoVersionProperty); }
            set { SetValue(IsAutoVersionProperty, value); }
        }

        public bool HideFreeware
        {
            get { return (bool)GetValue(HideFreewareProperty); }
            set { SetValue(HideFreewareProperty, value); }
        }

        public bool DisableFreeware
        {
            get { return (bool)GetValue(DisableFreewareProperty); }
            set { SetValue(DisableFreewareProperty, value); }
        }

        private bool IsDisabled
        {
            get { return DisableFreeware && IsAutoVersion; }
        }

        private void Version_VersionChanged(object sender, Version.VersionChangedEventArgs e)
        {
            if (IsAutoVersion)
            {
                if (HideFreeware && e.IsFreeware)
                    Visibility = Visibility.Collapsed;
                else
                    Visibility = Visibility.Visible;

                // Only changes the brush and never sets IsEnabled, so the item still gets clicks
                // and OnClick decides what they do. Nothing restores the brush later.
                if (DisableFreeware && e.IsFreeware)
                    Foreground = MediaDye.DisabledForegroundBrush;
            }
        }

        /// <summary>
        /// The edition is checked again at click time, so an item greyed out earlier clicks
        /// normally in the paid edition.
        /// </summary>
        protected override void OnClick()
        {
            if (IsDisabled && Version.IsFreeware)
                OnClickDesabled(this, new ClickDisabledEventArgs());
            else
                base.OnClick();
        }

        public delegate void ClickDisabledEventHandler(object sender, ClickDisabledEventArgs e);

        public event ClickDisabledEventHandler ClickDesabled;

        /// <summary>
        /// A handler can set Handled to suppress the freeware alert.
        /// </summary>
        public void OnClickDesabled(object sender, ClickDisabledEventArgs e)
        {
            if (ClickDesabled != null) ClickDesabled(sender, e);
            if (e.Handled == false)
                RCPanel.MessageBox.FreewareAlert();
        }
    }
}
