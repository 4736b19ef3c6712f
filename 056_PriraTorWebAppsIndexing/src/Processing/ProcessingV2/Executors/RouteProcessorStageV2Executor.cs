/*
 * Moves an indexed item to a queue chosen by a processing stage's configuration and reports both
 * the queue it came from and the queue it went to. Execute gets the user's profile summary and
 * builds one placeholder context from the user, settings, metadata, file metadata, frontends,
 * action and earlier stages. When the item exists in the read model, the item is added to that
 * context as well. The context resolves the configured target into a queue id through
 * IQueueLocator and expands placeholders in the comments. A RouteItemCommand then goes through the
 * mediator, and the result metadata holds the comments plus Target and Source objects describing
 * both queues.
 */
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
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
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IStageMetadataCollection = PriraTor.WebApps.Metadata.IReadOnlyMetadataCollection;
using IFrontendMetadataCollection = PriraTor.WebApps.Metadata.IReadOnlyMetadataCollection;
using System.Linq;
using PriraTor.WebApps.Indexing.Helpers;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class RouteProcessorStageV2Executor : StageExecutorBase<RouteProcessorStage>
{
    private readonly IMediator _mediator;
    private readonly IProfileService _profileService;
    private readonly IQueueLocator _queueLocator;
    private readonly IActionLocator _actionLocator;
    private readonly SettingsModel _settingsModel;
    private readonly FileManagement.IFileStorageRepository _fileStorage;
    private readonly IndexingReadContext _indexingReadModel;
    private readonly ILogger<RouteProcessorStageV2Executor> _logger;

    public RouteProcessorStageV2Executor(IMediator mediator,
        IProfileService profileService,
        IQueueLocator queueLocator,
        IActionLocator actionLocator,
        SettingsModel settingsModel,
        FileManagement.IFileStorageRepository fileStorage,
        IndexingReadContext indexingReadModel,
        ILogger<RouteProcessorStageV2Executor> logger)
    {
        _mediator = mediator;
        _profileService = profileService;
        _queueLocator = queueLocator;
        _actionLocator = actionLocator;
        _settingsModel = settingsModel;
        _fileStorage = fileStorage;
        _indexingReadModel = indexingReadModel;
        _logger = logger;
    }

    public override async Task<ProcessorStageV2Result> Execute(RouteProcessorStage configuration,
        ProcessorStageV2Context context,
        CancellationToken cancellationToken)
    {
        var user = await _profileService.GetSummary(context.UserId);
        // One filter context serves both the target and the comments, so the file and item lookups
        // happen once per run.
        var filter = await buildFilter(context, user);

        // Object initializer members are evaluated in order, so the queue is resolved, and may
        // throw, before the comments are processed.
        var target = new RouteTarget
        {
            QueueId = await getTarget(configuration, filter),
            Comments = await getComments(configuration, filter)
        };

        _logger.LogInformation("Routing document to {@target}",
            target);

        // The item is routed before the queue lookups for the result metadata run.
        await route(target, context, cancellationToken);

        return new ProcessorStageV2Result
        {
            Status = ResultStatus.Success,
            Metadata = await buildResultMetadata(target, context.QueueId),
            StageName = configuration.Alias
        };
    }

    /// <summary>
    /// Returns a flat Comments entry plus two nested objects, Target and Source, each with the same
    /// seven fields from IQueueLocator.LookupQueueInfo. The Target lookup uses the resolved queue
    /// id, and the Source lookup uses the queue id from the stage context.
    /// </summary>
    private async Task<IMetadataCollection> buildResultMetadata(RouteTarget target,
        Guid sourceQueueId)
    {
        var result = new List<IMetaDataItem>
        {
            new SingleMetadataItem("Comments", target.Comments)
        };

        // sourceInfo holds the target queue's info here, since it is looked up by target.QueueId.
        var sourceInfo = await _queueLocator.LookupQueueInfo(target.QueueId);

        var targetQueue = new ObjectMetadataItem("Target")
        {
            new SingleMetadataItem("QueueId", sourceInfo.QueueId.ToString()),
            new SingleMetadataItem("QueueName", sourceInfo.QueueName),
            new SingleMetadataItem("QueueTypeId", sourceInfo.QueueTypeId.ToString()),
            new SingleMetadataItem("QueueTypeName", sourceInfo.QueueTypeName),
            new SingleMetadataItem("QueueTypeType", sourceInfo.QueueTypeType),
            new SingleMetadataItem("PageId", sourceInfo.PageId),
            new SingleMetadataItem("PageName", sourceInfo.PageName)
        };

        result.Add(targetQueue);

        // sourceQueueId is the context.QueueId passed in by Execute, the queue recorded for the
        // item when the stage ran.
        var sourceQueueInfo = await _queueLocator.LookupQueueInfo(sourceQueueId);

        var sourceQueue = new ObjectMetadataItem("Source")
        {
            new SingleMetadataItem("QueueId", sourceQueueInfo.QueueId.ToString()),
            new SingleMetadataItem("QueueName", sourceQueueInfo.QueueName),
            new SingleMetadataItem("QueueTypeId", sourceQueueInfo.QueueTypeId.ToString()),
            new SingleMetadataItem("QueueTypeName", sourceQueueInfo.QueueTypeName),
            new SingleMetadataItem("QueueTypeType", sourceQueueInfo.QueueTypeType),
            new SingleMetadataItem("PageId", sourceQueueInfo.PageId),
            new SingleMetadataItem("PageName", sourceQueueInfo.PageName)
        };

        result.Add(sourceQueue);

        return new MetadataCollection(result);
    }

    /// <summary>
    /// Null or empty comments become string.Empty. Text containing filter syntax is run through
    /// FilterHelper, and anything else is returned as written.
    /// </summary>
    private async Task<string> getComments(RouteProcessorStage routeProcessorStage,
        IFilterContext filter)
    {
        var comments = routeProcessorStage.Comments;

        if (comments.IsNullOrEmpty())
        {
            return string.Empty;
        }

        if (FilterHelper.ContainsFilters(comments))
        {
            var helper = new FilterHelper(filter);
            return await helper.Process(comments);
        }

        return comments;
    }

    /// <summary>
    /// The builder stays open until after the item query, so that AddItem can be applied only when
    /// the item exists.
    /// </summary>
    private async Task<IFilterContext> buildFilter(
        ProcessorStageV2Context context,
        Account.IProfile profile)
    {
        var file = _fileStorage.Get(context.FileId);

        var injectorBuilder = new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(context.Metadata)
            .AddFileMetadata(file.Metadata)
            .AddFrontends(context.Frontends,
                getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(context.Stages);

        // Reads the item without change tracking and with its Queue and File loaded. A missing
        // item leaves item placeholders out instead of failing the stage.
        var dto = await _indexingReadModel.Items
            .AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == context.ItemId);

        if (dto != null)
        {
            injectorBuilder.AddItem(dto, _settingsModel);
        }

        return injectorBuilder.Build();
    }

    /// <summary>
    /// Null when the locator finds no action for ActionId.
    /// </summary>
    private IEnumerable<IFrontEnd> getActionFrontends(ProcessorStageV2Context context) =>
        _actionLocator.For(context.ActionId)?.Frontends;

    private async Task<Guid> getTarget(RouteProcessorStage configuration,
        IFilterContext filter)
    {
        // The target template is expanded with the shared context. The expanded value and the
        // CreateQueue setting are then handed to the locator.
        var target = await configuration.Target.ApplyFilter(filter);

        var queueId = await _queueLocator.Locate(target,
            configuration.CreateQueue);

        // A null id from the locator throws, which stops the stage before any routing command is
        // sent.
        if (queueId == null)
        {
            throw new Exception("Queue could not be matched");
        }

        return queueId.Value;
    }

    private async Task route(RouteTarget target,
        ProcessorStageV2Context stage,
        CancellationToken cancellationToken)
    {
        // The command carries the acting user and the processed comments. Within this class the
        // cancellation token is passed only to this send, not to the profile, item or queue
        // lookups.
        await _mediator.Send(new RouteItemCommand(stage.ItemId, target.QueueId)
        {
            UserId = stage.UserId,
            Comments = target.Comments
        }, cancellationToken);
    }
}
