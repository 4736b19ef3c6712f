/*
 * Holds items fetched page by page from an API collection and appends each page to itself.
 * InitialiseAsync loads the first page and LoadMoreItemsAsync loads the ones after it. Both wait
 * on one semaphore and pass any exception to OnError instead of throwing. An empty or failed page
 * sets HasMoreItems to false, and a positive download limit caps the total count.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI;

public class IncrementalLoadingList<T> : List<T>, ISupportIncrementalLoading<T>
{
    private delegate Task<bool> PageGetter(CancellationToken cancellation_token);

    /// <summary>
    /// Lets only one page load run at a time, so overlapping calls cannot interleave page requests
    /// on the shared source or appends to the list.
    /// </summary>
    private readonly SemaphoreSlim _mutex = new SemaphoreSlim(1);
    private readonly IApiCollection<T> _source;

    public Action<Exception>? OnError { get; set; }

    /// <summary>
    /// Zero or less means no cap.
    /// </summary>
    private readonly int _downloadLimit;

    public IncrementalLoadingList(IApiCollection<T> source, int download_limit = 0)
    {
        _source = source;
        _downloadLimit = download_limit;
        HasMoreItems = true;
    }

    public async Task InitialiseAsync(CancellationToken cancellation_token)
    {
        await _mutex.WaitAsync();
        try
        {
            await GetItems(_source.GetFirstPageAsync, cancellation_token);
        }
        catch (Exception e)
        {
            OnError?.Invoke(e);
        }
        finally
        {
            _mutex.Release();
        }
    }

    public async Task LoadMoreItemsAsync(CancellationToken cancellation_token)
    {
        await _mutex.WaitAsync();
        try
        {
            if (!DownloadLimitReached)
            {
                await GetItems(_source.GetNextPageAsync, cancellation_token);
            }
        }
        catch (Exception e)
        {
            OnError?.Invoke(e);
        }
        finally
        {
            _mutex.Release();
        }
    }

    private async Task GetItems(PageGetter page_getter, CancellationToken cancellation_token)
    {
        if (await page_getter(cancellation_token))
        {
            if (_source.Items?.Any() == true)
            {
                if (_downloadLimit > 0)
                {
                    // Example: with a limit of 50 and 30 items held, at most 20 items of this page
                    // are taken. The flag is set only when a later page arrives while the list is
                    // already full, so one extra page is fetched before loading stops, and
                    // NewBatchLoaded still fires for that empty batch.
                    var remaining = _downloadLimit - Count;
                    DownloadLimitReached = remaining == 0;
                    AddRange(_source.Items.Take(remaining));
                }
                else
                {
                    AddRange(_source.Items);
                }

                NewBatchLoaded?.Invoke(this);
            }
            else
            {
                HasMoreItems = false;
            }
        }
        else
        {
            HasMoreItems = false;
        }
    }

    public bool HasMoreItems { get; set; }

    public bool DownloadLimitReached { get; private set; }

    public event ISupportIncrementalLoading<T>.NewBatchLoadedEventHandler NewBatchLoaded;

    public ValueTask DisposeAsync()
    {
        HasMoreItems = false;
        return (_source as IAsyncDisposable)?.DisposeAsync() ?? ValueTask.CompletedTask;
    }
}
