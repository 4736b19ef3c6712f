namespace PriraTor.WebApps.Indexing.Domain.Item
{
    /// <summary>
    /// Values are not numbered; Enqueued is zero, so reordering them changes stored and default
    /// values.
    /// </summary>
    public enum ItemStatus
    {
        Enqueued,
        Dequeued,
        Indexed
    }
}
