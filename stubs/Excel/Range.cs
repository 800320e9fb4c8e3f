// Stand-in for Excel automation (Microsoft.Office.Interop.Excel), which no package registry serves;
// it reads the workbook with ClosedXML.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A rectangle of cells on a sheet. Rows and Columns count its rows or columns, Cells[row, column]
    /// is 1-based from its top-left cell, and Value2 reads a single cell.
    /// </summary>
    public class Range
    {
        readonly IXLWorksheet sheet;
        readonly int top, left, rows, columns;

        internal Range(IXLWorksheet sheet, int top, int left, int rows, int columns, int count)
        {
            this.sheet = sheet;
            this.top = top;
            this.left = left;
            this.rows = rows;
            this.columns = columns;
            Count = count;
        }

        public int Count { get; }

        public Range Rows
        {
            get { return new Range(sheet, top, left, rows, columns, rows); }
        }

        public Range Columns
        {
            get { return new Range(sheet, top, left, rows, columns, columns); }
        }

        public Range Cells
        {
            get { return new Range(sheet, top, left, rows, columns, rows * columns); }
        }

        public object this[int row, int column]
        {
            get { return new Range(sheet, top + row - 1, left + column - 1, 1, 1, 1); }
        }

        /// <summary>
        /// The value of the top-left cell as Excel gives it: a number, date or time as double, text
        /// as string, a logical as bool, an empty cell as null. A formula gives its result.
        /// </summary>
        public dynamic Value2
        {
            get
            {
                XLCellValue value = sheet.Cell(top, left).Value;
                switch (value.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Number: return value.GetNumber();
                    case XLDataType.Boolean: return value.GetBoolean();
                    case XLDataType.DateTime: return value.GetUnifiedNumber();
                    case XLDataType.TimeSpan: return value.GetUnifiedNumber();
                    default: return value.ToString();
                }
            }
        }
    }
}
