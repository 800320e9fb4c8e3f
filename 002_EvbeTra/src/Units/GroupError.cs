/*
 * Three results, 0 to 2; NoError is 0 and so the default.
 */
namespace EvbeTra.Units
{
    public enum GroupError : int
    {
        NoError,
        DimensionError,
        GroupError
    }
}
