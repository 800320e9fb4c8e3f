using AlraVio;

namespace CalbeLia
{
    /// <summary>
    /// Carries notice that a MathBox has changed, and in which
    /// cell of the TextGrid.
    /// </summary>
    public class TextGridChangedArgs
    {
        /// <summary>
        /// the source of change notification
        /// </summary>
        public MathBox mathBox { get; set; }
        /// <summary>
        /// Together with row, this names the changed cell. Neither value is range-checked here.
        /// </summary>
        public int column { get; set; }
        public int row { get; set; }
        /// <summary>
        /// By default this is false.
        /// </summary>
        public bool IsHandled { get; set; }

    }
}
