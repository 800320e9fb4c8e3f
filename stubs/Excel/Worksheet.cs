// Stand-in for Excel automation (Microsoft.Office.Interop.Excel), which no package registry serves;
// it reads the workbook with ClosedXML.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// One sheet of a workbook.
    /// </summary>
    public class Worksheet
    {
        readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public string Name
        {
            get { return sheet.Name; }
        }

        /// <summary>
        /// The rectangle from the first to the last cell that holds a value or formula; A1 alone
        /// on an empty sheet, as in Excel.
        /// </summary>
        public Range UsedRange
        {
            get
            {
                IXLRange used = sheet.RangeUsed();
                if (used == null)
                    return new Range(sheet, 1, 1, 1, 1, 1);
                int rows = used.RowCount();
                int columns = used.ColumnCount();
                return new Range(sheet, used.FirstRow().RowNumber(), used.FirstColumn().ColumnNumber(),
                    rows, columns, rows * columns);
            }
        }
    }
}
