// Stand-in for Excel automation (Microsoft.Office.Interop.Excel), which no package registry serves;
// it reads the workbook with ClosedXML.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The running "Excel": holds the opened workbooks and closes them on Quit.
    /// </summary>
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
            Workbooks.CloseAll();
        }
    }
}
