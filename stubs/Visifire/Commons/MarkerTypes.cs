// Stand-in for the Visifire chart library (Visifire.Commons), which no package registry serves.
namespace Visifire.Commons
{
    /// <summary>
    /// The marker shapes a series can draw at its data points.
    /// </summary>
    public enum MarkerTypes
    {
        Circle,
        Cross,
        Diamond,
        Line,
        Square,
        Triangle
    }
}
