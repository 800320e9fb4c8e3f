namespace Alravio
{
    /// <summary>
    /// How a box draws its border.
    /// </summary>
    public enum BorderType
    {
        None,
        Solid,
        Invisible
    }
}
