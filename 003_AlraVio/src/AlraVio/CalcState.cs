namespace Alravio
{
    /// <summary>
    /// How far ProCalc has got with a token: csRaw is not yet calculated (the default of a new
    /// token), csWorked holds its result, csUsed has been consumed as an operand and is skipped.
    /// </summary>
    public enum CalcState
    {
        csRaw,
        csUsed,
        csWorked
    }
}
