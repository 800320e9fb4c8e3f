namespace TelvoVio
{
    /// <summary>
    /// Projection of the surface chart's camera.
    /// </summary>
    public enum CameraType { Perspective, Orthographic }
}
