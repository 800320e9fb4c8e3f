using AlraVio;

namespace GeometricClasses
{
    /// <summary>
    /// A point of the plane, made by the worksheet function Point(x, y). Its entries x and y are
    /// its coordinates; Line and Ellipse in PlotTools draw from them, and Straight reads them.
    /// </summary>
    public class Point : MathClass
    {
        public NamedNumber x = new NamedNumber();
        public NamedNumber y = new NamedNumber();

        public Point()
        {
            AddName(x, "x");
            AddName(y, "y");
        }
    }
}
