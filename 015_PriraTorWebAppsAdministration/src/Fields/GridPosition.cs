namespace PriraTor.WebApps.Administration.Fields
{
    /// <summary>
    /// Where a grid sits relative to its field.
    /// </summary>
    public enum GridPosition
    {
        Bottom,
        Right,
        // The grid shown above the page's other fields (the administration API's default, 016).
        AboveFields,
        // The web app's (089) names: the grid before the other fields, and the grid after them.
        TopOrLeft = AboveFields,
        BottomOrRight = Bottom
    }
}
