// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
namespace Visifire.Charts
{
    /// <summary>
    /// The plot area of a chart. ShadowEnabled is kept but not drawn.
    /// </summary>
    public class PlotArea
    {
        public bool ShadowEnabled { get; set; }
    }
}
