using System;

namespace Alravio
{
    /// <summary>
    /// Column and row counts with cursor cell and pixel position of a text grid.
    /// </summary>
    public struct TextGridData
    {
        public int cols;
        public int rows;
        public int csrCol;
        public int csrRow;
        public int xPos;
        public int yPos;
    }

    public struct ErrorPosition
    {
        public int index;
        public int column;
        public int row;
        public Box box;
    }

    /// <summary>
    /// Bit positions: NumTypeFlagSet value = 1 &lt;&lt; NumTypeFlag value, e.g. Complex 6 → 64.
    /// Both enums must stay aligned.
    /// </summary>
    public enum NumTypeFlag
    {
        Decimal = 0,
        Real = 1,
        Long = 2,
        List = 3,
        Discrete = 4,
        Infinity = 5,
        Complex = 6,
        Boolean = 7,
        String = 8,
        Endless = 9,
        Connection = 10,
        Index = 11,
        Fraction = 12,
        MathClass = 13,
        Point3D = 14,
        Indices = 15,
        tfNil = 16
    }

    /// <summary>
    /// Flags meant to be ORed together; Nil is 1 &lt;&lt; 16.
    /// </summary>
    public enum NumTypeFlagSet
    {
        Decimal = 1,
        Real = 2,
        Long = 4,
        List = 8,
        tfDiscrete = 16,
        Infinity = 32,
        Complex = 64,
        Boolean = 128,
        String = 256,
        Endless = 512,
        tfConnection = 1024,
        Index = 2048,
        Fraction = 4096,
        MathClass = 8192,
        Point3D = 16384,
        Indices = 32768,
        Nil = 65536
    }

    /// <summary>
    /// Bit positions for NumberOptionsFlagSet; e.g. nfFree 5 → 32.
    /// </summary>
    public enum NumberOptions
    {
        nfWatch = 0,
        nfTrace = 1,
        nfIgnoreBreak = 2,
        nfListHead = 3,
        nfListItem = 4,
        nfFree = 5,
        nfNewDimension = 6,
        CanList = 7
    }

    public enum NumberOptionsFlagSet
    {
        nfWatch = 1,
        nfTrace = 2,
        nfIgnoreBreak = 4,
        nfListHead = 8,
        nfListItem = 16,
        nfFree = 32,
        nfNewDimension = 64,
        CanList = 128
    }

    /// <summary>
    /// CreateUnit handles only Add through Power (0 to 6); every other operator yields a null unit.
    /// </summary>
    public enum OpId
    {
        Add = 0,
        Sub = 1,
        Mul = 2,
        Slash = 3,
        Div = 4,
        Mod = 5,
        Power = 6,
        ShiftLeft = 7,
        ShiftRight = 8,
        AndBit = 9,
        OrBit = 10,
        XorBit = 11,
        Include = 12,
        Exclude = 13,
        oiSqr = 14,
        oiRoot = 15,
        oiTrunc = 16,
        oiAbs = 17,
        oiNot = 18,
        oiInt = 19,
        oiRound = 20,
        oiFrac = 21,
        oiJoin = 22,
        oiFlip = 23,
        oiMatrixMul = 24,
        oiMatrixDiv = 25,
        Sin = 26,
        oiCos = 27,
        ArcSin = 28,
        oiSign = 29,
        oiArcCos = 30,
        oiTan = 31,
        oiCot = 32,
        oiArcTan = 33,
        oiRad = 34,
        oiDeg = 35,
        oiGon = 36,
        oiAverage = 37,
        oiFill = 38,
        oiLog = 39,
        oiTanh = 40,
        oiSinh = 41,
        oiCosh = 42,
        oiCeil = 43,
        oiFloor = 44,
        oiLog2 = 45,
        oiLog8 = 46,
        oiLog10 = 47,
        oiLg = 48,
        oiLog16 = 49,
        oiLn = 50,
        oiExp = 51,
        oiRnd = 52,
        oiSqrt = 53,
        oiPatt = 54,
        oiInBool = 55,
        oiEqual = 56,
        oiNotEqual = 57,
        oiGreater = 58,
        oiLess = 59,
        oiGreaterEqual = 60,
        oiLessEqual = 61,
        Real = 62,
        Imag = 63,
        FromPolar = 64,
        Phase = 65,
        Reciprocal = 66,
        Conjugate = 67,
        Magnitude = 68,
        Imaginary = 69,
        oiStringConnect = 70
    }

