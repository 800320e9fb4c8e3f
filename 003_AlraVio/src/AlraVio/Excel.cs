/*
 * Creates Excel-backed table boxes. NewExcelBox places the box on the current selection, or at
 * 40,40 with a size of 220×180 when there is none, and makes it visible. OpenFile then adds the
 * box and loads the workbook into it.
 */
using System.Windows;
using System.Windows.Controls;
using TelvoVio;
using WPF.Controls;
using Microsoft.Win32;

namespace Alravio
{
    static class Excel
    {
        public static void OpenFile(string fileName)
        {
            DBTableBox temp = NewExcelBox();
            temp.AddBox();
            temp.LoadExcel(fileName);
        }

        public static DBTableBox NewExcelBox()
        {
            DBTableBox temp = null;
            Rect Selection;
            Box ParentBox;
            if (!WindowTools.GetSelection(out Selection, out ParentBox))
            {
                Selection = new Rect();
                Selection.X = 40;
                Selection.Y = 40;
                Selection.Width = 220;
                Selection.Height = 180;
            };
            // The box is created collapsed, so setting Visibility below is what shows it.
            temp = new DBTableBox(Selection.X, Selection.Y, ParentBox);
             
            temp.FrameWidth = Selection.Width ;
            temp.FrameHeight = Selection.Height;
            temp.Visibility = Visibility.Visible;
            return temp;
        }
    }
}
