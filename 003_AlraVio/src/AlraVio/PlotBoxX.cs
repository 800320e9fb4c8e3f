/*
 * Holds drawing state for a plot box derived from Box: pen and clear brushes, a client rectangle
 * and layout flags. SetClient sizes the rectangle to the box's width and height and resets border
 * to 1, and SetClientRect then moves its origin by border plus margin. SetPenColor and
 * SetClearColor pass entries 1 to 3 of a Number array to SetColor and report the command name and
 * index through Error when the conversion is refused. penColor is static, so a pen colour set by
 * one instance applies to all of them.
 */
using System.Windows.Media;
using System.Drawing.Drawing2D;


namespace Alravio
    {
    public class PlotBoxX : Box
        {
        public static Brush penColor = Brushes.Blue;         
        public static Brush backColor = Brushes.Black;      
        /// <summary>
        /// Takes the static backColor value when each instance is created.
        /// </summary>
        private System.Windows.Media.Brush clearColor = backColor;               
        private System.Drawing.Rectangle clientRect = new System.Drawing.Rectangle();
        private int clientWidth { get { return clientRect.Width; } } 
        private int clientHeight { get { return clientRect.Height; } }        
        private const int mc = 255; 
        private int border {get;set;} = 1;
        private int margin{get;set;} = 0;
        private bool absolutCol {get;set;} = false;
        private bool absolutPos {get;set;} = false;
        private bool autoAxis {get;set;} = true;
        private bool IncrementalDisplay {get;set;} = true;
      

        public PlotBoxX()
            {
            }       

        // Set Rechtecke       
        private void SetClient()
            {            
            clientRect.X = 0;
            clientRect.Width = width;
            clientRect.Y = 0;
            clientRect.Height = height;
            border = 1;         
            }
       
        private void SetClientRect()
            {
            // Moves only the origin, and the size stays as SetClient set it; with border 1 and
            // margin 0 the origin becomes (1,1).
            clientRect.X = border + margin;          
            clientRect.Y = border + margin;
            }
       
        private void CreateError(long i, string cmd)
            {
            string t = "Error in plot data field:   command: " + cmd + ";   index:" + i;
            Error.SetErrorText(t);
            }
        
        private void SetPenColor(Number[] a, int i)
            {
            if (!SetColor(a, i, ref penColor))
                CreateError(i, "PenColor");
            }

        private void SetClearColor(Number[] a, int i)
            {
            if (!SetColor(a, i, ref clearColor))
                CreateError(i, "ClearColor");
            }
      
        /// <summary>
        /// Only entries 1 to 3 are read. With absolutCol false, values 0.5, 1 and 0 give bytes 127,
        /// 255 and 0, because 127.5 is truncated by the cast. If any value is above 1, the method
        /// returns false and leaves the brush unchanged.
        /// </summary>
        private bool SetColor(Number[] a, int i, ref System.Windows.Media.Brush brush)
            {
            if (absolutCol)
                brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)a[1].nat, (byte)a[2].nat, (byte)a[3].nat));
            else if (a[1].val <= 1 && a[2].val <= 1 && a[3].val <= 1)
                brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)(a[1].val * 255), (byte)(a[2].val * 255), (byte)(a[3].val * 255)));
            else
                return false;
            return true;
            }
        private void Redraw2D()
            {           
            SetClientRect();                          
            }       
        }
    }
