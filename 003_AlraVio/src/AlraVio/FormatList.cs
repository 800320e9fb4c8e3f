using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Alravio
{
    /// <summary>
    /// The named result formats behind the quantities table: groups of FormatNodes, each item
    /// keyed by a result name in escaped form ("\u001Bw" for ω, as TextGrid.SelectedEscName
    /// writes it). A result whose name is listed is shown with the item's format. "Local" holds
    /// the formats of the open worksheet, which the worksheet file keeps; the other groups are
    /// read from FormatList.xml beside the program on first use and written back on close.
    /// Groups are linked through next and prev; a group's items hang from its subNode, with
    /// tail on its last item.
    /// </summary>
    public static class FormatList
    {
        const string LocalGroup = "Local";

        static readonly string FilePath = Path.Combine(AppContext.BaseDirectory, "FormatList.xml");

        static FormatNode firstGroup = null;

        /// <summary>
        /// True for the key typed after Escape in a format text box; TextBoxEscHandler then turns
        /// that character into its symbol (Greek) letter.
        /// </summary>
        public static bool DoChangeChar = false;

        static FormatList()
        {
            ReadXml();
        }

        public static List<FormatNode> GetGroupList()
        {
            List<FormatNode> groups = new List<FormatNode>();
            for (FormatNode g = firstGroup; g != null; g = g.next)
            {
                groups.Add(g);
            }
            return groups;
        }

        /// <summary>
        /// The items of the group in list order; empty when there is no such group.
        /// </summary>
        public static List<FormatNode> GetItemsList(string groupName)
        {
            List<FormatNode> items = new List<FormatNode>();
            FormatNode group = FindGroup(groupName);
            if (group != null)
            {
                for (FormatNode fn = group.subNode; fn != null; fn = fn.next)
                {
                    items.Add(fn);
                }
            }
            return items;
        }

        public static List<string> GetItemsNameList(string groupName)
        {
            List<string> names = new List<string>();
            foreach (FormatNode fn in GetItemsList(groupName))
            {
                names.Add(fn.nodeName);
            }
            return names;
        }

        /// <summary>
        /// The group whose index equals the group part (bits 16 to 30) of id. The quantities table
        /// gives each group the index position &lt;&lt; 16 when it lists them.
        /// </summary>
        public static FormatNode FindGroupIndex(int id)
        {
            int groupIndex = id & 0x7fff0000;
            for (FormatNode g = firstGroup; g != null; g = g.next)
            {
                if (g.index == groupIndex)
                {
                    return g;
                }
            }
            return null;
        }

        /// <summary>
        /// The item of id's group whose index matches the item part of id, the packed value the
        /// quantities table tags its rows with.
        /// </summary>
        public static FormatNode FindItemIndex(int id)
        {
            FormatNode group = FindGroupIndex(id);
            if (group == null)
            {
                return null;
            }
            return group.FindSubNode(id);
        }

        public static FormatNode FindItem(string groupName, string nodeName)
        {
            FormatNode group = FindGroup(groupName);
            if (group == null)
            {
                return null;
            }
            return group.FindSubNode(nodeName);
        }

        /// <summary>
        /// Sets the item nodeName of the group to these settings and returns it. A missing group is
        /// appended to the list, and a missing item to the end of its group with the group's next
        /// item index; an existing item is overwritten, so copying or loading a name twice keeps
        /// one item.
        /// </summary>
        public static FormatNode AddFormat(string groupName, string nodeName, string text, bool enabled,
            DisplayMode mode, DisplaySubMode subMode, int places, string unitName, string format,
            Prefix prefixStart, Prefix prefixEnd)
        {
            FormatNode group = FindGroup(groupName);
            if (group == null)
            {
                group = AddGroup(groupName);
            }
            FormatNode node = group.FindSubNode(nodeName);
            if (node == null)
            {
                node = new FormatNode(nodeName);
                node.groupName = groupName;
                node.groupNode = group;
                // Only the low 8 bits of an item index are compared, so a group tells at most 255
                // items apart.
                node.index = group.itemIndex++;
                if (group.tail == null)
                {
                    group.subNode = node;
                }
                else
                {
                    group.tail.next = node;
                    node.prev = group.tail;
                }
                group.tail = node;
            }
            node.text = text;
            node.Enabled = enabled;
            node.mode = mode;
            node.subMode = subMode;
            node.places = places;
            node.unitName = unitName;
            node.format = format;
            node.prefixStart = prefixStart;
            node.prefixEnd = prefixEnd;
            return node;
        }

        public static void RemoveNode(string groupName, string nodeName)
        {
            FormatNode node = FindItem(groupName, nodeName);
            if (node == null)
            {
                return;
            }
            FormatNode group = node.groupNode;
            if (node.prev != null)
                node.prev.next = node.next;
            else
                group.subNode = node.next;
            if (node.next != null)
                node.next.prev = node.prev;
            else
                group.tail = node.prev;
            node.next = null;
            node.prev = null;
        }

        /// <summary>
        /// Empties the group; the group itself stays in the list.
        /// </summary>
        public static void ClearFormatList(string groupName)
        {
            FormatNode group = FindGroup(groupName);
            if (group != null)
            {
                group.subNode = null;
                group.tail = null;
                group.itemIndex = 1;
            }
        }

        /// <summary>
        /// The enabled item of an enabled group listed under name, or null. The open worksheet's
        /// own "Local" formats come before every other group.
        /// </summary>
        public static FormatNode FindSymbol(string name)
        {
            FormatNode local = FindGroup(LocalGroup);
            FormatNode fn = FindEnabled(local, name);
            for (FormatNode g = firstGroup; fn == null && g != null; g = g.next)
            {
                if (g != local)
                {
                    fn = FindEnabled(g, name);
                }
            }
            return fn;
        }

        static FormatNode FindEnabled(FormatNode group, string name)
        {
            if (group == null || !group.Enabled)
            {
                return null;
            }
            FormatNode fn = group.FindSubNode(name);
            if (fn == null || !fn.Enabled)
            {
                return null;
            }
            return fn;
        }

        /// <summary>
        /// Gives the result box the symbol's display settings: mode, digits (the fixed ones in Fix
        /// mode, the floating ones otherwise), prefix range, format text and speech. The symbol's
        /// unit becomes the preferred unit only when the result carries a unit. Returns the symbol,
        /// which ResetResult takes back.
        /// </summary>
        public static FormatNode SetResult(ref ResultBox rb, FormatNode symbol, bool hasUnit)
        {
            rb.displayMode = symbol.mode;
            rb.displaySubMode = symbol.subMode;
            if (symbol.mode == DisplayMode.Fix)
                rb.FixDigits = symbol.places;
            else
                rb.FloatDigits = symbol.places;
            rb.aPrefix = symbol.prefixStart;
            rb.ePrefix = symbol.prefixEnd;
            rb.FormatText = symbol.format;
            rb.talkResult = symbol.talkResult;
            rb.talkName = symbol.talkName;
            if (hasUnit && symbol.unitName != "")
            {
                // Looked up the way the math tool box reads a typed preferred unit.
                Token tok = ListTools.gridList.SearchToken(symbol.unitName, false);
                if (tok != null && tok.unit != null)
                {
                    rb.PreferUnit = tok.unit.Clone();
                }
            }
            return symbol;
        }

        /// <summary>
        /// Puts the result box back to its math box's settings, as NewResultPos gave them, so a
        /// symbol's format does not carry over to the next result.
        /// </summary>
        public static void ResetResult(ref ResultBox rb, FormatNode symbol)
        {
            MathBox mb = rb.mathBox;
            rb.CopyOutputParm(mb);
            rb.displaySubMode = mb.displaySubMode;
            rb.FormatText = mb.FormatText;
            rb.PreferUnit = mb.PreferUnit != null ? mb.PreferUnit.Clone() : null;
            rb.talkResult = false;
            rb.talkName = false;
        }

        /// <summary>
        /// After an Escape (DoChangeChar) the character just typed before the caret becomes its
        /// symbol letter, e.g. 'w' becomes 'ω'. Characters without a symbol form stay.
        /// </summary>
        public static void TextBoxEscHandler(object sender)
        {
            if (!DoChangeChar)
            {
                return;
            }
            // Cleared first, because changing the text raises TextChanged again.
            DoChangeChar = false;
            TextBox tb = (TextBox)sender;
            int pos = tb.CaretIndex;
            if (pos > 0)
            {
                char c = tb.Text[pos - 1];
                char symbol = CX.SymbolToUnicode(c);
                if (symbol != c)
                {
                    tb.Text = tb.Text.Substring(0, pos - 1) + symbol + tb.Text.Substring(pos);
                    tb.CaretIndex = pos;
                }
            }
        }

        /// <summary>
        /// Writes every group to FormatList.xml; the "Local" group is written empty, since its
        /// items belong to the open worksheet. Names are written as text ("ω").
        /// </summary>
        public static void WriteXml()
        {
            XElement root = new XElement("FormatList");
            for (FormatNode g = firstGroup; g != null; g = g.next)
            {
                XElement group = new XElement("Group",
                    new XAttribute("name", g.nodeName),
                    new XAttribute("enabled", g.Enabled));
                if (g.nodeName != LocalGroup)
                {
                    for (FormatNode fn = g.subNode; fn != null; fn = fn.next)
                    {
                        group.Add(new XElement("Item",
                            new XAttribute("symbol", Tools.AsciiToUnicode(fn.nodeName)),
                            new XAttribute("text", fn.text),
                            new XAttribute("enabled", fn.Enabled),
                            new XAttribute("mode", fn.mode),
                            new XAttribute("subMode", fn.subMode),
                            new XAttribute("places", fn.places),
                            new XAttribute("unit", fn.unitName),
                            new XAttribute("format", fn.format),
                            new XAttribute("prefixStart", fn.prefixStart),
                            new XAttribute("prefixEnd", fn.prefixEnd),
                            new XAttribute("talkResult", fn.talkResult),
                            new XAttribute("talkName", fn.talkName)));
                    }
                }
                root.Add(group);
            }
            new XDocument(root).Save(FilePath);
        }

        /// <summary>
        /// Loads FormatList.xml if the program has one; without it the list starts empty.
        /// </summary>
        static void ReadXml()
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            XElement root = XDocument.Load(FilePath).Root;
            foreach (XElement group in root.Elements("Group"))
            {
                string groupName = (string)group.Attribute("name");
                FormatNode g = FindGroup(groupName) ?? AddGroup(groupName);
                g.Enabled = (bool)group.Attribute("enabled");
                foreach (XElement item in group.Elements("Item"))
                {
                    FormatNode fn = AddFormat(groupName, EscapeName((string)item.Attribute("symbol")),
                        (string)item.Attribute("text"),
                        (bool)item.Attribute("enabled"),
                        Enum.Parse<DisplayMode>((string)item.Attribute("mode")),
                        Enum.Parse<DisplaySubMode>((string)item.Attribute("subMode")),
                        (int)item.Attribute("places"),
                        (string)item.Attribute("unit"),
                        (string)item.Attribute("format"),
                        Enum.Parse<Prefix>((string)item.Attribute("prefixStart")),
                        Enum.Parse<Prefix>((string)item.Attribute("prefixEnd")));
                    fn.talkResult = (bool)item.Attribute("talkResult");
                    fn.talkName = (bool)item.Attribute("talkName");
                }
            }
        }

        /// <summary>
        /// The escaped form of a name written as text: a letter with a symbol form ("ω") becomes
        /// Esc plus its base letter ("\u001Bw"), the inverse of Tools.AsciiToUnicode.
        /// </summary>
        static string EscapeName(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                TChar t = CX.UnicodeToSymbol(c);
                if ((t.flags & CharFlagSet.Symbol) != 0)
                {
                    sb.Append('\u001B').Append(t.baseChar);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        static FormatNode FindGroup(string groupName)
        {
            for (FormatNode g = firstGroup; g != null; g = g.next)
            {
                if (g.nodeName == groupName)
                {
                    return g;
                }
            }
            return null;
        }

        static FormatNode AddGroup(string groupName)
        {
            FormatNode group = new FormatNode(groupName);
            group.groupName = groupName;
            if (firstGroup == null)
            {
                firstGroup = group;
            }
            else
            {
                FormatNode last = firstGroup;
                while (last.next != null)
                {
                    last = last.next;
                }
                last.next = group;
                group.prev = last;
            }
            return group;
        }
    }
}
