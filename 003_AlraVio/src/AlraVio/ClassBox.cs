/*
 * Places a class box on a panel and pairs it with a toolbar that can anchor the box inside another
 * box, detach it onto the worksheet and switch its transparency. The box builds and registers its
 * toolbar when constructed, shows it on a left click, and records itself as the current class box
 * when the shared box-change event reports a class box or none. The toolbar keeps a reference back
 * to its box. To anchor, it waits for the next box selection through that same event, then moves
 * the box into the chosen parent, converting its position between the two coordinate spaces.
 */
using System;
using System.Collections.Generic;
using WPFPlus.Controls;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using WPF.Controls;




namespace AlraVio
{
    public class ClassBox : Box
    {
        #region Variableninitialisierung

        public string ModulName { get; set; }
        public int IdNumber { get; set; }
        #endregion

        #region Konstruktor
        /// <summary>
        /// The box adds itself to parent, so callers don't add it again; ToolBox is created here,
        /// before anything can set IsTransparent, whose setter calls into it.
        /// </summary>
        public ClassBox(double x, double y, Panel parent)
            : base() 
        {
            FrameLeft = x;
            FrameTop = y;

            boxType = Box.BoxType.Class;

            parent.Children.Add(this);

            this.Visibility = Visibility.Visible;

            this.Background = MediaDye.StartColorBrush;

            // Every box-change notification reaches this box, whichever box changed.
            ActualBoxChanged += ClassBox_ActualBoxChanged;

            ToolBox = new ClassToolBox(this);
            MainWindow.AddToolBar(ToolBox);
        }
        #endregion

        #region Methoden
        /// <summary>
        /// The base dispose runs first, then the id is taken out of the shared list.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DeleteId(IdNumber);
        }
        #endregion

        #region Modulnamenextension & Id

        /// <summary>
        /// Static, so every class box shares one list of ids.
        /// </summary>
        private static List<int> IdList = new List<int>();

        /// <summary>
        /// Liefert die Id für den Modulnamen.
        /// </summary>
        private int GetId()
        {
            int n = 1;
            return n;
        }

        /// <summary>
        /// löscht die aktuelle für einen Namen benutzte Id aus der Liste
        /// aller benutzten Namen.
        /// </summary>
        private void DeleteId(int i)
        {
            IdList.Remove(i);
        }

        /// <summary>
        /// Setzt den Wert für den Modulnamen. Der Name setzt sich aus dem 
        /// Buchstaben + der entsprechenden Id zusammen.
        /// </summary>
        public void SetModulName()
        {
            // With the id returned by GetId, 1, the name becomes "C1".
            IdNumber = GetId();
            ModulName = "C" + IdNumber.ToString();
        }


        #endregion 

        public static object ActualClassBox { get; set; }

        bool _IsTransparent = false;
        /// <summary>
        /// As on a label box: the toolbar button follows, and turning transparency off brings back
        /// the start colour.
        /// </summary>
        public bool IsTransparent
        {
            get { return _IsTransparent; }
            set
            {
                _IsTransparent = value;
                // The toolbar's button is updated first, so it shows the new state even when the
                // change came from code and not from a click.
                ToolBox.TransparencyChanged(value);
                Background = value ? Brushes.Transparent : MediaDye.StartColorBrush;
            }
        }

        private void ClassBox_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            HasFocus = false;
            IsFocusFrameVisible = false;

