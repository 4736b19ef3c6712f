using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination
{
  /// <summary>
  /// Wraps an async stream of SDK pages; it holds one enumerator, so the first-page and next-page
  /// calls advance shared state and each enumeration method can run only once per instance.
  /// </summary>
  public class ApiCollection<TRecord> : IApiCollection<TRecord>
  {
    readonly IAsyncEnumerator<ICollectionPage<TRecord>> _source;

    public int PageNumber { get; private set; }
    public IReadOnlyList<TRecord> Items { get; private set; }
    public int TotalCount { get; private set; }

    public ApiCollection(IAsyncEnumerable<ICollectionPage<TRecord>> source)
    {
      _source = source.GetAsyncEnumerator();
    }

    /// <summary>
    /// Returns the first page
    /// </summary>
    /// <returns>True if there were records in first call; False if there are no more.</returns>
    public async Task<bool> GetFirstPageAsync(CancellationToken cancellation_token)
    {
      cancellation_token.ThrowIfCancellationRequested();

      if (await _source.MoveNextAsync().ConfigureAwait(false))
      {
        PageNumber = 1;
        Items = _source.Current.ToArray();

        // The count only appears when the request asked for it, so TotalCount stays 0 otherwise; a
        // non-numeric JSON value also yields 0.
        if (_source.Current.AdditionalData.TryGetValue("@odata.count", out object value))
        {
          if (value is JsonElement json_element)
            TotalCount = json_element.ValueKind == JsonValueKind.Number ? json_element.GetInt32() : 0;
          else if (int.TryParse(value as string, out int total_count))
            TotalCount = total_count;
        }

        // Returns false on an empty first page even if later pages exist: the import loops take that
        // as nothing left to process, while ToListAsync and ToAsyncEnumerable go on to later pages.
        return Items.Any(); // first page may be empty but subsequent pages may not be
      }
      else
        return false;
    }

    /// <summary>
    /// Returns the next page
    /// </summary>
    /// <returns>True if there were records in the next call; False if there are no more.</returns>
    public async Task<bool> GetNextPageAsync(CancellationToken cancellation_token)
    {
      cancellation_token.ThrowIfCancellationRequested();

      if (await _source.MoveNextAsync().ConfigureAwait(false))
      {
        // PageNumber counts from 1 at the first page, so the second page reads 2.
        PageNumber++;

        Items = _source.Current.ToArray();

        // An empty page ends iteration, just as running out of pages does.
        return Items.Any(); // subsequent pages should always have records
      }
      else
        return false;
    }

    /// <summary>
    /// Yields items page by page; cancellation is checked before each page is fetched, not per
    /// item.
    /// </summary>
    public async IAsyncEnumerable<TRecord> ToAsyncEnumerable([EnumeratorCancellation] CancellationToken cancellation_token = default(CancellationToken))
    {
      if (await GetFirstPageAsync(cancellation_token).ConfigureAwait(false) || Items != null)
      {
        if (Items != null)
          foreach (var item in Items)
            yield return item;

        while (await GetNextPageAsync(cancellation_token).ConfigureAwait(false))
          if (Items != null)
            foreach (var item in Items)
              yield return item;
      }
    }

    /// <summary>
    /// Loads every page into memory before returning; an empty first page does not end the walk.
    /// </summary>
    public async Task<List<TRecord>> ToListAsync(CancellationToken cancellation_token = default(CancellationToken))
    {
      var list = new List<TRecord>();

      if (await GetFirstPageAsync(cancellation_token).ConfigureAwait(false) || Items != null)
      {
        if (Items != null)
          list.AddRange(Items);

        while (await GetNextPageAsync(cancellation_token).ConfigureAwait(false))
          if (Items != null)
            list.AddRange(Items);
      }

      return list;
    }

    /// <summary>
    /// Disposing releases the underlying enumerator; the collection cannot be enumerated again
    /// afterwards.
    /// </summary>
    public ValueTask DisposeAsync() => _source.DisposeAsync();
  }
}
