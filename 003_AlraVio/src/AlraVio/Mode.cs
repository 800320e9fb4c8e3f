/*
 * Holds the application-wide modes and theme colors as static properties. Some are plain in-memory
 * flags, such as askLater, mathBoxFrame, undoDisabled and autoCalcActiv. Others read and write
 * NorbeNo.Properties.Settings.Default directly. AutoCalcEnabled and the units setting also push
 * their value into MainWindow.Self controls. Each color property picks its value by switching on
 * the saved ColorTheme; only the custom theme returns the static field that the setter writes.
 */
using System.Drawing;
using System.Windows.Forms;
using EvbeTra;
using NorbeNo.Properties;
using System.Windows;

namespace Alravio {
   public static class Mode {

    /// <summary>
    /// The accuracy and angle modes Number calculates in; the one state is NumberTools.MathMode
    /// and NumberTools.triMode, read here under the names Number uses.
    /// </summary>
    public static MathAccuracyMode mathMode { get { return NumberTools.MathMode; } }
    public static TriMode triMode { get { return NumberTools.triMode; } }

    static bool mAskLater = false;
    public static bool askLater {  get { return mAskLater; } set { mAskLater = value; } }

    static MathBoxFrame _MathBoxFrame = MathBoxFrame.mfActivated;
    public static MathBoxFrame mathBoxFrame{ get {return _MathBoxFrame; } set { _MathBoxFrame = value; } }

    static bool UndoDisabled = false;
    public static bool undoDisabled {
        get { return UndoDisabled;}
        set { UndoDisabled = value; }
    }

    static bool _autoCalcActiv = false;
    public static bool autoCalcActiv {
        get { return _autoCalcActiv; }
        set { _autoCalcActiv = value;  }
    }

    /// <summary>
    /// Read from the saved setting once, when the class first initializes; later direct changes to
    /// the setting are not seen here.
    /// </summary>
    static AutoCalc _autoCalcEnabled = (AutoCalc)NorbeNo.Properties.Settings.Default.AutoCalc;
    public static AutoCalc AutoCalcEnabled {
      get { return _autoCalcEnabled; }
      // Keeps the field, the saved setting and the main window checkmark in step, so
      // MainWindow.Self must exist before this is set.
      set {
        _autoCalcEnabled = value;
        NorbeNo.Properties.Settings.Default.AutoCalc = (int)value;
        MainWindow.Self.SetAutoCalcCheckmark(value);
      }
    }

    /// <summary>
    /// The getter reads the saved setting; the setter writes it and then goes through
    /// IsUnitsEnabled, so the window controls follow.
    /// </summary>
    static bool UnitsEnabled {
      get { return NorbeNo.Properties.Settings.Default.UnitsEnabled; }
      set { NorbeNo.Properties.Settings.Default.UnitsEnabled = value; IsUnitsEnabled = value; }
    }
    public static bool _IsUnitsEnabled;
    public static bool IsUnitsEnabled {
      get { return _IsUnitsEnabled; }
      // Every assignment, even of an unchanged value, updates the button, the menu item and the
      // status image, and replaces ListTools.gridList with a new MathList(null).
      set { 
           _IsUnitsEnabled = value; 
           MainWindow.Self.BtnUnitEnabled.IsChecked = value;
           MainWindow.Self.MItemUnitEnabled.IsChecked = value;
           MainWindow.Self.ImageUnitStatus.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
           ListTools.gridList = new MathList(null);
         }
    }
    /// <summary>
    /// Assigns the saved setting to itself, which brings _IsUnitsEnabled and the window controls in
    /// line with what is stored.
    /// </summary>
    public static void ResetUnitEnabled() { UnitsEnabled = UnitsEnabled; }
    /// <summary>
    /// Flips based on the in-memory flag rather than the setting: if the flag is false, the setting
    /// becomes true and the controls show checked.
    /// </summary>
    public static void ToggleUnitEnabled() { UnitsEnabled = !IsUnitsEnabled; }

    /// <summary>
    /// The field starts true and is not loaded from the setting; the setter writes both the field
    /// and HexInteger.
    /// </summary>
    static bool _HexInt = true;
    public static bool HexInt {
        get { return _HexInt; }
        set { _HexInt = value; NorbeNo.Properties.Settings.Default.HexInteger = value; }
    }

    /// <summary>
    /// A field copied from the setting once at class initialization. xIsFractionEnabled reads and
    /// writes the setting directly, and assigning either one does not change the other.
    /// </summary>
    public static bool IsFractionEnabled = NorbeNo.Properties.Settings.Default.Fractions;
    public static bool xIsFractionEnabled { 
        get { return NorbeNo.Properties.Settings.Default.Fractions; } set { NorbeNo.Properties.Settings.Default.Fractions = value; }
    }
     
    public static bool InsertMode{
     get { return NorbeNo.Properties.Settings.Default.InsertMode; }
     // Besides saving the mode, the setter updates the MathBox cursor to match insert or
     // overwrite.
     set { NorbeNo.Properties.Settings.Default.InsertMode = value; MathBox.SetInsertModeCursor(value); }
    }

    // DB autoload mode
    public static DBAutoLoad DbAutoloadEnabled {
      // The setting stores the enum as an int and is cast back on each read.
      get { return (DBAutoLoad)NorbeNo.Properties.Settings.Default.DBAutoload; }
      set { NorbeNo.Properties.Settings.Default.DBAutoload = (int)value;}
    }

