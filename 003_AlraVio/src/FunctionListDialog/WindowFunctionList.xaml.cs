/*
 * Drives an accordion of collapsible sections in the function list window, where each section is a
 * panel with a pair of open and closed header images and a boolean flag recording whether it is
 * expanded. A click on a header TextBlock or Image reaches Accordeon_MouseLeftButtonDown, which
 * reads the sender's string Tag, picks the matching section and inverts its current on-screen
 * visibility. Each section setter passes the new state to SetPanelVisibility to update the three
 * controls, then writes it into that section's flag. InitPanelVisibility works the other way,
 * pushing every stored flag back onto the controls, so it needs the XAML elements to exist first.
 * Hover handlers switch the window cursor to a hand while the pointer is over a header.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FunctionListDialog
{
    /// <summary>
    /// Interaction logic for WindowFunctionList.xaml
    /// </summary>
    public partial class WindowFunctions : Window
    {
        #region Methods

        /// <summary>
        /// Each section setter takes the same two steps: it updates the panel and its two header
        /// images through SetPanelVisibility, then stores the value in the section's flag so
        /// InitPanelVisibility can restore it later. For example, passing false collapses
        /// StackPanelArithmetic and ImageArithmeticOpen, shows ImageArithmeticClosed and leaves
        /// ArithmeicPanelVisibility false.
        /// </summary>
        private void SetArithmeicPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelArithmetic, ImageArithmeticOpen, ImageArithmeticClosed, value);
            // The flag is written after the controls. If SetPanelVisibility throws, for instance
            // on a control that is still null, the stored flag keeps its previous value.
            ArithmeicPanelVisibility = value;
        }

        /// <summary>
        /// The array subsections (basics, columns, rows, sorting, operators) have their own setters
        /// and flags. Toggling this outer section leaves their stored states unchanged.
        /// </summary>
        private void SetArrayPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelArrays, ImageArrayOpen, ImageArrayClosed, value);
            ArrayPanelVisibility = value;
        }

        private void SetArrayBasicsVisibility(bool value)
        {
            SetPanelVisibility(PanelArrayBasics, ImageArrayBasicsOpen, ImageArrayBasicsClosed, value);
            ArrayBasicsVisibility = value;
        }

        private void SetArrayColumnsPanelVisibility(bool value)
        {
            SetPanelVisibility(PanelArrayColumns, ImageArrayColumnsOpen, ImageArrayColumnsClosed, value);
            ArrayColumnsPanelVisibility = value;
        }

        private void SetArrayRowsPanelVisibility(bool value)
        {
            SetPanelVisibility(PanelArrayRows, ImageArrayRowsOpen, ImageArrayRowsClosed, value);
            ArrayRowsPanelVisibility = value;
        }

        private void SetArraySortingPanelVisibility(bool value)
        {
            SetPanelVisibility(PanelArraySorting, ImageArraySortingOpen, ImageArraySortingClosed, value);
            ArraySortingPanelVisibility = value;
        }

        /// <summary>
        /// The image pair here is named ImageArrayOperators while the panel is
        /// PanelDataArrayOperators. The click tag for this section is "ArrayOperators", so all
        /// three names must be kept in step when renaming.
        /// </summary>
        private void SetDataArrayOperatorsVisibility(bool value)
        {
            SetPanelVisibility(PanelDataArrayOperators, ImageArrayOperatorsOpen, ImageArrayOperatorsClosed, value);
            DataArrayOperatorsVisibility = value;
        }

        private void SetBesselPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelBessel, ImageBesselOpen, ImageBesselClosed, value);
            BesselPanelVisibility = value;
        }

        private void SetBitPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelBitManipulation, ImageBitManipulationOpen, ImageBitManipulationClosed, value);
            BitPanelVisibility = value;
        }

        private void SetComplexPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelComplex, ImageComplexOpen, ImageComplexClosed, value);
            ComplexPanelVisibility = value;
        }

        private void SetConversionPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelConversion, ImageConversionOpen, ImageConversionClosed, value);
            ConversionPanelVisibility = value;
        }

        private void SetDistributionPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelDistribution, ImageDistributionOpen, ImageDistributionClosed, value);
            DistributionPanelVisibility = value;
        }

        private void SetDrawingPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelDrawing, ImageDrawingOpen, ImageDrawingClosed, value);
            DrawingPanelVisibility = value;
        }

        private void SetDataSetPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelDataSets, ImageDataSetsOpen, ImageDataSetsClosed, value);
            DataSetPanelVisibility = value;
        }

        private void SetElectricPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelElectric, ImageElectricOpen, ImageElectricClosed, value);
            ElectricPanelVisibility = value;
        }

        private void SetFinancePanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelFinance, ImageFinanceOpen, ImageFinanceClosed, value);
            FinancePanelVisibility = value;
        }

        private void SetGeneratePanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelGenerate, ImageGenerateOpen, ImageGenerateClosed, value);
            GeneratePanelVisibility = value;
        }

        private void SetHyperbolicPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelHyperbolic, ImageHyperbolicOpen, ImageHyperbolicClosed, value);
            HyperbolicPanelVisibility = value;
        }

        private void SetLogarithmicPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelLogarithm, ImageLogarithmOpen, ImageLogarithmClosed, value);
            LogarithmicPanelVisibility = value;
        }

        private void SetMatrixPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelMatrix, ImageMatrixOpen, ImageMatrixClosed, value);
            MatrixPanelVisibility = value;
        }

        private void SetSpecialPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelSpecial, ImageSpecialOpen, ImageSpecialClosed, value);
            SpecialPanelVisibility = value;
        }

        private void SetTonePanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelTone, ImageToneOpen, ImageToneClosed, value);
            TonePanelVisibility = value;
        }

        private void SetStatisticsPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelStatistics, ImageStatisticsOpen, ImageStatisticsClosed, value);
            StatisticsPanelVisibility = value;
        }

        private void SetTrigonometryPanelVisibility(bool value)
        {          
            TrigonometryPanelVisibility = value;
        }

        private void SetTrigonometricPanelVisibility(bool value)
        {
            SetPanelVisibility(PanelTrigonometric, ImageTrigonometricOpen, ImageTrigonometricClosed, value);
            TrigonometricPanelVisibility = value;
        }

        /// <summary>
        /// The geometric section and its two subsections, geo functions and geo classes, are
        /// toggled independently. Each keeps its own flag, and each has its own tag in the click
        /// handler.
        /// </summary>
        private void SetGeometricPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelGeometric, ImageGeometricOpen, ImageGeometricClosed, value);
            GeometricPanelVisibility = value;
        }


        private void SetGeoFunctionsPanelVisibility(bool value)
        {
            SetPanelVisibility(PanelGeoFunctions, ImageGeoFunctionsOpen, ImageGeoFunctionsClosed, value);
            GeoFunctionsPanelVisibility = value;
        }

        private void SetGeoClassesPanelVisibility(bool value)
        {
            SetPanelVisibility(PanelGeoClasses, ImageGeoClassesOpen, ImageGeoClassesClosed, value);
            GeoClassesPanelVisibility = value;
        }


        private void SetApiPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelApi, ImageApiOpen, ImageApiClosed, value);
            ApiPanelVisibility = value;
        }

        /// <summary>
        /// The tag for this section is "ElectroClass", while its flag is named
        /// ClassElectroPanelVisibility. The word order differs between the two names.
        /// </summary>
        private void SetClassElectroPanelVisibility(bool value)
        {
            SetPanelVisibility(StackPanelElectroClass, ImageElectroClassOpen, ImageElectroClassClosed, value);
            ClassElectroPanelVisibility = value;
        }

        /// <summary>
        /// Keeps the two header images mutually exclusive: exactly one of iopen and iclose is
        /// visible, and iopen always matches the panel. Collapsed is used rather than Hidden, so a
        /// closed section takes no layout space and the sections below it move up. A null argument
        /// throws a NullReferenceException, and any controls after it in the method body are left
        /// unchanged.
        /// </summary>
        public void SetPanelVisibility(Panel panel, Image iopen, Image iclose, bool value)
        {
            panel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            iopen.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            iclose.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Replays each stored flag onto its controls, so the window shows every section in its
        /// last recorded state. It must run after InitializeComponent has created the named
        /// elements, or SetPanelVisibility meets null controls. Each setter writes back the same
        /// value it was given, so calling this more than once gives the same result. The sections
        /// do not depend on each other's state, so the order of these calls does not affect the
        /// outcome.
        /// </summary>
        public void InitPanelVisibility()
        {
            SetArithmeicPanelVisibility(ArithmeicPanelVisibility);
            SetBitPanelVisibility(BitPanelVisibility);
            SetComplexPanelVisibility(ComplexPanelVisibility);
            SetConversionPanelVisibility(ConversionPanelVisibility);
            SetArrayPanelVisibility(ArrayPanelVisibility);
            SetArrayBasicsVisibility(ArrayBasicsVisibility);
            SetArrayColumnsPanelVisibility(ArrayColumnsPanelVisibility);
            SetArraySortingPanelVisibility(ArraySortingPanelVisibility);
            SetArrayRowsPanelVisibility(ArrayRowsPanelVisibility);
            SetBesselPanelVisibility(BesselPanelVisibility);
            SetDataArrayOperatorsVisibility(DataArrayOperatorsVisibility);
            SetDataSetPanelVisibility(DataSetPanelVisibility);
            SetDistributionPanelVisibility(DistributionPanelVisibility);
            SetDrawingPanelVisibility(DrawingPanelVisibility);
            SetElectricPanelVisibility(ElectricPanelVisibility);
            SetFinancePanelVisibility(FinancePanelVisibility);
            SetGeneratePanelVisibility(GeneratePanelVisibility);
            SetHyperbolicPanelVisibility(HyperbolicPanelVisibility);
            SetLogarithmicPanelVisibility(LogarithmicPanelVisibility);
            SetMatrixPanelVisibility(MatrixPanelVisibility);
            SetSpecialPanelVisibility(SpecialPanelVisibility);
            SetTonePanelVisibility(TonePanelVisibility);
            SetStatisticsPanelVisibility(StatisticsPanelVisibility);
            SetTrigonometryPanelVisibility(TrigonometryPanelVisibility);
            SetTrigonometricPanelVisibility(TrigonometricPanelVisibility);
            SetApiPanelVisibility(ApiPanelVisibility);
            SetGeometricPanelVisibility(GeometricPanelVisibility);
            SetGeoFunctionsPanelVisibility(GeoFunctionsPanelVisibility);
            SetGeoClassesPanelVisibility(GeoClassesPanelVisibility);
            SetClassElectroPanelVisibility(ClassElectroPanelVisibility);
        }

        /// <summary>
        /// A header can be either a TextBlock or an Image, and both carry the section key in Tag. A
        /// non-string Tag yields null through the as cast. Any other sender type leaves the empty
        /// string. Neither value matches a case, so such a click is ignored.
        /// </summary>
        private void Accordeon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var tag = "";
            if (sender is TextBlock textBlock)
            {
                tag = textBlock.Tag as string;
            }
            if (sender is Image image)
            {
                tag = image.Tag as string;

            }
            // The new state is the inverse of IsVisible. IsVisible reflects what WPF actually
            // renders, so it is false while an ancestor is collapsed or the window is not shown,
            // whatever the stored flag says. For example, tag "Matrix" with StackPanelMatrix on
            // screen gives IsVisible true, so SetMatrixPanelVisibility(false) collapses the panel,
            // swaps to ImageMatrixClosed and stores false.
            switch (tag)
            {
                case "Arithmetic":
                    SetArithmeicPanelVisibility(!this.StackPanelArithmetic.IsVisible);
                    break;
                case "Trigonometric":
                    SetTrigonometricPanelVisibility(!this.PanelTrigonometric.IsVisible);
                    break;
                case "Hyperbolic":
                    SetHyperbolicPanelVisibility(!this.StackPanelHyperbolic.IsVisible);
                    break;
                // The "Scientific" tag toggles the logarithm section (StackPanelLogarithm), so the
                // tag text and the panel name differ here.
                case "Scientific":
                    SetLogarithmicPanelVisibility(!this.StackPanelLogarithm.IsVisible);
                    break;
                case "Conversion":
                    SetConversionPanelVisibility(!this.StackPanelConversion.IsVisible);
                    break;
                case "BitManipulation":
                    SetBitPanelVisibility(!this.StackPanelBitManipulation.IsVisible);
                    break;
                // The "Fields" tag toggles the outer arrays section, StackPanelArrays. Its
                // subsections follow with tags that match their panel names.
                case "Fields":
                    SetArrayPanelVisibility(!this.StackPanelArrays.IsVisible);
                    break;
                // Each array subsection tag toggles only its own panel. It reads that panel's
                // IsVisible, not the outer arrays panel's.
                case "ArrayBasics":
                    SetArrayBasicsVisibility(!this.PanelArrayBasics.IsVisible);
                    break;
                case "ArrayColumns":
                    SetArrayColumnsPanelVisibility(!this.PanelArrayColumns.IsVisible);
                    break;
                case "ArraySorting":
                    SetArraySortingPanelVisibility(!this.PanelArraySorting.IsVisible);
                    break;
                case "ArrayRows":
                    SetArrayRowsPanelVisibility(!this.PanelArrayRows.IsVisible);
                    break;
                case "ArrayOperators":
                    SetDataArrayOperatorsVisibility(!this.PanelDataArrayOperators.IsVisible);
                    break;
                case "Drawing":
                    SetDrawingPanelVisibility(!this.StackPanelDrawing.IsVisible);
                    break;
                case "Generate":
                    SetGeneratePanelVisibility(!this.StackPanelGenerate.IsVisible);
                    break;
                case "DataSets":
                    SetDataSetPanelVisibility(!this.StackPanelDataSets.IsVisible);
                    break;
                case "Matrix":
                    SetMatrixPanelVisibility(!this.StackPanelMatrix.IsVisible);
                    break;
                case "Complex":
                    SetComplexPanelVisibility(!this.StackPanelComplex.IsVisible);
                    break;
                case "Bessel":
                    SetBesselPanelVisibility(!this.StackPanelBessel.IsVisible);
                    break;
                case "Special":
                    SetSpecialPanelVisibility(!this.StackPanelSpecial.IsVisible);
                    break;
                case "Tone":
                    SetTonePanelVisibility(!this.StackPanelTone.IsVisible);
                    break;
                case "Distribution":
                    SetDistributionPanelVisibility(!this.StackPanelDistribution.IsVisible);
                    break;
                case "Statistics":
                    SetStatisticsPanelVisibility(!this.StackPanelStatistics.IsVisible);
                    break;
                case "Electric":
                    SetElectricPanelVisibility(!this.StackPanelElectric.IsVisible);
                    break;
                case "Finance":
                    SetFinancePanelVisibility(!this.StackPanelFinance.IsVisible);
                    break;
                // The switch has no default branch, so an unknown tag does nothing. A new section
                // needs a case here, a setter with its flag, and a call in InitPanelVisibility.
                case "Api":
                    SetApiPanelVisibility(!this.StackPanelApi.IsVisible);
                    break;
                case "Geometric":
                    SetGeometricPanelVisibility(!this.StackPanelGeometric.IsVisible);
                    break;
                // The geo subsection tags toggle PanelGeoFunctions and PanelGeoClasses on their
                // own. The "Geometric" case above handles the outer StackPanelGeometric.
                case "GeoFunctions":
                    SetGeoFunctionsPanelVisibility(!this.PanelGeoFunctions.IsVisible);
                    break;
                case "GeoClasses":
                    SetGeoClassesPanelVisibility(!this.PanelGeoClasses.IsVisible);
                    break;
                case "ElectroClass":
                    SetClassElectroPanelVisibility(!this.StackPanelElectroClass.IsVisible);
                    break;

            }
        }


        /// <summary>
        /// The cursor is set on the whole window rather than on the sender. The hand still appears
        /// only over a header, because the matching MouseLeave handler clears it as the pointer
        /// leaves.
        /// </summary>
        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            // Null removes the window's cursor override, so WPF falls back to its default cursor
            // handling instead of forcing a fixed arrow.
            this.Cursor = null;
        }

        private void BtnPlot_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
