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
        Indexed,
        // States that 056's handlers test for (a processor stops on Invalid or Failed items, a
        // BeingModified item is re-enqueued, a Locked one is not split); no event of this version
        // sets them.
        Invalid,
        Failed,
        BeingModified,
        Locked,
        // The item service's name for an item waiting in its queue.
        QueuedAwaitingAction = Enqueued
    }
}
