/*
 * Builds the main window's tooltips in German or English and manages the shared tool bar panel,
 * the worksheet's background grid and the worksheet calculator box. When the tooltip region
 * changes, the handler calls helpers for the undo/redo, open, save and action tooltips, then fills
 * each group of ribbon buttons and copies the new tooltip objects onto the matching menu items.
 * Tool bar trays are registered in the static BoxTrayList and shown inside the static
 * BoxToolsPanel. The grid depends on the persisted ShowGrid setting: the IsGridVisible setter
 * stores the flag and then draws or removes the grid, and the grid is redrawn on each canvas
 * resize. OpenCalculatorBox creates the MathBox that serves as the worksheet and sizes WorkDesk to
 * fit it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Speech.AudioFormat;
using System.Speech.Recognition;
using System.Speech.Synthesis;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml.Linq;
using WPF.Controls;
using Image = System.Windows.Controls.Image;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Rectangle = System.Windows.Shapes.Rectangle;
using Point = System.Windows.Point;
using TelvoVio;
using NorbeNo.Properties;

namespace Alravio {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : Window {
        
        #region ToolTips

        /// <summary>
        /// Fills the four action tooltip properties (clear all, reset, halt, enter) instead of
        /// attaching them to controls directly, so whatever reads these properties shows the
        /// current language. Only the exact string "German" selects the German texts. Any other
        /// region, including null or "german" in lower case, falls through to the English branch,
        /// because the test is a plain case-sensitive string equality.
        /// </summary>
        private void SetActionToolTips(ToolTipRegionChangedEventArgs e) {
            if (e.Region == "German") {
                // Every German RedXToolTip here sets German to true, and every English one sets it
                // to false. That flag goes to the tooltip type along with the title and
                // description.
                ToolTipClearAll = new RedXToolTip {
                    Title       = "Arbeitsblatt löschen (F6)",
                    Description = "Alle Daten werden zur Reload-Datei geschrieben und auf dem Arbeitsblatt gelöscht",
                    German      = true, 
                    Width = 280
                };
                ToolTipReset = new RedXToolTip {
                    Title       = "Resultate löschen (F7)",
                    Description = "Löscht alle geschriebenen Resultate auf dem Display (nicht die Grafik) ", 
                    German      = true, 
                    Width = 280
                };
                ToolTipHalt = new RedXToolTip {
                    Title       = "Operation beenden",
                    Description = "Beendet eine laufende Operationen, z.B. die Ausgabe von Tönen",
                    German = true, 
                    Width = 280
                };
                ToolTipEnter = new RedXToolTip {
                    Title       = "Berechnung starten (F8 oder Strg + Enter)",
                    Description = "Startet die Berechnung und zeigt das Ergebnis an",
                    German      = true,
                    Width = 280
                };
            }
            else {
                // The English texts mirror the German ones. Each call replaces the property with a
                // new object rather than updating the existing tooltip, so references taken
                // earlier still point to the previous language's tooltip.
                ToolTipClearAll = new RedXToolTip {
                    Title       = "Clear all (F6)",
                    Description = "Saves the data in a reload file and clears the worksheet complete",
                    German      = false,
                    Width = 280
                };
                ToolTipReset = new RedXToolTip {
                    Title       = "Clear Results (F7)",
                    Description = "Clears the written results (not the graphics)", 
                    German      = false,
                    Width = 280
                };
                // The English halt tooltip is 360 wide, while its German counterpart and the other
                // action tooltips use 280.
                ToolTipHalt = new RedXToolTip {
                    Title = "Halt", 
                    Description = "Terminates a running operation (excample: output of sound)", 
                    German = false,
                    Width = 360
                };
                ToolTipEnter = new RedXToolTip {
                    Title       = "Enter (F8 or Ctrl + Enter)",
                    Description = "Starts the calculator and displays the result", 
                    German      = false,
                    Width = 280
                };
            }
        }
        /// <summary>
        /// Handles a tooltip region change and rebuilds every localized tooltip of the window. It
        /// delegates four groups to helper methods first, then handles each remaining group in the
        /// same pattern: an if/else on e.Region creates new tooltip objects for the ribbon
        /// controls, and the lines right after it copy those objects onto the menu items. Each copy
        /// block must stay after its if/else. If it moved above, the menu items would get the
        /// previous language's tooltip, or null on the first call.
        /// </summary>
        private void MainWindow_ToolTipRegionChanged(ToolTipRegionChangedEventArgs e) {
            // The helpers run before anything else here. None of the later blocks reads what they
            // set, so their order among themselves only decides which tooltips are replaced first.
            SetUndoRedoToolTips(e);
            SetOpenToolTips(e);
            SetSaveToolTips(e);
            SetActionToolTips(e);
            if (e.Region == "German") {
                // Import group: image, text and Excel import buttons. All three use RedXToolTip
                // with a width of 320 in both languages.
                ButtonInsertImageFile.ToolTip = new RedXToolTip {
                    Title       = "Importieren einer Bilddatei",
                    Description = "Es können Dateien vom Type Windows Bitmap (*.bmp), *.jpg, *.gif, *.png, und *.tif eingefügt werden",
                    German      = true,
                    Width = 320
                };
                ButtonInsertTextFile.ToolTip = new RedXToolTip {
                    Title       = "Importieren einer Textdatei",
                    Description = "Markieren Sie mit der linken Maustaste einen Bereich in dem der Text angezeigt werden soll",
                    German      = true,
                    Width = 320
                };
                ButtonInsertExcelFile.ToolTip = new RedXToolTip {
                    Title       = "Importieren einer Exceldatei",
                    Description = "Markieren Sie mit der linken Maustaste den Bereich in dem die Tabelle angezeigt werden soll",
                    German      = true,
                    Width = 320
                };
            }
            else {
                ButtonInsertImageFile.ToolTip = new RedXToolTip {
                    Title       = "Import an image file",
                    Description = "Imports of image formats *. bmp *.jpg, *.gif, *.png and *.tif are supported",
                    German      = false,
                    Width = 320
                };
                ButtonInsertTextFile.ToolTip = new RedXToolTip {
                    Title       = "Import a text file",
                    Description = "Select the target area on the worksheet with the left mouse button",
                    German      = false,
                    Width = 320
                };
                ButtonInsertExcelFile.ToolTip = new RedXToolTip {
                    Title       = "Import an excel file",
                    Description = "Select the target area on the worksheet with the left mouse button",
                    German      = false,
                    Width = 320
                };
            }
            // Each menu item receives the same tooltip object as its ribbon button, not a copy.
            // Changing a property on one later therefore shows up on both.
            MItemImportImage.ToolTip = ButtonInsertImageFile.ToolTip;
            MItemImportText.ToolTip  = ButtonInsertTextFile.ToolTip;
            MItemImportExcel.ToolTip = ButtonInsertExcelFile.ToolTip;
            if (e.Region == "German") {
                // Print group. The German print tooltip is 300 wide and the page setup tooltip
                // 320, while the English versions use 280 for all three.
                ButtonPrint.ToolTip = new RedXToolTip {
                    Title       = "Arbeitsblatt drucken",
                    Description = "Druckt das aktuelle Arbeitsblatt oder den selektierten Bereich",
                    German      = true, 
                    Width = 300
                };
                ButtonPreview.ToolTip = new RedXToolTip {
                    Title       = "Drucker Vorschau",
                    Description = "Formatierung und Vorschau des Ausdrucks",
                    German      = true,
                    Width = 280
                };
                ButtonPageSetup.ToolTip = new RedXToolTip {
                    Title       = "Seite einstellen",
                    Description = "Einstellen der Seitenränder des Ausdrucks",
                    German      = true, 
                    Width = 320
                };
            }
            else {
                ButtonPrint.ToolTip = new RedXToolTip {
                    Title       = "Print worksheet",
                    Description = "Print the current worksheet or the selected area",
                    German      = false,
                    Width = 280
                };
                ButtonPreview.ToolTip = new RedXToolTip {
                    Title       = "Printer preview",
                    Description = "Formatting and preview of the printer page",
                    German      = false,
                    Width = 280
                };
                ButtonPageSetup.ToolTip = new RedXToolTip {
                    Title       = "Page setting",
                    Description = "Adjust the page margins",
                    German      = false,
                    Width = 280
                };
            }
            // The print menu items share the print, preview and page setup tooltip objects created
            // just above.
            MItemPrint.ToolTip       = ButtonPrint.ToolTip;
            MItemPrintPreview.ToolTip = ButtonPreview.ToolTip;
            MItemPageSetup.ToolTip   = ButtonPageSetup.ToolTip;
            if (e.Region == "German") {
                // New and Exit use the simpler RedToolTip, which has no German flag. Their titles
                // stay "New" and "Exit" in both languages, and only the descriptions change.
                MItemNew.ToolTip = new RedToolTip {Title = "New", 
                    Description = "Startet eine neue Applikation", Width = 190};
                MItemExit.ToolTip = new RedToolTip {Title = "Exit", 
                    Description = "AlvaDex beenden", Width = 140};
            }
            else {
                MItemNew.ToolTip = new RedToolTip {Title = "New", 
                    Description = "Starts a new application", Width = 190};
                MItemExit.ToolTip = new RedToolTip {Title = "Exit", 
                    Description = "Terminates AlvaDex", Width = 140};
            }
            // RibbonButtonNew and MenuItemExit take the objects just placed on MItemNew and
            // MItemExit, so the ribbon and the menu share one instance per action.
            RibbonButtonNew.ToolTip = MItemNew.ToolTip;
            MenuItemExit.ToolTip    = MItemExit.ToolTip;
            if (e.Region == "German") {
                // Clipboard group: cut, copy, paste and delete. These use RedToolTip, so no
                // language flag is passed, and the shortcut keys appear only in the titles.
                RibbonButtonCut.ToolTip = new RedToolTip {
                    Title       = "Ausschneiden (Ctrl + X)",
                    Description = "Schneidet den selektierten Bereich aus und kopiert ihn in die Zwischenablage", 
                    Width = 240
                };

                RibbonButtonCopy.ToolTip = new RedToolTip {
                    Title       = "Kopieren (Ctrl + C)",
                    Description = "Kopiert den selektierten Bereich in die Zwischenablage", 
                    Width = 240
                };
                RibbonButtonPaste.ToolTip = new RedToolTip {
                    Title       = "Einfügen (Ctrl + V)",
                    Description = "Fügt den Inhalt der Zwischenablage an der Cursor Position ein",
                    Width = 260
                };
                // The delete tooltip's width comes from the panelAnimationSpeet field rather than
                // a literal. Its value is whatever that field holds when this handler runs.
                RibbonButtonDelete.ToolTip = new RedToolTip {
                    Title       = "Bereich löschen",
                    Description = "Löscht den selektierten Text", 
                    Width = panelAnimationSpeet
                };
            }
            else {
                RibbonButtonCut.ToolTip = new RedToolTip {
                    Title       = "Cut (Ctrl + X)",
                    Description = "Cut the selection and put it on the Clipboard",
                    Width = 280
                };
                RibbonButtonCopy.ToolTip = new RedToolTip {
                    Title       = "Copy (Ctrl + C)",
                    Description = "Copy the selection and put it on the Clipboard", 
                    Width = 280
                };
                RibbonButtonPaste.ToolTip = new RedToolTip {
                    Title       = "Paste (Ctrl + V)",
                    Description = "Paste the contents of the clipboard", 
                    Width = 240
                };
                RibbonButtonDelete.ToolTip = new RedToolTip {
                    Title       = "Delete selection",
                    Description = "Delete the selected text", 
                    Width = panelAnimationSpeet
                };
            }
            // The four clipboard menu items share the ribbon buttons' tooltip objects, so the
            // ribbon blocks above must run first.
            MItemCut.ToolTip    = RibbonButtonCut.ToolTip;
            MItemCopy.ToolTip   = RibbonButtonCopy.ToolTip;
            MItemPaste.ToolTip  = RibbonButtonPaste.ToolTip;
            MItemDelete.ToolTip = RibbonButtonDelete.ToolTip;
            if (e.Region == "German") {
                // Font name and size combo boxes. No menu items receive these tooltips, so there
                // is no copy block after this group.
                ComboMathFontName.ToolTip = new RedToolTip {
                    Title       = "Zeichensatz ändern",
                    Description = "Einstellen der Schriftart auf dem Arbeitsblatt", 
                    Width = 280
                };
                ComboMathFontSize.ToolTip = new RedToolTip {
                    Title       = "Schriftgröße ändern",
                    Description = "Einstellen der Schriftgröße auf dem Arbeitsblatt", 
                    Width = 280
                };
            }
            else {
                ComboMathFontName.ToolTip = new RedToolTip {
                    Title       = "Change font name",
                    Description = "Change the font name of the work sheet", 
                    Width = 260
                };
                ComboMathFontSize.ToolTip = new RedToolTip {
                    Title       = "Change font size",
                    Description = "Change the font size of the work sheet", 
                    Width = 260
                };
            }
            // Angle unit group: degrees, radians and gradians. Every title shows the full-circle
            // value of its unit (360°, 2π, 400 gon).
            if (e.Region == "German") {
                RibbonButtonDegree.ToolTip = new RedXToolTip {
                    Title       = "Winkelangaben in Grad (Vollwinkel = 360°)",
                    Description = "Eingabe für trigonometrische Berechnungen werden in Grad angegeben", 
                    German      = true,
                    Width = 280
                };
                RibbonButtonRadian.ToolTip = new RedXToolTip {
                    Title       = "Winkelangaben in Bogenmaß (Vollwinkel = 2π)",
                    Description = "Eingabe für trigonometrische Berechnungen werden in Bogenmaß (Radian) angegeben", 
                    German      = true,
                    Width = 280
                };
                ButtonGradian.ToolTip = new RedXToolTip {
                    Title       = "Winkelangaben in Gradian (Vollwinkel = 400 gon)",
                    Description = "Eingabe für trigonometrische Berechnungen werden in Gradian angegeben", 
                    German      = true,
                    Width = 280
                };
            }
            else {
                RibbonButtonDegree.ToolTip = new RedXToolTip {
                    Title       = "Degrees (Perigon = 360°)",
                    Description = "Set degrees for angle measurement", 
                    German      = false,
                    Width = 280
                };
                RibbonButtonRadian.ToolTip = new RedXToolTip {
                    Title       = "Radians (Perigon = 2π)",
                    Description = "Set radians for angle measurement", 
                    German      = false,
                    Width = 280
                };
                ButtonGradian.ToolTip = new RedXToolTip {
                    Title       = "Gradians (Perigon = 400 gon)",
                    Description = "Set Gradians for angle measurement",
                    German      = false,
                    Width = 280
                };
            }
            // Only the degree and radian tooltips are copied to menu items. ButtonGradian's
            // tooltip stays on the button alone.
            MItemDegree.ToolTip  = RibbonButtonDegree.ToolTip;
            MItemRadian.ToolTip  = RibbonButtonRadian.ToolTip;
            // Superscript and subscript buttons. The titles carry the F3 and F4 shortcut keys.
            if (e.Region == "German") {
                BtnSuperScript.ToolTip = new RedXToolTip {
                    Title       = "Text hochstellen (F3)",
                    Description = "Schreibt kleinen und hochgestellten Text als Exponent", 
                    German      = true,
                    Width = 280
                };
                BtnSubScript.ToolTip = new RedXToolTip {
                    Title       = "Text tieferstellen (F4)",
                    Description = "Schreibt kleinen und tiefergestellten Text in Namens-Erweiterungen", 
                    German      = true,
                    Width = 280
                };
            }
            else {
                BtnSuperScript.ToolTip = new RedXToolTip {
                    Title       = "Superscript (F3)",
                    Description = "Draw the text smaller and higher than regular text for exponents",
                    German      = false,
                    Width = 280
                };
                BtnSubScript.ToolTip = new RedXToolTip {
                    Title       = "Subscript (F4)",
                    Description = "Draw the text smaller and lower than regular text for name extentions",
                    German      = false,
                    Width = 280
                };
            }
            MItemSubscript.ToolTip = BtnSuperScript.ToolTip;
            MItemSuperscript.ToolTip  = BtnSubScript.ToolTip;
            // Insert group: image, text box, chart, 3D surface, 2D plot, label and slider. The
            // descriptions tell the user to select a target area on the worksheet, or a graphic
            // box for the label, before clicking the button.
            if (e.Region == "German") {
                BtnInsertImage.ToolTip = new RedXToolTip {
                    Title       = "Bild einfügen vom Clipboard",
                    Description = "Markieren Sie auf dem Arbeitsblatt den Bereich in dem das Bild angezeigt werden soll; dann klicken Sie diesen Button", 
                    German      = true,
                    Width = 300
                };
                BtnBibInsertTextBox.ToolTip = new RedXToolTip {
                    Title       = "Einfügen einer Textbox",
                    Description = "Markieren Sie mit der linken Maustaste einen Bereich in dem der Text angezeigt werden soll, dann klicken Sie diesen Button",
                    German      = true,
                    Width = 300
                };
                BtnInsertChartBox.ToolTip = new RedXToolTip {
                    Title       = "Einfügen einer Chart Grafik",
                    Description = "Markieren Sie auf dem Arbeitsblatt den Bereich in dem die Charts angezeigt werden sollen; dann klicken Sie diesen Button",
                    German      = true,
                    Width = 300
                };
                BtnInsertSurefaceBox.ToolTip = new RedXToolTip {
                    Title       = "Resultate als 3D Oberfläche oder Drahtmodel anzeigen",
                    Description = "Markieren Sie einen Bereich in dem die 3D Grafik angezeigt werden soll, dann klicken Sie diesen Button",
                    German      = true,
                    Width = 340
                };
                BtnInsertPlotBox.ToolTip = new RedXToolTip {
                    Title       = "Resultate in 2D Plot anzeigen",
                    Description = "Markieren einen Bereich in dem das Resultat geplottet werden soll, dann klicken Sie diesen Button", 
                    German      = true,
                    Width = 260
                };
                BtnInsertLabel.ToolTip = new RedXToolTip {
                    Title       = "Label mit Text oder Resultat einfügen",
                    Description = "Klicken Sie auf die Grafik oder Image Box in die das Label eingefügt werden soll, dann klicken Sie auf diesen Button", 
                    German      = true,
                    Width = 340
                };
                BtnInsertSlider.ToolTip = new RedXToolTip {
                    Title       = "Der Slider wählt einen Wert aus einer Zahlenreihe", 
                    Description = "Markieren einen Bereich in dem der Schieberegler eingefügt werden soll, dann klicken Sie diesen Button",
                    German      = true,
                    Width = 340
                };
            }
            else {
                BtnInsertImage.ToolTip = new RedXToolTip {
                    Title       = "Paste an image from clipboard",
                    Description = "To insert an image, select the target area on the worksheet and click this button",
                    German      = false,
                    Width = 300
                };
                BtnBibInsertTextBox.ToolTip = new RedXToolTip {
                    Title       = "Insert a text box", 
                    Description = "Select the target area with the left mouse button and click this button",
                    German      = false,
                    Width = 300
                };
                BtnInsertChartBox.ToolTip = new RedXToolTip {
                    Title       = "Insert chart graphics",
                    Description = "To insert a chart, select the target area on the worksheet and click this button",
                    German      = false,
                    Width = 300
                };
                BtnInsertSurefaceBox.ToolTip = new RedXToolTip {
                    Title       = "Display result in 3D surface or wireframe",
                    Description = "To insert a surface box, select the target area on the worksheet and click this button",
                    German      = false,
                    Width = 300
                };
                BtnInsertPlotBox.ToolTip = new RedXToolTip {
                    Title       = "Display result in 2D plot",
                    Description = "To insert a plot box, select the target area on the worksheet and click this button ", 
                    German      = false,
                    Width = 260
                };
                BtnInsertLabel.ToolTip = new RedXToolTip {
                    Title       = "Insert a label with text or result",
                    Description = "Click on the graphic or image box in which the label should be displayed, then click this button.",
                    German      = false,
                    Width = 320
                };
                BtnInsertSlider.ToolTip = new RedXToolTip {
                    Title       = "The slider returns a value of a series of numbers ", 
                    Description = "To insert a slider, select the target area on the worksheet and click this button", 
                    German      = false,
                    Width = 300
                };
            }
            // The seven insert menu items share the objects just created for the insert buttons.
            MItemInsertText.ToolTip     = BtnBibInsertTextBox.ToolTip;
            MItemInsertImage.ToolTip    = BtnInsertImage.ToolTip;
            MItemInsertChart.ToolTip    = BtnInsertChartBox.ToolTip;
            MItemInsertSurface.ToolTip  = BtnInsertSurefaceBox.ToolTip;
            MItemInsertPlot.ToolTip     = BtnInsertPlotBox.ToolTip;
            MItemInsertLabel.ToolTip    = BtnInsertLabel.ToolTip;
            MItemInsertSlider.ToolTip   = BtnInsertSlider.ToolTip;
            // Input pad group. The German number pad and symbol pad widths again come from
            // panelAnimationSpeet, while the English branch uses fixed widths of 230 and 210.
            if (e.Region == "German") {
                ButtonNumberPad.ToolTip = new RedToolTip {
                    Title = "Nummern Tastatur", 
                    Description = "Öffnet ein Fenster mit einer Nummern Tastatur", 
                    Width = panelAnimationSpeet
                };
                ButtonSymbolPad.ToolTip = new RedToolTip {
                    Title       = "Sonderzeichen", 
                    Description = "Öffnet ein Fenster zur Eingabe von Sonderzeichen", 
                    Width = panelAnimationSpeet
                };
                ButtonVirtualKeyboard.ToolTip = new RedToolTip {
                    Title       = "Virtuelle Tastatur", 
                    Description = "Öffnet eine virtuelle Tastatur (English US Belegung)", 
                    Width = 190
                };
                ButtonFunctionPanel.ToolTip = new RedToolTip {
                    Title       = "Interne Funktionen",
                    Description = "Öffnet ein Fenster mit allen Mathematikfunktionen",
                    Width = 190
                };
            }
            else {
                ButtonNumberPad.ToolTip = new RedToolTip {
                    Title       = "Number pad", 
                    Description = "Open a window with a number pad", 
                    Width = 230
                };
                ButtonSymbolPad.ToolTip = new RedToolTip {
                    Title       = "Symbol pad", 
                    Description = "Open a window which contains special symbols", 
                    Width = 210
                };
                ButtonVirtualKeyboard.ToolTip = new RedToolTip {
                    Title       = "Virtual keyboard",
                    Description = "Open a virtual keyboard (English US style)", 
                    Width = 260
                };
                ButtonFunctionPanel.ToolTip = new RedToolTip {
                    Title       = "Function collection", 
                    Description = "Open a window which contains all integrated math functions", 
                    Width = 230
                };
            }
            // The pad and keyboard menu items share the four tooltip objects from this group.
            MItemNumberPad.ToolTip = ButtonNumberPad.ToolTip;
            MItemSymbolPad.ToolTip = ButtonSymbolPad.ToolTip;
            MItemKeyboard.ToolTip  = ButtonVirtualKeyboard.ToolTip;
            MItemFunctionPad.ToolTip = ButtonFunctionPanel.ToolTip;
            // View group. The grid and colour tooltips use RedToolTip, and the quantities table
            // tooltip uses RedXToolTip with the German flag.
            if (e.Region == "German") {
                BtnShowGrid.ToolTip = new RedToolTip {
                    Title       = "Kariertes Arbeitsblatt", 
                    Description = "Die Karierung des Arbeitsblatts anzeigen oder ausschalten", 
                    Width = 280
                };
                BtnQuantitiesTable.ToolTip = new RedXToolTip {
                    Title       = "Formate der Resultate einstellen",
                    Description = "Bestimmte Formatierungen für Resultate können Namen von Variablen zugewiesen werden", 
                    German      = true,
                    Width = 280
                };
                BtnPanelColor.ToolTip = new RedToolTip {
                    Title       = "Farbe der Bedienungselemente", 
                    Description = "Ändern der Farbe des Fensters und der Bedienungselemente", 
                    Width = 280
                };
            }
            else {
                // The English grid tooltip sets no Width, so its size is left to RedToolTip's own
                // default instead of the 280 used in the German branch.
                BtnShowGrid.ToolTip = new RedToolTip {
                    Title       = "Worksheet grid", 
                    Description = "Show or hide the grid on the worksheet background"
                };
                BtnQuantitiesTable.ToolTip = new RedXToolTip {
                    Title       = "Formatting of Results",
                    Description = "Format the results individually for formula synbols", 
                    German      = false,
                    Width = 260
                };
                BtnPanelColor.ToolTip = new RedToolTip {
                    Title       = "Panel background colour",
                    Description = "Changes the window and panels colour", 
                    Width = 280
                };
            }
            // The grid, quantities and colour menu items share the view group's tooltip objects.
            MItemGrid.ToolTip       = BtnShowGrid.ToolTip;
            MItemQuantities.ToolTip = BtnQuantitiesTable.ToolTip;
            MItemColor.ToolTip      = BtnPanelColor.ToolTip;
            // Language and input settings. The region switch tooltip has the same bilingual
            // description in both branches, so its text reads the same in either language.
            if (e.Region == "German") {
                MenuBtnTooltipRegion.ToolTip = new RedToolTip {
                    Title       = "Sprache umschalten",
                    Description = "Ändert die Sprache der Tooltips und der Onlinehilfe\nChanges language for tooltips and online help",
                    Width = 320
                };
                // The keyboard region title is "Keyboard Region" in the German branch as well.
                // Only its description is in German.
                MenuItemKeybordRegion.ToolTip = new RedXToolTip {
                    Title       = "Keyboard Region",
                    Description = "Ändert die Ländereinstellung der Tastatur", 
                    German      = true,
                    Width = 260
                };
                MenuBtnNarrator.ToolTip = new RedXToolTip {
                    Title       = "Einstellungen der Sprachausgabe",
                    Description = "Je nach Einstellung wird nur das Resultat oder auch der Name der Variable angesagt", 
                    German      = true,
                    Width = 300
                };
            }
            else {
                MenuBtnTooltipRegion.ToolTip = new RedToolTip {
                    Title       = "Change language",
                    Description = "Ändert die Sprache der Tooltips und der Onlinehilfe\nChanges language for tooltips and online help",
                    Width = 320
                };
                MenuItemKeybordRegion.ToolTip = new RedXToolTip {
                    Title       = "Keyboard region",
                    Description = "Changes the settings of keyboard regions", 
                    German      = false,
                    Width = 260
                };
                MenuBtnNarrator.ToolTip = new RedXToolTip {
                    Title       = "Change the narrator settings",
                    Description = "The speech output can tell the varibale name and the result or the result only", 
                    German      = false,
                    Width = 300
                };
            }
            // The three settings menu items share the objects just created for the menu buttons.
            MItemTooltipRegion.ToolTip = MenuBtnTooltipRegion.ToolTip;
            MItemKeybordRegion.ToolTip = MenuItemKeybordRegion.ToolTip;
            MItemNarrator.ToolTip      = MenuBtnNarrator.ToolTip;
            // Calculation settings: autocalc mode, unit support and accuracy. All three are 300
            // wide in both languages.
            if (e.Region == "German") {
                BtnAutocalc.ToolTip = new RedXToolTip {
                    Title       = "Ändert den Autocalc Modus",
                    Description = "Autocalc startet die Berechnung, wenn ein Gleichheitszeichen eingegeben wird", 
                    German      = true,
                    Width = 300
                };
                BtnUnitEnabled.ToolTip = new RedXToolTip {
                    Title       = "Rechnen mit Maßeinheiten",
                    Description = "Unterstützung von Rechnen mit Maßeinheiten ein- oder ausschalten", 
                    German      = true,
                    Width = 300
                };
                MenuBtnAccuracy.ToolTip = new RedXToolTip {
                    Title       = "Einstellung der Genauigkeit",
                    Description = "Ändert die Anzahl der Stellen bei Berechnungen", 
                    German      = true,
                    Width = 300
                };
            }
            else {
                BtnAutocalc.ToolTip = new RedXToolTip {
                    Title       = "Change Autocalc mode",
                    Description = "Autocalc starts the calculation, if an equal symbol is entered", 
                    German      = false,
                    Width = 300
                };
                BtnUnitEnabled.ToolTip = new RedXToolTip {
                    Title       = "Units of Measurement",
                    Description = "Enable or disable the calculation with Units of Measurement", 
                    German      = false,
                    Width = 300
                };
                MenuBtnAccuracy.ToolTip = new RedXToolTip {
                    Title       = "Accuracy setting",
                    Description = "Change the range and accuracy of calculations", 
                    German      = false,
                    Width = 300
                };
            }
            // The autocalc, unit and accuracy menu items share the objects just created for the
            // buttons.
            MItemAutocalc.ToolTip    = BtnAutocalc.ToolTip;
            MItemUnitEnabled.ToolTip = BtnUnitEnabled.ToolTip;
            MItemAccuracy.ToolTip    = MenuBtnAccuracy.ToolTip;
            
            // Pipe server group: start, stop and monitor. The descriptions describe the pipes as
            // the connection to external programs.
            if (e.Region == "German") {
                BtnStartPipes.ToolTip = new RedXToolTip {
                    Title       = "Startet Pipe Server",
                    Description = "Der Pipe Server ermöglichen die Verbindung zu externen Programmen", 
                    German      = true,
                    Width = 300
                };
                BtnStopPipes.ToolTip = new RedXToolTip {
                    Title       = "Stop Pipe Server",
                    Description = "Beendet die Verbindung zu externen Programmen",
                    German      = true,
                    Width = 290
                };
                BtnPipeMonitor.ToolTip = new RedXToolTip {
                    Title       = "Pipe Monitor anzeigen", 
                    Description = "Einstellung und Überwachung der Verbindungen zu externen Programmen", 
                    German      = true,
                    Width = 290
                };
            }
            else {
                BtnStartPipes.ToolTip = new RedXToolTip {
                    Title       = "Start pipe service",
                    Description = "Pipe service allow AlvaDex to connect to external programs", 
                    German      = false,
                    Width = 290
                };
                BtnStopPipes.ToolTip = new RedXToolTip {
                    Title       = "Stop pipe service",
                    Description = "Terminates the pipe service", 
                    German      = false,
                    Width = 290
                };
                BtnPipeMonitor.ToolTip = new RedXToolTip {
                    Title       = "open pipe monitor", 
                    Description = "Setting and monitoring of connections to external programs", 
                    German      = false,
                    Width = 290
                };
            }
            // The pipe menu items share the pipe buttons' tooltip objects.
            MItemStartPipes.ToolTip   = BtnStartPipes.ToolTip;
            MItemStopPipes.ToolTip    = BtnStopPipes.ToolTip;
            MItemPipeMonitor.ToolTip  = BtnPipeMonitor.ToolTip;

            // Help and information group. Local variables let one tooltip object be placed on both
            // a button and a menu item without reading it back from a control.
            if (e.Region == "German") {
                // FooterImageSource is set to null explicitly for the help, info and news
                // tooltips. The worksheet tips tooltip leaves it at its default.
                var tip = new RedXToolTip {
                    Title             = "Hilfe",
                    Description = "Anzeige der Bedienungsanleitung und Tutorial im Internet Browser", 
                    German = true, 
                    Width = 300,
                    FooterImageSource = null
                };
                BtnHelp.ToolTip       = tip;
                MItemAlvaDexHelp.ToolTip = tip;
                var info = new RedXToolTip {
                    Title             = "Information",
                    Description       = "Zeigt den Startbildschirm mit Versions- und Lizenzinformationen an", 
                    German = true, 
                    Width = 290,
                    FooterImageSource = null
                };
                // In the German branch the same info object goes to both BtnAbout and MItemAbout.
                BtnAbout.ToolTip = info;
                MItemAbout.ToolTip = info;
                BtnNews.ToolTip = new RedXToolTip {
                    Title             = "News blockieren",
                    Description       = "Schaltet die Anzeige der Online-Information im Startbildschirm ab", 
                    German             = true, 
                    Width = 290,
                    FooterImageSource = null
                };
                var tips = new RedXToolTip {
                    Title = "Hinweise im Arbeitsblatt",
                    Description       = "Hilfe zu Funktionen auf dem Arbeitsblatt umschalten",
                    German            = true, 
                    Width = 290
                };
                // BtnWorkSheetTip and ItemWorkSheetTip share one tooltip instance in both
                // languages.
                BtnWorkSheetTip.ToolTip     = tips;
                ItemWorkSheetTip.ToolTip    = tips;
            }
            else {
                // In the English branch the help tooltip is 290 wide instead of the German 300,
                // and it is shared with MItemAlvaDexHelp in the same way.
                var tip = new RedXToolTip {
                    Title       = "Help",
                    Description = "Open the internet browser with user manual and tutorial ", 
                    German = false,
                    Width = 290,
                    FooterImageSource = null
                };
                BtnHelp.ToolTip         = tip;
                MItemAlvaDexHelp.ToolTip = tip;
                BtnAbout.ToolTip = new RedXToolTip {
                    Title       = "Info",
                    Description = "Displays the start screen with informations about version and license", 
                    German = false, 
                    Width = 290,
                    FooterImageSource = null
                };
                BtnNews.ToolTip = new RedXToolTip {
                    Title             = "Disable news",
                    Description       = "Disables online news on the startup screen", 
                    German            = false, 
                    Width = 290,
                    FooterImageSource = null
                };
                var tips = new RedXToolTip {
                    Title = "Worksheet Tips",
                    Description       = "Change help for functions on the worksheet", 
                    German = false, Width = 290
                };
                BtnWorkSheetTip.ToolTip     = tips;
                ItemWorkSheetTip.ToolTip    = tips;
            }
        }
        /// <summary>
        /// Delegates entirely to ToolTips.InitBoxToolTips. Nothing in this method depends on the
        /// region or on the tooltips built above.
        /// </summary>
        private void RefreshTooltipBinding() {
            ToolTips.InitBoxToolTips();
        }
        #endregion

        #region Color Animation

        /// <summary>
        /// Static, so a single animation and brush pair is shared by every MainWindow instance, not
        /// held per window.
        /// </summary>
        private static ColorAnimation FadeInAnimation { get; set; }
        private static SolidColorBrush FadeInBrush { get; set; }
        private static ColorAnimation FadeOutAnimation { get; set; }
        private static SolidColorBrush FadeOutBrush { get; set; }

        /// <summary>
        /// Registers a tray in BoxTrayList and places it in BoxToolsPanel collapsed, so it takes no
        /// layout space until other code makes it visible. Any exception is swallowed. If the list
        /// add succeeds and the panel add throws, for example because WPF refuses an element that
        /// already has a logical parent, the tray stays in BoxTrayList without appearing in the
        /// panel.
        /// </summary>
        public static void AddToolBar(RedToolBarTray tray) {
            try {
                BoxTrayList.Add(tray);
                BoxToolsPanel.Children.Add(tray);
                tray.Visibility = Visibility.Collapsed;
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Same as the tray overload, except that BoxTrayList receives the panel's inner ToolTray
        /// while BoxToolsPanel receives the panel itself. The list and the visual tree therefore
        /// hold different objects for a panel. The collapsed state is set on the whole panel, not
        /// on the tray.
        /// </summary>
        public static void AddToolBar(RedToolPanel panel) {
            try {
                BoxTrayList.Add(panel.ToolTray);
                BoxToolsPanel.Children.Add(panel);
                panel.Visibility = Visibility.Collapsed;
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Reverses the tray overload of AddToolBar by taking the tray out of both the list and the
        /// panel. It has no try/catch, so exceptions from either call reach the caller.
        /// </summary>
        public static void RemoveToolBar(RedToolBarTray tray) {
            BoxTrayList.Remove(tray);
            BoxToolsPanel.Children.Remove(tray);
        }
        #endregion

        /// <summary>
        /// Reads and writes the ShowGrid user setting; this property does not save the setting to
        /// disk. The setting is written before DrawGrid runs, which matters because DrawGrid
        /// returns at once while IsGridVisible is false.
        /// </summary>
        public static bool IsGridVisible {
            get => Settings.Default.ShowGrid;
            set {
                Settings.Default.ShowGrid    = value;
                if (value) {
                    DrawGrid();
                }
                else {
                    RemoveGrid();
                }
            }
        }

        /// <summary>
        /// Builds the grid as one image. Vertical lines are placed every ColWidth across the canvas
        /// width and horizontal lines every RowHeight down its height, all collected in a single
        /// PathGeometry and stroked with a 1-pixel pen in MediaDye.GridColor. Example: with
        /// ActualWidth 100 and ColWidth 20, vertical lines fall at x = 0, 20, 40, 60 and 80; 100 is
        /// left out by the strict less-than. Both step sizes must be positive, since a step of zero
        /// would never end the loop.
        /// </summary>
        public static void DrawGrid() {
            if (!IsGridVisible) return;
            // Removes any existing grid first, so repeated calls from resize events replace the
            // image instead of stacking another one on the canvas.
            if (GridImage != null) RemoveGrid();
            var  gridLines = new PathGeometry();

            for (var x = 0.0; x < WorkDesk.ActualWidth; x += MathFonts.ColWidth) {
                var line = new LineGeometry(new Point(x, 0), new Point(x, WorkDesk.ActualHeight));
                gridLines.AddGeometry(line);
            }
            
            // The loop variable is named x but steps down the height, giving the y position of
            // each horizontal line.
            for (var x = 0.0; x < WorkDesk.ActualHeight; x += MathFonts.RowHeight) {
                var line = new LineGeometry(new Point(0, x), new Point(WorkDesk.ActualWidth, x));
                gridLines.AddGeometry(line);
            }

            var drawing = new GeometryDrawing();
            drawing.Geometry = gridLines;
            drawing.Pen = new System.Windows.Media.Pen(new SolidColorBrush(MediaDye.GridColor), 1.0);

            var drawingImage = new DrawingImage(drawing);
            // Freezing makes the DrawingImage read-only, so WPF does not need to track changes to
            // it.
            drawingImage.Freeze();

            GridImage = new Image {Name = "GridImage", Source = drawingImage};
            WorkDesk.Children.Add(GridImage);
            // With hit testing off, mouse input passes through the grid to the worksheet elements
            // beneath it. Z index 5 orders the grid relative to the other children of WorkDesk.
            GridImage.IsHitTestVisible = false;
            Panel.SetZIndex(GridImage, 5);
        }

        /// <summary>
        /// Resetting GridImage to null is what DrawGrid checks to decide whether an old image has
        /// to be removed first.
        /// </summary>
        public static void RemoveGrid() {
            WorkDesk.Children.Remove(GridImage);
            GridImage = null;
        }

        /// <summary>
        /// Toggles through the property setter, so the setting is updated and the grid is drawn or
        /// removed in one step.
        /// </summary>
        private void ShowMathGrid_Click(object sender, RoutedEventArgs e) {
            IsGridVisible = !IsGridVisible;
        }

        /// <summary>
        /// The number and length of the lines come from WorkDesk's actual size at draw time, so the
        /// grid has to be rebuilt on every size change. While the grid is hidden, DrawGrid returns
        /// at once.
        /// </summary>
        private void WorksheetCanvas_SizeChanged(object sender, SizeChangedEventArgs e) {
            DrawGrid();
        }
        
        /// <summary>
        /// Creates the MathBox used as the worksheet, starting at width and height 0, and registers
        /// it as Box.Worksheet, Global.calculatorBox and finally Box.ActualBox. The text grid is
        /// set to 250 by 250 cells, resized, and then SetSize runs. Only after that does WorkDesk
        /// copy calc's Height and Width, so the canvas matches the box.
        /// </summary>
        public void OpenCalculatorBox() {
            const double height = 0;
            const double width  = 0;
            var          calc   = new MathBox(width, height);
            
            Box.Worksheet = calc;
            Global.calculatorBox = calc;
            // IsWorkSheet marks this MathBox as the worksheet itself rather than an ordinary box
            // placed on it.
            calc.IsWorkSheet = true;

            // The original and current column and row counts are all set to 250 before ResizeGrid
            // runs, so that call works with the same values for both.
            calc.textGrid.originalCols = 250;
            calc.textGrid.originalRows = 250;
            calc.textGrid.colCount     = 250;
            calc.textGrid.rowCount     = 250;
            calc.textGrid.ResizeGrid();
            calc.SetSize();
            WorkDesk.Height = calc.Height;
            WorkDesk.Width  = calc.Width;
            // Makes the window's own background transparent.
            Background      = System.Windows.Media.Brushes.Transparent;
            WorkDesk.Children.Add(calc);
            calc.FrameLeft = -1;
            calc.FrameTop  = -1;
            // CreateCursor runs after the box has been added to WorkDesk and its frame position
            // set. Box.ActualBox is assigned last, which makes the new worksheet the active box.
            calc.CreateCursor();
            Box.ActualBox = calc;
        }
    }
}
