/*
 * Builds a right-click menu for one ChartBox and routes each choice to that box, to ChartBoxHander
 * or to the main window. The constructor adds items in display order and gates some of them on
 * bits of Global.versionCtrl, so which items exist is fixed when the menu is built. Show should be
 * used for every popup: it copies the box's legend, labels, axis and 3D flags into the check marks
 * and enables Chart type only while no series-settings window is open. The toggle handlers flip a
 * flag on the box, and when that box is Global.actualChartBox they also mirror the new value into
 * the main window's check marks. Dispose releases every item and then the menu.
 */
using System;
using System.Windows.Forms;

using Alravio;

namespace Alravio
{
    /// <summary>
    /// Owns one ContextMenu and its items; the ChartBox passed to the constructor is kept for the
    /// menu's whole life, and every handler acts on it.
    /// </summary>
    public sealed class ChartPopupMenu : IDisposable
    {
        ChartBox chartBox = null;
        ContextMenu menu = null;
        
        MenuItem menuItemChartReference  = new MenuItem("Paste reference variable");
        MenuItem menuItemChartXReference = new MenuItem("Paste X-axis reference");
        MenuItem menuItemChartType = new MenuItem("Chart type");
        MenuItem menuItemLegendSettings = new MenuItem("Legend settings");
        MenuItem menuItemAxisSettings = new MenuItem("Axis settings");
        MenuItem menuItem3DArea = new MenuItem("3 D chart area");
        MenuItem menuItemShowLegend = new MenuItem("Show Legend");
        MenuItem menuItemShowAxis = new MenuItem("Show axis");
        MenuItem menuItemShowLabels = new MenuItem("Show labels");

        MenuItem menuItemBackground = new MenuItem("Background");
        /// <summary>
        /// These four background items are public so other code can reach their check marks; inside
        /// this class, only ClearBGCheckMark and the background handlers change them.
        /// </summary>
        public MenuItem menuItemBackgroundFlat = new MenuItem("Flat");
        public MenuItem menuItemBackgroundSingleBorder = new MenuItem("Single border");
        public MenuItem menuItemBackgroundColor = new MenuItem("Single color");
        public MenuItem menuItemBackgroundDefault = new MenuItem("Default");

        public MenuItem menuItemCopy = new MenuItem("Copy");
        public MenuItem menuItemPrint = new MenuItem("Print");
        public MenuItem menuItemUndocked = new MenuItem("Undocked");
        MenuItem menuItemSendToBack = new MenuItem("Send to back");
        MenuItem menuItemClose = new MenuItem("Close chart box");
		
		/// <summary>
		/// WinForms draws a MenuItem whose caption is "-" as a separator line; four separate
		/// instances are used, one for each position.
		/// </summary>
		MenuItem menuItemSeperator1 = new MenuItem("-");
		MenuItem menuItemSeperator2 = new MenuItem("-");
		MenuItem menuItemSeperator3 = new MenuItem("-");
		MenuItem menuItemSeperator4 = new MenuItem("-");

