/*
 * Declares the shared enums, small structs and integer constants used across the Alravio, AldeTia
 * and NorbeNo namespaces, with no methods. SymbolIdent and SymbolType name symbols and their
 * kinds. TokenFlagSet and TokenFlags describe token properties, one as bit masks and one as bit
 * positions. The other enums hold view, undo, trial, warning and worksheet states. Most enums take
 * their numbers from declaration order, so inserting a member renumbers every member after it.
 */
using System;

namespace Alravio
{
  /// <summary>
  /// Members are numbered implicitly from 0 in declaration order, so Null is the default value. Any
  /// range test on this enum, such as the builtin block starting at Abs, depends on members keeping
  /// their positions. siHighest is last, so its value equals the count of members before it.
  /// </summary>
  public enum SymbolIdent
  {
    // -------------------------------------
    Null,
    // -------------------------------------
    AndBitOp, AndBit, AndBitX,
    AndBool, Apostrophe,
    // -------------------------------------
    // String from BracketR to the right are 
    // custom brakets and no builtin
    // Don't change this order
    // -------------------------------------
    BracketR, BraceR, BracketL, BraceL,
    // -------------------------------------
    // End of custom braket block
    // Following order is not relevant
    // -------------------------------------
    Comma, Colon, Call,
    Cols, ColSums, 
    Define, Div, Do,
    DotPair, Det, DetLn,
    Display, siElse, siElseIf, End, Equal, Excl,
    Function, siFuncDef,
    GetDiag, 
    Greater, GreaterEqual,
    siIf, siIn, Incl,
    Invx, siInput, siIntegral,
    Less, LessEqual, Let,
    Minus, siMod, siMenu,
    siNotBit, siNotBool,
    NotEqual, Name, Next,
    OrBitOp, OrBit, OrBitX, OrBool,
    XorBit, XorBitX, XorBitOp,
    Qualifier, Result, Root, Rows, RowSums, Rem,
    Semicolon, Slash,
    String, 
    siThen, Times, siTo, siTrace,
    siUses,
    While, siWatch,
    // -------------------------------------
    // Builtin functions incl parameter >= 72
    // Don't change the Abs as the first one
    // -------------------------------------
    Abs, AddIn, AddTo, AddOn, Add2,
    Angular,
    ACos, ASin, ATan, Arc,
    BesselJ, BesselJe, BesselI, BesselIe,
    BesselK, BesselKe, BesselY, BesselYe,
    Bubble, Dot,
    Cos, Deg, Rad, Sin,
    // 96..107 Hyperbolik
    ACoshX, ACothX, ACschX, ASechX, ASinhX, ATanhX,
    CoshX, CothX, CschX, SechX, SinhX, TanhX,
    // 108 Trigonmetrie
    ACosX, ACotX, ACscX, ASecX, ASinX, ATanX,
    CosX, CotX, CscX, SecX, SincX, SinX, TanX,
    // -------------------------------------
    Assign, Average, Adjugste, AxisX, AxisY, 
    Append,
    Beta, BetaInc, BetaReg, BigNumber, 
    Binomial, BinomialLn, Break,
    CiSum, siCiVal, siCiInt, CiPer, 
    Clip, ClrColumn, ClrRow, ClrSquare, Cholesky, Color, Complex,
    Combi, Combir, Count, Covari, Cusum, Ceil,
    ComplexFx, Conjugate,
    Diag, Diff, Dim, DiGamma, DigammaInv,
    Distance, Div2, DSort, DTime, DTimeF,
    db10, db20, rdb10, rdb20, 
    siE, Ecdf, Ecd, Eicd, Eicdf, Ellipse, Entropy, siError, Exp,
    Erf, Erfc, siF2Time,
    Factoial, FactoialLn, Fibonacci,
    Fill, FiveNum, Forward,
    Frac, Floor, Flat,
    FromPolar, Func,
    Gamma, GammaLn, GeoMean, Gaussian, GetAt, GetCol, GetRow, GetRect, Gradient,
    HarmonicMean,
    Impulse, Int, Index, Embed, Insert, Intersect, Imag, Imaginary, InterquartileRange, Ierf, Ierfc,
    Join,
    Kurt,
    Ld, Lg,
    Line, LinearRange, LinearSpace, LogSpace, Ln, Log, Log2, Log8, Log10, Log16,
    LowerTriangle, LowToZero,
    LU,
    Mul2, Taxicap, Matrix, MatrixMul, Mean, MeanStDev, MeanVari, Median, MoveAver, Magnitude,
    MPower, MTimes, Multinomial, Minod,
    Not, New, NormL1, NormL2,
    ParenthesisR, ParenthesisL, Patt, siPi, Prod, Program, Pow, Plot,
    PlotFiveNum, PlotFiveList, Position, OrderStatistic, Period, PeriodPuls, 
    Pick, Plus, Power, Arg,
    Quant, Quart1, Quart3, QR, QRange,
    Real, RealNumber, Reconstruct, Rect, RectWave, RemCol, Remove, RemRow, Repeat, Reverse, 
    Rnd, RndInt, RndFloat, RootMeanSquare, Round,
    RCTime, RCLoad, RCUnload, Rectify1, Rectify2,
    Scale, SCovari, SetAt, Shl, Shr, SKurt, Sum, SiVal, SiInt, SiPer, SMin, SMax,
    Sub2, Skew, SSkew, Sound, SawWave, Sort, Sqr, SStdDev, StdDev, Step, Str, Sqrt, Sign,
    SinWave, Split, SetDiff, SetXor, StdWave, Struve, Surface, SVariance, SVD, SysFunction,
    Tan, Transpose, Trunc, Text, TextDSort, TextSort, TriWave, Trim,
    RedTest,
    Unique, URnd, Union, UpperTriangle,
    Value, VariableReferenz, Variable, Variance,
    Straight,
    // -------------------------------------
    // Finanz Functions incl parameter
    // -------------------------------------
    DDB, FV, IPmt, IRR, MIRR, NPer, NPV, Pmt, PPmt, PV, Rate, SLN, SYD,
    // -------------------------------------
    // Structure functions incl parameter
    // -------------------------------------
    DuoTest, Triangle, Rectangle, Square, Rhombus, Rhomboid, Trapezoid,
    Pyramid, Circle, Cone, Sector, Sphere, Cylinder, Doughnut, Pipe,
    Point, Trigonometry, Cube, Cuboid, Length, 
    // -------------------------------------
    // Electronic functions incl parameter
    // -------------------------------------
    Electro, ElectroLC, ElectroAC, Capa, Coil, Coilz, Coilf,
    Lineres, Extern, Loop,
    // -------------------------------------
    siHighest
  }

