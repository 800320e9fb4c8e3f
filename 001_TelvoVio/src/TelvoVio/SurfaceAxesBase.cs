/*
 * Hosts a side panel of axis-title settings for a surface chart: text, font size and offset for
 * three titles, plus the orientation of one. Each user edit updates a private field, shows the
 * value in the panel's controls and raises the static SurfaceAxesChanged event. That event carries
 * an args object whose Type names the changed setting, with surfaceBox as its sender. Refresh
 * works the other way, copying every value from incoming args into the fields and controls through
 * the Set methods. Only one panel is kept in the static SurfaceAxesPanel: OpenSurfaceAxesDialog
 * creates it and widens it with an animation, and Close shrinks it and clears that slot when the
 * animation ends.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using WPF.Controls;

namespace TelvoVio
{
	public partial class SurfaceAxesBase : DockPanel
	{
		/// <summary>
		/// Chart object these settings belong to. It is sent as the sender of every
		/// SurfaceAxesChanged event and is replaced by Refresh. The offset slider handlers do
		/// nothing while it is null.
		/// </summary>
		public object surfaceBox { get; set; }

		#region Properties
		/// <summary>
		/// Accordion state for each title. Because it starts true, the first click on a title
		/// header collapses that title's settings.
		/// </summary>
		private bool TitleXOpen { get; set; } = true;
		private string TitleXText { get; set; } = "";
		/// <summary>
		/// Font sizes start at 13 and change by 1 per click. The down buttons never take them below
		/// 8.
		/// </summary>
		private double TitleXFontSize { get; set; } = 13.0;
		/// <summary>
		/// Default offset. Each axis's reset toggle is checked whenever the current offset differs
		/// from its default.
		/// </summary>
		public const double TitleXOffsetDefault = 5.0;
		private double TitleXOffset { get; set; } = TitleXOffsetDefault;

		private bool TitleYOpen { get; set; } = true;
		private string TitleYText { get; set; } = "";
		private double TitleYFontSize { get; set; } = 13.0;
		public const double TitleYOffsetDefault = 8.0;
		private double TitleYOffset { get; set; } = TitleYOffsetDefault;
		/// <summary>
		/// Vertical shows as the checked state of BtnTitleYOrientation.
		/// </summary>
		private Orientation TitleYOrientation = Orientation.Vertical;

		private bool TitleZOpen { get; set; } = true;
		private string TitleZText { get; set; } = "";
		private double TitleZFontSize { get; set; } = 13.0;
		public const double TitleZOffsetDefault = 5.0;
		private double TitleZOffset { get; set; } = TitleZOffsetDefault;
		#endregion
		#region Connstructor
		/// <summary>
		/// cb becomes surfaceBox only after InitializeComponent, so any slider ValueChanged raised
		/// while the XAML loads finds surfaceBox null and sends no change event. Self is set to the
		/// newest instance. Tooltips are applied once for the current region and again whenever
		/// Tools reports a region change.
		/// </summary>
		public SurfaceAxesBase(object cb)
		{
			InitializeComponent();

			surfaceBox = cb;

			Self = this;

			// Called directly first so the tooltips exist before any region change arrives.
			ToolTip_ToolTipRegionChangeFinished(new ToolTipRegionChangedEventArgs() { Region = Tools.ToolTipRegion });
			Tools.ToolTipRegionChangeFinished += ToolTip_ToolTipRegionChangeFinished;
		}
		#endregion
		#region Refresh
		/// <summary>
		/// Copies every value from e into the fields and controls without going through the click
		/// handlers. sender must be a Canvas, because the as-cast gives null otherwise and reading
		/// Name then throws. sender also becomes the new surfaceBox, so later edits go to it.
		/// </summary>
		public void Refresh(object sender, SurfaceAxesChangedEventArgs e)
		{
			string Title = (sender as System.Windows.Controls.Canvas).Name;

			surfaceBox = sender;

			//TitleX
			SetTitleXText(e.TitleXText);
			SetTitleXFontSize(e.TitleXFontSize);
			SetTitleXOffset(e.TitleXOffset);

			//TitleY
			SetTitleYText(e.TitleYText);
			SetTitleYFontSize(e.TitleYFontSize);
			SetTitleYOffset(e.TitleYOffset);

			//TitleZ
			SetTitleZText(e.TitleZText);
			SetTitleZFontSize(e.TitleZFontSize);
			SetTitleZOffset(e.TitleZOffset);
			SetTitleYOrientation(e.TitleYOrientation);
		}
		#endregion
		#region SurfaceAxesChanged
		/// <summary>
		/// Static, so every subscriber hears changes from any panel instance.
		/// </summary>
		public static event SurfaceAxesChangedEventHandler SurfaceAxesChanged;
		public delegate void SurfaceAxesChangedEventHandler(object receiver, SurfaceAxesChangedEventArgs e);
		/// <summary>
		/// receiver is ignored, and handlers always get this panel's surfaceBox as sender. Copying
		/// the event to a local before the null check makes the test and the call use one delegate,
		/// even if subscriptions change in between.
		/// </summary>
		public void OnSurfaceAxesChanged(object receiver, SurfaceAxesChangedEventArgs e)
		{
			var handler = SurfaceAxesChanged;
			if (handler != null)
				handler(surfaceBox, e);
		}
		#endregion
		#region PanelBrush
		/// <summary>
		/// Background brush shared by all panels, AntiqueWhite until it is set.
		/// </summary>
		static private Brush _PanelBrush = Brushes.AntiqueWhite;
		static public Brush PanelBrush
		{
			// Setting the brush repaints only the panel that is currently open, if any. A panel
			// created later is not repainted by this setter.
			set
			{
				_PanelBrush = value;

				if (SurfaceAxesPanel != null)
					SurfaceAxesPanel.SetPanelBrush();
			}
			get
			{
				return _PanelBrush;
			}
		}

		private void SetPanelBrush()
		{
			this.Background = PanelBrush;
		}
		#endregion

		#region Opening
		public delegate void OpeningEventHandler();
		public static event OpeningEventHandler Opening;
		/// <summary>
		/// Raised by OpenSurfaceAxesDialog after the new panel has started its opening animation.
		/// </summary>
		static public void OnOpening()
		{
			var handler = Opening;
			if (handler != null)
				handler();
		}
		#endregion

		#region SurfaceAxesPanel
		/// <summary>
		/// Holds the single open panel. It stays non-null from OpenSurfaceAxesDialog until the
		/// close animation completes.
		/// </summary>
		static public SurfaceAxesBase SurfaceAxesPanel { get; set; }
		#endregion
		#region OpenSurfaceAxesDialog
		/// <summary>
		/// Returns null and does nothing when a panel already exists, including one still animating
		/// closed. Otherwise it builds the panel and sets Grid column 3 and row 0 for the caller's
		/// layout grid. It then animates Width from 0 to the width of SurfaceAxesStackPanel over
		/// 180 ms; for example, a stack panel 250 wide makes the panel grow from 0 to 250.
		/// </summary>
		public static SurfaceAxesBase OpenSurfaceAxesDialog(object cb)
		{
			if (SurfaceAxesPanel != null)
				return null;

			SurfaceAxesPanel = new SurfaceAxesBase(cb);
			SurfaceAxesPanel.Border.BorderThickness = new Thickness(0);
			SurfaceAxesPanel.HorizontalAlignment = HorizontalAlignment.Right;
			Grid.SetColumn(SurfaceAxesPanel, 3);
			Grid.SetRow(SurfaceAxesPanel, 0);
			DoubleAnimation widthAnimation = new DoubleAnimation(0, SurfaceAxesPanel.SurfaceAxesStackPanel.Width, new Duration(TimeSpan.FromMilliseconds(180)));
			SurfaceAxesPanel.BeginAnimation(DockPanel.WidthProperty, widthAnimation);
			OnOpening();

			return SurfaceAxesPanel;
		}
		#endregion
		#region Close
		/// <summary>
		/// Animates Width back to 0 over 180 ms. The panel stays in SurfaceAxesPanel until the
		/// animation's Completed handler runs.
		/// </summary>
		public static void Close()
		{
			if (SurfaceAxesPanel == null)
				return;

			DoubleAnimation widthAnimation = new DoubleAnimation(SurfaceAxesPanel.SurfaceAxesStackPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(180)));
			widthAnimation.Completed += ChartAxesMargin_Completed;
			SurfaceAxesPanel.BeginAnimation(DockPanel.WidthProperty, widthAnimation);
		}

		/// <summary>
		/// The color picker is closed and Closed is raised while SurfaceAxesPanel still points at
		/// the panel, so handlers receive it. Only after that is the slot cleared, which lets a new
		/// panel open.
		/// </summary>
		static private void ChartAxesMargin_Completed(object sender, EventArgs e)
		{
			if (colorPicker != null)
				colorPicker.Close();

			Closed?.Invoke(SurfaceAxesPanel);
			SurfaceAxesPanel = null;
		}
		public delegate void ChartSettingsClosedHandler(object sender);
		public static event ChartSettingsClosedHandler Closed;
		#endregion

		#region Panel Settings
		#region ButtonClose_Click 
		private void ButtonClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
			// Marks the click handled so it is not routed further up the element tree.
			e.Handled = true;
		}
		#endregion

		#region Color picker
		/// <summary>
		/// Shared across instances. ChartAxesMargin_Completed closes the tracked picker together
		/// with the panel.
		/// </summary>
		public static RedColorPicker.ColorPicker colorPicker = null;
		private void OpenColorPicker()
		{
			// Opens a picker only when none is tracked. The Closed subscription resets the field
			// so the next call can open a new one.
			if (colorPicker == null)
			{
				colorPicker = RedColorPicker.ColorPicker.Open();
				colorPicker.Closed += ColorPicker_Closed;
			}
		}

		private void ColorPicker_Closed(object sender, RedColorPicker.ColorPickerEventArgs e)
		{
			colorPicker = null;
		}
		#endregion

		#region TitleX
		/// <summary>
		/// Toggles the X settings section. Both images swap so the header shows the matching open
		/// or closed image.
		/// </summary>
		private void TBTitleX_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (TitleXOpen)
			{
				CloseTitleXAccordeon();
			}
			else
			{
				OpenTitleXAccordeon();
			}
		}

		private void OpenTitleXAccordeon()
		{
			GridTitleXSettings.Visibility = Visibility.Visible;
			ImageTitleXSettingsOpen.Visibility = Visibility.Visible;
			ImageTitleXSettingsClosed.Visibility = Visibility.Collapsed;
			TitleXOpen = true;
		}

		private void CloseTitleXAccordeon()
		{
			GridTitleXSettings.Visibility = Visibility.Collapsed;
			ImageTitleXSettingsOpen.Visibility = Visibility.Collapsed;
			ImageTitleXSettingsClosed.Visibility = Visibility.Visible;
			TitleXOpen = false;
		}

		/// <summary>
		/// Serves both the OK and the clear button. For the clear button the text box is emptied
		/// first, so the event carries an empty TitleXText.
		/// </summary>
		private void BtnTitleXTextOk_Click(object sender, RoutedEventArgs e)
		{
			if (sender == BtnTitleXClear)
			{
				TBTitleXText.Text = "";
			}

			TitleXText = TBTitleXText.Text;

			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleXText, TitleXText = TitleXText });
		}

		/// <summary>
		/// The Set methods update only the field and its control and raise no event themselves.
		/// Refresh uses them to show values coming from the chart.
		/// </summary>
		private void SetTitleXText(string e)
		{
			TitleXText = e;
			TBTitleXText.Text = e;
		}

		/// <summary>
		/// Down lowers the size by 1 only while it is above 8; at 8 it returns before updating the
		/// text or raising an event. Up has no upper limit. For example, one down click from 9
		/// gives 8, and a further click does nothing.
		/// </summary>
		private void TitleXFontSize_Click(object sender, RoutedEventArgs e)
		{
			if (sender == BtnTitleXFontSizeDown)
			{
				if (TitleXFontSize > 8)
					TitleXFontSize--;
				else
					return;
			}
			else
			{
				TitleXFontSize++;
			}

			TBTitleXFontSize.Text = TitleXFontSize.ToString();
			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleXFontSize, TitleXFontSize = TitleXFontSize });
		}

		private void SetTitleXFontSize(double e)
		{
			TitleXFontSize = e;
			TBTitleXFontSize.Text = e.ToString();
		}

		/// <summary>
		/// Takes the slider's new value as the offset and checks the reset toggle when it differs
		/// from the default. For example, 7 checks it against the default 5, and 5 unchecks it.
		/// </summary>
		void SliderAxisXTitleOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (surfaceBox == null)
				return;

			TitleXOffset = e.NewValue;

			BtnAxisXTitleOffset.IsChecked = TitleXOffset != TitleXOffsetDefault;
			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleXOffset, TitleXOffset = TitleXOffset });
		}

		/// <summary>
		/// Resets through SetTitleXOffset, which moves the slider and unchecks the toggle. It then
		/// raises the event with the default value.
		/// </summary>
		private void BtnAxisXTitleOffset_Click(object sender, RoutedEventArgs e)
		{
			SetTitleXOffset(TitleXOffsetDefault);
			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleXOffset, TitleXOffset = TitleXOffset });
		}

		private void SetTitleXOffset(double d)
		{
			TitleXOffset = d;
			SliderAxisXTitleOffset.Value = d;
			BtnAxisXTitleOffset.IsChecked = TitleXOffset != TitleXOffsetDefault;
		}
		#endregion
		#region TitleY
		/// <summary>
		/// Same accordion toggle as for X, applied to the Y settings section.
		/// </summary>
		private void TBTitleY_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (TitleYOpen)
			{
				CloseTitleYAccordeon();
			}
			else
			{
				OpenTitleYAccordeon();
			}
		}

		private void OpenTitleYAccordeon()
		{
			GridTitleYSettings.Visibility = Visibility.Visible;
			ImageTitleYSettingsOpen.Visibility = Visibility.Visible;
			ImageTitleYSettingsClosed.Visibility = Visibility.Collapsed;
			TitleYOpen = true;
		}

		private void CloseTitleYAccordeon()
		{
			GridTitleYSettings.Visibility = Visibility.Collapsed;
			ImageTitleYSettingsOpen.Visibility = Visibility.Collapsed;
			ImageTitleYSettingsClosed.Visibility = Visibility.Visible;
			TitleYOpen = false;
		}

		/// <summary>
		/// Same OK/clear handling as for the X title, including the empty text sent by the clear
		/// button.
		/// </summary>
		private void BtnTitleYTextOk_Click(object sender, RoutedEventArgs e)
		{
			if (sender == BtnTitleYClear)
			{
				TBTitleYText.Text = "";
			}

			TitleYText = TBTitleYText.Text;

			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleYText, TitleYText = TitleYText });
		}

		private void SetTitleYText(string e)
		{
			TitleYText = e;
			TBTitleYText.Text = e;
		}

		/// <summary>
		/// Same floor of 8 and unbounded increase as the X title size.
		/// </summary>
		private void TitleYFontSize_Click(object sender, RoutedEventArgs e)
		{
			if (sender == BtnTitleYFontSizeDown)
			{
				if (TitleYFontSize > 8)
					TitleYFontSize--;
				else
					return;
			}
			else
			{
				TitleYFontSize++;
			}

			TBTitleYFontSize.Text = TitleYFontSize.ToString();
			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleYFontSize, TitleYFontSize = TitleYFontSize });
		}

		private void SetTitleYFontSize(double e)
		{
			TitleYFontSize = e;
			TBTitleYFontSize.Text = e.ToString();
		}

		/// <summary>
		/// Same as the X slider handler, compared against the Y default of 8.
		/// </summary>
		void SliderAxisYTitleOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (surfaceBox == null)
				return;

			TitleYOffset = e.NewValue;

			BtnTitleYOffset.IsChecked = TitleYOffset != TitleYOffsetDefault;
			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleYOffset, TitleYOffset = TitleYOffset });
		}

		/// <summary>
		/// Sets the field, slider and toggle directly rather than through SetTitleYOffset, with the
		/// same result. It then raises the event with the default 8.
		/// </summary>
		private void BtnAxisYTitleOffset_Click(object sender, RoutedEventArgs e)
		{
			TitleYOffset = TitleYOffsetDefault;
			SliderAxisYTitleOffset.Value = TitleYOffsetDefault;
			BtnTitleYOffset.IsChecked = false;

			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleYOffset, TitleYOffset = TitleYOffset });
		}
		private void SetTitleYOffset(double d)
		{
			TitleYOffset = d;
			SliderAxisYTitleOffset.Value = d;
			BtnTitleYOffset.IsChecked = TitleYOffset != TitleYOffsetDefault;
		}

		/// <summary>
		/// Switches between vertical and horizontal. The toggle is checked when the result is
		/// vertical, and the event carries the new orientation.
		/// </summary>
		private void BtnTitleYOrientation_Click(object sender, RoutedEventArgs e)
		{
			if (TitleYOrientation == Orientation.Vertical)
			{
				TitleYOrientation = Orientation.Horizontal;
			}
			else
			{
				TitleYOrientation = Orientation.Vertical;
			}

			BtnTitleYOrientation.IsChecked = TitleYOrientation == Orientation.Vertical;
			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleYOrientation, TitleYOrientation = TitleYOrientation });
		}

		private void SetTitleYOrientation(Orientation ori)
		{
			TitleYOrientation = ori;

			BtnTitleYOrientation.IsChecked = ori == Orientation.Vertical;
		}
		#endregion
		#region TitleZ
		/// <summary>
		/// Same accordion toggle as for X, applied to the Z settings section.
		/// </summary>
		private void TBTitleZ_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (TitleZOpen)
			{
				CloseTitleZAccordeon();
			}
			else
			{
				OpenTitleZAccordeon();
			}
		}

		private void OpenTitleZAccordeon()
		{
			GridTitleZSettings.Visibility = Visibility.Visible;
			ImageTitleZSettingsOpen.Visibility = Visibility.Visible;
			ImageTitleZSettingsClosed.Visibility = Visibility.Collapsed;
			TitleZOpen = true;
		}

		private void CloseTitleZAccordeon()
		{
			GridTitleZSettings.Visibility = Visibility.Collapsed;
			ImageTitleZSettingsOpen.Visibility = Visibility.Collapsed;
			ImageTitleZSettingsClosed.Visibility = Visibility.Visible;
			TitleZOpen = false;
		}

		/// <summary>
		/// Same OK/clear handling as for the X title.
		/// </summary>
		private void BtnTitleZTextOk_Click(object sender, RoutedEventArgs e)
		{
			if (sender == BtnTitleZClear)
			{
				TBTitleZText.Text = "";
			}

			TitleZText = TBTitleZText.Text;

			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleZText, TitleZText = TitleZText });
		}

		private void SetTitleZText(string e)
		{
			TitleZText = e;
			TBTitleZText.Text = e;
		}

		/// <summary>
		/// Same floor of 8 and unbounded increase as the X title size.
		/// </summary>
		private void TitleZFontSize_Click(object sender, RoutedEventArgs e)
		{
			if (sender == BtnTitleZFontSizeDown)
			{
				if (TitleZFontSize > 8)
					TitleZFontSize--;
				else
					return;
			}
			else
			{
				TitleZFontSize++;
			}

			TBTitleZFontSize.Text = TitleZFontSize.ToString();
			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleZFontSize, TitleZFontSize = TitleZFontSize });
		}

		private void SetTitleZFontSize(double e)
		{
			TitleZFontSize = e;
			TBTitleZFontSize.Text = e.ToString();
		}

		/// <summary>
		/// Same as the X slider handler, compared against the Z default of 5.
		/// </summary>
		void SliderAxisZTitleOffset_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (surfaceBox == null)
				return;

			TitleZOffset = e.NewValue;

			BtnTitleZOffset.IsChecked = TitleZOffset != TitleZOffsetDefault;
			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleZOffset, TitleZOffset = TitleZOffset });
		}

		/// <summary>
		/// Unchecks the toggle and puts field and slider back to the default 5 before raising the
		/// event.
		/// </summary>
		private void BtnAxisZTitleOffset_Click(object sender, RoutedEventArgs e)
		{
			BtnTitleZOffset.IsChecked = false;
			TitleZOffset = TitleZOffsetDefault;
			SliderTitleZOffset.Value = TitleZOffsetDefault;

			OnSurfaceAxesChanged(surfaceBox, new SurfaceAxesChangedEventArgs { Type = SurfaceAxesEventType.TitleZOffset, TitleZOffset = TitleZOffset });
		}

		private void SetTitleZOffset(double d)
		{
			TitleZOffset = d;
			SliderTitleZOffset.Value = d;
			BtnTitleZOffset.IsChecked = TitleZOffset != TitleZOffsetDefault;
		}
		#endregion
		#endregion

		#region Help
		/// <summary>
		/// Any region other than "German" gets the English texts. The X and Z tooltips reuse the
		/// Description of the Y-control tooltips assigned just above, so those must be set first in
		/// each branch.
		/// </summary>
		void ToolTip_ToolTipRegionChangeFinished(ToolTipRegionChangedEventArgs e)
		{
			if (e.Region == "German")
			{
				TBTitleYText.ToolTip = new RedToolTip { Title = "Z Titel", Description = "Beschriftung der Achse" };
				BtnTitleYFontSizeDown.ToolTip = new RedToolTip { Title = "Z-Titel kleiner", Description = "Verkleinert die Beschriftung an der Achse" };
				BtnTitleYFontSizeUp.ToolTip = new RedToolTip { Title = "Z-Titel größer", Description = "Vergrößert die Beschriftung an der Achse" };
				SliderAxisYTitleOffset.ToolTip = new RedToolTip { Title = "Z-Titel Offset", Description = "Ändert die Distance zwischen der Beschriftung und der Achse" };
				BtnTitleYOffset.ToolTip = new RedToolTip { Title = "Reset Z-Offset", Description = "Setzt die Distanz der Beschrifung zur Achse auf die Voreinstellung zurück" };
				BtnTitleYOrientation.ToolTip = new RedToolTip { Title = "Z title orientation", Description = "Ändert die Beschriftung der Achse auf vertikal" };

				TBTitleXText.ToolTip = new RedToolTip { Title = "X Titel", Description = (TBTitleYText.ToolTip as RedToolTip).Description };
				BtnTitleXFontSizeDown.ToolTip = new RedToolTip { Title = "X-Titel kleiner", Description = (BtnTitleYFontSizeDown.ToolTip as RedToolTip).Description };
				BtnTitleXFontSizeUp.ToolTip = new RedToolTip { Title = "X-Titel größer", Description = (BtnTitleYFontSizeUp.ToolTip as RedToolTip).Description };
				SliderAxisXTitleOffset.ToolTip = new RedToolTip { Title = "X-Titel Offset", Description = (SliderAxisYTitleOffset.ToolTip as RedToolTip).Description };
				BtnAxisXTitleOffset.ToolTip = new RedToolTip { Title = "Reset X-Offset", Description = (BtnTitleYOffset.ToolTip as RedToolTip).Description };

				TBTitleZText.ToolTip = new RedToolTip { Title = "Y Titel", Description = (TBTitleYText.ToolTip as RedToolTip).Description };
				BtnTitleZFontSizeDown.ToolTip = new RedToolTip { Title = "Y-Titel kleiner", Description = (BtnTitleYFontSizeDown.ToolTip as RedToolTip).Description };
				BtnTitleZFontSizeUp.ToolTip = new RedToolTip { Title = "Y-Titel größer", Description = (BtnTitleYFontSizeUp.ToolTip as RedToolTip).Description };
				SliderTitleZOffset.ToolTip = new RedToolTip { Title = "Y-Titel Offset", Description = (SliderAxisYTitleOffset.ToolTip as RedToolTip).Description };
				BtnTitleZOffset.ToolTip = new RedToolTip { Title = "Reset Y-Offset", Description = (BtnTitleYOffset.ToolTip as RedToolTip).Description };
			}
			else
			{
				TBTitleYText.ToolTip = new RedToolTip { Title = "Z-title", Description = "Title of the axis" };
				BtnTitleYFontSizeDown.ToolTip = new RedToolTip { Title = "Z-title size", Description = "Decrease the font size of the axis" };
				BtnTitleYFontSizeUp.ToolTip = new RedToolTip { Title = "Z-title size", Description = "Increase the font size of the axis" };
				SliderAxisYTitleOffset.ToolTip = new RedToolTip { Title = "Z-title offset", Description = "Change the distance between the title and the axis" };
				BtnTitleYOffset.ToolTip = new RedToolTip { Title = "Reset Z-offset", Description = "Reset the title offset to default" };
				BtnTitleYOrientation.ToolTip = new RedToolTip { Title = "Z title orientation", Description = "Change the title orientation to vertically" };

				TBTitleXText.ToolTip = new RedToolTip { Title = "X-title", Description = (TBTitleYText.ToolTip as RedToolTip).Description };
				BtnTitleXFontSizeDown.ToolTip = new RedToolTip { Title = "X-title size", Description = (BtnTitleYFontSizeDown.ToolTip as RedToolTip).Description };
				BtnTitleXFontSizeUp.ToolTip = new RedToolTip { Title = "X-title size", Description = (BtnTitleYFontSizeUp.ToolTip as RedToolTip).Description };
				SliderAxisXTitleOffset.ToolTip = new RedToolTip { Title = "X-title offset", Description = (SliderAxisYTitleOffset.ToolTip as RedToolTip).Description };
				BtnAxisXTitleOffset.ToolTip = new RedToolTip { Title = "Reset X-offset", Description = (BtnTitleYOffset.ToolTip as RedToolTip).Description };

				TBTitleZText.ToolTip = new RedToolTip { Title = "Y-title", Description = (TBTitleYText.ToolTip as RedToolTip).Description };
				BtnTitleZFontSizeDown.ToolTip = new RedToolTip { Title = "Y-title size", Description = (BtnTitleYFontSizeDown.ToolTip as RedToolTip).Description };
				BtnTitleZFontSizeUp.ToolTip = new RedToolTip { Title = "Y-title size", Description = (BtnTitleYFontSizeUp.ToolTip as RedToolTip).Description };
				SliderTitleZOffset.ToolTip = new RedToolTip { Title = "Y-title offset", Description = (SliderAxisYTitleOffset.ToolTip as RedToolTip).Description };
				BtnTitleZOffset.ToolTip = new RedToolTip { Title = "Reset Y-offset", Description = (BtnTitleYOffset.ToolTip as RedToolTip).Description };
			}
		}

		/// <summary>
		/// Set by every constructor call to the newest instance, separately from SurfaceAxesPanel.
		/// </summary>
		public static SurfaceAxesBase Self = null;
		/// <summary>
		/// A right-click passes the help key "ChartSettingPanel" to Tools.
		/// </summary>
		private void Help_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			Tools.OnRightMouseHelpClick(sender, new RightMouseHelpClickEventArg { Help = "ChartSettingPanel" });
		}
		#endregion
	}
}
