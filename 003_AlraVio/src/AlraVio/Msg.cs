namespace Alravio
{
    /// <summary>
    /// Index of a text in Messages. Two names that show the same text share one value; every value
    /// stays below 7, the size of Messages' text table.
    /// </summary>
    public enum Msg
    {
        mbLocked = 0,
        mbPageLock = mbLocked,
        mbNotInserted = 1,
        mbLineToLong = mbNotInserted,
        mbNotWritable = 2,
        mbMaxLevel = 3,
        mbTooManyRoots = mbMaxLevel,
        mbBadRoot = 4,
        mbRootParentErr = mbBadRoot,
        mbBadPosition = 5,
        mbInvalidPos = mbBadPosition,
        mbUser = 6
    }
}
