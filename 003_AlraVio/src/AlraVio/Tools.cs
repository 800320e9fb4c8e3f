using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Alravio
{
    /// <summary>
    /// Program-wide helpers: image and help paths, message boxes, the table of built-in function
    /// names, and conversions of the grid's TChar strings. A TChar string ends at the first
    /// character whose dblChar is 0, or at the end of the array.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Absolute file URI of the Resources folder beside the program, ending in '/', so that
        /// ResourcePath + "close16.png" forms an absolute URI.
        /// </summary>
        public static readonly string ResourcePath =
            new Uri(Path.Combine(AppContext.BaseDirectory, "Resources") + Path.DirectorySeparatorChar).AbsoluteUri;

        /// <summary>
        /// Base of the online manual; the language folder and the topic follow it, as in
        /// MainWindow's manual menu item.
        /// </summary>
        const string ManualUrl = "http://www.calculator-manual.example/";

        /// <summary>
        /// Marks the next character of an escaped name as a symbol (Greek) character, as
        /// TextGrid.SelectedEscName writes it: "\u001Bw" stands for ω.
        /// </summary>
        const char Esc = '\u001B';

        /// <summary>
        /// Every built-in function name, lower case, as the scanner and the function window look
        /// it up. The names are those the function window writes into the grid; IsMultiArg is set
        /// where it writes more than one argument slot or an option such as ",deg". Operator
        /// names are kept so the function window finds their buttons, but the scanner does not
        /// read them as functions. Which functions the free edition offers is not recorded, so
        /// IsFreeware keeps its default false.
        /// </summary>
        public static List<Functions> functions = new List<Functions>
        {
            new Functions { name = "abs" },
            new Functions { name = "acos", IsMultiArg = true },
            new Functions { name = "acosh", IsMultiArg = true },
            new Functions { name = "acot", IsMultiArg = true },
            new Functions { name = "acoth", IsMultiArg = true },
            new Functions { name = "acsc", IsMultiArg = true },
            new Functions { name = "acsch", IsMultiArg = true },
            new Functions { name = "add2", IsMultiArg = true },
            new Functions { name = "andbit", IsMultiArg = true },
            new Functions { name = "andbitx", IsMultiArg = true },
            new Functions { name = "angular", IsMultiArg = true },
            new Functions { name = "append" },
            new Functions { name = "arc", IsMultiArg = true },
            new Functions { name = "arg" },
            new Functions { name = "asec", IsMultiArg = true },
            new Functions { name = "asech", IsMultiArg = true },
            new Functions { name = "asin", IsMultiArg = true },
            new Functions { name = "asinh", IsMultiArg = true },
            new Functions { name = "atan", IsMultiArg = true },
            new Functions { name = "atanh", IsMultiArg = true },
            new Functions { name = "aver" },
            new Functions { name = "axisx", IsMultiArg = true },
            new Functions { name = "axisy", IsMultiArg = true },
            new Functions { name = "besseli", IsMultiArg = true },
            new Functions { name = "besselie", IsMultiArg = true },
            new Functions { name = "besselj", IsMultiArg = true },
            new Functions { name = "besselje", IsMultiArg = true },
            new Functions { name = "besselk", IsMultiArg = true },
            new Functions { name = "besselke", IsMultiArg = true },
            new Functions { name = "bessely", IsMultiArg = true },
            new Functions { name = "besselye", IsMultiArg = true },
            new Functions { name = "beta", IsMultiArg = true },
            new Functions { name = "big" },
            new Functions { name = "binomial", IsMultiArg = true },
            new Functions { name = "binomialln", IsMultiArg = true },
            new Functions { name = "bubble", IsMultiArg = true },
            new Functions { name = "capa", IsMultiArg = true },
            new Functions { name = "ceil" },
            new Functions { name = "chol", IsMultiArg = true },
            new Functions { name = "circle", IsMultiArg = true },
            new Functions { name = "clip", IsMultiArg = true },
            new Functions { name = "clrcol", IsMultiArg = true },
            new Functions { name = "clrrect", IsMultiArg = true },
            new Functions { name = "clrrow", IsMultiArg = true },
            new Functions { name = "coil", IsMultiArg = true },
            new Functions { name = "coilf", IsMultiArg = true },
            new Functions { name = "coilz", IsMultiArg = true },
            new Functions { name = "cols" },
            new Functions { name = "colsums" },
            new Functions { name = "combi", IsMultiArg = true },
            new Functions { name = "combir", IsMultiArg = true },
            new Functions { name = "complex", IsMultiArg = true },
            new Functions { name = "cone", IsMultiArg = true },
            new Functions { name = "conjugate" },
            new Functions { name = "cos", IsMultiArg = true },
            new Functions { name = "cosh", IsMultiArg = true },
            new Functions { name = "cot", IsMultiArg = true },
            new Functions { name = "coth", IsMultiArg = true },
            new Functions { name = "count" },
            new Functions { name = "covari", IsMultiArg = true },
            new Functions { name = "csc", IsMultiArg = true },
            new Functions { name = "csch", IsMultiArg = true },
            new Functions { name = "cube", IsMultiArg = true },
            new Functions { name = "cuboid", IsMultiArg = true },
            new Functions { name = "cusum" },
            new Functions { name = "cylinder", IsMultiArg = true },
            new Functions { name = "db10" },
            new Functions { name = "db20" },
            new Functions { name = "ddb", IsMultiArg = true },
            new Functions { name = "deg" },
            new Functions { name = "det" },
            new Functions { name = "diag", IsMultiArg = true },
            new Functions { name = "diff" },
            new Functions { name = "dim" },
            new Functions { name = "distance", IsMultiArg = true },
            new Functions { name = "div2", IsMultiArg = true },
            new Functions { name = "donut", IsMultiArg = true },
            new Functions { name = "dot", IsMultiArg = true },
            new Functions { name = "dsort", IsMultiArg = true },
            new Functions { name = "dtime" },
            new Functions { name = "dtimef" },
            new Functions { name = "ecd", IsMultiArg = true },
            new Functions { name = "ecdf", IsMultiArg = true },
            new Functions { name = "eicd", IsMultiArg = true },
            new Functions { name = "eicdf", IsMultiArg = true },
            new Functions { name = "electro", IsMultiArg = true },
            new Functions { name = "electroac", IsMultiArg = true },
            new Functions { name = "electrolc", IsMultiArg = true },
            new Functions { name = "ellipse", IsMultiArg = true },
            new Functions { name = "embed", IsMultiArg = true },
            new Functions { name = "entropy" },
            new Functions { name = "erf" },
            new Functions { name = "erfc" },
            new Functions { name = "excl", IsMultiArg = true },
            new Functions { name = "exp" },
            new Functions { name = "factorial" },
            new Functions { name = "factorialln" },
            new Functions { name = "fibonacci" },
            new Functions { name = "fill", IsMultiArg = true },
            new Functions { name = "fivenum" },
            new Functions { name = "flat" },
            new Functions { name = "floor" },
            new Functions { name = "frac" },
            new Functions { name = "frompolar", IsMultiArg = true },
            new Functions { name = "fv", IsMultiArg = true },
            new Functions { name = "gaussian", IsMultiArg = true },
            new Functions { name = "getat", IsMultiArg = true },
            new Functions { name = "getcol", IsMultiArg = true },
            new Functions { name = "getdiag" },
            new Functions { name = "getrect", IsMultiArg = true },
            new Functions { name = "getrow", IsMultiArg = true },
            new Functions { name = "gmean" },
            new Functions { name = "grad", IsMultiArg = true },
            new Functions { name = "hmean" },
            new Functions { name = "ibeta", IsMultiArg = true },
            new Functions { name = "ierf" },
            new Functions { name = "ierfc" },
            new Functions { name = "im" },
            new Functions { name = "imag" },
            new Functions { name = "impulse", IsMultiArg = true },
            new Functions { name = "incl", IsMultiArg = true },
            new Functions { name = "insert", IsMultiArg = true },
            new Functions { name = "int" },
            new Functions { name = "intersect", IsMultiArg = true },
            new Functions { name = "invm" },
            new Functions { name = "ipmt", IsMultiArg = true },
            new Functions { name = "ipsi" },
            new Functions { name = "iquart" },
            new Functions { name = "irr", IsMultiArg = true },
            new Functions { name = "join", IsMultiArg = true },
            new Functions { name = "kurt" },
            new Functions { name = "ld" },
            new Functions { name = "len" },
            new Functions { name = "lg" },
            new Functions { name = "line", IsMultiArg = true },
            new Functions { name = "lineres", IsMultiArg = true },
            new Functions { name = "linrange", IsMultiArg = true },
            new Functions { name = "linspace", IsMultiArg = true },
            new Functions { name = "ln" },
            new Functions { name = "log" },
            new Functions { name = "log10" },
            new Functions { name = "log16" },
            new Functions { name = "log2" },
            new Functions { name = "log8" },
            new Functions { name = "logit" },
            new Functions { name = "logspace", IsMultiArg = true },
            new Functions { name = "loop" },
            new Functions { name = "lotri" },
            new Functions { name = "lowtozero", IsMultiArg = true },
            new Functions { name = "lquart" },
            new Functions { name = "lu" },
            new Functions { name = "magnitude" },
            new Functions { name = "matrix", IsMultiArg = true },
            new Functions { name = "max", IsMultiArg = true },
            new Functions { name = "mean" },
            new Functions { name = "meanstdev" },
            new Functions { name = "meanvari" },
            new Functions { name = "median" },
            new Functions { name = "min", IsMultiArg = true },
            new Functions { name = "mirr", IsMultiArg = true },
            new Functions { name = "mnpc", IsMultiArg = true },
            new Functions { name = "mnpd", IsMultiArg = true },
            new Functions { name = "moveaver", IsMultiArg = true },
            new Functions { name = "mpower", IsMultiArg = true },
            new Functions { name = "mtimes", IsMultiArg = true },
            new Functions { name = "mul2", IsMultiArg = true },
            new Functions { name = "new", IsMultiArg = true },
            new Functions { name = "norm1" },
            new Functions { name = "norm2" },
            new Functions { name = "not" },
            new Functions { name = "nper", IsMultiArg = true },
            new Functions { name = "npv", IsMultiArg = true },
            new Functions { name = "orbit", IsMultiArg = true },
            new Functions { name = "orbitx", IsMultiArg = true },
            new Functions { name = "orderstatistic", IsMultiArg = true },
            new Functions { name = "patt", IsMultiArg = true },
            new Functions { name = "period", IsMultiArg = true },
            new Functions { name = "periodpuls", IsMultiArg = true },
            new Functions { name = "pick", IsMultiArg = true },
            new Functions { name = "pipe", IsMultiArg = true },
            new Functions { name = "plot", IsMultiArg = true },
            new Functions { name = "plotfiven", IsMultiArg = true },
            new Functions { name = "pmt", IsMultiArg = true },
            new Functions { name = "point", IsMultiArg = true },
            new Functions { name = "position", IsMultiArg = true },
            new Functions { name = "power", IsMultiArg = true },
            new Functions { name = "ppmt", IsMultiArg = true },
            new Functions { name = "prod" },
            new Functions { name = "psi" },
            new Functions { name = "pv", IsMultiArg = true },
            new Functions { name = "pyramid", IsMultiArg = true },
            new Functions { name = "qr" },
            new Functions { name = "qran" },
            new Functions { name = "rad" },
            new Functions { name = "rate", IsMultiArg = true },
            new Functions { name = "rcload", IsMultiArg = true },
            new Functions { name = "rctime", IsMultiArg = true },
            new Functions { name = "rcunload", IsMultiArg = true },
            new Functions { name = "rdb10" },
            new Functions { name = "rdb20" },
            new Functions { name = "re" },
            new Functions { name = "real" },
            new Functions { name = "recon" },
            new Functions { name = "rect", IsMultiArg = true },
            new Functions { name = "rectangle", IsMultiArg = true },
            new Functions { name = "rectify1", IsMultiArg = true },
            new Functions { name = "rectify2", IsMultiArg = true },
            new Functions { name = "rectwave", IsMultiArg = true },
            new Functions { name = "remcol", IsMultiArg = true },
            new Functions { name = "remove", IsMultiArg = true },
            new Functions { name = "remrow", IsMultiArg = true },
            new Functions { name = "reverse", IsMultiArg = true },
            new Functions { name = "rhomboid", IsMultiArg = true },
            new Functions { name = "rhombus", IsMultiArg = true },
            new Functions { name = "rms" },
            new Functions { name = "rnd", IsMultiArg = true },
            new Functions { name = "rndf", IsMultiArg = true },
            new Functions { name = "round" },
            new Functions { name = "rows" },
            new Functions { name = "rowsums" },
            new Functions { name = "sawwave", IsMultiArg = true },
            new Functions { name = "scale", IsMultiArg = true },
            new Functions { name = "scovari", IsMultiArg = true },
            new Functions { name = "sec", IsMultiArg = true },
            new Functions { name = "sech", IsMultiArg = true },
            new Functions { name = "sector", IsMultiArg = true },
            new Functions { name = "setat", IsMultiArg = true },
            new Functions { name = "setdiff", IsMultiArg = true },
            new Functions { name = "setxor", IsMultiArg = true },
            new Functions { name = "shl", IsMultiArg = true },
            new Functions { name = "shr", IsMultiArg = true },
            new Functions { name = "sigmoid" },
            new Functions { name = "sigmoid1d" },
            new Functions { name = "sign" },
            new Functions { name = "sin", IsMultiArg = true },
            new Functions { name = "sinc", IsMultiArg = true },
            new Functions { name = "sinh", IsMultiArg = true },
            new Functions { name = "sinwave", IsMultiArg = true },
            new Functions { name = "skew" },
            new Functions { name = "skurt" },
            new Functions { name = "sln", IsMultiArg = true },
            new Functions { name = "sort", IsMultiArg = true },
            new Functions { name = "sound", IsMultiArg = true },
            new Functions { name = "sphere", IsMultiArg = true },
            new Functions { name = "split", IsMultiArg = true },
            new Functions { name = "sqr" },
            new Functions { name = "sqrt" },
            new Functions { name = "square", IsMultiArg = true },
            new Functions { name = "sskew" },
            new Functions { name = "sstdev" },
            new Functions { name = "stdev" },
            new Functions { name = "stdwave" },
            new Functions { name = "step", IsMultiArg = true },
            new Functions { name = "straight", IsMultiArg = true },
            new Functions { name = "struve", IsMultiArg = true },
            new Functions { name = "sub2", IsMultiArg = true },
            new Functions { name = "sum" },
            new Functions { name = "svari" },
            new Functions { name = "svd" },
            new Functions { name = "syd", IsMultiArg = true },
            new Functions { name = "tan", IsMultiArg = true },
            new Functions { name = "tanh", IsMultiArg = true },
            new Functions { name = "taxicap", IsMultiArg = true },
            new Functions { name = "text" },
            new Functions { name = "textdsort", IsMultiArg = true },
            new Functions { name = "textsort", IsMultiArg = true },
            new Functions { name = "trans" },
            new Functions { name = "trapez", IsMultiArg = true },
            new Functions { name = "triangle", IsMultiArg = true },
            new Functions { name = "trim", IsMultiArg = true },
            new Functions { name = "triwave", IsMultiArg = true },
            new Functions { name = "trunc" },
            new Functions { name = "union", IsMultiArg = true },
            new Functions { name = "unique", IsMultiArg = true },
            new Functions { name = "uptri" },
            new Functions { name = "uquart" },
            new Functions { name = "urnd", IsMultiArg = true },
            new Functions { name = "vari" },
            new Functions { name = "vector", IsMultiArg = true },
            new Functions { name = "xcon", IsMultiArg = true },
            new Functions { name = "xorbit", IsMultiArg = true },
            new Functions { name = "xorbitx", IsMultiArg = true },
            new Functions { name = "yawpr", IsMultiArg = true },
            // Word operators of the function window
            new Functions { name = "and", IsOperator = true },
            new Functions { name = "div", IsOperator = true },
            new Functions { name = "fdiv", IsOperator = true },
            new Functions { name = "mod", IsOperator = true },
            new Functions { name = "mulx", IsOperator = true },
            new Functions { name = "or", IsOperator = true },
            new Functions { name = "xor", IsOperator = true },
        };

        /// <summary>
        /// A second Image with the same picture, because one WPF element can have only one parent.
        /// </summary>
        public static Image CloneImage(Image image)
        {
            return new Image
            {
                Source = image.Source,
                Width = image.Width,
                Height = image.Height,
                Stretch = image.Stretch
            };
        }

        public static void OpenOnlineHelp(string topic)
        {
            OpenOnlineHelp(topic, false);
        }

        /// <summary>
        /// Opens the manual page of topic in the browser, in German when the tool tip region is
        /// German and in English otherwise. A component topic is the Name of a control or panel;
        /// any other topic is a function name and lies in the manual's functions folder.
        /// </summary>
        public static void OpenOnlineHelp(string topic, bool component)
        {
            string language = TelvoVio.Tools.ToolTipRegion == "German" ? "de" : "en";
            string url = ManualUrl + language + "/manual/" + (component ? "" : "functions/") + Uri.EscapeDataString(topic);
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// A right button release opens the help page named after the control; a control without
        /// a name opens the manual. Other buttons are left to the control's own handlers.
        /// </summary>
        public static void HelpComponentHandler(object sender, MouseButton button)
        {
            if (button == MouseButton.Right)
            {
                FrameworkElement element = sender as FrameworkElement;
                if (element != null && element.Name != "")
                {
                    OpenOnlineHelp(element.Name, true);
                }
                else
                {
                    OpenOnlineHelp("Manual", true);
                }
            }
        }

        public static void ShowMessage(string title, string message)
        {
            MessageBox.Show(message, title);
        }

        /// <summary>
        /// Caption of the prefix button: "Prefix auto", "Prefix m", or for a range "Prefix m .. k".
        /// A start without a caption gives "", and an end of Nil or AutoPrefix adds nothing.
        /// </summary>
        public static string GetPrefixButtonText(Prefix prefixStart, Prefix prefixEnd)
        {
            string t = "";
            if (prefixStart == Prefix.AutoPrefix)
            {
                t = "Prefix auto";
            }
            else if (PrefixSymbol(prefixStart) != null)
            {
                t = "Prefix " + PrefixSymbol(prefixStart);
            }
            if (PrefixSymbol(prefixEnd) != null)
            {
                t += " .. " + PrefixSymbol(prefixEnd);
            }
            return t;
        }

        /// <summary>
        /// The letter the prefix menus show for a prefix; "0" for Null. Nil and AutoPrefix have
        /// none.
        /// </summary>
        static string PrefixSymbol(Prefix p)
        {
            switch (p)
            {
                case Prefix.Atto: return "a";
                case Prefix.Exa: return "E";
                case Prefix.Femto: return "f";
                case Prefix.Giga: return "G";
                case Prefix.Kilo: return "k";
                case Prefix.Mega: return "M";
                case Prefix.Micro: return "µ";
                case Prefix.Milli: return "m";
                case Prefix.Nano: return "n";
                case Prefix.Null: return "0";
                case Prefix.Peta: return "P";
                case Prefix.Pico: return "p";
                case Prefix.Tera: return "T";
                case Prefix.Yocto: return "y";
                case Prefix.Yotta: return "Y";
                case Prefix.Zepto: return "z";
                case Prefix.Zetta: return "Z";
                default: return null;
            }
        }

        /// <summary>
        /// Copies the string part of source, up to its end mark, into a new array of the same
        /// length; the rest of the copy stays empty.
        /// </summary>
        public static void CopyTXString(TChar[] source, out TChar[] target)
        {
            target = new TChar[source.Length];
            for (int i = 0; i < source.Length && source[i].dblChar != 0; i++)
            {
                target[i] = source[i];
            }
        }

        /// <summary>
        /// The text as the grid shows it: symbol characters become their Greek letters, and
        /// subscript and superscript digits their Unicode forms.
        /// </summary>
        public static string TxToUnicode(TChar[] s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length && s[i].dblChar != 0; i++)
            {
                if ((s[i].flags & CharFlagSet.Sub) != 0)
                    sb.Append(CX.SubScriptToUnicode(s[i].baseChar));
                else if ((s[i].flags & CharFlagSet.Super) != 0)
                    sb.Append(CX.SuperScriptToUnicode(s[i].baseChar));
                else
                    sb.Append(CX.TCharToUniChar(s[i]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The escaped form that EscAsciiToTx reads back: a symbol character is Esc plus its
        /// base character, and subscript and superscript digits are their Unicode forms.
        /// </summary>
        public static string TxToXUnicode(TChar[] s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length && s[i].dblChar != 0; i++)
            {
                if ((s[i].flags & CharFlagSet.Symbol) != 0)
                    sb.Append(Esc).Append(s[i].baseChar);
                else if ((s[i].flags & CharFlagSet.Sub) != 0)
                    sb.Append(CX.SubScriptToUnicode(s[i].baseChar));
                else if ((s[i].flags & CharFlagSet.Super) != 0)
                    sb.Append(CX.SuperScriptToUnicode(s[i].baseChar));
                else
                    sb.Append(s[i].baseChar);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads an escaped name into a new TChar string at least ChartBox.NameLen64 long. Esc
        /// plus a character gives that character flagged Symbol; subscript digits get the Sub
        /// flag; every other character goes through CX.UniCharToTChar, so a Greek letter typed
        /// directly also becomes a symbol character.
        /// </summary>
        public static TChar[] EscAsciiToTx(string s)
        {
            TChar[] t = new TChar[Math.Max(ChartBox.NameLen64, s.Length + 1)];
            int n = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == Esc && i + 1 < s.Length)
                {
                    i++;
                    t[n] = new TChar { baseChar = s[i], flags = CharFlagSet.Symbol };
                }
                else if (s[i] >= CX.sub0 && s[i] <= CX.sub9)
                {
                    t[n] = new TChar { baseChar = (char)('0' + s[i] - CX.sub0), flags = CharFlagSet.Sub };
                }
                else
                {
                    t[n] = CX.UniCharToTChar(s[i]);
                }
                n++;
            }
            return t;
        }

        /// <summary>
        /// The form worksheet files keep names in: a symbol character is Esc plus its base
        /// character, every other character its base character.
        /// </summary>
        public static string TxToAscii(TChar[] s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length && s[i].dblChar != 0; i++)
            {
                if ((s[i].flags & CharFlagSet.Symbol) != 0)
                    sb.Append(Esc);
                sb.Append(s[i].baseChar);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads a name written by TxToAscii into target, which keeps its length: the name is cut
        /// so that at least one empty end mark follows it.
        /// </summary>
        public static void CopyAsciiToTx(string s, ref TChar[] target)
        {
            int n = 0;
            for (int i = 0; i < s.Length && n < target.Length - 1; i++)
            {
                if (s[i] == Esc && i + 1 < s.Length)
                {
                    i++;
                    target[n] = new TChar { baseChar = s[i], flags = CharFlagSet.Symbol };
                }
                else
                {
                    target[n] = new TChar { baseChar = s[i] };
                }
                n++;
            }
            for (; n < target.Length; n++)
            {
                target[n] = new TChar();
            }
        }

        /// <summary>
        /// Shows an escaped name as text: Esc plus a character becomes the symbol (Greek) letter,
        /// so "\u001Bw" gives "ω".
        /// </summary>
        public static string AsciiToUnicode(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == Esc && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(CX.SymbolToUnicode(s[i]));
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The smallest cell rectangle holding both a and b.
        /// </summary>
        public static RedRect RectMax(RedRect a, RedRect b)
        {
            RedRect r = new RedRect();
            r.left = Math.Min(a.left, b.left);
            r.top = Math.Min(a.top, b.top);
            r.right = Math.Max(a.right, b.right);
            r.bottom = Math.Max(a.bottom, b.bottom);
            return r;
        }

        public static string RemoveSpace(string s)
        {
            return s.Replace(" ", "");
        }
    }
}
