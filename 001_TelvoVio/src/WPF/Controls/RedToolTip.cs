using System.Windows;
using System.Windows.Controls;

namespace WPF.Controls
{
    /// <summary>
    /// A tool tip with a bold title, a description and an optional footer line.
    /// </summary>
    public class RedToolTip : ToolTip
    {
        readonly TextBlock title = new TextBlock { FontWeight = FontWeights.Bold };
        readonly TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 0) };
        readonly TextBlock footer = new TextBlock { FontStyle = FontStyles.Italic, Margin = new Thickness(0, 6, 0, 0), Visibility = Visibility.Collapsed };

        public RedToolTip()
        {
            MaxWidth = 320;
            StackPanel panel = new StackPanel();
            panel.Children.Add(title);
            panel.Children.Add(description);
            panel.Children.Add(footer);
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
    }
}
