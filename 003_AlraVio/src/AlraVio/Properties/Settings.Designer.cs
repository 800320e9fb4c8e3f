namespace NorbeNo.Properties {
    
    /// <summary>
    ///   The user settings of the program, kept by ApplicationSettingsBase in the per-user
    ///   user.config. Each default is the value used until the user changes the setting; a zero
    ///   pad location or size means none is stored yet, so the pad keeps its own.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int WindowLeft {
            get {
                return ((int)(this["WindowLeft"]));
            }
            set {
                this["WindowLeft"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int WindowTop {
            get {
                return ((int)(this["WindowTop"]));
            }
            set {
                this["WindowTop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024")]
        public int WindowWidth {
            get {
                return ((int)(this["WindowWidth"]));
            }
            set {
                this["WindowWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("768")]
        public int WindowHeight {
            get {
                return ((int)(this["WindowHeight"]));
            }
            set {
                this["WindowHeight"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MathTriMode {
            get {
                return ((int)(this["MathTriMode"]));
            }
            set {
                this["MathTriMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MathAccuracy {
            get {
                return ((int)(this["MathAccuracy"]));
            }
            set {
                this["MathAccuracy"] = value;
            }
        }
        
        /// <summary>
        ///   A DisplayMode value; 1 is Float, which shows MathFloatPlace digits.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MathDisplayMode {
            get {
                return ((int)(this["MathDisplayMode"]));
            }
            set {
                this["MathDisplayMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MathDisplaySubMode {
            get {
                return ((int)(this["MathDisplaySubMode"]));
            }
            set {
                this["MathDisplaySubMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int MathFixPlace {
            get {
                return ((int)(this["MathFixPlace"]));
            }
            set {
                this["MathFixPlace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int MathFloatPlace {
            get {
                return ((int)(this["MathFloatPlace"]));
            }
            set {
                this["MathFloatPlace"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Nil")]
        public Prefix PrefixA {
            get {
                return ((Prefix)(this["PrefixA"]));
            }
            set {
                this["PrefixA"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Nil")]
        public Prefix PrefixE {
            get {
                return ((Prefix)(this["PrefixE"]));
            }
            set {
                this["PrefixE"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool HexInteger {
            get {
                return ((bool)(this["HexInteger"]));
            }
            set {
                this["HexInteger"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowGrid {
            get {
                return ((bool)(this["ShowGrid"]));
            }
            set {
                this["ShowGrid"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UnitsEnabled {
            get {
                return ((bool)(this["UnitsEnabled"]));
            }
            set {
                this["UnitsEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Fractions {
            get {
                return ((bool)(this["Fractions"]));
            }
            set {
                this["Fractions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool InsertMode {
            get {
                return ((bool)(this["InsertMode"]));
            }
            set {
                this["InsertMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int AutoCalc {
            get {
                return ((int)(this["AutoCalc"]));
            }
            set {
                this["AutoCalc"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DBAutoload {
            get {
                return ((int)(this["DBAutoload"]));
            }
            set {
                this["DBAutoload"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ColorTheme {
            get {
                return ((int)(this["ColorTheme"]));
            }
            set {
                this["ColorTheme"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsCalculator {
            get {
                return ((bool)(this["IsCalculator"]));
            }
            set {
                this["IsCalculator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point FunctionPadLosition {
            get {
                return ((global::System.Drawing.Point)(this["FunctionPadLosition"]));
            }
            set {
                this["FunctionPadLosition"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size FunctionPadSize {
            get {
                return ((global::System.Drawing.Size)(this["FunctionPadSize"]));
            }
            set {
                this["FunctionPadSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FPDockLeft {
            get {
                return ((bool)(this["FPDockLeft"]));
            }
            set {
                this["FPDockLeft"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point NumberPadLocation {
            get {
                return ((global::System.Drawing.Point)(this["NumberPadLocation"]));
            }
            set {
                this["NumberPadLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size NumberPadSize {
            get {
                return ((global::System.Drawing.Size)(this["NumberPadSize"]));
            }
            set {
                this["NumberPadSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point KeyboardLocation {
            get {
                return ((global::System.Drawing.Point)(this["KeyboardLocation"]));
            }
            set {
                this["KeyboardLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Size KeyboardSize {
            get {
                return ((global::System.Drawing.Size)(this["KeyboardSize"]));
            }
            set {
                this["KeyboardSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point SymbolPadLocation {
            get {
                return ((global::System.Drawing.Point)(this["SymbolPadLocation"]));
            }
            set {
                this["SymbolPadLocation"] = value;
            }
        }
        
        /// <summary>
        ///   WindowSymbols takes this size without a zero check; 192 high gives its font size 16
        ///   (Height / 12).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("160, 192")]
        public global::System.Drawing.Size SymbolPadSize {
            get {
                return ((global::System.Drawing.Size)(this["SymbolPadSize"]));
            }
            set {
                this["SymbolPadSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("English")]
        public string ToolTipRegion {
            get {
                return ((string)(this["ToolTipRegion"]));
            }
            set {
                this["ToolTipRegion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int KeyboardRegion {
            get {
                return ((int)(this["KeyboardRegion"]));
            }
            set {
                this["KeyboardRegion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public float MathFontSize {
            get {
                return ((float)(this["MathFontSize"]));
            }
            set {
                this["MathFontSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Courier New")]
        public string AnsiFontName {
            get {
                return ((string)(this["AnsiFontName"]));
            }
            set {
                this["AnsiFontName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("14")]
        public double MenuFontSize {
            get {
                return ((double)(this["MenuFontSize"]));
            }
            set {
                this["MenuFontSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public string ToolbarColor {
            get {
                return ((string)(this["ToolbarColor"]));
            }
            set {
                this["ToolbarColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Smart")]
        public global::Alravio.WorksheetTips WorksheetTips {
            get {
                return ((global::Alravio.WorksheetTips)(this["WorksheetTips"]));
            }
            set {
                this["WorksheetTips"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NewsEnabled {
            get {
                return ((bool)(this["NewsEnabled"]));
            }
            set {
                this["NewsEnabled"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public global::TelvoVio.HeaderVisibility TableHeaderVisibility {
            get {
                return ((global::TelvoVio.HeaderVisibility)(this["TableHeaderVisibility"]));
            }
            set {
                this["TableHeaderVisibility"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Transparent")]
        public global::TelvoVio.TableBackground TableBackground {
            get {
                return ((global::TelvoVio.TableBackground)(this["TableBackground"]));
            }
            set {
                this["TableBackground"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int LastChartType {
            get {
                return ((int)(this["LastChartType"]));
            }
            set {
                this["LastChartType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int NarratorSpeed {
            get {
                return ((int)(this["NarratorSpeed"]));
            }
            set {
                this["NarratorSpeed"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VoiceName {
            get {
                return ((string)(this["VoiceName"]));
            }
            set {
                this["VoiceName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public string VoiceCulture {
            get {
                return ((string)(this["VoiceCulture"]));
            }
            set {
                this["VoiceCulture"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en")]
        public string VoiceLanguage {
            get {
                return ((string)(this["VoiceLanguage"]));
            }
            set {
                this["VoiceLanguage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int CultureFormat {
            get {
                return ((int)(this["CultureFormat"]));
            }
            set {
                this["CultureFormat"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100, 100, 100")]
        public global::System.Drawing.Printing.Margins PageMargins {
            get {
                return ((global::System.Drawing.Printing.Margins)(this["PageMargins"]));
            }
            set {
                this["PageMargins"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int PipeCount {
            get {
                return ((int)(this["PipeCount"]));
            }
            set {
                this["PipeCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RegisterMail {
            get {
                return ((string)(this["RegisterMail"]));
            }
            set {
                this["RegisterMail"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RegisterKey {
            get {
                return ((string)(this["RegisterKey"]));
            }
            set {
                this["RegisterKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LicenseKey {
            get {
                return ((string)(this["LicenseKey"]));
            }
            set {
                this["LicenseKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TrialCode {
            get {
                return ((string)(this["TrialCode"]));
            }
            set {
                this["TrialCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public long TrialTicks {
            get {
                return ((long)(this["TrialTicks"]));
            }
            set {
                this["TrialTicks"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Subscribe {
            get {
                return ((bool)(this["Subscribe"]));
            }
            set {
                this["Subscribe"] = value;
            }
        }
    }
}
