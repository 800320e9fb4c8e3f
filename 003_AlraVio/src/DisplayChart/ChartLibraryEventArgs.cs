using AlraVio;

namespace DisplayChart
{
    /// <summary>
    /// Klasa argumentu zdarzenia tworznia nowego wykresu.
    /// </summary>
    public class ChartLibraryEventArgs
    {
        /// <summary>
        /// Wskaźnik utworzonego panela wykresu.
        /// </summary>
        public ChartBox Box { get; set; }
    }
}
