/*
 * Keeps state shared by every function list window, since each member shown is static. It holds a
 * settable default height, a collection and a string-keyed dictionary of RedXToolTip objects, and
 * one false-initialised flag per panel.
 */
namespace FunctionListDialog
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Automation.Peers;
  using System.Windows.Automation.Provider;
  using System.Windows.Controls.Ribbon;

  using WPF.Controls;


  /// <summary>
  /// Interaction logic for WindowFunctions.xaml
  /// </summary>
  public partial class WindowFunctions : Window
  {
    /// <summary>
    /// Public and static, so a value set anywhere applies to every window that reads it later.
    /// </summary>
    public static double DefaultHeight { get; set; } = 360;
    static Collection<RedXToolTip> TipList { get; set; } = new Collection<RedXToolTip>();
    /// <summary>
    /// As with any Dictionary, Add throws on a key already present, while the indexer overwrites.
    /// </summary>
    static Dictionary<string, RedXToolTip> Dict { get; set; } = new Dictionary<string, RedXToolTip>();

    #region attribute
    static bool ArithmeicPanelVisibility = false;
    static bool ArrayPanelVisibility = false;
    static bool ArrayBasicsVisibility = false;
    static bool DataArrayOperatorsVisibility = false;
    static bool BesselPanelVisibility = false;
    static bool BitPanelVisibility = false;
    static bool ComplexPanelVisibility = false;
    /// <summary>
    /// The only flag declared as an auto-property rather than a field; it still starts false and is
    /// shared.
    /// </summary>
    static bool ConversionPanelVisibility { get; set; } = false;
    static bool DistributionPanelVisibility = false;
    static bool DrawingPanelVisibility = false;
    static bool DataSetPanelVisibility = false;
    static bool ElectricPanelVisibility = false;
    static bool FinancePanelVisibility = false;
    static bool GeneratePanelVisibility = false;
    static bool HyperbolicPanelVisibility = false;
    static bool LogarithmicPanelVisibility = false;
    static bool MatrixPanelVisibility = false;
    static bool TrigonometryPanelVisibility = false;
    static bool TrigonometricPanelVisibility = false;
    static bool GeometricPanelVisibility = false;
    static bool GeoFunctionsPanelVisibility = false;
    static bool GeoClassesPanelVisibility = false;
    static bool ApiPanelVisibility = false;
    static bool ClassElectroPanelVisibility = false;
    #endregion attribute
  }
}
