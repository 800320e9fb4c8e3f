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
    CanList,
    Global,
    IsPrefix
}

/// <summary>
/// Watch to CanList fit in one byte; Global and IsPrefix take the next two bits. withLabel is
/// another name for Trace: a number shown in the debugger's trace list.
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
    CanList=128,
    Global=256,
    IsPrefix=512,
    withLabel=Trace
}
