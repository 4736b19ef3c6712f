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
        AboveFields
    }
}
