// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
namespace Visifire.Charts
{
    /// <summary>
    /// How a data series is drawn.
    /// </summary>
    public enum RenderAs
    {
        Column,
        StackedColumn,
        StackedColumn100,
        Bar,
        StackedBar,
        StackedBar100,
        Area,
        StackedArea,
        StackedArea100,
        Line,
        QuickLine,
        Spline,
        StepLine,
        Pie,
        Doughnut,
        Pyramid,
        SectionFunnel,
        StreamLineFunnel,
        Point,
        Polar,
        Radar,
        Bubble,
        Stock,
        CandleStick
    }
}
