using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Numerics;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Media;
using System.Security.Cryptography;

namespace CalbeLia
{
    /// <summary>
    /// Each value is 1 shifted left by the matching CalcRootBits position, e.g. csRoot3 = 1
    /// &lt;&lt; 3 = 8. Change both enums together.
    /// </summary>
    public enum CalcRootFlagSet
    {
        csRootBase = 1,
        csRoot1 = 2,
        csRoot2 = 4,
        csRoot3 = 8,
        csRoot4 = 16,
        csRoot5 = 32,
        csRoot6 = 64,
        csRootMax = 128
    }

    enum CalcRootBits
    {
        caRootBase = 0,
        caRoot1 = 1,
        caRoot2 = 2,
        caRoot3 = 3,
        caRoot4 = 4,
        caRoot5 = 5,
        caRoot6 = 6,
        caRootMax = 7
    }

    /// <summary>
    /// Each mark is a single distinct bit, so marks combine with | and are tested with &amp;; a
    /// second name of a mark has the same value. Bits 0-7 are packed into TChar.dblChar, so no
    /// mark is added there. Store saves flags as int, and TChar.dblChar's setter rewrites bits 0-7
    /// and keeps bits 8-31 only, so the marks cells are given (Rism, Star, Error) sit in bits
    /// 25-30. Bit 31 stays free: an int with it set would widen to a negative long.
    /// </summary>
    public enum CharFlagSet : long
    {
        Symbol = 1,
        Slash = 2,
        Semicolon = 4,
        Complex = 8,
        cf4 = 16,
        cf5 = 32,
        cf6 = 64,
        MathFunction = 128,
        Super = 256,
        Sub = 512,
        Bold = 1024,
        Numerator = 2048,
        Denominator = 4096,
        cfSuperBracket = 8192,
        cfLock = 16384,
        Esc = 32768,
        cfSlashEnd = 65536,
        cfExpoEnd = 131072,
        cfVirtual = 262144,
        cfNewExpression = 524288,
        cfModul = 1048576,
        Rem = 2097152,
        Hal = 4194304,
        FunctionCall = 8388608,
        NoFunction = 16777216,
        Rism = 1L << 25,                // centre cell of a large bracket
        Star = 1L << 26,                // top and bottom cells of a large bracket
        Error = 1L << 27,
        Prefix = 1L << 29,
        cfOutsideLeft = 1L << 36,
        cfBase = 1L << 37,
        cfRoot = 1L << 38,
        FractionalGroup = 1L << 39,
        cfOverLine = 1L << 41,
        cfUnderLine = 1L << 42,
        Fractal = 1L << 43,
        Root = 1L << 44,
        Sml = 1L << 45,
        hal = Hal,
        cfMatrixWithBracket = Rism,     // the router's names for the grid's large-bracket cells
        cfMatrixDem = Star,
        cfUpper = Numerator,            // the router's names for the grid's fraction cells
        cfBottom = Denominator,
        cfFractionBar = cfSlashEnd,     // the scanner's name for the bar's end, which the router marks
        comment = Rem,
        cfMacroChar = Esc,              // the router's names for the cells the calculation reads as empty (TextGrid.Cell)
        cfFunctionalChar = Rem,
        Sup = Super,
        cfPower = Super,                // the scanner's name for superscript (exponent) cells
        cfSubscript = Sub
    }


    public enum CharOptionSet
    {
        coSelect = 1,
        coIsDrawed = 2,
    }

    /// <summary>
    /// Values equal CharOptionSet's, so casting between the two keeps the meaning.
    /// </summary>
    public enum CharOption
    {
        coSelect = 0x0001,
        coIsDrawed = 0x0002,
    }


    /// <summary>
    /// Same rule as the calc roots: dsRootN = 1 &lt;&lt; DrawRootBits.dwRootN.
    /// </summary>
    public enum DrawRootFlagSet
    {
        dsRootBase = 1,
        dsRoot1 = 2,
        dsRoot2 = 4,
        dsRoot3 = 8,
        dsRoot4 = 16,
        dsRoot5 = 32,
        dsRoot6 = 64,
        dsRootMax = 128,
        /// <summary>
        /// The sign cell of a drawn root, which TextGrid marks with dsRootBase.
        /// </summary>
        dsRootZ1 = dsRootBase
    }

    public enum DrawRootBits
    {
        dwRootBase = 0,
        dwRoot1 = 1,
        dwRoot2 = 2,
        dwRoot3 = 3,
        dwRoot4 = 4,
        dwRoot5 = 5,
        dwRoot6 = 6,
        dwRootMax = 7,
        dwRoot7 = dwRootMax
    }

    public enum ExtendFlagSet
    {
        crRightOrigin = 0x0001,
        efUserUnlock = 0x0002,
        ef2 = 0x0004,
        ef3 = 0x0008,
        ef4 = 0x0010,
        ef5 = 0x0020,
        ef6 = 0x0040,
        ef7 = 0x0080
    }

    public struct TextDrawing
    {
        public DrawingVisual symbol;
    }

    /// <summary>
    /// Powers of two, so categories can be combined.
    /// </summary>
    enum RootInfoCase
    {
        rootData = 1,
        objData = 2,
        sysData = 4,
        extData = 8
    }
}
