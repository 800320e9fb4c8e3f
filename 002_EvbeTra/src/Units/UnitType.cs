/*
 * Units of measure, listed in runs of one kind each and numbered in order from Nil, 0, to High,
 * 58.
 */
namespace EvbeTra.Units
{
    public enum UnitType : int
	{
        Nil,

        /// <summary>
        /// Values are implicit, so adding or removing a unit renumbers every later member; Micron
        /// is 1.
        /// </summary>
        Micron,
        MilliMeter,
        CentiMeter,
        Meter,
        KiloMeter,
        Inches,
        Feet,
        Yards,
        Miles,
        Fathoms,
        NauticalMiles,
        AstronomicUnits,
        Thou,

        Acres,
        Hectares,

        Litre,

        ImperialGallon,
        USLiquidGallon,
        USDryGallon,

        Grams,
        MilliGrams,
        KiloGrams,
        Tonnes,
        KiloTonnes,
        MegaTonnes,
        GigaTonnes,
        Ounces,
        Pounds,
        ShortTonnes,
        LongTonnes,

        /// <summary>
        /// Kelvin, 31, is the only temperature unit listed.
        /// </summary>
        Kelvin,

        Bar,
        Pascal,
        KiloPascal,
        MillimeterOfMercury,
        Atmospheres,

        PoundPerSquareInch,

        Joules,
        KiloJoules,
        Calories,
        KiloCalories,
        BritishThermalUnit,
        ElectronVolts,

        Watts,
        KiloWatts,
        HorsePower,
        PferdeStaerke,
        
        /// <summary>
        /// PicoSecond is 48 and Day 55; Newton follows at 56.
        /// </summary>
        PicoSecond,
        NanoSecond,
        MicroSecond,
        MilliSecond,
        Second,
        Minute,
        Hour,
        Day,

        Newton,
        PoundForce,

        /// <summary>
        /// High, 58, is last and bounds the listed units.
        /// </summary>
        High
  };
}
