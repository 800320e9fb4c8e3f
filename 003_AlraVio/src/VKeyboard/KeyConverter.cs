using AlraVio;
using System.Windows.Input;

namespace VKeyboard
{
    /// <summary>
    /// Klasa konwertera klawiszy.
    /// </summary>
    public static class KeyConverter
    {
        /// <summary>
        /// Główny procedura obsługi konwertera klawiszy.
        /// </summary>
        /// <param name="sender">Wskaźnik nadawcy.</param>
        /// <param name="e">Parametry zdarzenia.</param>
        public static void Handle_TextInput(object sender, TextCompositionEventArgs e)
        {
            MathBox actualMathBox = MathBox.ActualMathBox;
            if (actualMathBox != null)
            {
                int num = 0;
                char chr = '\0';
                if (e.ControlText.Length > 0)
                    num = (int)e.ControlText[0];
                string text = e.Text;
                if (text.Length > 0)
                    chr = text[0];
                // When Text is empty, as with control-key combinations, the character falls back
                // to the first ControlText character; it stays '\0' if both are empty.
                if (chr == char.MinValue)
                    chr = (char)num;
            }
        }

        /// <summary>
        /// Główna procedura obsługi zdarzeń konwertera klawiatury.
        /// </summary>
        /// <param name="sender">Wskaźnik nadawcy.</param>
        /// <param name="e">Parametry zdarzenia.</param>
        public static void Handle_KeyDown(object sender, KeyEventArgs e)
        {
            MathBox actualMathBox = MathBox.ActualMathBox;
            if (actualMathBox != null)
            {
                // Any key press clears the error highlight.
                if (actualMathBox.IsErrorFrameVisibel)
                    actualMathBox.IsErrorFrameVisibel = false;
                // Marking Enter and Tab handled stops further routing, so Tab cannot move focus
                // out of the active box.
                if (e.Key == Key.Return)
                    e.Handled = true;
                if (e.Key == Key.Tab)
                    e.Handled = true;
            }
        }
    }
}
