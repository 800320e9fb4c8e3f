// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
namespace Visifire.Charts
{
    /// <summary>
    /// The stroke of a line series.
    /// </summary>
    public enum LineStyles
    {
        Solid,
        Dashed,
        Dotted
    }
}
