/*
 * Starts processing an enqueued item. It dequeues the item, creates a new processor aggregate for
 * the requested action carrying a payload built from the command, commits both, then records an
 * action event in the file's history. The item change, the processor creation and the optional
 * removal of temporary notes all go into one commit. The history entry is written through the file
 * storage repository in a separate commit afterwards. The new processor's id is returned to the
 * caller.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.History;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class ProcessItemV2CommandHandler : IRequestHandler<ProcessItemV2Command, Guid>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger;
    private readonly IFileStorageRepository _fileManagement;
    private readonly IActionLocator _locator;

    public ProcessItemV2CommandHandler(IRepository<IDomainEvent> repository, ILogger<ProcessItemV2CommandHandler> logger,
        IFileStorageRepository fileManagement, IActionLocator locator)
    {
        _repository = repository;
        _logger = logger;
        _fileManagement = fileManagement;
        _locator = locator;
    }

    public async Task<Guid> Handle(ProcessItemV2Command request, CancellationToken cancellationToken)
    {
        var itemId = request.ItemId;
        _logger.LogTrace("Getting item {itemId} from repository", itemId);
        var item = _repository.Get<Domain.Item.Item>(itemId);
        // Throws unless the item exists and is Enqueued, so Dequeue below is reached only for a
        // processable item.
        checkItemInValidState(itemId, item);
        // The queue id is read before Dequeue runs and is passed to ProcessorV2.Run.
        var queueId = item.QueueId;

        _logger.LogDebug("Dequeueing item {itemId}", itemId);
        item.Dequeue();

        _logger.LogTrace("Building processor payload");
        var payload = buildPayload(request);
        // Overwrites the command-only metadata set by buildPayload with the command metadata
        // merged with the file's stored metadata.
        payload.Metadata = getMetadata(request, item.FileId);

        _logger.LogTrace("Creating processor for item {itemId}", itemId);
        var processor =
            Domain.Aggregates.ProcessorV2.ProcessorV2.Run(item.Id, request.ActionId, payload, request.UserId, queueId);
        _logger.LogDebug("Processor {processorId} created for item {itemId}", processor.Id, itemId);

        // Adding the processor here lets the single commit below persist it together with the item
        // changes.
        _repository.Add(processor);

        var actionConfiguration = _locator.For(request.ActionId);
        if (actionConfiguration.RemoveTemporaryNotes)
        {
            item.RemoveTemporaryNotes();
        }

        // History is written only after this commit succeeds; if the history step then fails, the
        // item and processor changes stay persisted.
        await _repository.UnitOfWork.Commit(cancellationToken);

        await addHistoryEvent(item, request.ActionId, payload, request);

        return processor.Id;
    }

    private async Task addHistoryEvent(Domain.Item.Item item, Guid actionId, ProcessorV2Payload payload, ProcessItemV2Command request)
    {
        var actionConfiguration = _locator.For(actionId);
        var file = _fileManagement.Get(item.FileId);
        // The action configuration is looked up again for the event, which also records the user
        // and the hook name from the command.
        file.History.Add(new ActionEvent(actionConfiguration, payload, request.UserId, request.FromHookName));
        await _fileManagement.Commit();
    }


    private void checkItemInValidState(Guid itemId, Domain.Item.Item? item)
    {
        _logger.LogTrace($"Checking if item {itemId} exists", itemId);
        if (item == null)
        {
            throw new InvalidOperationException($"Item {itemId} could not be found, or does not exist.");
        }

        _logger.LogTrace($"Checking if item {itemId} is in a processable state", itemId);
        if (item.Status != ItemStatus.Enqueued)
        {
            throw new InvalidOperationException($"Item {itemId} is not in a processable state");
        }

        _logger.LogTrace("Item {itemId} invariant checks complete", itemId);
    }

    private IMetadataCollection getFileMetadata(Guid fileId)
    {
        var file = _fileManagement.Get(fileId);
        return file?.Metadata;
    }

    private IMetadataCollection getMetadata(ProcessItemV2Command request, Guid fileId)
    {
        var primaryMetadata = request.Metadata;
        var fileMetadata = getFileMetadata(fileId);
        // The command's metadata is the primary collection. The file's metadata, which is null
        // when the file lookup returns null, is merged into it through MergePopulatedItems.
        return primaryMetadata.MergePopulatedItems(fileMetadata);
    }

    private ProcessorV2Payload buildPayload(ProcessItemV2Command request)
    {
        // Stages starts as MetadataCollection.Empty, and Handle replaces Metadata after this
        // method returns.
        return new ProcessorV2Payload
        {
            Metadata = request.Metadata,
            Selection = request.FileSelection,
            SessionId = request.SessionId,
            Frontends = request.Frontends,
            Stages = MetadataCollection.Empty
        };
    }
}
