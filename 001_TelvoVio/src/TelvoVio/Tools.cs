namespace TelvoVio
{
    /// <summary>
    /// Hands the program's tool tip language and help requests to the panels of this library.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// The language the panels write their tool tips in; the program sets it through
        /// OnToolTipRegionChangeFinished.
        /// </summary>
        public static string ToolTipRegion { get; private set; } = "English";

        public static event ToolTipRegionChangeFinishedEventHandler ToolTipRegionChangeFinished;

        public static void OnToolTipRegionChangeFinished(ToolTipRegionChangedEventArgs e)
        {
            ToolTipRegion = e.Region;
            ToolTipRegionChangeFinished?.Invoke(e);
        }

        public delegate void RightMouseHelpClickEventHandler(object sender, RightMouseHelpClickEventArg e);

        /// <summary>
        /// Raised when the user asks a panel for help with the right mouse button; the program
        /// opens the help topic.
        /// </summary>
        public static event RightMouseHelpClickEventHandler RightMouseHelpClick;

        public static void OnRightMouseHelpClick(object sender, RightMouseHelpClickEventArg e)
        {
            RightMouseHelpClick?.Invoke(sender, e);
        }
    }
}
