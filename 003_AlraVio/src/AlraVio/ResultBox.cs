/*
 * Turns a MathBox into a result box that tracks which result box is active. The constructor sets
 * the result box type, builds its text grid and takes its frame size from the result box
 * rectangle. It enables resizing and makes the background transparent. The focus and mouse
 * handlers keep Global.actualResultBox pointing at this box while it has focus or was last
 * clicked, and clear it when focus leaves.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Alravio
{

    public class ResultBox : MathBox
    {
        public MathBox mathBox;
        public ResultTableBox TableBox { get; set; } = null;
        /// <summary>
        /// True exactly when formUndock holds a window reference.
        /// </summary>
        public bool IsUndocked => formUndock != null;
        public MathBox referenceBox = null;
        public TChar[] referenceText = null;
        public string referenceString = "";
        public int referenceLen = 0;
        public Token tok = null;
        public FormUndock formUndock = null;
        public bool IsStatic = false;
        public int xOffset = 0;
        public int yOffset = 0;

        public int FixDigits { get { return _fixDigits; } set { _fixDigits = value; } }
        public int FloatDigits { get { return _floatDigits; } set { _floatDigits = value; } }

        public DisplayMode displayMode { get { return _displayMode; } set { _displayMode = value; } }
        private bool _talkResult = false;
        private bool _talkName = false;
        public bool talkEnabled = true;
        /// <summary>
        /// Reads true only when both the stored flag and talkEnabled are set. Setting it stores
        /// only the flag, so turning talkEnabled off mutes output without losing the stored choice.
        /// </summary>
        public bool talkResult
        {
            get
            {
                return _talkResult && talkEnabled;
            }
            set
            {
                _talkResult = value;
            }
        }
        /// <summary>
        /// Same combination as talkResult: the stored flag is kept, and talkEnabled gates what is
        /// read back.
        /// </summary>
        public bool talkName
        {
            get
            {
                return _talkName && talkEnabled;
            }
            set
            {
                _talkName = value;
            }
        }
        public string talkString = "";
        public List<int> tabList = new List<int> { };
        public ResultBox(int rows) : base()
        {
            boxType = Box.BoxType.Result;
            textGrid = new TextGrid(this);
            // FrameWidth and FrameHeight below are copied from this rectangle, so it must be
            // computed first.
            boxRect = GetBoxRect(BoxType.Result);
            FrameWidth = boxRect.Width;
            FrameHeight = boxRect.Height;
            resizeEnabled = true;
            this.Background = Brushes.Transparent;

            MouseUp += ResultBox_MouseUp;
            LostFocus += ResultBox_LostFocus;
            GotFocus += ResultBox_GotFocus;

            pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1);

            Refresh();
            BringToFront();
        }

        private void ResultBox_GotFocus(object sender, System.EventArgs e)
        {
            Global.actualResultBox = this;
        }

        private void ResultBox_LostFocus(object sender, System.EventArgs e)
        {
            IsFocusFrameVisible = false;
            // Focus leaving clears the active result box. MouseUp sets it again before it moves
            // keyboard focus to the canvas.
            Global.actualResultBox = null;
            Refresh();
        }

        private void ResultBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Global.actualResultBox = this;
            // The canvas is only focused when it accepts focus. The repaint runs either way.
            if (canvas.Focusable)
            {
                canvas.Focus();
            }
            Refresh();
        }

    }
}
