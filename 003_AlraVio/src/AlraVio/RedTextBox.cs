using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Alravio
{
    /// <summary>
    /// A rich text box on the worksheet: a Box holding one MathTextBox (edit) inset by the box
    /// margins, with an EditToolBox that is shown while the text has the focus. Not the toolbar
    /// text field WPF.Controls.RedTextBox.
    /// </summary>
    public class RedTextBox : Box
    {
        public MathTextBox edit { get; set; }

        public EditToolBox ToolBox { get; set; }

        /// <summary>
        /// The text box whose text was focused last; cleared when another box becomes the actual
        /// box or this box is freed. The edit commands of the main window work on it.
        /// </summary>
        public static RedTextBox ActiveTextBox { get; set; }

        /// <summary>
        /// True when the text holds no character above space, so a box with only blanks or line
        /// breaks counts as empty and is not saved.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                string text = new TextRange(edit.Document.ContentStart, edit.Document.ContentEnd).Text;
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] > ' ') return false;
                }
                return true;
            }
        }

        bool disposed = false;

        /// <summary>
        /// A text box on the worksheet at x, y with the default frame of 200 by 160.
        /// </summary>
        public RedTextBox(int x, int y) : this(x, y, Box.Worksheet)
        {
            FrameWidth = 200;
            FrameHeight = 160;
        }

        /// <summary>
        /// A text box inside parent at x, y (parent coordinates). The caller sets the frame size
        /// and calls AddBox.
        /// </summary>
        public RedTextBox(double x, double y, Box parent) : base(parent)
        {
            boxType = BoxType.Edit;
            FrameLeft = x;
            FrameTop = y;
            Background = Brushes.Transparent;

            edit = new MathTextBox();
            // Store saves the colour of this brush, so it must be a SolidColorBrush.
            edit.Background = new SolidColorBrush(Colors.White);
            edit.AcceptsTab = true;
            Children.Add(edit);
            Canvas.SetLeft(edit, MarginLeft);
            Canvas.SetTop(edit, MarginTop);
            // Box gives the focus back to ChildBox after a move or resize.
            ChildBox = edit;

            edit.GotFocus += Edit_GotFocus;
            edit.LostFocus += Edit_LostFocus;
            SizeChanged += RedTextBox_SizeChanged;
            ActualBoxChanged += RedTextBox_ActualBoxChanged;

            ToolBox = new EditToolBox(this);
            MainWindow.AddToolBar(ToolBox);
        }

        public override void Dispose()
        {
            // Repeated calls do nothing, since ToolBox is already null after the first.
            if (disposed) return;
            base.Dispose();
            edit.GotFocus -= Edit_GotFocus;
            edit.LostFocus -= Edit_LostFocus;
            SizeChanged -= RedTextBox_SizeChanged;
            ActualBoxChanged -= RedTextBox_ActualBoxChanged;
            MainWindow.RemoveToolBar(ToolBox);
            ToolBox.Dispose();
            ToolBox = null;
            disposed = true;
        }

        public override void FreeBox()
        {
            // The static references are cleared so that they do not point at a freed box.
            if (ActiveTextBox == this) ActiveTextBox = null;
            if (ActualBox == this) ActualBox = null;
            MainWindow.HideToolBar(ToolBox);
            base.FreeBox();
        }

        public override void SetAnchor(bool b)
        {
            base.SetAnchor(b);
            ToolBox.IsAnchored = b;
        }

        private void Edit_GotFocus(object sender, RoutedEventArgs e)
        {
            ActiveTextBox = this;
            ActualBox = this;
            HasFocus = true;
            IsFocusFrameVisible = true;
            MainWindow.ShowToolBar(ToolBox);
            // Cut, copy and paste now work on this text, so their states are checked again.
            CommandManager.InvalidateRequerySuggested();
        }

        private void Edit_LostFocus(object sender, RoutedEventArgs e)
        {
            HasFocus = false;
            IsFocusFrameVisible = false;
        }

        /// <summary>
        /// The text fills the frame inside the margins; a frame smaller than the margins leaves it
        /// at size 0.
        /// </summary>
        private void RedTextBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            edit.Width = Math.Max(0, FrameWidth - MarginsH);
            edit.Height = Math.Max(0, FrameHeight - MarginsV);
        }

        private void RedTextBox_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            if (sender != this && ActiveTextBox == this)
            {
                ActiveTextBox = null;
            }
        }
    }
}
