namespace AlraVio
{

/// <summary>
/// Only Null and AndBitOp have explicit values; the rest count up from 1, so inserting or
/// reordering a member shifts every later value.
/// </summary>
public enum SymbolIdent
{
    /// <summary>
    /// Null is also the default value of an unassigned SymbolIdent field.
    /// </summary>
    Null = 0,

    AndBitOp = 1, AndBit, AndBitX, AndBool,

    Apostrophe, BracketR, BraceR, BracketL, BraceL,
    Comma, Colon, 
    Call, Cols, ColSums, 
    Define, Div, Do, DotPair, 
    Det, DetLn, Display, siElse, siElseIf, 
    End, Equal, Excl, Function, siFuncDef, 
    GetDiag, Greater, GreaterEqual, siIf, siIn, 
    Incl, Invx, siInput, siIntegral,
    Less, LessEqual, Let,

    Minus, siMod, siMenu, siNotBit, siNotBool,
    NotEqual, Name, Next, 

    OrBitOp, OrBit, OrBitX, OrBool,

    XorBit, XorBitX, XorBitOp,

    Qualifier, Result, Root, Rows, RowSums, 
    Rem, Semicolon, Slash, String, siThen, Times, siTo, siTrace, siUses, 

    While, 
    siWatch,

    Abs, AddIn, AddTo, AddOn, Add2,
    Angular, ACos, ASin, ATan, Arc,
    BesselJ, BesselJe, BesselI, BesselIe, BesselK, BesselKe, BesselY, BesselYe, Bubble,
    Dot,

    Cos, Deg, Rad, Sin,
    ACoshX, ACothX, ACschX, ASechX, ASinhX, ATanhX, CoshX, CothX, CschX, SechX, SinhX, TanhX,
    ACosX, ACotX, ACscX, ASecX, ASinX, ATanX, CosX, CotX, CscX, SecX, SincX, SinX, TanX,

    Assign, Average, Adjugste, AxisX, AxisY, Append, Beta, BetaInc, BetaReg, BigNumber, Binomial, BinomialLn, Break,

    CiSum, siCiVal, siCiInt, CiPer,
    Clip, ClrColumn, ClrRow, ClrSquare, Cholesky, Color, Complex, Combi, Combir, Count,
    Covari, Cusum, Ceil, ComplexFx, Conjugate,
    Diag, Diff, Dim, DiGamma, DigammaInv, Distance, Div2, DSort,

    DTime, DTimeF,

    db10, db20, rdb10, rdb20, siE, Ecdf, Ecd, Eicd, Eicdf, Ellipse, 

    Entropy, siError, Exp, Erf, Erfc, siF2Time, Factoial, FactoialLn, 

    Fibonacci, Fill, FiveNum, Forward, Frac, Floor, Flat, FromPolar, Func, 

    Gamma, GammaLn, GeoMean , Gaussian, GetAt, GetCol, GetRow, GetRect, Gradient,

    HarmonicMean,
    Impulse, Int, Index, Embed, Insert, Intersect,

    Imag, Imaginary, InterquartileRange, Ierf, Ierfc, Join,
    Kurt, 
    
    Ld, Lg, Line, LinearRange, LinearSpace, LogSpace, Ln, Log, Log2, Log8, Log10, Log16, LowerTriangle, LowToZero, LU, Logit,

    Mul2, Taxicap, Matrix, MatrixMul, Mean, MeanStDev, MeanVari, Median, MoveAver, Magnitude, MPower, MTimes, Multinomial, Minod,

    YawPR, Not, New, NormL1, NormL2, 
    ParenthesisR, ParenthesisL, Patt, siPi, Prod, Program, Pow, Plot, PlotFiveNum, PlotFiveList, Position,

    OrderStatistic, Period, PeriodPuls, Pick, Plus, Power, Arg,
    Quant, Quart1, Quart3, QR, QRange,

    Real, RealNumber, Reconstruct, Rect, RectWave, RemCol, Remove, RemRow, Repeat, Reverse, Rnd, RndInt, RndFloat,

    RootMeanSquare, Round, RCTime, RCLoad, RCUnload, Rectify1, Rectify2,

    Scale, SCovari, SetAt, Shl, Shr, SKurt, Sigmoid, Sigmoid1d,

