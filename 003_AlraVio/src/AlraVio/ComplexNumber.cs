namespace Alravio
{
    /// <summary>
    /// The payload of a complex Number: real and imaginary part as one System.Numerics.Complex.
    /// </summary>
    public class ComplexNumber
    {
        public System.Numerics.Complex number { get; }

        public ComplexNumber(double re, double im)
        {
            number = new System.Numerics.Complex(re, im);
        }
    }
}
