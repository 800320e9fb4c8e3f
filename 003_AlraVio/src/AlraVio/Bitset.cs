namespace AlraVio
{
    public class Bitset
    {
        /// <summary>
        /// Per instance, so each Bitset holds its own set of 64 flags.
        /// </summary>
        public ulong buffer;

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
            return (v1.buffer & v2.buffer);
        }
    }
}
