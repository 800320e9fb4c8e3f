namespace Alravio
{
    /// <summary>
    /// The header in front of every block of a worksheet file: the version of the program that
    /// wrote the block, the kind of block and the number of data bytes that follow. Store writes
    /// it as int, int, long and reads it back into one instance per file.
    /// </summary>
    public class FileHeader
    {
        public int versionKey;
        public BoxType bt;
        public long blockLength;
    }
}
