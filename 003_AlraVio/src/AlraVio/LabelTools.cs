/*
 * Holds the application-wide defaults for new labels, plus the dialog-driven actions that change
 * one LabelBox. Transparent reads and writes the application settings directly. ForeColor,
 * BackGround and DefaultFont are read from the settings once into static fields, and each setter
 * updates both the field and the setting. The colour actions share MainWindow.customLabelColors
 * between dialogs, and they store the chosen colour as the new default as well as applying it to
 * the label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Controls = System.Windows.Controls;
using Drawing = System.Windows.Media;
using Microsoft.Win32;
using System.Printing;
using System.Windows.Ink;
using System.Collections.Generic;
using Alravio.Properties;

namespace Alravio
{
    public static class LabelTools
    {
        public static bool Transparent
        {
            get
            {
                return global::Alravio.Properties.Settings.Default.LabelTransparent;
            }
            set
            {
                global::Alravio.Properties.Settings.Default.LabelTransparent = value;
            }
        }
        static System.Drawing.Color _ForeColor = global::Alravio.Properties.Settings.Default.LabelForeColor;
        public static System.Drawing.Color ForeColor
        {
            get
            {
                return _ForeColor;
            }
            set
            {
                _ForeColor = value;
                Settings.Default.LabelForeColor = value;
            }
        }
        static System.Drawing.Color _BackGround = global::Alravio.Properties.Settings.Default.LabelBackGround;
        public static System.Drawing.Color BackGround
        {
            get
            {
                return _BackGround;
            }
            set
            {
                _BackGround = value;
                Settings.Default.LabelBackGround = value;
            }
        }
        /// <summary>
        /// Last angle typed in; unlike the other defaults it is not written to the settings.
        /// </summary>
        public static double RotationAngle = 0;
        static System.Drawing.Font _DefaultFont = Alravio.Properties.Settings.Default.LabelFont;
        /// <summary>
        /// Returns a clone on each read, so a caller can change or dispose its font without
        /// touching the cached default.
        /// </summary>
        public static System.Drawing.Font DefaultFont
        {
            get
            {
                return (System.Drawing.Font)_DefaultFont.Clone();
            }
            set
            {
                _DefaultFont = value;
                Settings.Default.LabelFont = value;
            }
        }
        /// <summary>
        /// Copies the name selected in the active MathBox into the label and shows it in braces, so
        /// a selected name x gives the text {x}. With no active MathBox or no selection, the label
        /// is left unchanged.
        /// </summary>
        public static void LabelReference(LabelBox lb)
        {
            MathBox mb = MathBox.ActualMathBox;
            if (mb != null)
            {
                TChar[] txc = new TChar[64];
                if (mb.textGrid.GetSelectedName(ref txc))
                {
                    txc.CopyTo(lb.reference, 0);
                    lb.referenceText = Tools.TxToUnicode(lb.reference);
                    lb.Text = "{" + lb.referenceText + "}";
                    lb.Refresh();
                }
            }
        }
        public static void FontSetting(LabelBox lb)
        {
            System.Windows.Forms.FontDialog FontDialog1 = new System.Windows.Forms.FontDialog();
            FontDialog1.Font = lb.Font;
            if (FontDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Separate clones go to defaultFont and Font, so the two never share one Font
                // object.
                lb.defaultFont = (System.Drawing.Font)FontDialog1.Font.Clone();
                lb.Font = (System.Drawing.Font)FontDialog1.Font.Clone();
                lb.Refresh();
            }
        }
        public static void SetBackground(LabelBox lb)
        {
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            cd.AllowFullOpen = true;
            cd.ShowHelp = false;
            cd.FullOpen = false;
            cd.AnyColor = true;
            if (MainWindow.customLabelColors != null)
            {
                cd.CustomColors = MainWindow.customLabelColors;
            }
            cd.Color = lb.BackColor;
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The BackColor setter already clears transparency and IsTransparent is set false
                // as well; the colour and the non-transparent state then become the defaults for
                // new labels.
                lb.BackColor = cd.Color;
                lb.IsTransparent = false;
                lb.Refresh();
                BackGround = cd.Color;
                Transparent = false;
                // Keeps the custom colours picked in this dialog for the next label colour dialog.
                MainWindow.customLabelColors = cd.CustomColors;
            }
        }
        public static void SetFontColor(LabelBox lb)
        {
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            cd.AllowFullOpen = true;
            cd.ShowHelp = false;
            cd.FullOpen = false;
            cd.AnyColor = true;
            if (MainWindow.customLabelColors != null)
            {
                cd.CustomColors = MainWindow.customLabelColors;
            }
            cd.Color = lb.ForeColor;
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                lb.ForeColor = cd.Color;
                lb.Refresh();
                ForeColor = cd.Color;
                MainWindow.customLabelColors = cd.CustomColors;
            }
        }
        public static void SetRotationAngle(LabelBox lb, Controls.TextBox tb)
        {
            try
            {
                // Parses with ListTools.culture and truncates: 45.8 shows as 45 in the box and on
                // the label, while RotationAngle keeps 45.8. Text that does not parse lands in the
                // catch and leaves the box as typed.
                double value = Convert.ToDouble(tb.Text, ListTools.culture);
                tb.Text = ((int)value).ToString();
                lb.RotateAngle = (int)value;
                LabelTools.RotationAngle = value;
                lb.label.Refresh();
            }
            catch (Exception wr)
            {
                System.Windows.Forms.MessageBox.Show(wr.Message, "Invalid rotate angle");
            }
        }
    }
}
