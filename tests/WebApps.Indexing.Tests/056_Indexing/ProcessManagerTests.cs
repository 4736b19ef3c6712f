using MediatR;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using ItemCreated = PriraTor.WebApps.Indexing.Domain.Item.Events.Created;
using PreProcessorCreated = PriraTor.WebApps.Indexing.Domain.PreProcessor.Events.Created;
using Indexed = PriraTor.WebApps.Indexing.Domain.Item.Events.Indexed;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The app's in-memory process managers: the create-item manager follows a new item to its end, and
/// their unit of work lets one run at a time.
/// </summary>
public class ProcessManagerTests
{
    [Fact]
    public async Task An_item_indexed_by_its_pre_processing_completes_its_create_item_manager()
    {
        var commands = new List<IRequest>();
        var handler = new CreateItemManagerHandler(new MemoryCreateItemManagerRepository(commands.Add));
        var item = Guid.NewGuid();

        await handler.Handle((IDomainEvent)new ItemCreated(item, Guid.NewGuid(), Guid.NewGuid(), "importer", "invoice.pdf", 1) { AggregateId = item });
        await handler.Handle((IDomainEvent)new PreProcessorCreated(Guid.NewGuid(), item, null, null));
        await handler.Handle((IDomainEvent)new Indexed(null) { AggregateId = item });

        Assert.IsType<IssueNewItemAddedNotificationCommand>(commands.Last());
    }

    [Fact]
    public async Task A_unit_of_work_that_waits_too_long_for_the_lock_does_not_begin()
    {
        using (var first = new MemoryIndexingManagerUnitOfWork(null))
        {
            await first.Begin();
            using var second = new MemoryIndexingManagerUnitOfWork(null);
            await Assert.ThrowsAsync<TimeoutException>(second.Begin);
        }

        // The lock is free again, for one unit of work at a time.
        using var third = new MemoryIndexingManagerUnitOfWork(null);
        await third.Begin();
        using var fourth = new MemoryIndexingManagerUnitOfWork(null);
        var waiting = fourth.Begin();
        Assert.False(waiting.IsCompleted);
        third.Dispose();
        await waiting;
    }
}
