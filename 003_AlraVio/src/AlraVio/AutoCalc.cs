namespace Alravio
{
    /// <summary>
    /// Whether typing '=' starts the calculation. Saved as its integer value in Settings.AutoCalc.
    /// </summary>
    public enum AutoCalc
    {
        None = 0,
        OnEqual = 1
    }
}
