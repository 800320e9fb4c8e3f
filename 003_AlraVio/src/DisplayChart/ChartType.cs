namespace DisplayChart
{
    /// <summary>
    /// The chart types a chart box can show (Plot.ShowChart draws each). Saved worksheets and the
    /// LastChartType setting keep the number, so the values are fixed: the names taken from the
    /// WinForms chart control's SeriesChartType keep its numbers, the chart box's file format
    /// dating from that control; the other names follow from 35. StackedArea_100 is another
    /// name of StackedArea100.
    /// </summary>
    public enum ChartType
    {
        Point = 0,
        FastPoint = 1,
        Bubble = 2,
        Line = 3,
        Spline = 4,
        StepLine = 5,
        FastLine = 6,
        Bar = 7,
        StackedBar = 8,
        StackedBar100 = 9,
        Column = 10,
        StackedColumn = 11,
        StackedColumn100 = 12,
        Area = 13,
        SplineArea = 14,
        StackedArea = 15,
        StackedArea100 = 16,
        Pie = 17,
        Doughnut = 18,
        Stock = 19,
        Candlestick = 20,
        Range = 21,
        RangeBar = 23,
        RangeColumn = 24,
        Radar = 25,
        Polar = 26,
        Renko = 29,
        ThreeLineBreak = 30,
        Kagi = 31,
        PointAndFigure = 32,
        Pyramid = 34,
        ComfortLine = 35,
        LogLine = 36,
        SectionFunnel = 37,
        StreamLineFunnel = 38,
        StackedArea_100 = StackedArea100
    }
}
