/*
 * Declares storage for 192 tooltip objects as part of the WindowFunctions class. Each is a private
 * static auto-property of type RedXToolTip with no getter or setter logic and no initializer, so
 * it reads null until some code in the class assigns it. Because the properties are static, a
 * value set through any WindowFunctions instance is the value every other instance reads. Nothing
 * here creates, attaches or shows a tooltip: this part only holds the references that other
 * members of the class read and write. Both imported namespaces declare types named ToolTip and
 * Control, so an unqualified use of those names added to this file would be ambiguous. The
 * properties write their type as WPF.Controls.RedXToolTip, which does not depend on either import.
 */
using System.Windows.Controls;
using System.Windows.Forms;

namespace FunctionListDialog
{
    public partial class WindowFunctions
    {
        #region Tooltips

        /// <summary>
        /// Each auto-property gets a compiler-generated static backing field. Reading returns
        /// whatever was last assigned, or null. Assigning only replaces the shared reference and
        /// does nothing with the previous object. Every line to the end of the region follows this
        /// pattern with no initializer, so there is no static initialization order to keep when
        /// lines are moved or added.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTRdb20 { get; set; }
        private static WPF.Controls.RedXToolTip TTFloor { get; set; }
        private static WPF.Controls.RedXToolTip TTFrac { get; set; }
        private static WPF.Controls.RedXToolTip TTInt { get; set; }
        private static WPF.Controls.RedXToolTip TTReal { get; set; }
        private static WPF.Controls.RedXToolTip TTBinoc { get; set; }
        /// <summary>
        /// TTBinoc and TTBinocLn are separate properties whose names differ only by the Ln suffix,
        /// as do TTFactorial and TTFactorialLn further down. A reference to the wrong one still
        /// compiles and silently yields the other property's value.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTBinocLn { get; set; }
        private static WPF.Controls.RedXToolTip TTECD { get; set; }
        private static WPF.Controls.RedXToolTip TTECDF { get; set; }
        /// <summary>
        /// TTECD, TTECDF, TTEICD and TTEICDF are four distinct properties whose names differ by
        /// single letters, so check the exact spelling when referring to one of them.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTEICD { get; set; }
        private static WPF.Controls.RedXToolTip TTEICDF { get; set; }
        private static WPF.Controls.RedXToolTip TTMinoc { get; set; }
        private static WPF.Controls.RedXToolTip TTMinod { get; set; }
        private static WPF.Controls.RedXToolTip TTArc { get; set; }
        private static WPF.Controls.RedXToolTip TTAxisX { get; set; }
        private static WPF.Controls.RedXToolTip TTAxisY { get; set; }
        private static WPF.Controls.RedXToolTip TTBubbles { get; set; }
        private static WPF.Controls.RedXToolTip TTDot { get; set; }
        private static WPF.Controls.RedXToolTip TTEllipse { get; set; }
        private static WPF.Controls.RedXToolTip TTLine { get; set; }
        private static WPF.Controls.RedXToolTip TTPlot { get; set; }
        /// <summary>
        /// TTPlotFiveN is unrelated in storage to TTFiveNum declared among the later entries; each
        /// name has its own backing field even where the stems overlap.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTPlotFiveN { get; set; }
        /// <summary>
        /// TTRect is distinct from TTRectify1, TTRectify2, TTRectWave and TTRectangle declared
        /// below. Each holds its own object, and assigning one leaves the others unchanged.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTRect { get; set; }
        private static WPF.Controls.RedXToolTip TTSurface { get; set; }
        private static WPF.Controls.RedXToolTip TTCapa { get; set; }
        private static WPF.Controls.RedXToolTip TTCoil { get; set; }
        private static WPF.Controls.RedXToolTip TTCoilf { get; set; }
        private static WPF.Controls.RedXToolTip TTCoilz { get; set; }
        private static WPF.Controls.RedXToolTip TTLineres { get; set; }
        private static WPF.Controls.RedXToolTip TTRCTime { get; set; }
        private static WPF.Controls.RedXToolTip TTRCLoad { get; set; }
        private static WPF.Controls.RedXToolTip TTRCUnload { get; set; }
        private static WPF.Controls.RedXToolTip TTRectify1 { get; set; }
        private static WPF.Controls.RedXToolTip TTRectify2 { get; set; }
        private static WPF.Controls.RedXToolTip TTDDB { get; set; }
        private static WPF.Controls.RedXToolTip TTFV { get; set; }
        /// <summary>
        /// TTPmt, TTIPmt and TTPPmt share a stem and differ only by one prefix letter, so they are
        /// three independent values.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTIPmt { get; set; }
        private static WPF.Controls.RedXToolTip TTIRR { get; set; }
        private static WPF.Controls.RedXToolTip TTMIRR { get; set; }
        private static WPF.Controls.RedXToolTip TTNPer { get; set; }
        private static WPF.Controls.RedXToolTip TTNPV { get; set; }
        private static WPF.Controls.RedXToolTip TTPmt { get; set; }
        private static WPF.Controls.RedXToolTip TTPPmt { get; set; }
        private static WPF.Controls.RedXToolTip TTPV { get; set; }
        private static WPF.Controls.RedXToolTip TTRate { get; set; }
        private static WPF.Controls.RedXToolTip TTSLN { get; set; }
        private static WPF.Controls.RedXToolTip TTSYD { get; set; }
        private static WPF.Controls.RedXToolTip TTFibonacci { get; set; }
        private static WPF.Controls.RedXToolTip TTImpulse { get; set; }
        private static WPF.Controls.RedXToolTip TTLinRange { get; set; }
        private static WPF.Controls.RedXToolTip TTLinSpace { get; set; }
        private static WPF.Controls.RedXToolTip TTLogSpace { get; set; }
        private static WPF.Controls.RedXToolTip TTGenerateNew { get; set; }
        private static WPF.Controls.RedXToolTip TTPeriod { get; set; }
        private static WPF.Controls.RedXToolTip TTPeriodPuls { get; set; }
        private static WPF.Controls.RedXToolTip TTRectWave { get; set; }
        private static WPF.Controls.RedXToolTip TTSawWave { get; set; }
        private static WPF.Controls.RedXToolTip TTSinWave { get; set; }
        private static WPF.Controls.RedXToolTip TTStdWave { get; set; }
        private static WPF.Controls.RedXToolTip TTStep { get; set; }
        private static WPF.Controls.RedXToolTip TTTriWave { get; set; }
        private static WPF.Controls.RedXToolTip TTFill { get; set; }
        private static WPF.Controls.RedXToolTip TTPatt { get; set; }
        private static WPF.Controls.RedXToolTip TTAngular { get; set; }
        private static WPF.Controls.RedXToolTip TTDistance { get; set; }
        private static WPF.Controls.RedXToolTip TTGradient { get; set; }
        private static WPF.Controls.RedXToolTip TTPosition { get; set; }
        private static WPF.Controls.RedXToolTip TTTaxicap { get; set; }
        private static WPF.Controls.RedXToolTip TTExp { get; set; }
        private static WPF.Controls.RedXToolTip TTLn { get; set; }
        /// <summary>
        /// TTLog, TTLog2, TTLog8 and TTLog16 are four independent properties. The digits are part
        /// of the identifiers and are not parameters.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTLog { get; set; }
        private static WPF.Controls.RedXToolTip TTLog2 { get; set; }
        private static WPF.Controls.RedXToolTip TTLog8 { get; set; }
        private static WPF.Controls.RedXToolTip TTLog16 { get; set; }
        private static WPF.Controls.RedXToolTip TTCholesky { get; set; }
        private static WPF.Controls.RedXToolTip TTAppend { get; set; }
        private static WPF.Controls.RedXToolTip TTDet { get; set; }
        private static WPF.Controls.RedXToolTip TTDiag { get; set; }
        private static WPF.Controls.RedXToolTip TTGetDiag { get; set; }
        private static WPF.Controls.RedXToolTip TTInvm { get; set; }
        private static WPF.Controls.RedXToolTip TTLowTri { get; set; }
        private static WPF.Controls.RedXToolTip TTLU { get; set; }
        private static WPF.Controls.RedXToolTip TTMatrix { get; set; }
        private static WPF.Controls.RedXToolTip TTMPower { get; set; }
        private static WPF.Controls.RedXToolTip TTMTimes { get; set; }
        private static WPF.Controls.RedXToolTip TTNorm1 { get; set; }
        private static WPF.Controls.RedXToolTip TTNorm2 { get; set; }
        private static WPF.Controls.RedXToolTip TTQR { get; set; }
        private static WPF.Controls.RedXToolTip TTRecon { get; set; }
        private static WPF.Controls.RedXToolTip TTSvd { get; set; }
        private static WPF.Controls.RedXToolTip TTTrans { get; set; }
        private static WPF.Controls.RedXToolTip TTUppTri { get; set; }
        private static WPF.Controls.RedXToolTip TTYawPR { get; set; }
        /// <summary>
        /// Each of TTAndBit, TTOrBit and TTXorBit has an X-suffixed twin with its own storage.
        /// Setting TTAndBit does not affect TTAndBitX.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTAndBit { get; set; }
        private static WPF.Controls.RedXToolTip TTAndBitX { get; set; }
        private static WPF.Controls.RedXToolTip TTExcl { get; set; }
        private static WPF.Controls.RedXToolTip TTEmbed { get; set; }
        private static WPF.Controls.RedXToolTip TTIncl { get; set; }
        private static WPF.Controls.RedXToolTip TTNot { get; set; }
        private static WPF.Controls.RedXToolTip TTOrBit { get; set; }
        private static WPF.Controls.RedXToolTip TTOrBitX { get; set; }
        private static WPF.Controls.RedXToolTip TTShl { get; set; }
        private static WPF.Controls.RedXToolTip TTShr { get; set; }
        private static WPF.Controls.RedXToolTip TTXorBit { get; set; }
        private static WPF.Controls.RedXToolTip TTXorBitX { get; set; }
        private static WPF.Controls.RedXToolTip TTBeta { get; set; }
        private static WPF.Controls.RedXToolTip TTErf { get; set; }
        private static WPF.Controls.RedXToolTip TTErfc { get; set; }
        private static WPF.Controls.RedXToolTip TTFactorial { get; set; }
        private static WPF.Controls.RedXToolTip TTFactorialLn { get; set; }
        private static WPF.Controls.RedXToolTip TTIBeta { get; set; }
        private static WPF.Controls.RedXToolTip TTIerf { get; set; }
        private static WPF.Controls.RedXToolTip TTIerfc { get; set; }
        private static WPF.Controls.RedXToolTip TTPsi { get; set; }
        private static WPF.Controls.RedXToolTip TTIpsi { get; set; }
        private static WPF.Controls.RedXToolTip TTAver { get; set; }
        private static WPF.Controls.RedXToolTip TTCovari { get; set; }
        private static WPF.Controls.RedXToolTip TTCusum { get; set; }
        private static WPF.Controls.RedXToolTip TTEntropy { get; set; }
        private static WPF.Controls.RedXToolTip TTFiveNum { get; set; }
        private static WPF.Controls.RedXToolTip TTGeoMean { get; set; }
        private static WPF.Controls.RedXToolTip TTHarmonicMean { get; set; }
        private static WPF.Controls.RedXToolTip TTIQuart { get; set; }
        private static WPF.Controls.RedXToolTip TTKurt { get; set; }
        private static WPF.Controls.RedXToolTip TTLQuart { get; set; }
        private static WPF.Controls.RedXToolTip TTMean { get; set; }
        private static WPF.Controls.RedXToolTip TTMeanStDev { get; set; }
        private static WPF.Controls.RedXToolTip TTMeanVari { get; set; }
        private static WPF.Controls.RedXToolTip TTMedian { get; set; }
        private static WPF.Controls.RedXToolTip TTMoveAver { get; set; }
        private static WPF.Controls.RedXToolTip TTProd { get; set; }
        private static WPF.Controls.RedXToolTip TTRMS { get; set; }
        /// <summary>
        /// Several names in this run come in pairs that differ only by an extra S after TT: TTVari
        /// and TTSVari, TTCovari and TTSCovari, TTKurt and TTSKurt, TTSkew and TTSSkew, TTStDev and
        /// TTSStDev. Each pair is two distinct properties.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTSVari { get; set; }
        private static WPF.Controls.RedXToolTip TTSCovari { get; set; }
        private static WPF.Controls.RedXToolTip TTSKurt { get; set; }
        private static WPF.Controls.RedXToolTip TTSkew { get; set; }
        private static WPF.Controls.RedXToolTip TTSSkew { get; set; }
        private static WPF.Controls.RedXToolTip TTStDev { get; set; }
        private static WPF.Controls.RedXToolTip TTSStDev { get; set; }
        private static WPF.Controls.RedXToolTip TTQRange { get; set; }
        private static WPF.Controls.RedXToolTip TTUQuart { get; set; }
        private static WPF.Controls.RedXToolTip TTVari { get; set; }
        private static WPF.Controls.RedXToolTip TTSound { get; set; }
        /// <summary>
        /// From here through TTTanh, a leading A and a trailing h each make a different identifier.
        /// For example, TTCos, TTCosh, TTACos and TTACosh are four separate properties.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTACos { get; set; }
        private static WPF.Controls.RedXToolTip TTACosh { get; set; }
        private static WPF.Controls.RedXToolTip TTACot { get; set; }
        private static WPF.Controls.RedXToolTip TTACoth { get; set; }
        private static WPF.Controls.RedXToolTip TTACsc { get; set; }
        private static WPF.Controls.RedXToolTip TTACsch { get; set; }
        private static WPF.Controls.RedXToolTip TTASec { get; set; }
        private static WPF.Controls.RedXToolTip TTASech { get; set; }
        private static WPF.Controls.RedXToolTip TTASin { get; set; }
        private static WPF.Controls.RedXToolTip TTASinh { get; set; }
        private static WPF.Controls.RedXToolTip TTATan { get; set; }
        private static WPF.Controls.RedXToolTip TTATanh { get; set; }
        private static WPF.Controls.RedXToolTip TTCos { get; set; }
        private static WPF.Controls.RedXToolTip TTCosh { get; set; }
        private static WPF.Controls.RedXToolTip TTCot { get; set; }
        private static WPF.Controls.RedXToolTip TTCoth { get; set; }
        private static WPF.Controls.RedXToolTip TTCsc { get; set; }
        private static WPF.Controls.RedXToolTip TTCsch { get; set; }
        private static WPF.Controls.RedXToolTip TTDeg { get; set; }
        private static WPF.Controls.RedXToolTip TTRad { get; set; }
        private static WPF.Controls.RedXToolTip TTSec { get; set; }
        private static WPF.Controls.RedXToolTip TTSech { get; set; }
        private static WPF.Controls.RedXToolTip TTSin { get; set; }
        /// <summary>
        /// TTSinc sits between TTSin and TTSinh and differs from each of them by one letter, so a
        /// typo among these three still compiles.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTSinc { get; set; }
        private static WPF.Controls.RedXToolTip TTSinh { get; set; }
        private static WPF.Controls.RedXToolTip TTTan { get; set; }
        private static WPF.Controls.RedXToolTip TTTanh { get; set; }
        private static WPF.Controls.RedXToolTip TTPoint { get; set; }
        private static WPF.Controls.RedXToolTip TTStraight { get; set; }
        private static WPF.Controls.RedXToolTip TTCircle { get; set; }
        private static WPF.Controls.RedXToolTip TTCone { get; set; }
        private static WPF.Controls.RedXToolTip TTCube { get; set; }
        private static WPF.Controls.RedXToolTip TTCuboid { get; set; }
        private static WPF.Controls.RedXToolTip TTCylinder { get; set; }
        private static WPF.Controls.RedXToolTip TTDonut { get; set; }
        private static WPF.Controls.RedXToolTip TTOblique { get; set; }
        private static WPF.Controls.RedXToolTip TTPipe { get; set; }
        private static WPF.Controls.RedXToolTip TTPyramid { get; set; }
        private static WPF.Controls.RedXToolTip TTRectangle { get; set; }
        private static WPF.Controls.RedXToolTip TTRhomboid { get; set; }
        private static WPF.Controls.RedXToolTip TTRhombus { get; set; }
        private static WPF.Controls.RedXToolTip TTSector { get; set; }
        private static WPF.Controls.RedXToolTip TTSphere { get; set; }
        private static WPF.Controls.RedXToolTip TTSquare { get; set; }
        private static WPF.Controls.RedXToolTip TTTrapez { get; set; }
        private static WPF.Controls.RedXToolTip TTTriangle { get; set; }
        /// <summary>
        /// TTElectro, TTElectroLC and TTElectroAC share a prefix but are three separate static
        /// properties, each null until assigned.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTElectro { get; set; }
        private static WPF.Controls.RedXToolTip TTElectroLC { get; set; }
        /// <summary>
        /// This is the last declaration in the region. The region markers only group lines for the
        /// editor and have no effect on compilation or access.
        /// </summary>
        private static WPF.Controls.RedXToolTip TTElectroAC { get; set; }

        #endregion
    }
}
