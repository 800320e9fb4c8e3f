using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Alravio
{
    /// <summary>
    /// The program-wide state that windows, boxes, the text grid and the calculation engine share.
    /// The edition starts as the free one; only the licence code (StartPage, Register) raises it.
    /// </summary>
    public static class Global
    {
        #region window and boxes

        /// <summary>
        /// Set by the MainWindow constructor before anything else reaches it.
        /// </summary>
        public static MainWindow window;

        /// <summary>
        /// The worksheet box made by MainWindow.OpenCalculatorBox; null until then.
        /// </summary>
        public static MathBox calculatorBox;

        public static ResultBox actualResultBox;

        /// <summary>
        /// Every box takes this value as its globalId without changing it.
        /// </summary>
        public static int idCounter = 0;

        /// <summary>
        /// Position and size of the pads, read from and written back to the settings. A zero
        /// coordinate or size means nothing is stored yet.
        /// </summary>
        public static System.Drawing.Rectangle functionRect;
        public static System.Drawing.Rectangle numPadRect;
        public static System.Drawing.Rectangle keyBoardRect;
        public static System.Drawing.Rectangle symbolPadRect;

        public static string textFontFamily;

        #endregion

        #region edition

        /// <summary>
        /// No licence: the free edition. CheckValidation keeps it free only while it starts as
        /// Free, and only the licence code may raise it.
        /// </summary>
        public static VersionsControl versionCtrl = VersionsControl.Free;

        /// <summary>
        /// The edition the licence code set. Nothing raises the edition for a loaded demo file, so
        /// it is the edition in force.
        /// </summary>
        public static VersionsControl originalLizenz
        {
            get { return versionCtrl; }
        }

        /// <summary>
        /// Free is the freeware edition; every other edition is shareware, as in the edition
        /// checks of the callers.
        /// </summary>
        public static bool IsShareware
        {
            get { return versionCtrl != VersionsControl.Free; }
        }

        public static bool IsRegistered = false;
        public static bool IsDemoFile = false;

        /// <summary>
        /// The end of the free edition, one year after the 2017 release; CheckExpire closes the
        /// free edition once it has passed.
        /// </summary>
        public static readonly DateTime expire = new DateTime(2018, 12, 31);

        public static readonly System.Version version = Assembly.GetExecutingAssembly().GetName().Version;

        public const string CopyRight = "Copyright: 2017 - AlvaDex Software";

        /// <summary>
        /// InitVersionCtrl puts the product name in front.
        /// </summary>
        public static string userAgent = "";

        #endregion

        #region calculation

        /// <summary>
        /// The calculator of the running calculation; null between runs.
        /// </summary>
        public static Calculator mathEngine;

        public static bool userBreak = false;
        public static bool stopProgress = false;
        public static WorkState actualWorkState;

        /// <summary>
        /// Set when a calculation has shown its results; DeleteTempResultBoxes clears it.
        /// </summary>
        public static bool tempResultBoxes = false;

        public static readonly Random random = new Random();

        /// <summary>
        /// Adjacent operands get an implied operator; ReadFunctionDefinition switches it off only
        /// while it reads parameter names.
        /// </summary>
        public static bool impliedMulMode = true;

        /// <summary>
        /// Letters in consecutive columns form one name, so function names such as sin are read
        /// as names and not as products of single letters.
        /// </summary>
        public static bool linkLetters = true;

        /// <summary>
        /// Binary and octal numbers share the 2^48 limit of the display: 48 binary digits, 16
        /// octal digits.
        /// </summary>
        public const int binLimit = 48;
        public const int octLimit = 16;

        #endregion

        #region text grid

        public static readonly Messages msg = new Messages();

        /// <summary>
        /// Typed characters are plain Ansi text; only a Ctrl letter in subscript mode switches to
        /// None for that one character.
        /// </summary>
        public static CharSet actualCharset = CharSet.Ansi;

        /// <summary>
        /// The number of blank columns that separate two expressions on a row.
        /// </summary>
        public static int freeCols = 2;

        /// <summary>
        /// The only caller writes back, with restore set, the count it read before a scan.
        /// </summary>
        public static void SetFreeCols(int cols, bool restore)
        {
            freeCols = cols;
        }

        /// <summary>
        /// Brackets next to a fraction line are drawn tall.
        /// </summary>
        public static bool bracketAutoSize = true;

        public static bool escMode = false;
        public static bool fileChanged = false;
        public static bool ctrlVPaste = false;
        public static bool ctrlReturnCrutch = false;
        public static bool screenRefreshLock = false;
        public static string editMessage = "";

        /// <summary>
        /// Ctrl+Shift+F12 arms sysTestPrepare; the next key picks one of the system tests.
        /// </summary>
        public static bool sysTestPrepare = false;
        public static bool rootTest = false;
        public static bool textCellTest = false;
        public static bool cellInfoTest = false;

        #endregion
    }
}
