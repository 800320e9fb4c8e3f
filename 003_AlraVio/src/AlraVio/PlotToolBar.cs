/*
 * Builds the locked WPF toolbar shown above a PlotBox, whose buttons act directly on that box.
 * They close it, hide the toolbar, send the box to back, set the background colour, print, switch
 * between 2D and 3D, take a reference from the active MathBox, and choose contour or surface mode.
 * Show and Hide switch the toolbar's visibility and then make the PlotBox recompute its size,
 * because the toolbar's height changes the space left for the page. Clicking a non-focusable
 * button leaves keyboard focus where it was, and Show and Hide move focus back to the plot box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Controls = System.Windows.Controls;
using Drawing = System.Windows.Media;
using Microsoft.Win32;
using System.Printing;

namespace Alravio
{
    public class PlotToolBar : WPF.Controls.ToolBar
    {
        PlotBox plotBox;
        MainWindow mw = Global.window;
        Controls.ToolBarTray tray = new Controls.ToolBarTray();
        Button buttonClose = new Button();
        Button buttonSendToBack = new Button();
        public Controls.Separator seperator1 = new Controls.Separator();
        Button buttonHide = new Button();
        Button buttonBackground = new Button();
        Button buttonPrint = new Button();
        public Controls.Primitives.ToggleButton button2D = new Controls.Primitives.ToggleButton();
        public Controls.Primitives.ToggleButton button3D = new Controls.Primitives.ToggleButton();
        Button buttonReference = new Button();
        Button buttonConture = new Button();
        Button buttonSureface = new Button();
        /// <summary>
        /// Every handler acts on pb, so it is stored before any button is wired.
        /// </summary>
        public PlotToolBar(PlotBox pb)
        {
            this.Focusable = false;
            plotBox = pb;
            // Locked, so the user cannot drag the toolbar out of its tray.
            ToolBarTray.SetIsLocked(this, true);
            Background = new System.Windows.Media.SolidColorBrush(Drawing.Colors.Transparent);
            IsOverflowButtonVisible = Visibility.Visible;
            this.MouseEnter += new System.Windows.Input.MouseEventHandler(PlotToolBar_MouseEnter);
            //Close
            buttonClose.Content = Tools.CloneImage(Global.window.ImageClose);
            // The icons come from the main window's images through Tools.CloneImage, as one WPF
            // element can be the content of only one parent.
            buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
            buttonClose.Click += new RoutedEventHandler(ButtonClose_Click);
            // Not focusable, so clicking it does not take keyboard focus from the plot box; the
            // later 2D, 3D, reference, contour and surface buttons keep the default and can take
            // focus.
            buttonClose.Focusable = false;
            Items.Add(buttonClose);
            //Hide toolbar
            buttonHide.Content = Tools.CloneImage(Global.window.ImageHide16);
            buttonHide.ToolTip = ToolTips.BoxHideToolbarToolTip;
            buttonHide.Click += new RoutedEventHandler(ButtonHide_Click);
            buttonHide.Focusable = false;
            Items.Add(buttonHide);
            //SendToBack
            buttonSendToBack.Content = Tools.CloneImage(Global.window.ImageSendToBack);
            buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
            buttonSendToBack.Click += new RoutedEventHandler(ButtonSendToBack_Click);
            buttonSendToBack.Focusable = false;
            Items.Add(buttonSendToBack);
            // Background
            buttonBackground.Content = Tools.CloneImage(Global.window.ImageBackgroundRGB);
            buttonBackground.Click += new RoutedEventHandler(ButtonBackground_Click);
            buttonBackground.Focusable = false;
            Items.Add(buttonBackground);
            // 印刷
            buttonPrint.Content = Tools.CloneImage(Global.window.ImagePrinter16);
            buttonPrint.Click += new RoutedEventHandler(ButtonPrint_Click);
            buttonPrint.Focusable = false;
            Items.Add(buttonPrint);
            // 2D
            button2D.Content = "2D";
            // 2D and 3D are toggle buttons, so each click flips that button's own checked state
            // independently of the other.
            button2D.Click += new RoutedEventHandler(Button2D_Click);
            Items.Add(button2D);
            // 3D
            button3D.Content = "3D";
            button3D.Click += new RoutedEventHandler(Button3D_Click);
            Items.Add(button3D);
            // 参照
            buttonReference.Content = Tools.CloneImage(Global.window.ImageReference);
            buttonReference.ToolTip = ToolTips.ChartReferenceToolTip;
            buttonReference.Click += new RoutedEventHandler(buttonReference_Click);
            Items.Add(buttonReference);
            // コンター図
            buttonConture.Content = "Con";
            buttonConture.ToolTip = ToolTips.ChartReferenceToolTip;
            buttonConture.Click += new RoutedEventHandler(ButtonConture_Click);
            Items.Add(buttonConture);
            // サーフェイス図
            buttonSureface.Content = "SF";
            buttonSureface.ToolTip = ToolTips.ChartReferenceToolTip;
            buttonSureface.Click += new RoutedEventHandler(ButtonSureface_Click);
            Items.Add(buttonSureface);
        }
        /// <summary>
        /// Surface and contour are exclusive: each of the two buttons sets its own flag and clears
        /// the other.
        /// </summary>
        void ButtonSureface_Click(object sender, RoutedEventArgs e)
        {
            plotBox.IsSureface = true;
            plotBox.IsConture = false;
        }
        void ButtonConture_Click(object sender, RoutedEventArgs e)
        {
            plotBox.IsSureface = false;
            plotBox.IsConture = true;
        }
        /// <summary>
        /// Same selection copy as LabelTools.LabelReference, but it also remembers the source
        /// MathBox and uses the name as the plot title instead of as label text.
        /// </summary>
        void buttonReference_Click(object sender, RoutedEventArgs e)
        {
            MathBox mb = MathBox.ActualMathBox;
            if (mb != null)
            {
                TChar[] txc = new TChar[64];
                if (mb.textGrid.GetSelectedName(ref txc))
                {
                    txc.CopyTo(plotBox.referenceText, 0);
                    plotBox.referenceBox = mb;
                    plotBox.SetTitle(Tools.TxToUnicode(txc));
                }
            }
        }
        /// <summary>
        /// Switching to 3D clears both the surface and contour flags, while Button2D_Click changes
        /// only the layer and leaves those flags as they are.
        /// </summary>
        void Button3D_Click(object sender, RoutedEventArgs e)
        {
            plotBox.plotLayer = PlotLayer.View3D;
            plotBox.IsSureface = false;
            plotBox.IsConture = false;
        }
        void Button2D_Click(object sender, RoutedEventArgs e)
        {
            plotBox.plotLayer = PlotLayer.Page;
        }
        /// <summary>
        /// Prints the PlotBox's page visual as it is laid out, after the user confirms the print
        /// dialog; ShowDialog returns a nullable bool, hence the comparison with true.
        /// </summary>
        void ButtonPrint_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                printDialog.PrintVisual(plotBox.page, "My First Print Job");
            }
        }
        /// <summary>
        /// The WinForms colour is converted with FromRgb, which drops its alpha, so the background
        /// is always opaque.
        /// </summary>
        void ButtonBackground_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Drawing.Color c = cd.Color;
                plotBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(c.R, c.G, c.B));
            }
        }
        /// <summary>
        /// Forces the arrow cursor on the toolbar whenever the pointer enters it.
        /// </summary>
        void PlotToolBar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Cursor = System.Windows.Input.Cursors.Arrow;
        }
        void ButtonSendToBack_Click(object sender, RoutedEventArgs e)
        {
            plotBox.SendToBack();
        }
        void ButtonHide_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.HideBoxToolBar(plotBox);
        }
        /// <summary>
        /// Closing goes through the box's FreeBox; the toolbar keeps no state of its own to
        /// release.
        /// </summary>
        void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            plotBox.FreeBox();
        }
        public void Show()
        {
            this.Visibility = Visibility.Visible;
            plotBox.PlotBox_SizeChanged(null, null); // PlotToolBarを表示させた場合はpage.ActualHeightの再取得が必要(mw.AlvaDex3.Height - mw.RibbonWin.ActualHeight - bt.ActualHeight)
            // CanFocus is checked first, so Focus is only requested from a box that can take it.
            if (plotBox.CanFocus)
            {
                plotBox.Focus(); //ToolBarのボタンからフォーカスを移す
            }
        }
        public void Hide()
        {
            // Collapsed, unlike Hidden, gives the toolbar's height back to the layout, which is
            // why the size handler is called right after.
            this.Visibility = Visibility.Collapsed;
            plotBox.PlotBox_SizeChanged(null, null); // PlotToolBarを非表示にした場合はpage.ActualHeightの再取得が必要(mw.AlvaDex3.Height - mw.RibbonWin.ActualHeight)
            if (plotBox.CanFocus)
            {
                plotBox.Focus(); //ToolBarのボタンからフォーカスを移す
            }
        }
    }
}
