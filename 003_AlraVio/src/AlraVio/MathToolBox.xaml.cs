/*
 * Supplies the ribbon toolbar for one MathBox: each button, menu and combo writes a setting into
 * the box it was built for, and most of them also copy it into the shared DisplayTools defaults.
 * After a display-mode or prefix change, the handlers read the box's fields back and redraw the
 * labels and check marks from them, so the toolbar shows what the box holds rather than what was
 * clicked. The constructor subscribes to the static MainWindow tooltip-region event, and Dispose
 * must be called to remove that subscription. The remark buttons edit the box's text grid directly
 * and then queue a redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Ribbon;

namespace Alravio
{
    public partial class MathToolBox : WPF.Controls.RedToolBarTray, IDisposable
    {
        /// <summary>
        /// The single box every handler here acts on; it must be set before InitializeComponent and
        /// InitMathPlacesCombo run, since the combo setup reads its display mode.
        /// </summary>
        public MathBox mathBox { get; set; }

        /// <summary>
        /// The box is stored first because InitMathPlacesCombo and SetListOrientationButton read
        /// it, and both must run after InitializeComponent has created the controls they write to.
        /// </summary>
        public MathToolBox(MathBox mb)
        {
            mathBox = mb;
            InitializeComponent();
            InitMathPlacesCombo();
            Background = Brushes.Transparent;

            // der <Micro> Presfix wird unter Windows XP nicht dargestellt.
            // daher wird hier ein unicode Zeichen direkt reingeschrieben
            RibbonMenuItemPrefixMicro.Header = "µ  (Micro)";

            // Tooltip Handler
            MainWindow.ToolTipRegionChangeFinished += new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
            // The handler is called once by hand so the tooltips match the current region now,
            // before any region-change event fires.
            MainWindow_ToolTipRegionChanged(new TelvoVio.ToolTipRegionChangedEventArgs() { Region = MainWindow.ToolTipRegion });

            // OnOff Handler
            WPF.Controls.Version.OnVersionChanged(this, new WPF.Controls.Version.VersionChangedEventArgs
            {
                IsShareware = Global.IsShareware
            });

            // Sets the orientation icon from the box's current orientation, so a new toolbar shows
            // the right arrow at once.
            SetListOrientationButton(mathBox.ListOrientation);
        }

        /// <summary>
        /// Set after the static tooltip handler has been removed, so any later call to Dispose
        /// returns at once.
        /// </summary>
        bool disposed = false;
        public void Dispose()
        {
            // MainWindow.ToolTipRegionChangeFinished is static and would keep this toolbar
            // reachable; removing the handler needs a delegate on the same instance and method,
            // which the new delegate below is.
            if (disposed) return;

            // Tooltip Handler abkoppeln
            MainWindow.ToolTipRegionChangeFinished -= new MainWindow.ToolTipRegionChangeFinishedEventHandler(MainWindow_ToolTipRegionChanged);
        
            disposed = true;
        }

        private void BtnMathBoxClose_Click(object sender, RoutedEventArgs e)
        {
            mathBox.FreeBox();
        }

        private void BtnMathSendToBack_Click(object sender, RoutedEventArgs e)
        {
            mathBox.SendToBack();
        }

        private void BtnMathBringToFront_Click(object sender, RoutedEventArgs e)
        {
            mathBox.BringToFront();
        }

        private void BtnMathExcelFrame_Click(object sender, RoutedEventArgs e)
        {
            // Turning the table box on also marks the box undocked, and turning it off docks it
            // again; the two flags always end up equal.
            mathBox.tableBoxVisible = !mathBox.tableBoxVisible;
            mathBox.Undocked = mathBox.tableBoxVisible;
        }

        /// <summary>
        /// Only the box's orientation changes here; the button icon changes only when
        /// SetListOrientationButton is called with the new value.
        /// </summary>
        private void BtnMathListOrientation_Click(object sender, RoutedEventArgs e)
        {
            if (mathBox.ListOrientation == Orientation.Vertical)
            {
                mathBox.ListOrientation = Orientation.Horizontal;
            }
            else
            {
                mathBox.ListOrientation = Orientation.Vertical;
            }
        }

        /// <summary>
        /// Horizontal shows the right arrow and every other value shows the down arrow; the image
        /// comes from an absolute URI built on Tools.ResourcePath.
        /// </summary>
        public void SetListOrientationButton(Orientation orientation)
        {
            BtnMathListOrientation.SmallImageSource = null;

            if (orientation == Orientation.Horizontal)
            {
                BtnMathListOrientation.SmallImageSource = BitmapFrame.Create(new Uri(Tools.ResourcePath + "direct_right16.png", UriKind.Absolute));
            }
            else
            {
                BtnMathListOrientation.SmallImageSource = BitmapFrame.Create(new Uri(Tools.ResourcePath + "direct_down16.png", UriKind.Absolute));
            }
        }

        /// <summary>
        /// Checks each date-time menu entry whose sub-mode equals sm and unchecks all others, so at
        /// most the matching entries stay checked; passing Nil checks only entries whose own
        /// sub-mode is Nil.
        /// </summary>
        public void SetDisplaySubModeCheckMark(DisplaySubMode sm)
        {
            foreach (DateTimeMenuItem mi in RibbonMenuItemMathDateTime.Items)
            {
                mi.IsChecked = mi.DisplaySubMode == sm;
            }
        }

        /// <summary>
        /// The label text comes from MathBox.GetResultButtonText, so the button and the box use the
        /// same name for each mode.
        /// </summary>
        public void SetDisplayModeButtonText(DisplayMode mb)
        {
            ButtonDisplayMode.Label = MathBox.GetResultButtonText(mb);
        }

        private void RibbonMenuItemDisplayMode_Click(object sender, RoutedEventArgs e)
        {
            // The box's own mode-change handler is called with a null sender, and the sub-mode is
            // reset to Nil because a top-level mode entry carries none.
            mathBox.MainWindow_DisplayModeChanged(null, new MathBoxEventArgs
            {
                Mode = (sender as DisplayModeMenuItem).DisplayMode,
                SubMode = DisplaySubMode.Nil,
            }
            );

            // The labels are refreshed from the box's fields after the call, not from the clicked
            // item; the places combo is refreshed last because it picks Fix or Float digits by the
            // new mode.
            SetDisplayModeButtonText(mathBox.displayMode);
            SetDisplaySubModeCheckMark(mathBox.displaySubMode);
            SetMathBoxPlacesComboText();

            // The chosen mode also becomes the shared DisplayTools default.
            DisplayTools.DisplayMode    = (sender as DisplayModeMenuItem).DisplayMode;
            DisplayTools.DisplaySubMode = DisplaySubMode.Nil;
        }

        private void RibbonMenuItemDisplaySubMode_Click(object sender, RoutedEventArgs e)
        {
            // A sub-mode entry always switches the box to DateTime mode, with the clicked entry's
            // sub-mode.
            mathBox.MainWindow_DisplayModeChanged(null, new MathBoxEventArgs
            {
                Mode = DisplayMode.DateTime,
                SubMode = (sender as DateTimeMenuItem).DisplaySubMode,
            }
            );

            SetDisplayModeButtonText(mathBox.displayMode);
            SetDisplaySubModeCheckMark(mathBox.displaySubMode);
            SetMathBoxPlacesComboText();

            // DisplayTools gets the same DateTime mode and sub-mode that were sent to the box.
            DisplayTools.DisplayMode    = DisplayMode.DateTime;
            DisplayTools.DisplaySubMode = (sender as DateTimeMenuItem).DisplaySubMode;
        }

        /// <summary>
        /// Fix mode shows the box's FixDigits and every other mode shows FloatDigits; this overload
        /// reads the box passed in, not the one this toolbar owns.
        /// </summary>
        public void SetMathBoxPlacesComboText(MathBox mb)
        {
            if (mb.displayMode == DisplayMode.Fix)
            {
                SetMathBoxPlacesComboText(mb.FixDigits);
            }
            else
            {
                SetMathBoxPlacesComboText(mb.FloatDigits);
            }
        }

        /// <summary>
        /// Same choice as the overload above, made for this toolbar's own box.
        /// </summary>
        public void SetMathBoxPlacesComboText()
        {
            if (mathBox.displayMode == DisplayMode.Fix)
            {
                SetMathBoxPlacesComboText(mathBox.FixDigits);
            }
            else
            {
                SetMathBoxPlacesComboText(mathBox.FloatDigits);
            }
        }

        /// <summary>
        /// Writes the number as plain text, so 4 shows as "4".
        /// </summary>
        public void SetMathBoxPlacesComboText(int n)
        {
            string t = n.ToString();
            ComboMathDigitPlaces.Text = t;
        }

        /// <summary>
        /// Fills the combo text from the box's current mode and digits; the constructor calls it
        /// after InitializeComponent, when the combo exists.
        /// </summary>
        public void InitMathPlacesCombo()
        {
            if (mathBox.displayMode == DisplayMode.Fix)
            {
                ComboMathDigitPlaces.Text = mathBox.FixDigits.ToString(); ;
            }
            else
            {
                ComboMathDigitPlaces.Text = mathBox.FloatDigits.ToString();
            }
        }

        /// <summary>
        /// The combo items are TextBlocks whose text holds the digit count; a change that adds no
        /// item returns without changing anything.
        /// </summary>
        private void ComboMathDigitPlaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string cs = null;

            if (e.AddedItems.Count > 0)
            {
                cs = (e.AddedItems[0] as TextBlock).Text;
            }
            else return;


            // Parsed as a 16-bit integer with ListTools.culture and widened to int, so "12"
            // becomes 12.
            int count = Convert.ToInt16(cs, ListTools.culture);

            // The count goes to FixDigits in Fix mode and to FloatDigits in every other mode, both
            // on the box and in the DisplayTools defaults.
            if (mathBox.displayMode == DisplayMode.Fix)
            {
                mathBox.SetFixDigits(count);
                DisplayTools.FixPlaces = count;
            }
            else
            {
                mathBox.SetFloatDigits(count);
                DisplayTools.FloatPlaces = count;
            }
        }

        /// <summary>
        /// Returns the Items indices of the checked prefix entries, skipping separators: c1 is the
        /// first checked index and c2 the last one after it, and -1 means none. With entries at
        /// indices 2 and 9 checked, c1 is 2 and c2 is 9; with only index 2 checked, c2 stays -1.
        /// </summary>
        public void GetPrefixCheck(out int c1, out int c2)
        {
            c1 = -1;
            c2 = -1;
            int i = 0;

            RibbonMenuItem mi = null;
            while (i < RibbonMenuButtonPrefix.Items.Count)
            {
                if (!(RibbonMenuButtonPrefix.Items[i] is RibbonSeparator))
                {
                    mi = RibbonMenuButtonPrefix.Items[i] as RibbonMenuItem;
                    if (mi.IsChecked)
                    {
                        if (c1 < 0) c1 = i;
                        else c2 = i;
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// The index counts separators too; a separator at that index is left alone.
        /// </summary>
        public void SetPrefixCheck(int i, bool b)
        {
            if (!(RibbonMenuButtonPrefix.Items[i] is RibbonSeparator))
            {
                (RibbonMenuButtonPrefix.Items[i] as RibbonMenuItem).IsChecked = b;
            }
        }

        /// <summary>
        /// Leaves exactly one prefix entry checked, the given one.
        /// </summary>
        public void ResetPrefixCheck(RibbonMenuItem mi)
        {
            ClearPrefixCheck();
            mi.IsChecked = true;
        }

        public void SetPrefixCheck(object sender, bool b)
        {
            (sender as RibbonMenuItem).IsChecked = b;
        }

        /// <summary>
        /// Walks every index including separators; SetPrefixCheck skips the separators.
        /// </summary>
        public void ClearPrefixCheck()
        {
            int i = 0;
            while(i<RibbonMenuButtonPrefix.Items.Count)
            {
                SetPrefixCheck(i, false);
                i++;
            }

        }

        /// <summary>
        /// A plain click picks one prefix, and a Left Ctrl click widens it to a range from aPrefix
        /// to ePrefix. The range ends are compared by the Prefix enum's underlying order.
        /// </summary>
        private void RibbonMenuItemPrefix_Click(object sender, RoutedEventArgs e)
        {
            int c1, c2;
            Prefix prefix = (sender as PrefixMenuItem).PrefixName;

            // The check marks are read before any change so that c1 and c2 still describe the
            // previous selection.
            GetPrefixCheck(out c1, out c2);

            // Without Left Ctrl, or when the first menu entry was checked, the click replaces
            // everything: the clicked prefix becomes A and E is cleared to Nil.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) || c1 == 0)
            {
                ClearPrefixCheck();
                SetPrefixCheck(sender, true);
                DisplayTools.APrefix = prefix;
                DisplayTools.EPrefix = Prefix.Nil;
                mathBox.SetPrefixA(prefix);
                mathBox.SetPrefixE(Prefix.Nil);
            }
            else
                if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                // With at most one entry checked, the clicked prefix becomes the E end of the
                // range.
                if (c2 == -1)
                {
                    SetPrefixCheck(sender, true);
                    DisplayTools.EPrefix = prefix;
                    mathBox.SetPrefixE(prefix);
                }
                else
                {
                    // With two entries checked, a prefix above the current E replaces E, and its
                    // old check at c2 is removed.
                    if (DisplayTools.EPrefix < prefix)
                    {
                        SetPrefixCheck(c2, false);
                        DisplayTools.EPrefix = prefix;
                        mathBox.SetPrefixE(prefix);
                        SetPrefixCheck(sender, true);
                    }
                    else
                        if (DisplayTools.APrefix > prefix)
                    {
                        SetPrefixCheck(c1, false);
                        DisplayTools.APrefix = prefix;
                        mathBox.SetPrefixA(prefix);
                        SetPrefixCheck(sender, true);
                    }
                    else
                    {
                        SetPrefixCheck(c2, false);
                        DisplayTools.EPrefix = prefix;
                        mathBox.SetPrefixE(prefix);
                        SetPrefixCheck(sender, true);
                    }
                }
                // Keeps A at or below E by swapping them. The box's A is set from mathBox.ePrefix
                // before its E is overwritten, so the old E is read while it is still there.
                if (DisplayTools.EPrefix < DisplayTools.APrefix)
                {
                    Prefix x = DisplayTools.APrefix;
                    DisplayTools.APrefix = DisplayTools.EPrefix;
                    DisplayTools.EPrefix = x;
                    mathBox.SetPrefixA(mathBox.ePrefix);
                    mathBox.SetPrefixE(x);
                }
            }
            // Rebuilds the label and all check marks from the box's aPrefix and ePrefix,
            // correcting any check marks set above.
            SetPrefixButtomText();
        }

        private void RibbonMenuButtonPrefix_DropDownClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The label starts with A's symbol, and ResetPrefixCheck leaves only A's entry checked; a
        /// non-Nil E adds " .. " and its symbol and checks its entry as well. With A Kilo and E
        /// Mega the label reads "Prefix k .. M" and both entries are checked. An A value not in the
        /// switch leaves the label empty and the check marks unchanged.
        /// </summary>
        public void SetPrefixButtomText()
        {
            string t = "";

            switch (mathBox.aPrefix)
            {
                case Prefix.Atto:
                    t = "Prefix a";
                    ResetPrefixCheck(RibbonMenuItemPrefixAtto);
                    break;
                case Prefix.AutoPrefix:
                    t = "Prefix auto";
                    ResetPrefixCheck(RibbonMenuItemPrefixAuto);
                    break;
                case Prefix.Exa:
                    t = "Prefix E";
                    ResetPrefixCheck(RibbonMenuItemPrefixExa);
                    break;
                case Prefix.Femto:
                    t = "Prefix f";
                    ResetPrefixCheck(RibbonMenuItemPrefixFemto);
                    break;
                case Prefix.Giga:
                    t = "Prefix G";
                    ResetPrefixCheck(RibbonMenuItemPrefixGiga);
                    break;
                case Prefix.Kilo:
                    t = "Prefix k";
                    ResetPrefixCheck(RibbonMenuItemPrefixKilo);
                    break;
                case Prefix.Mega:
                    t = "Prefix M";
                    ResetPrefixCheck(RibbonMenuItemPrefixMega);
                    break;
                case Prefix.Micro:
                    t = "Prefix µ";
                    ResetPrefixCheck(RibbonMenuItemPrefixMicro);
                    break;
                case Prefix.Milli:
                    t = "Prefix m";
                    ResetPrefixCheck(RibbonMenuItemPrefixMilli);
                    break;
                case Prefix.Nano:
                    t = "Prefix n";
                    ResetPrefixCheck(RibbonMenuItemPrefixNano);
                    break;
                case Prefix.Null:
                    t = "Prefix 0";
                    ResetPrefixCheck(RibbonMenuItemPrefixNull);
                    break;
                case Prefix.Peta:
                    t = "Prefix P";
                    ResetPrefixCheck(RibbonMenuItemPrefixPeta);
                    break;
                case Prefix.Pico:
                    t = "Prefix p";
                    ResetPrefixCheck(RibbonMenuItemPrefixPico);
                    break;
                case Prefix.Tera:
                    t = "Prefix T";
                    ResetPrefixCheck(RibbonMenuItemPrefixTera);
                    break;
                case Prefix.Yocto:
                    t = "Prefix y";
                    ResetPrefixCheck(RibbonMenuItemPrefixYocto);
                    break;
                case Prefix.Yotta:
                    t = "Prefix Y";
                    ResetPrefixCheck(RibbonMenuItemPrefixYotta);
                    break;
                case Prefix.Zepto:
                    t = "Prefix z";
                    ResetPrefixCheck(RibbonMenuItemPrefixZepto);
                    break;
                case Prefix.Zetta:
                    t = "Prefix Z";
                    ResetPrefixCheck(RibbonMenuItemPrefixZetta);
                    break;
            }
            // E is only appended when it is not Nil, so a single prefix shows one symbol.
            if (mathBox.ePrefix != Prefix.Nil)
            {
                switch (mathBox.ePrefix)
                {
                    case Prefix.Atto:
                        t += " .. a";
                        SetPrefixCheck(RibbonMenuItemPrefixAtto, true);
                        break;
                    case Prefix.Exa:
                        t += " .. E";
                        SetPrefixCheck(RibbonMenuItemPrefixExa, true);
                        break;
                    case Prefix.Femto:
                        t += " .. f";
                        SetPrefixCheck(RibbonMenuItemPrefixFemto, true);
                        break;
                    case Prefix.Giga:
                        t += " .. G";
                        SetPrefixCheck(RibbonMenuItemPrefixGiga, true);
                        break;
                    case Prefix.Kilo:
                        t += " .. k";
                        SetPrefixCheck(RibbonMenuItemPrefixKilo, true);
                        break;
                    case Prefix.Mega:
                        t += " .. M";
                        SetPrefixCheck(RibbonMenuItemPrefixMega, true);
                        break;
                    case Prefix.Micro:
                        t += " .. µ";
                        SetPrefixCheck(RibbonMenuItemPrefixMicro, true);
                        break;
                    case Prefix.Milli:
                        t += " .. m";
                        SetPrefixCheck(RibbonMenuItemPrefixMilli, true);
                        break;
                    case Prefix.Nano:
                        t += " ..n ";
                        SetPrefixCheck(RibbonMenuItemPrefixNano, true);
                        break;
                    case Prefix.Null:
                        t += " .. 0";
                        SetPrefixCheck(RibbonMenuItemPrefixNull, true);
                        break;
                    case Prefix.Peta:
                        t += " .. P";
                        SetPrefixCheck(RibbonMenuItemPrefixPeta, true);
                        break;
                    case Prefix.Pico:
                        t += " .. p";
                        SetPrefixCheck(RibbonMenuItemPrefixPico, true);
                        break;
                    case Prefix.Tera:
                        t += " .. T";
                        SetPrefixCheck(RibbonMenuItemPrefixTera, true);
                        break;
                    case Prefix.Yocto:
                        t += " .. y";
                        SetPrefixCheck(RibbonMenuItemPrefixYocto, true);
                        break;
                    case Prefix.Yotta:
                        t += " .. Y";
                        SetPrefixCheck(RibbonMenuItemPrefixYotta, true);
                        break;
                    case Prefix.Zepto:
                        t += " .. z";
                        SetPrefixCheck(RibbonMenuItemPrefixZepto, true);
                        break;
                    case Prefix.Zetta:
                        t += " .. Z";
                        SetPrefixCheck(RibbonMenuItemPrefixZetta, true);
                        break;
                }
            }

            
            // The label is set once, after both parts are built.
            RibbonMenuButtonPrefix.Label = t;
        }

        private void BtnRefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RaisSyncEvent();
        }

        /// <summary>
        /// Fires the box's own change events with its current values, so whatever handles them gets
        /// these settings as if each had just been changed. The places event follows the mode, as
        /// elsewhere here: FixDigits for Fix and FloatDigits otherwise. Display mode and prefix
        /// follow.
        /// </summary>
        public void RaisSyncEvent()
        {
            if (mathBox.displayMode == DisplayMode.Fix)
            {
                mathBox.OnFixPlacesChanged(mathBox, new MathBoxEventArgs
                        {
                            DigitPlaces = mathBox.FixDigits
                        }
                    );
            }
            else
            {
                mathBox.OnFloatPlacesChanged(mathBox, new MathBoxEventArgs
                        {
                            DigitPlaces = mathBox.FloatDigits
                        }
                    );
            }
            mathBox.OnDisplayModeChanged(mathBox, new MathBoxEventArgs
                {
                    Mode = mathBox.displayMode,
                    SubMode = mathBox.displaySubMode
                }
            );

            mathBox.OnPrefixChanged(mathBox, new MathBoxEventArgs
                {
                    APrefix = mathBox.aPrefix,
                    EPrefix = mathBox.ePrefix
                }
            );
        }

        /// <summary>
        /// Copies the whole text on every key release, so the box's format always matches the text
        /// box, empty text included.
        /// </summary>
        private void TextBoxResultFormat_KeyUp(object sender, KeyEventArgs e)
        {
            mathBox.FormatText = TextBoxResultFormat.Text;
        }

        private void TextBoxPreferUnit_KeyUp(object sender, KeyEventArgs e)
        {
            // Each key release looks the typed text up in the grid list. A match with a unit gives
            // the box the unit's Clone(), not the token's own unit object; unknown text or a token
            // without a unit sets the preference to null.
            Token tok = ListTools.gridList.SearchToken(TextBoxPreferUnit.Text, false);
            if (tok != null && tok.unit != null)
            {
                mathBox.PreferUnit = tok.unit.Clone();
            }
            else
            {
                mathBox.PreferUnit = null;
            }
        }

        /// <summary>
        /// With a selection, the Rem flag is set on every cell in the rectangle, both bounds
        /// included; cells are indexed by column, then row. Without a selection, every cell is
        /// flagged. OR-ing keeps all other flags of a cell.
        /// </summary>
        private void ButtonRemark_Click(object sender, RoutedEventArgs e)
        {
            if (mathBox.textGrid.Selected)
            {
                for (int w = mathBox.textGrid.selectRect.left; w <= mathBox.textGrid.selectRect.right; w++)
                {
                    for (int h = mathBox.textGrid.selectRect.top; h <= mathBox.textGrid.selectRect.bottom; h++)
                    {
                        mathBox.textGrid.textCell[w, h].flags |= CharFlagSet.Rem;
                    }
                }
                // Queues a redraw of just the selected rectangle, from its top-left to its
                // bottom-right corner.
                mathBox.RefreshList.Add(new RefreshItem(mathBox.textGrid.selectRect.LeftTop, mathBox.textGrid.selectRect.RightButton));
            }
            else
            {
                for (int w = 0; w < mathBox.textGrid.colCount; w++)
                {
                    for (int h = 0; h < mathBox.textGrid.rowCount; h++)
                    {
                        mathBox.textGrid.textCell[w, h].flags |= CharFlagSet.Rem;
                    }
                }
                // Queues a redraw of the whole grid from 0,0 with colCount-1 and rowCount-1; a 10
                // by 3 grid gives 9 and 2.
                mathBox.RefreshList.Add(new RefreshItem(new Rect(0, 0, (mathBox.textGrid.colCount -1) , (mathBox.textGrid.rowCount -1))));

            }

            // The selection is removed before Refresh, so the redraw also shows the selection
            // gone.
            mathBox.RemoveSelection();
            mathBox.Refresh();
        }

        /// <summary>
        /// Mirrors ButtonRemark_Click, but AND-ing with the inverse of Rem clears only that flag
        /// and keeps the cell's others.
        /// </summary>
        private void ButtonRemoveRemark_Click(object sender, RoutedEventArgs e)
        {
            if (mathBox.textGrid.Selected)
            {
                for (int w = mathBox.textGrid.selectRect.left; w <= mathBox.textGrid.selectRect.right; w++)
                {
                    for (int h = mathBox.textGrid.selectRect.top; h <= mathBox.textGrid.selectRect.bottom; h++)
                    {
                        mathBox.textGrid.textCell[w, h].flags &= ~CharFlagSet.Rem;
                    }
                }
                mathBox.RefreshList.Add(new RefreshItem(mathBox.textGrid.selectRect.LeftTop, mathBox.textGrid.selectRect.RightButton));
            }
            else
            {
                for (int w = 0; w < mathBox.textGrid.colCount; w++)
                {
                    for (int h = 0; h < mathBox.textGrid.rowCount; h++)
                    {
                        mathBox.textGrid.textCell[w, h].flags &= ~CharFlagSet.Rem;
                    }
                }
                mathBox.RefreshList.Add(new RefreshItem(new Rect(0,0,(mathBox.textGrid.colCount-1),(mathBox.textGrid.rowCount -1))));
            }

            mathBox.RemoveSelection();
            mathBox.Refresh();
        }

        private void BtnExternTask_Click(object sender, RoutedEventArgs e)
        {
            // Only flips the box's flag; the icon and toggle state come from the control itself.
            mathBox.SyncExternTask = !mathBox.SyncExternTask;
        }


        private void BtnHSplit_Click(object sender, RoutedEventArgs e)
        {
            // Passes NaN instead of a split position.
            mathBox.textGrid.SplitHorizontal(double.NaN);
        }

        /// <summary>
        /// Opens online help keyed by the control's Name; only the five control types listed are
        /// handled and other senders do nothing.
        /// </summary>
        private void Help_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
                Tools.OpenOnlineHelp((sender as TextBox).Name, true);
            else
                if (sender is TextBlock)
                Tools.OpenOnlineHelp((sender as TextBlock).Name, true);
            else
                if (sender is RibbonButton)
                Tools.OpenOnlineHelp((sender as RibbonButton).Name, true);
            else
                if (sender is RibbonToggleButton)
                Tools.OpenOnlineHelp((sender as RibbonToggleButton).Name, true);
            else
                if (sender is RibbonMenuButton)
                Tools.OpenOnlineHelp((sender as RibbonMenuButton).Name, true);
        }

        /// <summary>
        /// Only the exact region string "German" gives German tooltips; any other value gives
        /// English. Each call builds new tooltip objects for all these controls, replacing the old
        /// ones.
        /// </summary>
        private void MainWindow_ToolTipRegionChanged(TelvoVio.ToolTipRegionChangedEventArgs e)
        {
            if (e.Region == "German")
            {
                BtnMathListOrientation.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Listen Ausrichtung",
                    Description = "Ändert die Richtung in der Listen angezeigt werden von vertikal auf horizontal."
                };
                BtnMathExcelFrame.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Tabellen Box",
                    Description = "Tabellen werden in einer Scroll-Box angezeigt."
                };
                ButtonDisplayMode.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Display Mode",
                    Description = "Auswahl des Formats, in dem das Resultat angezeigt werden soll"
                };
                ComboMathDigitPlaces.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Dezimal Stellen",
                    Description = "Anzahl der angezeigten Ziffern bei Resultaten.\n\nBei Fließkomma die Gesammtzahl der Ziffern.\n\nBei Festkomma die Anzahl der Zeichen nach dem Dezimalpunkt."
                };
                RibbonMenuButtonPrefix.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Prefix Selektion",
                    Description = "Präfix der im Resultat angezeigt wird.",
                    FooterDescription = "Auswahl eines Präfix Bereichs: Wählen Sie zuersten den niedrigeren Präfix aus, dann wählen Sie bei gedrückter Ctrl Taste den höheren Präfix."
                };
                RibbonMenuItemPrefixAuto.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Automatische Prefix Selektion",
                    Description = "Es wird automatisch der Präfix angezeigt, der dem technischen Exponenten des Results entspricht."
                };
                BtnRefreshAll.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Einstellung synchronisieren",
                    Description = "Diese Einstellung ist für das gesamte Arbeitsblatt übernehmen."
                };
                TextBoxPreferUnit.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Bevorzugte Maßeinheit",
                    Description = "Das Symbol einer bevorzugten Maßeinheit, in der das Resultat angezeigt werden soll"
                };
                TextBoxResultFormat.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Format",
                    Description = "Eingabe eines optionalen Text, der vor und/oder hinter dem Resultat angezeigt wird. Die Raute im Text ist der Platzhalter für das Resultat",
                    FooterDescription = "Beispiel:\nResultat: 123.50\nFormat:    \"Summe # EUR\"\nAnzeige:      Summe 123.50 EUR"
                };
                ButtonRemark.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Remark markieren",
                    Description = "Markiert selektierten Text oder die ganze Mathbox als Kommentar."
                };
                ButtonRemoveRemark.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Remark löschen",
                    Description = "Macht die Remarks des selektierten Text oder der Mathbox rückgängig."
                };
                BtnExternTask.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Asynchron Task",
                    Description = "Berechnet die per Xcom() aufgerufenen externen Programme in parallelen Prozessen."
                };
            }
            else
            {
                BtnMathExcelFrame.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Table Box",
                    Description = "Tables are displayed in a scroll box."
                };
                BtnMathListOrientation.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "List Orientation",
                    Description = "Changes the direction in which lists are displayed from vertical to horizontal."
                };
                ButtonDisplayMode.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Display mode",
                    Description = "Change the result format."
                };
                ComboMathDigitPlaces.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Decimal places",
                    Description = "Number of digits that are displayed in the results.\n\nFor floating point results it is the number of the digits.\n\nFor fixed-point values it is the number of digits after the decimal point."
                };
                RibbonMenuButtonPrefix.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Prefix selection",
                    Description = "Change the prefix which will displayed in the result.",
                    FooterDescription = "You can select a prefix range. Select  first to the lower prefix. Then  hold down the CTRL key and choose the higher prefix."
                };
                RibbonMenuItemPrefixAuto.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Automatic prefix selection (default)",
                    Description = "Displays automatically the prefix, which corresponds to the technical exponents of the results."
                };
                BtnRefreshAll.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Synchronize all",
                    Description = "Synchronized this settings with the entire worksheet."
                };
                TextBoxPreferUnit.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Preferred unit",
                    Description = "The symbol of a preferred unit can be entered here, in which the result are displayed."
                };
                TextBoxResultFormat.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Format",
                    Description = "Input of an optional text  that appears before or after the result. The rhombus in the text is the placeholder for the result.",
                    FooterDescription = "Example:\nResult: 123.50\nFormat Text:    Sum # US$\nDisplay shows:    Sum 123.50 US$"
                };
                ButtonRemark.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Set remark",
                    Description = "Marks selected text or the math box as a comment."
                };
                ButtonRemoveRemark.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Clear remark",
                    Description = "Undo remark of the selected text."
                };
                BtnExternTask.ToolTip = new WPF.Controls.RedToolTip
                {
                    Title = "Asynchron task",
                    Description = "Calculates the external programs invoked by Xcon() in parallel tasks."
                };
            }

            // The close, bring-to-front and send-to-back tooltips do not depend on the region
            // branch; they take their texts from the shared ToolTips values.
            BtnMathBoxClose.ToolTip = new WPF.Controls.RedToolTip
            {
                Title = ToolTips.BoxCloseToolTip.Title,
                Description = ToolTips.BoxCloseToolTip.Description
            };
            BtnMathBringToFront.ToolTip = new WPF.Controls.RedToolTip
            {
                Title = ToolTips.BringToFrontTitle,
                Description = ToolTips.BringToFrontDescription
            };
            BtnMathSendToBack.ToolTip = new WPF.Controls.RedToolTip
            {
                Title = ToolTips.SendToBackTitle,
                Description = ToolTips.SendToBackDescription
            };

        }

        /// <summary>
        /// Passes the sender and the mouse button that changed to the shared help handler.
        /// </summary>
        private void Help_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }

    }
}
