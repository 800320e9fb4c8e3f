using System.Windows;

namespace RCPanel
{
    public static class MessageBox
    {
        /// <summary>
        /// Tells the user that the free edition does not offer the function just clicked.
        /// </summary>
        public static void FreewareAlert()
        {
            System.Windows.MessageBox.Show("This function is not available in the free edition.", "Free edition",
                MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
