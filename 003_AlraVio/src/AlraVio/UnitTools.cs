//--------------------------------------------------------------------------------------
//---  Unit Konverter
//--------------------------------------------------------------------------------------

namespace Alravio
{
    /// <summary>
    /// Static helpers for units carried by numbers: CompareGroup matches two unit chains,
    /// CreateUnit derives the unit of a binary operation's result, and the symbol table and
    /// UnitToText map units to short and long names.
    /// </summary>
    static public class UnitTools
    {
        /// <summary>
        /// Walks both chains link by link through next, recursing once per link, and the first
        /// differing link decides. A group mismatch, or one chain ending before the other, gives
        /// GroupError. A shared group with a different exponent gives DimensionError. Example:
        /// single links of one group with exponents 2 and 3 give DimensionError.
        /// </summary>
        static public GroupError CompareGroup(Unit a, Unit b)
        {
            if (a.group == b.group)
            {
                if (a.exponent == b.exponent)
                {
                    if (a.next != null && b.next != null) return CompareGroup(a.next, b.next);
                    else
                        if (a.next == null && b.next == null) return GroupError.NoError;
                        else return GroupError.GroupError;
                }
                else return GroupError.DimensionError;
            }
            else return GroupError.GroupError;
        }

        /// <summary>
        /// Returns the unit for the result of a op b, or null. Null means that neither operand has
        /// a unit, that the operator is not listed in the matching branch, or that the combination
        /// was refused with a call to Error.SetErrorMsg. Errors point at b's position, except when
        /// only b has a unit, in which case they point at a.
        /// </summary>
        static public Unit CreateUnit(Number a, Number b, OpId operatorId)
        {
            Unit c = null, r;
            GroupError res;

            // Only b has a unit. Multiplying keeps a clone of b's unit, while adding, subtracting
            // and every division form set error e510 at a's position. Power is not listed here and
            // returns null with no error.
            if (a.unit == null)
            {
                if (b.unit != null)
                {
                    switch (operatorId)
                    {
                        case OpId.Add:
                        case OpId.Sub: Error.SetErrorMsg(EN.e510, a.col, a.row, a.box); break;

                        case OpId.Mul: c = b.unit.Clone(); break;

                        case OpId.Slash:
                        case OpId.Div:
                        case OpId.Mod: Error.SetErrorMsg(EN.e510, a.col, a.row, a.box); break;
                    }
                }
                else return null;
            }
            else
                if (b.unit == null)
                {
                    // Only a has a unit. Multiplying or dividing by a plain number keeps a clone
                    // of a's unit, while adding or subtracting a plain number sets error e510 at
                    // b's position.
                    switch (operatorId)
                    {
                        case OpId.Add:
                        case OpId.Sub: Error.SetErrorMsg(EN.e510, b.col, b.row, b.box); break;

                        case OpId.Mul:
                        case OpId.Slash:
                        case OpId.Div:
                        case OpId.Mod: c = a.unit.Clone(); break;

                        case OpId.Power:
                            // A power applies only to a single-link unit, and a chained unit sets
                            // e513. The new exponent is the old one times b.nat cast to int, e.g.
                            // exponent 1 raised to 3 gives t = 3.
                            if (a.unit.next == null)
                            {
                                int t = a.unit.exponent * (int)b.nat;
                                // expoRange is a bit mask where bit t-1 allows exponent t: t = 3
                                // gives s = 4, so bit 2 must be set or e514 is set. C# uses only
                                // the low five bits of a shift count, so t = 0 tests bit 31.
                                int s = 1 << (t - 1);
                                if ((s & a.unit.expoRange) != 0) { c = a.unit.Clone(); c.exponent = t; }
                                else Error.SetErrorMsg(EN.e514, b.col, b.row, b.box);
                            }
                            else Error.SetErrorMsg(EN.e513, b.col, b.row, b.box);
                            break;
                    }
                }
                else
                {
                    // Both operands have units. The chains are compared once, and each operator
                    // then decides what a match, an exponent mismatch or a group mismatch means.
                    res = CompareGroup(a.unit, b.unit);
                    switch (operatorId)
                    {
                        case OpId.Add:
                        case OpId.Sub:
                            // Sums need equal units. A match keeps a clone of b's unit, the same
                            // groups with other exponents set e516, and different groups set e511.
                            if (res == GroupError.DimensionError) Error.SetErrorMsg(EN.e516, b.col, b.row, b.box);
                            else
                                if (res == GroupError.NoError) c = b.unit.Clone();
                                else { c = null; Error.SetErrorMsg(EN.e511, b.col, b.row, b.box); }
                            break;

                        case OpId.Slash:
                        case OpId.Div:
                        case OpId.Mod:
                            // Under division, units from different groups are joined rather than
                            // reduced. c starts as a clone of a's chain and a clone of b is
                            // appended, with its operatorId recording which division form produced
                            // it.
                            if (res == GroupError.GroupError) 
                            { 
                                c = a.unit.Clone(); 
                                // The loop body is empty: r stops on the last link of c, where b's
                                // clone is attached.
                                for (r = c; r.next != null; r = r.next) { }; 
                                r.next = b.unit.Clone(); r.next.operatorId = operatorId; 
                            }
                            else
                                if (a.unit.next == null && b.unit.next == null)
                                {
                                    int t = a.unit.exponent - b.unit.exponent;
                                    int s = 1 << (t - 1);
                                    if (((s & b.unit.expoRange) != 0) && t > 0) { c = b.unit.Clone(); c.exponent = t; }
                                    else
                                        if (((s & a.unit.expoRange) != 0) && t > 0) { c = a.unit.Clone(); c.exponent = t; }
                                        else Error.SetErrorMsg(EN.e514, b.col, b.row, b.box);
                                }
                                else Error.SetErrorMsg(EN.e516, b.col, b.row, b.box);
                            break;

                        case OpId.Mul:
                            // Mul mirrors the division branch. Different groups are chained, with
                            // the appended link marked Mul. Single links of the same group add
                            // their exponents, e.g. 1 + 1 gives t = 2 and s = 2, again preferring
                            // b's unit over a's. Unlike division, there is no t > 0 test here.
                            if (res == GroupError.GroupError) { c = a.unit.Clone(); for (r = c; r.next != null; r = r.next) ; r.next = b.unit.Clone(); r.next.operatorId = OpId.Mul; }
                            else
                                if (a.unit.next == null && b.unit.next == null)
                                {
                                    int t = a.unit.exponent + b.unit.exponent;
                                    int s = 1 << (t - 1);
                                    if (((s & b.unit.expoRange) != 0)) { c = b.unit.Clone(); c.exponent = t; }
                                    else
                                        if (((s & a.unit.expoRange) != 0)) { c = a.unit.Clone(); c.exponent = t; }
                                        else Error.SetErrorMsg(EN.e514, b.col, b.row, b.box);
                                }
                                else Error.SetErrorMsg(EN.e516, b.col, b.row, b.box);
                            break;
                    }
                }
            // Null here covers a unitless result, an unlisted operator and a refused combination
            // alike; only whether Error.SetErrorMsg was called tells them apart.
            return c;
        }

