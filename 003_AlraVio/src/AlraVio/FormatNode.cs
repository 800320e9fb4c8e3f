/*
 * Holds the settings for showing one value, such as display mode, decimal places, unit name,
 * prefix range, format text and whether the result or name is spoken. Nodes link through next and
 * prev into sibling lists, and through subNode into a child list. The two FindSubNode overloads
 * walk a node's child list, and CopyTo and Clone copy the settings without the links.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Media;

using RCPanel;
using System.Printing;
using EvbeTra;
using static System.Net.Mime.MediaTypeNames;
using static System.Net.WebRequestMethods;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using MathNet.Numerics;
using System.Runtime.CompilerServices;
using System.Windows.Automation;
using EvbeTra.Units;

namespace Alravio
{
    public class FormatNode
    {
        public int index;

        public string nodeName = "";
        public string groupName = "";

        public string text = "";

        public DisplayMode mode = DisplayMode.Float;

        public DisplaySubMode subMode = DisplaySubMode.Nil;

        public int places = 0;
        public string unitName = "";
        public Unit unit = null;

        public string format = "";

        public Prefix prefixStart = Prefix.AutoPrefix;
        public Prefix prefixEnd = Prefix.Nil;

        public bool talkResult = false;
        public bool talkName = false;
        public int itemIndex = 1;

        public bool Enabled = true;

        public bool shortNode = true;

        public FormatNode groupNode = null;
        public FormatNode subNode = null;

        public FormatNode next = null;
        public FormatNode prev = null;
        public FormatNode tail = null;

        public FormatNode(string name)
        {
            nodeName = name;
        }

        public FormatNode FindSubNode(string name)
        {
            FormatNode fi = null;
            // Walks the children from subNode along next and returns the first whose name matches
            // exactly and case-sensitively, or null when none match or there are no children.
            for (fi = this.subNode; fi != null; fi = fi.next)
            {
                if (fi.nodeName == name)
                {
                    return fi;
                }
            }
            return null;
        }

        public FormatNode FindSubNode(int index)
        {
            FormatNode fi = null;
            for (fi = this.subNode; fi != null; fi = fi.next)
            {
                // Only the low 8 bits of both indexes are compared, so an index of 0x105 matches a
                // child whose index is 0x05; the first match in list order wins.
                if ((fi.index & 0xff) == (index & 0xff))
                {
                    return fi;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the plain settings onto an existing node; the target's unit object, groupNode,
        /// subNode, next, prev and tail keep their old values.
        /// </summary>
        public void CopyTo(ref FormatNode node)
        {
            node.Enabled = Enabled;
            node.format = format;
            node.unitName = unitName;
            node.groupName = groupName;
            node.index = index;
            node.itemIndex = itemIndex;
            node.mode = mode;
            node.nodeName = nodeName;
            node.places = places;
            node.prefixEnd = prefixEnd;
            node.prefixStart = prefixStart;
            node.shortNode = shortNode;
            node.subMode = subMode;
            node.text = text;
            node.talkResult = talkResult;
            node.talkName = talkName;
        }

        public FormatNode Clone()
        {
            // CopyTo overwrites the empty name, so the clone takes this node's name but has no
            // links and a null unit.
            FormatNode node = new FormatNode("");
            this.CopyTo(ref node);
            return node;
        }
    }

}
