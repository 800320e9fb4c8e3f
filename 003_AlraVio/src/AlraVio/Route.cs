namespace Alravio
{
    /// <summary>
    /// One cell of TextGrid.route: the next cell the scanner reads. 0,0 ends the chain.
    /// </summary>
    public struct Route
    {
        public ushort nextCol;
        public ushort nextRow;
    }
}
