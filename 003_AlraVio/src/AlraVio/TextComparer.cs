using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Orders values by their text, ascending (string.CompareTo); numbers compare as their ToString
    /// form.
    /// </summary>
    public class TextComparer : IComparer<Number>
    {
        public int Compare(Number x, Number y)
        {
            return x.text.CompareTo(y.text);
        }
    }
}
