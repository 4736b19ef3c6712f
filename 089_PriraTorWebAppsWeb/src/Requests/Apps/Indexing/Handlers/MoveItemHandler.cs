/*
 * Moves an indexing item to the default queue of the page named by the form field "moveTo.target"
 * and returns the URL the client should go to next. Handle first checks that the user may view
 * both the target page and the page that owns the item's current queue. It then fills in a missing
 * source queue, merges metadata parsed from the form into the stored file, moves the item and
 * writes a move event into the file's history. The read model updates after the move, so the
 * handler polls it for up to 30 seconds until the item shows the target queue. If the target page
 * has an enabled pre-processor, the item is dequeued and a pre-processor is created, and the URL
 * points to the Pending view; otherwise it points to the Detail view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using PriraTor.WebApps.Web.Models.Shared.Fields.Translators;
using MassTransit;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Timeout;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers;

internal class MoveItemHandler : IRequestHandler<MoveItem, string>
{
    private readonly IUrlHelper _urlHelper;
    private readonly IndexingReadContext _readModel;
    private readonly IPageManagementService _pageManagement;
    private readonly IMediator _mediator;
    private readonly IPermissionsService _authz;
    /// <summary>
    /// The principal whose permissions are checked and whose user id is stored in the move history
    /// event.
    /// </summary>
    private readonly IPrincipal _user;
    private readonly ILogger<MoveItemHandler> _logger;
    private readonly IQueueService _queueService;
    private readonly IFileStorageRepository _fileRepository;
    private readonly MvcFormFieldCollectionProxy.Factory _mvcFormFieldCollectionProxy;
    private readonly IFieldResultConverter _resultConverter;
    private readonly ItemService _itemService;

    public MoveItemHandler(IUrlHelper urlHelper, IndexingReadContext readModel, IPageManagementService pageManagement,
        IMediator mediator, IPermissionsService authz, IPrincipal user, IQueueService queueService,
        ILogger<MoveItemHandler> logger, IFileStorageRepository fileRepository, MvcFormFieldCollectionProxy.Factory mvcFormFieldCollectionProxy,
        IFieldResultConverter resultConverter, ItemService itemService)
    {
        _urlHelper = urlHelper;
        _readModel = readModel;
        _pageManagement = pageManagement;
        _mediator = mediator;
        _authz = authz;
        _user = user;
        _queueService = queueService;
        _logger = logger;
        _fileRepository = fileRepository;
        _mvcFormFieldCollectionProxy = mvcFormFieldCollectionProxy;
        _resultConverter = resultConverter;
        _itemService = itemService;
    }

    public async Task<string> Handle(MoveItem message, CancellationToken cancellationToken)
    {
        // Both guards run before anything is written, so a refused request leaves metadata, queues
        // and history unchanged.
        guard(message);
        await guardSourceItem(message, cancellationToken);

        // The source queue must be known here because AddMovedEvent below reads
        // SourceQueueId.Value.
        if (!message.SourceQueueId.HasValue)
            message.SourceQueueId = await _readModel.Items.AsNoTracking()
                .Where(i => i.Id == message.ItemId)
                .Select(i => i.Queue.Id)
                .FirstOrDefaultAsync(cancellationToken);

        // The target queue is resolved before metadata is written, so a page without a default
        // queue throws before the file changes.
        var targetQueue = await getTargetQueue(message, cancellationToken);
        // This runs before the move, so the form is parsed against the fields of the page that
        // owns the item's current, source queue.
        var item = await updateMetadata(message, cancellationToken);

        await _itemService.MoveToQueue(item.Id, targetQueue,  cancellationToken, true);
        await AddMovedEvent(item.File.Id, message.SourceQueueId.Value, targetQueue);

        // The next step and the redirected page read the read model, so the move has to show there
        // first.
        await waitForRead(cancellationToken, item, targetQueue);

        var isPreprocessor = await queuePreProcessor(message, cancellationToken);

        if (isPreprocessor)
            return _urlHelper.Action("Pending", "Indexing", new { itemId = item.Id, message.SourceQueueId, message.Filter });

        return _urlHelper.Action("Detail", "Indexing", new { itemId = item.Id, message.SourceQueueId, message.Filter });
    }

    /// <summary>
    /// Returns false with no side effects when the target id is empty, no indexing page has it, or
    /// the page has no enabled pre-processor. Otherwise it dequeues the item, waits for the
    /// Dequeued status and then creates the pre-processor.
    /// </summary>
    private async Task<bool> queuePreProcessor(MoveItem message, CancellationToken cancellationToken)
    {
        StringValues targetPageId = message.Collection["moveTo.target"];
        if (string.IsNullOrEmpty(targetPageId))
            return false;
        
        var targetPage = _pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p => p.Id == targetPageId);
        if (targetPage is null || !targetPage.PreProcessors.Where(p => p.Enabled).Any())
            return false;

        await _mediator.Send(new DequeueItemCommand(message.ItemId),
            cancellationToken);
        
        try
        {
        // The optimistic timeout cancels ct after 30 seconds, which the reload and the delay
        // observe. The resulting TimeoutRejectedException is swallowed after a warning is logged,
        // so the pre-processor is created even if the status never turned Dequeued.
        await Policy.TimeoutAsync(TimeSpan.FromSeconds(30), TimeoutStrategy.Optimistic, (context, span, result) =>
            {
                _logger.LogWarning("Failed to wait for refresh.");
                return result;
            })
            .ExecuteAsync(async ct =>
            {
                while (!ct.IsCancellationRequested)
                {
                    var readItem = await _readModel.Items.Include(i => i.Queue)
                        .FirstAsync(dto => dto.Id == message.ItemId, cancellationToken);

                    // The context tracks readItem, so a repeated query would hand back the cached
                    // instance; ReloadAsync refreshes its values from the database on each pass.
                    await _readModel.Entry(readItem).ReloadAsync(ct);

                    if (readItem.Status == Status.Dequeued)
                        break;

                    // Polls every 50 ms, so the wait is bounded only by the 30-second timeout.
                    await Task.Delay(50, ct);
                }
            }, cancellationToken);
        }
        catch (TimeoutRejectedException)
        {
        }

        await  _mediator
            .Send(new CreatePreProcessorCommand(message.ItemId),
                cancellationToken);

        return true;
    }
    

    /// <summary>
    /// Throws InvalidOperationException when no indexing page has the target id, because allowed is
    /// true only when every page id differs from it. It returns 403 when the user lacks
    /// IndexingPageView on that page.
    /// </summary>
    private void guard(MoveItem message)
    {
        StringValues targetPageId = message.Collection["moveTo.target"];
        var allowed = _pageManagement.GetPages().OfType<IIndexingPage>()
            .All(p => p.Id != targetPageId);
        if (allowed)
            throw new InvalidOperationException($"Target page {targetPageId} does not exist");
        
      
        if (_authz.Authorize(_user, IndexingResource.ForPage(targetPageId), OperationList.IndexingPageView))
            return;

        _logger.LogWarning("Cannot move to page {pageId}", targetPageId);
        throw new HttpResponseException(HttpStatusCode.Forbidden, "Cannot access resource");
    }

    /// <summary>
    /// The source page is the first indexing page whose queue types include the item's queue type.
    /// If no page lists that type, or the user cannot view the page, the request ends in 403.
    /// </summary>
    private async Task guardSourceItem(MoveItem message, CancellationToken cancellationToken)
    {
        var sourceQueueTypeId = await _readModel.Items.AsNoTracking()
            .Where(i => i.Id == message.ItemId)
            .Select(i => i.Queue.TypeId)
            .FirstOrDefaultAsync(cancellationToken);

        var sourcePage = _pageManagement.GetPages().OfType<IIndexingPage>()
            .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == sourceQueueTypeId));

        if (sourcePage is not null &&
            _authz.Authorize(_user, IndexingResource.ForPage(sourcePage.Id), OperationList.IndexingPageView))
            return;

        _logger.LogWarning("Cannot move item {itemId}", message.ItemId);
        throw new HttpResponseException(HttpStatusCode.Forbidden, "Cannot access resource");
    }

    /// <summary>
    /// The user is passed on so the queue service can resolve the default queue for this user. A
    /// null result throws InvalidOperationException.
    /// </summary>
    private async Task<Guid> getTargetQueue(MoveItem message, CancellationToken cancellationToken)
    {
        StringValues targetPageId = message.Collection["moveTo.target"];

        var queueId = await _queueService.GetDefaultQueueForPage(targetPageId, cancellationToken, _user);
        if (queueId is null)
            throw new InvalidOperationException("Target queue could not be found");

        return queueId.Value;
    }

    /// <summary>
    /// Loads the read-model item with its queue and file, then merges the parsed values into the
    /// file's existing metadata and commits. The returned item still refers to the source queue.
    /// </summary>
    private async Task<ItemDto> updateMetadata(MoveItem message, CancellationToken cancellationToken)
    {

        var item = await _readModel.Items
            .Include(dto => dto.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(dto => dto.Id == message.ItemId);

        var file = _fileRepository.Get(item.File.Id);

        var existingMetadata = file.Metadata;
        var newMetadata = await getMetadata(message.Collection, item, cancellationToken);
        existingMetadata.Merge(newMetadata);

        await _fileRepository.Commit();

        return item;
    }

    async Task<IMetadataCollection> getMetadata(IFormCollection messageFormCollection, ItemDto item,
        CancellationToken ct)
    {
        // First throws when no indexing page lists the item's queue type.
        IEnumerable<Administration.Fields.Field> destFields = _pageManagement.GetPages().OfType<IIndexingPage>()
            .First(p => p.QueueTypes.Any(t => t.Id == item.Queue.TypeId)).Fields;

        var formFields = _mvcFormFieldCollectionProxy(messageFormCollection, destFields);
        var metadata = await _resultConverter.ParseFieldResults(formFields, destFields, ct);


        // The two legacy values are appended after parsing, so they are added whether or not the
        // page defines such fields.
        legacyMetadata(messageFormCollection, metadata);

        return metadata;
    }


    /// <summary>
    /// Both queues are loaded in one query, and the event receives them together with every
    /// indexing page. The file is fetched from the repository and committed on its own, separately
    /// from the metadata commit.
    /// </summary>
    public async Task AddMovedEvent(Guid fileId, Guid sourceQueueId, Guid targetQueueId)
    {
        

       var queues = await _readModel.Queues
            .Where(q => (new[] {sourceQueueId, targetQueueId }).Contains(q.Id)).ToListAsync();
    
     
        var sourcePage = _pageManagement.GetPages().OfType<IIndexingPage>();
        var file = _fileRepository.Get(fileId);
        file.History.Add(new IndexingItemMoved(_user.GetUserId(), sourceQueueId, targetQueueId,queues, sourcePage  ));
        await _fileRepository.Commit();
    }

    /// <summary>
    /// Reads the raw form keys "rejectComments" and "moveFileField". A missing key gives an empty
    /// StringValues value rather than an exception.
    /// </summary>
    static void legacyMetadata(IFormCollection messageFormCollection, IMetadataCollection metadata)
    {
        metadata.Add(new SingleMetadataItem("reject.comments") {Value = messageFormCollection["rejectComments"]});
        metadata.Add(new SingleMetadataItem("moveFileField") {Value = messageFormCollection["moveFileField"]});
    }

    /// <summary>
    /// Same polling scheme as the pre-processor wait, but it stops once the item's QueueId equals
    /// the target queue. On timeout it logs a warning and returns normally.
    /// </summary>
    private async Task waitForRead(CancellationToken cancellationToken, ItemDto item, Guid targetQueue)
    {
        try
        {
        await Policy.TimeoutAsync(TimeSpan.FromSeconds(30), TimeoutStrategy.Optimistic, (context, span, result) =>
            {
                _logger.LogWarning("Failed to wait for refresh.");
                return result;
            })
            .ExecuteAsync(async ct =>
            {
                while (!ct.IsCancellationRequested)
                {
                    var readItem = await _readModel.Items.FirstAsync(dto => dto.Id == item.Id, cancellationToken);
                    await _readModel.Entry(readItem).ReloadAsync(ct);
                    if (readItem.QueueId == targetQueue)
                    {
                        break;
                    }

                    await Task.Delay(50, ct);
                }
            }, cancellationToken);
        }
        catch (TimeoutRejectedException)
        {
        }
    }
}
