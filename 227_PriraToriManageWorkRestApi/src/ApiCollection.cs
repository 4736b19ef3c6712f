/*
 * Walks a paged API result one page at a time, keeping the current page's records, its one-based
 * page number and the total count reported by the first page. A single enumerator over the page
 * source is taken in the constructor and shared by every method, so pages are consumed only once.
 * GetFirstPageAsync and GetNextPageAsync both just advance that enumerator, and the list and
 * streaming helpers drive those two in order. Disposing the collection disposes the enumerator.
 */
using System.Runtime.CompilerServices;

namespace PriraTor.iManageWork.RestApi;

public class ApiCollection<TRecord> : IApiCollection<TRecord>
{
    /// <summary>
    /// Created once and never reset, so whichever method runs next continues from the page the
    /// enumerator currently stands on.
    /// </summary>
    private readonly IAsyncEnumerator<CollectionResponse<TRecord>> _source;

    public int PageNumber { get; private set; }

    public int TotalCount { get; private set; }

    public IEnumerable<TRecord> Items { get; private set; } = [];

    public ApiCollection(IAsyncEnumerable<CollectionResponse<TRecord>> source)
    {
        _source = source.GetAsyncEnumerator();
    }

    public async Task<bool> GetFirstPageAsync(CancellationToken cancellation_token)
    {
        cancellation_token.ThrowIfCancellationRequested();

        if (await _source.MoveNextAsync().ConfigureAwait(false) is true)
        {
            PageNumber = 1;
            // The page's records are copied into an array so they stay fixed after the enumerator
            // moves on, and a page with null Items yields an empty array.
            Items = _source.Current.Items?.Cast<TRecord>().ToArray() ?? [];
            // Only the first page sets TotalCount, and -1 means the server sent no count.
            TotalCount = _source.Current.TotalCount ?? -1;

            return true;
        }

        return false;
    }

    public async Task<bool> GetNextPageAsync(CancellationToken cancellation_token)
    {
        cancellation_token.ThrowIfCancellationRequested();

        if (await _source.MoveNextAsync().ConfigureAwait(false) is true)
        {
            PageNumber += 1;
            Items = _source.Current.Items?.Cast<TRecord>().ToArray() ?? [];

            return true;
        }

        return false;
    }

    public async IAsyncEnumerable<TRecord> ToAsyncEnumerable([EnumeratorCancellation] CancellationToken cancellation_token = default)
    {
        cancellation_token.ThrowIfCancellationRequested();

        if (await GetFirstPageAsync(cancellation_token).ConfigureAwait(false))
        {
            do
            {
                if (Items is not null)
                {
                    foreach (TRecord record in Items)
                    {
                        yield return record;
                    }
                }
            } while (await GetNextPageAsync(cancellation_token).ConfigureAwait(false));
        }
    }

    public async Task<List<TRecord>> ToListAsync(CancellationToken cancellation_token = default)
    {
        List<TRecord> all_data = [];

        if (await GetFirstPageAsync(cancellation_token).ConfigureAwait(false))
        {
            if (Items is not null)
            {
                all_data.AddRange(Items);
            }

            while (await GetNextPageAsync(cancellation_token).ConfigureAwait(false))
            {
                if (Items is not null)
                {
                    all_data.AddRange(Items);
                }
            }
        }

        return all_data;
    }

    public async Task<List<TRecord>> ToListAsync(int limit, CancellationToken cancellation_token = default)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(limit);

        List<TRecord> all_data = [];

        // With a limit of 3 and pages of two, this takes both records of page one, then one record
        // of page two, then breaks. Breaking ends the iterator but leaves _source open until
        // DisposeAsync.
        await foreach (TRecord record in ToAsyncEnumerable(cancellation_token).ConfigureAwait(false))
        {
            all_data.Add(record);
            if (all_data.Count >= limit)
            {
                break;
            }
        }

        return all_data;
    }

    public ValueTask DisposeAsync()
    {
        return _source.DisposeAsync();
    }
}
