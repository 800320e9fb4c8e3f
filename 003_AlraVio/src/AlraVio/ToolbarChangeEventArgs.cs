/*
 * Carries the new toolbar brush to ToolbarBackgroundChanged handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlraVio
{
  public class ToolbarChangeEventArgs
  {
  public System.Windows.Media.Brush ToolbarBrush;
  }
}
