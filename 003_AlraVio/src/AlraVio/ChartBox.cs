/*
 * Hosts a Visifire chart inside a movable worksheet box. Each display setting lives in a backing
 * field whose setter pushes changes to the chart, to the DisplayChart.Plot helpers or to the
 * chart's toolbar. Four static TelvoVio dock panels (legend, X axis, Y axis, settings) serve
 * whichever chart is current, tracked by the static ActualCharBox. The Sync methods copy this
 * box's fields into a panel, and the panel Changed handlers copy values back only when the event's
 * sender is this box. The constructor subscribes to these static events and Dispose unsubscribes
 * them, so the two lists must stay paired. Axis references are picked by flashing a toolbar button
 * and taking the selected name in the next clicked MathBox.
 */
#pragma warning disable CS0067,CS0108,CS0114,CS0169,CS0219,CS1717,CS0618


namespace Alravio {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Windows.Threading;
	using System.ComponentModel;
	using Microsoft.Win32;
	using TelvoVio = TelvoVio;
	using WPF.Controls;

	public class ChartBox : Box {
		public delegate void PrimaryChartTypeChangedEventHandler( object sender, ChartSettingChangedEventArgs e );

		private DisplayChart.ChartType _primSeriesType;

		public event PrimaryChartTypeChangedEventHandler PrimaryChartTypeChanged;

		public DisplayChart.ChartType PrimSeriesType {
			get { return _primSeriesType; }
			// Acts only when the type really changes: it raises the event, redraws through
			// OnPrimaryChartTypeChanged and stores the type as LastChartType, so the next new
			// ChartBox starts with the same type.
			set {
				if ( _primSeriesType != value ) {
					_primSeriesType = value;
					OnPrimaryChartTypeChanged( this, new ChartSettingChangedEventArgs( ) { chartType = value } );
					LastChartType = value;
					}
				}
			}

		/// <summary>
		/// Notifies subscribers first, then rebuilds the chart for this box through Plot.ShowChart.
		/// It is public so the constructor can force a first drawing even when the setter skipped
		/// it.
		/// </summary>
		public void OnPrimaryChartTypeChanged( object sender, ChartSettingChangedEventArgs e ) {
			if ( PrimaryChartTypeChanged != null )
				PrimaryChartTypeChanged( sender, e );
			DisplayChart.Plot.ShowChart( this );
			}

		/// <summary>
		/// Added to Children by Constructor at a 12,12 offset; SetTitle writes "Chart of {name}"
		/// into it.
		/// </summary>
		public System.Windows.Controls.Label TitleLabel { get; set; } = new System.Windows.Controls.Label( ) { Margin = new Thickness( 12, 12, 0, 0 ) };

		private MainWindow mw = Global.window;

		public Visifire.Charts.Chart _chart;

		/// <summary>
		/// The setter removes the previous chart from this box's Children and places a non-null new
		/// chart at the margin offsets on the canvas; it does not add the new chart to Children.
		/// Assigning null, as Dispose does, only removes the old chart.
		/// </summary>
		public Visifire.Charts.Chart Chart2d {
			get { return _chart; }
			set {
				if ( _chart != null )
					this.Children.Remove( _chart );
				if ( value != null ) {
					System.Windows.Controls.Canvas.SetLeft( value, (double)MarginLeft );
					System.Windows.Controls.Canvas.SetTop( value, (double)MathMarginTop );
					}
				_chart = value;
				}
			}

		protected ChartBase ChartBase = new ChartBase();

		public System.Windows.Controls.Image StartImage { get; set; } = null;

		public const int NameLen64 = 64;

		/// <summary>
		/// Shared by all ChartBox instances, so names count up across every chart created in the
		/// process.
		/// </summary>
		private static int NameCounter = 1;

		/// <summary>
		/// Every read increments the shared counter, so two reads give two different numbers.
		/// Constructor reads it once, giving names such as Chart1, Chart2, Chart3.
		/// </summary>
		public int AName {
			get { return NameCounter++; }
			}

		private Visifire.Charts.Chart _ActualChart = null;

		public Visifire.Charts.Chart ActualChart {
			get { return _ActualChart; }
			// Each assignment repaints this box's own background from BackgroundColor, even when
			// the same chart is assigned again.
			set {
				_ActualChart = value;
				this.Background = new SolidColorBrush( BackgroundColor );
				}
			}


		public ChartToolBox ChartToolBar = null;

		private static object _ActualCharBox;

		public static object ActualCharBox {
			get { return _ActualCharBox; }
			// The setter does not store the value itself; OnActualChartBoxChanged syncs or closes
			// the panels and then writes the field. Assigning the value already held does nothing.
			set {
				if ( _ActualCharBox != value ) {
					OnActualChartBoxChanged( value );
					}
				}
			}

		public delegate void ActualChartBoxChangedEventHandler( object sender );

		public static event ActualChartBoxChangedEventHandler ActualChartBoxChanged;
		/// <summary>
		/// The sender must be a ChartBox or null. A chart refreshes all four panels with its own
		/// values, and null closes them. The field is written only after the panels are handled,
		/// and then the static event is raised.
		/// </summary>
		public static void OnActualChartBoxChanged( object sender ) {
			if ( sender != null ) {
				( sender as ChartBox ).SyncLegendPanel( );
				( sender as ChartBox ).SyncAxisXPanel();
				( sender as ChartBox ).SyncAxisYPanel();
				( sender as ChartBox ).SyncSettingsPanel();
				} else {
				TelvoVio.ChartSeriesBase.Close( );
				TelvoVio.ChartAxisXBase.Close( );
				TelvoVio.ChartAxisYBase.Close( );
				TelvoVio.ChartSettingsBase.Close( );
				}
			_ActualCharBox = sender;
			if ( ActualChartBoxChanged != null )
				ActualChartBoxChanged( sender );
			}

///////////////////////////////////////LegendPanel///////////////////////////////////////////////////
		public void SyncLegendPanel( ) {
			// Does nothing while the legend panel is closed. Refresh receives this box as source
			// together with its current legend state.
			if ( TelvoVio.ChartSeriesBase.ChartSeriesDockPanel != null ) {
				TelvoVio.ChartLegendChangedEventArgs e = new TelvoVio.ChartLegendChangedEventArgs( );
				e.LegendVisible = ShowLegend;
				e.ColorSet = ColorSet;
				e.LegendDock = legendAlign;
				e.SeriesName = SeriesName;
				TelvoVio.ChartSeriesBase.ChartSeriesDockPanel.Refresh( this, e );
				}
			}

		/// <summary>
		/// Every live ChartBox is subscribed to this static event, so the sender check keeps other
		/// charts from taking the values. Values go through the setters, so each changed one also
		/// updates the chart and syncs the panel again.
		/// </summary>
		private void ChartSeriesBase_ChartLegendChanged( object sender, TelvoVio.ChartLegendChangedEventArgs e ) {
			if ( sender == this ) {
				ShowLegend = e.LegendVisible;
				ColorSet = e.ColorSet;
				legendAlign = e.LegendDock;
				SeriesName = e.SeriesName;
				}
			}

		private void ChartSeriesBase_Opening( ) {
			SyncLegendPanel( );
			}

		protected TelvoVio.LegendAlign _legendAlign = TelvoVio.LegendAlign.Right;

		public Dock legendDocking {
			// The getter keeps only the low two bits of the stored enum value, mapping onto WPF
			// Dock (Left 0, Top 1, Right 2, Bottom 3); a stored value of 6 gives 6 & 3 = 2,
			// Dock.Right. The setter writes the field directly, so it runs neither SetLegendAlign
			// nor the panel sync.
			get { return (Dock)( (int)_legendAlign & 3); }
			set { _legendAlign = (TelvoVio.LegendAlign)value; }
			}

		public virtual TelvoVio.LegendAlign legendAlign {
			get { return _legendAlign; }
			// A new value is applied to the chart's legend first and then sent to the legend
			// panel; an unchanged value does neither.
			set {
				if ( _legendAlign != value ) {
					_legendAlign = value;
					SetLegendAlign( );
					SyncLegendPanel( );
					}
				}
			}