  /// <summary>
  /// stNull comes first, so it is the default value of an unassigned SymbolType field.
  /// </summary>
  public enum SymbolType
  {
    stNull,
    stName, stValue, stOperator, stKeyWord, stSymbol, 
    stSysFunction, stModule, stDefine, stFunction, 
    stParameter,
    // new 
    stUnit,
    // new
    stConst
  }

  /// <summary>
  /// Holds only a reference to a WPF DrawingVisual, so copies of this struct share one visual
  /// rather than duplicating the drawing.
  /// </summary>
  public struct TextDrawing
  {
    // Fast dwg +----------------------+
    // of the complete worksheet text |
    //                                +
    public System.Windows.Media.DrawingVisual symbol;
  }

  /// <summary>
  /// Each member is a distinct power of two, so values can be combined with | and tested with
  /// &amp;. The enum has no Flags attribute, so ToString on a combined value shows a number, not
  /// the member names. Bits 15, 17 and 20 are unused here.
  /// </summary>
  public enum TokenFlagSet
  {

    // Flags for tokens

    Global = 1,      // Token is global.
    Interface = 2,   // Token is exported via Interface.
    Implementation = 4, // Token is not exported via Interface.
    Function = 8,
    Integral = 16,
    tfParameter = 32,  // Token is function or procedure parameter.
    tfDeclaration = 64,// Token is declared but has no memory allocated, e.g. a forwared declaration
    tfBitSet = 128,    // Boolean bit-packing

    tfXString = 256,
    Display = 512,
    Bussy = 1024,
    tfShowResultBox = 2048,
    AddDimension = 4096,
    StraightDimension = 8192,
    Qualifier = 16384,
    /// <summary>
    /// Bit 16 matches position 16 in TokenFlags (BlockDone); that enum puts Boolean at position 15,
    /// which this set leaves out.
    /// </summary>
    BlockDone = 1 << 16,
    RectSelected = 1 << 18,
    ParallelTask = 1 << 19,
    IsPrefix = 1 << 21,
  };

