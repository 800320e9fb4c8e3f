using System.Windows.Controls;

namespace Alravio
{
    /// <summary>
    /// The one recorded error that Error keeps: its number (e0 = none), an optional second error,
    /// the cell position and the box, grid, drawn frames and slider text that belong to it. A
    /// struct, so Error's static instance needs no construction.
    /// </summary>
    public struct TError
    {
        public EN errorNumber;
        public EN secondError;
        public int errorCol;
        public int errorRow;
        public Box actualBox;
        public MathBox mathBox;
        public CalbeLia.TextGrid textGrid;
        public AldeTia.FlowBox FlowBox;
        public TextBox FlowTextBox;
        public string pageName;
        public DrawList errorCell;
        public DrawList errorFrame;
        public bool sliderError;
        public string errorSlider;
    }
}
