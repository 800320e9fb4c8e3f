/*
 * Ten groups numbered 0 to 9; Nil is 0 and High, the last, is 9.
 */
namespace EvbeTra.Units
{
    public enum UnitGroup : int
	{
        Nil,
        Length,
        Weight,
        Temperature,
        Pressure,
        Energie,
        Power,
        Time,
        Force,
        High
    }
}
