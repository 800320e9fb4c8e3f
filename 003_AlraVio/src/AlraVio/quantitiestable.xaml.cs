/*
 * Shows a window that lists format groups and lets the user view and edit the format items of one
 * group, writing each change straight back to the matching FormatNode held by FormatList. When the
 * window loads, each group's position is shifted into the upper 16 bits and stored on both the row
 * and the node, and an item's id is that group value ORed with the item's own index. Handlers read
 * these ids back from the Tag of the sending control and look the node up again through
 * FormatList.FindItemIndex or FindGroupIndex. Row objects are plain properties with no change
 * notification, so every edit that alters a row calls ItemList.Items.Refresh() afterwards. Text
 * boxes stay read-only until the user double-clicks one or picks rename, and they lock again when
 * the value is committed with Return or on lost focus.
 */
namespace Alravio
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Windows.Controls.Ribbon;
    using System.Windows.Media;

    /// <summary>
    /// QuantitiesTable.xaml の相互作用ロジック
    /// </summary>
    public partial class QuantitiesTable : Window
    {
        public static System.Windows.Media.Brush menuItemColor = Brushes.White;

        public static System.Windows.Media.Brush menuSeparatorColor = Brushes.White;

        public static System.Windows.Media.Brush menuSperatorBGColor = Brushes.White;

        /// <summary>
        /// Row model for one entry in GroupList, built fresh on every load.
        /// </summary>
        public class GroupData
        {
            /// <summary>
            /// Holds the group's item count already wrapped in parentheses, e.g. "(7)" for a group
            /// of seven items, so the view shows it as text as is.
            /// </summary>
            public string ItemCount
            {
                get;
                set;
            }

            public string GroupName
            {
                get;
                set;
            }

            public bool GroupEnabled
            {
                get;
                set;
            }

            /// <summary>
            /// Holds the group's position shifted left by 16 bits, the same value written to the
            /// node's index on load, so it can be ORed with an item index to form an item id.
            /// </summary>
            public int GroupIndex
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Must be assigned before the window closes, because the Closing handler dereferences it
        /// without a null check.
        /// </summary>
        public MainWindow mainWindow = null;

        /// <summary>
        /// Written by MenuItem_Click with the item list's selected index.
        /// </summary>
        private int test;

        /// <summary>
        /// Carries the fact that Escape was down during one description key event into the next key
        /// event, where it turns FormatList.DoChangeChar on for that one key.
        /// </summary>
        private bool IsEscape = false;

        // コンストラクタ
        public QuantitiesTable()
        {
            this.InitializeComponent();
            // Handlers are attached after InitializeComponent so the named controls they touch
            // already exist; Loaded fills the group list and Closing notifies the main window.
            this.Closing += this.QuantitiesTable_Closing;

            this.Loaded += this.QuantitiesTable_Loaded;
            this.SizeChanged += this.QuantitiesTable_SizeChanged;
        }

        private void QuantitiesTable_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resize column Width
            this.GroupColumn.Width = new GridLength(this.Width / 4);
        }

        // オプションリスト呼び出し
        private void QuantitiesTable_Loaded(object sender, RoutedEventArgs e)
        {
            // Rebuilds the whole group list from FormatList; the copy, move and delete handlers
            // also call this directly with null arguments, which is harmless because neither
            // argument is read.
            List<FormatNode> groups = FormatList.GetGroupList();
            List<GroupData> data    = new List<GroupData>();

            // For group 3 the stored index is 3 << 16 = 0x30000 (196608), leaving the low 16 bits
            // free for item indices.
            for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
            {
                List<string> items = FormatList.GetItemsNameList(groups[groupIndex].nodeName);
                data.Add(new GroupData()
                {
                    ItemCount = "(" + items.Count.ToString() + ")",
                    GroupName = groups[groupIndex].nodeName,
                    GroupIndex = groupIndex << 16,
                    GroupEnabled = groups[groupIndex].Enabled
                });
                // The same shifted value is written onto the node itself, so a Tag carrying the
                // GroupData index matches the index on the node it came from.
                groups[groupIndex].index = groupIndex << 16;
            }

            this.GroupList.ItemsSource = data;
        }

        private void GroupList_MouseLeftButtonDown(
            object sender, MouseButtonEventArgs e)
        {
            // Reacts only when a TextBlock was clicked; its Tag must hold the boxed int group
            // index and its Text is passed on as the group name used for the item lookup.
            if (sender is TextBlock)
            {
                var textBlock = sender as TextBlock;
                int groupIndex = (int)(sender as TextBlock).Tag;

                this.CreateItemView(groupIndex, textBlock.Text);
            }
        }

        // 選択されたグループのアイテムをListBoxに表示する
        private void CreateItemView(int groupIndex, string name)
        {
            // Keeps bits 16 to 30 only, so both a plain group index and a full item id can be
            // passed in: 0x30005 & 0x7fff0000 gives 0x30000.
            groupIndex &= 0x7fff0000;
            // ItemsSource is cleared before Items.Clear(), because WPF does not allow clearing
            // Items while an ItemsSource is bound.
            this.ItemList.ItemsSource = null;
            this.ItemList.Items.Clear();

            int       id;
            FontWeight fw;
            List<FormatNode> items = FormatList.GetItemsList(name);
            var linkedItems         = new ObservableCollection<ItemData>();

            for (int x = 0; x < items.Count; x++)
            {
                // Combines group and item parts into the row id: group 0x30000 with item index 5
                // gives 0x30005, the value later read back from control Tags.
                id = groupIndex | items[x].index;

                // Reads the first character of nodeName, so every item name must be non-empty; a
                // name whose first character has code 27 shows its symbol semi-bold.
                if (items[x].nodeName[0] == 27)
                {
                    fw = FontWeights.SemiBold;
                }
                else
                {
                    fw = FontWeights.Normal;
                }

                // Each row is a new object, so its sub-mode and prefix setters only switch flags
                // on and no clearing is needed first.
                linkedItems.Add(new ItemData
                {
                    ItemSymbol      = Tools.AsciiToUnicode(items[x].nodeName),
                    ItemDescription = items[x].text,
                    ItemFormat      = items[x].format,
                    ItemEnabled     = items[x].Enabled,
                    ButtonDisplayMode = MathBox.GetResultButtonText(items[x].mode),
                    SetSubMode      = items[x].subMode,
                    ItemPlaces      = items[x].places.ToString(),
                    ItemUnit        = items[x].unitName,
                    SymbolFontStyle = fw,
                    SetPrefixLabel  = GetPrefixLabel(items[x]),
                    SetPrefixStart  = items[x].prefixStart,
                    SetPrefixEnd    = items[x].prefixEnd,
                    ItemIndex       = id,
                });
            }

            // An ObservableCollection is used as the source, but changes to row properties still
            // need an explicit Refresh because ItemData raises no change events.
            this.ItemList.ItemsSource = linkedItems;
        }

        // 終了時処理
        private void QuantitiesTable_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Focus is only handed back when the main window can take it, then the main window is
            // told this table has closed.
            if (this.mainWindow.Focusable)
            {
                this.mainWindow.Focus();
            }

            this.mainWindow.ClosedQuantitiesTable();
        }

        private void InitSize()
        {
        }

        public void SetLocation(int x, int y)
        {
            // An x of 0 asks for a centred window; any other position is pulled back so the window
            // fits inside the primary screen's working area.
            if (x == 0)
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            else
            {
                // With a working area 1920 wide and a window 400 wide, x = 1800 becomes min(1800,
                // 1520) = 1520.
                x = (int)Math.Min(x, (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width));
                y = (int)Math.Min(y, (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height));
            }

            // Left is floored at 0 while Top is used as computed, so a y above the working area's
            // bottom limit is kept even if it is negative.
            this.Left = Math.Max(0, x);
            this.Top = y;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The CheckBox Tag must be the boxed int group index; a Tag with no matching group
            // leaves everything unchanged.
            FormatNode fn
                = FormatList.FindGroupIndex((int)(sender as CheckBox).Tag);

            if (fn != null)
            {
                fn.Enabled = true;
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            FormatNode fn
                = FormatList.FindGroupIndex((int)(sender as CheckBox).Tag);

            if (fn != null)
            {
                fn.Enabled = false;
            }
        }

        private void CheckBoxItemEnabled_Checked(object sender, RoutedEventArgs e)
        {
            // Item check boxes carry the full item id in their Tag and toggle that node's Enabled
            // flag; no matching node means no change.
            FormatNode fn
                = FormatList.FindItemIndex((int)(sender as CheckBox).Tag);

            if (fn != null)
            {
                fn.Enabled = true;
            }
        }

        private void CheckBoxItemEnabled_Unchecked(object sender, RoutedEventArgs e)
        {
            FormatNode fn
                = FormatList.FindItemIndex((int)(sender as CheckBox).Tag);

            if (fn != null)
            {
                fn.Enabled = false;
            }
        }

        /// <summary>
        /// Gives the clicked text box the editing look of a white background and a one-pixel
        /// border.
        /// </summary>
        private void ItemDescription_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBox).Background = Brushes.White;
            (sender as TextBox).BorderThickness = new Thickness(1);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ListView lv = this.ItemList;
            // Only records the selected row index in the test field.
            this.test = lv.SelectedIndex;
        }

        private void MenuItemRename_Click(object sender, RoutedEventArgs e)
        {
            // When the menu item sits in a ContextMenu, the control it opened on is treated as the
            // one to edit; otherwise the menu item itself is passed and the edit handler returns
            // at once because it is not a TextBox.
            ContextMenu cm = (sender as MenuItem)?.Parent as ContextMenu;
            this.ItemTextBox_MouseDoubleClick(cm != null ? cm.PlacementTarget : sender, null);
        }

        private void ItemTextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // DoubleClickされたTextBoxを取得する
            TextBox tb = sender as TextBox;
            // The mouse event argument is never read, so MenuItemRename_Click can pass null for
            // it.
            if (tb == null)
            {
                return;
            }

            // Editableにする
            tb.IsReadOnly = false;

            // 背景をWhiteに戻す
            tb.Background = Brushes.White;
            tb.BorderThickness = new Thickness(1);
        }

        private void ItemFormat_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text change in a format box is passed to FormatList.TextBoxEscHandler with the
            // sending box.
            FormatList.TextBoxEscHandler(sender);
        }

        private void ChangeDescription(object sender)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                // The box is locked and given its read-only look before the node is updated, so it
                // locks even when no node matches the Tag.
                this.ResetTextBox(sender as TextBox);

                // The Tag must hold the boxed int item id; any other value makes this cast throw.
                int id = (int)tb.Tag;
                FormatNode fn
                 = FormatList.FindItemIndex(id);

                if (fn != null)
                {
                    // One handler serves both the description and format boxes, told apart by the
                    // control's Name; a box with any other name changes nothing.
                    switch (tb.Name)
                    {
                        case "ItemDescription":
                            fn.text = tb.Text;
                            break;
                        case "ItemFormat":
                            fn.format = tb.Text;
                            break;
                    }
                }
            }
        }

        private void ItemDescription_LostFocus(object sender, RoutedEventArgs e)
        {
            this.ChangeDescription(sender);
        }

        private void ChangeUnit(object sender)
        {
            try
            {
                // Any exception raised here, such as a sender that is not a TextBox or a Tag that
                // is not an int, is swallowed and the unit is left as it was.
                this.ResetTextBox(sender as TextBox);
                FormatNode fn
                    = FormatList.FindItemIndex((int)(sender as TextBox).Tag);
                if (fn != null)
                {
                    string str = (sender as TextBox).Text;
                    fn.unitName =  str;
                }
            }
            catch (Exception)
            {
            }
        }

        private void ItemUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            this.ChangeUnit(sender);
        }

        private void ItemUnit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the unit at once; losing focus commits it too, so both paths run the
            // same ChangeUnit.
            if (e.Key == Key.Return)
            {
                this.ChangeUnit(sender);
            }
        }

        private void ItemDescription_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.ChangeDescription(sender);
            }

            // DoChangeChar is a shared static flag that is reset to false on every key and is set
            // true only for the key that follows one where Escape was down. Trace: Escape is
            // pressed, so IsEscape becomes true; the next key clears IsEscape and leaves
            // DoChangeChar true for that key.
            FormatList.DoChangeChar = false;
            if (this.IsEscape)
            {
                this.IsEscape = false;
                FormatList.DoChangeChar = true;
            }

            if (Keyboard.IsKeyDown(Key.Escape))
            {
                this.IsEscape = true;
            }
        }

        // メニュー/演算子表示
        private void RibbonMenuItemResultMode_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds the item id and the menu item's Name picks the display mode; a name
            // not in the switch leaves the mode as it was.
            int id = (int)(sender as RibbonMenuItem).Tag;
            FormatNode fn
                = FormatList.FindItemIndex(id);
            FormatNode fn2
                = FormatList.FindGroupIndex(id);

            string str = (sender as RibbonMenuItem).Name;

            switch (str)
                {
                    case "RibbonMenuItemMathFixedPoint":
                        fn.mode = DisplayMode.Fix;
                        break;
                    case "RibbonMenuItemMathFloatingPoint":
                        fn.mode = DisplayMode.Float;
                        break;
                    case "RibbonMenuItemMathPrefix":
                        fn.mode = DisplayMode.Prefix;
                        break;
                    case "RibbonMenuItemMathScienficExponent":
                        fn.mode = DisplayMode.ExponentScien;
                        break;
                    case "RibbonMenuItemMathTechnicalExponent":
                        fn.mode = DisplayMode.ExponentTech;
                        break;
                    case "RibbonMenuItemMathHexadecimal":
                        fn.mode = DisplayMode.Hex;
                        break;
                    case "RibbonMenuItemMathOctal":
                        fn.mode = DisplayMode.Octal;
                        break;
                    case "RibbonMenuItemMathBinary":
                        fn.mode = DisplayMode.Bin;
                        break;
                }

                // The matching row is found by id and its button text is rebuilt from the node's
                // mode, then Refresh makes the list show the change.
                foreach (ItemData item in this.ItemList.Items)
                {
                    if (item.ItemIndex == id)
                    {
                        item.ButtonDisplayMode = MathBox.GetResultButtonText(fn.mode);
                        break;
                    }
                }

                this.ItemList.Items.Refresh();
        }

        // 日付・時刻フォーマット
        private void RibbonMenuItemDisplayMode_Click(object sender, RoutedEventArgs e) 
        {
            // Every date/time choice sets the mode to DateTime together with one sub-mode,
            // matching the single-letter .NET date format specifiers named in the menu items.
            int id = (int)(sender as RibbonMenuItem).Tag;
            FormatNode fn
                = FormatList.FindItemIndex(id);
            FormatNode fn2
                = FormatList.FindGroupIndex(id);

            string str = (sender as RibbonMenuItem).Name;

            switch (str)
            {
                case "RibbonMenuItemDisplayDateTime_d":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.ShortDate;
                    break;
                case "RibbonMenuItemDisplayDateTime_D":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.LongDate;
                    break;
                case "RibbonMenuItemDisplayDateTime_f":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.ShortDateTime;
                    break;
                case "RibbonMenuItemDisplayDateTime_F":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.LongDateTime;
                    break;
                case "RibbonMenuItemDisplayDateTime_g":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.GeneralShortDateTime;
                    break;
                case "RibbonMenuItemDisplayDateTime_G":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.GeneralLongDateTime;
                    break;
                case "RibbonMenuItemDisplayDateTime_m":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.MonthDay;
                    break;
                case "RibbonMenuItemDisplayDateTime_r":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.RCF1123;
                    break;
                case "RibbonMenuItemDisplayDateTime_s":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.SortDateTime;
                    break;
                case "RibbonMenuItemDisplayDateTime_t":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.ShortTime;
                    break;
                case "RibbonMenuItemDisplayDateTime_T":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.LongTime;
                    break;
                case "RibbonMenuItemDisplayDateTime_Y":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.YearMonth;
                    break;
                case "RibbonMenuItemDisplayDateTime_u":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.UniversalSortDateTime;
                    break;
                case "RibbonMenuItemDisplayDateTime_U":
                    fn.mode = DisplayMode.DateTime;
                    fn.subMode = DisplaySubMode.UniversalFullDateTime;
                    break;
            }

            // ClearSubMode runs before SetSubMode because the setter only turns one flag on and
            // never turns others off, so without it two sub-modes would show as selected.
            foreach (ItemData item in this.ItemList.Items)
            {
                if (item.ItemIndex == id)
                {
                    item.ClearSubMode();
                    // Here the button text is the enum member name, e.g. "DateTime", rather than
                    // the text from MathBox.GetResultButtonText.
                    item.ButtonDisplayMode = fn.mode.ToString();
                    item.SetSubMode = fn.subMode;
                    break;
                }
            }

            this.ItemList.Items.Refresh();
        }

        private void ChangePlaces(object sender)
        {
            try
            {
                // The box locks before parsing, so it locks even when the typed value is rejected.
                this.ResetTextBox(sender as TextBox);
                FormatNode fn
                    = FormatList.FindItemIndex((int)(sender as TextBox).Tag);
                if (fn != null)
                {
                    // Convert.ToInt16 accepts -32768 to 32767 only; "40000" raises
                    // OverflowException and "abc" or an empty box raises FormatException, both
                    // handled below.
                    short iv = Convert.ToInt16((sender as TextBox).Text);
                    fn.places = iv;
                }
            }
            catch (Exception)
            {
                // On a rejected value the box text is put back to the node's current places, e.g.
                // "40000" reverts to "3" when places is 3.
                FormatNode fn
                    = FormatList.FindItemIndex((int)(sender as TextBox).Tag);
                if (fn != null)
                {
                    (sender as TextBox).Text = fn.places.ToString();
                }
            }
        }

        private void ItemPlaces_LostFocus(object sender, RoutedEventArgs e)
        {
            this.ChangePlaces(sender);
        }

        private void ItemPlaces_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.ChangePlaces(sender);
            }
        }

        /// <summary>
        /// Puts a text box back into its read-only look, undoing ItemTextBox_MouseDoubleClick.
        /// </summary>
        private void ResetTextBox(TextBox tb)
        {
            tb.IsReadOnly = true;
            tb.Background = Brushes.Transparent;
            tb.BorderThickness = new Thickness(0);
        }

        // sender as RibbonMenuItem
        private void MenuItemPrefix_Click(object sender, RoutedEventArgs e)
        {
            // The clicked menu item's Name is mapped to a Prefix; without Left Ctrl it replaces
            // any range with that single prefix, and with Left Ctrl it extends the current start
            // into a range.
            int id = (int)(sender as RibbonMenuItem).Tag;
            FormatNode fn = FormatList.FindItemIndex(id);
            FormatNode fn2 = FormatList.FindGroupIndex(id);

            string str = (sender as RibbonMenuItem).Name;
            Prefix p = this.GetPrefixType(str);

            // A plain click sets start to the chosen prefix and end to Nil; an unknown menu name
            // sets start to Nil.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                fn.prefixStart = p;
                fn.prefixEnd = Prefix.Nil;

                foreach (ItemData item in this.ItemList.Items)
                {
                    if (item.ItemIndex == id)
                    {
                        item.ClearPrefix();
                        item.SetPrefixStart = fn.prefixStart;
                        item.SetPrefixLabel = GetPrefixLabel(fn);
                        break;
                    }
                }

                this.ItemList.Items.Refresh();
            }
            else if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                // A start of 0 or AutoPrefix has no range to extend, so the click acts as a plain
                // selection. Otherwise, in the enum's numeric order, a prefix above start becomes
                // the new end, and a prefix below start becomes the new start while the old start
                // becomes the end, so start stays below end.
                if (fn.prefixStart == 0 || fn.prefixStart == Prefix.AutoPrefix)
                {
                    fn.prefixStart = p;
                    fn.prefixEnd = Prefix.Nil;
                }
                else if (fn.prefixStart < p)
                {
                    fn.prefixEnd = p;
                }
                else if (fn.prefixStart > p)
                {
                    fn.prefixEnd = fn.prefixStart;
                    fn.prefixStart = p;
                }
                else
                {
                    // Ctrl-clicking the current start changes nothing and skips the refresh.
                    return;
                }

                foreach (ItemData item in this.ItemList.Items)
                {
                    if (item.ItemIndex == id)
                    {
                        item.ClearPrefix();
                        item.SetPrefixStart = fn.prefixStart;
                        // Both start and end are marked on the row, because each setter only turns
                        // on the flag for its own prefix; an end of 0 is not marked.
                        if (fn.prefixEnd != 0)
                        {
                            item.SetPrefixEnd = fn.prefixEnd;
                        }

                        item.SetPrefixLabel = GetPrefixLabel(fn);


                        break;
                    }
                }

                this.ItemList.Items.Refresh();
            }
        }

        /// <summary>
        /// Builds the text shown for an item's prefix choice: a start label plus "..X" for an end,
        /// e.g. start Kilo and end Mega give "Prefix k..M". A null node, or a start not listed such
        /// as Nil, gives "Prefix auto".
        /// </summary>
        public static string GetPrefixLabel(FormatNode fn)
        {
            string pl = "Prefix auto";

            if (fn != null)
            {
                switch (fn.prefixStart)
                {
                    case Prefix.Atto:
                        pl = "Prefix a";
                        break;
                    case Prefix.AutoPrefix:
                        pl = "Prefix auto";
                        break;
                    case Prefix.Exa:
                        pl = "Prefix E";
                        break;
                    case Prefix.Femto:
                        pl = "Prefix f";
                        break;
                    case Prefix.Giga:
                        pl = "Prefix G";
                        break;
                    case Prefix.Kilo:
                        pl = "Prefix k";
                        break;
                    case Prefix.Mega:
                        pl = "Prefix M";
                        break;
                    case Prefix.Micro:
                        pl = "Prefix µ";
                        break;
                    case Prefix.Milli:
                        pl = "Prefix m";
                        break;
                    case Prefix.Nano:
                        pl = "Prefix n";
                        break;
                    case Prefix.Null:
                        pl = "Prefix 0";
                        break;
                    case Prefix.Peta:
                        pl = "Prefix P";
                        break;
                    case Prefix.Pico:
                        pl = "Prefix p";
                        break;
                    case Prefix.Tera:
                        pl = "Prefix T";
                        break;
                    case Prefix.Yocto:
                        pl = "Prefix y";
                        break;
                    case Prefix.Yotta:
                        pl = "Prefix Y";
                        break;
                    case Prefix.Zepto:
                        pl = "Prefix z";
                        break;
                    case Prefix.Zetta:
                        pl = "Prefix Z";
                        break;
                }

                // An end of Nil or AutoPrefix matches no case, so nothing is appended and a single
                // prefix shows alone, e.g. "Prefix k".
                switch (fn.prefixEnd)
                {
                    case Prefix.Atto:
                        pl += "..a";
                        break;
                    case Prefix.Exa:
                        pl += "..E";
                        break;
                    case Prefix.Femto:
                        pl += "..f";
                        break;
                    case Prefix.Giga:
                        pl += "..G";
                        break;
                    case Prefix.Kilo:
                        pl += "..k";
                        break;
                    case Prefix.Mega:
                        pl += "..M";
                        break;
                    case Prefix.Micro:
                        pl += "..µ";
                        break;
                    case Prefix.Milli:
                        pl += "..m";
                        break;
                    case Prefix.Nano:
                        pl += "..n";
                        break;
                    case Prefix.Null:
                        pl += "..0";
                        break;
                    case Prefix.Peta:
                        pl += "..P";
                        break;
                    case Prefix.Pico:
                        pl += "..p";
                        break;
                    case Prefix.Tera:
                        pl += "..T";
                        break;
                    case Prefix.Yocto:
                        pl += "..y";
                        break;
                    case Prefix.Yotta:
                        pl += "..Y";
                        break;
                    case Prefix.Zepto:
                        pl += "..z";
                        break;
                    case Prefix.Zetta:
                        pl += "..Z";
                        break;
                }
            }

            return pl;
        }

        public Prefix GetPrefixType(string s)
        {
            // Maps a prefix menu item's Name to its Prefix value; any name not listed returns Nil.
            switch (s)
            {
                case "RibbonMenuItemPrefixNull":
                    return Prefix.Null;
                case "RibbonMenuItemPrefixAuto":
                    return Prefix.AutoPrefix;
                case "RibbonMenuItemPrefixKilo":
                    return Prefix.Kilo;
                case "RibbonMenuItemPrefixMega":
                    return Prefix.Mega;
                case "RibbonMenuItemPrefixGiga":
                    return Prefix.Giga;
                case "RibbonMenuItemPrefixTera":
                    return Prefix.Tera;
                case "RibbonMenuItemPrefixPeta":
                    return Prefix.Peta;
                case "RibbonMenuItemPrefixExa":
                    return Prefix.Exa;
                case "RibbonMenuItemPrefixZetta":
                    return Prefix.Zetta;
                case "RibbonMenuItemPrefixYotta":
                    return Prefix.Yotta;
                case "RibbonMenuItemPrefixMilli":
                    return Prefix.Milli;
                case "RibbonMenuItemPrefixMicro":
                    return Prefix.Micro;
                case "RibbonMenuItemPrefixNano":
                    return Prefix.Nano;
                case "RibbonMenuItemPrefixPico":
                    return Prefix.Pico;
                case "RibbonMenuItemPrefixFemto":
                    return Prefix.Femto;
                case "RibbonMenuItemPrefixAtto":
                    return Prefix.Atto;
                case "RibbonMenuItemPrefixZepto":
                    return Prefix.Zepto;
                case "RibbonMenuItemPrefixYocto":
                    return Prefix.Yocto;
                default:
                    return Prefix.Nil;
            }
        }

        // move/copy/deleteメニュー共通処理
        private FormatNode CopyToCustom(object sender)
        {
            // The Tag must be a boxed int item id with a matching node, because the node's fields
            // are read before any null check; the copy goes to the "Custom" group with every
            // format setting of the source.
            int id = (int)(sender as MenuItem).Tag;
            FormatNode fn = FormatList.FindItemIndex(id);
            FormatList.AddFormat(
                "Custom", fn.nodeName, fn.text, fn.Enabled, fn.mode, fn.subMode,
                fn.places, fn.unitName, fn.format, fn.prefixStart, fn.prefixEnd);

            return fn;
        }

        // 選択したアイテムをカスタムフォルダに移す
        private void MenuItemMove_Click(object sender, RoutedEventArgs e)
        {
            // Moving is copy-then-remove: the node is first added to "Custom" and then removed
            // from its own group by group and node name.
            FormatNode fn = CopyToCustom(sender);
            if (fn != null)
            {
                FormatList.RemoveNode(fn.groupName, fn.nodeName);
            }

            // The group source is cleared and rebuilt so counts and group indices are recomputed,
            // then the original group's rows are shown again using the group part of the item id.
            this.GroupList.ItemsSource = null;
            QuantitiesTable_Loaded(null, null);
            this.CreateItemView((int)(sender as MenuItem).Tag, fn.groupName);
        }

        // 選択したアイテムをカスタムフォルダにコピーする
        private void MenuItemCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copying leaves the source group unchanged, so only the group list with its counts is
            // rebuilt and the item view stays as it is.
            this.CopyToCustom(sender);
            this.GroupList.ItemsSource = null;
            QuantitiesTable_Loaded(null, null);
        }

        // 選択したアイテムを削除する
        private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            int id = (int)(sender as MenuItem).Tag;
            FormatNode fn = FormatList.FindItemIndex(id);
            if (fn != null)
            {
                // The group name is kept before removal and used afterwards to rebuild that
                // group's rows, with the item id masked down to its group part inside
                // CreateItemView.
                string groupName = fn.groupName;
                FormatList.RemoveNode(fn.groupName, fn.nodeName);
                this.GroupList.ItemsSource = null;
                QuantitiesTable_Loaded(null, null);
                this.CreateItemView(id, groupName);
            }
        }

        /// <summary>
        /// Row model for one entry in ItemList; it holds display text plus one boolean per
        /// date/time sub-mode and per prefix, which its setters switch on.
        /// </summary>
        public class ItemData
        {
            public string ItemSymbol
            {
                get; set;
            }

            public string ItemDescription
            {
                get; set;
            }

            public string ItemFormat
            {
                get; set;
            }

            public bool ItemEnabled
            {
                get; set;
            }

            public string ButtonDisplayMode
            {
                get; set;
            }

            public FontWeight SymbolFontStyle
            {
                get; set;
            }

            public string ItemPlaces
            {
                get;
                set;
            }

            public string ItemUnit
            {
                get;
                set;
            }

            public int ItemIndex
            {
                get; set;
            }

            /// <summary>
            /// Date/time sub-mode flags; SetSubMode turns one of them on and ClearSubMode turns all
            /// of them off.
            /// </summary>
            public bool SetShortDate
            {
                get;
                set;
            }

            public bool SetLongDate
            {
                get;
                set;
            }

            public bool SetShortDateTime
            {
                get;
                set;
            }

            public bool SetLongDateTime
            {
                get;
                set;
            }

            public bool SetGenShortDateTime
            {
                get;
                set;
            }

            public bool SetGenLongDateTime
            {
                get;
                set;
            }

            public bool SetMonthDay
            {
                get;
                set;
            }

            public bool SetRCF1123
            {
                get;
                set;
            }

            public bool SetSortDateTime
            {
                get;
                set;
            }

            public bool SetShortTime
            {
                get;
                set;
            }

            public bool SetLongTime
            {
                get;
                set;
            }

            public bool SetYearMonth
            {
                get;
                set;
            }

            public bool SetUniFullDateTime
            {
                get;
                set;
            }

            public bool SetUniSortDateTime
            {
                get;
                set;
            }

            /// <summary>
            /// Text built by GetPrefixLabel for the item's current prefix start and end.
            /// </summary>
            public string SetPrefixLabel
            {
                get;
                set;
            }

            /// <summary>
            /// Prefix flags; the start and end setters each turn one of them on, and ClearPrefix
            /// turns all of them off.
            /// </summary>
            public bool SetPrefixAutomatic
            {
                get;
                set;
            }

            public bool SetPrefixYocto
            {
                get;
                set;
            }

            public bool SetPrefixZepto
            {
                get;
                set;
            }

            public bool SetPrefixAtto
            {
                get;
                set;
            }

            public bool SetPrefixFemto
            {
                get;
                set;
            }

            public bool SetPrefixPico
            {
                get;
                set;
            }

            public bool SetPrefixNano
            {
                get;
                set;
            }

            public bool SetPrefixMicro
            {
                get;
                set;
            }

            public bool SetPrefixMilli
            {
                get;
                set;
            }

            public bool SetPrefixNull
            {
                get;
                set;
            }

            public bool SetPrefixKilo
            {
                get;
                set;
            }

            public bool SetPrefixMega
            {
                get;
                set;
            }

            public bool SetPrefixGiga
            {
                get;
                set;
            }

            public bool SetPrefixTera
            {
                get;
                set;
            }

            public bool SetPrefixPeta
            {
                get;
                set;
            }

            public bool SetPrefixExa
            {
                get;
                set;
            }

            public bool SetPrefixZetta
            {
                get;
                set;
            }

            public bool SetPrefixYotta
            {
                get;
                set;
            }

            /// <summary>
            /// Write-only: start and end both call SetPrefix, so a row shows a range by having two
            /// prefix flags on, not by storing which one is the start.
            /// </summary>
            public Prefix SetPrefixStart
            {
                set
                {
                    this.SetPrefix(value);
                }
            }

            public Prefix SetPrefixEnd
            {
                set
                {
                    this.SetPrefix(value);
                }
            }

            public void SetPrefix(Prefix check)
            {
                // Turns on the flag for the given prefix without clearing the others; Nil matches
                // no case and leaves every flag as it was.
                switch (check)
                {
                    case Prefix.AutoPrefix:
                        this.SetPrefixAutomatic = true;
                        break;

                    case Prefix.Yocto:
                        this.SetPrefixYocto = true;
                        break;

                    case Prefix.Zepto:
                        this.SetPrefixZepto = true;
                        break;

                    case Prefix.Atto:
                        this.SetPrefixAtto = true;
                        break;

                    case Prefix.Femto:
                        this.SetPrefixFemto = true;
                        break;

                    case Prefix.Pico:
                        this.SetPrefixPico = true;
                        break;

                    case Prefix.Nano:
                        this.SetPrefixNano = true;
                        break;

                    case Prefix.Micro:
                        this.SetPrefixMicro = true;
                        break;

                    case Prefix.Milli:
                        this.SetPrefixMilli = true;
                        break;

                    case Prefix.Null:
                        this.SetPrefixNull = true;
                        break;

                    case Prefix.Kilo:
                        this.SetPrefixKilo = true;
                        break;

                    case Prefix.Mega:
                        this.SetPrefixMega = true;
                        break;

                    case Prefix.Giga:
                        this.SetPrefixGiga = true;
                        break;

                    case Prefix.Tera:
                        this.SetPrefixTera = true;
                        break;

                    case Prefix.Peta:
                        this.SetPrefixPeta = true;
                        break;

                    case Prefix.Exa:
                        this.SetPrefixExa = true;
                        break;

                    case Prefix.Zetta:
                        this.SetPrefixZetta = true;
                        break;

                    case Prefix.Yotta:
                        this.SetPrefixYotta = true;
                        break;
                }
            }

            /// <summary>
            /// Turns off every prefix flag so the next start or end setter leaves exactly the
            /// chosen prefixes marked.
            /// </summary>
            public void ClearPrefix()
            {
                this.SetPrefixAutomatic = false;
                this.SetPrefixYocto     = false;
                this.SetPrefixZepto     = false;
                this.SetPrefixAtto      = false;
                this.SetPrefixFemto     = false;
                this.SetPrefixPico      = false;
                this.SetPrefixNano      = false;
                this.SetPrefixMicro     = false;
                this.SetPrefixMilli     = false;
                this.SetPrefixNull      = false;
                this.SetPrefixKilo      = false;
                this.SetPrefixMega      = false;
                this.SetPrefixGiga      = false;
                this.SetPrefixTera      = false;
                this.SetPrefixPeta      = false;
                this.SetPrefixExa       = false;
                this.SetPrefixZetta     = false;
                this.SetPrefixYotta     = false;
            }

            /// <summary>
            /// Write-only: turns on the flag for the given sub-mode and leaves the rest untouched,
            /// so callers clear first when changing an existing row.
            /// </summary>
            public DisplaySubMode SetSubMode
            {
                set
                {
                    switch (value)
                    {
                        case DisplaySubMode.ShortDate:
                            this.SetShortDate = true;
                            break;

                        case DisplaySubMode.LongDate:
                            this.SetLongDate = true;
                            break;

                        case DisplaySubMode.ShortDateTime:
                            this.SetShortDateTime = true;
                            break;

                        case DisplaySubMode.LongDateTime:
                            this.SetLongDateTime = true;
                            break;

                        case DisplaySubMode.GeneralShortDateTime:
                            this.SetGenShortDateTime = true;
                            break;

                        case DisplaySubMode.GeneralLongDateTime:
                            this.SetGenLongDateTime = true;
                            break;

                        case DisplaySubMode.MonthDay:
                            this.SetMonthDay = true;
                            break;

                        case DisplaySubMode.RCF1123:
                            this.SetRCF1123 = true;
                            break;

                        case DisplaySubMode.SortDateTime:
                            this.SetSortDateTime = true;
                            break;

                        case DisplaySubMode.ShortTime:
                            this.SetShortTime = true;
                            break;

                        case DisplaySubMode.LongTime:
                            this.SetLongTime = true;
                            break;

                        case DisplaySubMode.YearMonth:
                            this.SetYearMonth = true;
                            break;

                        case DisplaySubMode.UniversalFullDateTime:
                            this.SetUniFullDateTime = true;
                            break;

                        case DisplaySubMode.UniversalSortDateTime:
                            this.SetUniSortDateTime = true;
                            break;
                    }
                }
            }

            /// <summary>
            /// Turns off every sub-mode flag ahead of a new SetSubMode so only one date/time format
            /// stays marked.
            /// </summary>
            public void ClearSubMode()
            {
                this.SetShortDate        = false;
                this.SetLongDate         = false;
                this.SetShortDateTime    = false;
                this.SetLongDateTime     = false;
                this.SetGenShortDateTime = false;
                this.SetGenLongDateTime  = false;
                this.SetMonthDay         = false;
                this.SetRCF1123          = false;
                this.SetSortDateTime     = false;
                this.SetShortTime        = false;
                this.SetLongTime         = false;
                this.SetYearMonth        = false;
                this.SetUniFullDateTime  = false;
                this.SetUniSortDateTime  = false;
            }
        }
    }
}
