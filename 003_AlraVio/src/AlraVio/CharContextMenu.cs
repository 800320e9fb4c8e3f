/*
 * Builds the right-click menu for one chart box and turns each menu choice into a call on that
 * box. The constructor attaches a Click handler to each item and adds the items in display order,
 * in separator-divided groups, with the background styles nested in a submenu. Each handler
 * forwards to the ChartBox held in ParentBox, which does the actual work. The five toggle items
 * flip a boolean on the box, repaint their highlight through SetCheckmarks and then call
 * SyncSettingsPanel. Opening the menu repaints all highlights from the box's current state, and
 * closing it sets Box.BoxLock to false.
 */
using AlraVio;
using TelvoVio;
using Tools = Alravio.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WPF.Controls;

namespace AlraVio
{
  public class CharContextMenu : ContextMenu
  {
    /// <summary>
    /// Set once by the constructor and read by every handler and by SetCheckmarks. A null box
    /// passed in throws on the first click or the first time the menu opens.
    /// </summary>
    protected virtual ChartBox ParentBox { get; set; }

    public CharContextMenu(ChartBox cb)
    {
      ParentBox = cb;

      // The item fields are created by their initializers before this constructor body runs, so
      // every item already exists when its handler is attached here.
      ItemSave.Click += new System.Windows.RoutedEventHandler(ItemSave_Click);
      ItemPrint.Click += new System.Windows.RoutedEventHandler(ItemPrint_Click);
      ItemCopy.Click += new System.Windows.RoutedEventHandler(ItemCopy_Click);
      ItemReferenceX.Click += new System.Windows.RoutedEventHandler(ItemReferenceX_Click);
      ItemReferenceY.Click += new System.Windows.RoutedEventHandler(ItemReferenceY_Click);
      ItemLine.Click += new System.Windows.RoutedEventHandler(ItemLine_Click);
      ItemArea.Click += new System.Windows.RoutedEventHandler(ItemArea_Click);
      ItemColumn.Click += new System.Windows.RoutedEventHandler(ItemColumn_Click);
      ItemPie.Click += new System.Windows.RoutedEventHandler(ItemPie_Click);

      ItemBackFlat.Click += new System.Windows.RoutedEventHandler(ItemBackFlat_Click);
      ItemBackSingle.Click += new System.Windows.RoutedEventHandler(ItemBackSingle_Click);
      ItemBackColor.Click += new System.Windows.RoutedEventHandler(ItemBackColor_Click);
      ItemBackDefault.Click += new System.Windows.RoutedEventHandler(ItemBackDefault_Click);

      ItemLegend.Click += new RoutedEventHandler(ItemLegend_Click);
      ItemShowAxis.Click += new System.Windows.RoutedEventHandler(ItemShowAxis_Click);
      ItemShowGrid.Click += new System.Windows.RoutedEventHandler(ItemShowGrid_Click);
      ItemShowLabels.Click += new System.Windows.RoutedEventHandler(ItemShowLabels_Click);
      ItemShow3D.Click += new System.Windows.RoutedEventHandler(ItemShow3D_Click);


      ItemUndock.Click += new RoutedEventHandler(ItemUndock_Click);
      ItemAnchor.Click += new System.Windows.RoutedEventHandler(ItemAnchor_Click);
      ItemSendToBack.Click += new System.Windows.RoutedEventHandler(ItemSendToBack_Click);
      ItemClose.Click += new System.Windows.RoutedEventHandler(CloseItem_Click);
      
      // The order of Items.Add calls is the top-to-bottom order shown to the user; attaching a
      // handler does not by itself place an item in the menu.
      Items.Add(ItemSave);
      Items.Add(ItemPrint);
      Items.Add(ItemCopy);

      Items.Add(new Separator());

      // The Y reference item is listed above the X reference item, which is the reverse of the
      // order in which their handlers were attached.
      Items.Add(ItemReferenceY);
      Items.Add(ItemReferenceX);
      Items.Add(SeperatorReference);
      Items.Add(ItemLine);
      Items.Add(ItemColumn);
      Items.Add(ItemPie);
      Items.Add(SeperatorChartType);

      // ItemBackground has no Click handler of its own; it only hosts the four background style
      // items as a submenu.
      Items.Add(ItemBackground);
      ItemBackground.Items.Add(ItemBackFlat);
      ItemBackground.Items.Add(ItemBackSingle);
      ItemBackground.Items.Add(ItemBackColor);
      ItemBackground.Items.Add(ItemBackDefault);

      Items.Add(ItemLegend);
      Items.Add(ItemShowAxis);
      Items.Add(ItemShowGrid);
      Items.Add(ItemShowLabels);
      Items.Add(ItemShow3D);


      Items.Add(new Separator());

      Items.Add(ItemUndock);
      Items.Add(ItemAnchor);
      Items.Add(ItemSendToBack);
      Items.Add(new Separator());
      Items.Add(ItemClose);

      // Highlights are refreshed on every opening, so a setting changed from elsewhere since the
      // last opening is shown correctly.
      Opened += new System.Windows.RoutedEventHandler(ChartPopupMenu_Opened);
      Closed += new RoutedEventHandler(CharContextMenu_Closed);
    }