    public struct Index3D
    {
        public int i0;
        public int i1;
        public int i2;
    }

    public enum Command3D
    {
        NewMesh = 0,
        AddPosition = 1,
        AddMeshIndex = 2
    }

    public enum PairType
    {
        ltNil = 0,
        ltReal = 1,
        ltLongL = 2,
        ltLongR = 3,
        ltLong = 4,
        ltHigh = 5,
        ltHighL = 6,
        ltHighR = 7,
        ltString = 8,
        ltDecimal = 9,
        ltBoolean = 10
    }

    public enum TriMode
    {
        radian = 0,
        degrees = 1,
        gradian = 2
    }

    public enum PrecMode
    {
        pmFix = 0,
        pmSmart = 1,
        pmDynamic = 2
    }

    public enum PlotAxis
    {
        HideAxis = 0,
        Axis2d = 1,
        Axis3d = 2
    }

    public enum PlotLayer
    {
        Page = 0,
        View3D = 1,
        Canvas = 2
    }

    public enum MathAccuracyMode
    {
        Double = 0,     // One Number = 128 Bits
        Decimal = 1,    // One Number = 256 Bits
        BigNum = 2      // 8Bits * BigNumLength
    }

    /// <summary>
    /// Result of UnitTools.CompareGroup, from an exact match to different groups.
    /// </summary>
    public enum GroupError
    {
        NoError = 0,
        DimensionError = 1,
        GroupError = 2
    }

    /// <summary>
    /// The values index LengthSymbol, so they must stay unique and stay below High. Its comments
    /// group lengths together with areas and volumes.
    /// </summary>
    public enum UnitType
    {
        Nil = 0,
        // Length
        Micron = 1,
        MilliMeter = 2,
        CentiMeter = 3,
        Meter = 4,
        KiloMeter = 5,

        Inches = 6,
        Feet = 7,
        Yards = 8,
        Miles = 9,

        Fathoms = 10,
        NauticalMiles = 11,
        AstronomicUnits = 12,
        Thou = 13,

        Acres = 14,
        Hectares = 15,

        Litre = 16,
        ImperialGallon = 17,
        USLiquidGallon = 18,
        USDryGallon = 19,

        // Weight
        Grams = 20,
        MilliGrams = 21,
        KiloGrams = 22,
        Tonnes = 23,
        KiloTonnes = 24,
        MegaTonnes = 25,
        GigaTonnes = 26,

        Ounces = 27,
        Pounds = 28,
        ShortTonnes = 29,
        LongTonnes = 30,

        // Temperature
        Kelvin = 31,

        // Pressure
        Bar = 32,
        Pascal = 33,
        KiloPascal = 34,
        MillimeterOfMercury = 35,
        Atmospheres = 36,
        PoundPerSquareInch = 37,

        // Energie
        Joules = 38,
        KiloJoules = 39,
        Calories = 40,
        KiloCalories = 41,
        BritishThermalUnit = 42,
        ElectronVolts = 43,

        // Power
        Watts = 44,
        KiloWatts = 45,
        HorsePower = 46,
        PferdeStaerke = 47,

        // Time
        PicoSecond = 48,
        NanoSecond = 49,
        MicroSecond = 50,
        MilliSecond = 51,
        Second = 52,
        Minute = 53,
        Hour = 54,
        Day = 55,

        // Force
        Newton = 56,
        PoundForce = 57,

        /// <summary>
        /// Sentinel one past the last unit.
        /// </summary>
        High = 58
    } //... no more Units

    /// <summary>
    /// Categories compared in CompareGroup; High marks the end of the list.
    /// </summary>
    public enum UnitGroup
    {
        Nil = 0,
        Length = 1,
        Weight = 2,
        Temperature = 3,
        Pressure = 4,
        Energie = 5,
        Power = 6,
        Time = 7,
        Force = 8,
        High = 9
    }
}
