/*
 * Provides two controls for the microphone box: a WinForms context menu, and a WPF toolbar hosted
 * through ElementHost. Both offer send-to-back, which calls Box.SendToBack on the owning box.
 * ShowToolbar and HideToolbar add and remove a strip of Box.toolBoxHeight above the box's content.
 * They change the frame height, frame top and minimum height by the same amount, so calls must
 * alternate to keep the box's geometry consistent.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows;
using WPF.Controls;
using System.Drawing;
using System.Windows.Forms.Integration;
using System.Speech.Recognition;
using System;
using EvbeTra;

namespace Alravio {

  /// <summary>
  /// Owns its ContextMenuStrip and both menu items; Dispose releases all three.
  /// </summary>
  public sealed class MicrophonePopupMenu : IDisposable {
    MicrophoneBox       microBox = null ;
    System.Windows.Forms.ContextMenuStrip          menu = null;
    System.Windows.Forms.ToolStripMenuItem menuItemSendToBack = new System.Windows.Forms.ToolStripMenuItem("Send to back");
    System.Windows.Forms.ToolStripMenuItem menuItemClose = new System.Windows.Forms.ToolStripMenuItem("Close image box");
    public MicrophonePopupMenu(MicrophoneBox mb) {
      microBox = mb;
      menu = new System.Windows.Forms.ContextMenuStrip();
      menuItemSendToBack.Click += menuItemSendToBack_Click;
      menuItemClose.Click += menuItemClose_Click;
      menu.Items.Add(menuItemSendToBack);
      menu.Items.Add(menuItemClose);
    }

    void menuItemSendToBack_Click(object sender, EventArgs e) { Box.SendToBack(microBox); }
    void menuItemClose_Click(object sender, EventArgs e) { }

    /// <summary>
    /// The location is in the control's client coordinates, as ContextMenuStrip.Show expects.
    /// </summary>
    public void Show(System.Windows.Forms.Control control, System.Drawing.Point location) { menu.Show(control, location); }
    public void Dispose() {
      menu.Dispose();
      menuItemSendToBack.Dispose();
      menuItemClose.Dispose();
    }

  } // class
      /// <summary>
      /// A WPF ToolBar inside a ToolBarTray, placed in a WinForms ElementHost so that it can sit at
      /// a pixel position and size inside the box.
      /// </summary>
      public class MicrophoneToolBar : ElementHost
      {
        MicrophoneBox microBox;
        private WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
        ToolBarTray tray = new ToolBarTray();

        System.Windows.Controls.Button buttonClose = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonSendToBack = new System.Windows.Controls.Button();
        System.Windows.Controls.Button buttonHide = new System.Windows.Controls.Button();
        System.Windows.Controls.Separator sep1 = new System.Windows.Controls.Separator();
        public System.Windows.Controls.TextBox textBoxName = new System.Windows.Controls.TextBox();

        public MicrophoneToolBar(MicrophoneBox mb)
        {
          microBox = mb;
          // Sits 2 pixels inside the left margin and 2 pixels below MathMarginTop; it is sized to
          // the box width minus both margins and is one toolbar height tall.
          Location = new System.Drawing.Point(Box.MarginLeft + 2, Box.MathMarginTop + 2);
          Size = new System.Drawing.Size((int)mb.Width - Box.MarginRight - Box.MarginLeft, Box.toolBoxHeight);
          
          tray.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
          // Cloned so that this tray gets its own brush instance instead of sharing
          // Dye.BlueGradientColorBrush.
          tray.Background = Dye.BlueGradientColorBrush.Clone();
          toolBar.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
          toolBar.MouseEnter += new System.Windows.Input.MouseEventHandler(toolBar_MouseEnter);

          Child = tray;
          tray.ToolBars.Add(toolBar);
          // A locked tray keeps its toolbar from being dragged to another position inside the
          // tray.
          tray.IsLocked = true;

          // Each button gets its own image from Tools.CloneImage, because a WPF element can have
          // only one parent and so cannot appear in several buttons.
          buttonClose.Content = Tools.CloneImage(Images.Collection.ImageClose);
          buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
          buttonClose.Click += new System.Windows.RoutedEventHandler(buttonClose_Click);

          buttonSendToBack.Content = Tools.CloneImage(Images.Collection.ImageSendToBack);
          buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
          buttonSendToBack.Click += new System.Windows.RoutedEventHandler(buttonSendToBack_Click);

          buttonHide.Content = Tools.CloneImage(Global.window.ImageHide16);
          buttonHide.ToolTip = ToolTips.BoxHideToolbarToolTip;
          buttonHide.Click += new System.Windows.RoutedEventHandler(buttonHide_Click);


          // The order of adding sets the left-to-right order: close, hide, send to back, a
          // separator, then the name text box.
          toolBar.Items.Add(buttonClose);
          toolBar.Items.Add(buttonHide);
          toolBar.Items.Add(buttonSendToBack);
          toolBar.Items.Add(sep1);
          toolBar.Items.Add(textBoxName);
        }

        private void buttonHide_Click(object sender, System.Windows.RoutedEventArgs e) {
          HideToolbar();
        }

        private void toolBar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
          // Resets the pointer to the default arrow when it enters the toolbar.
          Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void buttonSendToBack_Click(object sender, System.Windows.RoutedEventArgs e) {
          Box.SendToBack(microBox);
        }

        /// <summary>
        /// Recomputes the host width from the current box width; this must be called whenever the
        /// box is resized, because nothing here does it automatically.
        /// </summary>
        public void Resize() {
          Width = (int)microBox.Width - Box.MarginLeft - Box.MarginRight;
        }

        private void buttonClose_Click(object sender, System.Windows.RoutedEventArgs e) {
         }

        public void ShowToolbar() {
          // The box grows upward: with top 100, height 48 and toolbar height T, it becomes top
          // 100−T and height 48+T, so the content below stays where it was and the minimum height
          // now includes the toolbar.
          microBox.FrameHeight += Box.toolBoxHeight;
          microBox.FrameTop -= Box.toolBoxHeight;
          microBox.minHeight = MicrophoneBox.minBoxHeight + Box.toolBoxHeight;
          Show();
        }

        public void HideToolbar() {
          // Exactly reverses ShowToolbar and redraws the box; calling it without a prior
          // ShowToolbar would shrink the box below its shown size.
          microBox.FrameHeight -= Box.toolBoxHeight;
          microBox.FrameTop += Box.toolBoxHeight;
          microBox.minHeight = MicrophoneBox.minBoxHeight;
          Hide();
          microBox.Refresh();
        }
    }
}
