namespace Alravio
{
    /// <summary>
    /// The date/time format of DisplayMode.DateTime; Display.GetDateTimeFormatKey maps each to its
    /// .NET format letter. Nil is "no sub mode". Saved as its integer value in files and in
    /// Settings.MathDisplaySubMode, so the values must not change.
    /// </summary>
    public enum DisplaySubMode
    {
        Nil = 0,
        ShortDate = 1,
        LongDate = 2,
        ShortDateTime = 3,
        LongDateTime = 4,
        GeneralShortDateTime = 5,
        GeneralLongDateTime = 6,
        MonthDay = 7,
        RCF1123 = 8,
        SortDateTime = 9,
        ShortTime = 10,
        LongTime = 11,
        UniversalSortDateTime = 12,
        UniversalFullDateTime = 13,
        YearMonth = 14
    }
}
