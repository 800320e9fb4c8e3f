namespace Alravio
{
    /// <summary>
    /// When a math box shows its frame: while activated, or only until typing ends (mfOneType).
    /// </summary>
    public enum MathBoxFrame
    {
        mfActivated,
        mfOneType
    }
}
