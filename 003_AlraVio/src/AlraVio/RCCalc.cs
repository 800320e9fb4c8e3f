/*
 * Declares calculator state types: a worksheet mode, a work state, a warning kind, and a struct
 * that pairs a warning with its text.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using SPoint = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Line = System.Windows.Shapes.Line;
using System.Numerics;
using Path = System.Windows.Shapes.Path;
using MessageBox = System.Windows.MessageBox;
using AldeTia;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;

namespace Alravio {
  internal enum WSMode { wsSingle, wsMulti, wsSinglePos, wsSingleVar }
  /// <summary>
  /// wsNeutral is member 0, so an unset WorkState field reads as wsNeutral.
  /// </summary>
  public enum WorkState {
    wsNeutral,
    wsClearScreen,
    wsEdit,
    wsAssign,
    wsScannMode,
    wsScannPar,
    wsHal,
    wsCalc
  }
  public enum Warnings {
    Nil,
    RadMode,
    DegMode
  }


  /// <summary>
  /// A default WarnItem holds item Nil and text null.
  /// </summary>
  public struct WarnItem {
    public Warnings item;
    public string text;
  }


}
