/*
 * Duplicates the current item into a queue resolved from the stage's queue lookup and records the
 * link in the history of both files. Execute resolves the target queue, falling back to the source
 * item's own queue, and sends a DuplicateItemCommand through MediatR. It then adds an
 * IndexingItemDuplicatedEvent to the source file naming the new item. After loading the new item
 * from the domain repository, it adds another event to that item's file naming the source. The new
 * item's id is returned as duplicatedItemId metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Classification;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class DuplicateItemProcessorStageV2Executor : StageExecutorBase<DuplicateItemProcessorStage>
{
    private readonly IProfileService _profileService;
    private readonly IActionLocator _actionLocator;
    private readonly SettingsModel _settingsModel;
    private readonly IFileStorageRepository _fileStorage;
    private readonly IQueueLocator _queueLocator;
    private readonly IndexingReadContext _indexingReadContext;
    private readonly IMediator _mediator;
    private readonly ILogger<ClassificationProcessorStageV2Executor> _logger;
    private readonly IRepository<IDomainEvent> _repository;

    public DuplicateItemProcessorStageV2Executor(
        IProfileService profileService,
        IActionLocator actionLocator,
        SettingsModel settingsModel,
        IFileStorageRepository fileStorage,
        ClassificationService classificationService,
        IQueueLocator queueLocator,
        IndexingReadContext indexingReadContext,
        ILogger<ClassificationProcessorStageV2Executor> logger,
        IMediator mediator,
        IRepository<IDomainEvent> repository)
    {
        _profileService = profileService;
        _actionLocator = actionLocator;
        _settingsModel = settingsModel;
        _fileStorage = fileStorage;
        _queueLocator = queueLocator;
        _indexingReadContext = indexingReadContext;
        _logger = logger;
        _mediator = mediator;
        _repository = repository;
    }

    public override async Task<ProcessorStageV2Result> Execute(DuplicateItemProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
    {
        // The queue must be resolved first because the command needs it.
        var queue = await getQueue(configuration.Target, context);
        _logger.LogInformation("Calculated target queue with id: {queueId}", queue);
        // The command returns the id of the created item, which the history entries and the result
        // metadata use.
        var targetItemId = await _mediator.Send(new DuplicateItemCommand(context.ItemId, queue), cancellationToken);

        // Source history is committed before the new item is loaded, so this entry stays saved
        // even when the lookup below fails.
        await logHistoryEvent(context.FileId, getMetadataSource(targetItemId));

        var newItem = _repository.Get<Domain.Item.Item>(targetItemId);

        // If the duplicate cannot be loaded, the stage reports Fail, and no target history entry
        // or metadata is produced.
        if (newItem is null)
        {
            _logger.LogError("Unable to locate duplicated item in order to add history");
            return new ProcessorStageV2Result
            {
                Status = ResultStatus.Fail
            };   
        }
        
        await logHistoryEvent(newItem.FileId, getMetadataTarget(context.ItemId));
        
        return new ProcessorStageV2Result
        {
            Metadata = new MetadataCollection
            {
                new SingleMetadataItem("duplicatedItemId", targetItemId.ToString())
            },
            StageName = configuration.Alias,
            Status = ResultStatus.Success
        };
    }

    /// <summary>
    /// Placeholders in the lookup are evaluated first, then the locator maps the result to a queue
    /// id. When nothing is located, the duplicate goes to the source item's current queue, or to
    /// the default Guid if the item is absent from the read model.
    /// </summary>
    private async Task<Guid> getQueue(QueueLookup target, ProcessorStageV2Context context)
    {
        var filter = await buildContext(context);
        var filteredQueueLookup = await target.ApplyFilter(filter);
        var queueId = await _queueLocator.Locate(filteredQueueLookup);

        if (queueId.HasValue)
        {
            return queueId.Value;
        }
        
        return await _indexingReadContext.Items.Where(y => y.Id == context.ItemId).Select(y => y.QueueId).FirstOrDefaultAsync();
    }
    
    /// <summary>
    /// The context combines the profile, stage metadata, file metadata, global settings, frontends,
    /// action, earlier stages and item, and the queue lookup's placeholders are evaluated against
    /// it.
    /// </summary>
    private async Task<FilterHelper> buildContext(ProcessorStageV2Context context)
    {
        var profile = await _profileService.GetSummary(context.UserId);
        var file = _fileStorage.Get(context.FileId);
        var item = await GetItem(context.ItemId);

        var filterContextBuilder = new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddMetadata(context.Metadata)
            .AddFileMetadata(file.Metadata)
            .AddGlobalPlaceholders(_settingsModel)
            .AddFrontends(context.Frontends, getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(context.Stages)
            .AddItem(item, _settingsModel);

        var context1 = filterContextBuilder.Build();
        var filter = new FilterHelper(context1);

        return filter;
    }

    /// <summary>
    /// Untracked read with queue and file included; an unknown id gives null, which is passed on to
    /// AddItem.
    /// </summary>
    private async Task<ItemDto> GetItem(Guid itemId)
    {
        var item = await _indexingReadContext
            .Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);

        return item;
    }

    private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context)
    {
        var action = _actionLocator.For(context.ActionId);
        return action?.Frontends;
    }

    /// <summary>
    /// Each call loads the file, appends one event attributed to "System" and commits storage, so
    /// the two history entries are saved separately.
    /// </summary>
    private async Task logHistoryEvent(Guid fileId, IMetadataCollection metadata)
    {
        var file = _fileStorage.Get(fileId);
		var activity = new IndexingItemDuplicatedEvent("System", metadata);

        file.History.Add(activity);

        await _fileStorage.Commit();
    }
    
    /// <summary>
    /// Metadata for the duplicate's history, pointing back to the source item.
    /// </summary>
    private IMetadataCollection getMetadataTarget(Guid sourceItemId)
    {
        return new MetadataCollection
        {
            new SingleMetadataItem("fromItemId", sourceItemId.ToString())
        };
    }
    
    /// <summary>
    /// Metadata for the source file's history, pointing forward to the duplicate.
    /// </summary>
    private IMetadataCollection getMetadataSource(Guid targetItemId)
    {
        return new MetadataCollection
        {
            new SingleMetadataItem("toItemId", targetItemId.ToString())
        };
    }
}