        public ChartPopupMenu(ChartBox cb)
        {
            chartBox = cb;

            menu = new ContextMenu();

            #region Chart Reference
            menuItemChartReference.Click += new System.EventHandler(menuItemChartReference_Click);
            menu.MenuItems.Add(menuItemChartReference);
            #endregion

            #region Chart X Reference
            // Bitwise test: the X-axis item and the first separator are added only when the
            // ChartXAxis bit is set; otherwise the item is never added and is only marked hidden.
            if ((Global.versionCtrl & VersionsControl.ChartXAxis) != 0)
            {
                menuItemChartXReference.Click += new System.EventHandler(menuItemChartXReference_Click);
                menu.MenuItems.Add(menuItemChartXReference);
                menu.MenuItems.Add(menuItemSeperator1);
                menuItemChartXReference.Visible = true;
            }
            else
            {
                menuItemChartXReference.Visible = false;
            }
            #endregion
            #region  ChartType
            menu.MenuItems.Add(menuItemChartType);
            // The Chart type click is handled by the ChartBox itself, not by this class.
            menuItemChartType.Click += new EventHandler(chartBox.ChartType_Click);
            #endregion
            #region Legend Settings
            if ((Global.versionCtrl & VersionsControl.ChartLegendSettings) != 0)
            {
                menu.MenuItems.Add(menuItemLegendSettings);
                menuItemLegendSettings.Click += new EventHandler(chartBox.LegendSettings_Click);
                menuItemLegendSettings.Visible = true;
            }
            else
            {
                menuItemLegendSettings.Visible = false;
            }
            #endregion
            #region Axis Settings
            // This uses the same ChartLegendSettings bit as the legend item above, so either both
            // settings items appear or neither does.
            if ((Global.versionCtrl & VersionsControl.ChartLegendSettings) != 0)
            {
                menu.MenuItems.Add(menuItemAxisSettings);
                menuItemAxisSettings.Click += new EventHandler(chartBox.ChartAxisSettings_Click);
                menuItemAxisSettings.Visible = true;
            }
            else
            {
                menuItemAxisSettings.Visible = false;
            }
            #endregion
            menu.MenuItems.Add(menuItemSeperator2);
            #region Background
            // Background is a submenu; its four children act as one choice because each handler
            // clears all four marks before checking itself.
            menu.MenuItems.Add(menuItemBackground);
            menuItemBackgroundFlat.Click += new EventHandler(this.menuItemBackgroundFlat_Click);
            menuItemBackground.MenuItems.Add(menuItemBackgroundFlat);
            menuItemBackgroundSingleBorder.Click += new EventHandler(this.menuItemBackgroundSingleBorder_Click);
            menuItemBackground.MenuItems.Add(menuItemBackgroundSingleBorder);

            menuItemBackgroundColor.Click += new EventHandler(this.menuItemBackgroundColor_Click);
            menuItemBackground.MenuItems.Add(menuItemBackgroundColor);
            menuItemBackgroundDefault.Click += new EventHandler(this.menuItemBackgroundDefault_Click);
            menuItemBackground.MenuItems.Add(menuItemBackgroundDefault);
            #endregion

            #region Show items
            menu.MenuItems.Add(menuItemShowLegend);
            menuItemShowLegend.Click += new EventHandler(menuItemShowLegend_Click);
            menu.MenuItems.Add(menuItemShowAxis);
            menuItemShowAxis.Click += new EventHandler(menuItemShowAxis_Click);
            menu.MenuItems.Add(menuItemShowLabels);
            menuItemShowLabels.Click += new EventHandler(this.menuItemShowLabels_Click);
            menu.MenuItems.Add(menuItem3DArea);
            menuItem3DArea.Click += new EventHandler(this.menuItem3DArea_Click);
            #endregion
			
			menu.MenuItems.Add(menuItemSeperator3);
			menu.MenuItems.Add(menuItemUndocked);
            menuItemUndocked.Click += new EventHandler(chartBox.Undock_Click);
            
            menu.MenuItems.Add(menuItemCopy);
            menuItemCopy.Click += new System.EventHandler(menuItemCopy_Click);
            // Print is added only when the ChartPrint bit is set; the item is still created, and
            // Dispose releases it either way.
            if ((Global.versionCtrl & VersionsControl.ChartPrint) != 0)
            {
                menu.MenuItems.Add(menuItemPrint);
                menuItemPrint.Click += new System.EventHandler(menuItemPrint_Click);
            }
			
			menu.MenuItems.Add(menuItemSeperator4);
            menu.MenuItems.Add(menuItemSendToBack);
            menuItemSendToBack.Click += new System.EventHandler(menuItemSendToBack_Click);
            menu.MenuItems.Add(menuItemClose);
            menuItemClose.Click += new EventHandler(menuItemClose_Click);
        }

        /// <summary>
        /// Child items are disposed before the menu; menuItemPrint and menuItemChartXReference are
        /// disposed even when they were never added.
        /// </summary>
        public void Dispose()
        {
            menuItemChartReference.Dispose();
            menuItemChartXReference.Dispose();
            menuItemChartType.Dispose();
            menuItemLegendSettings.Dispose();
            menuItemAxisSettings.Dispose();
            menuItemBackgroundSingleBorder.Dispose();
            menuItemBackgroundFlat.Dispose();
            menuItemBackgroundDefault.Dispose();
            menuItemBackgroundColor.Dispose();
            menuItemBackground.Dispose();
            menuItemShowAxis.Dispose();
            menuItemShowLabels.Dispose();
            menuItemShowLegend.Dispose();
            menuItem3DArea.Dispose();
            menuItemUndocked.Dispose();
            menuItemCopy.Dispose();
            menuItemPrint.Dispose();
            menuItemSendToBack.Dispose();
            menuItemClose.Dispose();
			
			menuItemSeperator1.Dispose();
			menuItemSeperator2.Dispose();
			menuItemSeperator3.Dispose();
			menuItemSeperator4.Dispose();
			
            menu.Dispose();
        }

