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
    /// Each mark is a single distinct bit from 1 to 1 &lt;&lt; 24, so marks combine with | and are
    /// tested with &amp;.
    /// </summary>
    public enum CharFlagSet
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
        NoFunction = 16777216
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
        dsRootMax = 128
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
        dwRootMax = 7
    }

    public enum ExtendFlagSet
    {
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
