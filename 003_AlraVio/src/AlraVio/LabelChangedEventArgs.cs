using System;

namespace Alravio
{
    /// <summary>
    /// What a label box tells its tool box after a change: the shown text or the name of the
    /// variable it refers to, which of the two it shows, and its rotation in degrees.
    /// </summary>
    public class LabelChangedEventArgs : EventArgs
    {
        public string Text { get; set; }
        public string ReferenceText { get; set; }
        public bool IsInfoText { get; set; }
        public double Rotation { get; set; }
    }
}
