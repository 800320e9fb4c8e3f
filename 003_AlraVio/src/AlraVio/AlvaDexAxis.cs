/*
 * Declares axis-related enums in two namespaces: an X-axis limit kind, a mantissa or exponent
 * choice, and an X or Y axis selector.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using Color = System.Windows.Media.Color;
using Rectangle = System.Windows.Shapes.Rectangle;
using Binding = System.Windows.Data.Binding;
using NorbeNo;

namespace Alravio {
  public enum XAxisLimit { Undefined, NoLimit, MinLimit, MaxLimit }

}

namespace NorbeNo {

  /// <summary>
  /// Values start at 1, so a default MantissaOrExponent is 0, which matches neither member.
  /// </summary>
  public enum MantissaOrExponent { Mantissa = 1, Exponent = 2 }
  public enum RedAxisRepresentations { AxisX, AxisY }

}
