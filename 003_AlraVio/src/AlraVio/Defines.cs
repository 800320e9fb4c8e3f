/*
 * Shared plain data types and enums: a text grid's size, cursor cell and position, where an error
 * occurred and in which box, three mesh indices, and codes for 3D commands, plot axis style, plot
 * layer and number accuracy mode.
 */
using System;

namespace Alravio
{
    public struct TextGridData
    {
        public int cols;
        public int rows;
        public int csrCol;
        public int csrRow;
        public int xPos;
        public int yPos;
    }

    public struct ErrorPosition
    {
        public int index;
        public int column;
        public int row;
        public Box box;
    }

    public struct Index3D
    {
        public int i0;
        public int i1;
        public int i2;
    }

    public enum Command3D
    {
        NewMesh = 0,
        AddPosition = 1,
        AddMeshIndex = 2
    }

    public enum PlotAxis
    {
        HideAxis = 0,
        Axis2d = 1,
        Axis3d = 2
    }

    public enum PlotLayer
    {
        Page = 0,
        View3D = 1,
        Canvas = 2
    }

    public enum MathAccuracyMode
    {
        Double = 0,     // One Number = 128 Bits
        Decimal = 1,    // One Number = 256 Bits
        BigNum = 2      // 8Bits * BigNumLength
    }
}
