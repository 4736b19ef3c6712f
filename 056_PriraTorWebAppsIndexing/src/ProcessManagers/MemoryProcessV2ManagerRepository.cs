/*
 * Keeps process-item-V2 managers in memory as momento snapshots keyed by manager Id, and queues
 * each manager's suggested commands after a create or save. The dictionary is static, so every
 * repository instance shares one store for the life of the process. Each read builds a fresh
 * manager through Create and SetMomento, so changes to a loaded manager are visible only after
 * Save.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using MediatR;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.ProcessManagers;

public class MemoryProcessV2ManagerRepository : IProcessItemV2ManagerRepository
{
    readonly Action<IRequest> _queueCommand;
    private readonly ILogger _logger = Log.ForContext<MemoryProcessV2ManagerRepository>();
    
    public MemoryProcessV2ManagerRepository(Action<IRequest> queueCommand)
    {
        _queueCommand = queueCommand;
    }
    
    public async Task<ProcessItemV2Manager?> Find(Guid id)
    {
        var momento = _stored.TryGetValue(id, out var existing) ? existing : null;
        return momento == null ? null : load(momento);
    }

    private static ProcessItemV2Manager load(ProcessItemV2ManagerMomento momento)
    {
        var manager = ProcessItemV2Manager.Create();
        manager.SetMomento(momento);
        return manager;
    }

    /// <summary>
    /// A completed manager is removed instead of stored, so the find methods stop returning it; its
    /// commands are queued in both cases.
    /// </summary>
    public async Task Save(ProcessItemV2Manager manager, CancellationToken cancellationToken)
    {
        if (manager.Completed)
        {
            _stored.TryRemove(manager.Id, out _);
        }
        else
        {
            var momentoClone = clone(manager.CreateMomento());
            _stored.AddOrUpdate(manager.Id, momentoClone, (_, _) => momentoClone);
        }
        queueCommands(manager);
    }

    private void queueCommands(IManager manager)
    {
        foreach (var item in manager.Commands)
        {
            _queueCommand(item);
        }
    }
    
    public async Task Create(ProcessItemV2Manager manager)
    {
        // TryAdd fails when the Id is already stored, and the exception then skips queueing the
        // commands.
        if (!_stored.TryAdd(manager.Id, clone(manager.CreateMomento())))
        {
            throw new Exception();
        }
        queueCommands(manager);
    }

    public Task<IEnumerable<ProcessItemV2Manager>> FindIncomplete()
    {
        // Where and Select run lazily over a snapshot of the values, so each enumeration builds
        // new manager instances.
        return Task.FromResult(_stored.Values.Where(v => !v.Completed).Select(load));
    }

    public Task<ProcessItemV2Manager?> FindForItem(Guid id)
    {
        var found = _stored.Values.FirstOrDefault(v => v.ItemId == id && !v.Completed);

        return Task.FromResult(found == null ? null : load(found));
    }
    
    /// <summary>
    /// A JSON round trip through Newtonsoft gives the store its own copy, sharing no objects with
    /// the caller's momento.
    /// </summary>
    private ProcessItemV2ManagerMomento clone(ProcessItemV2ManagerMomento momento)
    {
        return JToken.FromObject(momento).ToObject<ProcessItemV2ManagerMomento>();
    }
    
    private static readonly ConcurrentDictionary<Guid, ProcessItemV2ManagerMomento> _stored = new ();
}
