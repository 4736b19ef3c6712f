/*
 * An in-memory lookup of aggregates by type and id; Get returns null on a miss, which Repository
 * treats as the cue to load through the unit of work.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Common.Infrastructure.EventStore;

public interface IIdentityMap<TEvent> where TEvent : IDomainEvent
{
    TAggregate? Get<TAggregate>(Guid id) where TAggregate : class, IEventProvider<TEvent>, new();
    void Remove(Type rootType, Guid rootId);
    void Add<TAggregate>(TAggregate aggregateRoot)
        where TAggregate : class, IEventProvider<TEvent>, new();
}