		/// <summary>
		/// Returns without change while the chart has no series or no legend, leaving the choice
		/// only in the field. Only the first legend is aligned.
		/// </summary>
		public void SetLegendAlign( ) {
			if ( Chart2d.Series.Count == 0 )
				return;
			if ( Chart2d.Legends.Count == 0 )
				return;
			switch ( legendAlign ) {
				case TelvoVio.LegendAlign.Left: {
					Chart2d.Legends[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					Chart2d.Legends[0].VerticalAlignment = System.Windows.VerticalAlignment.Center;
					// Stores Dock.Left back through legendDocking, which writes the field directly
					// and therefore does not re-enter this method.
					legendDocking = System.Windows.Controls.Dock.Left;
					}
					break;
				case TelvoVio.LegendAlign.Right: {
					Chart2d.Legends[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					Chart2d.Legends[0].VerticalAlignment = System.Windows.VerticalAlignment.Center;
					}
					break;
				case TelvoVio.LegendAlign.TopLeft: {
					Chart2d.Legends[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					Chart2d.Legends[0].VerticalAlignment = System.Windows.VerticalAlignment.Top;
					}
					break;
				case TelvoVio.LegendAlign.BottomLeft: {
					Chart2d.Legends[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					Chart2d.Legends[0].VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
					}
					break;
				case TelvoVio.LegendAlign.TopRight: {
					Chart2d.Legends[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					Chart2d.Legends[0].VerticalAlignment = System.Windows.VerticalAlignment.Top;
					}
					break;
				case TelvoVio.LegendAlign.BottomRight: {
					Chart2d.Legends[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					Chart2d.Legends[0].VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
					}
					break;
				case TelvoVio.LegendAlign.Top: {
					Chart2d.Legends[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
					Chart2d.Legends[0].VerticalAlignment = System.Windows.VerticalAlignment.Top;
					}
					break;
				case TelvoVio.LegendAlign.Bottom: {
					Chart2d.Legends[0].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
					Chart2d.Legends[0].VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
					}
					break;
				}
			}

		protected bool _showLegend;

		public virtual bool ShowLegend {
			get { return _showLegend; }
			// On a change the series are updated before the field, and the panel is synced
			// afterwards. The toolbar check is set on every assignment, even an unchanged one.
			set {
				if ( _showLegend != value ) {
					SetLegendVisibility( value );
					_showLegend = value;
					SyncLegendPanel( );
					}
				ChartToolBar?.SetShowLegend( value );
				}
			}

		public virtual void SetLegendVisibility( bool e ) {
			// With zero or one series nothing is touched, so ShowInLegend keeps its earlier value;
			// with two or more, every series gets the new visibility.
			if ( Chart2d.Series.Count <= 1 )
				return;
			foreach ( Visifire.Charts.DataSeries s in Chart2d.Series ) {
				s.ShowInLegend = e;
				}
			}

		/// <summary>
		/// The default colour set name passed to Chart2d.ColorSet; ColorSet only reapplies it when
		/// a different name is assigned.
		/// </summary>
		private String _ColorSet = "Visifire1";

		public String ColorSet {
			get { return _ColorSet; }
			set {
				if ( _ColorSet != value ) {
					_ColorSet = value;
					Chart2d.ColorSet = value;
					SyncLegendPanel( );
					}
				}
			}

		private String[] _SeriesName;

		public String[] SeriesName {
			get { return _SeriesName; }
			set {
				// The check compares array references, so changing elements of the current array
				// in place runs neither SetSeriesNames nor the panel sync. Constructor assigns a
				// fresh array and then fills it element by element, after SetSeriesNames has
				// already run.
				if ( _SeriesName != value ) {
					_SeriesName = value;
					DisplayChart.Plot.SetSeriesNames( this );
					SyncLegendPanel( );
					}
				}
			}

/////////////////////////////////////AxisXPanel///////////////////////////////////////////////////
		public Token xAxisToken = null;
		public MathBox AxisXReferenceBox = null;
		private TChar[] _AxisXReferenceName = null;

		/// <summary>
		/// Does nothing while the X panel is closed. The TChar reference name is sent as an escaped
		/// string from Tools.TxToXUnicode; the Changed handler turns it back with
		/// Tools.EscAsciiToTx.
		/// </summary>
		public void SyncAxisXPanel( ) {
			if ( TelvoVio.ChartAxisXBase.ChartAxisXPanel != null ) {
				TelvoVio.ChartAxisXEventArgs e = new TelvoVio.ChartAxisXEventArgs( );
				e.EscReference = Tools.TxToXUnicode( _AxisXReferenceName );
				e.Interval = XInterval;
				e.Title = AxisXTitle;
				e.Logarithmic = XLogarithmic;
				e.MinimumValue = MinimumValueX;
				e.LogBase = LogarithmicBaseX;
				e.GridEnabled = GridXEnabled;
				TelvoVio.ChartAxisXBase.ChartAxisXPanel.Refresh( this, e );
				}
			}

		/// <summary>
		/// The reference name is written to its field, and the other values go through their
		/// setters so they can redraw or reject input. The final sync shows what was accepted: a
		/// panel interval of -5 is ignored by XInterval, and the panel then shows the stored value
		/// again.
		/// </summary>
		private void ChartAxisXBase_ChartAxisXChanged( object sender, TelvoVio.ChartAxisXEventArgs e ) {
			if ( sender == this ) {
				_AxisXReferenceName = Tools.EscAsciiToTx( e.EscReference );
				XInterval = e.Interval;
				AxisXTitle = e.Title;
				XLogarithmic = e.Logarithmic;
				MinimumValueX = e.MinimumValue;
				LogarithmicBaseX = e.LogBase;
				GridXEnabled = e.GridEnabled;
				SyncAxisXPanel( );
				}
			}

		/// <summary>
		/// Every live ChartBox is subscribed, so each one pushes its own values to the panel with
		/// itself as source when the panel opens.
		/// </summary>
		private void ChartAxisXBase_Opening( ) {
			SyncAxisXPanel( );
			}

		/// <summary>
		/// NaN means no fixed interval; XInterval accepts only NaN or positive values.
		/// </summary>
		private double _XInterval = double.NaN;

		private string _AxisXTitle = "";

		private bool _XLogarithmic = false;

		private double _LogarithmicBaseX = 10d;

		/// <summary>
		/// A public field, so direct writes skip the setter and its axis rebuild.
		/// </summary>
		public double _MinimumValueX = 1;

		private bool _GridXEnabled = true;

		public TChar[] AxisXReferenceName {
			get { return _AxisXReferenceName; }
			set {
				if ( _AxisXReferenceName != value ) {
					_AxisXReferenceName = value;
					}
				}
			}

		/// <summary>
		/// Starts a new reference pick and answers at once with the current name, so e.Reference
		/// holds the reference from before the pick. The picked one arrives later through
		/// ChartXRef_ClickedBoxChanged.
		/// </summary>
		private void ChartAxisXBase_ChartAxisXReferencePaste( object receiver, TelvoVio.ChartAxisXReferencePasteEventArgs e ) {
			if ( receiver == this ) {
				ChartXReference( this );
				e.Reference = Tools.TxToXUnicode( AxisXReferenceName );
				}
			}

		/// <summary>
		/// Applying the X panel recalculates through the static Box.Recalc.
		/// </summary>
		private void ChartAxisXBase_AxisXApply( object receiver ) {
			Box.Recalc( );
			}

		public double XInterval {
			get { return _XInterval; }
			set {
				// NaN != NaN is true, so assigning NaN when the interval is already NaN still
				// reaches SetIntervalX again. A value of 0 or -1 passes the first check but is
				// dropped silently by the second.
				if ( _XInterval != value ) {
					if ( double.IsNaN( value ) || value > 0 ) {
						_XInterval = value;
						DisplayChart.Plot.SetIntervalX( this );
						}
					}
				}
			}

		public String AxisXTitle {
			get { return _AxisXTitle; }
			set {
				if ( _AxisXTitle != value ) {
					// The title is always stored, but it is written to the chart only when an X
					// axis exists, and only to the first one.
					_AxisXTitle = value;
					if ( Chart2d.AxesX.Count > 0 )
						Chart2d.AxesX[0].Title = value;
					}
				}
			}

		public bool XLogarithmic {
			get { return _XLogarithmic; }
			set {
				if ( _XLogarithmic != value ) {
					_XLogarithmic = value;
					SetAxisXLogarithmic( );
					}
				}
			}

		public double LogarithmicBaseX {
			get { return _LogarithmicBaseX; }
			set {
				if ( _LogarithmicBaseX != value ) {
					_LogarithmicBaseX = value;
					SetAxisXLogarithmic( );
					}
				}
			}

		public double MinimumValueX {
			get { return _MinimumValueX; }
			set {
				if ( _MinimumValueX != value ) {
					_MinimumValueX = value;
					SetAxisXLogarithmic( );
					}
				}
			}

		/// <summary>
		/// Clears every X axis and adds a new default Axis, so no property of the earlier axis
		/// objects remains on it. Plot.Redraw then draws again from this box's fields. Logarithmic
		/// mode, base and minimum all come here.
		/// </summary>
		public void SetAxisXLogarithmic( ) {
			Chart2d.AxesX.Clear( );
			Chart2d.AxesX.Add( new Visifire.Charts.Axis( ) );
			DisplayChart.Plot.Redraw( this );
			}

		public bool GridXEnabled {
			get { return _GridXEnabled; }
			set {
				if ( _GridXEnabled != value ) {
					_GridXEnabled = value;
					SetGridXEnabled( );
					}
				}
			}

		public void SetGridXEnabled( ) {
			DisplayChart.Plot.Redraw( this );
			}

		private String _XFormat = "";

		public String XFormat {
			get { return _XFormat; }
			set {
				if ( _XFormat != value ) {
					_XFormat = value;
					// The event args carry only the new format, not the other X axis values.
					OnXFormatChanged( this, new TelvoVio.ChartAxisXEventArgs( ) { Format = value } );
					}
				}
			}

		public delegate void XFormatChangedEventHandler( object sender, TelvoVio.ChartAxisXEventArgs e );

		public event XFormatChangedEventHandler XFormatChanged;
		/// <summary>
		/// Subscribers run before the redraw, so they see the new format already stored.
		/// </summary>
		public void OnXFormatChanged( object sender, TelvoVio.ChartAxisXEventArgs e ) {
			if ( XFormatChanged != null )
				XFormatChanged( sender, e );
			DisplayChart.Plot.Redraw( this );
			}

//////////////////////////////////////////AxisYPanel////////////////////////////////////////////////

		public void SyncAxisYPanel() {
			// Mirrors SyncAxisXPanel for the Y axis, also sending the format and the interlace
			// setting; it does nothing while the Y panel is closed.
			if ( TelvoVio.ChartAxisYBase.ChartAxisYPanel != null ) {
				TelvoVio.ChartAxisYEventArgs e = new TelvoVio.ChartAxisYEventArgs();
				e.Title = AxisYTitle;
				e.EscReference = Tools.TxToXUnicode(_AxisYReferenceName);
				e.YFormat = YFormat;
				e.Logarithmic = LogarithmicY;
				e.MinimumValue = MinimumValueY;
				e.LogBase = LogarithmicBaseY;
				e.Interval = YInterval;
				e.GridEnabled = GridYEnabled;
				e.Interlace = InterlaceY;
				TelvoVio.ChartAxisYBase.ChartAxisYPanel.Refresh(this, e);
				}
			}

		public Token token = null;
		public MathBox AxisYReferenceBox = null;

		private string _AxisYTitle = "";

		/// <summary>
		/// Only this box takes the values. The title is set through its setter before the reference
		/// name is written to its field, and then the panel is synced to the accepted values.
		/// </summary>
		private void ChartAxisYBase_ChartAxisYChanged( object sender, TelvoVio.ChartAxisYEventArgs e ) {
			if ( sender == this ) {
				AxisYTitle = e.Title;
				_AxisYReferenceName = Tools.EscAsciiToTx( e.EscReference );
				YFormat = e.YFormat;
				YInterval = e.Interval;
				LogarithmicY = e.Logarithmic;
				MinimumValueY = e.MinimumValue;
				LogarithmicBaseY = e.LogBase;
				GridYEnabled = e.GridEnabled;
				InterlaceY = e.Interlace;
				SyncAxisYPanel( );
				}
			}

		private void ChartAxisYBase_Opening( ) {
			SyncAxisYPanel( );
			}

		public string AxisYTitle {
			get { return _AxisYTitle; }
			set {
				if ( _AxisYTitle != value ) {
					_AxisYTitle = value;
					// The title is stored even when the chart has no Y axis yet.
					if ( Chart2d.AxesY.Count > 0 )
						Chart2d.AxesY[0].Title = value;
					}
				}
			}

		private TChar[] _AxisYReferenceName;

		public TChar[] AxisYReferenceName {
			get { return _AxisYReferenceName; }
			set {
				if ( _AxisYReferenceName != value ) {
					_AxisYReferenceName = value;
					}
				}
			}

		/// <summary>
		/// As for X: a new pick starts, and the reply carries the Y reference held before that
		/// pick.
		/// </summary>
		private void ChartAxisYBase_ChartAxisYReferencePaste( object sender, TelvoVio.ChartAxisYReferencePasteEventArgs e ) {
			if ( sender == this ) {
				ChartYReference( this );
				e.Reference = Tools.TxToXUnicode( AxisYReferenceName );
				}
			}

		private void ChartAxisYBase_AxisYApply( object receiver ) {
			Box.Recalc( );
			}

		private string _YFormat = "";

		public string YFormat {
			get { return _YFormat; }
			set {
				if ( _YFormat != value ) {
					_YFormat = value;
					DisplayChart.Plot.Redraw( this );
					}
				}
			}

		private bool _LogarithmicY = false;

		public bool LogarithmicY {
			get { return _LogarithmicY; }
			set {
				if ( _LogarithmicY != value ) {
					_LogarithmicY = value;
					DisplayChart.Plot.Redraw( this );
					}
				}
			}

		private double _LogarithmicBaseY = 10;

		public double LogarithmicBaseY {
			get { return _LogarithmicBaseY; }
			set {
				if ( _LogarithmicBaseY != value ) {
					_LogarithmicBaseY = value;
					DisplayChart.Plot.Redraw( this );
					}
				}
			}

		public double _MinimumValueY = 1;

		public double MinimumValueY {
			get { return _MinimumValueY; }
			set {
				if ( _MinimumValueY != value ) {
					_MinimumValueY = value;
					DisplayChart.Plot.Redraw( this );
					}
				}
			}

		private double _YInterval = double.NaN;

		public double YInterval {
			get { return _YInterval; }
			set {
				// Unlike XInterval, any value is accepted here, zero and negatives included, and
				// SetYInterval writes it to the first Y axis if one exists.
				if ( _YInterval != value ) {
					_YInterval = value;
					SetYInterval( value );
					}
				}
			}

		public void SetYInterval( double e ) {
			if ( Chart2d.AxesY.Count > 0 ) {
				if ( double.IsNaN( e ) ) {
					Chart2d.AxesY[0].Interval = double.NaN;
					} else {
					Chart2d.AxesY[0].Interval = e;
					}
				}
			}

		protected bool _GridYEnabled = true;

		public bool GridYEnabled {
			get { return _GridYEnabled; }
			set {
				if ( _GridYEnabled != value ) {
					_GridYEnabled = value;
					DisplayChart.Plot.Redraw( this );
					}
				}
			}

		private int _InterlaceY = 0;

		/// <summary>
		/// A change recolours the interlaced Y bands through Plot.SetInlacedYColor; the value is an
		/// integer, not a flag.
		/// </summary>
		public int InterlaceY {
			get { return _InterlaceY; }
			set {
				if ( _InterlaceY != value ) {
					_InterlaceY = value;
					DisplayChart.Plot.SetInlacedYColor( this );
					}
				}
			}

		public bool IsAnimatedUpdate { get; set; } = true;

///////////////////////////////////////// Settings/////////////////////////////////////////////////////
		public virtual void SyncSettingsPanel( ) {
			// The args are always built, even with the settings panel closed, because the toolbar
			// also receives them through InitSettingStatus.
			TelvoVio.ChartSettingsChangedEventArgs e = new TelvoVio.ChartSettingsChangedEventArgs( );
			e.BorderColor = BorderColor;
			e.BorderThickness = BorderThickness;
			e.BackgroundColor = BackgroundColor;
			e.TitleText = TitleText;
			e.TitleFontSize = TitleFontSize;
			e.TitleFontColor = TitleFontColor;
			e.CrossLines = CrossLines;
			e.View3D = View3d;
			e.Shadow = ShadowEnabled;
			e.ScrollbarEnabled = ScrollbarEnabled;
			e.ZoomEnabled = ZoomEnabled;
			e.LabelEnabled = LabelEnabled;
			e.AxisEnabled = AxisEnabled;
			e.MarkerEnabled = ShowMarker;
			e.LightlingMode = lightingMode;
			e.Theme = ChartTheme;
			e.LightWight = LightWeight;
			e.ShowLegend = ShowLegend;
			if ( TelvoVio.ChartSettingsBase.ChartSettingDockPanel != null )
				TelvoVio.ChartSettingsBase.ChartSettingDockPanel.Refresh( this, e );
			if ( ChartToolBar != null )
				ChartToolBar.InitSettingStatus( e );
			}

		/// <summary>
		/// Only this box takes the values. The BorderThickness and BackgroundColor setters reset
		/// the stored style to Default when their value changes, so a panel change to either leaves
		/// BackgroundStyle at Default. e.ShowLegend is sent by SyncSettingsPanel but not read back
		/// here.
		/// </summary>
		protected virtual void ChartSettingsBase_ChartSettingsChanged( object receiver, TelvoVio.ChartSettingsChangedEventArgs e ) {
			if ( receiver == this ) {
				BorderColor = e.BorderColor;
				BorderThickness = e.BorderThickness;
				BackgroundColor = e.BackgroundColor;
				TitleText = e.TitleText;
				TitleFontSize = e.TitleFontSize;
				TitleFontColor = e.TitleFontColor;
				CrossLines = e.CrossLines;
				View3d = e.View3D;
				ShadowEnabled = e.Shadow;
				ScrollbarEnabled = e.ScrollbarEnabled;
				ZoomEnabled = e.ZoomEnabled;
				LabelEnabled = e.LabelEnabled;
				AxisEnabled = e.AxisEnabled;
				ShowMarker = e.MarkerEnabled;
				lightingMode = e.LightlingMode;
				ChartTheme = e.Theme;
				LightWeight = e.LightWight;
				SyncSettingsPanel( );
				}
			}

		private void ChartSettingsBase_Opening( ) {
			SyncSettingsPanel( );
			}

///////////////////////////////////////// Settings/////////////////////////////////////////////////////
// Title
		public string TitleText {
			get { return _TitleText; }
			set {
				if ( _TitleText != value ) {
					_TitleText = value;
					SetTitleText( );
					}
				}
			}

		public string _TitleText = "";

		/// <summary>
		/// Acts only while the chart has a title. Empty text falls back to SetTitle with the Y
		/// reference name, which replaces all titles; with a Y reference named f the title becomes
		/// "Chart of f".
		/// </summary>
		public virtual void SetTitleText( ) {
			if ( Chart2d.Titles.Count > 0 ) {
				if ( _TitleText.Length > 0 ) {
					Chart2d.Titles[0].Text = _TitleText;
					} else {
					SetTitle( Tools.TxToUnicode( AxisYReferenceName ) );
					}
				}
			}

		private double _TitleFontSize = 12d;

		public double TitleFontSize {
			get { return _TitleFontSize; }
			set {
				if ( value != _TitleFontSize ) {
					_TitleFontSize = value;
					SetTitleFontSize( );
					}
				}
			}

		/// <summary>
		/// Only the first chart title gets the size; with no title the value is kept in the field
		/// alone.
		/// </summary>
		public void SetTitleFontSize( ) {
			if ( Chart2d.Titles.Count > 0 ) {
				Chart2d.Titles[0].FontSize = _TitleFontSize;
				}
			}

		private Color _TitleFontColor = Colors.Black;

		public Color TitleFontColor {
			get { return _TitleFontColor; }
			set {
				if ( _TitleFontColor != value ) {
					_TitleFontColor = value;
					SetTitleColor( );
					}
				}
			}

		public void SetTitleColor( ) {
			if ( Chart2d.Titles.Count > 0 ) {
				Chart2d.Titles[0].FontColor = new SolidColorBrush( _TitleFontColor );
				}
			}

		private Color _borderColor = Colors.Silver;

		public Color BorderColor {
			get { return _borderColor; }
			set {
				if ( _borderColor != value ) {
					_borderColor = value;
					// Written straight to the chart; unlike thickness and background, the border
					// colour leaves BackgroundStyle as it is.
					Chart2d.BorderBrush = new SolidColorBrush( value );
					}
				}
			}

		private double _BorderThickness = 1;

		public double BorderThickness {
			get { return _BorderThickness; }
			set {
				if ( _BorderThickness != value ) {
					_BorderThickness = value;
					Chart2d.BorderThickness = new Thickness( value );
					// Only the style field is reset, without SetBackGround, so the chart keeps
					// this custom thickness while BackgroundStyle reports Default.
					_BackgroundStyle = ChartBackgroundStyle.Default;
					}
				}
			}

		public Color background2 = Colors.White;

		private Color _BackgroundColor = Colors.White;

		public Color BackgroundColor {
			get { return _BackgroundColor; }
			set {
				if ( _BackgroundColor != value ) {
					_BackgroundColor = value;
					Chart2d.Background = new SolidColorBrush( value );
					// As with thickness, the field is set to Default without running
					// SetBackGround, so the custom colour stays on the chart.
					_BackgroundStyle = ChartBackgroundStyle.Default;
					}
				}
			}

		protected bool _CrossLines = false;

		/// <summary>
		/// NaN means no crossing line on that axis; IsCrossingX and IsCrossingY test for it.
		/// </summary>
		public double CrossingX { get; set; } = double.NaN;

		public double CrossingY { get; set; } = double.NaN;

		public virtual bool CrossLines {
			get { return _CrossLines; }
			set {
				if ( _CrossLines != value ) {
					_CrossLines = value;
					SetCrossLines( );
					}
				}
			}

		/// <summary>
		/// Lines on puts both crossings at 0, lines off puts both at NaN, and the whole
		/// recalculation runs either way.
		/// </summary>
		public void SetCrossLines( ) {
			if ( _CrossLines ) {
				CrossingX = 0;
				CrossingY = 0;
				} else {
				CrossingX = double.NaN;
				CrossingY = double.NaN;
				}
			Box.Recalc( );
			}

		public bool IsCrossingX {
			get { return !double.IsNaN( CrossingX ); }
			}

		public bool IsCrossingY {
			get { return !double.IsNaN( CrossingY ); }
			}

		private bool _enable3d;

		public bool View3d {
			get { return _enable3d; }
			set {
				if ( _enable3d != value ) {
					_enable3d = value;
					Chart2d.View3D = value;
					}
				// The toolbar check follows every assignment, changed or not.
				ChartToolBar?.Set3DCheckmark(value);
				}
			}

		protected bool _ShadowEnabled = false;

		public virtual bool ShadowEnabled {
			get { return _ShadowEnabled; }
			set {
				if ( _ShadowEnabled != value ) {
					_ShadowEnabled = value;
					SetShadow( );
					}
				}
			}

		public void SetShadow( ) {
			DisplayChart.Plot.SetShadow( this );
			}

		private bool _ScrollbarEnabled = false;

		public bool ScrollbarEnabled {
			get { return _ScrollbarEnabled; }
			set {
				if ( _ScrollbarEnabled != value ) {
					_ScrollbarEnabled = value;
					Chart2d.ScrollingEnabled = _ScrollbarEnabled;
					}
				}
			}

		private bool _ZoomEnabled = false;

		public bool ZoomEnabled {
			get { return _ZoomEnabled; }
			set {
				if ( _ZoomEnabled != value ) {
					_ZoomEnabled = value;
					Chart2d.ZoomingEnabled = _ZoomEnabled;
					}
				}
			}

		public virtual bool LabelEnabled {
			get { return _LabelEnabled; }
			set {
				if ( _LabelEnabled != value ) {
					_LabelEnabled = value;
					DisplayChart.Plot.SetLabel( this );
					}
				ChartToolBar?.SetShowLabels(value);
				}
			}

		protected bool _LabelEnabled;

		protected bool _AxisEnabled = true;

		public virtual bool AxisEnabled {
			get { return _AxisEnabled; }
			set {
				if ( _AxisEnabled != value ) {
					_AxisEnabled = value;
					DisplayChart.Plot.SetAxisEnabled( this );
					}
					ChartToolBar?.SetShowAxis( value );
				}
			}

		protected bool _GridEnabled = true;

		/// <summary>
		/// Sets the Y grid field directly, skipping GridYEnabled's Redraw; only the GridXEnabled
		/// setter, when the X value changes, calls Plot.Redraw. The toolbar check follows every
		/// assignment.
		/// </summary>
		public virtual bool GridEnabled {
			get { return _GridEnabled; }
			set {
				if ( _GridEnabled != value ) {
					_GridEnabled = value;
					_GridYEnabled = value;
					GridXEnabled = value;
					}
				ChartToolBar?.SetShowGrid(value);
				}
			}

		private bool _ShowMarker = false;

		public bool ShowMarker {
			get { return _ShowMarker; }
			set {
				if ( value != _ShowMarker ) {
					_ShowMarker = value;
					// Unlike most Plot helpers, this call gets the chart itself, not the box.
					DisplayChart.Plot.SetMarker(Chart2d, value);
					}
				}
			}

		public int markerSize = 0;

		public bool IsLighting {
			get {
				// Traced: Off gives false and On gives true. In Default mode, 3D keeps the
				// starting true. In 2D the result is true only for Doughnut, Area, StackedArea_100
				// and SplineArea. So Default with a 2D Column gives false and with a 3D Column
				// gives true; any other mode value keeps true.
				bool r = true;
				switch ( _lightingMode ) {
					case TelvoVio.ChartLightingMode.Off: {
						r = false;
						break;
						}
					case TelvoVio.ChartLightingMode.On: {
						r = true;
						break;
						}
					case TelvoVio.ChartLightingMode.Default: {
						if ( ! View3d ) {
							switch ( PrimSeriesType ) {
								case DisplayChart.ChartType.Doughnut:
								case DisplayChart.ChartType.Area:
								case DisplayChart.ChartType.StackedArea_100:
								case DisplayChart.ChartType.SplineArea: {
									r = true;
									break;
									}
								default: {
									r = false;
									break;
									}
								}
							}
						break;
						}
					}
				return r;
				}
			}

		private TelvoVio.ChartLightingMode _lightingMode = TelvoVio.ChartLightingMode.Default;

		public TelvoVio.ChartLightingMode lightingMode {
			get { return _lightingMode; }
			set {
				if ( _lightingMode != value ) {
					_lightingMode = value;
					DisplayChart.Plot.Redraw( this );
					}
				}
			}

		private int _ChartTheme = 1;

		public int ChartTheme {
			get { return _ChartTheme; }
			set {
				// The comparison uses the getter, and the chart gets the theme name built from the
				// number: 1 gives "Theme1", 3 gives "Theme3".
				if ( !ChartTheme.Equals( value ) ) {
					_ChartTheme = value;
					Chart2d.Theme = "Theme" + _ChartTheme.ToString();
					}
				}
			}

		private bool _LightWeight = false;

		public bool LightWeight {
			get { return _LightWeight; }
			set {
				if ( _LightWeight != value ) {
					_LightWeight = value;
					DisplayChart.Plot.SetLightWeight( this );
					}
				}
			}

		private ChartBackgroundStyle _BackgroundStyle = ChartBackgroundStyle.Default;

		public virtual ChartBackgroundStyle BackgroundStyle {
			get { return _BackgroundStyle; }
			// There is no change check, so every assignment reapplies SetBackGround, overwriting
			// border thickness and background colour and syncing the legend and settings panels.
			// The toolbar mark follows too.
			set {
				_BackgroundStyle = value;
				SetBackGround( );
				ChartToolBar?.SetBGCheckMark( value.ToString( ) );
				}
			}

		/// <summary>
		/// Stored as an integer in the application settings and read again on each get, so all
		/// charts share one last type.
		/// </summary>
		public static DisplayChart.ChartType LastChartType {
			get { return (DisplayChart.ChartType)NorbeNo.Properties.Settings.Default.LastChartType; }
			set { NorbeNo.Properties.Settings.Default.LastChartType = (int)value; }
			}

		public System.Drawing.Color legendBackColor {
			get { return _legendBackColor; }
			set {
				_legendBackColor = value;
				}
			}

		private System.Drawing.Color _legendBackColor = System.Drawing.Color.White;

		public bool trueData = false;

		public int YValuesPerPoint = 1;

		public System.Drawing.Color[] seriesColor;

		private bool _X2Axis = false;

		public bool X2Axis {
			get { return _X2Axis; }
			set {
				_X2Axis = value;
				RefreshAxisX2( false );
				}
			}

		private bool _Y2Axis = false;

		public bool Y2Axis {
			get { return _Y2Axis; }
			set {
				_Y2Axis = value;
				RefreshAxisY2( false );
				}
			}

		private bool _XReversed = false;

		public bool XReversed {
			get { return _XReversed; }
			set {
				_XReversed = value;
				RefreshXReverse( false );
				}
			}

		private bool _YReversed = false;

		public bool YReversed {
			get { return _YReversed; }
			set {
				_YReversed = value;
				RefreshYReverse( false );
				}
			}

		/// <summary>
		/// The getter returns the first legend. The setter appends instead of replacing, so each
		/// assignment adds another legend while Legends[0] stays the first one added.
		/// </summary>
		public Visifire.Charts.Legend legende {
			get {
				return Chart2d.Legends[0];
				}
			set {
				Chart2d.Legends.Add( value );
				}
			}

		private bool disposed = false;

		/// <summary>
		/// A second call returns at once. Each static event subscribed in Constructor is removed;
		/// static events otherwise keep referencing this box, and it would go on answering panel
		/// events. Removing through a new delegate instance works because delegates compare by
		/// target and method.
		/// </summary>
		public override void Dispose( ) {
			if ( disposed )
				return;
			base.Dispose( );
			TelvoVio.ChartSeriesBase.ChartLegendChanged -= new TelvoVio.ChartSeriesBase.ChartLegendChangedEventHandler(ChartSeriesBase_ChartLegendChanged);
			TelvoVio.ChartSeriesBase.Opening -= ChartSeriesBase_Opening;
			TelvoVio.ChartAxisXBase.ChartAxisXChanged -= new TelvoVio.ChartAxisXBase.ChartAxisXChangedEventHandler(ChartAxisXBase_ChartAxisXChanged);
			TelvoVio.ChartAxisXBase.Opening -= ChartAxisXBase_Opening;
			TelvoVio.ChartAxisXBase.ChartAxisXReferencePaste -= new TelvoVio.ChartAxisXBase.ChartAxisXReferencePasteEventHandler(ChartAxisXBase_ChartAxisXReferencePaste);
			TelvoVio.ChartAxisXBase.AxisXApply -= ChartAxisXBase_AxisXApply;
			TelvoVio.ChartAxisYBase.ChartAxisYChanged -= new TelvoVio.ChartAxisYBase.ChartAxisYChangedEventHandler(ChartAxisYBase_ChartAxisYChanged);
			TelvoVio.ChartAxisYBase.Opening -= ChartAxisYBase_Opening;
			TelvoVio.ChartAxisYBase.ChartAxisYReferencePaste -= new TelvoVio.ChartAxisYBase.ChartAxisYReferencePasteEventHandler(ChartAxisYBase_ChartAxisYReferencePaste);
			TelvoVio.ChartAxisYBase.AxisYApply -= ChartAxisYBase_AxisYApply;
			TelvoVio.ChartSettingsBase.ChartSettingsChanged -= new TelvoVio.ChartSettingsBase.ChartSettingsChangedEventHandler(ChartSettingsBase_ChartSettingsChanged);
			TelvoVio.ChartSettingsBase.Opening -= ChartSettingsBase_Opening;
			Dye.ToolbarBackgroundChanged -= new Dye.ToolbarBackgroundChangedEventHandler(Dye_ToolbarBackgroundChanged);
			this.SizeChanged -= Chartbox_Resize;
			Box.ActualBoxChanged -= ChartBox_ActualBoxChanged;
			this.Children.Remove(ChartBase);
			Chart2d = null;
			ChartBase = null;
			MainWindow.RemoveToolBar(ChartToolBar);
			ChartToolBar.Dispose();
			ChartToolBar = null;
			disposed = true;
			}

		/// <summary>
		/// Clears the actual box when it is this one, then hides and removes the toolbar before the
		/// base releases the box.
		/// </summary>
		public override void FreeBox( ) {
			if ( Box.ActualBox == this ) {
				Box.ActualBox = null;
				}
			MainWindow.HideToolBar( ChartToolBar );
			MainWindow.RemoveToolBar( ChartToolBar );
			base.FreeBox( );
			}

		/// <summary>
		/// The placeholder picture is shown until RemoveStartImage, with its top-left placed 24
		/// pixels left of and above the centre of the box.
		/// </summary>
		protected virtual void InitStartImage( ) {
			StartImage = new System.Windows.Controls.Image( );
			this.Children.Add( StartImage );
			StartImage.Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "chart_column48.png", UriKind.Absolute));
			System.Windows.Controls.Canvas.SetLeft( StartImage, ActualWidth / 2 - 24 );
			System.Windows.Controls.Canvas.SetTop( StartImage, ActualHeight / 2 - 24 );
			}

		/// <summary>
		/// After the first call the field is null, so further calls do nothing.
		/// </summary>
		public void RemoveStartImage( ) {
			if ( StartImage != null ) {
				this.Children.Remove( StartImage );
				StartImage = null;
				}
			}

		public override void SetAnchor( bool b ) {
			base.SetAnchor( b );
			// The toolbar's anchor status is refreshed only when anchoring, not when releasing.
			if ( b ) {
				ChartToolBar.SetAnchorStatus( );
				}
			}

		protected string _title = "";

		public System.Windows.Window undockWindow = null;

		public ChartBox( ) {
			Constructor( );
			FrameLeft = 20;
			FrameTop = 20;
			}

		public ChartBox( Point pos ) {
			Constructor( );
			FrameLeft = pos.X;
			FrameTop = pos.Y;
			}

		/// <summary>
		/// The parent panel goes to the Box base constructor; the position is set after
		/// Constructor, which sets the frame size.
		/// </summary>
		public ChartBox( Point pos, Panel parent )
			: base( parent ) {
			Constructor( );
			FrameLeft = pos.X;
			FrameTop = pos.Y;
			}

		protected void Constructor( ) {
			// Reads AName once, which takes the next shared number.
			Name = "Chart" + AName.ToString();
			ChartBase = new ChartBase();
			// Chart2d must be set before the later setters, because PrimSeriesType,
			// BackgroundStyle, ShowLegend and the Background line all use the chart.
			Chart2d = ChartBase.chart;
			ChartBase.Children.Remove( ChartBase.chart );
			this.Children.Add(ChartBase);
			Children.Add(TitleLabel);
			boxType = BoxType.Chart;
			FrameWidth = 320;
			FrameHeight = 240;
			minWidth = 100;
			minHeight = 60;
			IsFocusFrameVisible = false;
			Chart2d.Background = TelvoVio.MediaDye.BoxBackgound;
			// When LastChartType equals the default field value the setter does nothing, so the
			// next line draws the chart explicitly in either case.
			PrimSeriesType = ChartBox.LastChartType;
			OnPrimaryChartTypeChanged(null, new ChartSettingChangedEventArgs() { chartType = PrimSeriesType });
			TelvoVio.ChartSeriesBase.ChartLegendChanged += ChartSeriesBase_ChartLegendChanged;
			TelvoVio.ChartSeriesBase.Opening += ChartSeriesBase_Opening;
			TelvoVio.ChartAxisXBase.ChartAxisXChanged += ChartAxisXBase_ChartAxisXChanged;
			TelvoVio.ChartAxisXBase.Opening += ChartAxisXBase_Opening;
			TelvoVio.ChartAxisXBase.ChartAxisXReferencePaste += ChartAxisXBase_ChartAxisXReferencePaste;
			TelvoVio.ChartAxisXBase.AxisXApply += ChartAxisXBase_AxisXApply;
			TelvoVio.ChartAxisYBase.ChartAxisYChanged += ChartAxisYBase_ChartAxisYChanged;
			TelvoVio.ChartAxisYBase.Opening += ChartAxisYBase_Opening;
			TelvoVio.ChartAxisYBase.ChartAxisYReferencePaste += ChartAxisYBase_ChartAxisYReferencePaste;
			TelvoVio.ChartAxisYBase.AxisYApply += ChartAxisYBase_AxisYApply;
			TelvoVio.ChartSettingsBase.ChartSettingsChanged += ChartSettingsBase_ChartSettingsChanged;
			TelvoVio.ChartSettingsBase.Opening += ChartSettingsBase_Opening;
			Dye.ToolbarBackgroundChanged += Dye_ToolbarBackgroundChanged;
			// The Y reference box starts as whatever MathBox is current. Both reference names
			// start as empty 64-element arrays.
			AxisYReferenceBox = MathBox.ActualMathBox;
			AxisYReferenceName = new TChar[NameLen64];
			AxisXReferenceName = new TChar[NameLen64];
			SizeChanged += Chartbox_Resize;
			Box.ActualBoxChanged += ChartBox_ActualBoxChanged;
			ChartToolBar = new ChartToolBox( );
			MainWindow.AddToolBar(ChartToolBar);
			// Applies the Default style to the chart: border thickness 1 on a white background.
			BackgroundStyle = ChartBackgroundStyle.Default;
			referenceNumber = Global.idCounter;
			// A legend is added before ShowLegend changes from false to true, so later alignment
			// code finds Legends[0].
			legende = new Visifire.Charts.Legend( );
			ShowLegend = true;
			seriesColor = new System.Drawing.Color[8];
			SeriesName = new String[8];
			// Filled in place after the setter ran, giving "Series 1" through "Series 8" in the
			// array; SetSeriesNames had already run before these names were written.
			for ( int ss = 0; ss < SeriesName.Length; ss++ ) {
				SeriesName[ss] = "Series " + ( ss + 1 ).ToString( );
				}
			Focusable = false;
			this.Background = new LinearGradientBrush( Color.FromArgb( 0x88, 0xE8, 0xE8, 0xFF ), Color.FromArgb( 0x60, 0x00, 0x66, 0xAA ), 90 );
			InitStartImage( );
			// Watches the chart's PlotArea dependency property, calling PlotAreaChanged on each
			// change.
			var descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(Visifire.Charts.Chart.PlotAreaProperty, typeof(Visifire.Charts.Chart));
			descriptor.AddValueChanged( Chart2d, PlotAreaChanged );
			ChartToolBar.ChartToolBoxButtonClick += ToolBar_ChartToolBoxButtonClick;
			MouseRightButtonDown += ChartBox_MouseRightButtonDown;
			ChartToolBar.Set3DCheckmark(View3d);
			ContextMenu = new CharContextMenu( this );
			}

		private void ChartBox_MouseRightButtonDown( object sender, MouseButtonEventArgs e ) {
			// A right click makes this the actual box and sets the static lock flag before WPF
			// opens the context menu on button release.
			Box.ActualBox = this;
			Box.BoxLock = true;
			}

		protected virtual void ChartBox_ActualBoxChanged( object sender, BoxChangeValueEventArgs e ) {
			// Every ChartBox receives every change and clears its own focus frame. Only the box
			// that became actual, or a null clear, updates ActualCharBox. Selecting a MathBox
			// therefore leaves the panels showing the last chart.
			HasFocus = false;
			IsFocusFrameVisible = false;
			if ( sender == this || sender == null ) {
				ActualCharBox = sender;
				}
			}

		public void PlotAreaChanged( object sender, EventArgs e ) {
			if ( Chart2d.PlotArea != null ) {
				}
			}

		private void Dye_ToolbarBackgroundChanged( object sender, ToolbarChangeEventArgs e ) {
			// Recolours the four static panel brushes. Every live ChartBox is subscribed and
			// repeats the same assignment.
			TelvoVio.ChartAxisYBase.PanelBrush = e.ToolbarBrush;
			TelvoVio.ChartAxisXBase.PanelBrush = e.ToolbarBrush;
			TelvoVio.ChartSettingsBase.PanelBrush = e.ToolbarBrush;
			TelvoVio.ChartSeriesBase.PanelBrush = e.ToolbarBrush;
			}

		protected override void OnZIndexChanged( object sender, EventArgs e ) {
			base.OnZIndexChanged( sender, e );
			if(Chart2d != null ) {
				// Keeps the chart one layer above this box when the box's z-order changes.
				System.Windows.Controls.Panel.SetZIndex( Chart2d, (int)GetValue( Panel.ZIndexProperty ) + 1 );
				}
			}

		protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e ) {
			base.Box_MouseLeftButtonDown( this, e );
			// Handles the click through the base handler, then sets the static handled flag before
			// making this the actual box.
			Box.MouseLeftButtonDownHandled = true;
			SetActualBox( );
			}

		protected virtual void SetActualBox( ) {
			Box.ActualBox = this;
			IsFocusFrameVisible = true;
			MainWindow.ShowToolBar( ChartToolBar );
			}

		public void Chartbox_Resize( object sender, EventArgs e) {
			// Below the minimum frame size nothing is resized, and earlier sizes remain. Otherwise
			// the chart gets the frame size minus Box.MarginsH and Box.MathMarginsV, and ChartBase
			// copies it. The chart sits two layers above the box and ChartBase one above.
			if ( FrameWidth >= minWidth && FrameHeight >= minHeight ) {
				double w = FrameWidth - Box.MarginsH;
				double h = FrameHeight - Box.MathMarginsV;

				if ( Chart2d != null ) {
					Chart2d.Width = w;
					Chart2d.Height = h;
					ChartBase.Width = Chart2d.Width;
					ChartBase.Height = Chart2d.Height;
					System.Windows.Controls.Panel.SetZIndex( Chart2d, (int)( System.Windows.Controls.Panel.GetZIndex( this ) + 2 ) );
					System.Windows.Controls.Panel.SetZIndex( ChartBase, (int)( System.Windows.Controls.Panel.GetZIndex( this ) + 1 ) );
					}
				if ( StartImage != null ) {
					System.Windows.Controls.Canvas.SetLeft( StartImage, ActualWidth / 2 - 16 );
					System.Windows.Controls.Canvas.SetTop( StartImage, ActualHeight / 2 - 16 );
					}
				}
			}

		public string ChartTitle {
			// Returns the last raw name passed to SetTitle: SetTitle("f") gives "f" here, "Chart
			// of f" on the chart and "Chart of {f}" on the label.
			get { return _title; }
			}

		public virtual void SetTitle( string s ) {
			// Clears every existing chart title before adding the new one, so TitleText, font size
			// and colour settings held on the old title object are not carried over.
			Chart2d.Titles.Clear( );
			Chart2d.Titles.Add( new Visifire.Charts.Title( ) { Text = "Chart of " + s } );
			_title = s;
			TitleLabel.Content = "Chart of {" + s + "}";
			}

		protected void BtnAnchor_Click( object sender, RoutedEventArgs e ) {
			// Releasing an anchor moves the box back to the worksheet and adds the parent's
			// offset: a child at 10,10 in a parent at 100,50 ends at 110,60. Otherwise the next
			// box change is awaited; removing before adding keeps one subscription even after
			// repeated clicks.
			if ( ChartToolBar.IsAnchored ) {
				Box b = Parent as Box;
				b.Children.Remove( this );
				FrameLeft = FrameLeft + b.FrameLeft;
				FrameTop = FrameTop + b.FrameTop;
				Worksheet.Children.Add( this );
				ChartToolBar.XBtnAnchor.IsChecked = false;
				ChartToolBar.IsAnchored = false;
				} else {
				Box.ActualBoxChanged -= Anchor_ActualBoxChanged;
				Box.ActualBoxChanged += Anchor_ActualBoxChanged;
				ChartToolBar.XBtnAnchor.FlashTerminated += BtnAnchor_FlashTerminatedEvent;
				ChartToolBar.XBtnAnchor.StartFlash( 10000, 100, 300, true );
				}
			}

		private void Anchor_ActualBoxChanged( object sender, BoxChangeValueEventArgs e ) {
			// A cleared actual box is not a parent, and the wait continues.
			if ( sender == null )
				return;
			if ( sender != Worksheet ) {
				Box b = sender as Box;
				if ( !IsChild( b ) && b != this ) {
					Box parent = Parent as Box;
					parent.Children.Remove( this );
					FrameLeft = FrameLeft - b.FrameLeft;
					FrameTop = FrameTop - b.FrameTop;
					b.Children.Add( this );
					} else {
					MainWindow.StatusText = "Circular reference";
					System.Console.Beep();
					return;
					}
				ChartToolBar.XBtnAnchor.FlashTerminated -= BtnAnchor_FlashTerminatedEvent;
				ChartToolBar.XBtnAnchor.StopFlash( true );
				ChartToolBar.IsAnchored = true;
				}
			Box.ActualBoxChanged -= Anchor_ActualBoxChanged;
			}

		private void BtnAnchor_FlashTerminatedEvent( object sender ) {
			// When flashing ends, the toggle shows the real anchored state and the wait is
			// dropped. The catch unsubscribes too, so the wait ends even if reaching the toolbar
			// throws.
			try {
				ChartToolBar.XBtnAnchor.IsChecked = ChartToolBar.IsAnchored;
				Box.ActualBoxChanged -= Anchor_ActualBoxChanged;
				} catch ( Exception ) {
				Box.ActualBoxChanged -= Anchor_ActualBoxChanged;
				}
			}

		// Undock
		public void Undock_Click( object sender, EventArgs e ) {
			// Toggles: the first click opens an undock window, the next closes it, and its Closed
			// handler clears the field so a later click opens a new one.
			if ( undockWindow == null ) {
				undockWindow = new UndockChartWindow( this );
				undockWindow.Closed += UndockWindow_Closed;
				} else {
				undockWindow.Close();
				}
			}

		public void UndockWindow_Closed( object sender, EventArgs e ) {
			undockWindow = null;
			}

		public void CopyChart( ) {
			System.IO.Stream s = new System.IO.MemoryStream();
			ChartToStream(s);
			// The stream is rewound after PNG encoding because the Bitmap constructor reads from
			// the current position.
			s.Position = 0;
			System.Drawing.Bitmap bm = new System.Drawing.Bitmap(s);
			System.Windows.Forms.Clipboard.SetImage(bm);
			}

		// SaveChart
		public void SaveChart( ) {
			Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
			dialog.DefaultExt = ".png";
			dialog.Filter = "(.png)|*.png";
			// Only a confirmed dialog writes. A failure is shown on the status line, and the file
			// stream is closed on both paths.
			if ( dialog.ShowDialog() == true ) {
				System.IO.FileStream fs = null;
				try {
					fs = new System.IO.FileStream( dialog.FileName, System.IO.FileMode.Create );
					ChartToStream( fs );
					fs.Close( );
					} catch ( Exception e ) {
					MainWindow.StatusText = "Error: " + e.Message;
					if ( fs != null )
						fs.Close( );
					}
				}
			}

		// SaveToStream
		private void ChartToStream( System.IO.Stream stream ) {
			// For rendering, the chart is moved to 0,0 with no layout transform and a fully opaque
			// copy of a solid background. Position, transform and brush are restored after
			// encoding. The bitmap is Width by Height pixels at 96 DPI.
			System.Windows.Controls.Canvas.SetLeft( Chart2d, 0 );
			System.Windows.Controls.Canvas.SetTop( Chart2d, 0 );
			Transform LT = Chart2d.LayoutTransform;
			Chart2d.LayoutTransform = null;
			Brush brush = Chart2d.Background;
			if ( Chart2d.Background is SolidColorBrush ) {
				int color = TelvoVio.MediaDye.BrushToInt(brush as SolidColorBrush);
				// Keeps bits 16-23, 8-15 and 0-7 of the brush integer as red, green and blue with
				// alpha forced to 255: 0x80336699 becomes opaque 0x33, 0x66, 0x99.
				Chart2d.Background = new SolidColorBrush( Color.FromArgb( 255, (byte)( ( color & 0xff0000 ) >> 16 ), (byte)( ( color & 0xff00 ) >> 8 ), (byte)( color & 0xff ) ) );
				}
			Chart2d.UpdateLayout();

			RenderTargetBitmap bmp = new RenderTargetBitmap((int)Chart2d.Width, (int)Chart2d.Height, 96, 96, PixelFormats.Pbgra32 );
			bmp.Render(Chart2d);
			PngBitmapEncoder pngImage = new PngBitmapEncoder();
			pngImage.Frames.Add(BitmapFrame.Create(bmp));
			pngImage.Save(stream);
			Chart2d.LayoutTransform = LT;
			System.Windows.Controls.Canvas.SetLeft( Chart2d, MarginLeft );
			System.Windows.Controls.Canvas.SetTop( Chart2d, MathMarginTop );
			Chart2d.Background = brush;
			Chart2d.UpdateLayout();
			}

////////////////////////////////////// reference y //////////////////////////////////////////////////
		public void ChartYReference( ChartBox cb ) {
			// Arms the pick: the next ClickedBoxChanged decides, unless the flash ends first and
			// XBtnRefY_FlashTerminated drops the wait.
			Box.ClickedBoxChanged += ChartYRef_ClickedBoxChanged;
			ChartToolBar.XBtnRefY.FlashTerminated += XBtnRefY_FlashTerminated;
			ChartToolBar.XBtnRefY.StartFlash( 10000, 100, 300, true );
			}

		private void ChartYRef_ClickedBoxChanged( object sender, BoxChangeValueEventArgs e ) {
			// Any clicked-box change ends the pick, hit or miss. Only a MathBox with a selected
			// name sets the new reference array, its box and the chart title, which SetTitle
			// replaces with "Chart of" plus the name. This box becomes the actual box again
			// afterwards.
			if ( Box.ClickedBox is MathBox ) {
				MathBox mb = Box.ClickedBox as MathBox;
				TChar[] selName = new TChar[NameLen64];
				if ( mb.textGrid.GetSelectedName( ref selName ) ) {
					AxisYReferenceName = selName;
					AxisYReferenceBox = mb;
					SetTitle( Tools.TxToUnicode( selName ) );
					// An open Y axis panel shows the new reference, so its next change keeps it.
					SyncAxisYPanel( );
					}
				}
			ChartToolBar.XBtnRefY.StopFlash( false );
			Box.ClickedBoxChanged -= ChartYRef_ClickedBoxChanged;
			ChartToolBar.XBtnRefY.FlashTerminated -= XBtnRefY_FlashTerminated;
			Box.ActualBox = this;
			}

		private void XBtnRefY_FlashTerminated( object sender ) {
			Box.ClickedBoxChanged -= ChartYRef_ClickedBoxChanged;
			ChartToolBar.XBtnRefY.FlashTerminated -= XBtnRefY_FlashTerminated;
			}

////////////////////////////////////// reference x //////////////////////////////////////////////////
		public static void xChartXReference( ChartBox cb ) {
			// Unlike ChartXReference, this takes the current MathBox selection at once without
			// waiting, and leaves the title and panel unchanged.
			MathBox mb = MathBox.ActualMathBox;
			if ( mb != null ) {
				TChar[] selName = new TChar[NameLen64];
				if ( mb.textGrid.GetSelectedName( ref selName ) ) {
					cb.AxisXReferenceName = selName;
					cb.AxisXReferenceBox = mb;
					}
				}
			}

		public void ChartXReference( ChartBox cb ) {
			Box.ClickedBoxChanged += ChartXRef_ClickedBoxChanged;
			ChartToolBar.XBtnRefX.FlashTerminated += XBtnRefX_FlashTerminated;
			ChartToolBar.XBtnRefX.StartFlash( 10000, 100, 300, true );
			}

		private void ChartXRef_ClickedBoxChanged( object sender, BoxChangeValueEventArgs e ) {
			// Like the Y pick, but the picked name becomes the X axis title instead of the chart
			// title.
			if ( Box.ClickedBox is MathBox ) {
				MathBox mb = Box.ClickedBox as MathBox;
				TChar[] selName = new TChar[NameLen64];
				if ( mb.textGrid.GetSelectedName( ref selName ) ) {
					AxisXReferenceName = selName;
					AxisXReferenceBox = mb;
					AxisXTitle = Tools.TxToUnicode(selName);
					SyncAxisXPanel( );
					}
				}
			ChartToolBar.XBtnRefX.StopFlash( false );
			Box.ClickedBoxChanged -= ChartXRef_ClickedBoxChanged;
			ChartToolBar.XBtnRefX.FlashTerminated -= XBtnRefX_FlashTerminated;
			Box.ActualBox = this;
			}

		private void XBtnRefX_FlashTerminated( object sender ) {
			Box.ClickedBoxChanged -= ChartXRef_ClickedBoxChanged;
			ChartToolBar.XBtnRefX.FlashTerminated -= XBtnRefX_FlashTerminated;
			}

		protected void ToolBar_ChartToolBoxButtonClick(object sender, RoutedEventArgs e)
			{
			// Buttons are identified by control Name across four control types; any other sender
			// leaves the tag empty, so no case matches and only the background mark below is
			// refreshed.
			String tag = "";
			if ( sender is RedRibbonButton )
				tag = ( sender as RedRibbonButton ).Name;
			else if ( sender is RedRibbonToggleButton )
				tag = ( sender as RedRibbonToggleButton ).Name;
			else if ( sender is TelvoVio.XToggleButton )
				tag = ( sender as TelvoVio.XToggleButton ).Name;
			else if ( sender is System.Windows.Controls.Ribbon.RibbonMenuItem )
				tag = ( sender as System.Windows.Controls.Ribbon.RibbonMenuItem ).Name;
			switch ( tag ) {
				case "BtnClose": {
					FreeBox();
					MainWindow.RemoveToolBar(ChartToolBar);
					break;
					}
				case "BtnSendToBack": {
					Box.SendToBack(this);
					break;
					}
				case "BtnBringToFront": {
					Box.BringToFront(this);
					break;
					}
				case "BtnUndock": {
					Undock_Click(sender, e);
					break;
					}
				case "BtnSave": {
					SaveChart();
					break;
					}
				case "BtnPrint": {
					Chart2d.Print();
					break;
					}
				case "BtnCopy": {
					CopyChart();
					break;
					}
				// Type buttons go through PrimSeriesType, so clicking the current type does
				// nothing and any other one redraws and becomes LastChartType.
				case "BtnLines": {
					PrimSeriesType = DisplayChart.ChartType.FastLine;
					break;
					}
				case "BtnColumns": {
					PrimSeriesType = DisplayChart.ChartType.Column;
					break;
					}
				case "BtnArea": {
					PrimSeriesType = DisplayChart.ChartType.Area;
					break;
					}
				case "BtnPie": {
					PrimSeriesType = DisplayChart.ChartType.Pie;
					break;
					}
				case "BtnSeries": {
					MainWindow.OpenChartTypeDialog( this );
					Box.BringToFront( MainWindow.ChartTypeDockPanel );
					break;
					}
				case "BtnSettings": {
					// A non-null panel is added to the main content grid, coloured and filled from
					// this box; in every case the static panel is brought to front.
					System.Windows.Controls.Panel panel = TelvoVio.ChartSettingsBase.OpenChartSettingsDialog((Object)this);
					if ( panel != null ) {
						Global.window.ContentGrid.Children.Add( panel );
						TelvoVio.ChartSettingsBase.PanelBrush = Dye.ToolbarBackColor;
						SyncSettingsPanel();
						}
					Box.BringToFront( TelvoVio.ChartSettingsBase.ChartSettingDockPanel );
					break;
					}
				case "BtnSettingsX": {
					System.Windows.Controls.Panel panel = TelvoVio.ChartAxisXBase.OpenChartAxisXDialog((Object)this);
					if ( panel != null ) {
						Global.window.ContentGrid.Children.Add( panel );
						TelvoVio.ChartAxisXBase.PanelBrush = Dye.ToolbarBackColor;
						SyncAxisXPanel();
						}
					Box.BringToFront( TelvoVio.ChartAxisXBase.ChartAxisXPanel );
					break;
					}
				case "BtnSettingsY": {
					System.Windows.Controls.Panel panel = TelvoVio.ChartAxisYBase.OpenChartAxisYDialog((Object)this);
					if ( panel != null ) {
						Global.window.ContentGrid.Children.Add( panel );
						TelvoVio.ChartAxisYBase.PanelBrush = Dye.ToolbarBackColor;
						SyncAxisYPanel();
						}
					Box.BringToFront( TelvoVio.ChartAxisYBase.ChartAxisYPanel );
					break;
					}
				case "BtnLegendSettings": {
					System.Windows.Controls.Panel panel = TelvoVio.ChartSeriesBase.OpenChartSeriesDialog((Object)this);
					if ( panel != null ) {
						TelvoVio.ChartSeriesBase.PanelBrush = Dye.ToolbarBackColor;
						Global.window.ContentGrid.Children.Add( panel );
						SyncLegendPanel();
						}
					Box.BringToFront( TelvoVio.ChartSeriesBase.ChartSeriesDockPanel );
					break;
					}
				case "BtnAnchor": {
					BtnAnchor_Click( sender, e );
					break;
					}
				case "BtnReferenceY": {
					ChartYReference( this );
					break;
					}
				case "BtnReferenceX": {
					ChartXReference( this );
					break;
					}
				case "BtnShowLegend": {
					// Each toggle is followed by SyncSettingsPanel so the open settings panel and
					// the toolbar checks show the new state.
					ShowLegend = ! ShowLegend;
					SyncSettingsPanel();
					break;
					}
				case "BtnShowAxis": {
					AxisEnabled = ! AxisEnabled;
					SyncSettingsPanel( );
					break;
					}
				case "BtnShowGrid": {
					GridEnabled = ! GridEnabled;
					SyncSettingsPanel( );
					break;
					}
				case "BtnShowLabels": {
					LabelEnabled = ! LabelEnabled;
					SyncSettingsPanel( );
					break;
					}
				case "BtnShow3d": {
					View3d = ! View3d;
					SyncSettingsPanel( );
					break;
					}
				case "ItemBackgroundFlat": {
					BackgroundStyle = ChartBackgroundStyle.Flat;
					break;
					}
				case "ItemBackgroundSingleBorder": {
					BackgroundStyle = ChartBackgroundStyle.SingleBorder;
					break;
					}
				case "ItemBackgroundColor": {
					BackgroundStyle = ChartBackgroundStyle.Color;
					break;
					}
				case "ItemBackgroundDefault": {
					BackgroundStyle = ChartBackgroundStyle.Default;
					break;
					}
				}
			ChartToolBar?.SetBGCheckMark( BackgroundStyle.ToString( ) );
			}

		public void SetBackGround( ) {
			// Flat is border 0 and transparent, SingleBorder 1 and transparent, Default 1 and
			// white, Color 1 and RGB 242,242,255. The fields are written directly because the
			// BorderThickness and BackgroundColor setters would reset the style to Default.
			switch ( BackgroundStyle ) {
				case ChartBackgroundStyle.Flat: {
					_BorderThickness = 0;
					_BackgroundColor = Colors.Transparent;
					break;
					}
				case ChartBackgroundStyle.SingleBorder: {
					_BorderThickness = 1;
					_BackgroundColor = Colors.Transparent;
					break;
					}
				case ChartBackgroundStyle.Default: {
					_BorderThickness = 1;
					_BackgroundColor = Colors.White;
					break;
					}
				case ChartBackgroundStyle.Color: {
					_BorderThickness = 1;
					_BackgroundColor = Color.FromRgb( 242, 242, 255 );
					break;
					}
				}
			Chart2d.BorderThickness = new Thickness( _BorderThickness );
			Chart2d.Background = new SolidColorBrush( _BackgroundColor );
			SyncLegendPanel( );
			SyncSettingsPanel( );
			}

		public void RefreshXSteps( ) {
			try {
				if ( double.IsNaN( _XInterval ) ) {
					} else {
					}
				} catch ( Exception e ) {
				// The custom format "#:" prints the number followed by a colon, so the status
				// reads "3008:" and then the exception message; the other Refresh methods follow
				// the same pattern with their own numbers.
				MainWindow.StatusText = ( 3008 ).ToString( "#:" ) + e.Message;
				}
			}

		public void RefreshYSteps( ) {
			try {
				if ( double.IsNaN( _YInterval ) ) {
					} else {
					}
				} catch ( Exception e ) {
				MainWindow.StatusText = ( 3009 ).ToString( "#:" ) + e.Message;
				}
			}

		public void RefreshXReverse( bool force ) {
			if ( trueData | force ) {
				try {
					} catch ( Exception e ) {
					MainWindow.StatusText = ( 3001 ).ToString( "#:" ) + e.Message;
					System.Console.Beep( );
					}
				}
			}

		public void RefreshYReverse( bool force ) {
			if ( trueData | force ) {
				try {
					} catch ( Exception e ) {
					MainWindow.StatusText = ( 3010 ).ToString( "#:" ) + e.Message;
					System.Console.Beep( );
					}
				}
			}

		public void RefreshAxisX2( bool force ) {
			if ( trueData | force ) {
				try {
					if ( _X2Axis ) {
					} else {
					}
					} catch ( Exception e ) {
					MainWindow.StatusText = ( 3006 ).ToString( "#:" ) + e.Message;
					}
				}
			}

		public void RefreshAxisY2( bool force ) {
			if ( trueData | force ) {
				try {
					if ( _Y2Axis ) {
						} else {
						}
					} catch ( Exception e ) {
					MainWindow.StatusText = ( 3007 ).ToString( "#:" ) + e.Message;
					}
				}
			}

		public void RefreshYAxisLogaithmic( bool force ) {
			try {
				if (trueData | force) {
					}
				} catch ( Exception e ) {
				MainWindow.StatusText = ( 3012 ).ToString( "#:" ) + e.Message;
				System.Console.Beep( );
				}
			}

		public void RefreshMinXValue( bool force ) {
			try {
				} catch ( Exception e ) {
				MainWindow.StatusText = ( 3013 ).ToString( "#:" ) + e.Message;
				System.Console.Beep( );
				}
			}

		public void RefreshSeriesColors( ) {
			try {
				int i = 0;
				while ( i < Math.Min( Chart2d.Series.Count, seriesColor.Length ) ) {
					i++;
					}
				} catch ( Exception ) {
				}

			}

		public void RefreshSeriesNames( ) {
			try {
				int i = 0;
				while ( i < Math.Min( Chart2d.Series.Count, SeriesName.Length ) ) {
					i++;
					}
				} catch ( Exception ) {
				}
			}

		public void SetAnchor( ) {
			// Runs the anchor toggle as a toolbar click would; BtnAnchor_Click does not read its
			// sender or event arguments, so nulls are fine.
			BtnAnchor_Click( null, null );
			}
		}

	}