            // Any change clears this box's focus, but ActualClassBox only follows class boxes or a
            // cleared selection; picking another kind of box keeps the previous class box.
            if (sender is ClassBox || sender == null)
            {
                ActualClassBox = sender; 
            }
        }


        public ClassToolBox ToolBox { get; set; }

        #region Ereignisse überschreiben

        #region MouseLeftButtonDown
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Box_MouseLeftButtonDown(this, e);

            // Set after the shared handler so the base class can see that this override already
            // took the click.
            MouseLeftButtonDownHandled = true;

            SetActualBox();

        }

        private void SetActualBox()
        {
            Box.ActualBox = this;

            // Turned on after ActualBox is assigned, so that if the assignment raises the change
            // event, ClassBox_ActualBoxChanged clearing the frame cannot undo it.
            IsFocusFrameVisible = true;

            MainWindow.ShowToolBar(ToolBox);

        }
        #endregion
        #endregion

    }


    public partial class ClassToolBox : RedToolBarTray, IDisposable
    {
        #region Eigenschaften

        /// <summary>
        /// The class box this toolbar controls; the anchor, close and transparency buttons act on
        /// it.
        /// </summary>
        public ClassBox labelBox { get; set; }

        private bool _IsAnchored = false;

        #endregion

        #region Initialisierung
        public ClassToolBox()
            : base()
        {
            InitializeComponent();
        }

        public ClassToolBox(ClassBox lb) : this()
        {
            labelBox = lb;

            // A new toolbar starts anchored, which also paints the anchor button as checked.
            IsAnchored = true;

            Background = Brushes.Transparent;

            // Applies the tooltip for the current region right away, then again each time the main
            // window finishes changing region.
            MainWindow_ToolTipRegionChanged(new TelvoVio.ToolTipRegionChangedEventArgs() { Region = MainWindow.ToolTipRegion });
            MainWindow.ToolTipRegionChangeFinished += MainWindow_ToolTipRegionChanged;
           
        }

        #endregion

        #region Destruktor
        bool disposed = false;

        /// <summary>
        /// A repeated call returns at once.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;

            disposed = true;
        }

        #endregion

        #region MouseDown Click
        private void BtnHelp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Tools.HelpComponentHandler(sender, e.ChangedButton);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {

            labelBox.FreeBox();
            return;
        }
        #endregion

        public bool IsAnchored
        {
            get { return _IsAnchored; }
            set
            {
                _IsAnchored = value;

                if (value == true)
                {
                    BtnAnchor.Background = MediaDye.CheckedBtnBackground;
                }
                else
                {
                    BtnAnchor.Background = Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// Repaints the button from the stored flag without going through the setter.
        /// </summary>
        public void SetAnchorColor()
        {
            if (_IsAnchored == true)
            {
                BtnAnchor.Background = MediaDye.CheckedBtnBackground;
            }
            else
            {
                BtnAnchor.Background = Brushes.Transparent;
            }
        }

        private void BtnAnchor_Click(object sender, RoutedEventArgs e)
        {
            if (IsAnchored == true)
            {
                // Detaching needs the current parent to be a Box.
                Box b = labelBox.Parent as Box;
                b.Children.Remove(labelBox);
                // Adds the parent's offset to turn a parent-relative position into worksheet
                // coordinates: at 10,5 inside a parent at 100,50 the box lands at 110,55.
                labelBox.FrameLeft += b.FrameLeft;
                labelBox.FrameTop += b.FrameTop;
                Box.Worksheet.Children.Add(labelBox);
                BtnAnchor.Background = Brushes.Transparent;
                IsAnchored = false;
            }
            else
            {
                // Removing before adding keeps a second click from subscribing the handler twice;
                // the next box selection then completes the anchor.
                Box.ActualBoxChanged -= Box_ActualBoxChanged;
                Box.ActualBoxChanged += Box_ActualBoxChanged;
                StartFlash();
            }
        }

        private void Box_ActualBoxChanged(object sender, BoxChangeValueEventArgs e)
        {
            // No box, the worksheet and other labels are not valid anchor targets; picking one
            // drops the pending anchor without changing the label.
            if (sender != null && sender != Box.Worksheet && !(sender is LabelBoxWpf))
            {

                Box b = sender as Box;

                // Anchoring into itself or one of its own children would make a cycle, so both are
                // refused.
                if (labelBox.IsChild(b) == false && b != labelBox)
                {

                    (labelBox.Parent as Box).Children.Remove(labelBox);
                    // Reverses the detach arithmetic: 110,55 on the worksheet inside a target at
                    // 100,50 becomes 10,5.
                    labelBox.FrameLeft -= b.FrameLeft;
                    labelBox.FrameTop -= b.FrameTop;
                    b.Children.Add(labelBox);

                    IsAnchored = true;
                }
                else
                {
                    // The early return keeps the handler subscribed and the flash running, so the
                    // user can pick another target.
                    MainWindow.StatusText = "Circular reference";
                    System.Console.Beep();
                    return;
                }

                // Detached so the end of the flash no longer clears the button that now shows
                // anchored.
                FlashAnimation.Completed -= FlashAnimation_Completed;
                FlashAnimation.BeginAnimation(SolidColorBrush.ColorProperty ,null);
                BtnAnchor.Background = MediaDye.CheckedBtnBackground;
            }

            Box.ActualBoxChanged -= Box_ActualBoxChanged;
        }

        ColorAnimation FlashAnimation { get; set; }
        private void StartFlash()
        {

           // Subtracting only alpha gives the same light blue fully transparent, 0,183,215,248, so
           // the button fades in and out.
           Color colorOffset = Color.Subtract(MediaDye.CheckedBtnColor, Color.FromArgb(255, 0, 0, 0));

            FlashAnimation = new ColorAnimation(MediaDye.CheckedBtnColor, colorOffset
                                , new Duration(TimeSpan.FromMilliseconds(250)));


            // Each half cycle takes 250 ms and reverses; the whole flash stops after 10 seconds.
            FlashAnimation.RepeatBehavior = new RepeatBehavior(TimeSpan.FromSeconds(10));

            FlashAnimation.AutoReverse = true;
            FlashAnimation.Completed += FlashAnimation_Completed;
             // A fresh brush, so the animation runs on this button's own brush and not on a shared
             // MediaDye brush.
             BtnAnchor.Background = new SolidColorBrush();

            BtnAnchor.Background.BeginAnimation(SolidColorBrush.ColorProperty, FlashAnimation);
             
        }

        /// <summary>
        /// Runs when 10 seconds pass without a valid pick: the pending anchor is dropped and the
        /// button shown unanchored.
        /// </summary>
        private void FlashAnimation_Completed(object sender, EventArgs e)
        {
            BtnAnchor.Background = Brushes.Transparent;
            Box.ActualBoxChanged -= Box_ActualBoxChanged;
        }

        /// <summary>
        /// The box's setter calls back into TransparencyChanged, which keeps this button's checked
        /// state in step.
        /// </summary>
        private void BtnTransparent_Click(object sender, RoutedEventArgs e)
        {
            labelBox.IsTransparent = !labelBox.IsTransparent;
        }

        public void TransparencyChanged(bool transparency)
        {
               BtnTransparent.IsChecked = transparency;
        }

        #region Tooltipping
            /// <summary>
            /// Builds the anchor button's tooltip from the ToolTips texts for the region named in
            /// the event.
            /// </summary>
            private void MainWindow_ToolTipRegionChanged(TelvoVio.ToolTipRegionChangedEventArgs e)
            {
                if (e.Region == "German")
                {
                    BtnAnchor.ToolTip = new WPF.Controls.RedToolTip() { Title = ToolTips.AnchorTitle, Description = ToolTips.AnchorDescription};
                }
                else
                {
                    BtnAnchor.ToolTip = new WPF.Controls.RedToolTip() { Title = ToolTips.AnchorTitle, Description = ToolTips.AnchorDescription };
                }
            }
        #endregion
    }

}
