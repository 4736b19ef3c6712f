namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination;

/// <summary>
/// Represents a collection of items that is partitioned
/// into pages of data when retrieving items from the remote payload.
///
/// This can be used to download partial subsets of the data until all
/// pages have been retrieved. This is key for scenarios when there might be
/// a very large number of items since downloading all of the data can
/// be better optimised. It also allows data to be displayed on the screen
/// as it's downloaded, allowing the user to interact with it earlier rather
/// than waiting for the whole data set to be retrieved.
/// </summary>
/// <typeparam name="T"></typeparam>
public interface IApiCollection<T>
{
    /// <summary>
    /// The current page number.
    /// </summary>
    int PageNumber { get; }

    /// <summary>
    /// A list of items that have been downloaded for the current page.
    /// </summary>
    IReadOnlyList<T> Items { get; }

    /// <summary>
    /// A count of how many total items are in the entire data set
    /// (not the number of items in the current page).
    /// Note that the total won't always be known and may change from page-to-page
    /// as more pages are downloaded.
    /// </summary>
    int TotalCount { get; }

    /// <summary>
    /// Resets to the first page of data.
    /// </summary>
    Task<bool> GetFirstPageAsync(CancellationToken cancellation_token);

    /// <summary>
    /// Returns true if the next page of data was successfully retrieved.
    /// Returns false if the last page was previously reached or there is no more data.
    /// </summary>
    Task<bool> GetNextPageAsync(CancellationToken cancellation_token);

    /// <summary>
    /// Queries all items in the data set from the first page to the last.
    /// Each item is returned as they are downloaded.
    /// </summary>
    /// <param name="cancellation_token"></param>
    /// <returns></returns>
    IAsyncEnumerable<T> ToAsyncEnumerable(CancellationToken cancellation_token = default);

    /// <summary>
    /// Returns all available data in the data set as a list.
    /// </summary>
    /// <param name="cancellation_token"></param>
    /// <returns></returns>
    Task<List<T>> ToListAsync(CancellationToken cancellation_token = default);
}
