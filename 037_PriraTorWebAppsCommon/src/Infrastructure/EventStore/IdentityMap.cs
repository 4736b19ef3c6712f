/*
 * Caches aggregate instances in a two-level dictionary, keyed first by type and then by Id. A
 * lookup returns null when the type or the Id is missing.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Common.Domain;
using Serilog;

namespace PriraTor.WebApps.Common.Infrastructure.EventStore;

public class IdentityMap<TEvent>: IIdentityMap<TEvent> where TEvent:IDomainEvent
{
    private readonly Dictionary<Type, Dictionary<Guid, object>> _map = new Dictionary<Type, Dictionary<Guid, object>>();

    public TAggregate Get<TAggregate>(Guid id) where TAggregate : class, IEventProvider<TEvent>, new()
    {
        if (!_map.TryGetValue(typeof (TAggregate), out Dictionary<Guid, Object> aggregateMap)) 
        {
            return null;
        }
        if (!aggregateMap.TryGetValue(id, out object cacheResult)) 
        {
            return null;
        }

        // The cast cannot fail for entries stored by Add, because entries are keyed by
        // typeof(TAggregate).
        return (TAggregate) cacheResult;
    }

    /// <summary>
    /// An unknown type is ignored. The unit of work passes item.GetType(), which matches the key
    /// Add used only when TAggregate was the aggregate's exact class.
    /// </summary>
    public void Remove(Type rootType, Guid rootId)
    {
        if (!_map.TryGetValue(rootType, out Dictionary<Guid, Object> aggregateMap))
        {
           return;
        }
        aggregateMap.Remove(rootId);
        
    }

    public void Add<TAggregate>(TAggregate aggregateRoot) where TAggregate : class, IEventProvider<TEvent>, new()
    {
        if (!_map.TryGetValue(typeof(TAggregate), out var aggregateMap))
        {
            aggregateMap = new Dictionary<Guid, object>();
            _map.Add(typeof(TAggregate), aggregateMap);
        }

        // The first instance stored under an Id is kept, and later ones are ignored.
        if (aggregateMap.ContainsKey(aggregateRoot.Id))
        {
            return;
        }
        
        aggregateMap.Add(aggregateRoot.Id, aggregateRoot);
    }

}
