namespace Alravio
{
    /// <summary>
    /// How a result is formatted. Saved as its integer value in files and in
    /// Settings.MathDisplayMode, so the values must not change.
    /// </summary>
    public enum DisplayMode
    {
        Fix = 0,
        Float = 1,
        ExponentScien = 2,
        ExponentTech = 3,
        Prefix = 4,
        Hex = 5,
        Octal = 6,
        Bin = 7,
        DateTime = 8
    }
}
