namespace Alravio
{
    /// <summary>
    /// Layout of a Number as Display writes it: the text pieces with their total length, the
    /// extreme values and longest text of a list, and the imaginary part's own layout.
    /// </summary>
    public class NumberExtension
    {
        public string resultString = "";
        public string exponentString = "";
        public string postResultString = "";
        public string unitString = "";
        public int resultLength;
        public short maxStringLen;
        public Number minListValue;
        public Number maxListValue;
        public NumberExtension imaginary;
    }
}
