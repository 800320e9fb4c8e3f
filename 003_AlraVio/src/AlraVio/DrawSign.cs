namespace Alravio
{
    /// <summary>
    /// What a DrawList item draws; dsNil (the default) draws nothing.
    /// </summary>
    public enum DrawSign
    {
        dsNil,
        dsRect
    }
}
