/*
 * A worksheet box that hosts a WinForms text box as the target for spoken numbers. The constructor
 * sets the box type, wires the focus, mouse and size handlers, places the frame, embeds the text
 * box and sizes it, and then hands this box and its text box to the static Microphone. From then
 * on, Microphone writes digits into textBox and replaces number on "Enter". Dispose shuts the
 * shared recognition engines down.
 */
using System;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Media;
using EvbeTra;
using System.Windows.Input;
using System.Windows.Controls;

namespace Alravio
{
    public class MicrophoneBox : Box
    {
        public MicrophonePopupMenu popupMenu;
        public const int minBoxHeight = 48;
        public const int minBoxWidth = 240;

        /// <summary>
        /// Places the box on Worksheet as its parent panel.
        /// </summary>
        public MicrophoneBox(double x, double y) : this(x, y, Worksheet) { }

        public String MicrophoneName = "Mic";

        public MathBox      referenceBox = null;
        public Token        token = null;
       	/// <summary>
       	/// Microphone replaces this object on each spoken "Enter" and then reads the value into it.
       	/// </summary>
       	public Number       number = new Number();
        public System.Windows.Forms.TextBox textBox;
       

        public MicrophoneBox(double x, double y, System.Windows.Controls.Panel parent) : base(parent)
        {
            boxType = BoxType.Microphone;
            GotFocus += MicrophoneBox_GotFocus;
            LostFocus += MicrophoneBox_LostFocus;
            MouseDown += MicrophoneBox_MouseDown;
           SizeChanged += MicrophoneBox_SizeChanged;

            FrameLeft = x;
            FrameTop = y;

            minHeight = minBoxHeight; minWidth = minBoxWidth;
            popupMenu = new MicrophonePopupMenu(this);


            textBox = new System.Windows.Forms.TextBox();
            textBox.Font = new System.Drawing.Font(textBox.Font.FontFamily, 22);
            // The WinForms text box shows in the WPF box through a host placed inside the margins.
            System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost { Child = textBox };
            Children.Add(host);
            Canvas.SetLeft(host, Box.MarginLeft);
            Canvas.SetTop(host, Box.MarginTop);
            // Sets the initial text box width once by calling the size handler directly, before
            // any SizeChanged event arrives.
            MicrophoneBox_SizeChanged(null, null);
            // Must come after textBox exists, because Microphone keeps a reference to it and
            // writes into it from recognition events.
            Microphone.InitMicrophone(this, textBox);
        }

        public override void Dispose()
        {
            // The base box is disposed first, then the speech engines are closed through the
            // disposed handler.
            base.Dispose();
            MicrophoneBox_Disposed(this, EventArgs.Empty);
        }

        private void MicrophoneBox_Disposed(object sender, EventArgs e)
        {
           Microphone.Close();
        }
        private void MicrophoneBox_SizeChanged(object sender, EventArgs e)
        {
            // The text box fills the frame width between the left and right margins, matching its
            // placement at MarginLeft.
            textBox.Width = (int)FrameWidth - Box.MarginLeft - Box.MarginRight;
        }

        private void MicrophoneBox_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
          // Takes focus only when the box is focusable; GotFocus then shows the focus frame.
          if (Focusable)
            Focus();
        }

        private void MicrophoneBox_LostFocus(object sender, System.EventArgs e)
        {
            HasFocus = false;
            IsFocusFrameVisible = false;
            Refresh();
        }

        private void MicrophoneBox_GotFocus(object sender, System.EventArgs e)
        {
            HasFocus = true;
            IsFocusFrameVisible = true;
            Refresh();
        }

    }
}
