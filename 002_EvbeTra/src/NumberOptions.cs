using System;

namespace EvbeTra;

/// <summary>
/// Position n here matches bit 1 shifted by n in NumberOptionsFlagSet, so both lists must keep the
/// same order.
/// </summary>
public enum NumberOptions {
    Watch,
    Trace,
    IgnoreBreak,
    ListHead,
    ListItem,
    Free,
    MoreDimension,
    CanList
}

/// <summary>
/// CanList, the highest flag, is 128, so every combination fits in one byte.
/// </summary>
[Flags]
public enum NumberOptionsFlagSet {
    Watch=1,
    Trace=2,
    IgnoreBreak=4,
    ListHead=8,
    ListItem=16,
    Free=32,
    MoreDimension=64,
    CanList=128
}
