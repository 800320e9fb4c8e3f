/*
 * Runs a dialog that edits the display format stored for one named result. The constructor finds
 * or creates the matching entry in the "Local" format list and works on a clone of it. Every menu,
 * text box, combo and checkbox handler writes only into that clone, and RefreshDisplay pushes the
 * clone's values back into the controls. OK copies the clone into the list entry and closes, and
 * Cancel closes without touching the entry. Apply only moves focus, so a pending text box edit is
 * committed through that box's LostFocus handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Navigation;

namespace Alravio
{
	public partial class MathResult : Window
	{

		private string			nodeName			= "";
		/// <summary>
		/// Editable copy of listNode, discarded unless OK is clicked.
		/// </summary>
		private FormatNode		workNode			= null;
		/// <summary>
		/// Entry in the "Local" format list that OK overwrites.
		/// </summary>
		private FormatNode		listNode			= null;
		
		public	CheckMark		checkMark			= new CheckMark();


		/// <summary>
		/// Set when Escape is down during a key press in the format box, so that the following key
		/// press turns FormatList.DoChangeChar back on.
		/// </summary>
		private bool IsEscape = false;
		

		/// <summary>
		/// Constructor that creates a result window for the selected math box
		/// </summary>
		/// <param name="mb"></param>
		public MathResult(MathBox mb, string name)
		{
			InitializeComponent();

			nodeName				= name;
			listNode				= FormatList.FindItem("Local", name);
			// No stored entry yet, so one is seeded from the math box's current settings. It takes
			// FixDigits in fix mode and FloatDigits otherwise, and an empty unit when no preferred
			// unit is set.
			if(listNode == null) 
			{
				int d;
				if(mb.displayMode == DisplayMode.Fix)
					d = mb.FixDigits;
				else d = mb.FloatDigits;
				string unit = "";
				if(mb.PreferUnit != null)
					unit = mb.PreferUnit.name;
				listNode			= FormatList.AddFormat("Local", name, "", true, mb.displayMode, mb.displaySubMode, d												   
													, unit, mb.FormatText, mb.aPrefix, mb.ePrefix);
			}
			workNode				= listNode.Clone();
			RefreshDisplay();
			this.DataContext = checkMark;
		}

		public void RefreshDisplay()
		{
			MenuItemPrefixMode.Header	= Tools.GetPrefixButtonText(workNode.prefixStart, workNode.prefixEnd);

			/// significant figures
			ComboMathDigitPlaces.Text	= workNode.places.ToString();			
			TextBoxUnit.Text			= workNode.unitName;
			TextBoxFormat.Text			= workNode.format;
			CheckBoxTalkResult.IsChecked = workNode.talkResult;
			CheckBoxTalkName.IsChecked   = workNode.talkName;
		}

		public void Locate(double x, double y)
		{
			Left	= x;
			Top		= y;
		}

		/// <summary>
		/// Click EventHandler for Result submenu items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ResultModeItem_Click(object sender, RoutedEventArgs e)
		{
			// Mode and submode come from the clicked item. The unchecking loop runs over
			// MenuItemDateTime's items before the clicked item is checked.
			workNode.mode			= (sender as ResultMenuItem).displayMode;
			workNode.subMode		= (sender as ResultMenuItem).displaySubMode;
			foreach(Object o in MenuItemDateTime.Items)
				if(o is ResultMenuItem) (o as ResultMenuItem).IsChecked = false;
			(sender as ResultMenuItem).IsChecked = true;
			RefreshDisplay();
		}
		/// <summary>
		/// Click EventHandler for Result submenu items
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MenuItemPrefix_Click(object sender, RoutedEventArgs e)
		{
			// A plain click picks a single prefix and clears the range end, while holding left
			// Ctrl builds a range instead.
			if(!Keyboard.IsKeyDown(Key.LeftCtrl))
			{
				workNode.prefixStart	= (sender as ResultMenuItem).prefix;
				workNode.prefixEnd		= Prefix.Nil;
				foreach(Object o in MenuItemPrefixMode.Items)
					if(o is ResultMenuItem) (o as ResultMenuItem).IsChecked = false;
				(sender as ResultMenuItem).IsChecked = true;
			} 
			else if(Keyboard.IsKeyDown(Key.LeftCtrl))
			{
				// An empty or automatic start begins a new range; otherwise the range is ordered
				// by enum value. For example, with start A, Ctrl-clicking a later item B gives
				// A..B, while Ctrl-clicking an earlier item C moves A to the end, giving C..A.
				// Clicking A again returns without redrawing.
				if((workNode.prefixStart == Prefix.Nil)			// range is empty
					||(workNode.prefixStart == Prefix.AutoPrefix))	// first or new range
				{
					workNode.prefixStart	= (sender as ResultMenuItem).prefix;
					workNode.prefixEnd		= Prefix.Nil;
				}
				else if(workNode.prefixStart < (sender as ResultMenuItem).prefix)
					workNode.prefixEnd		= (sender as ResultMenuItem).prefix;
				else if(workNode.prefixStart > (sender as ResultMenuItem).prefix)
				{
					workNode.prefixEnd		= workNode.prefixStart;
					workNode.prefixStart	= (sender as ResultMenuItem).prefix;
				}
				else return;		// same item selected
				// Checks exactly the items at the range start and end and unchecks all others.
				foreach (Object o in MenuItemPrefixMode.Items)
				{
					if (o is ResultMenuItem)
					{
						if ((o as ResultMenuItem).prefix == workNode.prefixStart)
							(o as ResultMenuItem).IsChecked = true;
						else if ((o as ResultMenuItem).prefix == workNode.prefixEnd)
							(o as ResultMenuItem).IsChecked = true;
						else (o as ResultMenuItem).IsChecked = false;
					}
				}
			}
			RefreshDisplay();
		}

		private void MathResultTextBoxFormat_LostFocus(object sender, RoutedEventArgs e)
		{
			workNode.format = (sender as TextBox).Text;
		}

		private void MathResultTextBoxFormat_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Return commits the text at once; otherwise the text is committed on LostFocus.
			if (e.Key == Key.Return) workNode.format = (sender as TextBox).Text;

			// Any key other than Shift turns off FormatList.DoChangeChar. If the previous press
			// had Escape down, this press turns it back on and resets the flag. The Escape test
			// comes last, so the press that sets the flag does not also consume it.
			if ((e.Key != Key.LeftShift) && (e.Key != Key.RightShift))
				FormatList.DoChangeChar = false;
			if(IsEscape)
			{
				IsEscape				= false;
				FormatList.DoChangeChar = true;
			}
			if(Keyboard.IsKeyDown(Key.Escape)) IsEscape = true;
		}

		private void TextBoxFormat_TextChanged(object sender, TextChangedEventArgs e)
		{
			// text correction after escape char was pressed
			FormatList.TextBoxEscHandler(sender);
		}

		private void TextBoxUnit_LostFocus(object sender, RoutedEventArgs e)
		{
			workNode.unitName = (sender as TextBox).Text;
		}

		private void TextBoxUnit_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return) workNode.unitName = (sender as TextBox).Text;
		}

		private void ComboMathDigitPlaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				String s = ((System.Windows.Controls.TextBlock)e.AddedItems[0]).Text;
				// Each combo item is expected to be a TextBlock whose text parses as a 16-bit
				// integer under ListTools.culture.
				workNode.places = System.Convert.ToInt16(s, ListTools.culture);
			}
		}

		/// <summary>
		/// Click event handler for voice settings
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CheckBoxSpeaker_Click(object sender, RoutedEventArgs e)
		{
			// Keeps the rule that speaking the name implies speaking the result. Checking the name
			// also checks the result, and unchecking the result also unchecks the name.
			if((sender as CheckBox).Name == "CheckBoxTalkName")
			{
				if(!workNode.talkName)
				{
					workNode.talkName				= true;
					workNode.talkResult				= true;
					CheckBoxTalkName.IsChecked		= true;
					CheckBoxTalkResult.IsChecked	= true;
				}
				else
				{
					workNode.talkName				= false;
					CheckBoxTalkName.IsChecked		= false;
				}
			}
			else
			{
				if(!workNode.talkResult)
				{
					workNode.talkResult				= true;
					CheckBoxTalkResult.IsChecked	= true;
				}
				else
				{
					workNode.talkName				= false;
					workNode.talkResult				= false;
					CheckBoxTalkName.IsChecked		= false;
					CheckBoxTalkResult.IsChecked	= false;
				}
			}
		}

		private void ButtonOk_Click(object sender, RoutedEventArgs e)
		{
			// Writes the edited clone into the stored list entry; closing without this leaves the
			// entry unchanged.
			workNode.CopyTo(ref listNode);
			Close();
		}

		private void ButtonApply_Click(object sender, RoutedEventArgs e)
		{
			// quit textbox editing, if any...
			if(ComboMathDigitPlaces.Focusable)
				ComboMathDigitPlaces.Focus();
		}

		/// <summary>
		/// Event handler that closes the result window (no settings will be changed)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Instance is bound as the window's DataContext by the constructor.
		/// </summary>
		public class CheckMark
		{
			public bool					SetCheckMarkSmall				{ get; set; }
		}

		private void Frame_Navigated(object sender, NavigationEventArgs e)
		{

		}
	}
}
