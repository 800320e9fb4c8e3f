using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RedColorPicker
{
    /// <summary>
    /// A colour panel: a palette of swatches, the colour it started from and a close button. A
    /// click on a swatch raises PickColorChanged with that colour. The program docks the panel
    /// beside the worksheet when a caller asks for it with Open.
    /// </summary>
    public class ColorPicker : Grid
    {
        public delegate void PickColorChangedEventHandler(object sender, ColorPickerEventArgs e);
        public delegate void ColorPickerClosedHandler(object sender, ColorPickerEventArgs e);
        public delegate void OpenColorPanelEventHandler(object sender, ColorPickerEventArgs e);

        public event PickColorChangedEventHandler PickColorChanged;
        public event ColorPickerClosedHandler Closed;
        public event ColorPickerClosedHandler Terminated;

        /// <summary>
        /// The program answers with the panel it docks, in ColorPickerEventArgs.Picker.
        /// </summary>
        public static event OpenColorPanelEventHandler OpenColorPanel;

        public Border Border { get; } = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = Brushes.White };
        public StackPanel ColorPanel { get; } = new StackPanel { Width = 184, Margin = new Thickness(4) };

        readonly TextBlock title = new TextBlock { FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center };
        readonly Rectangle preColor = new Rectangle { Height = 20, Stroke = Brushes.Gray, Margin = new Thickness(0, 4, 0, 4) };

        public ColorPicker()
        {
            Button close = new Button { Content = "×", Width = 20 };
            close.Click += (s, e) => Close();
            DockPanel header = new DockPanel();
            DockPanel.SetDock(close, Dock.Right);
            header.Children.Add(close);
            header.Children.Add(title);

            WrapPanel palette = new WrapPanel();
            foreach (Color c in Palette())
            {
                Button swatch = new Button { Width = 22, Height = 22, Margin = new Thickness(1), Background = new SolidColorBrush(c), ToolTip = c.ToString() };
                swatch.Click += (s, e) => Pick(c);
                palette.Children.Add(swatch);
            }

            ColorPanel.Children.Add(header);
            ColorPanel.Children.Add(preColor);
            ColorPanel.Children.Add(palette);
            Border.Child = ColorPanel;
            Children.Add(Border);
            Visibility = Visibility.Collapsed;
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        /// <summary>
        /// The colour being changed, shown above the palette.
        /// </summary>
        public Color PreColor
        {
            set { preColor.Fill = new SolidColorBrush(value); PickColor = value; }
        }

        public Color PickColor { get; private set; }

        /// <summary>
        /// Asks the program for its colour panel.
        /// </summary>
        public static ColorPicker Open()
        {
            ColorPickerEventArgs e = new ColorPickerEventArgs();
            OpenColorPanel?.Invoke(null, e);
            return e.Picker;
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Close()
        {
            Closed?.Invoke(this, new ColorPickerEventArgs { Picker = this, color = PickColor });
        }

        /// <summary>
        /// Ends the current use of the panel, so that its user detaches before another takes it over.
        /// </summary>
        public void Terminate()
        {
            Terminated?.Invoke(this, new ColorPickerEventArgs { Picker = this, color = PickColor });
        }

        void Pick(Color c)
        {
            PreColor = c;
            PickColorChanged?.Invoke(this, new ColorPickerEventArgs { Picker = this, color = c });
        }

        /// <summary>
        /// Twelve hues in four shades, then a row of greys from white to black.
        /// </summary>
        static Color[] Palette()
        {
            Color[] colors = new Color[56];
            double[] light = { 0.85, 0.65, 0.5, 0.3 };
            for (int row = 0; row < 4; row++)
                for (int h = 0; h < 12; h++)
                    colors[row * 12 + h] = FromHsl(h * 30, 1.0, light[row]);
            for (int g = 0; g < 8; g++)
            {
                byte v = (byte)(255 - g * 255 / 7);
                colors[48 + g] = Color.FromRgb(v, v, v);
            }
            return colors;
        }

        static Color FromHsl(double hue, double s, double l)
        {
            double c = (1 - Math.Abs(2 * l - 1)) * s;
            double x = c * (1 - Math.Abs(hue / 60 % 2 - 1));
            double m = l - c / 2;
            double r = 0, g = 0, b = 0;
            if (hue < 60) { r = c; g = x; }
            else if (hue < 120) { r = x; g = c; }
            else if (hue < 180) { g = c; b = x; }
            else if (hue < 240) { g = x; b = c; }
            else if (hue < 300) { r = x; b = c; }
            else { r = c; b = x; }
            return Color.FromRgb((byte)Math.Round((r + m) * 255), (byte)Math.Round((g + m) * 255), (byte)Math.Round((b + m) * 255));
        }
    }

    public class ColorPickerEventArgs : EventArgs
    {
        public Color color;
        public ColorPicker Picker { get; set; }
    }
}
