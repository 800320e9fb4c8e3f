namespace Alravio
{
    /// <summary>
    /// What MathBox.Refresh redraws for a RefreshItem: one cell, a cell range, or the selection.
    /// </summary>
    public enum RefreshMode
    {
        Cell,
        Range,
        Selection
    }
}
