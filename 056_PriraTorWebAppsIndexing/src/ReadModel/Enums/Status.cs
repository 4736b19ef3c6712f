namespace PriraTor.WebApps.Indexing.ReadModel.Enums
{
    /// <summary>
    /// Enqueued is 0, so an unset status reads as Enqueued.
    /// </summary>
    public enum Status
    {
        Enqueued = 0,
        Dequeued = 1,
        Indexed = 2,
        // The indexing API's names for an item waiting in its queue: notes are added to a Localised item, and an
        // upload waits for a reactivated item to be Processing (back in its queue) before it dequeues it.
        Localised = Enqueued,
        Processing = Enqueued,
        // The web app's (089) names: an item waiting in its queue, not taken by anyone, is Idle (its detail page
        // opens only then), and the thumbnail job's Active items are those still waiting in their queue.
        Idle = Enqueued,
        Active = Enqueued
    }
}
