namespace PriraTor.WebApps.Administration.Fields
{
    /// <summary>
    /// Where a grid sits relative to its field.
    /// </summary>
    public enum GridPosition
    {
        Bottom,
        Right
    }
}
