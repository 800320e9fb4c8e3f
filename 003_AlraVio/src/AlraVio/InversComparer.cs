using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Orders values descending, the reverse of Number.CompareTo.
    /// </summary>
    public class InversComparer : IComparer<Number>
    {
        public int Compare(Number x, Number y)
        {
            return y.CompareTo(x);
        }
    }
}
