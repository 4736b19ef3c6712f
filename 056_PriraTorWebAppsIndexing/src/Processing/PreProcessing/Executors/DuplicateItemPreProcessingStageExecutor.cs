/*
 * Pre-processing stage that copies the current item into a queue chosen by a configured lookup,
 * falling back to the item's own queue when the lookup finds nothing. An item whose metadata
 * already holds a duplicatedFromId entry is skipped, so copies aren't duplicated again. The copy
 * is made through a mediator command, and a duplicated event is then written to the history of
 * both the original file and the new item's file, each with its own commit. If the new item can't
 * be loaded from the event repository, the stage returns an error with no next stage.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

public class DuplicateItemPreProcessingStageExecutor : PreProcessorStageExecutorBase<DuplicateItemStage>
{
    private readonly IFileStorageRepository _fileRepository;
    private readonly SettingsManager _settingsManager;
    private readonly ILogger<DuplicateItemPreProcessingStageExecutor> _logger;
    private readonly IQueueLocator _queueLocator;
    private readonly IMediator _mediator;
    private readonly IndexingReadContext _indexingReadContext;
    private readonly IStageResolverHelper _stageLocator;
    private readonly IRepository<IDomainEvent> _repository;

    public DuplicateItemPreProcessingStageExecutor(IFileStorageRepository fileRepository, SettingsManager settingsManager, ILogger<DuplicateItemPreProcessingStageExecutor> logger, IQueueLocator queueLocator, IMediator mediator, IndexingReadContext indexingReadContext, IStageResolverHelper stageLocator, IRepository<IDomainEvent> repository)
    {
        _fileRepository = fileRepository;
        _settingsManager = settingsManager;
        _logger = logger;
        _queueLocator = queueLocator;
        _mediator = mediator;
        _indexingReadContext = indexingReadContext;
        _stageLocator = stageLocator;
        _repository = repository;
    }

    public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, DuplicateItemStage configuration, CancellationToken cancellationToken)
    {
        var file = _fileRepository.Get(context.FileId);

        if(file.Metadata.Any(y => y.Id == "duplicatedFromId"))
        {
            _logger.LogWarning("Unable to duplicate this item as it has already been duplicated");

            // The skip result still carries the next stage, so processing moves on without
            // duplicating.
            return new PreProcessorStageExecutionResult(context.JobId)
            {
                Splits = false,
                NextStage = getNextStage(context),
                IsSkip = true,
                IsError = false,
                IsIndexed = false,
                External = false,
            };
        }

        var queueId = await getQueue(configuration.Target, context);

        _logger.LogInformation("Calculated target queue with id: {queueId}", queueId);

        // The value returned by the command is passed to the event repository below to load the
        // new item.
        var duplicateResult = await _mediator.Send(new DuplicateItemCommand(context.ItemId, queueId), cancellationToken);

        // The original file's history is written before the copy is looked up, so it is recorded
        // even when that lookup fails.
        await logHistoryEvent(context.FileId, new MetadataCollection());

        var item = _repository.Get<Item>(duplicateResult);

        if(item == null)
        {
            _logger.LogError("Unable to locate duplicated item in order to add history");
            // Only NextStage and IsError are set here; the other flags keep their defaults.
            return new PreProcessorStageExecutionResult(context.JobId)
            {
                NextStage = null,
                IsError = true
            };
        }

        // The new item's own file gets the same duplicated event, so both sides of the copy show
        // it in their history.
        await logHistoryEvent(item.FileId, new MetadataCollection());

        return successResult(context);
    }

    private Guid? getNextStage(PreProcessorStageContext context)
    {
        return _stageLocator.GetNextStage(context);
    }

    private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context)
    {
        return new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = getNextStage(context),
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false,
        };
    }

    /// <summary>
    /// Evaluates the queue lookup against the file's metadata and the global settings, then asks
    /// the queue locator for a match. When it returns no value, the item's current QueueId from the
    /// read model is used instead.
    /// </summary>
    private async Task<Guid> getQueue(QueueLookup target, PreProcessorStageContext context)
    {
        var filterContext = buildContext(context);
        var lookup = await target.ApplyFilter(filterContext);
        var queueId = await _queueLocator.Locate(lookup);

        if(queueId.HasValue)
        {
            return queueId.Value;
        }

        return await _indexingReadContext.Items.Where(y => y.Id == context.ItemId).Select(y => y.QueueId).FirstOrDefaultAsync();
    }

    private FilterHelper buildContext(PreProcessorStageContext context)
    {
        var file = _fileRepository.Get(context.FileId);

        var builder = new FilterContextBuilderFactory().Default()
            .AddFileMetadata(file.Metadata)
            .AddMetadata(file.Metadata)
            .AddGlobalPlaceholders(_settingsManager);

        return new FilterHelper(builder.Build());
    }

    /// <summary>
    /// Loads the file, appends a duplicated event attributed to "System" and commits immediately,
    /// so each call persists on its own.
    /// </summary>
    private async Task logHistoryEvent(Guid fileId, IMetadataCollection metadata)
    {
        _fileRepository.Get(fileId).History.Add(new IndexingItemDuplicatedEvent("System", metadata));

        await _fileRepository.Commit();
    }
}
