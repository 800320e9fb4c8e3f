/*
 * A topmost window that holds the DataGrid detached from a DBTableBox in row 1 of RootGrid.
 * SetContent inserts the grid and sizes it, and resizing keeps it fitted to that row. Closing
 * removes the grid so its owner can take it back when the window unloads, and the ribbon toggle is
 * passed on as UseExcelBoxSelection.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WPF.Controls;

namespace Alravio
{
    /// <summary>
    /// ExcelWindow: Window that hosts the table of a DBTableBox
    /// </summary>
    public partial class ExcelWindow : Window
    {

        public ExcelWindow()
        {
            InitializeComponent();
            this.SizeChanged += new SizeChangedEventHandler(ExcelWindow_SizeChanged);
            Closing += new System.ComponentModel.CancelEventHandler(ExcelWindow_Closing);
            Topmost = true;
        }

        public ExcelWindow(double x, double y)
            : this()
        {
            Left = x;
            Top = y;
        }



        /// <summary>
        /// Removing the grid here leaves it without a parent, so DBTableBox can add it back on
        /// Unloaded.
        /// </summary>
        void ExcelWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            RootGrid.Children.Remove(dataGrid);
        }

        /// <summary>
        /// dataGrid is null until SetContent runs; the height follows row 1 of RootGrid.
        /// </summary>
        void ExcelWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (dataGrid != null)
            {
                dataGrid.Width = RootGrid.ActualWidth;
                dataGrid.Height = RootGrid.RowDefinitions[1].ActualHeight;
            }
        }
        DataGrid dataGrid;
        public void SetContent(DataGrid content)
        {
            dataGrid = content;
            RootGrid.Children.Add(dataGrid);
            Grid.SetRow(dataGrid, 1);
            dataGrid.Width = RootGrid.ActualWidth;
            dataGrid.Height = RootGrid.RowDefinitions[1].ActualHeight;
        }


        private void RibbonToggleButton_Click(object sender, RoutedEventArgs e)
        {
            OnUseExcelBoxSelection(sender, e);
        }


        public delegate void UseExcelBoxSelectionEventHandler(object sender, RoutedEventArgs e);

        public event UseExcelBoxSelectionEventHandler UseExcelBoxSelection;

        /// <summary>
        /// Raises the event only when a handler is attached; otherwise the toggle has no effect.
        /// </summary>
        public void OnUseExcelBoxSelection(object sender, RoutedEventArgs e)
        {
            if (UseExcelBoxSelection != null) UseExcelBoxSelection(sender, e);
        }
    }
}
