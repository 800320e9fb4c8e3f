/*
 * Moves a chart box out of its canvas into a separate top-level window and puts it back when that
 * window closes. The constructor saves the box's frame geometry, reparents the box into the window
 * and hooks four events of the main window; the Closed handler restores the geometry, puts the box
 * back on the canvas and unhooks those events. While the box is undocked, resizing the window
 * resizes the box, and the window follows the main window's activation, minimizing and closing.
 */
using TelvoVio;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AlraVio
{
  public class UndockChartWindow : Window
  {
    private Canvas ChartBoxParent;

    public UndockChartWindow(ChartBox cb)
    {
      chartBox = cb;

      Point ptLoc = new Point(cb.FrameLeft, cb.FrameTop);
      // Frame coordinates are relative to the work desk. PointToScreen converts them so the window
      // opens where the box was, and the int cast truncates the position to whole pixels.
      ptLoc = MainWindow.WorkDesk.PointToScreen(ptLoc);
      this.Left = (int)ptLoc.X;
      this.Top = (int)ptLoc.Y;

      ChartBoxParent = (cb.Parent) as Canvas;
      // A WPF element can have only one parent, so the box must leave the canvas before it becomes
      // the window's Content.
      ChartBoxParent.Children.Remove(cb);

      this.Content = cb;

      cb.movingEnabled = false;
      leftPos = cb.FrameLeft;
      topPos = cb.FrameTop;
      boxWidth = cb.FrameWidth;
      boxHeight = cb.FrameHeight;
      cb.HorizontalAlignment = HorizontalAlignment.Left;
      cb.VerticalAlignment = VerticalAlignment.Top;
      cb.Margin = new Thickness(-Box.MarginLeft);

      this.Width = cb.Chart2d.Width;
      this.Height = cb.Chart2d.Height;

      this.SizeChanged += new SizeChangedEventHandler(UndockChartWindow_SizeChanged);
      this.Closed += new EventHandler(UndockChartWindow_Closed);
      Global.window.Activated += new EventHandler(Window_Activated);
      Global.window.Deactivated += new EventHandler(Window_Deactivated);
      Global.window.Closing += new System.ComponentModel.CancelEventHandler(Window_Closing);
      Global.window.StateChanged += new EventHandler(Window_StateChanged);
      WindowStyle = WindowStyle.SingleBorderWindow;
      this.Show();
      // Called directly after Show so the box frame matches the window's size at once, without
      // waiting for a resize.
      UndockChartWindow_SizeChanged(null, null);
    }

    private void Window_StateChanged(object sender, EventArgs e)
    {
      if (Global.window.WindowState == System.Windows.WindowState.Minimized)
      {
        this.WindowState = System.Windows.WindowState.Minimized;
      }
      else { this.WindowState = System.Windows.WindowState.Normal; }
    }
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    { this.Close(); }

    private void Window_Deactivated(object sender, EventArgs e) { this.Topmost = false; }

    private void Window_Activated(object sender, EventArgs e) { this.Topmost = true; }

    private void UndockChartWindow_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (chartBox != null) {
        chartBox.FrameWidth = this.Width;
        // Example: a 600 by 400 window gives a 600 by 380 frame.
        chartBox.FrameHeight = this.Height - 20;
      }
    }

    private void UndockChartWindow_Closed(object sender, EventArgs e)
    {
      // Content is cleared first so the box has no parent when it is added back to the canvas.
      this.Content = null;
      ChartBoxParent.Children.Add(chartBox);
      chartBox.FrameLeft = leftPos;
      chartBox.FrameTop = topPos;
      chartBox.FrameWidth = boxWidth;
      chartBox.FrameHeight = boxHeight;
      chartBox.movingEnabled = true;
      Global.window.Activated -= new EventHandler(Window_Activated);
      Global.window.Deactivated -= new EventHandler(Window_Deactivated);
      Global.window.Closing -= new System.ComponentModel.CancelEventHandler(Window_Closing);
      Global.window.StateChanged -= new EventHandler(Window_StateChanged);
    }
    private double leftPos = 0;
    private double topPos = 0;
    private double boxWidth = 0;
    private double boxHeight = 0;
    private ChartBox chartBox = null;
  }
}
