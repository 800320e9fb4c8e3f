namespace AlraVio
{
    public class Bitset
    {
        /// <summary>
        /// Static, so every Bitset instance shares one set of 64 flags.
        /// </summary>
        public static ulong buffer;

        public void Include(byte bit)
        {
            buffer |= (ulong)(1UL<<bit);
        }
        public void Exclude(byte bit)
        {
            buffer &= ~(1UL << bit);
        }

        public static ulong operator *(Bitset v1, Bitset v2)
        {
            return (buffer & buffer);
        }
    }
}
