/*
 * Lists eleven kinds, numbered 0 for ltNil through 10 for ltBoolean.
 */
namespace EvbeTra
{
    public enum PairType : int
    {
        ltNil=0,
        ltReal,
        ltLongL,
        ltLongR,
        ltLong,
        ltHigh,
        ltHighL,
        ltHighR,
        ltString,
        ltDecimal,
        ltBoolean
    }
}
