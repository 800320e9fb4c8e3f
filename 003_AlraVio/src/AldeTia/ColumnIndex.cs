/*
 * Declares a three-member column enum whose members take the default values Left 0, Center 1 and
 * Right 2.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Alravio;
using System.Windows.Markup;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using AldeTia;

namespace AldeTia {
  public enum ColumnIndex
  {
    Left,
    Center,
    Right
  }
}
