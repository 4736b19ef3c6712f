/*
 * Moves a processing item into an indexing queue that is chosen by evaluating the stage's target
 * filter, then records the move. Execute builds one filter context from the user's profile, the
 * global settings, the context and file metadata, the frontends, the action and the stages. That
 * context resolves both the target queue and any placeholders in the stage comments. After the
 * move, a notification is raised for the item, a history event is appended to the item's file and
 * committed, and the stage result carries metadata describing the comments and the target and
 * source queues.
 */
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Templates;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.Notifications;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Queries;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

/// <summary>
/// Stage executor for OutputToIndexingProcessorStage with injected services. Two
/// IndexingReadContext parameters are kept as separate fields: one serves the history-event
/// lookups, the other loads the item for the filter context.
/// </summary>
internal class OutputToIndexingProcessorStageV2Executor(
    ItemService itemService,
    IMediator mediator,
    IndexingReadContext readModel,
    IPageManagementService pageManagement,
    IFileStorageRepository fileStorage,
    INotificationsBulkhead notifications,
    IProfileService profileService,
    IActionLocator actionLocator,
    IQueueLocator queueLocator,
    SettingsModel settingsModel,
    IndexingReadContext indexingReadModel,
    ILogger<OutputToIndexingProcessorStageV2Executor> logger)
    : StageExecutorBase<OutputToIndexingProcessorStage>
{
    private readonly ItemService _itemService = itemService;
    private readonly IMediator _mediator = mediator;
    private readonly IndexingReadContext _readModel = readModel;
    private readonly IPageManagementService _pageManagement = pageManagement;
    private readonly IFileStorageRepository _fileStorage = fileStorage;
    private readonly INotificationsBulkhead _notifications = notifications;
    private readonly IProfileService _profileService = profileService;
    private readonly IActionLocator _actionLocator = actionLocator;
    private readonly IQueueLocator _queueLocator = queueLocator;
    private readonly SettingsModel _settingsModel = settingsModel;
    private readonly IndexingReadContext _indexingReadModel = indexingReadModel;
    private readonly ILogger<OutputToIndexingProcessorStageV2Executor> _logger = logger;

    public override async Task<ProcessorStageV2Result> Execute(OutputToIndexingProcessorStage configuration,
        ProcessorStageV2Context context,
        CancellationToken cancellationToken)
    {
        // The profile is loaded before the filter is built so that user values are available to
        // the target filter and the comment placeholders.
        var profile = await _profileService.GetSummary(context.UserId);

        var filter = await buildFilter(context, profile);

        // If no queue matches, getQueueId throws, so the item is not moved and no notification or
        // history event is produced.
        var queueId = await getQueueId(configuration, filter);

        // The payload's source and target queue ids, not the context's, feed the history event and
        // the log line below.
        var movePayload = await _itemService
            .MoveToQueue(context.ItemId, queueId, cancellationToken:cancellationToken);

        _notifications.Created(context.ItemId);
        
        // Comments are resolved against the same filter context as the queue, and are null when
        // the stage defines none.
        var outputComments = await getComments(configuration, context, filter);
        
        // create system event
        await this.addFileOutputEvent(movePayload.ItemId, context.UserId, movePayload.SourceQueueId, movePayload.TargetQueueId, outputComments);
        
        _logger.LogInformation($"Exporting to indexing page with source queueid: {movePayload.SourceQueueId} to target queueid: {movePayload.TargetQueueId}");
        return new ProcessorStageV2Result
        {
            Status = ResultStatus.Completed,
            Metadata = await buildResultMetadata(outputComments, queueId, context.QueueId),
            StageName = configuration.Alias,
        };
    }
    /// <summary>
    /// Builds three entries in order: a flat Comments value, then a Target object, then a Source
    /// object, each carrying the queue id, name, type id, type name, type kind, page id and page
    /// name. The Comments key comes from nameof on the parameter, so renaming the parameter changes
    /// the metadata key.
    /// </summary>
    private async Task<IMetadataCollection> buildResultMetadata(string? Comments, Guid targetQueueId, Guid sourceQueueId)
    {
        List<IMetaDataItem> result = [
            new SingleMetadataItem(nameof(Comments), Comments)
        ];
        
        // Each queue side is looked up separately, so there are two locator calls per result.
        var targetQueue = await _queueLocator.LookupQueueInfo(targetQueueId);
        var destinationList = new ObjectMetadataItem("Target"){
            new SingleMetadataItem("QueueId", targetQueue.QueueId.ToString()),
            new SingleMetadataItem("QueueName", targetQueue.QueueName),
            new SingleMetadataItem("QueueTypeId", targetQueue.QueueTypeId.ToString()),
            new SingleMetadataItem("QueueTypeName", targetQueue.QueueTypeName),
            new SingleMetadataItem("QueueTypeType", targetQueue.QueueTypeType),
            new SingleMetadataItem("PageId", targetQueue.PageId),
            new SingleMetadataItem("PageName", targetQueue.PageName),
        };
        
        result.Add(destinationList);

        var sourceQueue = await _queueLocator.LookupQueueInfo(sourceQueueId);

        var sourceList = new ObjectMetadataItem("Source"){
            new SingleMetadataItem("QueueId", sourceQueue.QueueId.ToString()),
            new SingleMetadataItem("QueueName", sourceQueue.QueueName),
            new SingleMetadataItem("QueueTypeId", sourceQueue.QueueTypeId.ToString()),
            new SingleMetadataItem("QueueTypeName", sourceQueue.QueueTypeName),
            new SingleMetadataItem("QueueTypeType", sourceQueue.QueueTypeType),
            new SingleMetadataItem("PageId", sourceQueue.PageId),
            new SingleMetadataItem("PageName", sourceQueue.PageName),
        };

        result.Add(sourceList);

        return new MetadataCollection(result);
    }
    private async Task addFileOutputEvent(Guid item, string userId, Guid sourceQueueId, Guid targetQueueId, string? comments)
    {
        // Projects only the item id and its file id, without change tracking, because only the
        // file id is needed to reach stored history.
        var itemInfo = await _readModel.Items
            .AsNoTracking()
            .Where(dto => dto.Id == item)
            .Select(dto =>
            new
            {
                id = dto.Id,
                fileId = dto.File.Id
            }).FirstOrDefaultAsync();

        var sourceQueue = await _readModel.Queues
            .AsNoTracking()
            .FirstOrDefaultAsync(y => y.Id == sourceQueueId);
            
        var targetQueue = await _readModel.Queues
            .AsNoTracking()
            .FirstOrDefaultAsync(y => y.Id == targetQueueId);

        // The file comes from file storage rather than the read model because the event must be
        // added to the stored entity and then committed.
        var file = _fileStorage.Get(itemInfo.fileId);

        // A missing file only logs a warning; the method returns early and the stage still reports
        // Completed.
        if (file == null)
        {
            _logger.LogWarning("Failed to find file {fileId}", itemInfo.fileId);
            return;
        }

        // A queue's page is the first indexing page whose QueueTypes contain the queue's TypeId.
        // FirstOrDefault lets either page be null when no page claims that type.
        var indexingPageList = _pageManagement.GetPages().OfType<IIndexingPage>();

        var sourcePage = indexingPageList.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == sourceQueue.TypeId));
        var targetPage = indexingPageList.FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == targetQueue.TypeId));
        
        file.History.Add(new ItemOutputToIndexingEvent(sourcePage, targetPage, sourceQueue, targetQueue, userId, comments));
        await _fileStorage.Commit();
    }

    /// <summary>
    /// Assembles the filter context in builder order. Default values come first, then user,
    /// settings placeholders, context metadata, file metadata, frontends, action and stages.
    /// </summary>
    private async Task<IFilterContext> buildFilter(ProcessorStageV2Context context, IProfile profile)
    {
        var fileEntity = _fileStorage.Get(context.FileId);
        
        var injectorBuilder = new FilterContextBuilderFactory()
            .Default()
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(context.Metadata)
            .AddFileMetadata(fileEntity.Metadata)
            .AddFrontends(context.Frontends, getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(context.Stages);

        // Queue and File are included so that AddItem can read the item's related data. If the
        // item is not found, item values are simply left out of the context.
        var item = await _indexingReadModel.Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == context.ItemId);
        
        if (item is not null)
            injectorBuilder.AddItem(item, _settingsModel);

        return injectorBuilder.Build();
    }

    private async Task<Guid> getQueueId(OutputToIndexingProcessorStage configuration, IFilterContext filter)
    {
        // The Target configuration is evaluated against the filter context to produce the queue
        // criteria. CreateQueue is then passed through to the locator, which returns null when
        // nothing is found.
        var queueFilter = await configuration.Target.ApplyFilter(filter);

        var queueId = await _queueLocator.Locate(queueFilter, configuration.CreateQueue);

        if (queueId is null)
            throw new Exception("Queue could not be matched");
        
        return queueId.Value;
    }
    
    private async Task<string?> getComments(OutputToIndexingProcessorStage stage, ProcessorStageV2Context context, IFilterContext filter)
    {
        // A null or empty Comments setting short-circuits to null, so no filter processing
        // happens.
        if (string.IsNullOrEmpty(stage.Comments))
        {
            return null;
        }

        var comments = stage.Comments;
        
        // Text without filter expressions is returned unchanged; only text containing them is run
        // through FilterHelper with the shared context.
        if (FilterHelper.ContainsFilters(comments))
        {
            var profile = await _profileService.GetSummary(context.UserId); 
            var filterResult = await new FilterHelper(filter).Process(comments);
                           
            comments = filterResult;
        }

        return comments;
    }

    private IEnumerable<IFrontEnd>? getActionFrontends(ProcessorStageV2Context context)
    {
        // The null-conditional yields null frontends when the action cannot be located, and that
        // null is handed to AddFrontends.
        return _actionLocator.For(context.ActionId)?.Frontends;
    }

    /// <summary>
    /// Resolves a queue by type id and name through a mediator query, returning its id when Found
    /// and otherwise throwing InvalidOperationException.
    /// </summary>
    private async Task<Guid> getQueueIdByName(Guid? typeId, string name)
    {
        var res = await _mediator.Send(new GetQueueByNameQuery(typeId!, name));

        if (res.Found)
            return res.QueueId;
        
        throw new InvalidOperationException("Could not find appropriate queue with name");
    }
}
