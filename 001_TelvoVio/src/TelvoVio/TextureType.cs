namespace TelvoVio
{
    /// <summary>
    /// How the surface chart colours its faces.
    /// </summary>
    public enum TextureType { None, Solid, Gradient, Exact }
}
