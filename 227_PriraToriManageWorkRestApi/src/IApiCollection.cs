namespace PriraTor.iManageWork.RestApi;

/// <summary>Paginates results returned by the iManage REST API.</summary>
/// <typeparam name="T">The type of the item contained in the collection.</typeparam>
/// <remarks>
/// Typically used as a return type from a method that queries endpoint that returns a collection of objects
/// https://imanage-developer.github.io/imanage-work-api/#pagination
/// </remarks>
public interface IApiCollection<T>
{
    /// <summary>Gets the index of the current page.</summary>
    int PageNumber { get; }
    /// <summary>Gets the items on the current page.</summary>
    IEnumerable<T> Items { get; }
    /// <summary>Gets the total number of items available to be enumerated.</summary>
    int TotalCount { get; }

    /// <summary>Requests the first page of data for the current collection query.</summary>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns><c>true</c> if there are items otherwise <c>false</c>.</returns>
    Task<bool> GetFirstPageAsync(CancellationToken cancellation_token);

    /// <summary>Requests the next page of data for the current collection query.</summary>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns><c>true</c> if there are more items available otherwise <c>false</c>.</returns>
    Task<bool> GetNextPageAsync(CancellationToken cancellation_token);

    /// <summary>Returns an async enumerable that requests each page as required to enumerate all items.</summary>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns>An async enumerable that enumerates all items.</returns>
    IAsyncEnumerable<T> ToAsyncEnumerable(CancellationToken cancellation_token = default);

    /// <summary>Returns a list that requests each page as required to collect all items.</summary>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns>A list of all items.</returns>
    Task<List<T>> ToListAsync(CancellationToken cancellation_token = default);

    /// <summary>Returns an list that requests each page as required to enumerate all items up to the specified limit.</summary>
    /// <param name="limit">The maximum number of items to return</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns>An async list that enumerates all items.</returns>
    Task<List<T>> ToListAsync(int limit, CancellationToken cancellation_token = default);
}
