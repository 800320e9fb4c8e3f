// Callers write both BoxType.X and Box.BoxType.X: the enum is nested in Box, and this alias makes
// the short spelling name the same enum everywhere.
global using BoxType = Alravio.Box.BoxType;

namespace Alravio
{
    public partial class Box
    {
        /// <summary>
        /// The kind of a box, and the block type id in a saved file: Store writes the numbers
        /// below (Math 0 ... CustomLabelColors 256) and reads them back through this enum, so the
        /// values must not change. Types that no save code writes (Result onwards) get ids above
        /// the written ones, so a block with an unknown id falls to Store's skip branch.
        /// </summary>
        public enum BoxType
        {
            Math = 0,
            Edit = 1,
            Image = 2,
            Slider = 4,
            Chart = 5,
            Plot = 6,
            Label = 8,
            DBTable = 9,
            ImageData = 12,
            PageLock = 13,
            Unit = 16,
            Format = 17,
            Microphone = 18,
            UnitEnabled = 19,
            EditExtension = 20,
            ChartExtension = 21,
            DBExtension = 24,
            ImageExtension = 25,
            SliderExtension = 26,
            Settings = 27,
            Result = 28,
            TXDisplay = 29,
            Class = 30,
            Program = 31,
            Flow = 32,
            ProgramExtension = 33,
            Surface = 34,
            Php = 35,
            Text = 36,
            DemoFile = 255,
            CustomLabelColors = 256
        }
    }
}
