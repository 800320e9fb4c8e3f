namespace Alravio
{
    /// <summary>
    /// Whether a table box reloads its Excel file when a worksheet is opened; kept as an int in
    /// the setting DBAutoload, so the default 0 is Ask.
    /// </summary>
    public enum DBAutoLoad
    {
        Ask,
        Automatic
    }
}
