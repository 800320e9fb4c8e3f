/*
 * Shows a floating help panel beside the pointer, built from an array of mixed content. The
 * constructor places the frame 10 units right of and below the mouse point at 280 by 180.
 * InitControls then builds a WPF StackPanel inside a Windows Forms ElementHost, which is wrapped
 * in a WindowsFormsHost added to the box's children. Strings become text, a Size item resizes the
 * frame, and Image items are shown at their source size. TooltipBox_Resize keeps the ElementHost
 * inside the margins whenever the box size changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;

namespace AlraVio
{
    public class TooltipBox : Box
    {
        private StackPanel
            basePanel,
            topPanel;
        private Button
            closeButton;
        private TextBlock
            titleText;
        private object[]
            tips;
        private ElementHost
            host = null;

        /// <summary>
        /// help must hold at least one item, because tips[0] is read. The array is kept by
        /// reference, so InitControls setting tips[0] to null also changes the caller's array.
        /// </summary>
        public TooltipBox(MathBox mb, Point mouse, object[] help) 
        {
            FrameLeft = mouse.X + 10;
            FrameTop = mouse.Y + 10;
            FrameWidth = 280;
            FrameHeight = 180;
            tips = help;

            InitControls();

            this.SizeChanged += TooltipBox_Resize;

            this.BringToFront();
            Refresh();

        }

        private void InitControls()
        {
            host = new ElementHost();
            host.Left = MarginLeft;
            host.Top = MathMarginTop;
            // Host size is the box's current size minus the margins, truncated to int.
            // TooltipBox_Resize repeats the same formula.
            host.Width = (int)this.Width - MarginLeft - MarginRight;
            host.Height = (int)this.Height - MathMarginTop - MathMarginBottom;
            WindowsFormsHost hostPlace = new WindowsFormsHost { Child = host };
            Children.Add(hostPlace);
            Canvas.SetLeft(hostPlace, MarginLeft);
            Canvas.SetTop(hostPlace, MathMarginTop);
            
            basePanel = new StackPanel();
            basePanel.Orientation = Orientation.Vertical;
            basePanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            basePanel.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            basePanel.Background = Dye.ToolbarBackColor;
            basePanel.MouseEnter += OnMouseEnter;
            host.Child = basePanel;

            topPanel = new StackPanel();
            topPanel.Orientation = Orientation.Horizontal;
            topPanel.Height = 16;
            topPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            topPanel.Background = System.Windows.Media.Brushes.LightGray;
            topPanel.MouseEnter += OnMouseEnter;
            basePanel.Children.Add(topPanel);

            closeButton = new Button();
            closeButton.Content = Tools.CloneImage(Images.Collection.ImageClose);
            closeButton.BorderThickness = new Thickness(0);
            closeButton.Click += CloseButton_Click;
            topPanel.Children.Add(closeButton);

            // A leading string becomes the bold title and is set to null, so the loop below skips
            // it. Any later string is shown as plain size-12 text.
            if (tips[0] is string)
            {
                titleText = new TextBlock();
                titleText.TextWrapping = TextWrapping.Wrap;
                titleText.Text = tips[0] as string;
                titleText.FontStyle = FontStyles.Normal;
                titleText.FontWeight = FontWeights.SemiBold;
                titleText.Margin = new Thickness(4,6,0,6);
                basePanel.Children.Add(titleText);
                tips[0] = null;
            }

            Size size = new Size();
            foreach (object item in tips)
            {
                if( item is string)
                {
                    TextBlock b = new TextBlock();
                    b.TextWrapping = System.Windows.TextWrapping.WrapWithOverflow;
                    b.FontSize = 12;
                    b.Text = item as string;
                    b.Margin = new System.Windows.Thickness(4, 6, 0, 6);
                    b.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                    basePanel.Children.Add(b);
                }
                // This test is not an else of the string test. A Size item sets the frame, e.g.
                // Size(320.6, 200) gives 320 by 200, and resizes the host at once because host
                // already exists. Items of any other type are ignored.
                if (item is Size)
                {
                    size = (Size)item;
                    FrameWidth = (int)size.Width;
                    FrameHeight = (int)size.Height;
                    TooltipBox_Resize(null, null);
                }
                else if (item is Image)
                {
                    Image im = item as Image;
                    // Shown at the natural size of its source, not scaled to the panel width.
                    im.Width = im.Source.Width;
                    im.Height = im.Source.Height;
                    im.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    basePanel.Children.Add(im); 
                }
            }

        }

        private void TooltipBox_Resize(object sender, EventArgs e)
        {
            if (host != null)
            {
                host.Width = (int)this.Width - MarginLeft - MarginRight;
                host.Height = (int)this.Height - MathMarginTop - MathMarginBottom;
            }
        }

        /// <summary>
        /// Wired to both panels; clears any Cursor set on the box once the pointer is over the
        /// help.
        /// </summary>
        void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Cursor = null;
        }

        void CloseButton_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
