namespace TelvoVio
{
    /// <summary>
    /// Asks the chart box to take a new chart variable; the box answers with its reference name
    /// in the escaped form of Tools.TxToXUnicode.
    /// </summary>
    public class ChartAxisYReferencePasteEventArgs
    {
        public string Reference { get; set; }
    }
}
