/*
 * Groups a surface's title, border, background, texture, mesh, camera and ground-level settings
 * into one mutable object of auto-properties, tagged with a change type.
 */
using System;

using System.Windows.Media;

namespace TelvoVio
{
    public class SurfaceSettingsChangedEventArgs
    {
        /// <summary>
        /// A sender that never sets Type leaves it Undefined, while properties without initializers
        /// keep null, zero, false or the default Color.
        /// </summary>
        public SurfaceChangedEventType Type { get; set; } 
            = SurfaceChangedEventType.Undefined;
        public string TitleText { get; set; }
        public double TitleFontSize { get; set; }
        public Color TitleFontColor { get; set; }
        public Color BorderColor { get; set; }
        public double BorderThickness { get; set; }
        public Color BackgroundColor { get; set; }
        public InterpolationType Interpolation { get; set; }
        public TextureType Texture { get; set; }
        public bool CloseModel { get; set; }

        public double MeshFaceSize { get; set; }
        public CameraType Camera { get; set; }
        public double MergeThreshold { get; set; }
        public double Sensitivity { get; set; }
        public double GroundLevel { get; set; }
        public double WireThickness { get; set; }
        public bool Effect3D { get; set; }

        /// <summary>
        /// These values travel beside GroundLevel, but nothing here clamps GroundLevel between
        /// them.
        /// </summary>
        public double GroundLevelMin { get; set; }
        public double GroundLevelMax { get; set; }
        public double GroundLevelDefault { get; set; }

        public bool RenderBackside { get; set; }
    }
}