        //  Unit Maps

        static public string[] LengthSymbol = InitLengthSymbols();

        /// <summary>
        /// Builds the symbol table indexed by UnitType cast to int. The array has 58 slots, so
        /// every listed UnitType value must be 57 or less, and any value not listed keeps a null
        /// entry. Each symbol here also appears as a case in UnitToText, so a new unit needs an
        /// entry in both places.
        /// </summary>
        static private string[] InitLengthSymbols()
        {
            string[] ConversionSymbols = new string[57 + 1];

            ConversionSymbols[(int)UnitType.Micron] = "µm";
            ConversionSymbols[(int)UnitType.MilliMeter] = "mm";
            ConversionSymbols[(int)UnitType.CentiMeter] = "cm";
            ConversionSymbols[(int)UnitType.Meter] = "m";
            ConversionSymbols[(int)UnitType.KiloMeter] = "km";

            ConversionSymbols[(int)UnitType.Thou] = "mil";
            ConversionSymbols[(int)UnitType.Inches] = "in";
            ConversionSymbols[(int)UnitType.Feet] = "ft";
            ConversionSymbols[(int)UnitType.Yards] = "yd";
            ConversionSymbols[(int)UnitType.Miles] = "mi";

            ConversionSymbols[(int)UnitType.Fathoms] = "ftm";
            ConversionSymbols[(int)UnitType.NauticalMiles] = "nm";
            ConversionSymbols[(int)UnitType.AstronomicUnits] = "au";

            ConversionSymbols[(int)UnitType.Acres] = "ac";
            ConversionSymbols[(int)UnitType.Hectares] = "ha";

            ConversionSymbols[(int)UnitType.Litre] = "L";
            ConversionSymbols[(int)UnitType.ImperialGallon] = "Impgal";
            ConversionSymbols[(int)UnitType.USLiquidGallon] = "USliqgal";
            ConversionSymbols[(int)UnitType.USDryGallon] = "USdrygal";

            ConversionSymbols[(int)UnitType.Grams] = "g";
            ConversionSymbols[(int)UnitType.MilliGrams] = "mg";
            ConversionSymbols[(int)UnitType.KiloGrams] = "kg";
            ConversionSymbols[(int)UnitType.Tonnes] = "t";
            ConversionSymbols[(int)UnitType.KiloTonnes] = "kt";
            ConversionSymbols[(int)UnitType.MegaTonnes] = "Mt";
            ConversionSymbols[(int)UnitType.GigaTonnes] = "Gt";

            ConversionSymbols[(int)UnitType.Ounces] = "oz";
            ConversionSymbols[(int)UnitType.Pounds] = "lb";
            ConversionSymbols[(int)UnitType.ShortTonnes] = "tnsh";
            ConversionSymbols[(int)UnitType.LongTonnes] = "tnlts";

            ConversionSymbols[(int)UnitType.Kelvin] = "K";
            ConversionSymbols[(int)UnitType.Bar] = "bar";
            ConversionSymbols[(int)UnitType.Pascal] = "Pa";
            ConversionSymbols[(int)UnitType.KiloPascal] = "kPa";
            ConversionSymbols[(int)UnitType.MillimeterOfMercury] = "mmHg";
            ConversionSymbols[(int)UnitType.Atmospheres] = "atm";
            ConversionSymbols[(int)UnitType.PoundPerSquareInch] = "psi";

            ConversionSymbols[(int)UnitType.Joules] = "J";
            ConversionSymbols[(int)UnitType.KiloJoules] = "kJ";
            ConversionSymbols[(int)UnitType.Calories] = "cal";
            ConversionSymbols[(int)UnitType.KiloCalories] = "kcal";
            ConversionSymbols[(int)UnitType.BritishThermalUnit] = "BTU";
            ConversionSymbols[(int)UnitType.ElectronVolts] = "ev";

            ConversionSymbols[(int)UnitType.Watts] = "W";
            ConversionSymbols[(int)UnitType.KiloWatts] = "kW";
            ConversionSymbols[(int)UnitType.HorsePower] = "hp";
            ConversionSymbols[(int)UnitType.PferdeStaerke] = "PS";

            ConversionSymbols[(int)UnitType.PicoSecond] = "ps";
            ConversionSymbols[(int)UnitType.NanoSecond] = "ns";
            ConversionSymbols[(int)UnitType.MicroSecond] = "µs";
            ConversionSymbols[(int)UnitType.MilliSecond] = "ms";
            ConversionSymbols[(int)UnitType.Second] = "s";
            ConversionSymbols[(int)UnitType.Minute] = "min";
            ConversionSymbols[(int)UnitType.Hour] = "h";
            ConversionSymbols[(int)UnitType.Day] = "d";

            ConversionSymbols[(int)UnitType.Newton] = "N";
            ConversionSymbols[(int)UnitType.PoundForce] = "lbf";

            return ConversionSymbols;
        }

