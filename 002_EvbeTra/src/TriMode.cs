/*
 * Angle units numbered 0 to 2; radian is 0, the default.
 */
namespace EvbeTra
{
    public enum TriMode : int
    {
        radian,
        degrees,
        gradian
    }
}
