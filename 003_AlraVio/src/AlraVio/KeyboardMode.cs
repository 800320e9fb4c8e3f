namespace Alravio
{
    /// <summary>
    /// Keyboard layout; saved as its integer value in Settings.KeyboardRegion.
    /// </summary>
    public enum KeyboardMode
    {
        kmUS = 0,
        kmDE = 1,
        kmIT = 2,
        kmBRA = 3
    }
}
