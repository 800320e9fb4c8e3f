/*
 * Lists symbol kinds in one enum; stNull is 0, so an unset SymbolType reads as stNull.
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using Alravio;
using System.Numerics;
using Path = System.Windows.Shapes.Path;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using TextAlignment = System.Windows.TextAlignment;
using System.Speech.Synthesis;

namespace Alravio {
  public enum SymbolType {
    stNull,
    stName,
    stValue,
    stOperator,
    stKeyWord,
    stSymbol,
    stSysFunction,
    stModule,
    stDefine,
    stFunction,
    stParameter,
    stUnit,
    /// <summary>
    /// Values are implicit from 0 to 12, so inserting a member shifts every later value.
    /// </summary>
    stConst
  }
}
