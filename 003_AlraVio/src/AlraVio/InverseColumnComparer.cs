using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Orders the rows of a table by the value in one column, descending.
    /// </summary>
    public class InverseColumnComparer : IComparer<Number>
    {
        private int column;

        /// <summary>
        /// column is 0-based.
        /// </summary>
        public InverseColumnComparer(int column)
        {
            this.column = column;
        }

        public int Compare(Number x, Number y)
        {
            return y.list[column].CompareTo(x.list[column]);
        }
    }
}
