using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.Connectors.FinancialEdgeNxt.SkyApi;

/// <summary>
/// Count is the total across all pages when the API supplies it. Otherwise it falls back to this
/// page's size, which ends paging after the first page.
/// </summary>
internal class PageResult<T>
{
    public int Count { get; }
    public IEnumerable<T> Values { get; }

    public PageResult(int? count, IEnumerable<T> values)
    {
        // Without a count, values is enumerated here and again by AddRange, so a lazy sequence
        // runs twice.
        Count = count ?? values.Count();
        Values = values;
    }
}

internal delegate PageResult<T> FetchPageDelegate<T>(int start_offset, int limit);

internal delegate Task<PageResult<T>> FetchPageAsyncDelegate<T>(int start_offset, int limit);

internal static class CollectionUtil
{
    /// <summary>
    /// Upper bound on the page size of every request.
    /// </summary>
    private const int MAX_FETCH_LIMIT = 500;

    /// <summary>
    ///     Pages through the URL until all items have been fetched and returns them as a collection
    /// </summary>
    /// <returns>A collection that's been iterated through all pages from the URL</returns>
    internal static IEnumerable<T> GetAll<T>(FetchPageDelegate<T> fetch_method, int max_results = 0)
    {
        var items = new List<T>();

        var fetch_next_page = true;
        while (fetch_next_page)
        {
            var limit = MAX_FETCH_LIMIT;
            // Example: with max_results 1200 the limits are 500, 500, then 200.
            if (max_results > 0)
                limit = Math.Min(max_results - items.Count, limit);

            // The offset is the number of items already collected, so the next page starts where
            // the last one ended.
            PageResult<T> results = fetch_method(items.Count, limit);

            // Paging ends only when the reported total or max_results is reached, so each page
            // must return values until then.
            items.AddRange(results.Values);

            // No more pages to be fetched
            if (items.Count >= results.Count)
                fetch_next_page = false;

            // Have we fetched the maximum number of results?
            if (max_results > 0 && items.Count >= max_results)
                fetch_next_page = false;
        }

        return items;
    }

    /// <summary>
    /// Same algorithm as GetAll with each page awaited in turn; pages are never fetched
    /// concurrently.
    /// </summary>
    internal static async Task<IEnumerable<T>> GetAllAsync<T>(FetchPageAsyncDelegate<T> fetch_method,
        int max_results = 0)
    {
        var items = new List<T>();

        var fetch_next_page = true;
        while (fetch_next_page)
        {
            var limit = MAX_FETCH_LIMIT;
            if (max_results > 0)
                limit = Math.Min(max_results - items.Count, limit);

            PageResult<T> results = await fetch_method(items.Count, limit).ConfigureAwait(continueOnCapturedContext: false);

            items.AddRange(results.Values);

            // No more pages to be fetched
            if (items.Count >= results.Count)
                fetch_next_page = false;

            // Have we fetched the maximum number of results?
            if (max_results > 0 && items.Count >= max_results)
                fetch_next_page = false;
        }

        return items;
    }
}
