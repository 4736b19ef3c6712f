/*
 * Fills an observable collection page by page from an IApiCollection. InitialiseAsync fetches the
 * first page and LoadMoreItemsAsync each next one, appending the source's Items after every
 * successful fetch. A one-slot semaphore lets only one fetch run at a time, so overlapping calls
 * wait instead of interleaving pages. HasMoreItems turns false after a failed fetch, an empty or
 * null page, or dispose, but neither load method checks it before fetching. Exceptions go to
 * OnError instead of being thrown, and pass unreported if OnError is unset.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.UI;

public class IncrementalLoadingCollection<T> : ObservableCollection<T>, ISupportIncrementalLoading, IAsyncDisposable
{
    private readonly IApiCollection<T> _source;
    private readonly SemaphoreSlim _mutex = new(1);

    public Action<Exception> OnError { get; set; }

    public bool HasMoreItems { get; private set; }

    public IncrementalLoadingCollection(IApiCollection<T> source)
    {
        _source = source;
        HasMoreItems = true;
    }

    public async Task InitialiseAsync(CancellationToken cancellation_token)
    {
        // WaitAsync gets no token, so a cancelled caller still waits for a running fetch; the
        // token reaches only the source.
        await _mutex.WaitAsync();
        try
        {
            var isSuccess = await _source.GetFirstPageAsync(cancellation_token);
            if (isSuccess)
            {
                if (_source.Items?.Any() == true)
                {
                    foreach (var item in _source.Items)
                    {
                        Add(item);
                    }
                }
                else
                {
                    // A successful fetch that returns no items also ends loading.
                    HasMoreItems = false;
                }
            }
            else
            {
                HasMoreItems = false;
            }
        }
        catch (Exception ex)
        {
            // An exception leaves HasMoreItems unchanged, so the collection still reports more
            // items after a failed call.
            OnError?.Invoke(ex);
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
            var isSuccess = await _source.GetNextPageAsync(cancellation_token);
            if (isSuccess)
            {
                if (_source.Items?.Any() == true)
                {
                    foreach (var item in _source.Items)
                    {
                        Add(item);
                    }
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
        catch (Exception ex)
        {
            OnError?.Invoke(ex);
        }
        finally
        {
            _mutex.Release();
        }
    }

    public ValueTask DisposeAsync()
    {
        // Setting HasMoreItems first stops further loading requests. The source is disposed only
        // if it implements IAsyncDisposable, and the semaphore is neither awaited nor disposed.
        HasMoreItems = false;

        if (_source is IAsyncDisposable asyncDisposable)
        {
            return asyncDisposable.DisposeAsync();
        }

        return ValueTask.CompletedTask;
    }
}
