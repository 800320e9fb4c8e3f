
/*
 * Two enums that name what changed on a 3D surface or on its axes. The surface enum covers title,
 * border, background, texture and model changes plus settings such as ground level and wire
 * thickness. The axes enum covers title text, font size and offset for X, Y and Z. Both begin with
 * Undefined, so a default value names no change.
 */
namespace TelvoVio
{
    public enum SurfaceChangedEventType
    {
        Undefined,

        TitleText,
        TitleFontSize,
        TitleFontColor,

        BorderColor,
        BorderThickness,

        BackgroundColor,

        Interpolation,
        Texture,

        CloseModel,

        // particular

        MeshFaceSize,

        Camera, // View, FoV

        MergeThreshold,

        Sensitivity,

        GroundLevel,

        WireThickness,

        Effect3D,

        NewGroundLevel,

        RenderBackside,
    }

    public enum SurfaceAxesEventType
    {
        Undefined,

        TitleXText,
        TitleXFontSize,
        TitleXOffset,

        TitleYText,
        TitleYFontSize,
        TitleYOffset,

        TitleZText,
        TitleZFontSize,
        TitleZOffset,

        TitleYOrientation

    }
}
