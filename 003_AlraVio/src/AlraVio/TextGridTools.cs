/*
 * Holds one saved caret column and row and the TextGrid they came from, so RestoreCursor can put
 * the caret back and refocus that grid's MathBox.
 */
namespace Alravio {
	public static class TextGridTools {
		static int storeColPos = 0;
		static int storeRowPos = 0;
		static TextGrid textGrid = null;
		public static void StoreCursor(TextGrid tg) {
			storeColPos = tg.actCol;
			storeRowPos = tg.actRow;
			textGrid = tg;
		}

		public static void RestoreCursor() {
			if (textGrid != null) {
				textGrid.actCol = storeColPos;
				textGrid.actRow = storeRowPos;
				if (textGrid.mathBox.Focusable) {
					textGrid.mathBox.Focus();
					MathBox.ActualMathBox = textGrid.mathBox;
				}
			}
		}
	}

}
