using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WPF.Controls;

namespace TelvoVio
{
    /// <summary>
    /// The pipe monitor: a side panel of the main window that shows the state of every pipe
    /// server and lets the user set the number of pipes. Only one panel exists at a time, held in
    /// PipeMonitorPanel. The pipe count and the states are static, so the pipe servers can report
    /// while no panel is open; states may come from any thread.
    /// </summary>
    public class PipeMonitorBase : DockPanel
    {
        private readonly StackPanel PipeMonitorStackPanel = new StackPanel() { Width = 220 };
        private readonly TextBox TBPipeCount = new TextBox() { Width = 60, Margin = new Thickness(6, 0, 4, 0) };
        private readonly StackPanel StatusPanel = new StackPanel() { Margin = new Thickness(6, 6, 6, 6) };

        #region PipeCount
        private static int _PipeCount = 1;
        /// <summary>
        /// The number of pipe servers. Setting it updates an open panel; it raises no event.
        /// </summary>
        public static int PipeCount
        {
            get { return _PipeCount; }
            set
            {
                _PipeCount = value;
                if (PipeMonitorPanel != null)
                    PipeMonitorPanel.TBPipeCount.Text = value.ToString();
            }
        }

        public delegate void PipeCountChangedEventHandler(object sender, PipePanelEventArgs e);
        public static event PipeCountChangedEventHandler PipeCountChanged;

        public delegate void PipeCountErrorEventHandler(object sender, PipePanelEventArgs e);
        public static event PipeCountErrorEventHandler PipeCountError;
        #endregion

        #region Status
        private static PipeStatus[] _Status = new PipeStatus[0];
        /// <summary>
        /// The state of every pipe server, indexed by server number.
        /// </summary>
        public static PipeStatus[] Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                RefreshOpenPanel();
            }
        }

        /// <summary>
        /// Called by the pipe servers, also from their connection callbacks on other threads; the
        /// panel is updated on its own thread.
        /// </summary>
        public static void SetStatus(int serverNr, PipeStatus status)
        {
            Status[serverNr] = status;
            RefreshOpenPanel();
        }

        private static void RefreshOpenPanel()
        {
            PipeMonitorBase panel = PipeMonitorPanel;
            if (panel != null)
                panel.Dispatcher.BeginInvoke(new Action(panel.ShowStatus));
        }

        private void ShowStatus()
        {
            StatusPanel.Children.Clear();
            PipeStatus[] status = Status;
            for (int i = 0; i < status.Length; i++)
            {
                StatusPanel.Children.Add(new TextBlock() { Text = "AlvaDexPipe" + i.ToString() + ": " + status[i].ToString() });
            }
        }
        #endregion

        #region PanelBrush
        static private Brush _PanelBrush = Brushes.AntiqueWhite;
        /// <summary>
        /// Assigning a brush also repaints an open panel at once.
        /// </summary>
        static public Brush PanelBrush
        {
            get { return _PanelBrush; }
            set
            {
                _PanelBrush = value;
                if (PipeMonitorPanel != null)
                    PipeMonitorPanel.Background = value;
            }
        }
        #endregion

        static public PipeMonitorBase PipeMonitorPanel { get; set; }

        private PipeMonitorBase()
        {
            Background = PanelBrush;

            DockPanel titleRow = new DockPanel() { Margin = new Thickness(6, 6, 6, 2) };
            RedButton btnClose = new RedButton() { Content = "x", Width = 22 };
            btnClose.Click += ButtonClose_Click;
            DockPanel.SetDock(btnClose, Dock.Right);
            titleRow.Children.Add(btnClose);
            titleRow.Children.Add(new TextBlock() { Text = "Pipe monitor", FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center });

            StackPanel countRow = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(6, 4, 6, 2) };
            RedButton btnApply = new RedButton() { Content = "OK", Width = 30 };
            btnApply.Click += ButtonApply_Click;
            countRow.Children.Add(new TextBlock() { Text = "Pipes", VerticalAlignment = VerticalAlignment.Center });
            countRow.Children.Add(TBPipeCount);
            countRow.Children.Add(btnApply);
            TBPipeCount.Text = PipeCount.ToString();

            PipeMonitorStackPanel.Children.Add(titleRow);
            PipeMonitorStackPanel.Children.Add(countRow);
            PipeMonitorStackPanel.Children.Add(StatusPanel);
            Children.Add(new Border() { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = PipeMonitorStackPanel });
            ShowStatus();
        }

        #region Open and close
        /// <summary>
        /// Returns the new panel, to be added to column 3 of the main window's content grid, or
        /// null while a panel is already open or still closing. The owner (the main window) is
        /// not kept.
        /// </summary>
        public static PipeMonitorBase OpenPipeMonitorDialog(object owner)
        {
            if (PipeMonitorPanel != null)
                return null;

            PipeMonitorPanel = new PipeMonitorBase();
            PipeMonitorPanel.HorizontalAlignment = HorizontalAlignment.Right;
            Grid.SetColumn(PipeMonitorPanel, 3);
            Grid.SetRow(PipeMonitorPanel, 0);
            // The panel slides in by animating its width from 0 to the stack panel's width.
            DoubleAnimation widthAnimation = new DoubleAnimation(0, PipeMonitorPanel.PipeMonitorStackPanel.Width, new Duration(TimeSpan.FromMilliseconds(PanelTools.panelAnimationSpeet)));
            PipeMonitorPanel.BeginAnimation(DockPanel.WidthProperty, widthAnimation);

            return PipeMonitorPanel;
        }

        /// <summary>
        /// Slides the panel out; when the animation has finished the panel leaves its parent and
        /// a new one can be opened.
        /// </summary>
        private static void Close()
        {
            if (PipeMonitorPanel == null)
                return;

            DoubleAnimation widthAnimation = new DoubleAnimation(PipeMonitorPanel.PipeMonitorStackPanel.Width, 0, new Duration(TimeSpan.FromMilliseconds(PanelTools.panelAnimationSpeet)));
            widthAnimation.Completed += CloseAnimation_Completed;
            PipeMonitorPanel.BeginAnimation(DockPanel.WidthProperty, widthAnimation);
        }

        static private void CloseAnimation_Completed(object sender, EventArgs e)
        {
            if (PipeMonitorPanel.Parent is Panel)
                (PipeMonitorPanel.Parent as Panel).Children.Remove(PipeMonitorPanel);
            PipeMonitorPanel = null;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            e.Handled = true;
        }
        #endregion

        /// <summary>
        /// A whole number of 1 or more becomes the new pipe count and is reported through
        /// PipeCountChanged; anything else is reported through PipeCountError and the shown count
        /// is put back.
        /// </summary>
        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            int count;
            if (int.TryParse(TBPipeCount.Text.Trim(), out count) && count >= 1)
            {
                PipeCount = count;
                PipeCountChanged?.Invoke(this, new PipePanelEventArgs() { PipeCount = count });
            }
            else
            {
                TBPipeCount.Text = PipeCount.ToString();
                PipeCountError?.Invoke(this, new PipePanelEventArgs() { PipeCount = PipeCount, ErrorMsg = "The number of pipes must be a whole number of 1 or more" });
            }
        }
    }
}
