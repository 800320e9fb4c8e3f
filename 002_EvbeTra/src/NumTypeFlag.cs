/*
 * Names one kind of value each, numbered 0 to 16 in order.
 */
namespace EvbeTra
{
    public enum NumTypeFlag : int
    {
        Decimal,
        Real,
        Long,
        List,
        Discrete,
        Infinity,
        Complex,
        Boolean,
        String,
        Endless,
        Connection,
        Index,
        Fraction,
        MathClass,
        Point3D,
        Indices,
        /// <summary>
        /// tfNil is 16, matching Nil = 65536, which is 1 &lt;&lt; 16, in NumTypeFlagSet.
        /// </summary>
        tfNil
    }
}