        //      converts a unit from UnitType to Text 
        static public string UnitToText(string u)
        {
            // Turns a symbol as stored in LengthSymbol, optionally ending in a superscript two or
            // three, into a readable name. An empty or unknown symbol returns an empty string
            // rather than failing.
            string prefix = "";
            if (u.Length > 0)
            {
                // A last character above U+00B0 is taken as a power sign and removed, but only
                // U+00B2 and U+00B3 set a prefix. So "m²" becomes " Square Meter" with its leading
                // space, while any other such character is dropped without a prefix.
                string czPow = u.Substring(u.Length - 1, 1);
                char pow = czPow[0];
                if (pow > '\xB0')
                {
                    u = u.Substring(0, u.Length - 1);
                    if (pow == '\xB2') prefix = " Square ";
                    if (pow == '\xB3') prefix = " Cubic ";
                }
            }

            // The switch compares exact, case-sensitive strings, which keeps pairs such as "ps"
            // (Pico Second) and "PS" (Pferde Staerke) apart.
            switch (u)
            {
                case "µm": return prefix + "Micro Meter";
                case "mm": return prefix + "Milli Meter";
                case "cm": return prefix + "Centi Meter";
                case "m": return prefix + "Meter";
                case "km": return prefix + "Kilo Meter";
                case "mil": return prefix + "Thou";
                case "in": return prefix + "Inch";
                case "ft": return prefix + "Feet";
                case "yd": return prefix + "Yards";
                case "mi": return prefix + "Miles";
                case "ftm": return prefix + "Fathoms";
                case "nm": return prefix + "Nautical Miles";
                case "au": return prefix + "Astronomic Units";
                case "ac": return prefix + "Acres";
                case "ha": return prefix + "Hectares";
                case "L": return prefix + "Litre";
                case "Impgal": return prefix + "Imperial Gallon";
                case "USliqgal": return prefix + "US Liquid Gallon";
                case "USdrygal": return prefix + "US Dry Gallon";
                case "g": return prefix + "Grams";
                case "mg": return prefix + "Milli Grams";
                case "kg": return prefix + "Kilo Grams";
                case "t": return prefix + "Tonnes";
                case "kt": return prefix + "Kilo Tonnes";
                case "Mt": return prefix + "Mega Tonnes";
                case "Gt": return prefix + "Giga Tonnes";
                case "oz": return prefix + "Ounces";
                case "lb": return prefix + "Pounds";
                case "tnsh": return prefix + "Short Tonnes";
                case "tnlts": return prefix + "Long Tonnes";
                case "K": return prefix + "Kelvin";
                case "bar": return prefix + "Bar";
                case "Pa": return prefix + "Pascal";
                case "kPa": return prefix + "Kilo Pascal";
                case "mmHg": return prefix + "Millimeter Of Mercury";
                case "atm": return prefix + "Atmospheres";
                case "psi": return prefix + "Pound Per Square Inch";
                case "J": return prefix + "Joules";
                case "kJ": return prefix + "Kilo Joules";
                case "cal": return prefix + "Calories";
                case "kcal": return prefix + "Kilo Calories";
                case "BTU": return prefix + "British Thermal Unit";
                case "ev": return prefix + "Electron Volts";
                case "W": return prefix + "Watts";
                case "kW": return prefix + "Kilo Watts";
                case "hp": return prefix + "Horse Power";
                case "PS": return prefix + "Pferde Staerke";
                case "ps": return prefix + "Pico Second";
                case "ns": return prefix + "NanoSecond";
                case "µs": return prefix + "Micro Second";
                case "ms": return prefix + "Milli Second";
                case "s": return prefix + "Second";
                case "min": return prefix + "Minute";
                case "h": return prefix + "Hour";
                case "d": return prefix + "Day";
                case "N": return prefix + "Newton";
                case "lbf": return prefix + "Pound Force";
            }
            // This is reached for any symbol not listed above, and a Square or Cubic prefix found
            // earlier is discarded with it.
            return "";
        }
    }
}
