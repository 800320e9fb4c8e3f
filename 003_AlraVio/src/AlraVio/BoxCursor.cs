namespace Alravio
{
    /// <summary>
    /// The mouse cursor a box shows: default, move, or resize at one of its corners.
    /// </summary>
    public enum BoxCursor
    {
        bcDefault,
        bcMove,
        bcSizeNO,
        bcSizeNW,
        bcSizeSO,
        bcSizeSW
    }
}
