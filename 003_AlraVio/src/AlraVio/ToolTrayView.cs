/*
 * Enumerates tool tray layouts; TwoRows is 0 and so the default.
 */
using System.Windows;
using System.Windows.Controls;
using Alravio;

namespace Alravio {
  public enum ToolTrayView {
    TwoRows,
    ThreeRows,
    Custom,
    Ribbon
  }
}
