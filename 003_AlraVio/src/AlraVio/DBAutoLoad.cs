namespace Alravio
{
    /// <summary>
    /// Whether a table box reloads its Excel file when a worksheet is opened; kept as an int in
    /// the setting DBAutoload, so the default 0 is Automatic.
    /// </summary>
    public enum DBAutoLoad
    {
        Automatic,
        Ask
    }
}
