/*
 * Attaches event handlers to the named elements of the window's XAML layout as soon as the window
 * finishes initializing. OnInitialized runs the base initialization and then ConnectLayoutEvents,
 * which subscribes the title text block, the scroll viewer and main stack panel, the accordion
 * header text blocks, six comparison buttons and a long list of function elements to shared
 * handlers. Many elements share one handler, so those handlers have to tell the elements apart
 * from the event sender or arguments. Subscriptions are made with +=, so each call to
 * ConnectLayoutEvents adds one more subscription per element; here it is called only from
 * OnInitialized.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using WPF.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Ribbon;

namespace FunctionListDialog
{
    /// <summary>
    /// Interaction logic for WindowFunctions.xaml
    /// </summary>
    public partial class WindowFunctions : Window
    {
        // The named elements are declared by WindowFunctions.xaml; the XAML compiler generates their
        // fields. None of the Menu elements is in the Loaded list in ConnectLayoutEvents. Any setup
        // they need has to happen elsewhere. None of the plain MenuItem elements receives
        // ButtonFunction_Loaded: in ConnectLayoutEvents only XMenuItem and RedButton entries are
        // listed for that handler. The option check boxes and radio buttons get no handlers in
        // ConnectLayoutEvents; any code that reads them has to query their state itself. The three
        // plain Buttons (ButtonFunctionAnd, ButtonFunctionOr, ButtonFunctionXor) are not wired to any
        // handler in ConnectLayoutEvents either.

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // This runs during initialization, before the window is shown, so the Loaded
            // subscriptions made below are in place before any of these elements raises its first
            // Loaded event.
            ConnectLayoutEvents();
        }

        private void ConnectLayoutEvents()
        {
            // Only TextBlockTitle is tested, as a sign that the XAML fields have been connected;
            // when it is null the method returns before touching any other named field, and no
            // handler at all is attached.
            if (TextBlockTitle == null)
                return;

            TextBlockTitle.MouseLeftButtonDown += TextBlockTitle_MouseLeftButtonDown;
            // The same handler serves both elements; if one contains the other, a single wheel
            // turn reaches the handler once for each element unless the handler marks the event as
            // handled.
            Scroller.PreviewMouseWheel += WindowFunctions_PreviewMouseWheel;
            MainStackPanel.PreviewMouseWheel += WindowFunctions_PreviewMouseWheel;

            // Twenty-nine header text blocks share one handler, so the clicked header can only be
            // identified from the event sender.
            TextBlock[] accordeonHeaders =
            {
                TBApi, TBFields, TBArrayBasics, TBArrayColumns, TBArrayRows, TBArraySorting, TBOperatorsOperators,
                TBArithmetic, TBBessel, TBBitManipulation, TBComplex, TBConversion, TBDrawing, TBDistribution, TBElectric,
                TBElectroClass, TBFinance, TBGenerate, TBGeometric, TBGeoFunctions, TBGeoClasses, TBHyperbolic,
                TBLogarithm, TBMatrix, TBDataSets, TBSpecial, TBStatistics, TBTone, TBTrigonometric
            };
            // MouseDown is raised for every mouse button, not only the left one, so right and
            // middle clicks on a header also reach this handler unless it checks which button was
            // pressed.
            foreach (TextBlock header in accordeonHeaders)
                header.MouseDown += Accordeon_MouseLeftButtonDown;

            // These six comparison buttons are also listed in functionElements below, so each one
            // ends up with both a right-button-up subscription and a Loaded subscription.
            RedButton[] helpButtons =
            {
                ButtonFunctionFieldLess, ButtonFunctionFieldGreater, ButtonFunctionFieldLessEqual,
                ButtonFunctionFieldGreaterEqual, ButtonFunctionFieldEqual, ButtonFunctionFieldNotEqual
            };
            // MouseRightButtonUp fires when the right button is released over the button, which
            // keeps this help action separate from the left-click use of the same buttons.
            foreach (RedButton button in helpButtons)
                button.MouseRightButtonUp += Help_MouseUp;

            // The array is typed as FrameworkElement because it mixes element types, and Loaded is
            // defined on FrameworkElement, so one loop can subscribe all of them.
            FrameworkElement[] functionElements =
            {
                Xcon, ButtonFunctionAver, Clipx, Clipmm, BtnClrRect, ButtonFunctionCount, ButtonFunctionDiff,
                ButtonFunctionDim, BtnFill, ButtonFunctionFlat, BtnGetAt, BtnGetRect, ButtonFunctionInsert,
                ButtonFunctionJoin, BtnPatt, PickX, PickCol, ScaleX, ScaleMM, BtnSetAt, ButtonFunctionSplit,
                ButtonFieldsSum, ButtonFunctionText, TrimL, TrimT,
                BtnClrColumn, ButtonFunctionCols, BtnColSums,
                BtnClrRow, ButtonFunctionRows, BtnRowSums,
                DSortL, DSortT, DSortTC, SortL, SortT, SortTC, TextSortL, TextSortT, TextDSortL, TextDSortT, TextDSortTC,
                ButtonFunctionFieldLess, ButtonFunctionFieldGreater, ButtonFunctionFieldLessEqual,
                ButtonFunctionFieldGreaterEqual, ButtonFunctionFieldEqual, ButtonFunctionFieldNotEqual,
                ButtonFunctionAbs, BtnFunctionAdd2, BtnFunctionDiv2, ButtonFunctionDTime, ButtonFunctionDTimef,
                BtnFunctionMul2, ButtonFunctionPower, ButtonFunctionRound, ButtonFunctionSign, ButtonFunctionSqr,
                ButtonFunctionSqrt, BtnFunctionSub2, ButtonFunctionDiv, ButtonFunctionMod,
                BtnBesselI, BtnBesselIe, BtnBesselJ, BtnBesselJe, BtnBesselK, BtnBesselKe, BtnBesselY, BtnBesselYe,
                BtnStruve,
                BtnAndBit, BtnAndBitX, ButtonFunctionImbed, ButtonFunctionExcl, ButtonFunctionIncl, ButtonFunctionNot,
                BtnOrBit, BtnOrBitX, ButtonFunctionShl, ButtonFunctionShr, BtnXorBit, BtnXorBitX,
                ButtonFunctionArg, ButtonFunctionComplex, ButtonFunctionConjugate, ButtonFunctionPolar, ButtonFunctionIm,
                ButtonFunctionImaginary, ButtonFunctionMagnitude, BtnPlotComplex, ButtonFunctionRe,
                BtnBig, ButtonFunctionCeil, BtnDb10, BtnDb20, BtnDeg, ButtonFunctionFloor, ButtonFunctionFrac,
                ButtonFunctionInt, BtnRad, BtnRdb10, BtnRdb20, BtnSmall,
                Arc, AxisX, AxisY, Bubble, Dot, Ellipse, Line, Plot, Plot2, PlotComplex, PlotFiveN, Rect,
                BtnBinoc, BtnBinocLn, BtnECD, Ecdf, Ecdfss, BtnEICD, Eicdf, Eicdfss,
                BtnCapa, BtnCoil, BtnCoilf, BtnCoilz, BtnLineres, BtnRCLoad, BtnRCTime, BtnRCUnload, BtnRectify1,
                BtnRectify2,
                ButtonClassElectro, ButtonClassElectroLC, ButtonClassElectroAC,
                ButtonFinanceDDB, FV, IPmt, IRR, ButtonFinanceMIRR, NPer, ButtonFinanceNPV, Pmt, PPmt, PV, Rate,
                ButtonFinanceSLN, ButtonFinanceSYD,
                BtnFibonacci, BtnImpulse, BtnLinRange, BtnLinSpace, BtnLogSpace, New, Period, BtnPeriodPuls, RectWave,
                SawWave, SinWave, BtnStdWave, BtnStep, BtnTriWave,
                ButtonClassCone, Distancexy, Distance, Gradxy, Grad, Positionxy, Position, ButtonClassPyramid, Taxicapxy,
                Taxicap, Taxicappp,
                ButtonClassCircle, ButtonClassCube, ButtonClassCuboid, ButtonClassCylinder, ButtonClassDonut,
                ButtonClassOblique, ButtonClassPipe, BtnClassPoint, ButtonClassRectangle, ButtonClassRhombus,
                ButtonClassRhomboid, ButtonClassSector, ButtonClassSphere, ButtonClassSquare, BtnStraight,
                ButtonClassTrapez, ButtonClassTriangle,
                ButtonFunctionExp, ButtonFunctionLn, ButtonFunctionLog, ButtonFunctionLog2, ButtonFunctionLog8,
                ButtonFunctionLog16,
                BtnAppend, Cholm, Cholm1, BtnDet, Diaga, Diagav, Diagabv, Diagl, BtnGetDiag, BtnInvx, BtnLowTri, BtnLU,
                Matrixa, Matrixav, Matrixabv, BtnMPower, BtnMTimes, BtnNorm1, BtnNorm2, BtnQR, BtnRecon, BtnSvd, BtnTrans,
                BtnUppTri, BtnYawPR,
                Intersect, IntersectTTC, IntersectTTCC, SetDiff, SetDiffTTC, SetDiffTTCC, SetXor, SetXorTTC, SetXorTTCC,
                Union, UnionTTC, UnionTTCC,
                BtnBeta, BtnErf, BtnErfc, BtnFactorial, BtnFactorialLn, BtnIBeta, BtnIerf, BtnIerfc, BtnPsi, BtnIpsi,
                BtnCovari, BtnCusum, BtnEntropy, BtnFiveNum, BtnGeoMean, BtnHarmonicMean, BtnIQuart, BtnKurt,
                ButtonFunctionLQuart, BtnMean, BtnMeanStDev, BtnMeanVari, BtnMedian, BtnMoveAver, BtnProd,
                ButtonFunctionQRange, BtnRMS, BtnSCovari, BtnSkew, BtnSKurt, BtnSSkew, ButtonFunctionSStDev,
                ButtonFunctionStDev, ButtonFunctionSVari, ButtonFunctionVari, ButtonFunctionUQuart,
                Sound
            };
            // WPF can raise Loaded more than once for the same element, for example when it is
            // removed from the visual tree and added again, so ButtonFunction_Loaded may run
            // several times for a single element.
            foreach (FrameworkElement element in functionElements)
                element.Loaded += ButtonFunction_Loaded;
        }
    }
}
