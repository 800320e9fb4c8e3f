/*
 * Holds one shared constant, panelAnimationSpeet, with the value 180.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using WPF.Controls;

namespace TelvoVio
{
    public static class PanelTools
	{
        public const double panelAnimationSpeet = 180;
	}
}
