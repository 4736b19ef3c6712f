/*
 * Records indexing activity as history entries on the file that an indexing item points to. Each
 * MassTransit handler first finds the item id, either from the event's aggregate id, from a
 * processor read-model row, or from a pre-processor aggregate. It then builds a history event,
 * sometimes adding a page id, a configured action or stage, or credit usage. Every handler ends in
 * pushEvent, which loads the item aggregate, then its file, appends the entry to the bundle's
 * History and awaits a Commit on the file storage.
 */
using PriraTor.WebApps.Administration.Pages;
using MassTransit;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Indexing.History.PreProcessing;
using PriraTor.WebApps.Indexing.ReadModel;
using Microsoft.EntityFrameworkCore;
// Failed, Created and Started stand in several imported namespaces; the handlers below read a V2
// processor, an item and a pre-processor.
using Failed = PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events.Failed;
using Created = PriraTor.WebApps.Indexing.Domain.Item.Events.Created;
using Started = PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Started;

namespace PriraTor.WebApps.Indexing.History;

/// <summary>
/// Consumes fourteen message types; each handler writes exactly one history entry.
/// </summary>
public class FileHistoryWriterListener :
	IConsumer<Successful>,
	IConsumer<Failed>,
	IConsumer<Created>,
	IConsumer<Claimed>,
	IConsumer<Process>,
	IConsumer<Domain.Item.Events.Reactivated>,
	IConsumer<Routed>,
	IConsumer<NoteAdded>,
	IConsumer<NoteRemoved>,
	IConsumer<Rename>,
	IConsumer<Indexed>,
	IConsumer<Succeeded>,
	IConsumer<Started>,
	IConsumer<StageSucceeded>
{
	private readonly IFileStorageRepository _fileStorage;
	private readonly IPageManagementService _pageManagement;
	private readonly IndexingReadContext _readContext;
	/// <summary>
	/// Used only to read credit quota rows in GetQuotaConsumption.
	/// </summary>
	private readonly StorageContext _storageContext;
	/// <summary>
	/// Rehydrates Item and PreProcessor aggregates by id.
	/// </summary>
	private readonly IRepository<IDomainEvent> _repository;

	public FileHistoryWriterListener(IFileStorageRepository fileStorage, IRepository<IDomainEvent> repository, IndexingReadContext readContext, IPageManagementService pageManagement, StorageContext storageContext)
	{
		_fileStorage = fileStorage;
		_repository = repository;
		_readContext = readContext;
		_pageManagement = pageManagement;
		_storageContext = storageContext;
	}

	/// <summary>
	/// Fits only events whose AggregateId is the item id, because getFile loads an Item by that id.
	/// </summary>
	private Task pushEvent(IDomainEvent notification, IHistoryEvent historyEvent)
    {
        return pushEvent(notification.AggregateId, historyEvent);
    }

    private async Task pushEvent(Guid aggreagateId, IHistoryEvent historyEvent)
    {
        // The cast throws InvalidCastException when the stored file is not an IBundle.
        var file = (IBundle)getFile(aggreagateId);

        file.History.Add(historyEvent);

        // The entry is added on the loaded file before Commit is awaited on the same storage
        // repository that returned it.
        await _fileStorage.Commit();
    }

    /// <summary>
    /// Makes two lookups: the item aggregate from the event repository, then the file by the item's
    /// FileId.
    /// </summary>
    private IFile getFile(Guid itemId)
    {
        var item = _repository.Get<Domain.Item.Item>(itemId);

        var fileId = item.FileId;
        var file = _fileStorage.Get(fileId);

        return file;
    }

    #region ProcessV2

    public async Task Consume(ConsumeContext<Successful> context)
    {
        if (context is null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        // Lookup the processor.
        var processor = await _readContext.ProcessorsV2
            .AsNoTracking()
            .Where(p => p.Id == context.Message.AggregateId)
            .Select(dto =>  new {processor = dto, itemId = dto.Item.Id})
            .FirstOrDefaultAsync();

		// Looks through the actions of all indexing pages and takes the first whose Id equals the
		// processor's ActionId; action is null when no page defines it.
		var action = _pageManagement.GetPages().OfType<IIndexingPage>().SelectMany(page => page.Actions).FirstOrDefault(a => a.Id == processor.processor.ActionId);
        await pushEvent(processor.itemId, new IndexingProcessingCompleted(processor.processor, action));
    }

    public async Task Consume(ConsumeContext<Failed> context)
    {
        var processor = await _readContext.ProcessorsV2
            .AsNoTracking()
            .Where(p => p.Id == context.Message.AggregateId)
            .Select(dto =>  new {processor = dto, itemId = dto.Item.Id})
            .FirstOrDefaultAsync();

		var action = _pageManagement.GetPages().OfType<IIndexingPage>().SelectMany(page => page.Actions).FirstOrDefault(a => a.Id == processor.processor.ActionId);
		await pushEvent(processor.itemId, new IndexingProcessingFailed(processor.processor, action));
    }

    #endregion

    #region Item

    public async Task Consume(ConsumeContext<Domain.Item.Events.Reactivated> context)
    {
        var message = context.Message;

        // The page id stays null when the queue is unknown or no page claims its type.
        var pageId = await getPageId(context.Message.QueueId);

        var reactivatedEvent = new ItemReactivatedEvent(message, pageId);

        await pushEvent(message, reactivatedEvent);
    }

    public async Task Consume(ConsumeContext<Routed> context)
    {
        // Loads both source and target queues in one query; the list can hold fewer than two rows
        // if the ids are equal or a queue is missing.
        var queues = await _readContext.Queues
            .Where(q => new[] {context.Message.SourceQueueId, context.Message.TargetQueueId}.Contains(q.Id))
            .ToListAsync();

        var pages = _pageManagement.GetPages().OfType<IIndexingPage>();
        var message = context.Message;

        await pushEvent(message, new IndexingItemRouted(message, queues, pages));
    }

    private async Task<string?> getPageId(Guid queueId)
    {
        string? pageId = null;

        // The first indexing page whose QueueTypes contain the queue's TypeId wins. For example, a
        // queue of type T shown on pages A and B, in that order, gives A's Id.
        var queue = await _readContext.Queues.FirstOrDefaultAsync(q => q.Id == queueId);
        if (queue is not null)
        {
            pageId = _pageManagement.GetPages()
                .OfType<IIndexingPage>()
                .FirstOrDefault(p => p.QueueTypes
                    .Any(t => t.Id == queue.TypeId))?.Id;
        }

        return pageId;
    }

    public async Task Consume(ConsumeContext<Created> context)
    {
        var message = context.Message;
        // Uses the message's ItemId rather than its AggregateId to pick the file.
        var itemId = context.Message.ItemId;
        var pageId = await getPageId(context.Message.QueueId);

        await pushEvent(itemId, new AddedToQueue(message, pageId));
    }

    public async Task Consume(ConsumeContext<Claimed> context)
    {
        await pushEvent(context.Message, new ItemClaimed(context.Message.UserId));
    }

    public async Task Consume(ConsumeContext<Process> context)
    {
        await pushEvent(context.Message, new IndexingItemProcessing(context.Message.ProcessAction));
    }

    public async Task Consume(ConsumeContext<NoteAdded> context)
    {
        await pushEvent(context.Message, new IndexingItemNoteAdded(context.Message));
    }

    public async Task Consume(ConsumeContext<NoteRemoved> context)
    {
        // noteDto is null when no note row has that id, and it is passed on as null.
        var noteDto = await _readContext.Notes
            .AsNoTracking()
            .FirstOrDefaultAsync(dto => dto.Id == context.Message.NoteId);

        await pushEvent(context.Message, new IndexingItemNoteRemoved(context.Message, noteDto));
    }

    public async Task Consume(ConsumeContext<Rename> context)
    {
        await pushEvent(context.Message, new IndexingItemRename(context.Message.NewName, context.Message.OldName));
    }

    public async Task Consume(ConsumeContext<Indexed> context)
    {
        await pushEvent(context.Message, new IndexingItemIndexed(context.Message.UserId));
    }

    #endregion

    #region PreProcessing

    public async Task Consume(ConsumeContext<Succeeded> context)
    {
        // The pre-processor aggregate is loaded only to find which item it belongs to.
        PreProcessor processor = _repository.Get<PreProcessor>(context.Message.AggregateId);
        await pushEvent(processor.ItemId, new IndexingPreProcessingCompleted());
    }

	public async Task Consume(ConsumeContext<Started> context)
	{
		PreProcessor processor = _repository.Get<PreProcessor>(context.Message.AggregateId);
		await pushEvent(processor.ItemId, new IndexingPreProcessingStarted());
	}

	public async Task Consume(ConsumeContext<StageSucceeded> context)
    {
        if (context is null)
        {
            throw new ArgumentNullException(nameof(context));
        }

        PreProcessor processor = _repository.Get<PreProcessor>(context.Message.AggregateId);
		// Searches the pre-processor stages of all indexing pages; stage is null when none has the
		// StageId.
		var stage = _pageManagement
			.GetPages()
			.OfType<IIndexingPage>()
			.SelectMany(page => page.PreProcessors)
			.FirstOrDefault(a => a.Id == context.Message.StageId);

		IndexingPreProcessingStageCompleted newEvent = new (stage);

		// A null stage matches neither type pattern, so no quota lookup is made for it.
		if (stage is AzureOpenAIStage or AzureFormsRecognizerStage )
        {
			var quotaConsumption = await GetQuotaConsumption(stage.Id);
			// The pattern is false for both null and zero, so the metadata is added only for
			// positive usage. For example, Units 2.5 is stored as the string that decimal.ToString
			// gives in the current culture.
			if (quotaConsumption is > 0)
			{
				newEvent.Metadata.Add(new SingleMetadataItem("appCreditConsumption", quotaConsumption.Value.ToString(), null));
			}
		}

		await pushEvent(processor.ItemId, newEvent);
    }

	private async Task<decimal?> GetQuotaConsumption(Guid stageId)
	{
		// nameof yields the bare type names, which are compared with the Entity column of the
		// quota rows.
		List<string> stages =
		[
			nameof(AzureFormsRecognizerStage),
			nameof(AzureOpenAIStage)
		];

		// The quota row is keyed by the stage id plus the stage type name. If several
		// rows match, FirstOrDefaultAsync takes one with no ordering, so only a single row's Units
		// is reported.
		var consumption = await _storageContext.AppCreditQuotas.Where(y =>
				y.EntityId == stageId && stages.Contains(y.Entity))
			.Select(y => y.Units).FirstOrDefaultAsync();

		return consumption;
	}
	#endregion
}
