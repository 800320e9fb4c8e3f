namespace Alravio
{
    /// <summary>
    /// SI prefix for displaying a result. Nil (0) means "not set" (an empty prefix range),
    /// AutoPrefix lets the exponent choose, and Null is the prefix-free power 10^0. Saved as its
    /// integer value in files, so the values must not change.
    /// </summary>
    public enum Prefix
    {
        Nil = 0,
        AutoPrefix = 1,
        Yocto = 2,
        Zepto = 3,
        Atto = 4,
        Femto = 5,
        Pico = 6,
        Nano = 7,
        Micro = 8,
        Milli = 9,
        Null = 10,
        Kilo = 11,
        Mega = 12,
        Giga = 13,
        Tera = 14,
        Peta = 15,
        Exa = 16,
        Zetta = 17,
        Yotta = 18
    }
}
