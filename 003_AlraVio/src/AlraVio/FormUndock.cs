using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Alravio
{
    /// <summary>
    /// A separate window that shows an undocked result box instead of the worksheet. Every new
    /// calculation frees the old result, which closes this window, and then shows the new result
    /// in it again; so closing only hides the window while the main window is open. With
    /// IsPreserve the shown result is kept and new results go to the worksheet as usual.
    /// </summary>
    public class FormUndock : Window
    {
        private readonly Canvas host = new Canvas();

        public bool IsPreserve { get; set; } = false;

        public FormUndock()
        {
            Title = "Result";
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Content = host;
        }

        /// <summary>
        /// Moves the result box out of its old parent into this window, at the window's top left,
        /// marks it as undocked and shows the window. A box that is already shown here stays where
        /// it is and only sizes the window again.
        /// </summary>
        public void ShowResult(ResultBox rb)
        {
            if (rb.Parent != host)
            {
                if (rb.Parent is Panel)
                {
                    (rb.Parent as Panel).Children.Remove(rb);
                }
                host.Children.Add(rb);
            }
            rb.formUndock = this;
            rb.FrameLeft = 0;
            rb.FrameTop = 0;
            rb.Visibility = Visibility.Visible;
            host.Width = rb.FrameWidth;
            host.Height = rb.FrameHeight;
            Show();
        }

        /// <summary>
        /// Hides instead of closing while the main window is shown, so the next ShowResult can
        /// show the window again. When the main window has closed, the window really closes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (MainWindow.Self != null && MainWindow.Self.IsVisible)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
