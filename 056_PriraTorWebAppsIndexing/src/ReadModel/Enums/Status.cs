namespace PriraTor.WebApps.Indexing.ReadModel.Enums
{
    /// <summary>
    /// Enqueued is 0, so an unset status reads as Enqueued.
    /// </summary>
    public enum Status
    {
        Enqueued = 0,
        Dequeued = 1,
        Indexed = 2
    }
}
