namespace TelvoVio
{
    /// <summary>
    /// Asks the chart box to take a new X reference; the box answers with its reference name in
    /// the escaped form of Tools.TxToXUnicode.
    /// </summary>
    public class ChartAxisXReferencePasteEventArgs
    {
        public string Reference { get; set; }
    }
}
