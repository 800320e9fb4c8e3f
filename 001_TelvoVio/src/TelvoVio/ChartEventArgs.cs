namespace TelvoVio
{
    /// <summary>
    /// Sent when a chart panel closes; it carries nothing.
    /// </summary>
    public class ChartEventArgs
    {
    }
}
