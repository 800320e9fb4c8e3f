namespace Alravio
{
    /// <summary>
    /// A cell position in a TextGrid.
    /// </summary>
    public struct GridPos
    {
        public int col;
        public int row;
    }
}
