using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Orders the rows of a table by the text of one column, ascending (string.CompareTo).
    /// </summary>
    public class ColumnTextComparer : IComparer<Number>
    {
        private int column;

        /// <summary>
        /// column is 0-based.
        /// </summary>
        public ColumnTextComparer(int column)
        {
            this.column = column;
        }

        public int Compare(Number x, Number y)
        {
            return x.list[column].text.CompareTo(y.list[column].text);
        }
    }
}
