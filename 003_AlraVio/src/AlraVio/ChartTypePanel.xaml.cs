/*
 * Backs a docked chart-type picker for one ChartBox: clicking a button sets the box's primary
 * series type, and when the box reports a type change the panel checks the matching button and
 * adjusts label and theme settings. It listens to three events from construction until Close,
 * which raises Closed and then detaches all three handlers. A change of the active box and the
 * close button both go through Close.
 */
using TelvoVio;
using Tools = Alravio.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlraVio
{
  public partial class ChartTypePanel : DockPanel
  {
    private ChartBox chartBox;

    public ChartTypePanel(ChartBox cb)
    {
      InitializeComponent();
      chartBox = cb;
      Box.ActualBoxChanged += new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
      Dye.ToolbarBackgroundChanged += new Dye.ToolbarBackgroundChangedEventHandler(Dye_ToolbarBackgroundChanged);
      cb.PrimaryChartTypeChanged += new ChartBox.PrimaryChartTypeChangedEventHandler(Cb_PrimaryChartTypeChanged);
      // Called once during construction with the current Global.IsShareware value.
      WPF.Controls.Version.OnVersionChanged(this, new WPF.Controls.Version.VersionChangedEventArgs() { IsShareware = Global.IsShareware });
    }

    private void Box_ActualBoxChanged(object sender, BoxChangeValueEventArgs e) { Close(); }

    private void Dye_ToolbarBackgroundChanged(object sender, ToolbarChangeEventArgs e)
    {
      ChartTypeDockPanel.Background = e.ToolbarBrush;
    }

    private void Cb_PrimaryChartTypeChanged(object sender, ChartSettingChangedEventArgs e)
    {
      // Only ChartTypeButtons that sit directly inside Grid children of the stack panel are
      // visited. Exactly those whose RenderAs equals the new type end up checked; all others are
      // unchecked.
      foreach (object o in ChartTypeStackPanel.Children)
      {
        if (o is Grid)
        {
          foreach (object f in (o as Grid).Children)
          {
            if (f is ChartTypeButton) { (f as ChartTypeButton).IsChecked = ((f as ChartTypeButton).RenderAs == e.chartType); }
          }
        }
      }

      // Example: Pie or Doughnut gives theme 2 with labels on, Point gives theme 1 with labels on,
      // and Column falls to the default case with theme 1 and labels off.
      switch (e.chartType)
      {
        case DisplayChart.ChartType.Point:
        case DisplayChart.ChartType.FastPoint:
        case DisplayChart.ChartType.Bubble:
          chartBox.LabelEnabled = true;
          chartBox.ChartTheme = 1;
          break;

        case DisplayChart.ChartType.Doughnut:
        case DisplayChart.ChartType.Pie:
          chartBox.ChartTheme = 2;
          chartBox.LabelEnabled = true;
          break;

        default:
          chartBox.LabelEnabled = false;
          chartBox.ChartTheme = 1;
          break;
      }
    }
    public delegate void ChartTypeClosedHandler(object sender, TelvoVio.ChartEventArgs e);
    public event ChartTypeClosedHandler Closed;
    public void Close()
    {
      if (Closed != null) { Closed(this, new ChartEventArgs()); }

      // Removing a freshly created delegate works because delegates compare equal by target and
      // method.
      Box.ActualBoxChanged -= new Box.ActualBoxChangedEventHandler(Box_ActualBoxChanged);
      Dye.ToolbarBackgroundChanged -= new Dye.ToolbarBackgroundChangedEventHandler(Dye_ToolbarBackgroundChanged);
      chartBox.PrimaryChartTypeChanged -= new ChartBox.PrimaryChartTypeChangedEventHandler(Cb_PrimaryChartTypeChanged);
    }

    private void ButtonClose_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void ButtonChartType_Click(object sender, RoutedEventArgs e)
    {
      // The sender has to be a ChartTypeButton; its RenderAs value is the type applied to the box.
      chartBox.PrimSeriesType = (sender as ChartTypeButton).RenderAs;
    }

    private void BtnHelp_Click(object sender, MouseButtonEventArgs e)
    {
      Tools.OpenOnlineHelp("ChartTypes", true);
    }

    private void ChartTypeStackPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      Tools.OpenOnlineHelp("ChartTypePanel", true);
    }

  }
}
