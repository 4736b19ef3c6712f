using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace VelviNix.FinancialsApis
{
    /// <summary>
    /// Missing from the shipped part: a paged result of a search, as the client's search calls return it and
    /// the connector (096) reads it: a page at a time (Items), with the service's total (TotalCount).
    /// </summary>
    public interface IApiCollection<T>
    {
        int TotalCount { get; }

        IReadOnlyList<T> Items { get; }

        Task<bool> GetFirstPageAsync(CancellationToken cancellation_token = default);

        Task<bool> GetNextPageAsync(CancellationToken cancellation_token = default);

        Task<List<T>> ToListAsync(CancellationToken cancellation_token = default);

        Task<List<T>> ToListAsync(int limit, CancellationToken cancellation_token = default);
    }

    /// <summary>
    /// Missing from the shipped part: options of a search request (the endpoint suffix some searches name, the page size).
    /// </summary>
    public class RequestOptions
    {
        public RequestOptions()
        {
        }

        /// <summary>Options asking for pages of the given size (096's connection test asks for one record).</summary>
        public RequestOptions(int page_size)
        {
            PageSize = page_size;
        }

        public string? ApiEndpointSuffix { get; set; }

        /// <summary>The number of records a page holds; 0 leaves it to the client.</summary>
        public int PageSize { get; set; }
    }
}
