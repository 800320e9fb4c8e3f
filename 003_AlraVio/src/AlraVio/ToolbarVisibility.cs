/*
 * Enumerates three toolbar visibility choices; Preset is 0, so an unset value reads as Preset.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Alravio;
using System.Windows.Markup;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Alravio {
  public enum ToolbarVisibility {
    Preset,
    Visible,
    /// <summary>
    /// Members are implicitly 0 to 2, so reordering them changes each numeric value.
    /// </summary>
    Hide
  }
}
