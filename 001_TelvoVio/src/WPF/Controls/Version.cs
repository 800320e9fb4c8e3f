namespace WPF.Controls
{
    /// <summary>
    /// The edition the program runs as. It starts as the free edition; the program's licence code
    /// raises VersionChanged when that changes, and the edition-dependent controls follow it.
    /// </summary>
    public static class Version
    {
        public static bool IsFreeware { get; private set; } = true;

        public delegate void VersionChangedEventHandler(object sender, VersionChangedEventArgs e);

        public static event VersionChangedEventHandler VersionChanged;

        public static void OnVersionChanged(object sender, VersionChangedEventArgs e)
        {
            IsFreeware = e.IsFreeware;
            VersionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// The free edition unless IsShareware is set.
        /// </summary>
        public class VersionChangedEventArgs : System.EventArgs
        {
            public bool IsFreeware { get; set; } = true;

            public bool IsShareware
            {
                get { return !IsFreeware; }
                set { IsFreeware = !value; }
            }
        }
    }
}
