namespace Alravio
{
    /// <summary>
    /// The colour scheme of the boxes (Mode.BoxBackColor, GridColor, ...); kept as an int in the
    /// setting ColorTheme, so the default 0 is light.
    /// </summary>
    public enum ColorTheme
    {
        light,
        blue,
        gray,
        dark,
        custom
    }
}
