using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Orders the rows of a table by the text of one column, descending.
    /// </summary>
    public class InverseColumnTextComparer : IComparer<Number>
    {
        private int column;

        /// <summary>
        /// column is 0-based.
        /// </summary>
        public InverseColumnTextComparer(int column)
        {
            this.column = column;
        }

        public int Compare(Number x, Number y)
        {
            return y.list[column].text.CompareTo(x.list[column].text);
        }
    }
}
