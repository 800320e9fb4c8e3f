// Stand-in for Excel automation (Microsoft.Office.Interop.Excel), which no package registry serves;
// it reads the workbook with ClosedXML.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// An .xlsx file loaded into memory by ClosedXML.
    /// </summary>
    public class Workbook
    {
        readonly XLWorkbook workbook;

        internal Workbook(string fileName)
        {
            workbook = new XLWorkbook(fileName);
            Sheets = new Sheets(workbook);
        }

        public Sheets Sheets { get; }

        public void Close()
        {
            workbook.Dispose();
        }
    }
}
