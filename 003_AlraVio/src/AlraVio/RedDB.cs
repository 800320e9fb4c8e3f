using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace Alravio
{
    /// <summary>
    /// dblChar and long64 pack only the char and flags, and longHigh packs row and col; the grid,
    /// box and textbox references are never packed.
    /// </summary>
    public struct TChar
    {
        public char baseChar;         // this is lowchar as a UTF-16 character, containing chunk of the byte that is delivered to the embedded GL character generator
        public CharFlagSet flags;           // equivalent to attributes in Crab2, some clones exists in options        
        public CharOptionSet options;       // option settings for this character 
        public int col;                     // column information when embedded in the grid
        public int row;                     // row
        public SymbolIdent symbol;          // the character type e.g. RadEqnVert, RadPipe, etc.
        public TextGrid textGrid;           // the grid panel that the character is embedded in
        public Box programBox;              // if in the program page, the Rectangle of the CalcBox is capture here
        public System.Windows.Controls.TextBox FlowTextBox;         // textbox that the character has been converted to

        /// <summary>
        /// Packs the char's low byte with bits 0-7 of flags, so 'A' (0x41) with flags 0x03 gives
        /// 0x0341. A char above 255 is returned whole and carries no flag bits.
        /// </summary>
        public ushort dblChar                  // the high word consists of the lower bits of flags, some clone exists in options
        {
            get
            {
                if (baseChar > 255)
                {
                    return baseChar;
                }

                else
                    return (ushort)((ushort)this.baseChar & 255 |
                (ushort)flags << 8);
            }

            // Setting 0x0341 gives 'A' and a flags low byte of 0x03. Flag bits above 7 are kept,
            // because the mask built from bytes 0,255,255,255 reads as 0xFFFFFF00 on little-endian
            // hardware.
            set
            {
                this.baseChar = (char)(value & 255);
                // zero out existing high word
                this.flags = (CharFlagSet)((int)this.flags & BitConverter.ToInt32(new byte[] { 0, 255, 255, 255 }, 0));
                // apply value to high word of flags
                this.flags |= (CharFlagSet)(( value & 65280) >> 8);
            }
        }

        public ulong long64                    // converts this structure into a 64 bit unsigned word
        {
            get
            {
                // Unlike dblChar, this shifts all of flags left by 8, so flags 0x103 with 'A'
                // gives 0x10341. The shift is done in int before widening.
                return (ulong)((int)this.flags << 8 | 255 & this.baseChar);
            }
        }

        public int longHigh                    // delivers a 32bit word with row in high word and colin low word
        {
            get
            {
                // col must stay within 0-65535 or it carries into the row half; row 2, col 5 gives
                // 0x00020005.
                return (this.row << 16) + this.col;
            }
        }

        /// <summary>
        /// This variable causes a character to be rendered 0.35rel away from the edge of the chunk, rather make this propertg
        /// similar to the ChunkIn... make the type base raised lowered etc.... as single O byte that can be shifted...
        /// bool with precalc var is faster: Load 72, 1 bool, 50 straight variable it is!
        /// </summary>
        public double Xoffset { get; set; }


    }

    /// <summary>
    /// Root info this keeps the information in one 64 bit word which is instantiated as a radical character.
    /// When an equals sign or any other subset sign is input, the subset sign is copied into TopRoot or BottomRoot,
    /// a TopRoot bit of DrawRootBits lets all other character not populating the RootInfo structure, 
    /// <para> and no other character than one that can be placed into a radical is inputted into TopRoot nor BottomRoot.
    /// </para><para>
    /// The DrawRootBits are shifted left when TopRoot gets too complicated </para><para>
    /// e.g. when integral characters appear in the TopRoot, 
    /// and OverRule extends the line so as not to match the sign/letter shape.
    /// </para>
    /// </summary>
    public struct RootInfo
    {
        public DrawRootBits level;     // 7 sets the top row to BottomRoot
        public short roTop;
        public short roBottom;
        public short rootBase;        // If there is an adjoining another root on top set to FromAboveRoot
        public CalcRootFlagSet calcFlags;
        public DrawRootFlagSet drawFlags;
        public ExtendFlagSet reserveFlags;    // there are several cuts in the root line to show alternating nesting
        public ExtendFlagSet extendFlags;     // flags to extend this roots length up to an adjoining to get the continues line look

        public ulong long64                    // converts this structure into a 64 bit unsigned word
        {
            get
            {
                // Each field keeps only its low byte, one byte per field, from level at bits 0-7
                // up to extendFlags at bits 56-63. A short of -1 packs as 0xFF, and values above
                // 255 lose their high bits.
                return (byte)(int)this.level |
                        ((ulong)this.roTop & 0x0000_0000_0000_00FF) << 8 |
                        ((ulong)this.roBottom & 0x0000_0000_0000_00FF) << 16 |
                        ((ulong)this.rootBase & 0x0000_0000_0000_00FF) << 24 |
                        ((ulong)this.calcFlags & 0x0000_0000_0000_00FF) << 32 |
                        ((ulong)this.drawFlags & 0x0000_0000_0000_00FF) << 40 |
                        ((ulong)this.reserveFlags & 0x0000_0000_0000_00FF) << 48 |
                        ((ulong)this.extendFlags & 0x0000_0000_0000_00FF) << 56;
            }
        }

        public ulong lowDblWord                    // converts the lower half of this structure into a 32 bit word held in an unsigned 64 bit value
        {
            get
            {
                // Holds the same first four bytes as long64, so this equals long64 & 0xFFFFFFFF.
                return (byte)(int)this.level |
                        ((ulong)this.roTop & 0x0000_0000_0000_00FF) << 8 |
                        ((ulong)this.roBottom & 0x0000_0000_0000_00FF) << 16 |
                        ((ulong)this.rootBase & 0x0000_0000_0000_00FF) << 24;
            }
        }
    }

}
