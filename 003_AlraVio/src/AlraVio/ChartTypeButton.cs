/*
 * Toggle button that holds the chart type it selects and dims itself when marked freeware.
 */
using System.Windows;
using System.Windows.Controls;
using WPF.Controls;
using TelvoVio;

namespace AlraVio
{
  public class ChartTypeButton : XToggleButton
  {

    /// <summary>
    /// Write-only: true sets Opacity to 0.6 and false restores it to 1.0.
    /// </summary>
    public bool IsFreeware { set { this.Opacity = (value ? 0.6 : 1.0); } }

    public DisplayChart.ChartType RenderAs { get; set; }
  }
}
