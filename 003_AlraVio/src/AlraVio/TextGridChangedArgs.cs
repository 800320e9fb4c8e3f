/*
 * Plain data holder pairing a MathBox with a column, a row and an IsHandled flag.
 */
namespace Alravio
{
    public class TextGridChangedArgs
    {
        public MathBox mathBox { get; set; }

        public int column { get; set; }

        public int row { get; set; }

        public bool IsHandled { get; set; }
    }
}
