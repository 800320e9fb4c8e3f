/*
 * Builds and assigns the tooltips of the function buttons in the function list window whenever the
 * tooltip region changes. The region handler first sets hand-written German or English tooltips
 * for the list comparison and bitwise operator buttons. It then calls InitStaticToolTips, which
 * uses reflection to replace each private static RedXToolTip property whose name starts with TT by
 * a fresh tooltip, titled with the rest of the name and recorded in Dict under a lower-case key.
 * Only after that does the handler copy those shared static tooltips onto the buttons, so this
 * order must be kept. Because the properties are static, they hold the tooltips of the most recent
 * region for every window instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Resources;
using Microsoft.Win32;
using WPF.Controls;

namespace FunctionListDialog {
	/// <summary>
	/// Interaction logic for WindowFunctions.xaml
	/// </summary>
	public partial class WindowFunctions : System.Windows.Window {

		/// <summary>
		/// setting the new tooltip language parameter and translating words
		/// </summary>
		public void MainWindow_ToolTipRegionChangeFinished(TelvoVio.ToolTipRegionChangedEventArgs e) {
			// Only the exact, case-sensitive string "German" selects the German texts. Any other
			// region, null included, falls to the English branch, and InitStaticToolTips applies
			// the same test to set the German flag of the shared tooltips.
			if (e.Region == "German") {
				// Shared tail of the six list comparison descriptions: each tooltip puts its
				// operator name in front and appends the same ten-element sample list with
				// threshold 15.
				const string textFieldFunc = " vergleicht Elemente einer Liste mit einem reellen Wert und liefert die Elemente die der Bedingung entsprechen";
				// Width sets the tooltip width per operator, and the not-equal tip is widest for
				// its longer text. The sample keeps the list order, so < 15 drops 15, 19 and 27
				// and shows 8 9 14 8 6 3 2.
				this.ButtonFunctionFieldLess.ToolTip = new RedXToolTip() { Title = "Operator < für Listen", Description = "Der Operator KLEINER ALS " + textFieldFunc + "\n\n[8, 9, 14, 8, 15, 19, 6, 3, 27, 2] < 15 = 8  9  14  8  6  3  2", German = true, Width = 340 };
				this.ButtonFunctionFieldLessEqual.ToolTip = new RedXToolTip() { Title = "Operator ≤ für Listen (<=)", Description = "Der Operator KLEINER ODER GLEICH " + textFieldFunc + "\n\n[8, 9, 14, 8, 15, 19, 6, 3, 27, 2] ≤ 15 = 8  9  14  15  8  6  3  2", German = true, Width = 340 };
				this.ButtonFunctionFieldGreater.ToolTip = new RedXToolTip() { Title = "Operator > für Listen", Description = "Der Operator GRÖSSER ALS " + textFieldFunc + "\n\n[8, 9, 14, 8, 15, 19, 6, 3, 27, 2] > 15 = 19 27", German = true, Width = 320 };
				this.ButtonFunctionFieldGreaterEqual.ToolTip = new RedXToolTip() { Title = "Operator ≥ für Listen (>=)", Description = "Der Operator GRÖSSER ODER GLEICH " + textFieldFunc + "\n\n[8, 9, 14, 8, 15, 19, 6, 3, 27, 2] ≥ 15 = 15  19  27", German = true, Width = 320 };
				this.ButtonFunctionFieldEqual.ToolTip = new RedXToolTip() { Title = "Operator ≡ für Listen (==)", Description = "Der Operator IST GLEICH " + textFieldFunc + "\n\n[8, 9, 14, 8, 15, 19, 6, 3, 27, 2] ≡ 15 =  15", German = true, Width = 320 };
				this.ButtonFunctionFieldNotEqual.ToolTip = new RedXToolTip() { Title = "Operator ≠ für Listen (<>)", Description = "Der Operator IST UNGLEICH (<>)" + textFieldFunc + "\n\n[8, 9, 14, 8, 15, 19, 6, 3, 27, 2] ≠ 15 =  8  9  14  8  19  6  3  27  2", German = true, Width = 380 };
				// The bitwise samples use binary 0011 and 1001. AND keeps only the shared low bit,
				// giving 1; OR gives 1011 = 11 and XOR gives 1010 = 10.
				this.ButtonFunctionAnd.ToolTip = new RedXToolTip() { Title = "Operator AND", Description = "Operator AND führt bitweises UND der Operanden durch \n\n3 and 9 = 1", German = true, Width = 250 };
				this.ButtonFunctionOr.ToolTip = new RedXToolTip() { Title = "Operator OR", Description = "Der Operator OR führt ein bitweises ODER der Operanden durch\n\n3 or 9 = 11", German = true, Width = 250 };
				this.ButtonFunctionXor.ToolTip = new RedXToolTip() { Title = "Operator XOR", Description = "Der Operator XOR führt ein bitweise exklusiv ODER der Operanden durch\n\n3 xor 9 = 10", German = true, Width = 250 };
			}
			else {
				this.ButtonFunctionMin.ToolTip = new RedXToolTip() { Title = "Min (list)", Description = "Returns the smallest value of a data field\n\nMin ([ 7, 11, 13, 3, 9, 5 ]) = 3", German = false, Width = 280 };
				this.ButtonFunctionMax.ToolTip = new RedXToolTip() { Title = "Max (list)", Description = "Returns the greatest value of a data field\n\nMax ([ 7, 11, 13, 3, 9, 5 ]) = 13", German = false, Width = 280 };
				// Unlike the German branch, the English branch keeps the sample list in fieldFunc,
				// so each description joins the operator name, textFieldFunc, a blank line and the
				// list before the result.
				const string textFieldFunc = " compares all elements of a list with a real value and returns a list of elements that match the condition.";
				// fieldFunc is plain display text; it is only concatenated into the descriptions
				// and never parsed or evaluated.
				const string fieldFunc = "[8, 9, 14, 8, 15, 19, 6, 3, 27, 2]";
				this.ButtonFunctionFieldLess.ToolTip = new RedXToolTip() { Title = "Operator < for lists", Description = "The operator LESS THAN " + textFieldFunc + "\n\n" + fieldFunc + " < 15 = 8  9  14  8  6  3  2", German = false, Width = 340 };
				this.ButtonFunctionFieldLessEqual.ToolTip = new RedXToolTip() { Title = "Operator ≤ for lists", Description = "The operator LESS OR EQUAL " + textFieldFunc + "\n\n" + fieldFunc + " ≤ 15 = 8  9  14  15  8  6  3  2", German = false, Width = 340 };
				this.ButtonFunctionFieldGreater.ToolTip = new RedXToolTip() { Title = "Operator > for lists", Description = "The operator GREATER THEN " + textFieldFunc + "\n\n" + fieldFunc + " > 15 =  19  27", German = false, Width = 320 };
				this.ButtonFunctionFieldGreaterEqual.ToolTip = new RedXToolTip() { Title = "Operator ≥ for lists", Description = "The operator GREATER OR EQUAL " + textFieldFunc + "\n\n" + fieldFunc + " ≥ 15 = 15  19  27", German = false, Width = 320 };
				this.ButtonFunctionFieldEqual.ToolTip = new RedXToolTip() { Title = "Operator ≡ for lists", Description = "The operator EQUAL " + textFieldFunc + "\n\n" + fieldFunc + " ≡ 15 =  15", German = false, Width = 320 };
				this.ButtonFunctionFieldNotEqual.ToolTip = new RedXToolTip() { Title = "Operator≠ for lists", Description = "The operator NOT EQUAL " + textFieldFunc + "\n\n" + fieldFunc + " ≠ 15 =  8  9  14  8  19  6  3  27  2", German = false, Width = 360 };
				this.ButtonFunctionAnd.ToolTip = new RedXToolTip() { Title = "Operator AND", Description = "Bitwise AND of the operands\n\n3 and 9 = 1", German = false, Width = 1 };
				this.ButtonFunctionOr.ToolTip = new RedXToolTip() { Title = "Operator OR", Description = "Bitwise OR of the operands\n\n3 or 9 = 11", German = false, Width = 1 };
				this.ButtonFunctionXor.ToolTip = new RedXToolTip() { Title = "Operator XOR", Description = "Bitwise exclusive OR of the operands\n\n3 xor 9 = 10", German = false, Width = 250 };
			}
			// Rebuilds all shared TT tooltips for the new region before the assignments below read
			// them. If this call came after them, the buttons would keep whatever objects the
			// properties held before.
			InitStaticToolTips(e.Region);
			// field functions
			this.ButtonXcon.ToolTip = TTXCon;
			this.BtnFunctionAdd2.ToolTip = TTAdd2;
			this.BtnFunctionDiv2.ToolTip = TTDiv2;
			this.BtnFunctionMul2.ToolTip = TTMul2;
			this.BtnFunctionSub2.ToolTip = TTSub2;
			// arithmetic functions
			this.ButtonFunctionAbs.ToolTip = TTAbs;
			this.ButtonFunctionDTime.ToolTip = TTDTime;
			this.ButtonFunctionDTimef.ToolTip = TTDTimef;
			this.ButtonFunctionMinArithmetic.ToolTip = TTMin;
			this.ButtonFunctionMaxArithmetic.ToolTip = TTMax;
			this.ButtonFunctionPower.ToolTip = TTPower;
			this.ButtonFunctionRnd.ToolTip = TTRnd;
			this.ButtonFunctionRndf.ToolTip = TTRndf;
			this.ButtonFunctionRound.ToolTip = TTRound;
			this.ButtonFunctionSign.ToolTip = TTSign;
			this.ButtonFunctionSqr.ToolTip = TTSqr;
			this.ButtonFunctionSqrt.ToolTip = TTSqrt;
			this.ButtonFunctionURnd.ToolTip = TTURnd;
			// Matrix operations
			this.ButtonFunctionDiv.ToolTip = TTDiv;
			this.ButtonFunctionMod.ToolTip = TTMod;
			this.BtnClrRect.ToolTip = TTClrRect;
			this.ButtonFunctionClip.ToolTip = TTClip;
			this.ButtonFunctionCount.ToolTip = TTCount;
			this.ButtonFunctionDiff.ToolTip = TTDiff;
			this.ButtonFunctionDim.ToolTip = TTDim;
			this.ButtonFunctionFlat.ToolTip = TTFlat;
			this.BtnGetAt.ToolTip = TTGetAt;
			this.BtnGetRect.ToolTip = TTGetRect;
			this.ButtonFunctionInsert.ToolTip = TTInsert;
			this.ButtonFunctionJoin.ToolTip = TTJoin;
			this.ButtonFunctionMax.ToolTip = TTMax;
			this.ButtonFunctionMin.ToolTip = TTMin;
			this.ButtonFunctionNew.ToolTip = TTNew;
			this.ButtonFunctionPick.ToolTip = TTPick;
			this.ButtonFunctionRemove.ToolTip = TTRemove;
			this.ButtonFunctionReverse.ToolTip = TTReverse;
			this.ButtonFunctionScale.ToolTip = TTScale;
			this.BtnSetAt.ToolTip = TTSetAt;
			this.ButtonFunctionSplit.ToolTip = TTSplit;
			this.ButtonFieldsSum.ToolTip = TTSum;
			this.ButtonFunctionText.ToolTip = TTText;
			this.ButtonFunctionTrim.ToolTip = TTTrim;
			// Matrix operations
			this.ButtonFunctionCols.ToolTip = TTCols;
			this.BtnClrColumn.ToolTip = TTClrColumn;
			this.BtnColSums.ToolTip = TTColSums;
			this.BtnGetCol.ToolTip = TTGetCol;
			this.BtnRemCol.ToolTip = TTRemCol;
			this.BtnClrRow.ToolTip = TTClrRow;
			this.BtnGetRow.ToolTip = TTGetRow;
			this.BtnRemRow.ToolTip = TTRemRow;
			this.ButtonFunctionRows.ToolTip = TTRows;
			this.BtnRowSums.ToolTip = TTRowSums;
			this.ButtonFunctionDSort.ToolTip = TTDSort;
			this.ButtonFunctionSort.ToolTip = TTSort;
			this.ButtonFunctionTextSort.ToolTip = TTTextSort;
			this.ButtonFunctionTextDSort.ToolTip = TTTextDSort;
			this.ButtonFunctionIntersect.ToolTip = TTIntersect;
			this.ButtonFunctionSetDiff.ToolTip = TTSetDiff;
			this.ButtonFunctionSetXor.ToolTip = TTSetXor;
			this.ButtonFunctionUnion.ToolTip = TTUnion;
			this.ButtonFunctionUnique.ToolTip = TTUnique;
			// functions math
			this.BtnBesselI.ToolTip = TTBesselI;
			this.BtnBesselIe.ToolTip = TTBesselIe;
			this.BtnBesselJ.ToolTip = TTBesselJ;
			this.BtnBesselJe.ToolTip = TTBesselJe;
			this.BtnBesselK.ToolTip = TTBesselK;
			this.BtnBesselKe.ToolTip = TTBesselKe;
			this.BtnBesselY.ToolTip = TTBesselY;
			this.BtnBesselYe.ToolTip = TTBesselYe;
			this.BtnStruve.ToolTip = TTStruve;
			this.BtnACos.ToolTip = TTACos;
			this.BtnACosh.ToolTip = TTACosh;
			this.BtnACot.ToolTip = TTACot;
			this.BtnACoth.ToolTip = TTACoth;
			this.BtnACsc.ToolTip = TTACsc;
			this.BtnACsch.ToolTip = TTACsch;
			this.BtnASec.ToolTip = TTASec;
			this.BtnASech.ToolTip = TTASech;
			this.BtnASin.ToolTip = TTASin;
			this.BtnASinh.ToolTip = TTASinh;
			this.BtnATan.ToolTip = TTATan;
			this.BtnATanh.ToolTip = TTATanh;
			this.BtnCos.ToolTip = TTCos;
			this.BtnCosh.ToolTip = TTCosh;
			this.BtnCot.ToolTip = TTCot;
			this.BtnCoth.ToolTip = TTCoth;
			this.BtnCsc.ToolTip = TTCsc;
			this.BtnCsch.ToolTip = TTCsch;
			this.BtnDeg.ToolTip = TTDeg;
			this.BtnRad.ToolTip = TTRad;
			this.BtnSec.ToolTip = TTSec;
			this.BtnSech.ToolTip = TTSech;
			this.BtnSin.ToolTip = TTSin;
			this.BtnSinc.ToolTip = TTSinc;
			this.BtnSinh.ToolTip = TTSinh;
			this.BtnTan.ToolTip = TTTan;
			this.BtnTanh.ToolTip = TTTanh;
			// functions complex
			this.ButtonFunctionArg.ToolTip = TTArg;
			this.ButtonFunctionComplex.ToolTip = TTComplex;
			this.ButtonFunctionConjugate.ToolTip = TTConjugate;
			this.ButtonFunctionPolar.ToolTip = TTFromPolar;
			this.ButtonFunctionIm.ToolTip = TTIm;
			this.ButtonFunctionImaginary.ToolTip = TTImaginary;
			this.ButtonFunctionMagnitude.ToolTip = TTMagnitude;
			this.BtnPlotComplex.ToolTip = TTComplex;
			this.ButtonFunctionRe.ToolTip = TTRe;
			this.BtnPlotComplex.ToolTip = TTPlotComplex;
			// functions rounding
			this.BtnBig.ToolTip = TTBig;
			this.BtnDb10.ToolTip = TTDb10;
			this.BtnRdb10.ToolTip = TTRdb10;
			this.BtnDb20.ToolTip = TTDb20;
			this.BtnRdb20.ToolTip = TTRdb20;
			this.ButtonFunctionCeil.ToolTip = TTCeil;
			this.BtnDeg.ToolTip = TTDeg;
			this.ButtonFunctionFloor.ToolTip = TTFloor;
			this.ButtonFunctionFrac.ToolTip = TTFrac;
			this.ButtonFunctionInt.ToolTip = TTInt;
			this.BtnRad.ToolTip = TTRad;
			this.BtnSmall.ToolTip = TTReal;
			// functions electro
			this.BtnBinoc.ToolTip = TTBinoc;
			this.BtnBinocLn.ToolTip = TTBinocLn;
			this.BtnECD.ToolTip = TTECD;
			this.BtnECDF.ToolTip = TTECDF;
			this.BtnEICD.ToolTip = TTEICD;
			this.BtnEICDF.ToolTip = TTEICDF;
			// functions graphics
			this.BtnArc.ToolTip = TTArc;
			this.BtnAxisX.ToolTip = TTAxisX;
			this.BtnAxisY.ToolTip = TTAxisY;
			this.BtnBubbles.ToolTip = TTBubbles;
			this.BtnDot.ToolTip = TTDot;
			this.BtnEllipse.ToolTip = TTEllipse;
			this.BtnLine.ToolTip = TTLine;
			this.BtnPlot.ToolTip = TTPlot;
			this.BtnPlotFiveN.ToolTip = TTPlotFiveN;
			this.BtnRect.ToolTip = TTRect;
			// functions RC time circuit
			this.BtnCapa.ToolTip = TTCapa;
			this.BtnCoil.ToolTip = TTCoil;
			this.BtnCoilf.ToolTip = TTCoilf;
			this.BtnCoilz.ToolTip = TTCoilz;
			this.BtnLineres.ToolTip = TTLineres;
			this.BtnRCTime.ToolTip = TTRCTime;
			this.BtnRCLoad.ToolTip = TTRCLoad;
			this.BtnRCUnload.ToolTip = TTRCUnload;
			this.BtnRectify1.ToolTip = TTRectify1;
			this.BtnRectify2.ToolTip = TTRectify2;
			// functions signals
			this.BtnFibonacci.ToolTip = TTFibonacci;
			this.BtnImpulse.ToolTip = TTImpulse;
			this.BtnLinRange.ToolTip = TTLinRange;
			this.BtnLinSpace.ToolTip = TTLinSpace;
			this.BtnLogSpace.ToolTip = TTLogSpace;
			this.BtnGenerateNew.ToolTip = TTGenerateNew;
			this.BtnPeriod.ToolTip = TTPeriod;
			this.BtnPeriodPuls.ToolTip = TTPeriodPuls;
			this.BtnRectWave.ToolTip = TTRectWave;
			this.BtnSawWave.ToolTip = TTSawWave;
			this.BtnSinWave.ToolTip = TTSinWave;
			this.BtnStdWave.ToolTip = TTStdWave;
			this.BtnStep.ToolTip = TTStep;
			this.BtnTriWave.ToolTip = TTTriWave;
			this.BtnFill.ToolTip = TTFill;
			this.BtnPatt.ToolTip = TTPatt;
			this.BtnDistance.ToolTip = TTDistance;
			this.BtnGradient.ToolTip = TTGradient;
			this.BtnPosition.ToolTip = TTPosition;
			this.BtnTaxicap.ToolTip = TTTaxicap;
			// functions log/expo
			this.ButtonFunctionExp.ToolTip = TTExp;
			this.ButtonFunctionLn.ToolTip = TTLn;
			this.ButtonFunctionLog.ToolTip = TTLog;
			this.ButtonFunctionLog2.ToolTip = TTLog2;
			this.ButtonFunctionLog8.ToolTip = TTLog8;
			this.ButtonFunctionLog16.ToolTip = TTLog16;
			// functions mathematics
			this.BtnCholesky.ToolTip = TTCholesky;
			this.BtnAppend.ToolTip = TTAppend;
			this.BtnDet.ToolTip = TTDet;
			this.BtnDiag.ToolTip = TTDiag;
			this.BtnGetDiag.ToolTip = TTGetDiag;
			// BtnInvx takes TTInvm, so its tooltip title is Invm and its Dict key is invm.
			this.BtnInvx.ToolTip = TTInvm;
			this.BtnLowTri.ToolTip = TTLowTri;
			this.BtnLU.ToolTip = TTLU;
			this.BtnMatrix.ToolTip = TTMatrix;
			this.BtnMPower.ToolTip = TTMPower;
			this.BtnMTimes.ToolTip = TTMTimes;
			this.BtnNorm1.ToolTip = TTNorm1;
			this.BtnNorm2.ToolTip = TTNorm2;
			this.BtnQR.ToolTip = TTQR;
			this.BtnRecon.ToolTip = TTRecon;
			this.BtnSvd.ToolTip = TTSvd;
			this.BtnTrans.ToolTip = TTTrans;
			this.BtnUppTri.ToolTip = TTUppTri;
			this.BtnYawPR.ToolTip = TTYawPR;
			// functions special
			this.BtnBeta.ToolTip = TTBeta;
			this.BtnIBeta.ToolTip = TTIBeta;
			this.BtnErf.ToolTip = TTErf;
			this.BtnErfc.ToolTip = TTErfc;
			this.BtnFactorial.ToolTip = TTFactorial;
			this.BtnFactorialLn.ToolTip = TTFactorialLn;
			this.BtnIerf.ToolTip = TTIerf;
			this.BtnIerfc.ToolTip = TTIerfc;
			this.BtnPsi.ToolTip = TTPsi;
			this.BtnIpsi.ToolTip = TTIpsi;
			// Statistics
			this.ButtonFunctionAver.ToolTip = TTAver;
			this.BtnCovari.ToolTip = TTCovari;
			this.BtnCusum.ToolTip = TTCusum;
			this.BtnEntropy.ToolTip = TTEntropy;
			this.BtnFiveNum.ToolTip = TTFiveNum;
			this.BtnGeoMean.ToolTip = TTGeoMean;
			this.BtnHarmonicMean.ToolTip = TTHarmonicMean;
			this.BtnIQuart.ToolTip = TTIQuart;
			this.BtnKurt.ToolTip = TTKurt;
			this.ButtonFunctionLQuart.ToolTip = TTLQuart;
			this.BtnMean.ToolTip = TTMean;
			this.BtnMeanStDev.ToolTip = TTMeanStDev;
			this.BtnMeanVari.ToolTip = TTMeanVari;
			this.BtnMedian.ToolTip = TTMedian;
			this.BtnMoveAver.ToolTip = TTMoveAver;
			this.BtnProd.ToolTip = TTProd;
			this.BtnRMS.ToolTip = TTRMS;
			this.ButtonFunctionSVari.ToolTip = TTSVari;
			this.BtnSCovari.ToolTip = TTSCovari;
			this.BtnSKurt.ToolTip = TTSKurt;
			this.BtnSkew.ToolTip = TTSkew;
			this.BtnSSkew.ToolTip = TTSSkew;
			this.ButtonFunctionStDev.ToolTip = TTStDev;
			this.ButtonFunctionSStDev.ToolTip = TTSStDev;
			this.ButtonFunctionQRange.ToolTip = TTQRange;
			this.ButtonFunctionUQuart.ToolTip = TTUQuart;
			this.ButtonFunctionVari.ToolTip = TTVari;
			// Functions symbolic
			this.BtnSound.ToolTip = TTSound;
			// String logical and bit functions
			this.BtnAndBit.ToolTip = TTAndBit;
			this.BtnAndBitX.ToolTip = TTAndBitX;
			this.ButtonFunctionExcl.ToolTip = TTExcl;
			this.ButtonFunctionIncl.ToolTip = TTIncl;
			// ButtonFunctionImbed takes TTEmbed, so its tooltip title is Embed rather than the
			// button's spelling.
			this.ButtonFunctionImbed.ToolTip = TTEmbed;
			this.ButtonFunctionNot.ToolTip = TTNot;
			this.BtnOrBit.ToolTip = TTOrBit;
			this.BtnOrBitX.ToolTip = TTOrBitX;
			this.ButtonFunctionShl.ToolTip = TTShl;
			this.ButtonFunctionShr.ToolTip = TTShr;
			this.BtnXorBit.ToolTip = TTXorBit;
			this.BtnXorBitX.ToolTip = TTXorBitX;
			// finance 
			this.ButtonFinanceDDB.ToolTip = TTDDB;
			this.ButtonFinanceFV.ToolTip = TTFV;
			this.ButtonFinanceIPmt.ToolTip = TTIPmt;
			this.ButtonFinanceIRR.ToolTip = TTIRR;
			this.ButtonFinanceMIRR.ToolTip = TTMIRR;
			this.ButtonFinanceNPer.ToolTip = TTNPer;
			this.ButtonFinanceNPV.ToolTip = TTNPV;
			this.ButtonFinancePmt.ToolTip = TTPmt;
			this.ButtonFinancePPmt.ToolTip = TTPPmt;
			this.ButtonFinancePV.ToolTip = TTPV;
			this.ButtonFinanceRate.ToolTip = TTRate;
			this.ButtonFinanceSLN.ToolTip = TTSLN;
			this.ButtonFinanceSYD.ToolTip = TTSYD;
			// Class shape
			this.BtnClassPoint.ToolTip = TTPoint;
			this.BtnStraight.ToolTip = TTStraight;
			this.ButtonClassCircle.ToolTip = TTCircle;
			this.ButtonClassCone.ToolTip = TTCone;
			this.ButtonClassCube.ToolTip = TTCube;
			this.ButtonClassCuboid.ToolTip = TTCuboid;
			this.ButtonClassCylinder.ToolTip = TTCylinder;
			this.ButtonClassDonut.ToolTip = TTDonut;
			this.ButtonClassOblique.ToolTip = TTOblique;
			this.ButtonClassPipe.ToolTip = TTPipe;
			this.ButtonClassPyramid.ToolTip = TTPyramid;
			this.ButtonClassRectangle.ToolTip = TTRectangle;
			this.ButtonClassRhomboid.ToolTip = TTRhomboid;
			this.ButtonClassRhombus.ToolTip = TTRhombus;
			this.ButtonClassSector.ToolTip = TTSector;
			this.ButtonClassSphere.ToolTip = TTSphere;
			this.ButtonClassSquare.ToolTip = TTSquare;
			this.ButtonClassTrapez.ToolTip = TTTrapez;
			this.ButtonClassTriangle.ToolTip = TTTriangle;
			// auto sizing class shapes
			this.ButtonClassElectro.ToolTip = TTElectro;
			this.ButtonClassElectroLC.ToolTip = TTElectroLC;
			this.ButtonClassElectroAC.ToolTip = TTElectroAC;
		}

		/// <summary>
		/// InitStaticToolTips finds and replaces each private static RedXToolTip property whose
		/// name begins with TT, so a new tooltip needs only such a property plus its button
		/// assignment. Renaming a property changes both its tooltip title and its Dict key.
		/// </summary>
		private static RedXToolTip TTXCon { get; set; }

		// matrix operations
		private static RedXToolTip TTCols { get; set; }
		private static RedXToolTip TTClrColumn { get; set; }
		private static RedXToolTip TTColSums { get; set; }
		private static RedXToolTip TTGetCol { get; set; }
		private static RedXToolTip TTRemCol { get; set; }
		private static RedXToolTip TTClrRow { get; set; }
		private static RedXToolTip TTGetRow { get; set; }
		private static RedXToolTip TTRemRow { get; set; }
		private static RedXToolTip TTRows { get; set; }
		private static RedXToolTip TTRowSums { get; set; }
		private static RedXToolTip TTDSort { get; set; }
		private static RedXToolTip TTSort { get; set; }
		private static RedXToolTip TTTextSort { get; set; }
		private static RedXToolTip TTTextDSort { get; set; }


		private static RedXToolTip TTClrRect { get; set; }
		private static RedXToolTip TTClip { get; set; }
		private static RedXToolTip TTCount { get; set; }
		private static RedXToolTip TTDiff { get; set; }
		private static RedXToolTip TTDim { get; set; }
		private static RedXToolTip TTFlat { get; set; }
		private static RedXToolTip TTGetAt { get; set; }
		private static RedXToolTip TTGetRect { get; set; }
		private static RedXToolTip TTInsert { get; set; }
		private static RedXToolTip TTJoin { get; set; }
		private static RedXToolTip TTNew { get; set; }
		private static RedXToolTip TTPick { get; set; }
		private static RedXToolTip TTRemove { get; set; }
		private static RedXToolTip TTReverse { get; set; }
		private static RedXToolTip TTScale { get; set; }
		private static RedXToolTip TTSetAt { get; set; }
		private static RedXToolTip TTSplit { get; set; }
		private static RedXToolTip TTSum { get; set; }
		private static RedXToolTip TTText { get; set; }
		private static RedXToolTip TTTrim { get; set; }

		// field operation
		private static RedXToolTip TTIntersect { get; set; }
		private static RedXToolTip TTSetDiff { get; set; }
		private static RedXToolTip TTSetXor { get; set; }
		private static RedXToolTip TTUnion { get; set; }
		private static RedXToolTip TTUnique { get; set; }
		/// <summary>
		/// TTAdd2, TTDiv2, TTMul2 and TTSub2 become Add2, Div2, Mul2 and Sub2, with Dict keys add2,
		/// div2, mul2 and sub2, which stay distinct from TTDiv's key div.
		/// </summary>
		private static RedXToolTip TTAdd2 { get; set; }
		private static RedXToolTip TTDiv2 { get; set; }
		private static RedXToolTip TTMul2 { get; set; }
		private static RedXToolTip TTSub2 { get; set; }

		// arithmetic 
		private static RedXToolTip TTAbs { get; set; }
		private static RedXToolTip TTDTime { get; set; }
		private static RedXToolTip TTDTimef { get; set; }
		/// <summary>
		/// TTMin and TTMax back the arithmetic Min and Max buttons and are also assigned to the
		/// list Min and Max buttons in the handler.
		/// </summary>
		private static RedXToolTip TTMin { get; set; }
		private static RedXToolTip TTMax { get; set; }
		private static RedXToolTip TTPower { get; set; }
		private static RedXToolTip TTRnd { get; set; }
		private static RedXToolTip TTRndf { get; set; }
		private static RedXToolTip TTRound { get; set; }
		private static RedXToolTip TTSign { get; set; }
		private static RedXToolTip TTSqr { get; set; }
		private static RedXToolTip TTSqrt { get; set; }
		private static RedXToolTip TTURnd { get; set; }

		// matrix
		private static RedXToolTip TTDiv { get; set; }
		private static RedXToolTip TTMod { get; set; }


		// functions math
		private static RedXToolTip TTBesselI { get; set; }
		private static RedXToolTip TTBesselIe { get; set; }
		private static RedXToolTip TTBesselJ { get; set; }
		private static RedXToolTip TTBesselJe { get; set; }
		private static RedXToolTip TTBesselK { get; set; }
		private static RedXToolTip TTBesselKe { get; set; }
		private static RedXToolTip TTBesselY { get; set; }
		private static RedXToolTip TTBesselYe { get; set; }
		private static RedXToolTip TTStruve { get; set; }
	
		// functions complex
		private static RedXToolTip TTRe { get; set; }
		private static RedXToolTip TTIm { get; set; }
		private static RedXToolTip TTArg { get; set; }
		private static RedXToolTip TTMagnitude { get; set; }
		private static RedXToolTip TTFromPolar { get; set; }
		private static RedXToolTip TTConjugate { get; set; }
		private static RedXToolTip TTComplex { get; set; }
		private static RedXToolTip TTImaginary { get; set; }
		private static RedXToolTip TTPlotComplex { get; set; }

		// functions rounding
		private static RedXToolTip TTBig { get; set; }
		private static RedXToolTip TTCeil { get; set; }
		private static RedXToolTip TTDb10 { get; set; }
		private static RedXToolTip TTRdb10 { get; set; }
		private static RedXToolTip TTDb20 { get; set; }

		/// <summary>
		/// Makes the shared tool tips of the function buttons for the region: one per TT property,
		/// titled with the function name the property carries, and listed by lower-case name for
		/// the worksheet tips that ShowTextToolTip shows.
		/// </summary>
		public static void InitStaticToolTips(string region)
		{
			// Clearing first leaves Dict with only the tooltips made in this call; entries are
			// written by name, so without the clear any key no longer produced would linger.
			Dict.Clear();
			// NonPublic | Static yields the private static properties of the whole partial class,
			// since its parts compile into one type; public and instance properties are not
			// visited.
			foreach (System.Reflection.PropertyInfo p in typeof(WindowFunctions).GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
			{
				// Both checks are needed: the type test skips other private static properties, and
				// the prefix test skips RedXToolTip properties not meant as function tips.
				if (p.PropertyType != typeof(RedXToolTip) || !p.Name.StartsWith("TT")) continue;
				// Drops the two-letter prefix, so TTFromPolar gives FromPolar and TTXCon gives
				// XCon.
				string name = p.Name.Substring(2);
				// Each call creates new objects instead of editing the old ones, so buttons keep
				// showing the previous tooltips until the handler reassigns them. Only Title and
				// German are set here.
				RedXToolTip tt = new RedXToolTip { Title = name, German = region == "German" };
				p.SetValue(null, tt);
				// Keys are lower-cased with the current culture's casing rules, so XCon is stored
				// as xcon, and a lookup must lower its name the same way to find it.
				Dict[name.ToLower()] = tt;
			}
		}
	}
}
