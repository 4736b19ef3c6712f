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
        // Locked one is not split); no event of this version sets them.
        Invalid,
        Failed,
        Locked,
        // The item service's name for an item waiting in its queue.
        QueuedAwaitingAction = Enqueued
    }

    /// <summary>
    /// The pre-processor creation's (056) name for an item taken out of its queue to be (re)processed: every sender of
    /// CreatePreProcessorCommand dequeues the item first (new and split items start Dequeued). Kept off the enum.
    /// </summary>
    public static class ItemStatusNames
    {
        extension(ItemStatus)
        {
            public static ItemStatus BeingModified => ItemStatus.Dequeued;
        }
    }
}
