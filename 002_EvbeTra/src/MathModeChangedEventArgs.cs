using System;

namespace EvbeTra
{
    /// <summary>
    /// Carries the accuracy and angle modes to the NumberTools.MathModeChanged and TriModeChanged
    /// handlers; both events send both modes as they stand after the change.
    /// </summary>
    public class MathModeChangedEventArgs : EventArgs
    {
        public MathAccuracyMode Mode { get; }
        public TriMode Tri { get; }

        public MathModeChangedEventArgs(MathAccuracyMode mode, TriMode tri)
        {
            Mode = mode;
            Tri = tri;
        }
    }
}
