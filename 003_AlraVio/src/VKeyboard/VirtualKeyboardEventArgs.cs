using System;
using System.Windows;
using System.Windows.Input;

namespace VKeyboard
{
  /// <summary>
  /// The EventArgs to pass along with a virtual keyboard key press.
  /// </summary>
  public class VirtualKeyboardEventArgs : EventArgs
  {
    /// <summary>
    /// The character corresponding to a key, for example, the character "a" for the Key.A key.
    /// </summary>
    public char keychar { get; set; }
    /// <summary>
    /// The key that has been pressed, for example Key.A.
    /// </summary>
    public System.Windows.Input.Key key { get; set; }
    /// <summary>
    /// Signs that the Ctrl key has been pressed.
    /// </summary>
    public bool control { get; set; }
    /// <summary>
    /// Signs that the Shift key has been pressed.
    /// </summary>
    public bool shift { get; set; }
  }
}
