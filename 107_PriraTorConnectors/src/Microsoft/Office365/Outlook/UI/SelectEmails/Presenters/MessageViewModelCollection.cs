/*
 * Exposes a paged source of Graph messages as a paged collection of grid-row view models. The
 * paging calls and the page number are passed to the source, which keeps the page position. Each
 * read runs the selector on the source's messages and converts the ones it accepts with the
 * mapper.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Presenters;

using System.Runtime.CompilerServices;
using ApiLibrary.Pagination;
using global::Microsoft.Graph;
using Models.MailMessage;
using Models.MailMessage.Filters;
using ViewModels;

public class MessageViewModelCollection(IApiCollection<Message> source, MessageViewModelCollection.MessageViewModelMapper mapper, MessageViewModelCollection.MessageSelector selector) : IApiCollection<MessageGridItemViewModel>
{
    private readonly IApiCollection<Message> _source = source;
    private readonly MessageViewModelMapper _mapper = mapper;
    private readonly MessageSelector _selector = selector;

    public delegate MessageGridItemViewModel MessageViewModelMapper(Message message);

    public delegate Task<bool> MessageSelector(Message message, CancellationToken cancellation_token = default);

    public int PageNumber => _source.PageNumber;

    /// <summary>
    /// Built again on every read from the source's current page, so its contents change after each
    /// page call, and the selector and mapper run again each time.
    /// </summary>
    public IReadOnlyList<MessageGridItemViewModel> Items =>
        _source.Items
            .Where(x => _selector(x).Result)
            .Select(x => _mapper(x))
            .ToList();

    public int TotalCount { get; private set; }

    public Task<bool> GetFirstPageAsync(CancellationToken cancellation_token)
    {
        return _source.GetFirstPageAsync(cancellation_token);
    }

    public Task<bool> GetNextPageAsync(CancellationToken cancellation_token)
    {
        return _source.GetNextPageAsync(cancellation_token);
    }

    /// <summary>
    /// Awaits the selector for each streamed message and skips those it rejects, so the output
    /// keeps the source's order.
    /// </summary>
    public async IAsyncEnumerable<MessageGridItemViewModel> ToAsyncEnumerable([EnumeratorCancellation] CancellationToken cancellation_token = default)
    {
        await foreach (var message in _source.ToAsyncEnumerable(cancellation_token).ConfigureAwait(false))
        {
            if (!await _selector(message, cancellation_token).ConfigureAwait(false)) continue;

            var mapped = _mapper(message);

            yield return mapped;
        }
    }

    /// <summary>
    /// Loads the whole source list first, then filters and maps it in one pass, passing the token
    /// to the selector.
    /// </summary>
    public async Task<List<MessageGridItemViewModel>> ToListAsync(CancellationToken cancellation_token = default)
    {
        var list = await _source.ToListAsync(cancellation_token).ConfigureAwait(false);
        
        var mapped = list
            .Where(x => _selector(x, cancellation_token).Result)
            .Select(x => _mapper(x))
            .ToList();

        return mapped;
    }
}
