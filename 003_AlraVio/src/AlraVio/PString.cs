/*
 * Holds a length-prefixed string in a signed byte array: element 0 is the count and characters
 * follow from element 1. The constructors fill the buffer through FromString, and Length, Compare
 * and ToString all read the count from element 0.
 */
namespace AlraVio
{
    public class PString
    {
        public sbyte[] buffer;

        public PString() { }

        public PString(string s)
        {
            FromString(s);
        }

        public PString(string s,int len)
        {
            FromString(s,len);
        }

        public void FromString(string s)
        {
            buffer = new sbyte[s.Length + 1];
            // A length over 127 wraps negative in the sbyte cast, so 200 is stored as -56.
            buffer[0] = (sbyte)s.Length;
            int index = 1;
            int inst = 0;
            while (index <= s.Length)
            {
                buffer[index] = (sbyte)s[inst];
                ++index;
                ++inst;
            }
        }
        public void FromString(string s,int len)
        {
            // Space for len characters is reserved; when s is shorter, the trailing slots stay
            // zero.
            buffer = new sbyte[len + 1];
            buffer[0] = (sbyte)len;
            int index = 1;
            int inst = 0;
            while (index <= s.Length)
            {
                buffer[index] = (sbyte)s[inst];
                ++index;
                ++inst;
            }
        }

        public bool Compare(PString s1,PString s2)
        {
            // Starting at 0 compares the length bytes first, so different lengths return false at
            // once.
            for(int i=0;i<= s1.buffer[0];++i)
            {
                if (s1.buffer[i] != s2.buffer[i]) return false;
            }
            return true;
        }

        public int Length { get { return buffer[0]; } }

        public override string ToString()
        {
            string ret = "";
            for(int i=1;i<=buffer[0];++i)
            {
                // Appends each element's decimal number, so "Hi" yields "72105".
                ret += buffer[i].ToString();
            }
            return ret;
        }
    }
}
