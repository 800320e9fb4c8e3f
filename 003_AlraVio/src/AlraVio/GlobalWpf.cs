using System.Windows.Media;

namespace Alravio
{
    /// <summary>
    /// Shared WPF brushes of the pads.
    /// </summary>
    public static class GlobalWpf
    {
        /// <summary>
        /// The background behind the keys of the virtual keyboard, a shade lighter than the keys.
        /// </summary>
        public static Brush funcButtonColor = new SolidColorBrush(Color.FromRgb(240, 240, 240));
    }
}
