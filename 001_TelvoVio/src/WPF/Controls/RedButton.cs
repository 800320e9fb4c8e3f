using System.Windows;
using System.Windows.Controls;
using TelvoVio;

namespace WPF.Controls
{
    /// <summary>
    /// A button that follows the edition the way TelvoVio.XButton does: with IsAutoVersion and
    /// DisableFreeware set it is greyed out when Version.VersionChanged reports the free edition,
    /// and a click on it in the free edition raises ClickDesabled and shows the freeware alert
    /// instead of Click.
    /// </summary>
    public class RedButton : Button
    {
        public static readonly DependencyProperty IsAutoVersionProperty = DependencyProperty.Register("IsAutoVersion", typeof(bool), typeof(RedButton));
        public static readonly DependencyProperty DisableFreewareProperty = DependencyProperty.Register("DisableFreeware", typeof(bool), typeof(RedButton));

        public RedButton()
        {
            // The static event keeps every button it was subscribed from.
            Version.VersionChanged += Version_VersionChanged;
        }

        /// <summary>
        /// A plain CLR property, so it cannot be bound or styled.
        /// </summary>
        public string HelpLink { get; set; }

        public bool IsAutoVersion
        {
            get { return (bool)GetValue(IsAutoVersionProperty); }
            set { SetValue(IsAutoVersionProperty, value); }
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

        /// <summary>
        /// Only changes the brush and never sets IsEnabled, so the button still gets clicks and
        /// OnClick decides what they do. Nothing restores the brush later.
        /// </summary>
        private void Version_VersionChanged(object sender, Version.VersionChangedEventArgs e)
        {
            if (IsDisabled && e.IsFreeware)
                Foreground = MediaDye.DisabledForegroundBrush;
        }

        /// <summary>
        /// The edition is checked again at click time, so a button greyed out earlier clicks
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
