using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Alravio
{
    /// <summary>
    /// A picture on the worksheet or anchored in another box: a Box holding one WPF Image
    /// (picture) inset by the box margins, with a context menu and an ImageToolBox. The picture
    /// fills the frame; IsOriginalSize and IsMaintainRatio fit the frame to the picture instead.
    /// </summary>
    public class ImageBox : Box
    {
        public Image picture { get; set; }

        public ImageToolBox ToolBar { get; set; }

        public static ImageBox ActualImageBox { get; set; }

        bool _IsOriginalSize = false;
        /// <summary>
        /// Setting true gives the frame the picture's own size plus the margins.
        /// </summary>
        public bool IsOriginalSize
        {
            get { return _IsOriginalSize; }
            set
            {
                _IsOriginalSize = value;
                if (value) SetNewSize();
            }
        }

        bool _IsMaintainRatio = false;
        /// <summary>
        /// Setting true keeps the frame width and sets the height to the picture's aspect ratio.
        /// </summary>
        public bool IsMaintainRatio
        {
            get { return _IsMaintainRatio; }
            set
            {
                _IsMaintainRatio = value;
                if (value) SetNewSize();
            }
        }

        bool _IsTransparent = false;
        /// <summary>
        /// Transparent shows the sheet around the picture; otherwise the margins are white.
        /// </summary>
        public bool IsTransparent
        {
            get { return _IsTransparent; }
            set
            {
                _IsTransparent = value;
                Background = value ? Brushes.Transparent : Brushes.White;
            }
        }

        bool disposed = false;

        /// <summary>
        /// The image must not have a parent yet. The tool bar visibility is taken for the callers'
        /// signature only: an image box always gets its tool bar, shown while it is the actual box.
        /// The caller sets position and frame and calls AddBox and SetNewSize.
        /// </summary>
        public ImageBox(Image image, Panel parent, ToolbarVisibility toolbarVisibility) : base(parent)
        {
            boxType = BoxType.Image;
            picture = image;
            picture.Stretch = Stretch.Fill;
            Children.Add(picture);
            Canvas.SetLeft(picture, MarginLeft);
            Canvas.SetTop(picture, MarginTop);
            IsTransparent = false;

            ToolBar = new ImageToolBox(this);
            MainWindow.AddToolBar(ToolBar);
            ContextMenu = new ImageContextMenu(this);

            MouseLeftButtonDown += ImageBox_MouseLeftButtonDown;
            SizeChanged += ImageBox_SizeChanged;
            ActualBoxChanged += ImageBox_ActualBoxChanged;
        }

        public override void Dispose()
        {
            // Repeated calls do nothing, since ToolBar is already null after the first.
            if (disposed) return;
            base.Dispose();
            MouseLeftButtonDown -= ImageBox_MouseLeftButtonDown;
            SizeChanged -= ImageBox_SizeChanged;
            ActualBoxChanged -= ImageBox_ActualBoxChanged;
            ActualBoxChanged -= AnchorTarget_ActualBoxChanged;
            MainWindow.RemoveToolBar(ToolBar);
            ToolBar = null;
            disposed = true;
        }

        public override void FreeBox()
        {
            // The static references are cleared so that they do not point at a freed box.
            if (ActualImageBox == this) ActualImageBox = null;
            if (ActualBox == this) ActualBox = null;
            MainWindow.HideToolBar(ToolBar);
            base.FreeBox();
        }

        /// <summary>
        /// Applies IsOriginalSize or IsMaintainRatio to the frame, then fits the picture into it.
        /// For example a 200 by 100 picture in a frame 116 wide gets a frame 66 high with
        /// IsMaintainRatio (margins 16).
        /// </summary>
        public void SetNewSize()
        {
            double width = picture.Source.Width;
            double height = picture.Source.Height;
            if (IsOriginalSize)
            {
                FrameWidth = width + MarginsH;
                FrameHeight = height + MarginsV;
            }
            else if (IsMaintainRatio && width > 0)
            {
                FrameHeight = (FrameWidth - MarginsH) * height / width + MarginsV;
            }
            FitPicture();
        }

        private void FitPicture()
        {
            picture.Width = Math.Max(0, FrameWidth - MarginsH);
            picture.Height = Math.Max(0, FrameHeight - MarginsV);
        }

        /// <summary>
        /// After loading, Store tells the box whether it sits in its parent box.
        /// </summary>
        public override void SetAnchor(bool b)
        {
            base.SetAnchor(b);
            ToolBar.IsAnchored = b;
        }

        /// <summary>
        /// An anchored image goes back to the worksheet at the same place. Otherwise the next box
        /// that becomes the actual box takes the image in, unless it is the worksheet, the image
        /// itself or one of the image's own children.
        /// </summary>
        public void SetAnchor()
        {
            if (ToolBar.IsAnchored)
            {
                Box b = Parent as Box;
                b.Children.Remove(this);
                // The parent offset is added back: an image at (20, 10) in a box at (100, 50)
                // lands on the worksheet at (120, 60).
                FrameLeft += b.FrameLeft;
                FrameTop += b.FrameTop;
                Worksheet.Children.Add(this);
                ToolBar.IsAnchored = false;
            }
            else
            {
                ActualBoxChanged -= AnchorTarget_ActualBoxChanged;
                ActualBoxChanged += AnchorTarget_ActualBoxChanged;
            }
        }

        private void AnchorTarget_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            // Only the first change after SetAnchor is taken.
            ActualBoxChanged -= AnchorTarget_ActualBoxChanged;
            Box b = sender as Box;
            if (b != null && b != Worksheet && b != this && !IsChild(b))
            {
                Box d = Parent as Box;
                d.Children.Remove(this);
                // Frame coordinates of a child are relative to its parent.
                FrameLeft -= b.FrameLeft;
                FrameTop -= b.FrameTop;
                b.Children.Add(this);
                ToolBar.IsAnchored = true;
            }
        }

        private void ImageBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ActualBox = this;
            ActualImageBox = this;
            IsFocusFrameVisible = true;
            MainWindow.ShowToolBar(ToolBar);
            // The click is not passed on to the box the image sits in.
            e.Handled = true;
        }

        /// <summary>
        /// A frame resized by the mouse keeps the picture filling it.
        /// </summary>
        private void ImageBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FitPicture();
        }

        private void ImageBox_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            if (sender != this)
            {
                HasFocus = false;
                IsFocusFrameVisible = false;
            }
            // ActualImageBox only follows image boxes or null.
            if (sender is ImageBox || sender == null) ActualImageBox = sender as ImageBox;
        }
    }
}