    /// <summary>
    /// Runs whenever the menu closes, whether or not an item was chosen, so BoxLock is set to false
    /// even when the menu is dismissed.
    /// </summary>
    private void CharContextMenu_Closed(object sender, RoutedEventArgs e) { Box.BoxLock = false;
    }

    private void ChartPopupMenu_Opened(object sender, System.Windows.RoutedEventArgs e)
    {
      SetCheckmarks();
    }
    /// <summary>
    /// Shows each toggle's state with its background brush rather than IsChecked: a true setting
    /// gets MediaDye.CheckedMenuBackground and a false one gets Transparent. For example, with
    /// GridEnabled true and View3d false, only "Show grid" of those two is highlighted. Only the
    /// five display toggles are handled; the chart type and background items get no highlight.
    /// </summary>
    public void SetCheckmarks()
    {
      ItemShow3D.Background = ParentBox.View3d ? TelvoVio.MediaDye.CheckedMenuBackground : System.Windows.Media.Brushes.Transparent;
      ItemShowLabels.Background = (ParentBox.LabelEnabled) ? TelvoVio.MediaDye.CheckedMenuBackground : System.Windows.Media.Brushes.Transparent;
      ItemShowGrid.Background = (ParentBox.GridEnabled) ? TelvoVio.MediaDye.CheckedMenuBackground : System.Windows.Media.Brushes.Transparent;
      ItemShowAxis.Background = (ParentBox.AxisEnabled) ? TelvoVio.MediaDye.CheckedMenuBackground : System.Windows.Media.Brushes.Transparent;
      ItemLegend.Background = (ParentBox.ShowLegend) ? TelvoVio.MediaDye.CheckedMenuBackground : System.Windows.Media.Brushes.Transparent;
    }

    private void ItemShow3D_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // The order is flip, repaint, then sync. For example, View3d false becomes true, "3D effect"
      // turns highlighted, and the settings panel is then brought in line with the new value.
      ParentBox.View3d = !ParentBox.View3d; SetCheckmarks();
      ParentBox.SyncSettingsPanel();
    }

