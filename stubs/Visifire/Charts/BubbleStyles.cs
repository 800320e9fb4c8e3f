// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
namespace Visifire.Charts
{
    /// <summary>
    /// The look of bubbles; the stand-in draws every style as a plain disc.
    /// </summary>
    public enum BubbleStyles
    {
        Style2
    }
}