        /// <summary>
        /// Use this rather than menu.Show: the menu holds no live binding to the box, so the four
        /// toggle marks are refreshed here first. Example: if the toolbar has turned the legend
        /// off, showLegende is false and Show Legend opens unchecked.
        /// </summary>
        public void Show(Control control, System.Drawing.Point location)
        {
            menuItemShowLegend.Checked = chartBox.showLegende;
            menuItemShowLabels.Checked = chartBox.showLabel;
            menuItemShowAxis.Checked = chartBox.showAxis;
            menuItem3DArea.Checked = chartBox.enable3d;
            // Chart type is enabled only while MainWindow.windowChartSeriesSetting is null.
            menuItemChartType.Enabled = (MainWindow.windowChartSeriesSetting == null)?true:false;
            menu.Show(control, location);
        }

        #region MenuItem Clicks
        private void menuItemClose_Click(object sender, EventArgs e)
        {
            chartBox.FreeBox();
        }

        private void menuItemSendToBack_Click(object sender, EventArgs e)
        {
            chartBox.SendToBack();
        }

        private void menuItemCopy_Click(object sender, EventArgs e)
        {
            chartBox.CopyChart();
        }

        private void menuItemPrint_Click(object sender, EventArgs e)
        {
            chartBox.chart.Printing.Print(true);
        }

        private void menuItemChartReference_Click(object sender, EventArgs e)
        {
            ChartBoxHander.ChartReference(chartBox);
        }

        private void menuItemChartXReference_Click(object sender, EventArgs e)
        {
            ChartBoxHander.ChartXReference(chartBox);
        }

        /// <summary>
        /// Flips only the box flag; the check mark catches up the next time Show runs.
        /// </summary>
        private void menuItemShowLabels_Click(object sender, EventArgs e)
        {
            chartBox.showLabel = !chartBox.showLabel;
        }

        private void menuItemShowAxis_Click(object sender, EventArgs e)
        {
            chartBox.showAxis = !chartBox.showAxis;
            // The main window's check mark is updated only for the box that is currently active.
            if (Global.actualChartBox == chartBox) Global.window.SetChartShowAxisCheckMark(chartBox.showAxis);
        }

        private void menuItemShowLegend_Click(object sender, EventArgs e)
        {
            chartBox.showLegende = !chartBox.showLegende;
            if (Global.actualChartBox == chartBox) Global.window.SetChartShowLegendCheckMark(chartBox.showLegende);
        }

        private void menuItem3DArea_Click(object sender, EventArgs e)
        {
            chartBox.enable3d = !chartBox.enable3d;
            if (Global.actualChartBox == chartBox) Global.window.SetChartShow3DCheckMark(chartBox.enable3d);
        }

        private void menuItemBackgroundDefault_Click(object sender, System.EventArgs e)
        {
            // All four marks are cleared first, so after the next line only the clicked item is
            // checked.
            ClearBGCheckMark();
            ((MenuItem)sender).Checked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Default;
        }

        private void menuItemBackgroundColor_Click(object sender, System.EventArgs e)
        {
            ClearBGCheckMark();
            ((MenuItem)sender).Checked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Color;
        }

        private void menuItemBackgroundSingleBorder_Click(object sender, System.EventArgs e)
        {
            ClearBGCheckMark();
            ((MenuItem)sender).Checked = true;
            chartBox.bgStyle = ChartBackgroundStyle.SingleBorder;
        }

        private void menuItemBackgroundFlat_Click(object sender, System.EventArgs e)
        {
            ClearBGCheckMark();
            ((MenuItem)sender).Checked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Flat;
        }

        /// <summary>
        /// Shared by the four background handlers; it resets every background mark so that at most
        /// one can stay checked.
        /// </summary>
        private void ClearBGCheckMark()
        {
            menuItemBackgroundFlat.Checked = false;
            menuItemBackgroundDefault.Checked = false;
            menuItemBackgroundColor.Checked = false;
            menuItemBackgroundSingleBorder.Checked = false;
        }
        #endregion
    }
}
