/* This code file relates to the "Alravio/RedLabelWindow.xaml" file.
 * 
 *  This file contains the dialog window for label properties. 
 */

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.ComponentModel;

namespace Alravio
{
    /// <summary>
    /// Class for a specialized ribbon button, which must be synchronized with the label box.
    /// </summary>
    public class SetLabelButton : RibbonButton
    {
        /// <summary>
        /// Set by RedLabelWindow's constructor. The reference click handler reads the box from the
        /// clicked button through this field, not from the window.
        /// </summary>
        public LabelBox labelBox = null;

        /// <summary>
        /// Gives the button a light gray border that turns gray on hover and silver when pressed,
        /// with light blue and sky blue backgrounds for those two states.
        /// </summary>
        public SetLabelButton() 
        {
            BorderBrush = System.Windows.Media.Brushes.LightGray;
            BorderThickness = new Thickness(1);

            PressedBorderBrush = System.Windows.Media.Brushes.Silver;
            MouseOverBorderBrush = System.Windows.Media.Brushes.Gray;

            MouseOverBackground = System.Windows.Media.Brushes.LightBlue;
            PressedBackground = System.Windows.Media.Brushes.SkyBlue;
        }
    }

    /// <summary>
    /// Interaction logic for RedLabelWindow.xaml
    /// </summary>
    public partial class RedLabelWindow : Window
    {
        public LabelBox labelBox;
        public const string WindowTitle = "Label Settings ";

        /// <summary>
        /// InitializeComponent must run first because it creates the named controls that the rest
        /// of the constructor uses. The constructor then stores the box, hands it to the reference
        /// button and mirrors its transparency in the checkbox. Each control then receives a
        /// tooltip title and description from ToolTips, plus a border.
        /// </summary>
        public RedLabelWindow(LabelBox lb)
        {
            InitializeComponent();
            Closing += new CancelEventHandler(RedLabelWindow_Closing);

            labelBox = lb;
            ButtonLabelReference.labelBox = lb;
            RibbonCheckboxLabelTransparent.IsChecked = lb.IsTransparent;

            RibbonCheckboxLabelTransparent.ToolTipTitle = ToolTips.LabelTransparentTitle;
            RibbonCheckboxLabelTransparent.ToolTipDescription = ToolTips.TransparentDescription;
            // If the ToolTip is not a RibbonToolTip, the "as" cast passes null to SetBorder.
            ToolTips.SetBorder(RibbonCheckboxLabelTransparent.ToolTip as RibbonToolTip);

            RibbonButtonLabelFrontSettings.ToolTipTitle = ToolTips.LabelFrontSettingsTitle;
            RibbonButtonLabelFrontSettings.ToolTipDescription = ToolTips.LabelFrontSettingsDescription;
            ToolTips.SetBorder(RibbonButtonLabelFrontSettings.ToolTip as RibbonToolTip);

            RibbonButtonLabelBackColor.ToolTipTitle = ToolTips.LabelBackColorTitle;
            RibbonButtonLabelBackColor.ToolTipDescription = ToolTips.LabelBackColorDescription;
            ToolTips.SetBorder(RibbonButtonLabelBackColor.ToolTip as RibbonToolTip);

            RibbonButtonLabelFrontColor.ToolTipTitle = ToolTips.LabelFrontColorTitle;
            RibbonButtonLabelFrontColor.ToolTipDescription = ToolTips.LabelFrontColorDescription;
            ToolTips.SetBorder(RibbonButtonLabelFrontColor.ToolTip as RibbonToolTip);

            TextBlockLabelTextToolTip.Title = ToolTips.LabelTextTitle;
            TextBlockLabelTextToolTip.Description = ToolTips.LabelTextDescription;
            ToolTips.SetBorder(TextBlockLabelTextToolTip);

            TextBlockLabelRotateAngleToolTip.Title = ToolTips.RotationAngleTitle;
            TextBlockLabelRotateAngleToolTip.Description = ToolTips.RotationAngleDescription;
            ToolTips.SetBorder(TextBlockLabelRotateAngleToolTip);

            ButtonLabelReference.ToolTipTitle = ToolTips.LabelReferenceTitle;
            ButtonLabelReference.ToolTipDescription = ToolTips.LabelReferenceDescription;
            ToolTips.SetBorder(ButtonLabelReference.ToolTip as RibbonToolTip);
        }

        /// <summary>
        /// Clears MainWindow.LabelSettingWindow so it no longer refers to this window once it
        /// closes.
        /// </summary>
        void RedLabelWindow_Closing(object sender, CancelEventArgs e)
        {
            MainWindow.LabelSettingWindow = null;
        }

        /// <summary>
        /// Closing the window here also raises Closing, so the reference above gets cleared on this
        /// path too.
        /// </summary>
        private void RibbonButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// After LabelTools has set the reference, the title is rebuilt from the constant and the
        /// box's referenceText. For example, "Label Settings " plus "A1" gives "Label Settings A1";
        /// the trailing space in the constant provides the gap.
        /// </summary>
        private void RibbonButtonLabelReference_Click(object sender, RoutedEventArgs e)
        {
            LabelTools.LabelReference((sender as SetLabelButton).labelBox);
            Title = WindowTitle + (sender as SetLabelButton).labelBox.referenceText;
        }

        private void RibbonCheckboxLabelTransparent_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an unset (null) checkbox counts as not transparent.
            labelBox.IsTransparent = RibbonCheckboxLabelTransparent.IsChecked == true ? true : false;
        }

        private void RibbonButtonLabelFrontSettings_Click(object sender, RoutedEventArgs e)
        {
            LabelTools.FontSetting(labelBox);
        }

        private void RibbonButtonLabelBackColor_Click(object sender, RoutedEventArgs e)
        {
            LabelTools.SetBackground(labelBox);
        }

        private void RibbonButtonLabelFrontColor_Click(object sender, RoutedEventArgs e)
        {
            LabelTools.SetFontColor(labelBox);
        }

        /// <summary>
        /// The rotation angle is applied when the text box loses focus or when Return is pressed,
        /// and both paths call the same LabelTools method. If the sender is not a TextBox, the cast
        /// passes null.
        /// </summary>
        private void RibbonTextBoxLabelRotateAngle_LostFocus(object sender, RoutedEventArgs e)
        {
            LabelTools.SetRotationAngle(labelBox, sender as TextBox);
        }

        private void RibbonTextBoxLabelRotateAngle_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                LabelTools.SetRotationAngle(labelBox, sender as TextBox);
            }
        }

        /// <summary>
        /// On Return, the text from TextBoxLabelText, not from the sender, becomes both the box's
        /// Text and its referenceText, and infoText is set. The label is then refreshed so the
        /// change shows. The LostFocus handler below does the same steps, so the two must be kept
        /// in step.
        /// </summary>
        private void RibbonTextBoxLabelReference_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                labelBox.infoText = true;  // Is related to the clipboard target
                labelBox.Text = TextBoxLabelText.Text;
                labelBox.referenceText = TextBoxLabelText.Text;
                labelBox.label.Refresh();
            }
        }

        /// <summary>
        /// Applies the same update as the Return-key handler, so text that was typed is also kept
        /// when focus moves away.
        /// </summary>
        private void RibbonTextBoxLabelReference_LostFocus(object sender, RoutedEventArgs e)
        {
            labelBox.infoText = true;  // Is related to the clipboard target
            labelBox.Text = TextBoxLabelText.Text;
            labelBox.referenceText = TextBoxLabelText.Text;
            labelBox.label.Refresh();
        }

        private void RibbonTextBoxLabelReference_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
