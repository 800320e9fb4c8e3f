using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using Xunit;
using ExcelInterop = Microsoft.Office.Interop.Excel;

namespace AlraVio.Tests
{
    public class ExcelStandInTests
    {
        /// <summary>
        /// Writes a two-sheet workbook whose data starts at B2, opens it as DBTableBox.LoadExcel
        /// does, reads it as B_Click does and closes it.
        /// </summary>
        [Fact]
        public void ReadsSheetsAndUsedRangeRelativeToItsFirstCell()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string name = Path.Combine(folder, "data.xlsx");
            try
            {
                using (XLWorkbook file = new XLWorkbook())
                {
                    IXLWorksheet data = file.AddWorksheet("Data");
                    data.Cell("B2").Value = "x";
                    data.Cell("C2").Value = "y";
                    data.Cell("B3").Value = 2.5;
                    data.Cell("C4").Value = new DateTime(2000, 1, 1);
                    data.Cell("B5").Value = true;
                    file.AddWorksheet("Empty");
                    file.SaveAs(name);
                }

                ExcelInterop.Application apps = new ExcelInterop.Application();
                ExcelInterop.Workbook book = apps.Workbooks.Open(name, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                List<ExcelInterop.Worksheet> sheets = new List<ExcelInterop.Worksheet>();
                foreach (var sheet in book.Sheets)
                    sheets.Add(sheet as ExcelInterop.Worksheet);
                Assert.Equal(new[] { "Data", "Empty" }, sheets.ConvertAll(s => s.Name));

                // B2:C5, so Cells[1, 1] is B2.
                ExcelInterop.Range xlRange = sheets[0].UsedRange;
                Assert.Equal(2, xlRange.Columns.Count);
                Assert.Equal(4, xlRange.Rows.Count);
                Assert.Equal("x", (xlRange.Cells[1, 1] as ExcelInterop.Range).Value2);
                double number = (xlRange.Cells[2, 1] as ExcelInterop.Range).Value2;
                Assert.Equal(2.5, number);
                Assert.Null((xlRange.Cells[2, 2] as ExcelInterop.Range).Value2);
                // A date comes back as its serial number, a logical as bool.
                Assert.Equal(36526.0, (xlRange.Cells[3, 2] as ExcelInterop.Range).Value2);
                Assert.Equal(true, (xlRange.Cells[4, 1] as ExcelInterop.Range).Value2);

                // An empty sheet's used range is A1 alone, holding nothing.
                ExcelInterop.Range empty = sheets[1].UsedRange;
                Assert.Equal(1, empty.Columns.Count);
                Assert.Equal(1, empty.Rows.Count);
                Assert.Null((empty.Cells[1, 1] as ExcelInterop.Range).Value2);

                book.Close();
                apps.Quit();
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
