// Stand-in for the Visifire chart library (Visifire.Charts), which no package registry serves.
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Visifire.Charts
{
    /// <summary>
    /// A list of chart parts (titles, legends, series, grids, trend lines); adding or removing
    /// one makes the charts draw again.
    /// </summary>
    public class ChartCollection<T> : ObservableCollection<T>
    {
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            Chart.Touch();
        }
    }
}
