/*
 * Hosts one WPF Label inside a canvas box and keeps its text, font, colors, rotation and
 * transparency in step with a LabelToolBox, whose change methods are called from the property
 * setters. The constructor adds the box to its parent, creates the label and tool box, registers
 * the tool bar with MainWindow and fills the shared default font family from the first label
 * built. A left click makes this the current box, shows its tool bar and subscribes to
 * Box.ActualBoxChanged; that handler clears focus, updates the static ActualLabelBox and
 * unsubscribes itself. When the label's size changes, the frame is resized to the label plus
 * margins. Dispose unhooks the handlers, detaches the box from its parent canvas and removes the
 * tool bar.
 */
using AlraVio;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlraVio
{
    public class LabelBoxWpf : Box
    {
        public System.Windows.Controls.Label label { get; set; }

        public LabelToolBox ToolBox { get; set; }

        /// <summary>
        /// Shared by all label boxes; in this class it is set only by the ActualBoxChanged handler,
        /// either to this box or to null.
        /// </summary>
        public static LabelBoxWpf ActualLabelBox { get; set; }

        /// <summary>
        /// Empty until the first constructor runs, which copies the WPF label's default family
        /// here, so every later box starts with that family.
        /// </summary>
        public static string DefaultFontFamilyName = "";

        bool _IsTransparent = false;
        /// <summary>
        /// Turning transparency on leaves BackColorBrush as it is, so turning it off brings back
        /// the stored color. The setter needs a non-null ToolBox.
        /// </summary>
        public bool IsTransparent
        {
            get { return _IsTransparent; }
            set
            {
                _IsTransparent = value;
                ToolBox.TransparencyChanged(value);
                if (value)
                {
                    label.Background = System.Windows.Media.Brushes.Transparent;
                }
                else
                {
                    label.Background = BackColorBrush;
                }
            }
        }

        /// <summary>
        /// These are canvas positions of the label inside this box; the constructor starts them at
        /// MarginLeft and MarginTop.
        /// </summary>
        public double LabelLeft
        {
            get
            {
                return Canvas.GetLeft(label);
            }
            set
            {
                Canvas.SetLeft(label, value);
            }
        }
        public double LabelTop
        {
            get
            {
                return Canvas.GetTop(label);
            }
            set
            {
                Canvas.SetTop(label, value);
            }
        }

        /// <summary>
        /// These return the label's Width and Height properties, not its rendered size;
        /// Label_SizeChanged uses ActualWidth and ActualHeight instead.
        /// </summary>
        public double LabelWidth
        {
            get
            {
                return label.Width;
            }
        }
        public double LabelHeight
        {
            get
            {
                return label.Height;
            }
        }
        public TChar[] reference = new TChar[64];

        string _referenceText = "";
        /// <summary>
        /// Only a value that differs from the stored one clears IsInfoText and notifies the tool
        /// box; the label's content is not touched here.
        /// </summary>
        public string referenceText
        {
            get { return _referenceText; }
            set
            {
                if (_referenceText != value)
                {
                    _referenceText = value;
                    IsInfoText = false;
                    ToolBox.TextChanged(new LabelChangedEventArgs() { ReferenceText = value, IsInfoText = false });
                }
            }
        }

        string _Text = "";
        /// <summary>
        /// UpdateLayout makes the label measure the new content at once. IsNewSize is set even when
        /// the same text is assigned again.
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set
            {
                _Text = value;
                label.Content = value;
                label.UpdateLayout();
                IsNewSize = true;
            }
        }

        /// <summary>
        /// False when Content is null or is not a string.
        /// </summary>
        public bool IsText
        {
            get { return label.Content is string; }
        }

        public bool IsNewSize = true;

        public bool symbol = false;

        public bool IsInfoText = false;

        string _InfoText = "";
        /// <summary>
        /// Unlike referenceText, there is no equality check. IsInfoText stays true, since the Text
        /// setter does not reset it, until referenceText receives a different value.
        /// </summary>
        public string InfoText
        {
            get { return _InfoText; }
            set
            {
                _InfoText = value;
                IsInfoText = true;
                IsNewSize = true;
                Text = value;
                ToolBox.TextChanged(new LabelChangedEventArgs() { Text = value, IsInfoText = true });
            }
        }

        double _RotateAngle;
        /// <summary>
        /// RotateTransform takes degrees and turns the label around its render origin; each
        /// assignment replaces the whole transform.
        /// </summary>
        public double RotateAngle
        {
            get { return _RotateAngle; }
            set
            {
                _RotateAngle = value;
                label.RenderTransform = new RotateTransform(_RotateAngle);
                ToolBox.RotationChanged(new LabelChangedEventArgs() { Rotation = value });
            }
        }

        string _FontFamilyName;
        /// <summary>
        /// Without a ToolBox only the field is stored and the label's font is left unchanged.
        /// </summary>
        public string FontFamilyName
        {
            get { return _FontFamilyName; }
            set
            {
                _FontFamilyName = value;
                if (ToolBox != null)
                {
                    ToolBox.FontFamilyChanged(value);
                    label.FontFamily = new System.Windows.Media.FontFamily(value);
                }
            }
        }

        double _FontSize;
        /// <summary>
        /// The label always gets the size; the tool box is told only when one exists.
        /// </summary>
        public double FontSize
        {
            get { return _FontSize; }
            set
            {
                _FontSize = value;
                label.FontSize = value;
                if (ToolBox != null)
                {
                    ToolBox.FontSizeChanged(value);
                }
            }
        }

        public Brush ForeColorBrush
        {
            get
            {
                return label.Foreground;
            }
            set
            {
                label.Foreground = value;
            }
        }

        Brush _BackColorBrush;
        /// <summary>
        /// This setter writes label.Background even while IsTransparent is true, so the label then
        /// shows the color although the flag stays set.
        /// </summary>
        public Brush BackColorBrush
        {
            get { return _BackColorBrush; }
            set
            {
                label.Background = value;
                _BackColorBrush = value;
            }
        }

        /// <summary>
        /// ToolBox is created before FontFamilyName is assigned, so that setter reaches the label;
        /// the box itself is transparent while the label starts white.
        /// </summary>
        public LabelBoxWpf(Box parent)
        {
            boxType = BoxType.Label;
            parent.Children.Add(this);
            label = new Label();
            Children.Add(label);
            Canvas.SetLeft(label, MarginLeft);
            Canvas.SetTop(label, MarginTop);
            BackColorBrush = System.Windows.Media.Brushes.White;
            Background = System.Windows.Media.Brushes.Transparent;
            // The frame size comes from the label through Label_SizeChanged.
            resizeEnabled = false;
            ToolBox = new LabelToolBox(this);
            MainWindow.AddToolBar(ToolBox);
            if (DefaultFontFamilyName == "")
            {
                DefaultFontFamilyName = label.FontFamily.Source;
            }
            FontFamilyName = DefaultFontFamilyName;
            // The field is set directly and the tool box told by hand, so the label keeps its own
            // default size.
            _FontSize = label.FontSize;
            ToolBox.FontSizeChanged(_FontSize);
            MouseLeftButtonDown += LabelBoxWpf_MouseLeftButtonDown;
            label.SizeChanged += Label_SizeChanged;
            MouseUp += LabelBoxWpf_MouseUp;
            MouseRightButtonDown += LabelBoxWpf_MouseRightButtonDown;
        }

        /// <summary>
        /// Marking right clicks handled keeps them from bubbling to enclosing elements.
        /// </summary>
        private void LabelBoxWpf_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void LabelBoxWpf_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        bool disposed = false;

        /// <summary>
        /// The disposed flag makes a second call do nothing.
        /// </summary>
        public override void Dispose()
        {
            if (disposed) return;
            base.Dispose();
            Box.ActualBoxChanged -= LabelBoxWpf_ActualBoxChanged;
            MouseLeftButtonDown -= LabelBoxWpf_MouseLeftButtonDown;
            label.SizeChanged -= Label_SizeChanged;
            MouseUp -= LabelBoxWpf_MouseUp;
            if (Parent != null)
            {
                (Parent as Canvas).Children.Remove(this);
            }
            MainWindow.RemoveToolBar(ToolBox);
            ToolBox.Dispose();
            ToolBox = null;
            disposed = true;
        }

        /// <summary>
        /// Mirrors the anchor state onto the tool box and recolors it.
        /// </summary>
        public override void SetAnchor(bool b)
        {
            base.SetAnchor(b);
            ToolBox.IsAnchored = b;
            ToolBox.SetAnchorColor();
        }

        /// <summary>
        /// The base handler runs first; then this box becomes the current box and its tool bar is
        /// shown.
        /// </summary>
        void LabelBoxWpf_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            base.Box_MouseLeftButtonDown(this, e);
            Box.MouseLeftButtonDownHandled = true;
            Box.ActualBox = this;
            IsFocusFrameVisible = true;
            MainWindow.ShowToolBar(ToolBox);
            e.Handled = true;
            Box.ActualBoxChanged += LabelBoxWpf_ActualBoxChanged;
        }
        /// <summary>
        /// A change from another box leaves ActualLabelBox as it was, but this box still loses
        /// focus and its frame.
        /// </summary>
        private void LabelBoxWpf_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            HasFocus = false;
            IsFocusFrameVisible = false;
            if (sender == this || sender == null)
            {
                ActualLabelBox = sender as LabelBoxWpf;
            }
            Box.ActualBoxChanged -= LabelBoxWpf_ActualBoxChanged;
        }
        /// <summary>
        /// For example, a label 80 wide with MarginsH of 10 gives a frame 90 wide.
        /// </summary>
        private void Label_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            FrameWidth = label.ActualWidth + MarginsH;
            FrameHeight = label.ActualHeight + MarginsV;
        }
    }
}
