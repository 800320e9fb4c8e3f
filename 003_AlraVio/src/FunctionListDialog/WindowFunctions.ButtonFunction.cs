/*
 * Turns a click on a function-list Button or MenuItem into one call to a write helper
 * (WriteOperator, WriteTextOperator, WriteFunction or WriteClass), then tries to give keyboard
 * focus back to the math box. Control takes two steps: an outer switch keyed on the Button's Name
 * handles the comparison operators and the shape and circuit classes, and everything else falls to
 * an inner switch keyed on a lowercased label. Most keys map to a fixed name, but some first read
 * check controls on the window to raise the numeric argument or build a tag string. The helpers
 * and those check controls belong to other parts of the partial WindowFunctions class; this method
 * keeps no state of its own between clicks.
 */
using Microsoft.Win32;
using AlraVio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace FunctionListDialog
{
    /// <summary>
    /// Logique d'interaction pour WindowFunctions.xaml
    /// </summary>
    public partial class WindowFunctions : Window
    {
        /// <summary>
        /// Shared Click handler: the sender alone decides what gets written, and the routed event
        /// arguments are never read. Each click makes at most one write call, because every case
        /// ends in break. A click that matches no key still reaches the focus step at the end.
        /// </summary>
        public void ButtonFunction_Click(object sender, RoutedEventArgs e)
        {
            // Starts empty so that any sender that is not a Button, such as a MenuItem, matches
            // none of the outer cases and goes straight to the default section.
            string element = "";
            // Only a Button's Name is used here. MenuItems are told apart later by their own Name,
            // in the default section.
            if (sender is Button)
                element = (sender as Button).Name;
            // Outer keys are exact, case-sensitive control Names, so renaming one of these buttons
            // in the XAML moves it out of this switch and into the lowercased lookup below.
            switch (element)
            {
                // Binary comparison
                case "ButtonFunctionFieldLess": WriteOperator("<"); break;
                // Each comparison button writes one operator character. The inequality and
                // equality buttons pass the single Unicode symbols ≤, ≥, ≡ and ≠, not
                // two-character sequences such as "<=".
                case "ButtonFunctionFieldGreater": WriteOperator(">"); break;
                case "ButtonFunctionFieldLessEqual": WriteOperator("≤"); break;
                case "ButtonFunctionFieldGreaterEqual": WriteOperator("≥"); break;
                // The Equal button writes "≡", not "=", so any code that reads the written text
                // back must expect that symbol.
                case "ButtonFunctionFieldEqual": WriteOperator("≡"); break;
                case "ButtonFunctionFieldNotEqual": WriteOperator("≠"); break;
                // Without logical condition --------
                // Mathematical and Trigonometric functions
                case "SplitButtonConvertLen": WriteFunction("len"); break;
                // Three-dimensional shapes
                case "ButtonClassCircle": WriteClass("Circle"); break;
                // Solid-shape buttons pass only a class name to WriteClass; nothing on the window
                // changes what is written.
                case "ButtonClassCube": WriteClass("Cube"); break;
                case "ButtonClassCuboid": WriteClass("Cuboid"); break;
                case "ButtonClassCylinder": WriteClass("Cylinder"); break;
                case "ButtonClassDonut": WriteClass("Donut"); break;
                case "ButtonClassOblique": WriteClass("Oblique"); break;
                case "ButtonClassPipe": WriteClass("Pipe"); break;
                // Two-dimensional shapes
                case "BtnClassPoint": WriteFunction("Point", 2); break;
                case "ButtonClassRectangle": WriteClass("Rectangle"); break;
                case "ButtonClassRhombus": WriteClass("Rhombus"); break;
                case "ButtonClassRhomboid": WriteClass("Rhomboid"); break;
                case "ButtonClassSector": WriteClass("Sector"); break;
                case "ButtonClassSphere": WriteClass("Sphere"); break;
                case "ButtonClassSquare": WriteClass("Square"); break;
                // This Button's Name uses the shorter "Btn" prefix; the case label must match that
                // exact Name, or the click falls through to the label-based switch.
                case "BtnStraight": WriteClass("Straight"); break;
                // Vector follows the same pattern as Point: WriteFunction with 2, not WriteClass.
                case "BtnVector": WriteFunction("Vector", 2); break;
                case "ButtonClassTrapez": WriteClass("Trapez"); break;
                case "ButtonClassTriangle": WriteClass("Triangle"); break;
                // Electric circuits
                case "ButtonClassElectro": WriteClass("Electro"); break;
                // The three circuit classes go through WriteClass like the shapes. Their keys
                // differ only by suffix, so each needs its own exact label.
                case "ButtonClassElectroLC": WriteClass("ElectroLC"); break;
                case "ButtonClassElectroAC": WriteClass("ElectroAC"); break;
                // Reached by every MenuItem and by any Button whose Name is not listed above. It
                // has its own break at the end of the inner switch.
                default:
                    // For a Button the key is its Content lowercased, so the visible label, not
                    // the Name, picks the inner case. For a MenuItem it is the lowercased Name.
                    // Any other sender leaves the key empty, and the inner switch matches nothing.
                    string name = "";
                    if (sender is Button)
                        name = ((sender as Button).Content as string).ToLower();
                    else if (sender is MenuItem)
                        name = (sender as MenuItem).Name.ToLower();
                    // These locals are declared once, before the inner switch, because all switch
                    // sections share one declaration space in C#. Declaring tag or t inside two
                    // different cases would not compile. Each case that uses one assigns it before
                    // reading it.
                    string tag;
                    int t;
                    int avgFunction;
                    int arcFunction;
                    string arcTag;
                    int xFunction;
                    int yFunction;
                    int bubbleFunction;
                    int dotFunction;
                    int ellipseFunction;
                    string ellipseTag;
                    int lineFunction;
                    string lineTag;
                    int plotFunction;
                    string plotTag;
                    int rectFunction;
                    string rectTag;
                    // Inner keys are all lowercase to match the ToLower above. C# rejects
                    // duplicate case labels, so every key appears once, but several keys often
                    // share one call through stacked labels.
                    switch (name)
                    {
                        // Mathematical and Trigonometric functions
                        case "xcon":
                            // Xcon starts with no tag. The Pipe option gives ",0" and the Command
                            // option gives ",0,\"\"". If both are checked, Command wins because it
                            // is tested last.
                            tag = "";
                            if (XconPipe.IsChecked == true)
                                tag = ",0";
                            if (XconCommand.IsChecked == true)
                                tag = ",0,\"\"";
                            // The numeric argument stays 1 whatever is checked; only the tag
                            // string changes.
                            WriteFunction("Xcon", 1, tag);
                            break;
                        // Math Functions
                        case "abs": WriteFunction("Abs"); break;
                        case "add2": WriteFunction("Add2", 2); break;
                        case "div2": WriteFunction("Div2", 2); break;
                        case "dtime": WriteFunction("DTime"); break;
                        case "dtimef": WriteFunction("DTimef"); break;
                        // Stacked labels: "min" and "minab" both write Min with 2, while
                        // "minarray" below writes Min with no number, so the optional parameter's
                        // default of WriteFunction applies.
                        case "min":
                        case "minab": WriteFunction("Min", 2); break;
                        case "minarray": WriteFunction("Min"); break;
                        case "max":
                        case "maxab": WriteFunction("Max", 2); break;
                        case "maxarray": WriteFunction("Max"); break;
                        case "power": WriteFunction("Power", 2); break;
                        case "mul2": WriteFunction("Mul2", 2); break;
                        // Three labels ("rnd", "rndmax", "rndlist") produce the same call. Only
                        // the length-based variants below change the number or add a tag.
                        case "rnd":
                        case "rndmax":
                        case "rndlist": WriteFunction("Rnd"); break;
                        case "rndlenmax": WriteFunction("Rnd", 2); break;
                        // The min/max-with-length variant passes 1 with the tag ",0,"; the Rndf
                        // and URnd families below repeat the same pattern.
                        case "rndlenminmax": WriteFunction("Rnd", 1, ",0,"); break;
                        case "rndf":
                        case "rndfmax":
                        case "rndflist": WriteFunction("Rndf"); break;
                        case "rndflenmax": WriteFunction("Rndf", 2); break;
                        case "rndflenminmax": WriteFunction("Rndf", 1, ",0,"); break;
                        case "round": WriteFunction("Round"); break;
                        case "sign": WriteFunction("Sign"); break;
                        case "sqr": WriteFunction("Sqr"); break;
                        case "sqrt": WriteFunction("Sqrt"); break;
                        case "sub2": WriteFunction("Sub2", 2); break;
                        case "urnd":
                        case "urndmax":
                        case "urndlist": WriteFunction("URnd"); break;
                        case "urndlenmax": WriteFunction("URnd", 2); break;
                        case "urndlenminmax": WriteFunction("URnd", 1, ",0,"); break;
                        // Bitwise Operators
                        case "div": WriteTextOperator("Div"); break;
                        case "mod": WriteTextOperator("Mod"); break;
                        // Bit functions that take two operands pass 2, while Not passes no number
                        // and gets WriteFunction's default.
                        case "andbit": WriteFunction("AndBit", 2); break;
                        case "andbitx": WriteFunction("AndBitX", 2); break;
                        case "excl": WriteFunction("Excl", 2); break;
                        case "fdiv": WriteTextOperator("FDiv"); break;
                        case "incl": WriteFunction("Incl", 2); break;
                        case "embed": WriteFunction("Embed", 2); break;
                        case "not": WriteFunction("Not"); break;
                        case "orbit": WriteFunction("OrBit", 2); break;
                        case "orbitx": WriteFunction("OrBitX", 2); break;
                        case "shl": WriteFunction("Shl", 2); break;
                        case "shr": WriteFunction("Shr", 2); break;
                        case "xorbit": WriteFunction("XorBit", 2); break;
                        case "xorbitx": WriteFunction("XorBitX", 2); break;
                        // The logical And, Or and Xor keys share the text-operator path with Div
                        // and Mod, not the two-operand function path used by AndBit and OrBit.
                        case "and": WriteTextOperator("And"); break;
                        case "or": WriteTextOperator("Or"); break;
                        case "xor": WriteTextOperator("Xor"); break;
                        // Complex Numbers
                        case "arg": WriteFunction("Arg"); break;
                        case "complex": WriteFunction("Complex", 2); break;
                        case "conjugate": WriteFunction("Conjugate"); break;
                        case "frompolar": WriteFunction("FromPolar", 2); break;
                        case "im": WriteFunction("Im"); break;
                        case "imag": WriteFunction("Imag"); break;
                        case "magnitude": WriteFunction("Magnitude"); break;
                        case "re": WriteFunction("Re"); break;
                        // Logarithm Conversions
                        case "big": WriteFunction("Big"); break;
                        case "db10": WriteFunction("Db10"); break;
                        case "rdb10": WriteFunction("Rdb10"); break;
                        case "db20": WriteFunction("db20"); break;
                        case "rdb20": WriteFunction("Rdb20"); break;
                        // Round Functions
                        case "ceil": WriteFunction("Ceil"); break;
                        case "floor": WriteFunction("Floor"); break;
                        case "frac": WriteFunction("Frac"); break;
                        case "int": WriteFunction("Int"); break;
                        case "real": WriteFunction("Real"); break;
                        // Array Functions
                        case "clip":
                        case "clipx": WriteFunction("Clip"); break;
                        case "clipmm": WriteFunction("Clip", 3); break;
                        // ClrRect and GetRect pass 5, the largest fixed number in the array group.
                        case "clrrect": WriteFunction("ClrRect", 5); break;
                        case "count": WriteFunction("Count"); break;
                        case "diff": WriteFunction("Diff"); break;
                        case "dim": WriteFunction("Dim"); break;
                        case "fill": WriteFunction("Fill", 2); break;
                        case "flat": WriteFunction("Flat"); break;
                        case "getat": WriteFunction("GetAt", 3); break;
                        case "getrect": WriteFunction("GetRect", 5); break;
                        case "insert": WriteFunction("Insert", 3); break;
                        case "join": WriteFunction("Join", 2); break;
                        // "minvv"/"maxvv" repeat the Min/Max calls of the math group with 2, and
                        // "mina"/"maxa" repeat the form with no number. The same written text is
                        // reached from two menu groups.
                        case "minvv": WriteFunction("Min", 2); break;
                        case "mina": WriteFunction("Min"); break;
                        case "maxvv": WriteFunction("Max", 2); break;
                        case "maxa": WriteFunction("Max"); break;
                        // "newlen" and "newlenfill" write New with no number or with 2. The plain
                        // "new" key in the generation group writes New with 1 and an optional ",0"
                        // tag instead.
                        case "newlen": WriteFunction("New"); break;
                        case "newlenfill": WriteFunction("New", 2); break;
                        case "patt": WriteFunction("Patt", 2); break;
                        case "pick":
                        // "pick" and "pickx" pass 2 with the tag "\"\"", which, unlike most tags
                        // here, has no leading comma.
                        case "pickx": WriteFunction("Pick", 2, "\"\""); break;
                        // "pickcol" uses the same name and number, but its tag "\"\"," ends with a
                        // comma.
                        case "pickcol": WriteFunction("Pick", 2, "\"\","); break;
                        case "remove":
                        case "removel": WriteFunction("Remove", 2); break;
                        // Remove takes 2 for "remove" and "removel", and 3 only for "removet".
                        case "removet": WriteFunction("Remove", 3); break;
                        case "reverse":
                        case "reversel": WriteFunction("Reverse"); break;
                        case "reverselr": WriteFunction("Reverse", 3); break;
                        case "scalex":
                        case "scale": WriteFunction("Scale"); break;
                        case "scalemm": WriteFunction("Scale", 3); break;
                        case "setat": WriteFunction("SetAt", 4); break;
                        case "split": WriteFunction("Split", 2); break;
                        case "sum": WriteFunction("Sum"); break;
                        case "text": WriteFunction("Text"); break;
                        case "trim":
                        case "triml": WriteFunction("Trim"); break;
                        case "trimt": WriteFunction("Trim", 2); break;
                        // Array Functions by Column
                        case "clrcol": WriteFunction("ClrCol", 2); break;
                        case "cols": WriteFunction("Cols"); break;
                        case "colsums": WriteFunction("ColSums"); break;
                        case "getcol":
                        // In the column group, a "t"/"ti"/"tn" suffix selects a larger number:
                        // GetCol is 2 for "getcol"/"getcolt" and 4 for "getcolti"; RemCol is 2 or
                        // 3.
                        case "getcolt": WriteFunction("GetCol", 2); break;
                        case "getcolti": WriteFunction("GetCol", 4); break;
                        case "remcol":
                        case "remcolt": WriteFunction("RemCol", 2); break;
                        case "remcoltn": WriteFunction("RemCol", 3); break;
                        // Array Functions by Row
                        case "clrrow": WriteFunction("ClrRow", 2); break;
                        case "getrow":
                        case "getrowt": WriteFunction("GetRow", 2); break;
                        // The row group mirrors the column group: GetRow 2 or 4, RemRow 2 or 3,
                        // ClrRow 2.
                        case "getrowti": WriteFunction("GetRow", 4); break;
                        case "remrow":
                        case "remrowt": WriteFunction("RemRow", 2); break;
                        case "remrowtn": WriteFunction("RemRow", 3); break;
                        case "rows": WriteFunction("Rows"); break;
                        case "rowsums": WriteFunction("RowSums"); break;
                        // Sorting Functions
                        case "dsort":
                        case "dsortl":
                        case "dsortt": WriteFunction("DSort"); break;
                        case "dsorttc": WriteFunction("DSort", 2); break;
                        case "sort":
                        case "sortl":
                        case "sortt": WriteFunction("Sort"); break;
                        case "sorttc": WriteFunction("Sort", 2); break;
                        case "textdsort":
                        case "textdsortl":
                        case "textdsortt": WriteFunction("TextDSort"); break;
                        case "textdsorttc": WriteFunction("TextDSort", 2); break;
                        case "textsort":
                        case "textsortl":
                        case "textsortt": WriteFunction("TextSort"); break;
                        case "textsorttc": WriteFunction("TextSort", 2); break;
                        // Set Functions
                        case "intersect":
                        case "intersectttc":
                        case "intersectttcc":
                            // Set functions start at 2. The "ttc" key raises it to 3 and "ttcc" to
                            // 4, so "unionttcc" writes Union with 4.
                            t = 2; tag = "";
                            if (name == "intersectttc") t = 3;
                            if (name == "intersectttcc") t = 4;
                            // Asc gives ",\"asc\"" and Dsc gives ",\"dsc\"". Both assign, not
                            // append, so if both are checked Dsc wins and only one order tag is
                            // written.
                            if (IntersectAsc.IsChecked == true) tag = ",\"asc\"";
                            if (IntersectDsc.IsChecked == true) tag = ",\"dsc\"";
                            WriteFunction("Intersect", t, tag);
                            break;
                        case "setdiff":
                        case "setdiffttc":
                        case "setdiffttcc":
                            // SetDiff follows the same rule as Intersect: base 2, 3 for
                            // "setdiffttc", 4 for "setdiffttcc", and Dsc overrides Asc.
                            t = 2; tag = "";
                            if (name == "setdiffttc") t = 3;
                            if (name == "setdiffttcc") t = 4;
                            if (SetDiffAsc.IsChecked == true) tag = ",\"asc\"";
                            if (SetDiffDsc.IsChecked == true) tag = ",\"dsc\"";
                            WriteFunction("SetDiff", t, tag);
                            break;
                        case "setxor":
                        case "setxorttc":
                        case "setxorttcc":
                            // SetXor uses the same numbering and the same order-tag rule as the
                            // other set functions.
                            t = 2; tag = "";
                            if (name == "setxorttc") t = 3;
                            if (name == "setxorttcc") t = 4;
                            if (SetXorAsc.IsChecked == true) tag = ",\"asc\"";
                            if (SetXorDsc.IsChecked == true) tag = ",\"dsc\"";
                            WriteFunction("SetXor", t, tag);
                            break;
                        case "union":
                        case "unionttc":
                        case "unionttcc":
                            // Union uses the same numbering and order tags as the other set
                            // functions.
                            t = 2; tag = "";
                            if (name == "unionttc") t = 3;
                            if (name == "unionttcc") t = 4;
                            if (UnionAsc.IsChecked == true) tag = ",\"asc\"";
                            if (UnionDsc.IsChecked == true) tag = ",\"dsc\"";
                            WriteFunction("Union", t, tag);
                            break;
                        case "unique":
                        case "uniquet":
                        case "uniquetc":
                            // Unique starts at 1, not 2. Only "uniquetc" raises it to 2, and
                            // "uniquet" stays at 1.
                            t = 1; tag = "";
                            if (name == "uniquetc") t = 2;
                            if (UniqueAsc.IsChecked == true) tag = ",\"asc\"";
                            if (UniqueDsc.IsChecked == true) tag = ",\"dsc\"";
                            WriteFunction("Unique", t, tag);
                            break;
                        // Matrix Functions
                        case "append": WriteFunction("Append"); break;
                        case "chol":
                        case "cholm": WriteFunction("Chol"); break;
                        // "cholm1" writes Chol with 1 and the tag ",1"; "chol" and "cholm" write
                        // it with no number and no tag.
                        case "cholm1": WriteFunction("Chol", 1, ",1"); break;
                        case "det": WriteFunction("Det"); break;
                        case "diag":
                        case "diaga":
                        case "diagl": WriteFunction("Diag"); break;
                        // Diag takes the default for "diag"/"diaga"/"diagl", 2 for
                        // "diagab"/"diagav", and 3 for "diagabv". Matrix below follows the same
                        // pattern.
                        case "diagab":
                        case "diagav": WriteFunction("Diag", 2); break;
                        case "diagabv": WriteFunction("Diag", 3); break;
                        case "getdiag": WriteFunction("GetDiag"); break;
                        case "invm": WriteFunction("Invm"); break;
                        case "lotri": WriteFunction("LoTri"); break;
                        case "lu": WriteFunction("LU"); break;
                        case "matrix":
                        case "matrixa": WriteFunction("Matrix"); break;
                        case "matrixav": WriteFunction("Matrix", 2); break;
                        case "matrixabv": WriteFunction("Matrix", 3); break;
                        // Mulx is the one matrix entry written through WriteTextOperator.
                        case "mulx": WriteTextOperator("Mulx"); break;
                        case "mpower": WriteFunction("MPower", 2); break;
                        case "mtimes": WriteFunction("MTimes", 2); break;
                        case "norm1": WriteFunction("Norm1"); break;
                        case "norm2": WriteFunction("Norm2"); break;
                        case "qr": WriteFunction("QR"); break;
                        case "recon": WriteFunction("Recon"); break;
                        case "svd": WriteFunction("Svd"); break;
                        case "trans": WriteFunction("Trans"); break;
                        case "uptri": WriteFunction("UpTri"); break;
                        // YawPR passes 3, the only fixed number above 2 in the matrix group.
                        case "yawpr": WriteFunction("YawPR", 3); break;
                        // Graph
                        case "arc":
                            // Arc starts at 6 and the Id option raises it to 7. Style options use
                            // +=, so several can stack in a fixed order: solid, dash, dot,
                            // thickness, color. With Id, Dash and Color checked, this gives 7 and
                            // ",\"dash\",\"color:#\"".
                            arcFunction = 6; arcTag = "";
                            if (ArcId.IsChecked == true)
                                arcFunction++;
                            if (ArcSolid.IsChecked == true) arcTag += ",\"solid\"";
                            if (ArcDash.IsChecked == true) arcTag += ",\"dash\"";
                            if (ArcDot.IsChecked == true) arcTag += ",\"dot\"";
                            // The thickness and color tags end at the colon or "#", with no value
                            // after them.
                            if (ArcThickness.IsChecked == true) arcTag += ",\"thickness:\"";
                            if (ArcColor.IsChecked == true) arcTag += ",\"color:#\"";
                            WriteFunction("Arc", arcFunction, arcTag);
                            break;
                        case "axisx":
                            // AxisX and AxisY start at 2 and add one when their Id option is
                            // checked; they take no tag.
                            xFunction = 2;
                            if (AxisXId.IsChecked == true)
                                xFunction++;
                            WriteFunction("AxisX", xFunction);
                            break;
                        case "axisy":
                            yFunction = 2;
                            if (AxisYId.IsChecked == true)
                                yFunction++;
                            WriteFunction("AxisY", yFunction);
                            break;
                        case "bubble":
                            // Bubble and Dot start at 3 and go to 4 with their Id option; they
                            // take no style tags.
                            bubbleFunction = 3;
                            if (BubbleId.IsChecked == true)
                                bubbleFunction++;
                            WriteFunction("Bubble", bubbleFunction);
                            break;
                        case "dot":
                            dotFunction = 3;
                            if (DotId.IsChecked == true)
                                dotFunction++;
                            WriteFunction("Dot", dotFunction);
                            break;
                        case "ellipse":
                            // Ellipse starts at 4, or 5 with Id. It appends the same five style
                            // tags as Arc, in the same order.
                            ellipseFunction = 4; ellipseTag = "";
                            if (EllipseId.IsChecked == true)
                                ellipseFunction++;
                            if (EllipseSolid.IsChecked == true) ellipseTag += ",\"solid\"";
                            if (EllipseDash.IsChecked == true) ellipseTag += ",\"dash\"";
                            if (EllipseDot.IsChecked == true) ellipseTag += ",\"dot\"";
                            if (EllipseThickness.IsChecked == true) ellipseTag += ",\"thickness:\"";
                            if (EllipseColor.IsChecked == true) ellipseTag += ",\"color:#\"";
                            WriteFunction("Ellipse", ellipseFunction, ellipseTag);
                            break;
                        case "line":
                            // Line uses the same base of 4 as Ellipse, and adds a sixth possible
                            // tag, ",\"title:\"", after color.
                            lineFunction = 4; lineTag = "";
                            if (LineId.IsChecked == true)
                                lineFunction++;
                            if (LineSolid.IsChecked == true) lineTag += ",\"solid\"";
                            if (LineDash.IsChecked == true) lineTag += ",\"dash\"";
                            if (LineDot.IsChecked == true) lineTag += ",\"dot\"";
                            if (LineThickness.IsChecked == true) lineTag += ",\"thickness:\"";
                            if (LineColor.IsChecked == true) lineTag += ",\"color:#\"";
                            if (LineTitle.IsChecked == true) lineTag += ",\"title:\"";
                            WriteFunction("Line", lineFunction, lineTag);
                            break;
                        case "plot":
                        case "plot2":
                            // Plot starts at 1. "plot2" and the Id option each add one, so the
                            // number ranges from 1 to 3; for example, "plot2" with Id checked
                            // gives 3.
                            plotFunction = 1; plotTag = "";
                            if (name == "plot2") plotFunction++;
                            if (PlotId.IsChecked == true)
                                plotFunction++;
                            // Plot tags stack in the order they are tested: thickness, color,
                            // title, the three line styles, line/spline/step/point, then the
                            // markers. For example, Color plus Dash plus Circle gives
                            // ",\"color:#\",\"dash\",\"marker:circle\"".
                            if (PlotThickness.IsChecked == true) plotTag += ",\"thickness:\"";
                            if (PlotColor.IsChecked == true) plotTag += ",\"color:#\"";
                            if (PlotTitle.IsChecked == true) plotTag += ",\"title:\"";
                            if (PlotSolid.IsChecked == true) plotTag += ",\"solid\"";
                            if (PlotDash.IsChecked == true) plotTag += ",\"dash\"";
                            if (PlotDot.IsChecked == true) plotTag += ",\"dot\"";
                            if (PlotLine.IsChecked == true) plotTag += ",\"line\"";
                            if (PlotSpline.IsChecked == true) plotTag += ",\"spline\"";
                            if (PlotStep.IsChecked == true) plotTag += ",\"step\"";
                            if (PlotPoint.IsChecked == true) plotTag += ",\"point\"";
                            if (PlotCircle.IsChecked == true) plotTag += ",\"marker:circle\"";
                            if (PlotCross.IsChecked == true) plotTag += ",\"marker:cross\"";
                            if (PlotDiamond.IsChecked == true) plotTag += ",\"marker:diamond\"";
                            if (PlotMLine.IsChecked == true) plotTag += ",\"marker:line\"";
                            if (PlotSquare.IsChecked == true) plotTag += ",\"marker:square\"";
                            if (PlotTriangle.IsChecked == true) plotTag += ",\"marker:triangle\"";
                            // The generic marker tag is appended after any named marker tags, so
                            // checking Square and Marker together writes both.
                            if (PlotMarker.IsChecked == true) plotTag += ",\"marker:\"";
                            WriteFunction("Plot", plotFunction, plotTag);
                            break;
                        case "plotcomplex":
                            // The complex-plot key writes Plot with 1 and the tag "+i", which has
                            // no leading comma.
                            WriteFunction("Plot", 1, "+i");
                            break;
                        case "plotfiven":
                            // PlotFiveN reuses plotFunction: 1 by default, 2 when its Id option is
                            // checked, and no tag.
                            plotFunction = 1;
                            if (PlotFiveNId.IsChecked == true) plotFunction++;
                            WriteFunction("PlotFiveN", plotFunction);
                            break;
                        case "rect":
                            // Rect starts at 4, or 5 with Id. It takes the same six tags as Line,
                            // in the same order: solid, dash, dot, thickness, color, title.
                            rectFunction = 4; rectTag = "";
                            if (RectId.IsChecked == true)
                                rectFunction++;
                            if (RectSolid.IsChecked == true) rectTag += ",\"solid\"";
                            if (RectDash.IsChecked == true) rectTag += ",\"dash\"";
                            if (RectDot.IsChecked == true) rectTag += ",\"dot\"";
                            if (RectThickness.IsChecked == true) rectTag += ",\"thickness:\"";
                            if (RectColor.IsChecked == true) rectTag += ",\"color:#\"";
                            if (RectTitle.IsChecked == true) rectTag += ",\"title:\"";
                            WriteFunction("Rect", rectFunction, rectTag);
                            break;
                        // Applied Functions
                        case "capa": WriteFunction("Capa", 2); break;
                        case "coil": WriteFunction("Coil", 2); break;
                        case "coilf": WriteFunction("Coilf", 2); break;
                        case "coilz": WriteFunction("Coilz", 2); break;
                        case "lineres": WriteFunction("Lineres", 3); break;
                        case "rctime": WriteFunction("RCTime", 2); break;
                        case "rcload": WriteFunction("RCLoad", 4); break;
                        case "rcunload": WriteFunction("RCUnload", 4); break;
                        case "rectify1": WriteFunction("Rectify1", 6); break;
                        case "rectify2": WriteFunction("Rectify2", 6); break;
                        // Funzioni Finanziarie
                        case "ddb":
                            // DDB always passes 4 with the fixed tag ",2".
                            WriteFunction("DDB", 4, ",2");
                            break;
                        case "fv":
                            // avgFunction is reused as the numeric argument for all the financial
                            // keys. FV starts at 3, and the FV/PV option raises it to 4.
                            avgFunction = 3; tag = "";
                            if (FVPV.IsChecked == true) avgFunction++;
                            // Either due option sets the tag and resets the number to 3,
                            // cancelling the raise above. With both the PV option and DueBegin
                            // checked, the result is 3 and ",0,1". DueEnd is tested last, so it
                            // wins over DueBegin with ",0,0".
                            if (FvDueBegin.IsChecked == true) { tag = ",0,1"; avgFunction = 3; }
                            if (FvDueEnd.IsChecked == true) { tag = ",0,0"; avgFunction = 3; }
                            WriteFunction("FV", avgFunction, tag);
                            break;
                        case "ipmt":
                            // IPmt follows the FV rule from a base of 4: 5 with its FV option,
                            // back to 4 with either due option, and DueEnd overrides DueBegin.
                            avgFunction = 4; tag = "";
                            if (IPmtFV.IsChecked == true) avgFunction++;
                            if (IPmtDueBegin.IsChecked == true) { tag = ",0,1"; avgFunction = 4; }
                            if (IPmtDueEnd.IsChecked == true) { tag = ",0,0"; avgFunction = 4; }
                            WriteFunction("IPmt", avgFunction, tag);
                            break;
                        case "irr":
                            // IRR writes 1, or 2 when the guess option is checked; it takes no
                            // tag.
                            avgFunction = 1;
                            if (IRRGuess.IsChecked == true) avgFunction++;
                            WriteFunction("IRR", avgFunction);
                            break;
                        case "mirr":
                            WriteFunction("MIRR", 3);
                            break;
                        case "nper":
                            // NPer follows the FV rule exactly: base 3, 4 with its FV option,
                            // reset to 3 with ",0,1" or ",0,0" when a due option is checked.
                            avgFunction = 3; tag = "";
                            if (NPerFV.IsChecked == true) avgFunction++;
                            if (NPerDueBegin.IsChecked == true) { tag = ",0,1"; avgFunction = 3; }
                            if (NPerDueEnd.IsChecked == true) { tag = ",0,0"; avgFunction = 3; }
                            WriteFunction("NPer", avgFunction, tag);
                            break;
                        case "npv":
                            WriteFunction("NPV", 2);
                            break;
                        case "pmt":
                            // Pmt uses the same base-3 rule and due tags as FV and NPer.
                            avgFunction = 3; tag = "";
                            if (PmtFV.IsChecked == true) avgFunction++;
                            if (PmtDueBegin.IsChecked == true) { tag = ",0,1"; avgFunction = 3; }
                            if (PmtDueEnd.IsChecked == true) { tag = ",0,0"; avgFunction = 3; }
                            WriteFunction("Pmt", avgFunction, tag);
                            break;
                        case "ppmt":
                            // PPmt matches IPmt: base 4, one more with its FV option, reset to 4
                            // when a due option is checked.
                            avgFunction = 4; tag = "";
                            if (PPmtFV.IsChecked == true) avgFunction++;
                            if (PPmtDueBegin.IsChecked == true) { tag = ",0,1"; avgFunction = 4; }
                            if (PPmtDueEnd.IsChecked == true) { tag = ",0,0"; avgFunction = 4; }
                            WriteFunction("PPmt", avgFunction, tag);
                            break;
                        case "pv":
                            // PV uses the same base-3 rule and due tags as FV.
                            avgFunction = 3; tag = "";
                            if (PVFV.IsChecked == true) avgFunction++;
                            if (PvDueBegin.IsChecked == true) { tag = ",0,1"; avgFunction = 3; }
                            if (PvDueEnd.IsChecked == true) { tag = ",0,0"; avgFunction = 3; }
                            WriteFunction("PV", avgFunction, tag);
                            break;
                        case "rate":
                            // Rate begins like FV, with base 3, its FV option adding one, and a
                            // due option resetting the number and setting the tag.
                            avgFunction = 3; tag = "";
                            if (RateFV.IsChecked == true) avgFunction++;
                            if (RateDueBegin.IsChecked == true) { tag = ",0,1"; avgFunction = 3; }
                            if (RateDueEnd.IsChecked == true) { tag = ",0,0"; avgFunction = 3; }
                            // The guess option always resets the number to 3 and leaves a trailing
                            // comma on the tag.
                            if (RateGuss.IsChecked == true)
                            {
                                // With no due option, the tag becomes ",0,0,". With DueBegin it
                                // becomes ",0,1,", and with DueEnd ",0,0,", because the comma is
                                // appended to the tag already built.
                                if (tag == "")
                                    tag = ",0,0,";
                                else
                                    tag += ",";
                                // This reset also undoes the raise from the FV option, so the
                                // guess option always yields 3.
                                avgFunction = 3;
                            }
                            WriteFunction("Rate", avgFunction, tag);
                            break;
                        case "sln":
                            WriteFunction("SLN", 3);
                            break;
                        case "syd":
                            WriteFunction("SYD", 4);
                            break;
                        // Generation
                        case "fibonacci": WriteFunction("Fibonacci"); break;
                        case "impulse": WriteFunction("Impulse", 3); break;
                        case "linrange": WriteFunction("LinRange", 3); break;
                        case "linspace": WriteFunction("LinSpace", 3); break;
                        case "logspace": WriteFunction("LogSpace", 3); break;
                        case "new":
                            // The plain "new" key writes New with 1, plus ",0" when the fill
                            // option is checked.
                            tag = "";
                            if (NewFill.IsChecked == true) tag = ",0";
                            WriteFunction("New", 1, tag);
                            break;
                        case "period":
                            // Period passes 4. Offset gives ",0" and Delay gives ",0,0"; Delay is
                            // tested last, so it replaces Offset.
                            avgFunction = 4; tag = "";
                            if (PeriodOffset.IsChecked == true) tag = ",0";
                            if (PeriodDelay.IsChecked == true) tag = ",0,0";
                            WriteFunction("Period", avgFunction, tag);
                            break;
                        case "periodpuls": WriteFunction("PeriodPuls", 4); break;
                        case "rectwave":
                            // RectWave passes 5 and SawWave passes 4. Each adds ",0" when its
                            // delay option is checked.
                            avgFunction = 5; tag = "";
                            if (RectWaveDelay.IsChecked == true) tag = ",0";
                            WriteFunction("RectWave", avgFunction, tag);
                            break;
                        case "sawwave":
                            avgFunction = 4; tag = "";
                            if (SawWaveDelay.IsChecked == true) tag = ",0";
                            WriteFunction("SawWave", avgFunction, tag);
                            break;
                        case "sinwave":
                            // SinWave passes 4. Mean, Phase and Delay set tags of one, two and
                            // three ",0" pieces; each assigns, so the last checked option wins.
                            // With Mean and Delay checked, the tag is ",0,0,0".
                            avgFunction = 4; tag = "";
                            if (SinWaveMean.IsChecked == true) tag = ",0";
                            if (SinWavePhase.IsChecked == true) tag = ",0,0";
                            if (SinWaveDelay.IsChecked == true) tag = ",0,0,0";
                            WriteFunction("SinWave", avgFunction, tag);
                            break;
                        case "stdwave": WriteFunction("StdWave"); break;
                        case "step": WriteFunction("Step", 3); break;
                        case "triwave": WriteFunction("TriWave", 5); break;
                        // Hyperbolic
                        case "acosh":
                            // Every hyperbolic key follows one pattern: 1 with an angle-unit tag.
                            // Unlike the quoted style tags of the graph keys, these tags (",deg"
                            // or ",rad") carry no quotes.
                            tag = "";
                            if (AcoshDeg.IsChecked == true) tag = ",deg";
                            // The radian test comes after the degree test, so if both are checked
                            // the tag is ",rad".
                            if (AcoshRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Acosh", 1, tag);
                            break;
                        case "acoth":
                            tag = "";
                            if (AcothDeg.IsChecked == true) tag = ",deg";
                            if (AcothRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Acoth", 1, tag);
                            break;
                        case "acsch":
                            tag = "";
                            if (AcschDeg.IsChecked == true) tag = ",deg";
                            if (AcschRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Acsch", 1, tag);
                            break;
                        case "asinh":
                            tag = "";
                            if (AsinhDeg.IsChecked == true) tag = ",deg";
                            if (AsinhRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Asinh", 1, tag);
                            break;
                        case "asech":
                            tag = "";
                            if (AsechDeg.IsChecked == true) tag = ",deg";
                            if (AsechRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Asech", 1, tag);
                            break;
                        case "atanh":
                            tag = "";
                            if (AtanhDeg.IsChecked == true) tag = ",deg";
                            if (AtanhRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Atanh", 1, tag);
                            break;
                        case "cosh":
                            tag = "";
                            if (CoshDeg.IsChecked == true) tag = ",deg";
                            if (CoshRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Cosh", 1, tag);
                            break;
                        case "coth":
                            tag = "";
                            if (CothDeg.IsChecked == true) tag = ",deg";
                            if (CothRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Coth", 1, tag);
                            break;
                        case "csch":
                            tag = "";
                            if (CschDeg.IsChecked == true) tag = ",deg";
                            if (CschRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Csch", 1, tag);
                            break;
                        case "sech":
                            tag = "";
                            if (SechDeg.IsChecked == true) tag = ",deg";
                            if (SechRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Sech", 1, tag);
                            break;
                        case "sinh":
                            tag = "";
                            if (SinhDeg.IsChecked == true) tag = ",deg";
                            if (SinhRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Sinh", 1, tag);
                            break;
                        case "tanh":
                            tag = "";
                            if (TanhDeg.IsChecked == true) tag = ",deg";
                            if (TanhRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Tanh", 1, tag);
                            break;
                        // Logarithmic functions
                        case "exp": WriteFunction("Exp"); break;
                        case "ln": WriteFunction("Ln"); break;
                        case "log": WriteFunction("Log"); break;
                        case "log2": WriteFunction("Log2"); break;
                        case "log8": WriteFunction("Log8"); break;
                        case "log16": WriteFunction("Log16"); break;
                        // Special Function
                        case "besseli": WriteFunction("BesselI", 2); break;
                        case "besselie": WriteFunction("BesselIe", 2); break;
                        case "besselj": WriteFunction("BesselJ", 2); break;
                        case "besselje": WriteFunction("BesselJe", 2); break;
                        case "besselk": WriteFunction("BesselK", 2); break;
                        case "besselke": WriteFunction("BesselKe", 2); break;
                        case "bessely": WriteFunction("BesselY", 2); break;
                        case "besselye": WriteFunction("BesselYe", 2); break;
                        case "struve": WriteFunction("Struve", 2); break;
                        case "beta": WriteFunction("Beta", 2); break;
                        case "erf": WriteFunction("Erf"); break;
                        case "erfc": WriteFunction("Erfc"); break;
                        case "factorial": WriteFunction("Factorial"); break;
                        case "factorialln": WriteFunction("FactorialLn"); break;
                        // IBeta is the only special function here that passes 3; the others pass 2
                        // or nothing.
                        case "ibeta": WriteFunction("IBeta", 3); break;
                        case "ierf": WriteFunction("Ierf"); break;
                        case "ierfc": WriteFunction("Ierfc"); break;
                        case "ipsi": WriteFunction("Ipsi"); break;
                        case "psi": WriteFunction("Psi"); break;
                        // Signal Function
                        case "sound":
                            // Sound starts with 1 and an empty tag, and the nested tests below
                            // build the tag.
                            t = 1; tag = "";
                            if (name == "soundlr") t = 2;
                            // Without braces, the first else pairs with the inner SoundLevel test
                            // and the second with the outer SoundLoop test. That gives four
                            // outcomes: Loop plus Level is ",loop,1", Loop alone is ",loop", Level
                            // alone is ",0,1", and neither leaves the tag empty.
                            if (SoundLoop.IsChecked == true)
                                if (SoundLevel.IsChecked == true)
                                    tag = ",loop,1";
                                else
                                    tag = ",loop";
                            else
                                if (SoundLevel.IsChecked == true)
                                tag = ",0,1";
                            WriteFunction("Sound", t, tag);
                            break;
                        // Statistical Functions
                        case "binomial": WriteFunction("Binomial", 2); break;
                        case "binomialln": WriteFunction("BinomialLn", 2); break;
                        case "ecd": WriteFunction("Ecd", 2); break;
                        case "ecdf": WriteFunction("Ecdf"); break;
                        case "ecdfss": WriteFunction("Ecdf", 3); break;
                        case "eicd": WriteFunction("Eicd", 2); break;
                        case "eicdf": WriteFunction("Eicdf"); break;
                        case "eicdfss": WriteFunction("Eicdf", 3); break;
                        case "mnpc": WriteFunction("Mnpc", 2); break;
                        case "mnpd": WriteFunction("Mnpd", 2); break;
                        case "aver": WriteFunction("Aver"); break;
                        case "covari": WriteFunction("Covari", 2); break;
                        case "cusum": WriteFunction("CuSum"); break;
                        case "entropy": WriteFunction("Entropy"); break;
                        case "fivenum": WriteFunction("FiveNum"); break;
                        case "gmean": WriteFunction("GMean"); break;
                        case "hmean": WriteFunction("HMean"); break;
                        case "iquart": WriteFunction("IQuart"); break;
                        case "kurt": WriteFunction("Kurt"); break;
                        case "lquart": WriteFunction("LQuart"); break;
                        case "mean": WriteFunction("Mean"); break;
                        case "meanstdev": WriteFunction("MeanStDev"); break;
                        case "meanvari": WriteFunction("MeanVari"); break;
                        case "median": WriteFunction("Median"); break;
                        case "moveaver": WriteFunction("MoveAver", 2); break;
                        case "prod": WriteFunction("Prod"); break;
                        case "qran": WriteFunction("QRan"); break;
                        case "rms": WriteFunction("Rms"); break;
                        case "scovari": WriteFunction("SCovari", 2); break;
                        case "skurt": WriteFunction("SKurt"); break;
                        case "skew": WriteFunction("Skew"); break;
                        case "sskew": WriteFunction("SSkew"); break;
                        case "svari": WriteFunction("SVari"); break;
                        case "stdev": WriteFunction("StDev"); break;
                        case "sstdev": WriteFunction("SStDev"); break;
                        case "uquart": WriteFunction("UQuart"); break;
                        case "vari": WriteFunction("Vari"); break;
                        // Trigonometric
                        case "acos":
                            // Trigonometric keys repeat the hyperbolic pattern: 1 with ",deg" or
                            // ",rad", and radians win if both options are checked.
                            tag = "";
                            if (AcosDeg.IsChecked == true) tag = ",deg";
                            if (AcosRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Acos", 1, tag);
                            break;
                        case "acot":
                            tag = "";
                            if (AcotDeg.IsChecked == true) tag = ",deg";
                            if (AcotRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Acot", 1, tag);
                            break;
                        case "acsc":
                            tag = "";
                            if (AcscDeg.IsChecked == true) tag = ",deg";
                            if (AcscRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Acsc", 1, tag);
                            break;
                        case "asec":
                            tag = "";
                            if (AsecDeg.IsChecked == true) tag = ",deg";
                            if (AsecRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Asec", 1, tag);
                            break;
                        case "asin":
                            tag = "";
                            if (AsinDeg.IsChecked == true) tag = ",deg";
                            if (AsinRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Asin", 1, tag);
                            break;
                        case "atan":
                            tag = "";
                            if (AtanDeg.IsChecked == true) tag = ",deg";
                            if (AtanRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Atan", 1, tag);
                            break;
                        case "cos":
                            tag = "";
                            if (CosDeg.IsChecked == true) tag = ",deg";
                            if (CosRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Cos", 1, tag);
                            break;
                        case "cot":
                            tag = "";
                            if (CotDeg.IsChecked == true) tag = ",deg";
                            if (CotRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Cot", 1, tag);
                            break;
                        case "csc":
                            tag = "";
                            if (CscDeg.IsChecked == true) tag = ",deg";
                            if (CscRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Csc", 1, tag);
                            break;
                        // Deg and Rad, the angle-conversion keys, take no unit option, unlike the
                        // trigonometric functions around them.
                        case "deg": WriteFunction("Deg"); break;
                        case "sec":
                            tag = "";
                            if (SecDeg.IsChecked == true) tag = ",deg";
                            if (SecRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Sec", 1, tag);
                            break;
                        case "rad":               
                            WriteFunction("Rad");
                            break;
                        case "sin":
                            tag = "";
                            if (SinDeg.IsChecked == true) tag = ",deg";
                            if (SinRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Sin", 1, tag);
                            break;
                        case "sinc":
                            tag = "";
                            if (SincDeg.IsChecked == true) tag = ",deg";
                            if (SincRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Sinc", 1, tag);
                            break;
                        case "tan":
                            tag = "";
                            if (TanDeg.IsChecked == true) tag = ",deg";
                            if (TanRad.IsChecked == true) tag = ",rad";
                            WriteFunction("Tan", 1, tag);
                            break;
                        // Vectors
                        case "angular":
                            // Each vector function has three forms: 2 for the plain key, 4 for the
                            // "xy" key, and 1 with the tag "Point(,),Point(,)" for the "pp" key.
                            WriteFunction("Angular", 2);
                            break;
                        case "angularxy":
                            WriteFunction("Angular", 4);
                            break;
                        case "angularpp":
                            // The "pp" tag has no leading comma and holds two empty Point calls.
                            WriteFunction("Angular", 1, "Point(,),Point(,)");
                            break;
                        case "cone":
                            WriteFunction("Cone", 2);
                            break;
                        case "distance":
                            WriteFunction("Distance", 2);
                            break;
                        case "distancexy":
                            WriteFunction("Distance", 4);
                            break;
                        case "distancepp":
                            WriteFunction("Distance", 1, "Point(,),Point(,)");
                            break;
                        case "grad":
                            WriteFunction("Grad", 2);
                            break;
                        case "gradxy":
                            WriteFunction("Grad", 4);
                            break;
                        case "gradpp":
                            WriteFunction("Grad", 1, "Point(,),Point(,)");
                            break;
                        case "position":
                            WriteFunction("Position", 2);
                            break;
                        case "positionxy":
                            WriteFunction("Position", 4);
                            break;
                        case "positionpp":
                            WriteFunction("Position", 1, "Point(,),Point(,)");
                            break;
                        case "pyramid":
                            // Pyramid is the one vector key that passes a fixed tag, ",4",
                            // alongside 2.
                            WriteFunction("Pyramid", 2, ",4");
                            break;
                        case "taxicap":
                            // Taxicap follows the same three-form scheme as Angular, Distance,
                            // Grad and Position.
                            WriteFunction("Taxicap", 2);
                            break;
                        case "taxicapxy":
                            WriteFunction("Taxicap", 4);
                            break;
                        case "taxicappp":
                            WriteFunction("Taxicap", 1, "Point(,),Point(,)");
                            break;
                    }
                    // Ends the outer default section after the inner switch. An inner key with no
                    // matching case lands here too, with nothing written.
                    break;
            }
           
            // This runs after every branch, including names that matched nothing. It tests
            // MathBox.ActiveMathBox but focuses MathBox.ActualMathBox. Focusable is checked first,
            // since WPF's Focus() does nothing on an element that cannot take focus.
            if (MathBox.ActiveMathBox != null)
                if (MathBox.ActualMathBox.Focusable)
                    MathBox.ActualMathBox.Focus();
        }
    }
}
