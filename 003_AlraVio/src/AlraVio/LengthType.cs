namespace Alravio
{
    /// <summary>
    /// The power of length in a unit's dimension: m, m², m³.
    /// </summary>
    public enum LengthType
    {
        Length = 1,
        Area = 2,
        Volume = 3
    }
}
