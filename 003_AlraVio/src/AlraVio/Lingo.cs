namespace Alravio
{
    /// <summary>
    /// The language of the program's texts. German is 0, which callers test for.
    /// </summary>
    public enum Lingo
    {
        german,
        english
    }
}
