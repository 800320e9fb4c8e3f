// Stand-in for Excel automation (Microsoft.Office.Interop.Excel), which no package registry serves;
// it reads the workbook with ClosedXML.
using System.Collections;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The sheets of a workbook in tab order; foreach yields each as an object, like Excel's.
    /// </summary>
    public class Sheets : IEnumerable
    {
        readonly XLWorkbook workbook;

        internal Sheets(XLWorkbook workbook)
        {
            this.workbook = workbook;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (IXLWorksheet sheet in workbook.Worksheets)
                yield return new Worksheet(sheet);
        }
    }
}
