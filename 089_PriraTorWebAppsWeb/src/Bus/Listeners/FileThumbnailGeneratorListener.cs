/*
 * Reacts to item Enqueued and Reactivated messages by asking for a thumbnail of the item's file
 * when the item's page displays thumbnails. Both consumers pass the message's aggregate id to
 * triggerForItem. That method polls the indexing read model until the item can be read with its
 * file, then hands the item to issueIfRequired. issueIfRequired looks up the matching indexing
 * page and enqueues the file id on the ThumbnailDispatcher only if that page needs thumbnails.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Util;
using MassTransit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Web.Bus.Listeners;

internal class FileThumbnailGeneratorListener :
    IConsumer<Enqueued>,
    IConsumer<Reactivated>
{
    private readonly ILogger<FileThumbnailGeneratorListener> _logger;
    private readonly IPageManagementService _pageManagement;
    private readonly IndexingReadContext _readModel;
    private readonly ThumbnailDispatcher _thumbnailDispatcher;

    public FileThumbnailGeneratorListener(
        IndexingReadContext readModel,
        ThumbnailDispatcher thumbnailDispatcher,
        IPageManagementService pageManagement,
        ILogger<FileThumbnailGeneratorListener> logger
    )
    {
        _readModel = readModel;
        _thumbnailDispatcher = thumbnailDispatcher;
        _pageManagement = pageManagement;
        _logger = logger;
    }

    public async Task Consume(ConsumeContext<Enqueued> context)
    {
        var itemId = context.Message.AggregateId;
        await triggerForItem(itemId, context.CancellationToken);
    }

    public async Task Consume(ConsumeContext<Reactivated> context)
    {
        var itemId = context.Message.AggregateId;
        await triggerForItem(itemId, context.CancellationToken);
    }

    private async Task triggerForItem(Guid itemId, CancellationToken cancellationToken)
    {
        // The query only matches an item that already has a File, so a null result marks it as not
        // ready. PollWithTimeout gets a 30-second limit and a fixed one-second delay, and each
        // retry is logged at debug level with its attempt number. File and Queue are included
        // because issueIfRequired and getPage read them.
        var item = await PollyHelpers.PollWithTimeout(async token => await _readModel.Set<ItemDto>()
                .Include(dto => dto.File)
                .Include(dto => dto.Queue)
                .AsNoTracking()
                .FirstOrDefaultAsync(i => i.Id == itemId && i.File != null, token),
            dto => dto is null,
            TimeSpan.FromSeconds(30),
            _ => TimeSpan.FromSeconds(1),
            cancellationToken,
            (result, i, delay) =>
                _logger.LogDebug("Item {itemId} not yet ready. Trying again (attempt {attempt})", itemId, i)
        );

        issueIfRequired(item);
    }

    private void issueIfRequired(ItemDto item)
    {
        var page = getPage(item);
        if (page is null)
        {
            _logger.LogWarning("Page could not be found for item {itemId}", item.Id);
            return;
        }

        _logger.LogDebug("Checking if thumbnail required for page {pageId}", page.Id);
        // The request is skipped only when the list thumbnail size is None and the detail view
        // does not show thumbnails. A null Detail counts as not showing them, so size None with
        // Detail null skips, while size None with Detail.ShowThumbnails true still enqueues.
        if (page.Display.List.Content.ThumbnailSize == ThumbnailSize.None &&
            (page.Display.List.Detail?.ShowThumbnails ?? false) == false)
        {
            _logger.LogDebug("Page {pageId} does not require thumbnails, therefore not requesting", page.Id);
            return;
        }

        _thumbnailDispatcher.Enqueue(item.File.Id);
        _logger.LogDebug("Thumbnail requested for {fileId}", item.File.Id);
    }

    /// <summary>
    /// Picks the first indexing page, in GetPages order, whose QueueTypes include the item's queue
    /// TypeId. It returns null when no page matches, and issueIfRequired logs a warning in that
    /// case.
    /// </summary>
    private IIndexingPage getPage(ItemDto item)
        => _pageManagement.GetPages()
            .OfType<IIndexingPage>()
            .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == item.Queue.TypeId));
}
