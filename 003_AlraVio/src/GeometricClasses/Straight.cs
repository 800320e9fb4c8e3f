using AlraVio;

namespace GeometricClasses
{
    /// <summary>
    /// A straight through the points a and b, made by the worksheet function Straight. Its other
    /// entries are the length l of the segment, the slope m, the y-intercept n and the angle α
    /// (alias alpha) to the x-axis, which Token.Straight derives. Line in PlotTools draws the
    /// segment from a to b.
    /// </summary>
    public class Straight : MathClass
    {
        public NamedNumber a = new NamedNumber();
        public NamedNumber b = new NamedNumber();

        public Straight()
        {
            AddName(a, "a");
            AddName(b, "b");
            AddName(new NamedNumber(), "l");
            AddName(new NamedNumber(), "m");
            AddName(new NamedNumber(), "n");
            NamedNumber alpha = new NamedNumber();
            AddName(alpha, "α");
            NamedNumber alias = new NamedNumber();
            AddName(alias, "alpha");
            alias.alias = alpha;
        }
    }
}
