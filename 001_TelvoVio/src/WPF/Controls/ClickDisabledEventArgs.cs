using System;

namespace WPF.Controls
{
    /// <summary>
    /// Raised by a control that the free edition disables; a handler sets Handled to suppress the
    /// default alert.
    /// </summary>
    public class ClickDisabledEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
