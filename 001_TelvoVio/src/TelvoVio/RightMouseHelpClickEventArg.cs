using System;

namespace TelvoVio
{
    /// <summary>
    /// Names the help topic asked for with the right mouse button.
    /// </summary>
    public class RightMouseHelpClickEventArg : EventArgs
    {
        public string Help { get; set; }
    }
}
