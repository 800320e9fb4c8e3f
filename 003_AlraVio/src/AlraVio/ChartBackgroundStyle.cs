namespace Alravio
{
    /// <summary>
    /// The background and border presets of a chart box (ChartBox.SetBackGround). Saved
    /// worksheets keep the number, so the order must stay.
    /// </summary>
    public enum ChartBackgroundStyle
    {
        Default,
        Flat,
        SingleBorder,
        Color
    }
}
