/*
 * Struct holding a single DrawingVisual; its default leaves the visual null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Alravio;
using System.Runtime.CompilerServices;


namespace Alravio {
  public struct TextDrawing {
    public DrawingVisual symbol;
  }
}
