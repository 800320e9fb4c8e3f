/*
 * Three modes, 0 to 2; a default PrecMode value is pmFix.
 */
namespace EvbeTra
{
    public enum PrecMode : int
    {
        pmFix,
        pmSmart,
        pmDynamic
    }
}
