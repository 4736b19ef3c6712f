/*
 * Sends commands through the store to take one item through its life, then checks two things: the
 * event stream stored for the item and the projected read model. The commands must be sent in the
 * order shown, because each claim, release and dequeue acts on the state the previous command
 * left. Before the comparison, event names are filtered down to the seven expected kinds. Other
 * events the handlers store therefore don't fail the test, but these seven must still appear in
 * order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// An item's way through the indexing app's own command handlers: it is created for an imported
/// file, enqueued, claimed, noted, released, claimed by another indexer and indexed; its history
/// is the item's stored events and the read model shows its state.
/// </summary>
public class ItemFlowTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task An_imported_item_is_claimed_noted_released_and_indexed_with_its_history_recorded()
    {
        // The queue id returned here is what CreateItemCommand uses to place the item.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1, 2, 3 });
        // The returned item id is the aggregate id for every later command and for reading the
        // item's events.
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 3));
        await _store.Send(new EnqueueItemCommand(item));

        Assert.True(await _store.Send(new ClaimItemCommand(item, "alice")));
        // A second indexer is refused while the first holds the item.
        Assert.False(await _store.Send(new ClaimItemCommand(item, "bob")));
        await _store.Send(new AddNoteToItemCommand(item, new NoteContent { Title = "Check", Message = "Total is unclear" }, "alice"));
        // Releasing the claim is what lets the second indexer's next claim succeed, unlike the
        // refused one above.
        await _store.Send(new ReleaseClaimCommand(item));
        Assert.True(await _store.Send(new ClaimItemCommand(item, "bob")));
        await _store.Send(new DequeueItemCommand(item));
        // The item is indexed under the name that holds the claim at this point.
        await _store.Send(new IndexProcessedItemCommand(Guid.Empty, item, "bob"));

        // The events are read straight from event storage, before any projection, so this checks
        // what the handlers stored and not the read model.
        var history = _store.Services.GetRequiredService<IEventStorage<IDomainEvent>>().GetEvents(item)
            .Select(e => e.GetType().Name).ToList();
        // Where keeps the order of the list, so the two Claimed entries must appear where shown:
        // one before Released and one after it.
        Assert.Equal(new[] { "Created", "Enqueued", "Claimed", "NoteAdded", "Released", "Claimed", "Dequeued", "Indexed" },
            history.Where(n => n is "Created" or "Enqueued" or "Claimed" or "NoteAdded" or "Released" or "Dequeued" or "Indexed"));

        // Projection runs before the read context is queried, so the read model reflects the
        // commands above.
        await _store.Project();
        using var scope = _store.Services.CreateScope();
        var read = scope.ServiceProvider.GetRequiredService<IndexingReadContext>();
        // AsNoTracking with Include loads the item with its claim data without the context
        // tracking either.
        var dto = read.Items.AsNoTracking().Include(i => i.Claimed).Single(i => i.Id == item);
        Assert.Equal(Status.Indexed, dto.Status);
        Assert.NotNull(dto.Indexed);
        // No list row may remain for the item once it is indexed.
        Assert.False(read.ListItems.AsNoTracking().Any(l => l.ItemId == item));
    }
}
