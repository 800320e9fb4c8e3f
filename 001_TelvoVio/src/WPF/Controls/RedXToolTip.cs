using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace WPF.Controls
{
    /// <summary>
    /// The tool tip of the ribbon and the function window: a RedToolTip (bold title, description)
    /// with its own width, the language of its texts, an optional footer image, the height its text
    /// needs, and a ToolTipOpen event that reports the height it opened with.
    /// </summary>
    public class RedXToolTip : RedToolTip
    {
        readonly Image footerImage = new Image { Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 6, 0, 0), Visibility = Visibility.Collapsed };
        bool german;

        public RedXToolTip()
        {
            // Every caller sets Width itself, so the cap of the base class would only cut wide tips.
            MaxWidth = double.PositiveInfinity;
            ((Panel)Content).Children.Add(footerImage);
        }

        /// <summary>
        /// True when Title and Description are German; sets the Language of the tip accordingly.
        /// </summary>
        public bool German
        {
            get { return german; }
            set
            {
                german = value;
                Language = XmlLanguage.GetLanguage(value ? "de-DE" : "en-US");
            }
        }

        /// <summary>
        /// Shown below the texts; null shows nothing.
        /// </summary>
        public ImageSource FooterImageSource
        {
            get { return footerImage.Source; }
            set
            {
                footerImage.Source = value;
                footerImage.Visibility = value == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// The height the texts take at the tip's Width, used to place the copy of the tip that the
        /// function window draws on the worksheet. While the tip is open it is the height it is
        /// shown with.
        /// </summary>
        public double SheetHeight
        {
            get
            {
                UIElement content = (UIElement)Content;
                if (!IsOpen)
                    content.Measure(new Size(double.IsNaN(Width) ? double.PositiveInfinity : Width, double.PositiveInfinity));
                return content.DesiredSize.Height;
            }
        }

        public delegate void ToolTipOpenEventHandler(object sender, RedToolTipArgs e);

        /// <summary>
        /// Raised each time the tip opens, with the tip's height.
        /// </summary>
        public event ToolTipOpenEventHandler ToolTipOpen;

        protected override void OnOpened(RoutedEventArgs e)
        {
            base.OnOpened(e);
            if (ToolTipOpen != null) ToolTipOpen(this, new RedToolTipArgs { Height = ActualHeight });
        }
    }
}
