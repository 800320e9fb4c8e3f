using System;

namespace EvbeTra;

/// <summary>
/// Each bit is 1 shifted by the matching NumTypeFlag position, so Decimal (0) is 1 and Indices (15)
/// is 0x8000.
/// </summary>
[Flags]
public enum NumTypeFlagSet
{
    Decimal = 1,
    Real = 2,
    Long = 4,
    List = 8,
    tfDiscrete = 16,
    Infinity = 32,
    Complex = 64,
    Boolean = 0x80,
    String = 0x100,
    Endless = 0x200,
    tfConnection = 0x400,
    Index = 0x800,
    Fraction = 0x1000,
    MathClass = 0x2000,
    Point3D = 0x4000,
    Indices = 0x8000,
    /// <summary>
    /// 65536 equals 0x10000, one bit above Indices; it pairs with tfNil at position 16.
    /// </summary>
    Nil =65536,

    /// <summary>
    /// Other names callers use, each with the value of the flag it means, not a bit of its own:
    /// Bool is Boolean, Null and NULL are Nil, Indexable is List (a value with elements). Number is
    /// a plain number other than Decimal (Real, Long or Infinity) and NMERIC any plain number.
    /// RCDATETIME and RCTIME are Long: a date or time value is a number of ticks (Number.DTime)
    /// and has no flag of its own.
    /// </summary>
    Bool = Boolean,
    Null = Nil,
    NULL = Nil,
    Indexable = List,
    Number = Real | Long | Infinity,
    NMERIC = Number | Decimal,
    RCDATETIME = Long,
    RCTIME = Long,
}
