/*
 * Describes text grid cells and root drawing info as plain structs, and packs their fields into
 * integer words. TChar holds a character with its flags and options, grid position, symbol, and
 * owning grid and box; its properties fold the character and flag bits into one value, and row and
 * column into one int. RootInfo packs the low byte of each of its eight fields into a 64-bit word,
 * whose lower four bytes can also be read alone.
 */
using System;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;

namespace CalbeLia
{
    /// <summary>
    /// a single cell in text grid, rather than a single VisTextBox
    /// </summary>
    public struct TChar
    {
        public char baseChar;
        /// <summary>
        /// flag bits, lower byte is packed into the upper byte of dblChar
        /// </summary>
        public CharFlagSet flags;  // font codes
        public CharOptionSet options;
        /// <summary>
        /// position in textGrid
        /// </summary>
        public int col;
        public int row;
        public AlraVio.SymbolIdent symbol;
        /// <summary>
        /// Characters above 255 are returned whole; otherwise the low character byte sits under the
        /// low byte of flags, so 'A' (0x41) with flags 3 gives 0x0341.
        /// </summary>
        public ushort dblChar
        {
            get
            {
                if (baseChar > 255)
                {
                    return baseChar;
                }
                else return (ushort)((baseChar & 0xff) | (((int)flags) << 8));
            }
            set
            {
                baseChar = (char)(value & 0xff);
                // On a little-endian machine the mask is 0xFFFFFF00, so only the low byte of flags
                // is cleared before the high byte of value is merged in.
                flags = (CharFlagSet)((int)flags & BitConverter.ToInt32(new byte[] { 0, 0xff, 0xff, 0xff }, 0));
                flags = (CharFlagSet)((int)flags | (value & 0xff00) >> 8);
            }
        }
        public ulong long64
        {
            get
            {
                return (ulong)(((int)flags << 8) | (0xff & baseChar));
            }
        }
        /// <summary>
        /// logical int value where high is row
        /// </summary>
        public int longHigh
        {
            get
            {
                // Row 2, column 5 gives 0x20005; columns of 65536 or more spill into the row bits.
                return (row << 16)+col;
            }
        }
        public TextGrid textGrid;
        public AlraVio.ProgramBox programBox;
    }

    public struct RootInfo
    {
        public DrawRootBits level;
        public short roTop;
        public short roBottom;
        public short rootBase;

        public CalcRootFlagSet calcFlags;
        public DrawRootFlagSet drawFlags;
        public ExtendFlagSet reserveFlags;
        public ExtendFlagSet extendFlags;

        public ulong long64
        {
            get
            {
                return (byte)level | ((ulong)roTop & 0xff) << 8 |
                    ((ulong)roBottom & 0xff) << 16 | ((ulong)rootBase & 0xff) << 24 |
                    ((ulong)calcFlags & 0xff) << 32 |
                    ((ulong)drawFlags & 0xff) << 40 |
                    ((ulong)reserveFlags & 0xff) << 48 |
                    ((ulong)extendFlags & 0xff) << 56;
            }
        }
        public ulong lowDblWord
        {
            get
            {
                return (byte)level | ((ulong)roTop & 0xff) << 8 |
                    ((ulong)roBottom & 0xff) << 16 | ((ulong)rootBase & 0xff) << 24;
            }
        }
    }
}
