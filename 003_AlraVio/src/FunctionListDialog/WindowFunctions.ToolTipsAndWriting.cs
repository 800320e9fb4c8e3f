/*
 * Shows and hides a single worksheet tooltip built from a dictionary entry, and types function
 * calls, operators and class templates into the active MathBox by replaying characters through the
 * virtual keyboard. The static Actual… properties record the one tooltip on screen, so
 * ShowTextToolTip removes any earlier tip before adding a new Border to the target MathBox canvas,
 * and HideTextToolTip removes it from that same canvas. Each Write method first sends a Space or
 * Escape key, then re-reads MathBox.ActiveMathBox instead of keeping the earlier reference, types
 * its text, and refreshes and refocuses the box.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FunctionListDialog
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;
	using System.Windows.Media.Effects;
	using System.Windows.Input;
	using WPF.Controls;
	using AlraVio;

	public partial class WindowFunctions : Window
	{
		public static string Languarge { get; set; }
		static RedXToolTip ActualToolTip { get; set; }
		static public string ActualTipName { get; set; }
		static MathBox ActualToolTipMB { get; set; }

		static TextBlock ActualToolTipTB { get; set; }
		static Border ActualToolTipBorder { get; set; }

		public static void ShowTextToolTip(MathBox mb, string name)
		{

			// With tips switched off, nothing is shown and any current tip stays as it is.
			if (MainWindow.TipMode == WorksheetTips.Non) return;

			// Any exception from the lookup or from building the tip is discarded by the empty
			// catch, so a name that cannot be resolved just shows nothing.
			try
			{
				string lower = name.ToLower();

				RedXToolTip tt = Dict[lower];
				// Asking again for the tip already on screen returns without rebuilding it.
				if (ActualToolTip == tt) return;

				// The old tip has to be hidden before the fields below are overwritten, because
				// HideTextToolTip reads them to find the canvas to remove it from.
				HideTextToolTip();
				CopyToolTip(mb, tt);
				ActualToolTipMB = mb;
				ActualToolTip = tt;
				ActualTipName = name;
			}

			catch (Exception)
			{
			}
		}

		private static void CopyToolTip(MathBox mb, RedXToolTip tt)
		{
			ScrollViewer sc = MainWindow.Self.WorkSheetView;

			Border bdr = new Border();
			TextBlock tb = new TextBlock();
			bdr.Child = tb;
			bdr.BorderThickness = new Thickness(1, 1, 1, 1);
			bdr.BorderBrush = System.Windows.Media.Brushes.Gray;
			DropShadowEffect effect = new DropShadowEffect();
			effect.Opacity = 0.45;
			effect.ShadowDepth = 3;
			bdr.Effect = effect;

			// These starting sizes are replaced further down by the entry's own Width and Height,
			// which are also the values the horizontal check uses.
			tb.Width = 200;
			tb.Height = 30;
			tb.Padding = new Thickness(4);
			tb.Inlines.Add(new Bold(new Run(tt.Title)));

			tb.Inlines.Add("\n");
			LineSpace(tb, 4);

			tb.Inlines.Add(tt.Description);

			tb.Inlines.Add("\n");
			LineSpace(tb, 4);

			Run r = new Run();
			r.Foreground = System.Windows.Media.Brushes.DarkCyan;
			if (Languarge == "German")
			{
				r.Text = "Für weitere Informationen drücken Sie die Taste F1";
				tb.Inlines.Add(new Bold(r));
			}
			else
			{
				r.Text = "For more information, press the F1 key";
				tb.Inlines.Add(new Bold(r));
			}
			tb.Background = System.Windows.Media.Brushes.MintCream;
			tb.Foreground = System.Windows.Media.Brushes.Black;
			tb.Width = tt.Width;
			tb.Height = tt.Height;
			tb.TextWrapping = TextWrapping.Wrap;

			mb.canvas.Children.Add(bdr);

			ActualToolTipTB = tb;
			ActualToolTipBorder = bdr;

			// By default the tip sits just below the box, at the larger of its actual height plus
			// 2 and one row height plus 3.
			double yMainBoxBottmLine = Math.Max(mb.ActualHeight + 2, MathFonts.RowHeight + 3);
			double yTip = mb.FrameHeight + mb.FrameTop + tt.SheetHeight;
			double faktor = 0;

			// The tip moves above the box only if its bottom would pass the visible bottom and
			// there is room above. Example: FrameTop 500, FrameHeight 40 and SheetHeight 120 give
			// yTip 660; a 400-high view scrolled by 200 ends at 600, so the top margin becomes
			// -120.
			if (sc.ActualHeight + sc.VerticalOffset < yTip)
			{
				if (mb.FrameTop > tt.SheetHeight)
				{
					yMainBoxBottmLine = -tt.SheetHeight;  // show tip above Mainbox
					faktor = 8;
				}
			}

			double x = 30;
			double xTip = mb.FrameLeft + tb.Width + x;

			// A tip crossing the visible right edge is shifted left by the overflow plus 24.
			// Example: FrameLeft 700 and width 250 give xTip 980; in an 800-wide unscrolled view,
			// x = 30 + 800 - 980 - 24 = -174.
			if (sc.ActualWidth + sc.HorizontalOffset < xTip)
			{
				x += sc.ActualWidth + sc.HorizontalOffset - xTip - 24;
			}

			bdr.Margin = new Thickness(x, yMainBoxBottmLine, 0, faktor);
		}

		/// <summary>
		/// Wraps a dot and a line break in a Span of font size n, so the gap it leaves is only
		/// about n high.
		/// </summary>
		private static void LineSpace(TextBlock tb, int n)
		{
			Paragraph p = new Paragraph();
			p.Inlines.Add(".\n");
			Span s = new Span(p.ContentStart, p.ContentEnd);
			s.FontSize = n;
			tb.Inlines.Add(s);
		}

		public static void HideTextToolTip()
		{
			if (ActualToolTip != null)
			{
				ActualToolTipMB.canvas.Children.Remove(ActualToolTipBorder);
				ActualToolTip = null;
				ActualToolTipTB = null;
				ActualTipName = null;
			}
		}

		//------------------------------------------------

		private void InitFontSize()
		{
			// Applies fontSize to buttons in nested StackPanels and to direct TextBlocks.
			// TextBlocks inside Grids are scaled up, so with fontSize 12 they get size 12.96 and
			// height 26.4, and their grid gets height 24.
			foreach (object o in MainStackPanel.Children)
			{
				if (o is StackPanel)
				{
					foreach (object oo in (o as StackPanel).Children)
					{
						if (oo is Button)
						{
							(oo as Button).FontSize = fontSize;
						}
						else if (oo is RedButton)
						{
							(oo as RedButton).FontSize = fontSize;
						}
					}
				}

				if (o is TextBlock)
				{
					(o as TextBlock).FontSize = fontSize;
				}

				if (o is Grid)
				{
					foreach (object oo in (o as Grid).Children)
					{
						if (oo is TextBlock)
						{
							(oo as TextBlock).FontSize = fontSize * 1.08;
							(oo as TextBlock).Height = fontSize * 2.2;
							(o as Grid).Height = fontSize * 2;
						}
					}
				}
			}
		}

		private void WriteFunction(string s)
		{
			WriteFunction(s, 1);
		}

		private void WriteFunction(string s, int argsCnt)
		{
			WriteFunction(s, argsCnt, "");
		}

		private void WriteFunction(string s, int argsCnt, string option)
		{
			WriteFunction(s, argsCnt, option, 0);
		}

		private void WriteFunction(string s, int argsCnt, string option, int csrOffset)
		{
			var mb = MathBox.ActiveMathBox;

			if (mb != null)
			{
				if (mb.IsWorkSheet)
				{
					TextGrid.NewBoxCreated = true;
				}

				VKeyboard.VirtualKeyboard.OnVirtualKeyboardClick(this,
					new VKeyboard.VirtualKeyboardEventArgs(){ key = Key.Space, keychar = '\0', control = false, shift= false });

				mb = MathBox.ActiveMathBox;

				s += "(";

				int n = argsCnt;
				// Adds argsCnt - 1 commas, so "sin" with 2 arguments becomes "sin(,)".
				while (n > 1)
				{
					s += ",";
					n--;
				}

				s += option;

				s += ")";

				for (int i = 0; i < s.Length; i++)
				{
					char c = s[i];

					VKeyboard.VirtualKeyboard.OnVirtualKeyboardClick(this,
						new VKeyboard.VirtualKeyboardEventArgs(){ key = Key.A, keychar = c, control = false, shift= false });

					// CanStore is lowered after the first typed character and raised again at the
					// end, so it stays lowered while the rest of the text is typed.
					if (i == 0)
					{
						UndoX.CanStore--;
					}
				}

				// Moves the cursor back into the first argument slot: after typing "sin(,)" it
				// steps back 2 columns and lands between "(" and ",".
				mb.textGrid.actCol -= argsCnt + option.Length - csrOffset;

				mb.textGrid.ShowWorksheetToolTip(-2);

				mb.Refresh();

				if (mb.canvas.Focusable)
				{
					mb.canvas.Focus();
				}

				UndoX.CanStore++;
			}
		}

		private void WriteTextOperator(string s)
		{
			MathBox mb = MathBox.ActiveMathBox;

			if (mb != null)
			{
				// A leading space is added at column 0, when the current cell's long64 is nonzero,
				// or when the cell to the left holds a character. A trailing space is always
				// added.
				if (mb.textGrid.actCol == 0 || mb.textGrid.actCell.long64 != 0 || mb.textGrid.actCol > 0 && mb.textGrid.textCell[mb.textGrid.actCol - 1, mb.textGrid.actRow].baseChar != 0)
				{
					s = " " + s;
				}

				s += " ";

				VKeyboard.VirtualKeyboard.OnVirtualKeyboardClick(this,
					new VKeyboard.VirtualKeyboardEventArgs(){ key = Key.Space, keychar = '\0', control = false, shift= false });

				mb = MathBox.ActiveMathBox;

				foreach (char c in s)
				{
					VKeyboard.VirtualKeyboard.OnVirtualKeyboardClick(this,
						new VKeyboard.VirtualKeyboardEventArgs(){ key = Key.A, keychar = c, control = false, shift= false });
				}

				mb.Refresh();

				if (mb.canvas.Focusable) mb.canvas.Focus();
			}
			else
			{
				Console.Beep();
			}
		}

		private void WriteOperator(string s)
		{
			MathBox mb = MathBox.ActiveMathBox;

			if (mb != null)
			{
				VKeyboard.VirtualKeyboard.OnVirtualKeyboardClick(this,
					new VKeyboard.VirtualKeyboardEventArgs(){ key = Key.Escape, keychar = '\0', control = false, shift= false });

				mb = MathBox.ActiveMathBox;

				// Only the first character of s is sent, so an empty s throws here.
				Alravio.WindowSymbols.SendUnicodeChar(this, Key.A, s[0], ModifierKeys.None);

				mb.Refresh();

				if (mb.canvas.Focusable) mb.canvas.Focus();
			}
		}

		private void WriteClass(string s)
		{

			MathBox mb = MathBox.ActiveMathBox;

			if (mb != null)
			{

				VKeyboard.VirtualKeyboard.OnVirtualKeyboardClick(this,
					new VKeyboard.VirtualKeyboardEventArgs(){ key = Key.Space, keychar = '\0', control = false, shift= false });

				mb = MathBox.ActiveMathBox;

				s += "(\"\",)";

				foreach (char c in s)
				{
					VKeyboard.VirtualKeyboard.OnVirtualKeyboardClick(this,
						new VKeyboard.VirtualKeyboardEventArgs(){ key = Key.A, keychar = c, control = false, shift= false });

				}

				// After typing the template with ("",) one step left puts the cursor between the
				// comma and the closing parenthesis.
				mb.textGrid.CursorLeftKey(false);

				mb.Refresh();

				if (mb.canvas.Focusable) mb.canvas.Focus();
			}
		}
	}
}
