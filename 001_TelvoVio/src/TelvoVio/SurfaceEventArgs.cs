/*
 * Holds one WPF Color as event data, with no behavior.
 */
using System.Windows.Media;

namespace TelvoVio
{
    public class SurfaceEventArgs
    {
        public Color color;
    }
}
