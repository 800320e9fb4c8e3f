using System;

namespace TelvoVio
{
    public delegate void ToolTipRegionChangedEventHandler(ToolTipRegionChangedEventArgs e);
    public delegate void ToolTipRegionChangeFinishedEventHandler(ToolTipRegionChangedEventArgs e);

    /// <summary>
    /// Carries the language of the tool tips, "German" or "English".
    /// </summary>
    public class ToolTipRegionChangedEventArgs : EventArgs
    {
        public string Region { get; set; }
    }
}
