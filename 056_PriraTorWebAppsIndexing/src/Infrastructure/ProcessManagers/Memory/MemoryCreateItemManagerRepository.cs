/*
 * Keeps create-item process managers in memory as detached momento copies keyed by manager id, in
 * a static dictionary that every instance shares. Save and Create store a copy, then hand each of
 * the manager's commands to the callback passed in, which the owning unit of work queues for later
 * dispatch. The Find methods rebuild fresh managers from the stored copies.
 */
using System.Collections.Concurrent;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using MediatR;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;

public class MemoryCreateItemManagerRepository : ICreateItemManagerRepository
{
    /// <summary>
    /// Static, so stored state outlives one repository instance and is seen by every unit of work
    /// in the process.
    /// </summary>
    private static readonly ConcurrentDictionary<Guid, CreateItemManagerMomento> Stored = new ();

    private readonly Action<IRequest> _queueCommand;

    public MemoryCreateItemManagerRepository(Action<IRequest> queueCommand)
    {
        _queueCommand = queueCommand;
    }

    private Guid? _lastEvent = null;
    public Task<Guid?> LastEvent()
    {
        return Task.FromResult(_lastEvent);
    }

    public Task<CreateItemManager> Find(Guid id)
    {
        var momento = Stored.TryGetValue(id, out var stored) ? stored : null;
        return Task.FromResult(momento != null ? CreateItemManager.Restore(momento) : null);
    }

    /// <summary>
    /// A completed manager is dropped rather than updated, so later Finds for its id return null.
    /// </summary>
    public async Task Save(CreateItemManager manager, CancellationToken cancellationToken)
    {
        if (manager.Completed)
        {
            Stored.TryRemove(manager.Id, out _);
        }
        else
        {
            // Stores a new momento rather than the manager's own, so later changes on the manager
            // do not reach the store until the next Save.
            var momento = clone(manager.CreateMomento());
            Stored.AddOrUpdate(manager.Id, momento, (guid, m) => momento);
        }

        queueCommands(manager);
    }

    private void queueCommands(IManager manager)
    {
        foreach (var command in manager.Commands)
        {
            _queueCommand(command);
        }
    }

    public async Task Create(CreateItemManager manager)
    {
        // A duplicate id throws before any commands are queued.
        if (!Stored.TryAdd(manager.Id, clone(manager.CreateMomento())))
        {
            throw new Exception();
        }
        
        queueCommands(manager);
    }

    public Task<IEnumerable<CreateItemManager>> FindIncomplete()
    {
        return Task.FromResult(Stored.Values.Where(v => v.Completed == false).Select(restore));
    }

    public async Task<CreateItemManager> FindForItem(Guid itemId)
    {
        // Takes the first stored momento whose item matches, complete or not, and returns null
        // when none does.
        return restore(Stored.Values.FirstOrDefault(managerMomento => managerMomento.ItemId == itemId));
    }

    private static CreateItemManager restore(CreateItemManagerMomento momento)
    {
        return momento == null ? null : CreateItemManager.Restore(momento);
    }

    private CreateItemManagerMomento clone(CreateItemManagerMomento momento)
    {
        return new CreateItemManagerMomento
        {
            Id              = momento.Id,
            ItemId          = momento.ItemId,
            PreProcessorId  = momento.PreProcessorId,
            Completed       = momento.Completed
        };
    }
}
