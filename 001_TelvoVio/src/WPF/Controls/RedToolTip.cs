using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;

namespace WPF.Controls
{
    /// <summary>
    /// A tool tip with a bold title, a description and an optional footer title and description.
    /// </summary>
    public class RedToolTip : ToolTip
    {
        readonly TextBlock title = new TextBlock { FontWeight = FontWeights.Bold };
        readonly TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 0) };
        readonly TextBlock footer = new TextBlock { FontStyle = FontStyles.Italic, Margin = new Thickness(0, 6, 0, 0), Visibility = Visibility.Collapsed };
        readonly TextBlock footerDescription = new TextBlock { TextWrapping = TextWrapping.Wrap, Visibility = Visibility.Collapsed };

        public RedToolTip()
        {
            MaxWidth = 320;
            StackPanel panel = new StackPanel();
            panel.Children.Add(title);
            panel.Children.Add(description);
            panel.Children.Add(footer);
            panel.Children.Add(footerDescription);
            Content = panel;
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public string Description
        {
            get { return description.Text; }
            set { description.Text = value; }
        }

        public string FooterTitle
        {
            get { return footer.Text; }
            set
            {
                footer.Text = value;
                footer.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string FooterDescription
        {
            get { return footerDescription.Text; }
            set
            {
                footerDescription.Text = value;
                footerDescription.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Gives a ribbon tool tip the thin light grey border and dark grey text of the program's
        /// tool tips; the background is left as it is.
        /// </summary>
        public static void SetBorder(RibbonToolTip toolTip)
        {
            toolTip.BorderThickness = new Thickness(1.0);
            toolTip.BorderBrush = new SolidColorBrush(Color.FromRgb(190, 190, 190));
            toolTip.Foreground = new SolidColorBrush(Color.FromRgb(66, 66, 66));
        }
    }
}
