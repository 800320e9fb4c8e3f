/*
 * A button that shows, hides or dims itself when the global version changes, and that blocks its
 * normal click in freeware mode. The constructor subscribes to the static VersionChanged event,
 * and the handler acts only when IsAutoVersion is set, reading the Hide and Disable flags. OnClick
 * checks IsDisabled together with the static Version.IsFreeware. When the click is blocked, it
 * raises ClickDesabled, and unless a subscriber marks it handled, a freeware alert is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WPF.Controls;
using RCPanel;

namespace TelvoVio {
    public partial class XButton : Button {
        public static readonly DependencyProperty IsAutoVersionProperty = DependencyProperty.Register("IsAutoVersion", typeof(bool), typeof(XButton));
        public static readonly DependencyProperty HideFreewareProperty = DependencyProperty.Register("HideFreeware", typeof(bool), typeof(XButton));
        public static readonly DependencyProperty HideSharewareProperty = DependencyProperty.Register("HideShareware", typeof(bool), typeof(XButton));
        public static readonly DependencyProperty DisableFreewareProperty = DependencyProperty.Register("DisableFreeware", typeof(bool), typeof(XButton));

        public XButton() {
            this.InitializeComponent();
            // Because the event is static, every constructed button gets its own handler, and that
            // handler runs on each later version change.
            WPF.Controls.Version.VersionChanged += Version_VersionChanged;
        }

        public string HelpLink { get; set; }

        public bool HideFreeware {
            get { return (bool)GetValue(HideFreewareProperty); }
            set { SetValue(HideFreewareProperty, value); }
        }

        public bool HideShareware {
            get { return (bool)GetValue(HideSharewareProperty); }
            set { SetValue(HideSharewareProperty, value); }
        }

        public bool IsAutoVersion {
            get { return (bool)GetValue(IsAutoVersionProperty); }
            set { SetValue(IsAutoVersionProperty, value); }
        }

        public bool DisableFreeware {
            get { return (bool)GetValue(DisableFreewareProperty); }
            set { SetValue(DisableFreewareProperty, value); }
        }

        /// <summary>
        /// Both flags must be set, and OnClick further requires the current version to be freeware
        /// before it blocks a click.
        /// </summary>
        private bool IsDisabled {
            get { return DisableFreeware && IsAutoVersion; }
        }

        private void Version_VersionChanged(object sender, WPF.Controls.Version.VersionChangedEventArgs e) {
            // When IsAutoVersion is false, the event leaves Visibility and colors unchanged.
            if (IsAutoVersion) {
                // The freeware check runs before the shareware check, and any other case makes the
                // button visible again. For example, with HideShareware set, a shareware event
                // collapses the button, and a later freeware event with HideFreeware unset shows
                // it again.
                if (HideFreeware && e.IsFreeware) {
                    Visibility = Visibility.Collapsed;
                } else if (HideShareware && e.IsShareware) {
                    Visibility = Visibility.Collapsed;
                } else {
                    Visibility = Visibility.Visible;
                }

                // This dims both the button's Foreground and every direct TextBlock child of a
                // DockPanel content, since those children can carry their own Foreground.
                if (DisableFreeware && e.IsFreeware) {
                    Foreground = MediaDye.DisabledForegroundBrush;
                    if (Content is DockPanel) {
                        foreach (Object i in (Content as DockPanel).Children) {
                            if (i is TextBlock) {
                                (i as TextBlock).Foreground = MediaDye.DisabledForegroundBrush;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnClick() {
            // The freeware state is read at click time; when the click is blocked, base.OnClick is
            // skipped, so no Click event fires.
            if (IsDisabled && WPF.Controls.Version.IsFreeware) {
                OnClickDesabled(this, new ClickDisabledEventArgs());
            } else {
                base.OnClick();
            }
        }

        public event ClickDisabledEventHandler ClickDesabled;
        public void OnClickDesabled(object sender, ClickDisabledEventArgs e) {
            if (ClickDesabled != null) ClickDesabled(sender, e);
            // A subscriber sets e.Handled to suppress the default freeware alert.
            if (e.Handled == false) {
                RCPanel.MessageBox.FreewareAlert();
            }
        }

        public delegate void ClickDisabledEventHandler(object sender, ClickDisabledEventArgs e);
    }
}
