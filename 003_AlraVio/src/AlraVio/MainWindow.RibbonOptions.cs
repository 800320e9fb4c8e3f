/*
 * Handles the main window's ribbon and menu options for math worksheets. It covers math font name
 * and size, subscript and superscript toggling on text grid cells, the angle unit, remark marking,
 * numeric accuracy, tooltip and keyboard regions, auto-calculation, units, pipe servers, new
 * labels and several tooltip dependency properties. Most handlers act on the static
 * MathBox.ActualMathBox, or on Global.calculatorBox in calculator mode, and change shared static
 * state in MathFonts, NumberTools, MathKeyboard or Mode. They then update check marks and store
 * the choice in Settings.Default. Cell edits change textCell flags, queue the area in RefreshList,
 * then call Refresh.
 */
using System;
using System.IO;
using System.Speech;
using System.Drawing;
using System.Threading;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Numerics;


using NorbeNo;
using NorbeNo.Properties;
using TelvoVio;
using EvbeTra;

using Point = System.Windows.Point;

namespace Alravio
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        #region fonts

        /// <summary>
        /// Takes the new font name from the Text of the TextBlock just added to the selection. An
        /// empty AddedItems, as when the selection is cleared, leaves all fonts unchanged. In
        /// calculator mode the calculator box is the target; otherwise the actual math box is, and
        /// it can be null. The global ANSI font is rebuilt at the global MathFonts.FontSize. The
        /// target box gets the same face at its own FontSize, so a box whose size differs from the
        /// global one keeps its size.
        /// </summary>
        private void ComboMathFontName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string fn = "";

            if (e.AddedItems.Count > 0)
            {
                // The cast expects each combo item to be a TextBlock; any other item type throws
                // InvalidCastException here.
                fn = ((TextBlock)e.AddedItems[0]).Text;
            }
            else
                return;

            MathBox ab;

            if (Settings.Default.IsCalculator)
                ab = Global.calculatorBox;
            else
                ab = MathBox.ActualMathBox;

            ResetFocus();

            MathFonts.AnsiFontName = fn;
            MathFonts.AnsiFont = new Font(fn, MathFonts.FontSize);

            if (ab != null)
            {
                MathFonts.AnsiFontName = fn;
                ab.MbFont = new Font(fn, ab.FontSize);
            }

            MathBox.RefreshAll();
        }

        public void SetMathBoxComboFontName(string s)
        {
            ComboMathFontName.Text = s;
        }


        /// <summary>
        /// The selected text is parsed as a 16-bit integer with ListTools.culture. "12" gives 12,
        /// while "12.5" throws FormatException and a value above 32767 throws OverflowException,
        /// both before any font is touched.
        /// </summary>
        private void ComboMathFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string fs = "";

            if (e.AddedItems.Count > 0)
            {
                fs = ((TextBlock)e.AddedItems[0]).Text;
            }
            else
                return;

            SetMathFontSize(Convert.ToInt16(fs, ListTools.culture));
        }

        /// <summary>
        /// Sets the global size and applies it to the calculator box only, whether or not
        /// calculator mode is on. The double is truncated by the int cast, so 12.9 becomes 12. The
        /// box receives its own clone of the global ANSI font, so its font object is not shared
        /// with MathFonts. ReLocateChilds runs after SetSize and places the children from
        /// MathFonts.ColWidth and RowHeight. The wait cursor is shown while this runs and is
        /// cleared by setting Cursor back to null.
        /// </summary>
        public void SetMathFontSize(double fs)
        {
            MathBox ab = Global.calculatorBox;

            MathFonts.FontSize = (int) fs;

            ResetFocus();

            if (ab != null)
            {
                ab.Cursor = Cursors.Wait;
                ab.FontSize = MathFonts.FontSize;
                ab.MbFont = (Font)MathFonts.AnsiFont.Clone();
                ab.SetSize();
                ReLocateChilds(ab);
                ab.Cursor = null;
            }
        }

        /// <summary>
        /// Walks the whole global Box.BoxList chain through next and moves only boxes whose Parent
        /// is mb; boxes nested deeper stay where they are. A child math box is placed by the column
        /// and row stored in its own text grid. Any other box converts its gridLocation from grid
        /// cells to pixel frame offsets.
        /// </summary>
        public void ReLocateChilds(MathBox mb)
        {
            Box b = Box.BoxList;

            Point p = new Point();

            while (b != null)
            {
                if (b.Parent != null && b.Parent == mb)
                {
                    if (b is MathBox)
                    {
                        (b as MathBox).SetBoxPosition((b as MathBox).textGrid.MathBoxColPosition, (b as MathBox).textGrid.MathBoxRowPosition);
                    }
                    else
                    {
                        p = b.gridLocation;
                        // Example: ColWidth 9, gridLocation.X 4 and MarginLeft 2 give FrameLeft 9
                        // * 4 - 2 = 34; the int cast truncates fractional results toward zero.
                        b.FrameLeft = (int)(MathFonts.ColWidth * p.X) - Box.MarginLeft;
                        b.FrameTop = (int)(MathFonts.RowHeight * p.Y) - Box.MathMarginTop;
                    }
                }

                b = b.next;
            }
        }

        /// <summary>
        /// float.ToString uses the current culture, so 12.5 shows as "12,5" under a German culture.
        /// </summary>
        public void SetMathBoxComboFontSize(float n)
        {
            string fs = n.ToString();
            ComboMathFontSize.Text = fs;
        }

        public void RefreshFontSize()
        {
            MathFonts.FontSize = MathFonts.FontSize;
        }
        #endregion fonts

        /// <summary>
        /// Returns true for any grid and flag without reading its arguments, so the selection
        /// branch of MathSuperSubClick goes ahead whenever something is selected.
        /// </summary>
        public bool CheckSelection(TextGrid grid, CharFlagSet contraFlag)
        {
            bool result = true;

            return result;
        }

        /// <summary>
        /// A cell may change its sub- or superscript only when it carries none of the contra flag,
        /// Sml, Fractal or Root. Example: toggling Sub passes Super as contraFlag, so a
        /// superscripted cell returns false and is never made both at once. A contraFlag of 0
        /// leaves only the three fixed flags as blockers.
        /// </summary>
        public static bool CheckCsrChar(TextGrid grid, int col, int row, CharFlagSet contraFlag)
        {
            if ((grid.textCell[col, row].flags & (contraFlag | CharFlagSet.Sml | CharFlagSet.Fractal | CharFlagSet.Root)) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Toggles the Sub or Super flag. Returns false when no math box is active or when it only
        /// arms MathKeyboard's sub or super mode; every other path returns true. A pending mode for
        /// the same flag is cancelled first. Otherwise a selection is toggled as one block, then
        /// the cursor cell if it has a base character and passes CheckCsrChar; failing both, the
        /// mode is armed. A flag other than Sub or Super leaves ContraFlag at 0.
        /// </summary>
        public static bool MathSuperSubClick(CharFlagSet flag)
        {
            if (MathBox.ActualMathBox == null)
                return false;

            CharFlagSet ContraFlag = 0;

            bool result = true;


            MathBox mb = MathBox.ActualMathBox;

            TextGrid grid = mb.textGrid;

            // Cursor and selection bounds are captured here and written back at the end, so the
            // toggle leaves caret and selection where they were.
            int left = grid.selectRect.left;
            int right = grid.selectRect.right;
            int top = grid.selectRect.top;
            int bottom = grid.selectRect.bottom;

            int col = grid.actCol;
            int row = grid.actRow;

            if (flag == CharFlagSet.Sub)
            {
                ContraFlag = CharFlagSet.Super;
            }
            else if (flag == CharFlagSet.Super)
            {
                ContraFlag = CharFlagSet.Sub;
            }

            // A second click on the same button while its mode is armed only disarms it; no cell
            // is changed.
            if (MathKeyboard.SubMode && (flag == CharFlagSet.Sub))
            {
                MathKeyboard.SubMode = false;
                result = true;
            }
            else if (MathKeyboard.SuperMode && (flag == CharFlagSet.Super))
            {
                MathKeyboard.SuperMode = false;
                result = true;
            }
            else
            {
                if (grid.IsSelected)
                {
                    if (Global.window.CheckSelection(grid, ContraFlag))
                    {
                        try
                        {
                            // First pass: yesno becomes true if any cell in the inclusive
                            // rectangle already has the flag. Second pass: clear the flag from
                            // every eligible cell in that case, otherwise set it on all of them.
                            // Example: three selected characters with one subscripted all lose the
                            // subscript; clicking again subscripts all three.
                            bool yesno = false;

                            for (int coln = left; coln <= right; coln++)
                            {
                                for (int rown = top; rown <= bottom; rown++)
                                {
                                    if ((grid.textCell[coln, rown].flags & flag) != 0)
                                    {
                                        yesno = true;
                                    }
                                }
                            }

                            for (int coln = left; coln <= right; coln++)
                            {
                                for (int rown = top; rown <= bottom; rown++)
                                {
                                    // Empty cells (long64 == 0) and cells blocked by CheckCsrChar
                                    // keep their flags, although they still count in the first
                                    // pass.
                                    if (grid.textCell[coln, rown].long64 != 0 && CheckCsrChar(grid, coln, rown, ContraFlag))
                                    {
                                        if (!yesno)
                                        {
                                            grid.textCell[coln, rown].flags |= flag;
                                        }
                                        else
                                        {
                                            grid.textCell[coln, rown].flags &= ~flag;
                                        }
                                    }
                                }
                            }

                            // Only the rectangle is queued for redraw. If an index throws inside
                            // the loops, the empty catch swallows it, this line is skipped, and
                            // cells changed before the exception stay changed.
                            mb.RefreshList.Add(new RefreshItem(new Point(left, top), new Point(right, bottom)));
                        }
                        catch (Exception)
                        {
                        }

                        result = true;
                    }
                }
                else if ((grid.textCell[col, row].baseChar != 0) && CheckCsrChar(grid, col, row, ContraFlag))
                {
                    if ((grid.textCell[col, row].flags & flag) == 0)
                    {
                        grid.textCell[col, row].flags |= flag;
                    }
                    else
                    {
                        grid.textCell[col, row].flags &= ~flag;
                    }

                    mb.RefreshList.Add(new RefreshItem(col, row));
                    result = true;
                }
                else if (flag == CharFlagSet.Sub)
                {
                    MathKeyboard.SubMode = true;
                    result = false;
                }
                else if (flag == CharFlagSet.Super)
                {
                    MathKeyboard.SuperMode = true;
                    result = false;
                }
            }

            grid.actCol = col;
            grid.actRow = row;
            grid.InitSelectionRect(left, top, right, bottom);
            mb.Refresh();

            return result;
        }


        #region degree

        /// <summary>
        /// Checks the degree button, clears the radian and gradian buttons, then picks the white or
        /// dark angle unit icon by IsDarkishWindow. Tools.ResourcePath plus the file name must form
        /// an absolute URI, because new Uri(string) throws UriFormatException for a relative path.
        /// </summary>
        public void SetDegreeBtnOnCheck()
        {
            RibbonButtonDegree.IsChecked = true;
            RibbonButtonRadian.IsChecked = false;
            ButtonGradian.IsChecked = false;
            RibbonButtonDegree.BorderThickness = new Thickness(0);

            if (IsDarkishWindow)
            {
                MItemAngelUnit.ImageSource = new BitmapImage(new Uri(Tools.ResourcePath + "degree16white.png"));
            }
            else
            {
                MItemAngelUnit.ImageSource = new BitmapImage(new Uri(Tools.ResourcePath + "degree16.png"));
            }
        }

        /// <summary>
        /// Sets the angle unit on the actual box when there is one and on NumberTools globally,
        /// updates the ribbon and stores code 1. The stored codes are 0 for radian, 1 for degrees
        /// and 2 for gradian.
        /// </summary>
        private void ButtonDegree_Click(object sender, RoutedEventArgs e)
        {
            ResetFocus();

            MathBox mb = MathBox.ActualMathBox;

            if (mb != null)
            {
                mb.TriMode = TriMode.degrees;
            }

            NumberTools.triMode = TriMode.degrees;
            SetDegreeBtnOnCheck();
            Settings.Default.MathTriMode = 1;
        }
        #endregion degree

        #region radian

        /// <summary>
        /// Checks the radian button, clears the degree button and switches the icon to the radiant
        /// image for the current theme.
        /// </summary>
        public void SetRadianBtnOnCheck()
        {
            RibbonButtonDegree.IsChecked = false;
            RibbonButtonRadian.IsChecked = true;
            RibbonButtonRadian.BorderThickness = new Thickness(0);

            if (IsDarkishWindow)
            {
                MItemAngelUnit.ImageSource = new BitmapImage(new Uri(Tools.ResourcePath + "radiant16white.png"));
            }
            else
            {
                MItemAngelUnit.ImageSource = new BitmapImage(new Uri(Tools.ResourcePath + "radiant16.png"));
            }
        }

        /// <summary>
        /// Syncs the ribbon to a box's angle unit; any TriMode other than radian or degrees is
        /// shown as gradian. mb must not be null because its TriMode is read directly.
        /// </summary>
        public void SetBtnRadianCheck(MathBox mb)
        {
            if (mb.TriMode == TriMode.radian)
            {
                SetRadianBtnOnCheck();
            }
            else if (mb.TriMode == TriMode.degrees)
            {
                SetDegreeBtnOnCheck();
            }
            else
            {
                SetGradianBtnOnCheck();
            }
        }

        /// <summary>
        /// Same sequence as the degree handler, storing code 0.
        /// </summary>
        private void ButtonRadian_Click(object sender, RoutedEventArgs e)
        {
            ResetFocus();

            MathBox mb = MathBox.ActualMathBox;

            if (mb != null)
            {
                mb.TriMode = TriMode.radian;
            }

            NumberTools.triMode = TriMode.radian;
            SetRadianBtnOnCheck();
            Settings.Default.MathTriMode = 0;
        }
        #endregion radian

        #region gradian

        /// <summary>
        /// Clears the degree and radian buttons and sets no icon, so the angle unit menu item keeps
        /// whatever image it had before.
        /// </summary>
        public void SetGradianBtnOnCheck()
        {
            RibbonButtonDegree.IsChecked = false;
            RibbonButtonRadian.IsChecked = false;
            ButtonGradian.BorderThickness = new Thickness(0);
        }

        /// <summary>
        /// Same sequence as the degree handler, storing code 2.
        /// </summary>
        private void ButtonGradian_Click(object sender, RoutedEventArgs e)
        {
            ResetFocus();

            MathBox mb = MathBox.ActualMathBox;

            if (mb != null)
            {
                mb.TriMode = TriMode.gradian;
            }

            NumberTools.triMode = TriMode.gradian;
            SetGradianBtnOnCheck();
            Settings.Default.MathTriMode = 2;
        }
        #endregion gradian

        void InitCommandSetRemark()
        {
            // Associate the command with the event handlers.
            this.bindingSetRemark = new CommandBinding(CommandSetRemark);

            // Register event handlers to the binding.
            bindingSetRemark.CanExecute += new CanExecuteRoutedEventHandler(SetRemark_CanExecute);
            bindingSetRemark.Executed += new ExecutedRoutedEventHandler(SetRemark_Execute);

            // Add the binding to the window.
            this.CommandBindings.Add(bindingSetRemark);
        }

        /// <summary>
        /// CanExecute is always true, so the command stays enabled with no selection;
        /// SetRemark_Execute does the checking.
        /// </summary>
        public void SetRemark_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Returns unless a math box exists and its text grid has a selection. Every cell in the
        /// inclusive selection rectangle gets the Rem flag, empty cells included. The rectangle is
        /// queued from selectRect before the selection is removed, then the box is refreshed.
        /// Setting a flag that is already set changes nothing, so repeating the command leaves
        /// cells as they were.
        /// </summary>
        public void SetRemark_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if ((MathBox.ActiveMathBox == null) || (!MathBox.ActualMathBox.textGrid.Selected))
                return;

            MathBox r = MathBox.ActualMathBox;

            if (r != null)
            {
                if (r.textGrid.Selected)
                {
                    for (int col = r.textGrid.selectRect.left; col <= r.textGrid.selectRect.right; col++)
                    {
                        for (int row = r.textGrid.selectRect.top; row <= r.textGrid.selectRect.bottom; row++)
                        {
                            r.textGrid.textCell[col, row].flags |= CharFlagSet.Rem;
                        }
                    }

                    r.RefreshList.Add(new RefreshItem(r.textGrid.selectRect.LeftTop, r.textGrid.selectRect.RightButton));
                    r.RemoveSelection();
                    r.Refresh();
                }
            }
        }

        void InitCommandClearRemark()
        {
            // Associate the command with the event handlers.
            this.bindingClearRemark = new CommandBinding(CommandClearRemark);

            // Register event handlers to the binding.
            bindingClearRemark.CanExecute += new CanExecuteRoutedEventHandler(ClearRemark_CanExecute);
            bindingClearRemark.Executed += new ExecutedRoutedEventHandler(ClearRemark_Execute);

            // Add the binding to the window.
            this.CommandBindings.Add(bindingClearRemark);
        }

        public void ClearRemark_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Mirror of SetRemark_Execute: clears Rem from every cell in the selection, and cells
        /// without it stay as they were.
        /// </summary>
        public void ClearRemark_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if ((MathBox.ActiveMathBox == null) || (!MathBox.ActualMathBox.textGrid.Selected))
                return;

            MathBox r = MathBox.ActualMathBox;

            if (r != null)
            {
                if (r.textGrid.Selected)
                {
                    for (int col = r.textGrid.selectRect.left; col <= r.textGrid.selectRect.right; col++)
                    {
                        for (int row = r.textGrid.selectRect.top; row <= r.textGrid.selectRect.bottom; row++)
                        {
                            r.textGrid.textCell[col, row].flags &= ~CharFlagSet.Rem;
                        }
                    }

                    r.RefreshList.Add(new RefreshItem(r.textGrid.selectRect.LeftTop, r.textGrid.selectRect.RightButton));
                    r.RemoveSelection();
                    r.Refresh();
                }
            }
        }

        /// <summary>
        /// Stores the mode as its integer value, then sets the check marks in both menus from
        /// NumberTools.MathMode rather than from e.Mode. Only Double and Decimal have check marks
        /// here, so BigNum leaves all four unchecked.
        /// </summary>
        private void Mode_MathModeChanged(MathModeChangedEventArgs e)
        {
            Settings.Default.MathAccuracy = (int)e.Mode;

            MenuItemMathAccuracy14.IsChecked = (NumberTools.MathMode == MathAccuracyMode.Double);
            MenuItemMathAccuracy24.IsChecked = (NumberTools.MathMode == MathAccuracyMode.Decimal);
            MItemMathAccuracy14.IsChecked = (NumberTools.MathMode == MathAccuracyMode.Double);
            MItemMathAccuracy24.IsChecked = (NumberTools.MathMode == MathAccuracyMode.Decimal);
        }

        private void RibbonButtonMathAccuracy15_Click(object sender, RoutedEventArgs e)
        {
            NumberTools.MathMode = MathAccuracyMode.Double;
        }

        private void RibbonButtonMathAccuracy24_Click(object sender, RoutedEventArgs e)
        {
            NumberTools.MathMode = MathAccuracyMode.Decimal;
        }

        private void MenuItemMathAccuracy128_Click(object sender, RoutedEventArgs e)
        {
            NumberTools.MathMode = MathAccuracyMode.BigNum;
        }

        #region ToolTipRegion

        /// <summary>
        /// The setter maps only the exact string "German" to Lingo.german; "English" and every
        /// XML-based region map to Lingo.english. There is no equality check, so assigning the
        /// current value reloads all tooltips and raises both region events again.
        /// </summary>
        public static string ToolTipRegion
        {
            get
            {
                return _toolTipRegion;
            }
            set
            {
                _toolTipRegion = value;
                RealTools.Lingo = value == "German" ? Lingo.german : Lingo.english;
                OnToolTipRegionChanged(new ToolTipRegionChangedEventArgs() { Region = value });
            }
        }

        public static event ToolTipRegionChangedEventHandler ToolTipRegionChanged;

        /// <summary>
        /// Order: outside subscribers first, then the window's own tooltips, then the finished
        /// event and the TelvoVio notice. Global.window must already be set.
        /// </summary>
        public static void OnToolTipRegionChanged(ToolTipRegionChangedEventArgs e)
        {
            ToolTipRegionChanged?.Invoke(e);
            Global.window.SetToolTipRegion(e.Region);
            ToolTipRegionChangeFinished?.Invoke(e);
            TelvoVio.Tools.OnToolTipRegionChangeFinished(e);
        }

        public static event ToolTipRegionChangeFinishedEventHandler ToolTipRegionChangeFinished;

        /// <summary>
        /// "English" and "German" load built-in tables; any other name is read from an XML file. If
        /// reading throws, the method calls itself with "English", which loads and stores English
        /// before the outer call continues. Only "German" sets IsRegionEnglish to false, so XML
        /// regions count as English for bindings. The function list's static tooltips and
        /// Settings.Default.ToolTipRegion are written on every path.
        /// </summary>
        void SetToolTipRegion(string value)
        {
            if (value == "English")
            {
                ToolTips.InitToolTipsEng();
                RefreshTooltipBinding();
                SetToolTipCheckMark(value);
                IsRegionEnglish = true;
            }
            else if (value == "German")
            {
                ToolTips.InitToolTipsGer();
                RefreshTooltipBinding();
                SetToolTipCheckMark(value);
                IsRegionEnglish = false;
            }
            else
            {
                try
                {
                    XmlToolTips.ReadToolTips(value);
                    RefreshTooltipBinding();
                    SetToolTipCheckMark(value);
                    IsRegionEnglish = true;
                }
                catch (Exception)
                {
                    SetToolTipRegion("English");
                }
            }

            FunctionListDialog.WindowFunctions.InitStaticToolTips(value);
            Settings.Default.ToolTipRegion = value;
        }

        public bool IsRegionGerman
        {
            get { return (bool)this.GetValue(IsRegionGermanProperty); }
        }

        /// <summary>
        /// The setter writes both dependency properties, keeping IsRegionGerman the inverse of
        /// IsRegionEnglish; IsRegionGerman has no setter of its own.
        /// </summary>
        public bool IsRegionEnglish
        {
            get { return (bool)this.GetValue(IsRegionEnglishProperty); }
            set
            {
                this.SetValue(IsRegionEnglishProperty, value);
                this.SetValue(IsRegionGermanProperty, !value);
            }
        }

        /// <summary>
        /// Checks the one menu item whose Header equals name and unchecks the rest; entries that
        /// are not MenuItem, such as separators, are skipped. RibbonMenuItem derives from MenuItem,
        /// so ribbon entries added by SearchExternTooltips are matched too. A Header that is not a
        /// string throws InvalidCastException.
        /// </summary>
        void SetToolTipCheckMark(string name)
        {

            foreach (Object item in MenuBtnTooltipRegion.Items)
            {
                if (item is MenuItem)
                {
                    if ((string)((MenuItem)item).Header == name)
                    {
                        ((MenuItem)item).IsChecked = true;
                    }
                    else
                    {
                        ((MenuItem)item).IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Adds one tooltip-region menu entry per file system entry in XmlToolTips.ToolTipPath
        /// except default.xml. It uses a plain MenuItem in calculator mode and a RibbonMenuItem
        /// otherwise, both wired to RibbonMenuTooltipUniversal_Click. A failure on one entry skips
        /// only that entry; a failure listing the folder, such as a missing directory, adds
        /// nothing.
        /// </summary>
        void SearchExternTooltips()
        {
            try
            {
                int i = 0;
                string name1;
                string name2 = "";
                // GetFileSystemEntries also returns subdirectories, each as the given path plus
                // its name, so folders go through the same name handling as files.
                string[] allfiles = Directory.GetFileSystemEntries(XmlToolTips.ToolTipPath);

                for (i = 0; i < allfiles.Length; i++)
                {
                    if (System.IO.Path.GetFileName(allfiles[i]) != "default.xml")
                    {
                        try
                        {
                            // The name runs up to the first dot after the folder prefix, minus the
                            // folder prefix. "<ToolTipPath>French.xml" gives "French". This holds only
                            // when the entries begin with ToolTipPath exactly.
                            int pos = allfiles[i].IndexOf('.', XmlToolTips.ToolTipPath.Length);
                            // An entry with no dot after the prefix makes IndexOf return -1,
                            // Substring then throws ArgumentOutOfRangeException, and the catch
                            // drops that entry.
                            name1 = allfiles[i].Substring(0, pos);
                            name2 = name1.Substring(XmlToolTips.ToolTipPath.Length);

                            if (Settings.Default.IsCalculator)
                            {
                                System.Windows.Controls.MenuItem item = new System.Windows.Controls.MenuItem();
                                // WPF rejects a Name that is not a valid identifier, so a file
                                // name with a space or hyphen throws ArgumentException here and
                                // that entry is dropped.
                                item.Name = "RibbonMenuTooltip_" + name2;
                                item.Header = name2;
                                item.Click += RibbonMenuTooltipUniversal_Click;
                                MenuBtnTooltipRegion.Items.Add(item);
                            }
                            else
                            {
                                System.Windows.Controls.Ribbon.RibbonMenuItem item = new System.Windows.Controls.Ribbon.RibbonMenuItem();
                                item.Name = "RibbonMenuTooltip_" + name2;
                                item.Header = name2;
                                item.Click += RibbonMenuTooltipUniversal_Click;
                                MenuBtnTooltipRegion.Items.Add(item);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the clicked item's header as the region name, loads that XML file, stores it and
        /// refreshes bindings. It does not go through ToolTipRegion, so RealTools.Lingo,
        /// IsRegionEnglish, the check marks and both region events stay unchanged. If loading
        /// throws, nothing is stored. The status then shows "3024:", the "#:" format's output,
        /// followed by the message, and a beep sounds.
        /// </summary>
        private void RibbonMenuTooltipUniversal_Click(object sender, RoutedEventArgs e)
        {
            string name = "";

            try
            {
                if (Settings.Default.IsCalculator)
                {
                    name = ((MenuItem)sender).Header.ToString();
                }
                else
                {
                    name = ((System.Windows.Controls.Ribbon.RibbonMenuItem)sender).Header.ToString();
                }

                XmlToolTips.ReadToolTips(name);
                Settings.Default.ToolTipRegion = name;
                RefreshTooltipBinding();
            }
            catch (Exception ex)
            {
                StatusText = 3024.ToString("#:") + ex.Message;
                System.Console.Beep();
            }
        }

        /// <summary>
        /// Goes through the ToolTipRegion property, so language, tooltips, check marks, events and
        /// the stored setting all follow.
        /// </summary>
        private void RibbonMenuTooltipEnglish_Click(object sender, RoutedEventArgs e)
        {
            ToolTipRegion = "English";
        }

        private void RibbonMenuTooltipGerman_Click(object sender, RoutedEventArgs e)
        {
            ToolTipRegion = "German";
        }
        #endregion ToolTipRegion

        #region KeyboardRegion
        /// <summary>
        /// covers actual keyboard layothut region
        /// </summary>
        public KeyboardMode ActualKeyboardMode
        {
            get
            {
                return _keyboardMode;
            }
            // Updates check marks, reinitialises MathKeyboard for the layout and stores the mode
            // as an int, in that order; it runs even when the value is unchanged.
            set
            {
                _keyboardMode = value;
                SetKeyboardRegionCheckark(value);
                MathKeyboard.InitKeyboard(value);
                Settings.Default.KeyboardRegion = (int)value;
            }
        }

        private void RibbonButtonKeyboardEnglish_Click(object sender, RoutedEventArgs e)
        {
            ActualKeyboardMode = KeyboardMode.kmUS;
        }

        private void RibbonButtonKeyboardGerman_Click(object sender, RoutedEventArgs e)
        {
            ActualKeyboardMode = KeyboardMode.kmDE;
        }

        private void RibbonButtonKeyboardItalian_Click(object sender, RoutedEventArgs e)
        {
            ActualKeyboardMode = KeyboardMode.kmIT;
        }

        private void RibbonButtonKeyboardPortoguese_Click(object sender, RoutedEventArgs e)
        {
            ActualKeyboardMode = KeyboardMode.kmBRA;
        }

        /// <summary>
        /// Clears all eight items, then checks the matching pair in the two menus; a KeyboardMode
        /// without a case leaves every item unchecked.
        /// </summary>
        public void SetKeyboardRegionCheckark(KeyboardMode km)
        {
            MenuKeyboardEnglish.IsChecked = false;
            MenuKeyboardGerman.IsChecked = false;
            MenuKeyboardItalian.IsChecked = false;
            MenuKeyboardPortoguese.IsChecked = false;

            MItemKeyboardEnglish.IsChecked = false;
            MItemKeyboardGerman.IsChecked = false;
            MItemKeyboardItalian.IsChecked = false;
            MItemKeyboardPortoguese.IsChecked = false;

            switch (km)
            {
                case KeyboardMode.kmUS:
                    MenuKeyboardEnglish.IsChecked = true;
                    MItemKeyboardEnglish.IsChecked = true;

                    break;

                case KeyboardMode.kmDE:
                    MenuKeyboardGerman.IsChecked = true;
                    MItemKeyboardGerman.IsChecked = true;
                    break;

                case KeyboardMode.kmIT:
                    MenuKeyboardItalian.IsChecked = true;
                    MItemKeyboardItalian.IsChecked = true;
                    break;

                case KeyboardMode.kmBRA:
                    MenuKeyboardPortoguese.IsChecked = true;
                    MItemKeyboardPortoguese.IsChecked = true;
                    break;
            }
        }
        #endregion KeyboardRegion

        #region Tools
        #region AutoCalc

        /// <summary>
        /// Any state other than None, not only OnEqual, switches to None; None switches to OnEqual.
        /// </summary>
        private void RadioButtonToolsAutocalc_Click(object sender, RoutedEventArgs e)
        {
            if (Mode.AutoCalcEnabled == AutoCalc.None)
            {
                Mode.AutoCalcEnabled = AutoCalc.OnEqual;
            }
            else
            {
                Mode.AutoCalcEnabled = AutoCalc.None;
            }
        }

        #endregion AutoCalc

        #region Units
        /// <summary>
        /// Toggles unit handling, then replaces the shared ListTools.gridList with a new MathList
        /// built from null.
        /// </summary>
        private void MenuItemUnits_Click(object sender, RoutedEventArgs e)
        {
            Mode.ToggleUnitEnabled();
            ListTools.gridList = new MathList(null);
        }
        #endregion Units
        #endregion Tools

        #region pipes
        /// <summary>
        /// PipesRunning becomes true only after InitPorts returns. A failed start leaves it false
        /// and shows the exception text with a beep, and a second start while running only warns.
        /// </summary>
        private void BtnStartPipes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!PipesRunning)
                {
                    PipeTools.InitPorts(Settings.Default.PipeCount);
                    StatusText = "Pipe servers started";
                    PipesRunning = true;
                }
                else
                {
                    StatusText = "Pipe server is already running";
                    System.Console.Beep();
                }
            }
            catch (Exception ex)
            {
                StatusText =  ex.Message;
                System.Console.Beep();
            }
        }

        /// <summary>
        /// The flag is cleared before Terminate, and an exception from Terminate is not caught
        /// here; clicking while stopped does nothing.
        /// </summary>
        private void BtnStopPipes_Click(object sender, RoutedEventArgs e)
        {
            if (PipesRunning)
            {
                PipesRunning = false;
                PipeTools.Terminate();
                StatusText = "Pipe servers stopped";
            }
        }

        /// <summary>
        /// The dialog call may return null, in which case no panel is added. The monitor panel is
        /// brought to front either way, using PipeMonitorBase.PipeMonitorPanel rather than p.
        /// </summary>
        private void BtnPipeMonitor_Click(object sender, RoutedEventArgs e)
        {
            Panel p = PipeMonitorBase.OpenPipeMonitorDialog(this);

            if (p != null)
            {
                PipeMonitorBase.PanelBrush = Dye.ToolbarBackColor;
                Global.window.ContentGrid.Children.Add(p);
            }

            Box.BringToFront(PipeMonitorBase.PipeMonitorPanel);
        }

        /// <summary>
        /// Shows the error message from the monitor panel in the status line with a beep; the
        /// stored pipe count is not changed.
        /// </summary>
        private void PipeMonitorBase_PipeCountError(object sender, PipePanelEventArgs e)
        {
            StatusText = e.ErrorMsg;
            System.Console.Beep();
        }

        /// <summary>
        /// The new count is stored at once. Running servers are stopped, paused for
        /// ToolTipShowDelay and started again with it. If the restart throws, the servers stay
        /// stopped with PipesRunning false. When nothing is running, the count only takes effect at
        /// the next start.
        /// </summary>
        private void PipeMonitorBase_PipeCountChanged(object sender, PipePanelEventArgs e)
        {
            Settings.Default.PipeCount = e.PipeCount;

            if (PipesRunning)
            {
                try
                {
                    PipesRunning = false;
                    PipeTools.Terminate();

                    // Thread.Sleep blocks the calling thread for the whole delay.
                    Thread.Sleep(ToolTipShowDelay);

                    PipeTools.InitPorts(Settings.Default.PipeCount);

                    PipesRunning = true;
                    StatusText = "Pipe servers restarted";
                }
                catch (Exception ex)
                {
                    StatusText = ex.Message;
                    System.Console.Beep();
                    PipesRunning = false;
                }
            }
        }
        #endregion pipes

        #region new

        void InitCommandNewLabel()
        {
            // Associate the command with the event handlers.
            this.bindingNewLabel = new CommandBinding(CommandNewLabel);

            // Register event handlers to the binding.
            bindingNewLabel.CanExecute += new CanExecuteRoutedEventHandler(CommandNewLabel_CanExecute);
            bindingNewLabel.Executed += new ExecutedRoutedEventHandler(CommandNewLabel_Executed);

            // Add the binding to the window.
            this.CommandBindings.Add(bindingNewLabel);
        }

        private void CommandNewLabel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The label's parent is the selected box, or the worksheet when nothing is selected or the
        /// selection is itself a label, so a new label never sits inside another label. It gets the
        /// text "Label" and Canvas.Left and Canvas.Top of 10.
        /// </summary>
        private void CommandNewLabel_Executed(object sender, RoutedEventArgs e)
        {
            Box actBox = Box.Worksheet;

            if (Box.ActualBox != null && !(Box.ActualBox is LabelBoxWpf))
            {
                actBox = Box.ActualBox;
            }

            LabelBoxWpf lb = new LabelBoxWpf(actBox);

            lb.AddBox();
            lb.InfoText = "Label";
            Canvas.SetLeft(lb, 10);
            Canvas.SetTop(lb, 10);
        }
        #endregion

        #region ToolBar local
        /// <summary>
        /// Hides the box, refreshes it and hides it again, so it stays hidden after the refresh.
        /// </summary>
        public static void HideBoxToolBar(Box b)
        {
            b.Visibility = Visibility.Hidden;
            b.Refresh();
            b.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Refreshes the box while it is hidden and makes it visible only afterward.
        /// </summary>
        public static void ShowBoxToolBar(Box b)
        {
            b.Visibility = Visibility.Hidden;
            b.Refresh();
            b.Visibility = Visibility.Visible;
        }
        #endregion ToolBar local

        /// <summary>
        /// CLR wrapper over ToolTipUndoProperty; values set through SetValue reach bindings on that
        /// dependency property, like the other RedToolTip wrappers below.
        /// </summary>
        public WPF.Controls.RedToolTip ToolTipUndo
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipUndoProperty);
            }
            set
            {
                SetValue(ToolTipUndoProperty, value);
            }
        }

        public WPF.Controls.RedToolTip ToolTipRedo
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipRedoProperty);
            }
            set
            {
                SetValue(ToolTipRedoProperty, value);
            }
        }


        /// <summary>
        /// Only the exact region "German" gets German text; every other region, XML ones included,
        /// gets English. Width is set on some tooltips only, and the others keep the RedToolTip
        /// default.
        /// </summary>
        void SetUndoRedoToolTips(ToolTipRegionChangedEventArgs e)
        {
            if (e.Region == "German")
            {
                ToolTipUndo = new WPF.Controls.RedToolTip() { Title = "Rückgängig machen (Alt + Ctrl + Z)", Description = "Macht die letzte Aktion auf dem Arbeitsblatt rückgängig", Width = 240 };
                ToolTipRedo = new WPF.Controls.RedToolTip() { Title = "Wiederherstellen (Alt + Ctrl + Y)", Description = "Wiederherstellen der letzte Aktion auf dem Arbeitsblatt" };
            }
            else
            {
                ToolTipUndo = new WPF.Controls.RedToolTip() { Title = "Undo (Alt + Ctrl + Z)", Description = "Reverses the last worksheet action" };
                ToolTipRedo = new WPF.Controls.RedToolTip() { Title = "Redo (Alt + Ctrl + Y)", Description = "Repeats the last worksheet action" };
            }
        }

        public WPF.Controls.RedToolTip ToolTipOpen
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipOpenProperty);
            }
            set
            {
                SetValue(ToolTipOpenProperty, value);
            }
        }

        public WPF.Controls.RedToolTip ToolTipReopen
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipReopenProperty);
            }
            set
            {
                SetValue(ToolTipReopenProperty, value);
            }
        }

        /// <summary>
        /// Same rule as the undo and redo tooltips: German only for "German". The English Reopen
        /// tooltip sets no Width, while its German form sets 240.
        /// </summary>
        void SetOpenToolTips(ToolTipRegionChangedEventArgs e)
        {
            if (e.Region == "German")
            {
                ToolTipOpen = new WPF.Controls.RedToolTip() { Title = "Datei öffnen (Alt + Ctrl + O)", Description = "Öffnet ein vorhandenes Arbeitsblatt", Width = 240 };
                ToolTipReopen = new WPF.Controls.RedToolTip() { Title = "Erneut öffnen (Alt + Ctrl + R)", Description = "Laden der zuletzt bearbeiteten Datei", Width = 240 };
            }
            else
            {
                ToolTipOpen = new WPF.Controls.RedToolTip() { Title = "Open (Alt + Ctrl + O)", Description = "Open an existing worksheet document", Width = 240 };
                ToolTipReopen = new WPF.Controls.RedToolTip() { Title = "Open recent file (Alt + Ctrl + R)", Description = "Opens the last attended worksheet" };
            }
        }

        public WPF.Controls.RedToolTip ToolTipSave
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipSaveProperty);
            }
            set
            {
                SetValue(ToolTipSaveProperty, value);
            }
        }

        public WPF.Controls.RedToolTip ToolTipSaveAs
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipSaveAsProperty);
            }
            set
            {
                SetValue(ToolTipSaveAsProperty, value);
            }
        }

        /// <summary>
        /// Same region rule; only the German Save As tooltip is set to a width of 290.
        /// </summary>
        void SetSaveToolTips(ToolTipRegionChangedEventArgs e)
        {
            if (e.Region == "German")
            {
                ToolTipSave = new WPF.Controls.RedToolTip() { Title = "Sichern (Alt + Ctrl + S)", Description = "Speichert das aktuelle Arbeitsblatt" };
                ToolTipSaveAs = new WPF.Controls.RedToolTip() { Title = "Als Kopie sichern", Description = "Speichert eine Kopie des aktuellen Arbeitsblatt", Width = 290 };
            }
            else
            {
                ToolTipSave = new WPF.Controls.RedToolTip() { Title = "Save (Alt + Ctrl + S)", Description = "Saves the active worksheet" };
                ToolTipSaveAs = new WPF.Controls.RedToolTip() { Title = "Save copy", Description = "Save a copy of the worksheet" };
            }
        }

        public WPF.Controls.RedToolTip ToolTipClearAll
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipClearAllProperty);
            }
            set
            {
                SetValue(ToolTipClearAllProperty, value);
            }
        }
        
        public WPF.Controls.RedToolTip ToolTipReset
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipResetProperty);
            }
            set
            {
                SetValue(ToolTipResetProperty, value);
            }
        }
        
        public WPF.Controls.RedToolTip ToolTipHalt
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipHaltProperty);
            }
            set
            {
                SetValue(ToolTipHaltProperty, value);
            }
        }
        
        public WPF.Controls.RedToolTip ToolTipEnter
        {
            get
            {
                return (WPF.Controls.RedToolTip)GetValue(ToolTipEnterProperty);
            }
            set
            {
                SetValue(ToolTipEnterProperty, value);
            }
        }
    }
}
