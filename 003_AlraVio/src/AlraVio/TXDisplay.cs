/*
 * Builds a borderless math box whose text grid holds at least the requested number of columns and
 * which does not react to Box_MouseUp. Its frame is shifted by the negative box margins before the
 * first Refresh.
 */
using System.Windows;
using System.Printing;
using Microsoft.Win32;
using System.Windows.Controls;

namespace Alravio
{
	public class TXDisplay : MathBox
	{

		public float	fontSize { get { return _fontSize; } set { _fontSize = value; } }
		public bool		TableAxisVisible { get { return _TableAxisVisible; } set { _TableAxisVisible = value; } }
		public DisplayMode displayMode { get { return _displayMode; } }
		public int FixDigits { get { return _fixDigits; } }
		public int FloatDigits { get { return _floatDigits; } }
		public int digits { get { return -1; } }
		public Prefix aPrefix { get { return _aPrefix; } }
		public Prefix ePrefix { get { return _ePrefix; } }

		public TXDisplay(int cols)
		{
			textGrid = new TextGrid(this);
			// Appends only the shortfall. For example, a grid starting with 1 column and cols = 4
			// gets three AppendCol calls, while a grid already at cols or wider is left unchanged.
			for (int i = textGrid.colCount; i < cols; i++) textGrid.AppendCol();                         // add missing columns

			boxType = BoxType.TXDisplay;

			MouseUp			-= Box_MouseUp;											// unsubscribe the already subscribed mouse event handler Box_MouseUp

			fontSize		= 10.0f;

			IsFocusFrameVisible = false;
			solidBorder = BorderType.None;
			FrameLeft = -Box.MarginLeft;
			FrameTop = -Box.MathMarginTop;

			Refresh();
		}

	}
	
}
