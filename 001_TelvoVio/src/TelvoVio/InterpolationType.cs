namespace TelvoVio
{
    /// <summary>
    /// How the surface chart shapes its mesh between data points.
    /// </summary>
    public enum InterpolationType { None, Linear, Bezier }
}
