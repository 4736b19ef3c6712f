/*
 * Holds pre-processing managers in memory as detached momento copies in a static dictionary shared
 * by every instance. Each read rebuilds a manager by creating an empty one and applying the stored
 * momento. Save and Create store a copy and pass the manager's commands to the callback from the
 * unit of work. Restart pushes every incomplete manager back through Save, so its commands are
 * queued again.
 */
using System.Collections.Concurrent;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;

public class MemoryPreProcessingItemManagerRepository : IPreProcessingItemManagerRepository
{
    private readonly Action<IRequest>                     _queueCommand;
    private readonly ILogger                              _logger = Log.ForContext<MemoryPreProcessingItemManagerRepository>();
    private static readonly ConcurrentDictionary<Guid, PreProcessItemManagerMomento> _stored = new ();

    public MemoryPreProcessingItemManagerRepository(Action<IRequest> queueCommand)
    {
        _queueCommand = queueCommand;
    }

    public Task<PreProcessItemManager> Find(Guid id)
    {
        var momento = _stored.TryGetValue(id, out var stored) ? stored : null;
        return Task.FromResult(momento == null ? null : load(momento));
    }

    private static PreProcessItemManager load(PreProcessItemManagerMomento momento)
    {
        var manager = PreProcessItemManager.Create();
        manager.SetMomento(momento);
        return manager;
    }
    
    /// <summary>
    /// Completed managers are removed and others are upserted with a fresh copy. Errors while
    /// queueing commands are only logged here, unlike in Create, where nothing catches them.
    /// </summary>
    public async Task Save(PreProcessItemManager manager, CancellationToken cancellationToken)
    {
        if (manager.Completed)
        {
            _stored.TryRemove(manager.Id, out _);
        }
        else
        {
            var momento = clone(manager.CreateMomento());
            _stored.AddOrUpdate(manager.Id, momento, (guid, _) => momento);
        }

        try
        {
            queueCommands(manager);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to dispatch commands");
        }
    }

    private void queueCommands(IManager manager)
    {
        foreach (var command in manager.Commands)
        {
            _queueCommand(command);
        }
    }

    /// <summary>
    /// Copies all nine fields into a new momento, so the stored copy does not change when the
    /// manager's own momento does.
    /// </summary>
    private PreProcessItemManagerMomento clone(PreProcessItemManagerMomento momento)
    {
        return new PreProcessItemManagerMomento
        {
            Id          = momento.Id,
            ItemId      = momento.ItemId,
            Completed   = momento.Completed,
            StageStatus = momento.StageStatus,
            Indexed     = momento.Indexed,
            StageId     = momento.StageId,
            ActionId    = momento.ActionId,
            RouteQueueId    = momento.RouteQueueId,
            Status      = momento.Status
        };
    }

    public async Task Create(PreProcessItemManager manager)
    {
        // A duplicate id throws before any commands are queued.
        if (!_stored.TryAdd(manager.Id, clone(manager.CreateMomento())))
        {
            throw new Exception();
        }
        queueCommands(manager);
    }

    public Task<IEnumerable<PreProcessItemManager>> FindIncomplete()
    {
        return Task.FromResult(_stored.Values.Where(v => v.Completed == false).Select(load));
    }

    public Task<PreProcessItemManager> FindForItem(Guid id)
    {
        // Only incomplete managers match; when several do, the first in dictionary enumeration
        // order wins.
        var momento = _stored.Values.FirstOrDefault(m => m.ItemId == id && m.Completed == false);
        return Task.FromResult(momento == null ? null : load(momento));
    }

    /// <summary>
    /// Loads and saves each manager in turn, checking cancellation before each one. A failing Save
    /// is logged so the others still run. Enumerating the concurrent dictionary while Save updates
    /// it does not throw.
    /// </summary>
    public async Task Restart(CancellationToken cancellationToken)
    {
        var items = _stored.Where(pair => pair.Value.Completed == false);

        foreach (var momento in items)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var manager = load(momento.Value);
            try
            {
                await Save(manager, cancellationToken);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to restart manager {id}", manager.Id);
            }
        }
    }
}
