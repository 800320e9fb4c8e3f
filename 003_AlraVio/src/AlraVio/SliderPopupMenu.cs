/*
 * Provides the WinForms right-click menu of a slider box, where each item forwards to the owning
 * SliderBox to set the reference variable, set the selection range, toggle autocalc, send the box
 * to back or close it. Show refreshes the autocalc check before opening, since the flag can also
 * change from the toolbar or the ribbon.
 */
using System;
using System.Windows.Forms;


namespace Alravio {
	public class SliderPopupMenu : IDisposable {
		SliderBox sliderBox = null;
		ContextMenu menu = null;
		MenuItem menuItemReference = new MenuItem("Reference vaiable");
		MenuItem menuItemSetRange = new MenuItem("Set range");
		public MenuItem menuItemAutoCalc = new MenuItem("Autocalc");
		MenuItem menuItemSeperator1 = new MenuItem("-");
		MenuItem menuItemSendToBack = new MenuItem("Send to back");
		MenuItem menuItemClose = new MenuItem("Close slider box");


		public SliderPopupMenu(SliderBox sb) {
			sliderBox = sb;
			menu = new ContextMenu();

			menuItemAutoCalc.Click += new System.EventHandler(menuItemAutoCalc_Click);
			menuItemSendToBack.Click += new System.EventHandler(menuItemSendToBack_Click);
			menuItemClose.Click += new System.EventHandler(menuItemClose_Click);
			menuItemReference.Click += new EventHandler(MenuItemReference_Click);
			menuItemSetRange.Click += new EventHandler(MenuItemSetRange_Click);

			menu.MenuItems.Add(menuItemReference);
			menu.MenuItems.Add(menuItemSetRange);
			menu.MenuItems.Add(menuItemAutoCalc);
			menu.MenuItems.Add(menuItemSeperator1);
			menu.MenuItems.Add(menuItemSendToBack);
			menu.MenuItems.Add(menuItemClose);
		}


		/// <summary>
		/// Releases the context menu and several of its items.
		/// </summary>
		public void Dispose() {
			menuItemClose.Dispose();
			menuItemSendToBack.Dispose();
			menuItemAutoCalc.Dispose();
			menuItemSeperator1.Dispose();
			menu.Dispose();
		}

		void MenuItemSetRange_Click(object sender, EventArgs e) {
			sliderBox.SetSelection();
		}

		/// <summary>
		/// Reads the name selected in the active MathBox into a 64-cell buffer and links the slider
		/// to it only when one was found.
		/// </summary>
		void MenuItemReference_Click(object sender, EventArgs e) {
			TChar[] tChars = new TChar[64];
			if (MathBox.ActualMathBox.textGrid.GetSelectedName(ref tChars)) {
				sliderBox.SetReferenceName(tChars, MathBox.ActualMathBox);
			}
		}

		/// <summary>
		/// The ribbon button is updated only for the active slider, matching SliderBox_GotFocus,
		/// which syncs it whenever a slider gains focus.
		/// </summary>
		private void menuItemAutoCalc_Click(object sender, System.EventArgs e) {
			sliderBox.IsAutoCalc = !sliderBox.IsAutoCalc;
			menuItemAutoCalc.Checked = sliderBox.IsAutoCalc;
			if (Global.actualSliderBox == sliderBox) {
				Global.window.RibbonButtonSliderAutocalc.IsChecked = sliderBox.IsAutoCalc;
			}
		}

		private void menuItemSendToBack_Click(object sender, System.EventArgs e) {
			sliderBox.SendToBack();
		}

		private void menuItemClose_Click(object sender, System.EventArgs e) {
			sliderBox.FreeBox();
		}


		public void Show(Control control, System.Drawing.Point location) {
			menuItemAutoCalc.Checked = sliderBox.IsAutoCalc;
			menu.Show(control, location);
		}

	}
}
