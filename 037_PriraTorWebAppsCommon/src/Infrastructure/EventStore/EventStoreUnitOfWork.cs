/*
 * Keeps track of the aggregates loaded or added during one unit of work and, on Commit, writes
 * each one's pending events to storage inside a storage transaction and passes the same events to
 * the bus. After that it commits storage, and then the bus. Aggregates are rebuilt by replaying
 * their stored events into a new instance. Tracked aggregates are recorded both in a list and in
 * the shared identity map, and both records are emptied on a successful commit, a failed commit or
 * Rollback. Callers load or add aggregates, change them, and then call Commit or Rollback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using Serilog;

namespace PriraTor.WebApps.Common.Infrastructure.EventStore;

public class EventStoreUnitOfWork<TEvent> : IEventStoreUnitOfWork<TEvent>
    where TEvent : IDomainEvent
{
    private readonly IBus _bus;
    private readonly IEventStorage<TEvent> _storage;
    private readonly IIdentityMap<TEvent> _identityMap;
    /// <summary>
    /// Aggregates whose changes Commit will save. The list accepts the same instance twice, while
    /// the identity map keeps only the first instance for each type and Id.
    /// </summary>
    private readonly List<IEventProvider<TEvent>> _eventProviders;
    private readonly ILogger _logger = Log.ForContext<EventStoreUnitOfWork<TEvent>>();

    public EventStoreUnitOfWork(IBus bus, IEventStorage<TEvent> storage, IIdentityMap<TEvent> identityMap)
    {
        _bus = bus;
        _storage = storage;
        _identityMap = identityMap;
        _eventProviders = new List<IEventProvider<TEvent>>();
    }

    public void RegisterForTracking<TAggregate>(TAggregate aggregate) where TAggregate : class, IEventProvider<TEvent>, new()
    {
        _eventProviders.Add(aggregate);
        _identityMap.Add(aggregate);
    }

    /// <summary>
    /// The correlation and causation ids go to both the storage save and the bus commit, so stored
    /// and published events carry the same pair.
    /// </summary>
    public async Task Commit(CancellationToken ct, Guid? correlationId = null, Guid? causationId = null)
    {
        _logger.Debug("Committing changes to event store");

        _storage.BeginTransaction();

        try
        {
            foreach (var item in _eventProviders)
            {
                _logger.Debug("Storing changes for item ");
                
                _storage.Save(item, correlationId, causationId);
                // GetChanges is read here, before Clear on the next line, because the event list
                // is empty after Clear.
                _bus.Publish(item.GetChanges().Select(c => (object)c));

                item.Clear();
                _identityMap.Remove(item.GetType(), item.Id);
            }

            // Clearing the list only after the storage commit succeeds lets the catch block below
            // still see every item and remove it from the identity map.
            await _storage.Commit(ct);
            _eventProviders.Clear();
        }
        catch (Exception e)
        {
            // Items handled before the failure have already had Clear called, so their pending
            // changes are gone from the aggregate objects.
            _logger.Error(e, "Committing event changes failed. Discarding transaction");
            // Storage is rolled back before the bus, the tracked items are discarded, and then the
            // exception is rethrown.
            _storage.Rollback();
            _bus.Rollback();
            foreach (var item in _eventProviders)
            {
                _identityMap.Remove(item.GetType(), item.Id);
            }
            _eventProviders.Clear();
            throw;
        }

        // This runs outside the try block, so a bus commit failure is passed to the caller without
        // any rollback, after storage has already committed.
        await _bus.Commit(ct, correlationId, causationId);
    }

    public void Rollback()
    {
        _bus.Rollback();
        _storage.Rollback();

        foreach (var item in _eventProviders)
        {
            _identityMap.Remove(item.GetType(), item.Id);
        }
        _eventProviders.Clear();
        
    }
    
    /// <summary>
    /// The aggregate is always rebuilt from storage, never taken from the identity map, so two
    /// calls for the same Id give two separate instances, and both are tracked.
    /// </summary>
    public TAggregate GetById<TAggregate>(Guid id) where TAggregate : class, IEventProvider<TEvent>, new()
    {
        var res = loadEvents<TAggregate>(id);

        if (res == null)
        {
            return null;
        }
        RegisterForTracking(res);
        return res;
    }
    
    /// <summary>
    /// The aggregate is not registered, so Commit will not save or publish any changes made to it.
    /// </summary>
    public TAggregate GetByIdNoTracking<TAggregate>(Guid id) where TAggregate : class, IEventProvider<TEvent>, new()
    {
        var res = loadEvents<TAggregate>(id);

        if (res == null)
        {
            return null;
        }

        return res;
    }
    
    private TAggregate loadEvents<TAggregate>(Guid id) where TAggregate : class, IEventProvider<TEvent>, new()
    {
        // ToList reads the stored events once, so Any and LoadFromHistory do not enumerate the
        // storage result twice. A null or empty stream means that no aggregate exists.
        var events = _storage.GetEvents(id)?.ToList();
        if (events == null || !events.Any())
        {
            return null;
        }

        var res = new TAggregate();
        res.LoadFromHistory(events);

        return res;
    }

    /// <summary>
    /// Used for new aggregates; the aggregate is tracked exactly as a loaded one would be.
    /// </summary>
    public void Add<TAggregate>(TAggregate aggregate) where TAggregate : class, IEventProvider<TEvent>, new()
    {
        RegisterForTracking(aggregate);
    }
}
