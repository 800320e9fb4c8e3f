using System.ComponentModel;

namespace EvbeTra
{
    /// <summary>
    /// The engine's run state: the accuracy and angle modes every Number calculation follows, the
    /// worker of the running calculation and the NewDim switch. Mode.mathMode and Mode.triMode
    /// read the same two modes from here.
    /// </summary>
    public static class NumberTools
    {
        public delegate void MathModeChangedEventHandler(MathModeChangedEventArgs e);
        public delegate void TriModeChangedEventHandler(MathModeChangedEventArgs e);

        /// <summary>
        /// Raised on every set of MathMode, also when the value stays the same, so the menu
        /// checkmarks follow the mode set at start-up.
        /// </summary>
        public static event MathModeChangedEventHandler MathModeChanged;
        /// <summary>
        /// Raised on every set of triMode.
        /// </summary>
        public static event TriModeChangedEventHandler TriModeChanged;

        /// <summary>
        /// The worker of the running calculation; null while none runs. A stop request
        /// (CancelAsync) on it makes CalcTools.UserBreak report the break.
        /// </summary>
        public static BackgroundWorker bgWorker;

        /// <summary>
        /// When set, list op list gives the outer product (Number.FieldAB) instead of the element
        /// by element result.
        /// </summary>
        public static bool newDimension;

        private static MathAccuracyMode _MathMode = MathAccuracyMode.Double;
        public static MathAccuracyMode MathMode
        {
            get { return _MathMode; }
            set
            {
                _MathMode = value;
                MathModeChanged?.Invoke(new MathModeChangedEventArgs(_MathMode, _triMode));
            }
        }

        private static TriMode _triMode = TriMode.radian;
        public static TriMode triMode
        {
            get { return _triMode; }
            set
            {
                _triMode = value;
                TriModeChanged?.Invoke(new MathModeChangedEventArgs(_MathMode, _triMode));
            }
        }
    }
}
