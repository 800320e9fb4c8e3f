using System;
using System.Numerics;

namespace AlraVio
{
    /// <summary>
    /// Formats Complex values in i or j notation when given as the IFormatProvider to
    /// string.Format.
    /// </summary>
    public class xxxComplexFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter)) { return this; }
            else { return null; }
        }

        // Only treat it specially if the format is I or J, optionally followed by the number of places.
        // Otherwise, pass it on to complex's ToString function.
        public String Format(String format, Object arg, IFormatProvider provider)
        {
            // Handle only formatting of Complex objects.
            if (arg is Complex)
            {
                Complex argC = (Complex)arg;

                // A null or empty format falls back to Complex's own ToString.
                if (string.IsNullOrEmpty(format)) { return argC.ToString(format, provider); }

                // Build up the formatting string that we'll pass in to Real and 
                // Imaginary's formatting -- only use it if this Complex has 
                // a "format.NfixPlaceNum".                
                int fPN;
                string realFormatString = string.Empty;
                // Characters after the first set the decimals: "I3" becomes "N3", and unparsable
                // digits give "N0". With a bare "I" the parts use default formatting.
                if (format.Length > 1)
                {
                    try { fPN = Int32.Parse(format.Substring(1)); }
                    catch (FormatException) { fPN = 0; }
                    realFormatString = "N" + fPN.ToString(ListTools.culture);
                }

                // Spit it out in standard format.
                if (format.Substring(0, 1).Equals("I", StringComparison.OrdinalIgnoreCase))
                {
                    // The letter check ignores case, but the suffix is always lowercase. With "I2"
                    // and a culture using '.' as decimal separator, 1.5 + 2i gives "1.50 + 2.00i".
                    return argC.Real.ToString(realFormatString, ListTools.culture) + " + " +
                           argC.Imaginary.ToString(realFormatString, ListTools.culture) + "i";
                }

                if (format.Substring(0, 1).Equals("J", StringComparison.OrdinalIgnoreCase))
                {
                    return argC.Real.ToString(realFormatString, ListTools.culture) + " + " +
                           argC.Imaginary.ToString(realFormatString, ListTools.culture) + "j";
                }

                // Allow complex to format itself.
                return argC.ToString(format, provider);
            }

            // Otherwise format with the default algorithm.
            else
            {
                // Non-Complex arguments: IFormattable gets format and provider, others use
                // ToString, and null becomes an empty string.
                if (arg is IFormattable) { return ((IFormattable)arg).ToString(format, provider); }
                else if (arg != null) { return arg.ToString(); }
                else { return String.Empty; }
            }
        }
    }
}
