using System;

namespace TelvoVio
{
    /// <summary>
    /// Sent by the pipe monitor panel: the pipe count the user entered, or the reason why the
    /// entry was refused.
    /// </summary>
    public class PipePanelEventArgs : EventArgs
    {
        public int PipeCount { get; set; }
        public string ErrorMsg { get; set; }
    }
}
