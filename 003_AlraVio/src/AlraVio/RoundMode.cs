namespace Alravio
{
    /// <summary>
    /// Enum which contains the modes of the RedRound function.
    /// </summary>
    public enum RoundMode
    {
        /// <summary>
        /// Normal rouding
        /// </summary>
        rmRound = 0,

        /// <summary>
        /// Always ceil function
        /// </summary>
        rmCeil = 1,

        /// <summary>
        /// Always floor function
        /// </summary>
        rmFloor = 2
    }
}
