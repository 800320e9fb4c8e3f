using System.Collections.Generic;

namespace Alravio
{
    /// <summary>
    /// Orders the rows of a table (Numbers holding a list) by the value in one column, ascending,
    /// as Number.CompareTo orders values.
    /// </summary>
    public class ColumnComparer : IComparer<Number>
    {
        private int column;

        /// <summary>
        /// column is 0-based.
        /// </summary>
        public ColumnComparer(int column)
        {
            this.column = column;
        }

        public int Compare(Number x, Number y)
        {
            return x.list[column].CompareTo(y.list[column]);
        }
    }
}
