using System;
using TelvoVio;

namespace Alravio
{
    /// <summary>
    /// A choice made in the tool bar of a result table: which setting changed (header or
    /// background) and its new value.
    /// </summary>
    public class ResultTableEventArgs : EventArgs
    {
        public TableEventType EventType { get; set; }
        public HeaderVisibility ShowHeader { get; set; }
        public TableBackground Background { get; set; }
    }
}
