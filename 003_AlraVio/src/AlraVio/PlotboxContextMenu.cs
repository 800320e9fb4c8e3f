/*
 * Adapts the shared chart context menu for plot boxes. The constructor hides the chart-type,
 * reference and 3D entries, renames the undock and delete items, and inserts Shadow and CrossHair
 * toggles right after the 3D item. Opening the menu refreshes the toggle highlights and makes the
 * parent box the active box, and closing it clears the global box lock. Each toggle flips a flag
 * on the parent box and refreshes the highlights.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelvoVio;

namespace Alravio
{
	/// <summary>
	/// Description of PlotboxContextMenu.
	/// </summary>
	public class PlotboxContextMenu: CharContextMenu
	{
		protected override ChartBox ParentBox  {
			get { return base.ParentBox; }
			set { base.ParentBox = value; }
		}

        /// <summary>
        /// Both item icons are loaded from the application's resource path when the menu is
        /// constructed.
        /// </summary>
        protected MenuItem ItemShadow = new ()
        {
            Header = "Shadow",
            Icon = new Image { Source = BitmapFrame.Create(new Uri($"{Tools.ResourcePath}shadow.png", System.UriKind.Absolute))}
        };

        protected MenuItem ItemCrossHair = new()
        {
            Header = "CrossHair",
            Icon = new Image { Source = BitmapFrame.Create(new Uri($"{Tools.ResourcePath}cross.png", System.UriKind.Absolute)) }
        };

        public PlotboxContextMenu( PlotBox cb):base(cb)
		{
			// 'lock' some items, that are not active in a PlotBox
			ItemArea.Visibility = Visibility.Collapsed;
			ItemColumn.Visibility = Visibility.Collapsed;
			ItemLine.Visibility = Visibility.Collapsed;
			ItemPie.Visibility = Visibility.Collapsed;
			ItemReferenceX.IsAutoVersion = false;
			ItemReferenceX.Visibility = Visibility.Collapsed;
			ItemReferenceY.Visibility = Visibility.Collapsed;
			ItemShow3D.Visibility = Visibility.Collapsed;
			SeperatorReference.Visibility = Visibility.Collapsed;
			SeperatorChartType.Visibility = Visibility.Collapsed;

            ItemUndock.Header = "Undock plot box";
            ItemClose.Header = "Delete plot box";

            // add new command items
            // set where to insert the new items in this context menu
            var pos = Items.IndexOf(ItemShow3D);
            // create new items
			Items.Insert(pos+1,ItemShadow);
            // The new items follow ItemShow3D directly, Shadow first; the 3D item stays in the
            // list and is only collapsed.
            Items.Insert(pos + 2, ItemCrossHair);

			ItemShadow.Click += ItemShadow_Click;
			ItemCrossHair.Click += ItemCrossHair_Click;

			Opened += PlotboxContextMenu_Opened;
			Closed += PlotboxContextMenu_Closed;
        }

		private void PlotboxContextMenu_Closed(object sender, RoutedEventArgs e)
		{
			// Closing the menu always clears Box.BoxLock.
			Box.BoxLock = false;
		}

		private void PlotboxContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			SetCheckmarks();
			// The parent box becomes Box.ActualBox whenever the menu opens.
			Box.ActualBox = ParentBox;
		}

		protected void SetCheckmarks()
		{
			// An enabled option is shown with the checked-menu background and a disabled one with
			// a transparent background, in place of a checkmark.
			ItemShadow.Background = (ParentBox.ShadowEnabled) ? MediaDye.CheckedMenuBackground : System.Windows.Media.Brushes.Transparent;
            ItemCrossHair.Background = (ParentBox.CrossLines) ? MediaDye.CheckedMenuBackground : System.Windows.Media.Brushes.Transparent;

		}

		void ItemCrossHair_Click(object sender, RoutedEventArgs e)
		{
			// Each click flips the flag on the parent box and repaints both highlights at once.
			ParentBox.CrossLines = !ParentBox.CrossLines;
			SetCheckmarks();
		}

		void ItemShadow_Click(object sender, RoutedEventArgs e)
		{
			ParentBox.ShadowEnabled = ! ParentBox.ShadowEnabled;
			SetCheckmarks();
		}
	}
}