    Sum, SiVal, SiInt, SiPer, SMin, SMax, Sub2, Skew, SSkew,
    Sound, SawWave, Sort, Sqr, SStdDev, StdDev, Step, Str, Sqrt, Sign, SinWave, Split, SetDiff, SetXor, StdWave, Struve, Surface, SVariance, SVD, SysFunction,

    Tan, Transpose, Trunc, Text, TextDSort, TextSort, TriWave, Trim, RedTest, 
    
    Unique, URnd, Union, UpperTriangle,

    Value, VariableReferenz, Variable, Variance,

    Straight, DDB, FV, IPmt, IRR, MIRR, NPer, NPV, Pmt, PPmt, PV, Rate, SLN, SYD,
    
    DuoTest, Triangle, Rectangle, Square, Rhombus, Rhomboid, Trapezoid, Pyramid,

    Circle, Cone, Sector, Sphere,

    Cylinder, Doughnut, Pipe,

    Point, Trigonometry, Cube, Cuboid, Length, Electro, ElectroLC, ElectroAC, Capa, Coil, Coilz, Coilf, Lineres,

    Extern, Loop,
    
    /// <summary>
    /// Kept last, so its value is greater than every other symbol.
    /// </summary>
    siHighest
                   
}

/// <summary>
/// Every value is a distinct power of two, so flags combine with bitwise OR and test with AND; a
/// new flag needs an unused bit.
/// </summary>
public enum TokenFlagSet
{
    // Token Flags

    Global = 1,       // Globalvariable
    Interface = 2,       // Internal or External programm
    Implementation = 4,       // in Fkt real implementated
    Function = 8,       // User defined function
    Integral = 16,      // define as Integral
    
    tfParameter = 32,      // Parameter defined
    tfDeclaration = 64,
    tfBitSet = 128,     // Hex Value Conversation
    tfXString = 256,     // Call by Hex String
    Display = 512,     // Displayjob         
    Bussy = 1024,    // busy

    tfShowResultBox = 2048,    // show by answer
    AddDimension = 4096,    // Position Ccolumn/Row :+ plus Result
 
    StraightDimension = 8192,   

    Qualifier = 16384,
    BlockDone = 65536,
    RectSelected = 262144,     // rectangle in 2D selectet
    ParallelTask = 524288,

    IsPrefix = 2097152,
    DistanceCalc = 4194304,     // not calculated in the last pass of Calculator.Execute
    NewDim = 8388608,           // list op list gives the outer product (NumberTools.newDimension)
    NoAssign = 16777216,        // newDimension while FindIdentifier evaluates the variable
    Removed = Bussy,            // FindIdentifier refuses a name that is being evaluated: a circular reference (e118)
    System = 67108864,          // the system entry among entries of the same name
    IsResult = 134217728        // the term's result is shown in a result box

};

/// <summary>
/// Each member's position equals the bit index of the same-named TokenFlagSet value, e.g. 1
/// &lt;&lt; (int)IsPrefix = 1 &lt;&lt; 21 = 2097152; reordering or inserting members breaks that
/// match.
/// </summary>
public enum TokenFlags
{
    Global,       // Globalvariable
    Interface,       // Interface programm
    Implementation,       // real implementated
    Function,       // User defined function
    Integral,       // Integral

    Parameter,       // Parameter defined
    tfDeclaration,
    tfBitSet,       // Hex Value Conversation
    tfXString,       // Call by Hex String
    Display,       // Displayjob         

    Bussy,       // busy
    ShowResultBox,       // show by answer
    AddDimension,       // Position 
 
    StraightDimension,
    Qualifier,
    /// <summary>
    /// Boolean, GlobalObject and Temp hold positions 15, 17 and 20, the bits TokenFlagSet leaves
    /// unnamed.
    /// </summary>
    Boolean,
    BlockDone,
    GlobalObject,       // Global defined 
    RectSelected,       // rectangle in 2D selectet
    ParallelTask,
    Temp,

    IsPrefix,
    DistanceCalc,
    NewDim,
    NoAssign,
    Removed,
    System,
    IsResult

};

public enum UndoAction
{
    /// <summary>
    /// Non = 0 is the default value of an unassigned UndoAction.
    /// </summary>
    Non = 0,
    Reload = 1, Restore = 2, Move = 3, Resize = 4,
    NewBox = 5, Free = 6, InsertRow = 7, DeleteRow = 8

};


}//AlraVio