    /// <summary>
    /// The theme is read from the settings on every access, so changing the saved theme changes
    /// every color getter below at once.
    /// </summary>
    public static ColorTheme colorTheme { get { return (ColorTheme)NorbeNo.Properties.Settings.Default.ColorTheme; } }
    /// <summary>
    /// Used only while the theme is custom; setting BoxBackColor under another theme stores the
    /// value, but it does not show until the theme becomes custom.
    /// </summary>
    public static System.Drawing.Color _BoxBackColor = System.Drawing.Color.FromArgb(255, 255, 255, 255);
    public static System.Drawing.Color BoxBackColor {
      get {
        // Example: gray gives 230,230,230 and dark gives 30,30,30; any value not listed falls to
        // opaque white.
        switch (colorTheme) {
          case ColorTheme.blue:
          return System.Drawing.Color.FromArgb(255, 255, 255, 255);
        case ColorTheme.light :
          return System.Drawing.Color.FromArgb(255, 255, 255, 255);
        case ColorTheme.gray:
          return System.Drawing.Color.FromArgb(255, 230, 230, 230);
        case ColorTheme.dark:
          return System.Drawing.Color.FromArgb(255, 30, 30, 30);
        case ColorTheme.custom:
          return _BoxBackColor;
      default:
          return System.Drawing.Color.FromArgb(255, 255, 255, 255);
      }
      }
      set { _BoxBackColor = value; }
    }


  public static System.Drawing.Color _GridColor = System.Drawing.Color.FromArgb(255, 232, 232, 232);
  public static System.Drawing.Color GridColor {
    get {
      switch (colorTheme) {
        case ColorTheme.blue :
          return System.Drawing.Color.FromArgb(255, 232, 232, 232);
        case ColorTheme.light:
          return System.Drawing.Color.FromArgb(255, 232, 232, 232);
      case ColorTheme.gray:
          return System.Drawing.Color.FromArgb(255, 210, 210, 210);
      case ColorTheme.dark:
          return System.Drawing.Color.FromArgb(255, 45, 45, 45);
      case ColorTheme.custom:
          return _GridColor;
      default : 
        return System.Drawing.Color.FromArgb(255, 232, 232, 232);
      }
    }
      set { _GridColor = value; }
    }

    public static System.Drawing.Color _FocusFrameColor = System.Drawing.Color.FromArgb(255, 232, 232, 232);
    public static System.Drawing.Color FocusFrameColor {
      get {
        switch (colorTheme) {
          case ColorTheme.blue:
            return System.Drawing.Color.FromArgb(255, 99, 154, 231);  // duncan blue
        case ColorTheme.light:
            return System.Drawing.Color.FromArgb(255, 99, 154, 231);
      case ColorTheme.gray:
            return System.Drawing.Color.FromArgb(255, 168, 168, 168);
      case ColorTheme.dark:
            return System.Drawing.Color.FromArgb(255, 68, 68, 68);
      case ColorTheme.custom:
            return _FocusFrameColor;
        default     : 
            return System.Drawing.Color.FromArgb(255, 99, 154, 231);   // duncan blue
      }
      }
      set { _FocusFrameColor = value; }
    }


    public static System.Drawing.Color _SystemFrameColor = System.Drawing.Color.FromArgb(255, 232, 232, 232);
    public static System.Drawing.Color SystemFrameColor {
      get {
        switch (colorTheme) {
          case ColorTheme.blue: 
            return System.Drawing.Color.LightBlue;
        case ColorTheme.light:
            return System.Drawing.Color.LightBlue;
        case ColorTheme.gray:
            return System.Drawing.Color.FromArgb(255, 198, 198, 198);
        case ColorTheme.dark:
            return System.Drawing.Color.FromArgb(255, 50, 50, 50);
        case ColorTheme.custom:
            return _SystemFrameColor;
            // Unlike the blue and light cases, which return LightBlue, an unlisted theme value
            // gets the focus-frame blue 99,154,231.
            default: 
            return System.Drawing.Color.FromArgb(255, 99, 154, 231);   // duncan blue
      }
      }
      set { _SystemFrameColor = value; }
    }


    public static System.Drawing.Color _UserColor = System.Drawing.Color.FromArgb(255, 0, 0, 0);
    public static System.Drawing.Color UserColor {
      get {
        // Light, blue and gray share black text, while dark switches to white so that it contrasts
        // with the dark box background.
        switch (colorTheme) {
         case ColorTheme.light:
         case ColorTheme.blue:
          case ColorTheme.gray:
            return System.Drawing.Color.FromArgb(255, 0, 0, 0);
            case ColorTheme.dark: 
            return System.Drawing.Color.FromArgb(255, 255, 255, 255);
           case ColorTheme.custom:
              return _UserColor;
            default:
            return System.Drawing.Color.FromArgb(255, 0, 0, 0);  
          }
      }
      set { _UserColor = value; }
    }

    /// <summary>
    /// A WPF Media color rather than a System.Drawing one; FromRgb always gives alpha 255.
    /// </summary>
    public static System.Windows.Media.Color _RibbonColor = System.Windows.Media.Color.FromArgb(255, 208, 230, 240);
    public static System.Windows.Media.Color RibbonColor {
      get {
        switch (colorTheme) {
          case ColorTheme.light:
            return System.Windows.Media.Color.FromRgb(208, 230, 240);   // LightBlue
          case ColorTheme.blue:
             return System.Windows.Media.Color.FromRgb(160, 190, 230);
          case ColorTheme.gray:
             return System.Windows.Media.Color.FromRgb(168, 168, 168);
          case ColorTheme.dark:
            return System.Windows.Media.Color.FromRgb(148, 148, 148);
          case ColorTheme.custom:
             return _RibbonColor;
          default: 
            return System.Windows.Media.Color.FromRgb(208, 230, 240);   // LightBlue
        }
      }
      set { _RibbonColor = value; }
    }
    
  }
}
