/*
 * Chart option enums for lighting (Off is -1, On is 1), legend placement and header visibility.
 */
using System.Windows;
using System.Windows.Controls;
using WPF.Controls;

namespace TelvoVio
{
    public enum ChartLightingMode { Off = -1, Default = 0, On = 1 }

    public enum LegendAlign { Left, Top, Right, Bottom , TopLeft, TopRight, BottomLeft, BottomRight }

    public enum HeaderVisibility { None, Show, Auto }


}
