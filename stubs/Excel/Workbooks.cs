// Stand-in for Excel automation (Microsoft.Office.Interop.Excel), which no package registry serves;
// it reads the workbook with ClosedXML.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Opens workbook files; the optional arguments of Excel's Open are taken and ignored.
    /// </summary>
    public class Workbooks
    {
        readonly List<Workbook> opened = new List<Workbook>();

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format,
            object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin,
            object Delimiter, object Editable, object Notify, object Converter, object AddToMru,
            object Local, object CorruptLoad)
        {
            Workbook book = new Workbook(Filename);
            opened.Add(book);
            return book;
        }

        internal void CloseAll()
        {
            foreach (Workbook book in opened)
                book.Close();
            opened.Clear();
        }
    }
}