    private void ItemShowLabels_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Same flip, repaint, sync sequence as the 3D item, applied to LabelEnabled.
      ParentBox.LabelEnabled = !ParentBox.LabelEnabled; SetCheckmarks();
      ParentBox.SyncSettingsPanel();
    }

    private void ItemShowGrid_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.GridEnabled = !ParentBox.GridEnabled; SetCheckmarks();
      ParentBox.SyncSettingsPanel();
    }

    private void ItemShowAxis_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.AxisEnabled = !ParentBox.AxisEnabled; SetCheckmarks();
      ParentBox.SyncSettingsPanel();
    }

    private void ItemLegend_Click(object sender, RoutedEventArgs e)
    {
      ParentBox.ShowLegend = !ParentBox.ShowLegend; SetCheckmarks();
      ParentBox.SyncSettingsPanel();
    }

    private void ItemBackDefault_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Background choices only assign BackgroundStyle; they have no highlight, so SetCheckmarks
      // is not called.
      ParentBox.BackgroundStyle = ChartBackgroundStyle.Default;
    }

    private void ItemBackColor_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.BackgroundStyle = ChartBackgroundStyle.Color;
    }

    private void ItemBackSingle_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.BackgroundStyle = ChartBackgroundStyle.SingleBorder;
    }

    private void ItemBackFlat_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.BackgroundStyle = ChartBackgroundStyle.Flat;
    }

    private void ItemCopy_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Copying and saving go through methods on the box itself.
      ParentBox.CopyChart();
    }

    private void ItemPrint_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Printing calls Print on the box's Chart2d directly rather than going through a box method.
      ParentBox.Chart2d.Print();
    }

    private void ItemSave_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.SaveChart();
    }

    private void ItemReferenceY_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // The box is passed as its own argument to the Y reference call, and likewise for X below.
      ParentBox.ChartYReference(ParentBox);
    }

    private void ItemReferenceX_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.ChartXReference(ParentBox);
    }


    private void ItemColumn_Click(System.Object sender, System.Windows.RoutedEventArgs e)
    {
      // Each chart type item only assigns PrimSeriesType, and the box applies the new type.
      ParentBox.PrimSeriesType = DisplayChart.ChartType.Column;
    }

    private void ItemArea_Click(System.Object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.PrimSeriesType = DisplayChart.ChartType.Area;
    }

    private void ItemPie_Click(System.Object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.PrimSeriesType = DisplayChart.ChartType.Pie;
    }

    private void ItemLine_Click(System.Object sender, System.Windows.RoutedEventArgs e)
    {
      // "Line chart" maps to ChartType.FastLine.
      ParentBox.PrimSeriesType = DisplayChart.ChartType.FastLine;
    }

    private void ItemAnchor_Click(System.Object sender, System.Windows.RoutedEventArgs e)
    {
      ParentBox.SetAnchor();
    }

    private void ItemUndock_Click(System.Object sender, System.Windows.RoutedEventArgs e)
    {
      // Calls the box's own undock handler with a null sender and null event args, so that handler
      // runs as if its own control had been clicked.
      ParentBox.Undock_Click(null, null);
    }

   private void ItemSendToBack_Click(System.Object sender, System.Windows.RoutedEventArgs e)
    {
      // SendToBack is called on Box with this menu's box as the argument.
      Box.SendToBack(ParentBox);
    }

    private void CloseItem_Click(System.Object sender, System.Windows.RoutedEventArgs e)
    {
      // Frees the box and then removes its ChartToolBar from the main window; both steps run for
      // "Delete chart box".
      ParentBox.FreeBox();
      MainWindow.RemoveToolBar(ParentBox.ChartToolBar);
    }

    /// <summary>
    /// Save, Print, Copy and the X reference item are XMenuItem instances carrying the
    /// IsAutoVersion and DisableFreeware flags; the remaining items are plain MenuItem. Each icon
    /// is built from Tools.ResourcePath joined to a file name as an absolute URI.
    /// </summary>
    protected WPF.Controls.XMenuItem ItemSave = new() { Header = "Save", IsAutoVersion = true, DisableFreeware=true, Icon = new System.Windows.Controls.Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new System.Uri(Tools.ResourcePath + "filesave16.png", UriKind.Absolute)) } };
    protected WPF.Controls.XMenuItem ItemPrint = new() { Header = "Print", IsAutoVersion = true, DisableFreeware = true, Icon = new System.Windows.Controls.Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new System.Uri(Tools.ResourcePath + "printer16.png", UriKind.Absolute)) } };
    protected WPF.Controls.XMenuItem ItemCopy = new() { Header = "Copy", IsAutoVersion = true, DisableFreeware = true, Icon = new System.Windows.Controls.Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new System.Uri(Tools.ResourcePath + "copy16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemReferenceY = new() { Header = "Reference variable", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "reference16.png", UriKind.Absolute)) } };
    protected WPF.Controls.XMenuItem ItemReferenceX = new() { Header = "X-axis reference", IsAutoVersion = true, DisableFreeware = true, Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "reference_x16.png", UriKind.Absolute)) } };
    /// <summary>
    /// The separators that need a name are held as fields; the other separators are created inline
    /// in the constructor.
    /// </summary>
    protected System.Windows.Controls.Separator SeperatorReference = new();
    protected System.Windows.Controls.MenuItem ItemLine = new() { Header = "Line chart", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "chart_fastline16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemArea = new() { Header = "Area chart", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "chart_area16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemColumn = new() { Header = "Column chart", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "chart_columns16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemPie = new() { Header = "Pie chart", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "chart_pie16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.Separator SeperatorChartType = new();

    /// <summary>
    /// Parent of the Flat, Single frame, Color and Default items.
    /// </summary>
    protected System.Windows.Controls.MenuItem ItemBackground = new() { Header = "Backgound", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "back_color16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemBackFlat = new() { Header = "Flat" };
    protected System.Windows.Controls.MenuItem ItemBackSingle = new() { Header = "Single frame" };
    protected System.Windows.Controls.MenuItem ItemBackColor = new() { Header = "Color" };
    protected System.Windows.Controls.MenuItem ItemBackDefault = new() { Header = "Default" };

    /// <summary>
    /// These five items are the ones whose backgrounds SetCheckmarks repaints.
    /// </summary>
    protected System.Windows.Controls.MenuItem ItemLegend = new() { Header = "Show legend", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "show_legend16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemShowAxis = new() { Header = "Show axis", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "axis16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemShowGrid = new() { Header = "Show grid", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "grid16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemShowLabels = new() { Header = "Show labels", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "show_label16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemShow3D = new() { Header = "3D effect", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "show_3d16.png", UriKind.Absolute)) } };

    protected System.Windows.Controls.MenuItem ItemSendToBack = new() { Header = "Send to back", Icon = new System.Windows.Controls.Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new System.Uri(Tools.ResourcePath + "move_back.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemAnchor = new() { Header = "Anchor", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "anchor16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemUndock = new() { Header = "Undock chart box", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "window16.png", UriKind.Absolute)) } };
    protected System.Windows.Controls.MenuItem ItemClose = new() { Header = "Delete chart box", Icon = new Image() { Source = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(Tools.ResourcePath + "close16.png", UriKind.Absolute)) } };
  };
}