  /// <summary>
  /// Members hold bit positions, not masks, counted from 0. Where a name also exists in
  /// TokenFlagSet, 1 &lt;&lt; position gives that mask. For example, Qualifier is 14 and 1 &lt;&lt;
  /// 14 = 16384, and BlockDone is 16, giving 1 &lt;&lt; 16. Boolean (15), GlobalObject (17) and
  /// Temp (20) have no counterpart there.
  /// </summary>
  public enum TokenFlags
  {

    // Flags for tokens

    Global = 0,      // Token is global.
    Interface,   // Token is exported via Interface.
    Implementation, // Token is not exported via Interface.
    Function,
    Integral,
    Parameter,  // Token is function or procedure parameter.
    tfDeclaration,// Token is declared but has no memory allocated, e.g. a forwared declaration
    tfBitSet,    // Boolean bit-packing
    tfXString,
    Display,
    Bussy,
    ShowResultBox,
    AddDimension,
    StraightDimension,
    Qualifier,
    /// <summary>
    /// Position 15 sits between Qualifier and BlockDone, so moving it would shift BlockDone and
    /// every later member off the bit numbers used in TokenFlagSet.
    /// </summary>
    Boolean,
    BlockDone,
    GlobalObject,
    RectSelected,
    ParallelTask,
    Temp,
    IsPrefix

  };

  public enum ToolTrayView
  {
    TwoRows,
    ThreeRows,
    Custom,
    Ribbon
  }

  public enum ToolbarVisibility
  {
    Preset,
    Visible,
    Hide
  }

  /// <summary>
  /// Non is 0, so a TrialMode that was never set reads as Non rather than Active or Expired.
  /// </summary>
  public enum TrialMode
  {
    Non,
    Expired,
    Active,
    Extendet
  }

  /// <summary>
  /// Non is 0, so a default UndoAction means that no action is recorded.
  /// </summary>
  public enum UndoAction
  {
    Non,
    Reload,
    Restore,
    Move,
    Resize,
    NewBox,
    Free,
    InsertRow,
    DeleteRow
  }

  public enum VersionsControl
  {
    Nil,
    Free,
    Plus,
    Design
  }

  public enum VoiceFormat
  {
    English,
    Deutsch
  }

  /// <summary>
  /// Has no access modifier, so this enum is internal and visible only inside its own assembly.
  /// </summary>
  enum WSMode
  {
    wsSingle,
    wsMulti,
    wsSinglePos,
    wsSingleVar
  }

  /// <summary>
  /// Pairs a warning kind with its message text. A default instance has item set to Nil and text
  /// set to null.
  /// </summary>
  public struct WarnItem
  {
    public Warnings item;
    public string text;
  }

  public enum Warnings
  {
    Nil,
    RadMode,
    DegMode
  }

  /// <summary>
  /// wsNeutral is 0 and is therefore the state of any WorkState that is not assigned.
  /// </summary>
  public enum WorkState
  {
    wsNeutral,
    wsClearScreen,
    wsEdit,
    wsAssign,
    wsScannMode,
    wsScannPar,
    wsHal,
    wsCalc
  }

  public enum WorksheetTips
  {
    Smart,
    Simple,
    Non
  }

  /// <summary>
  /// Undefined is 0, which keeps "no limit chosen" apart from the explicit NoLimit member.
  /// </summary>
  public enum XAxisLimit
  {
    Undefined,
    NoLimit,
    MinLimit,
    MaxLimit
  }

  /// <summary>
  /// These are const ints, so their values are compiled into every assembly that references them.
  /// Changing a value here requires recompiling those callers too.
  /// </summary>
  public static class XChar
  {
    public const int SmallIntegral = 242;
    public const int FunctionDef = 422;
    public const int Root = 470;
    public const int Integral = 500;
    public const int Slash = 958;
    public const int Semicolon = 1068;
  }
}

namespace AldeTia
{
  public enum ColumnIndex
  {
    Left,
    Center,
    Right
  }
}

namespace NorbeNo
{
  /// <summary>
  /// Numbering starts at 1, so default(MantissaOrExponent) is 0 and matches no named member. A
  /// check for Mantissa therefore fails on an uninitialised value.
  /// </summary>
  public enum MantissaOrExponent
  {
    Mantissa = 1,   // mantisse
    Exponent = 2     // exponent
  }

  public enum RedAxisRepresentations
  {
    AxisX,
    AxisY
  }
}
