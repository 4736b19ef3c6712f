/*
 * Returns a copy of a queue lookup whose page, queue type and queue lookup strings have been run
 * through a filter. Both ApplyFilter overloads build a fresh QueueLookup and leave the input's
 * targets unchanged; the first one wraps an IFilterContext in a FilterHelper before doing so. Each
 * target is resolved by its own helper, and the helpers are awaited one after another in page,
 * queue type, queue order.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Indexing.Helpers;

public static class QueueLookupExtensions
{
    public static async Task<QueueLookup> ApplyFilter(this QueueLookup lookup, IFilterContext context)
    {
        var filter = new FilterHelper(context, null);

        var newLookup = new QueueLookup()
        {
            Page = await getPage(lookup.Page, filter),
            QueueType = await getQueueType(lookup.QueueType, filter),
            Queue = await getQueue(lookup.Queue, filter)
        };

        return newLookup;
    }

    /// <summary>
    /// Same as the overload above, but reuses a FilterHelper supplied by the caller instead of
    /// creating one.
    /// </summary>
    public static async Task<QueueLookup> ApplyFilter(this QueueLookup lookup, FilterHelper filter)
    {
        var newLookup = new QueueLookup()
        {
            Page = await getPage(lookup.Page, filter),
            QueueType = await getQueueType(lookup.QueueType, filter),
            Queue = await getQueue(lookup.Queue, filter)
        };

        return newLookup;
    }

    private static async Task<QueueTarget?> getQueue(QueueTarget? lookupQueue, FilterHelper filter)
    {
        // A missing target stays missing. Otherwise Id and LookupIsId are copied unchanged and
        // only Lookup is filtered, even when LookupIsId is set. The cast to string throws if
        // Process returns an object that is not a string.
        if (lookupQueue == null)
            return null;

        return new QueueTarget
        {
            Id = lookupQueue.Id,
            Lookup = (string)await filter.Process(lookupQueue.Lookup, false, null),
            LookupIsId = lookupQueue.LookupIsId
        };
    }

    private static async Task<QueueTypeTarget?> getQueueType(QueueTypeTarget? lookupQueueType, FilterHelper filter)
    {
        if (lookupQueueType == null)
            return null;

        return new QueueTypeTarget
        {
            Id = lookupQueueType.Id,
            Lookup = (string)await filter.Process(lookupQueueType.Lookup, false, null),
            LookupIsId = lookupQueueType.LookupIsId
        };
    }

    private static async Task<PageTarget?> getPage(PageTarget? lookupPage, FilterHelper context)
    {
        if (lookupPage == null)
            return null;

        return new PageTarget
        {
            Id = lookupPage.Id,
            Lookup = (string)await context.Process(lookupPage.Lookup, false, null),
            LookupIsId = lookupPage.LookupIsId
        };
    }
}
