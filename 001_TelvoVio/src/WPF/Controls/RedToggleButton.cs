using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;

namespace WPF.Controls
{
    /// <summary>
    /// 버젼에 따라 표시 여부를 자동으로 바꿀 수 있는 ToggleButton
    /// </summary>
    public class RedToggleButton : ToggleButton
    {
        /// <summary>
        /// GUI표시가 오토버젼일 경우 이용되는 property로써, 버젼에 따른 자동 표시 여부를 True, False 값으로 지정할 수 있다.
        /// </summary>
        public static readonly DependencyProperty IsAutoVersionProperty = DependencyProperty.Register("IsAutoVersion", typeof(bool), typeof(RedToggleButton));

        /// <summary>
        /// GUI표시가 오토버젼일 경우 이용되는 property로써, freeware버젼에서 visibility를 Collapsed할 개체의 유무를 True, False 값으로 지정할 수 있다.
        /// </summary>
        public static readonly DependencyProperty HideFreewareProperty = DependencyProperty.Register("HideFreeware", typeof(bool), typeof(RedToggleButton));

        /// <summary>
        /// GUI표시가 오토버젼일 경우 이용되는 property로써, shareware버젼에서 visibility를 Collapsed할 개체의 유무를 True, False 값으로 지정할 수 있다.
        /// </summary>
        public static readonly DependencyProperty HideSharewareProperty = DependencyProperty.Register("HideShareware", typeof(bool), typeof(RedToggleButton));

        /// <summary>
        /// A plain CLR property, so it cannot be bound or styled.
        /// </summary>
        public string HelpLink { set; get; }

        #region dependency property override

        public bool HideFreeware
        {
            get { return (bool)GetValue(RedToggleButton.HideFreewareProperty); }
            set { SetValue(RedToggleButton.HideFreewareProperty, value); }
        }

        public bool HideShareware
        {
            get { return (bool)GetValue(RedToggleButton.HideSharewareProperty); }
            set { SetValue(RedToggleButton.HideSharewareProperty, value); }
        }

        public bool IsAutoVersion
        {
            get { return (bool)GetValue(RedToggleButton.IsAutoVersionProperty); }
            set { SetValue(RedToggleButton.IsAutoVersionProperty, value); }
        }

        #endregion

        public RedToggleButton()
            : base()
        {
            // Transparent background and zero border give the flat look; a style that sets these
            // locally elsewhere overrides them.
            this.Background = Brushes.Transparent;
            this.BorderThickness = new Thickness(0);

            // Subscribes to a static event, so the static event holds a reference to every button
            // created, and each button reacts to every edition change for as long as it stays
            // subscribed.
            Version.VersionChanged += new Version.VersionChangedEventHandler(Global_VersionChanged);
        }

        /// <summary>
        /// Does nothing while IsAutoVersion is false, so Visibility then keeps whatever value it
        /// had before.
        /// </summary>
        protected virtual void Global_VersionChanged(object sender, Version.VersionChangedEventArgs e)
        {
            if (this.IsAutoVersion)
            {
                // HideFreeware is checked before HideShareware. If both flags are set and the
                // event reports both editions, the freeware rule collapses the button first.
                if (this.HideFreeware && e.IsFreeware == true)
                {
                    this.Visibility = Visibility.Collapsed;
                }
                else if (this.HideShareware && e.IsShareware == true)
                {
                    this.Visibility = Visibility.Collapsed;
                }
                else
                    this.Visibility = Visibility.Visible;
            }
        }
    }
}
