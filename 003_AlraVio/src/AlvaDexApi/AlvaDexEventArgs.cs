using System;

namespace AlvaDexApi
{
    /// <summary>
    /// One record received by a NamedPipeClient: its type code and its data (a double, decimal,
    /// Complex or string, or an array or two-dimensional array of one of these; null for Ready).
    /// </summary>
    public class AlvaDexEventArgs : EventArgs
    {
        public AlvaDexDataType DataType { get; set; }
        public object Data { get; set; }
    }
}
