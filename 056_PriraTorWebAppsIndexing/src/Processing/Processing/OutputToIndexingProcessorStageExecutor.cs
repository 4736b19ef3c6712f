/*
 * Moves an indexing item into a queue chosen by the stage's target filter and records the move in
 * the stored file's history. Execute checks the stage type, resolves the target queue from the
 * requesting user's profile and the payload metadata, moves the item through ItemService, raises a
 * created notification and then appends an output event to the file. The resolved stage is kept in
 * the Stage property after each call. If no queue matches, an exception is thrown before anything
 * moves, while a missing file only logs a warning after the move has already happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.Notifications;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using MediatR;
using Serilog;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Indexing.Processing.Processor;
using PriraTor.WebApps.Indexing.Queries;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.Filter;

namespace PriraTor.WebApps.Indexing.Processing.Processing
{
    [Obsolete("Replaced with Processing V2")]
    internal class OutputToIndexingProcessorStageExecutor : IProcessorStageExecutor<OutputToIndexingProcessorStage>
    {
        private readonly ItemService _itemService;
        private readonly IMediator _mediator;
        private readonly IndexingReadContext _readModel;
        private readonly IPageManagementService _pageManagement;
        private readonly IFileStorageRepository _fileStorage;
        private readonly IRepository<IDomainEvent> _repository;
        private readonly INotificationsBulkhead _notifications;
        private readonly IProfileService _profileService;
        private readonly IQueueLocator _queueLocator;

        /// <summary>
        /// Serilog logger tagged with this class as its source context; in this class it writes
        /// only the missing-file warning.
        /// </summary>
        private readonly ILogger
            _logger =
                Log.ForContext<OutputToIndexingProcessorStageExecutor>();
        public OutputToIndexingProcessorStageExecutor(
            ItemService itemService,
            IMediator mediator,
            IndexingReadContext readModel,
            IPageManagementService pageManagement,
            IFileStorageRepository fileStorage,
            IRepository<IDomainEvent> repository,
            INotificationsBulkhead notifications,
            IProfileService profileService,
            IQueueLocator queueLocator
        )
        {
            _itemService = itemService;
            _mediator = mediator;
            _readModel = readModel;
            _pageManagement = pageManagement;
            _fileStorage = fileStorage;
            _repository = repository;
            _notifications = notifications;
            _profileService = profileService;
            _queueLocator = queueLocator;
        }

        /// <inheritdoc />
        public async Task<ProcessorStageResult>
            Execute(ProcessorStageContext context,
                CancellationToken cancellationToken)
        {
            // Any other stage type is rejected here, so the rest of the method works with the
            // typed OutputToIndexingProcessorStage.
            if (context.Stage is not OutputToIndexingProcessorStage stage)
            {
                throw new InvalidOperationException(
                    "Provided stage configuration is not of a valid type");
            }

            // Kept so the stage configuration of the latest run is visible through the Stage
            // property.
            Stage = stage;

            //Lookup queue
            var queueId = await getQueueId(stage, context);

            //Move to specified queue
            var item = _repository.Get<Item>(context.ItemId);
            await _itemService.MoveToQueue(context.ItemId, queueId, cancellationToken);
            _notifications.Created(item!.Id);

            // The source queue is the QueueId of the item object fetched before MoveToQueue ran,
            // and the target is the queue resolved above.
            await addFileOutputEvent(item!, context.Payload.User, item!.QueueId, queueId);

            return new ProcessorStageResult
            {
                Id = context.Stage.Id,
                State = StageStatus.Success
            };
        }

        private async Task<Guid> getQueueId(
            OutputToIndexingProcessorStage configuration, ProcessorStageContext context)
        {
            // The user's profile summary goes into the filter context so that user tokens in the
            // configured target can be resolved.
            var profile = await _profileService.GetSummary(context.Payload.User);

            //Resolve target queue tokens
            var context2 = buildContext(profile, context.Payload.Metadata);
            var target = await
                configuration.Target.ApplyFilter(context2);

            // The pattern { } matches only a non-null result, so when the locator finds nothing a
            // plain Exception stops the stage before the item is moved.
            if (await _queueLocator.Locate(target) is not { } result)
            {
                throw new Exception("Queue could not be matched");
            }

            return result;
        }

        private async Task addFileOutputEvent(Item item, string requestUserId, Guid sourceQueueId, Guid targetQueueId)
        {
            var fileId = item.FileId;
            var file = _fileStorage.Get(fileId);
            // Without a stored file there is nowhere to write history, so the method logs and
            // returns, and the queue move made in Execute stays in place.
            if (file is null)
            {
                _logger.Warning("Failed to find file {fileId}", fileId);
                return;
            }

            // Queues are found in the read model by id, and each page is the first IIndexingPage
            // whose queue types include that queue's type id.
            var sourceQueue = _readModel.Queues.Where(q => q.Id == sourceQueueId).FirstOrDefault();
            var targetQueue = _readModel.Queues.Where(q => q.Id == targetQueueId).FirstOrDefault();
            var n = _pageManagement.GetPages();
            var sourcePage = n.OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == sourceQueue.TypeId));
            var targetPage = n.OfType<IIndexingPage>().FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == targetQueue.TypeId));
            // The event records both pages, both queues and the requesting user, and Commit
            // persists the updated history through file storage.
            file.History.Add(new ItemOutputToIndexingEvent(sourcePage, targetPage, sourceQueue, targetQueue, requestUserId));
            await _fileStorage.Commit();
        }

        /// <summary>
        /// Build a context with User and Metadata
        /// </summary>
        private IFilterContext buildContext(IProfile profile, IMetadataCollection metadata)
        {
            // Starts from the default filter context and adds the user profile and then the
            // metadata, so filters can use both.
            return new FilterContextBuilderFactory()
                .Default()
                .AddUser(profile)
                .AddMetadata(metadata)
                .Build();
        }

        private async Task<Guid> getQueueIdByName(Guid? typeId, string? name)
        {
            // Asks MediatR for a queue by an optional type id and name; a response with Found
            // false becomes an InvalidOperationException.
            var query = new GetQueueByNameQuery(typeId, name);
            var response = await _mediator.Send(query);

            if (response.Found)
            {
                return response.QueueId;
            }

            throw new InvalidOperationException("Could not find appropriate queue with name");
        }

        /// <inheritdoc />
        public bool Rollback(ProcessorStageContext context)
        {
            //No rollback function for this
            return true;
        }

        /// <summary>
        /// Assigned on every Execute call; null! only satisfies nullable analysis until the first
        /// call.
        /// </summary>
        public OutputToIndexingProcessorStage Stage { get; private set; } = null!;
    }
}
