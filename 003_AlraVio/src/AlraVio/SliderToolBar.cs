/*
 * Builds the WPF toolbar that the main window shows for one slider box: a tray holding a single
 * ToolBar with close, send-to-back, reference, set-range and autocalc buttons. Each button's Click
 * calls the matching SliderBox member, the same entry points the popup menu uses. SliderBox
 * creates one of these per slider, adds it to MainWindow and shows it when the box gets focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace Alravio {
	public class SliderToolBar : ToolBarTray {
		SliderBox sliderBox = null;

		WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
		System.Windows.Controls.Button buttonClose = new System.Windows.Controls.Button();
		System.Windows.Controls.Button buttonSendToBack = new System.Windows.Controls.Button();
		public System.Windows.Controls.Separator seperator1 = new Separator();
		System.Windows.Controls.Button buttonReference = new System.Windows.Controls.Button();
		System.Windows.Controls.Button buttonSetRange = new System.Windows.Controls.Button();
		/// <summary>
		/// Public so that SliderBox.IsAutoCalc can set its check state.
		/// </summary>
		public System.Windows.Controls.RadioButton buttonAutocalc = new System.Windows.Controls.RadioButton();


		public SliderToolBar(SliderBox sb) {
			sliderBox = sb;
			Orientation = System.Windows.Controls.Orientation.Horizontal;
			this.Background = Brushes.Transparent;

			toolBar.Background = new SolidColorBrush(Colors.Transparent);
			toolBar.IsThumbVisible = Visibility.Collapsed;
			// The toolbar and each button are made non-focusable so clicking them does not move
			// keyboard focus onto the toolbar.
			toolBar.Focusable = false;
			ToolBars.Add(toolBar);
			//-------------------------------------------------------------------
			//buttonClose, buttonSendToBack, Separator1, buttonReference, buttonSetRange, buttonAutoCalc;
			buttonClose.Content = Tools.CloneImage(Global.window.ImageClose);
			// Content holds the result of Tools.CloneImage rather than the window's image itself;
			// a WPF element can have only one parent, and every slider box builds its own toolbar.
			buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
			buttonClose.Click += new System.Windows.RoutedEventHandler(buttonClose_Click);
			toolBar.Items.Add(buttonClose);
			buttonClose.Focusable = false;

			buttonSendToBack.Content = Tools.CloneImage(Global.window.ImageSendToBack);
			buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
			buttonSendToBack.Click += new System.Windows.RoutedEventHandler(buttonSendToBack_Click);
			toolBar.Items.Add(buttonSendToBack);
			buttonSendToBack.Focusable = false;

			toolBar.Items.Add(seperator1);

			buttonReference.Content = Tools.CloneImage(Global.window.ImageReference);
			buttonReference.ToolTip = ToolTips.SliderReferenceToolTip;
			buttonReference.Click += new System.Windows.RoutedEventHandler(buttonReference_Click);
			toolBar.Items.Add(buttonReference);
			buttonReference.Focusable = false;

			buttonSetRange.Content = Tools.CloneImage(Global.window.ImageGroup32);
			buttonSetRange.ToolTip = ToolTips.SliderSelectionToolTip;
			buttonSetRange.Click += new System.Windows.RoutedEventHandler(buttonSetRange_Click);
			toolBar.Items.Add(buttonSetRange);
			buttonSetRange.Focusable = false;

			buttonAutocalc.Content = Tools.CloneImage(Global.window.ImageEqual16);
			buttonAutocalc.ToolTip = ToolTips.SliderAutocalcToolTip;
			buttonAutocalc.Click += new System.Windows.RoutedEventHandler(buttonAutocalc_Click);
			toolBar.Items.Add(buttonAutocalc);
			buttonAutocalc.Focusable = false;

		}


		/// <summary>
		/// A RadioButton stays checked when clicked, so the handler toggles the flag itself and
		/// then sets IsChecked to the real value.
		/// </summary>
		void buttonAutocalc_Click(object sender, System.Windows.RoutedEventArgs e) {
			sliderBox.IsAutoCalc = !sliderBox.IsAutoCalc;
			buttonAutocalc.IsChecked = sliderBox.IsAutoCalc;
			if (Global.actualSliderBox == sliderBox) {
				Global.window.RibbonButtonSliderAutocalc.IsChecked = sliderBox.IsAutoCalc;
			}
		}


		void buttonSetRange_Click(object sender, System.Windows.RoutedEventArgs e) {
			sliderBox.SetSelection();
		}


		void buttonReference_Click(object sender, System.Windows.RoutedEventArgs e) {
			sliderBox.SetReferenceOnClick();
		}


		void buttonClose_Click(object sender, System.Windows.RoutedEventArgs e) {
			sliderBox.FreeBox();
		}


		void buttonSendToBack_Click(object sender, System.Windows.RoutedEventArgs e) {
			sliderBox.SendToBack();
		}

	}
}
