using System;

namespace Alravio
{
    /// <summary>
    /// Carries a changed result format to the MathBox display events; each event reads only the
    /// members it is about.
    /// </summary>
    public class MathBoxEventArgs : EventArgs
    {
        public DisplayMode Mode { get; set; }
        public DisplaySubMode SubMode { get; set; }
        public int DigitPlaces { get; set; }
        public Prefix APrefix { get; set; }
        public Prefix EPrefix { get; set; }
    }
}
