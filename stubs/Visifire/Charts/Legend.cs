// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System.Windows;
using System.Windows.Controls;

namespace Visifire.Charts
{
    /// <summary>
    /// The legend's look: the chart draws it with this Foreground, FontSize and FontFamily, on
    /// the left or right side when HorizontalAlignment says so, else above or below the plot by
    /// VerticalAlignment. ShadowEnabled is kept but not drawn.
    /// </summary>
    public class Legend : Control
    {
        public bool ShadowEnabled { get; set; }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            Chart.Touch();
        }
    }
}
