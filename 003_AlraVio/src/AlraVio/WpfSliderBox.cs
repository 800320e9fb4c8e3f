/*
 * A vertical slider box on the worksheet feeds a value into a referenced math box and keeps a
 * matching SliderToolBox in the main window's toolbars. Dragging the thumb only marks the value as
 * changed. The mouse-up then runs the calculator command once, if auto-calc is on and a reference
 * is set, and copies the token's value into the toolbox. Two calls to SetSelection mark a
 * selection start and then its end with arrow images, holding auto-calc off in between. The static
 * ActualSliderBox tracks the active slider, and ValueChangedLock keeps range changes in
 * ResizeTrackRange from reaching the value-changed handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;
using EvbeTra;
using WPF.Controls;
using TelvoVio;

namespace Alravio
{
    /// <summary>
    /// Interaction logic for SliderWpf.xaml
    /// </summary>
    public partial class WpfSliderBox : Box
    {
        public SliderToolBox ToolBox;
        public Token token { get; set; }
        /// <summary>
        /// Shared by every slider box; SetActualBox sets it, and Box_ActualBoxChanged updates it
        /// when the active box changes.
        /// </summary>
        public static WpfSliderBox ActualSliderBox { get; set; }
        /// <summary>
        /// The name lives only in the toolbox text box, so it can be read or written only while
        /// ToolBox is set, that is, from construction until Dispose.
        /// </summary>
        public string sliderName { get => ToolBox.TBSliderName.Text; set => ToolBox.TBSliderName.Text = value; }
        TChar[] _referenceName;
        public TChar[] referenceName { get => _referenceName; }
        public bool IsAutoCalc
        {
            get => _IsAutoCalc; 
            // The null check lets this setter run after Dispose has cleared ToolBox; otherwise the
            // toolbar's auto-calc button mirrors the flag.
            set 
            {
                _IsAutoCalc = value;
                if (ToolBox != null) ToolBox.BtnAutocalc.IsChecked = value;
            } 
        }
        public MathBox referenceBox { get; set; } = null;
        /// <summary>
        /// Set when the thumb moves with auto-calc on and a reference box set, and cleared once the
        /// mouse-up has recalculated.
        /// </summary>
        bool IsValueChanged { get; set; } = false;
        bool _IsAutoCalc = true;
        bool disposed = false;
        /// <summary>
        /// Raised by ResizeTrackRange while it changes Minimum and Maximum, so that any value
        /// change those cause does not reach RedSlider_ValueChanged.
        /// </summary>
        bool ValueChangedLock { get; set; } = false;
        const Double BoxWidth = 48;
        const Double BoxHeight = 180;
        protected bool _IsSelStartActivated = false;
        /// <summary>
        /// Holds the auto-calc setting while a selection is open, so the second SetSelection call
        /// can restore it.
        /// </summary>
        protected bool saveAutocalc = true;
        System.Windows.Controls.Image StartImage = null;
        System.Windows.Controls.Image EndImage = null;

        public WpfSliderBox() : base()
        {
            // Must run first, because every later step touches RedSlider or other generated parts.
            InitializeComponent();

            boxType = BoxType.Slider;
            Worksheet.Children.Add(this);
            Background = Brushes.Transparent;
            Panel.SetZIndex(RedSlider, Panel.GetZIndex(this) + 1);
            minHeight = BoxWidth;
            FrameWidth = BoxWidth;
            FrameHeight = BoxHeight;

            ActualBoxChanged += Box_ActualBoxChanged;
            Dye.ToolbarBackgroundChanged += Dye_ToolbarBackgroundChanged;
            RedSlider.ValueChanged += RedSlider_ValueChanged;
            RedSlider.PreviewMouseUp += Slider_PreviewMouseUp;
            RedSlider.PreviewMouseDown += RedSlider_MouseDown;
            RedSlider.MouseMove += RedSlider_PreviewMouseMove;
            this.SizeChanged += WpfSliderBox_SizeChanged;

            // ToolBox has to exist before sliderName is assigned, since that property writes into
            // the toolbox's text box.
            ToolBox = new SliderToolBox(this);
            MainWindow.AddToolBar(ToolBox);
            sliderName = GetSliderName();
            this.ContextMenu = new SliderContextMenu(this);
        }

        private void RedSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Marks mouse moves over the slider as handled so they stop here and do not bubble on
            // to enclosing elements.
            e.Handled = true;
        }

        public override void Dispose()
        {
            // Makes Dispose safe to call more than once; the second call returns at once.
            if (disposed) return;
            base.Dispose();
            ActualBoxChanged -= Box_ActualBoxChanged;
            Dye.ToolbarBackgroundChanged -= Dye_ToolbarBackgroundChanged;
            RedSlider.ValueChanged -= RedSlider_ValueChanged;

            MainWindow.RemoveToolBar(ToolBox);
            ToolBox.Dispose();
            ToolBox = null;
            disposed = true;
        }

        public override void FreeBox()
        {
            // Clears the active-box reference if it points here, so no stale freed box stays
            // active, then drops the toolbar before the base class frees the box.
            if (ActualBox == this) ActualBox = null;
            MainWindow.HideToolBar(ToolBox);
            MainWindow.RemoveToolBar(ToolBox);
            base.FreeBox();
        }

        private void RedSlider_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Runs the box's own left-button logic first, then flags it handled and makes this box
            // and its toolbar active.
            Box_MouseLeftButtonDown(this, e);
            MouseLeftButtonDownHandled = true;
            SetActualBox();
            RedSlider.Focus();
        }

        public Point MouseUpPosition { get; set; }
        protected void Slider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Recalculation waits for the release, so a drag through many values triggers only one
            // calculator run.
            if (IsAutoCalc && referenceBox != null)
            {
                MainWindow.Self.CommandCalculator_Execute(new object(), null);
                IsValueChanged = false;
                if (token != null)
                {
                    ToolBox.TBValue.Text = token.Val.ToString();
                }
            }
            // Stored relative to RedSlider; SetSelection later uses its Y to place the range
            // arrows.
            MouseUpPosition = e.GetPosition(RedSlider);
        }

        private void RedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ValueChangedLock) return;
            RedSlider.select = false;
            RedSlider.aPos = RedSlider.Value;
            // While a selection start is pending, its marker must stay; any other value change
            // drops both markers.
            if (!IsSelStartActivated)
            {
                RemoveMarker();
            }
            if (Focusable) Focus();
            if (IsAutoCalc && referenceBox != null)
            {
                IsValueChanged = true;
            }
            RedSlider.select = false;
            if (ActualBox != this) SetActualBox();
        }

        private void WpfSliderBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            FrameWidth = BoxWidth;
            // Width is pinned back to BoxWidth on every resize, so only the height follows the
            // frame, less the vertical margins.
            RedSlider.Height = FrameHeight - Box.MarginsV;
        }

        private void Box_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            HasFocus = false;
            IsFocusFrameVisible = false;
            // Only a slider or null replaces ActualSliderBox, so choosing a math box keeps the
            // last slider as ActualSliderBox.
            if (sender is WpfSliderBox || sender == null) ActualSliderBox = sender as WpfSliderBox;
        }

        private void Dye_ToolbarBackgroundChanged(object sender, ToolbarChangeEventArgs e)
        {
            RedSlider.Background = e.ToolbarBrush;
        }

        public void RefreshTitle()
        {
            ToolBox.TBSliderName.Text = sliderName;
        }

        private void SetActualBox()
        {
            ActualBox = this;
            ActualSliderBox = this;

            IsFocusFrameVisible = true;
            MainWindow.ShowToolBar(ToolBox);
            Panel.SetZIndex(RedSlider, Panel.GetZIndex(this) + 1);
        }

        private string GetSliderName()
        {
            string name = "";
            Box tempBox = null;
            bool exists;
            // Tries S1, S2 and so on against every slider in the BoxList chain; with S1 and S2
            // taken it returns S3. If S1 to S254 are all taken, the loop ends and the last
            // candidate, S254, is returned.
            for (int i = 1; i < 255; i++)
            {
                name = "S" + i.ToString();
                tempBox = BoxList;
                exists = false;
                while (tempBox != null)
                {
                    if (tempBox.boxType == BoxType.Slider)
                    {
                        if ((tempBox as WpfSliderBox).sliderName == name)
                        {
                            exists = true;
                            break;
                        }
                    }
                    tempBox = tempBox.next;
                }
                if (!exists) return name;
            }
            return name;
        }
        public void SetReferenceOnClick()
        {
            TChar[] name = new TChar[64];
            // Requires an active math box; the reference is set only when its text grid reports a
            // selected name.
            if (MathBox.ActualMathBox.textGrid.GetSelectedName(ref name))
            {
                SetReferenceName(name, MathBox.ActualMathBox);
            }
        }

        public void SetReferenceName(TChar[] name, MathBox mb)
        {
            if (mb != null)
            {
                _referenceName = new TChar[name.Length + 1];
                _referenceName = name;
                // The first character carries the text grid of the box it came from, tying the
                // name to that grid.
                referenceName[0].textGrid = mb.textGrid;
                referenceBox = mb;
                ToolBox.TBSliderReference.Text = Tools.TxToUnicode(referenceName);
            }
        }

        public void WriteReferenceName()
        {
            if (referenceName != null)
            {
                string Word = Tools.TxToUnicode(referenceName);
            }
        }

        public void ClearReferenceBoxFrom(int i)
        {

        }

        public bool IsSelStartActivated
        {
            get => _IsSelStartActivated;
            set
            {
                _IsSelStartActivated = value;
                if (value) ToolBox.BtnRegion.Background = MediaDye.CheckedBtnBackground;
                else ToolBox.BtnRegion.ClearValue(Control.BackgroundProperty);
            }
        }

        /// <summary>
        /// The first call opens a selection at the current value and turns auto-calc off; the
        /// second closes it and puts auto-calc back.
        /// </summary>
        public void SetSelection()
        {
            if (!IsSelStartActivated)
            {
                IsSelStartActivated = true;
                RedSlider.selStart = RedSlider.Value;
                saveAutocalc = IsAutoCalc;
                IsAutoCalc = false;
                SetRangeMarker(MouseUpPosition.Y, ref StartImage);
            }
            else
            {
                IsSelStartActivated = false;
                // Orders the ends so selStart is never above selEnd: a start of 8 closed at value
                // 3 gives selStart 3 and selEnd 8.
                if (RedSlider.selStart > RedSlider.Value)
                {
                    RedSlider.selEnd = RedSlider.selStart;
                    RedSlider.selStart = RedSlider.Value;
                }
                else
                {
                    RedSlider.selEnd = RedSlider.Value;
                }
                RedSlider.select = true;
                IsAutoCalc = saveAutocalc;
                // After restoring auto-calc, recalculates at once if it is on, so results reflect
                // the finished selection.
                if (IsAutoCalc) Global.window.CommandCalculator_Execute(new object(), null);
                SetRangeMarker(MouseUpPosition.Y, ref EndImage);
            }
        }

        private void SetRangeMarker(double y, ref System.Windows.Controls.Image image)
        {
            // A marker already held in this slot is removed before its replacement is added, so
            // each slot shows at most one arrow.
            if (image != null)
            {
                this.Children.Remove(image);
                UpdateLayout();
            }
            image = new System.Windows.Controls.Image();
            image.Source = BitmapFrame.Create(new Uri(Tools.ResourcePath + "Arrow_Right12.png", UriKind.Absolute));
            Children.Add(image);
            Canvas.SetLeft(image, 4);
            // The slider-relative mouse Y is shifted up 6 and down by the box's top margin,
            // converting it to this box's coordinates; the arrow sits above the slider in Z order.
            Canvas.SetTop(image, y - 6 + MarginTop);
            Panel.SetZIndex(image, Panel.GetZIndex(RedSlider) + 1);
        }

        private void RemoveMarker()
        {
            // Both arrows are removed only when a start arrow exists; the end arrow is never
            // placed without one.
            if (StartImage != null)
            {
                this.Children.Remove(StartImage);
                this.Children.Remove(EndImage);
                StartImage = null;
                EndImage = null;
            }
        }
        double SliderMin
        {
            set 
            { 
                RedSlider.Minimum = value; 
            }
        }

        public void ResizeTrackRange(Token tk)
        {
            ValueChangedLock = true;
            RedSlider.Minimum = 0;
            // A list token maps each slider step to one item index: 33 items give Maximum 32 and a
            // tick spacing of 32 / 16 + 1 = 3. Any other token pins the range to 0.
            if ((tk.typeFlag & NumTypeFlagSet.List) != 0)
            {
                RedSlider.Maximum = tk.list.Count - 1;
                RedSlider.TickFrequency = RedSlider.Maximum / 16 + 1;
            }
            else
            {
                RedSlider.Maximum = 0;
            }
            ValueChangedLock = false;
        }

    }
}
