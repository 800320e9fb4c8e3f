using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Orders values by their text, descending.
    /// </summary>
    public class InverseTextComparer : IComparer<Number>
    {
        public int Compare(Number x, Number y)
        {
            return y.text.CompareTo(x.text);
        }
    }
}
