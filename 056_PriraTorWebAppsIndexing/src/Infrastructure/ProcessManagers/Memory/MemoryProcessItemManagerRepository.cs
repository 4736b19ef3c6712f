// Written for the build: the in-memory processing manager store that MemoryIndexingManagerUnitOfWork
// creates, kept like the memory pre-processing store beside it.
using System.Collections.Concurrent;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using MediatR;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;

/// <summary>
/// Momentos live in a static dictionary, so every instance in the process shares one store, and
/// managers last only as long as the process.
/// </summary>
public class MemoryProcessItemManagerRepository : IProcessItemManagerRepository
{
    private readonly Action<IRequest> _queueCommand;
    private static readonly ConcurrentDictionary<Guid, ProcessItemManagerMomento> _stored = new();

    public MemoryProcessItemManagerRepository(Action<IRequest> queueCommand)
    {
        _queueCommand = queueCommand;
    }

    public Task<ProcessItemManager> Find(Guid id)
    {
        // An unknown id, including that of a manager already completed and removed by Save, gives
        // a null manager rather than an exception.
        return Task.FromResult(_stored.TryGetValue(id, out var momento) ? load(momento) : null);
    }

    public Task Save(ProcessItemManager manager, CancellationToken cancellationToken = default)
    {
        // A completed manager is dropped rather than stored, so Find and FindIncomplete no longer
        // see it.
        if (manager.Completed)
        {
            _stored.TryRemove(manager.Id, out _);
        }
        else
        {
            // The store keeps its own instance built by clone, apart from the one CreateMomento
            // returned, and AddOrUpdate replaces any earlier entry for the id.
            var momento = clone(manager.CreateMomento());
            _stored.AddOrUpdate(manager.Id, momento, (_, _) => momento);
        }

        // Commands are queued after the store changes, and for a completed manager too, so its
        // last suggestions still go out.
        queueCommands(manager);
        return Task.CompletedTask;
    }

    public Task Create(ProcessItemManager manager)
    {
        // TryAdd fails on an id already present, so a second Create for one manager throws; unlike
        // Save, Create stores a completed manager too, which the filter in FindIncomplete skips.
        if (!_stored.TryAdd(manager.Id, clone(manager.CreateMomento())))
        {
            throw new InvalidOperationException($"Manager {manager.Id} already exists");
        }

        queueCommands(manager);
        return Task.CompletedTask;
    }

    public Task<IEnumerable<ProcessItemManager>> FindIncomplete()
    {
        return Task.FromResult(_stored.Values.Where(m => !m.Completed).Select(load).ToList().AsEnumerable());
    }

    private void queueCommands(IManager manager)
    {
        foreach (var command in manager.Commands)
        {
            _queueCommand(command);
        }
    }

    private static ProcessItemManager load(ProcessItemManagerMomento momento)
    {
        var manager = ProcessItemManager.Create();
        manager.SetMomento(momento);
        return manager;
    }

    /// <summary>
    /// clone must copy every momento field; one left out here is lost on the next load.
    /// </summary>
    private static ProcessItemManagerMomento clone(ProcessItemManagerMomento momento)
    {
        return new ProcessItemManagerMomento
        {
            Id = momento.Id,
            Completed = momento.Completed,
            Status = momento.Status,
            StageId = momento.StageId,
            StageStatus = momento.StageStatus,
            ItemId = momento.ItemId,
            Enqueue = momento.Enqueue
        };
    }
}
