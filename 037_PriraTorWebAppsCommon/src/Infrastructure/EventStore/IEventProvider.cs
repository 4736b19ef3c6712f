/*
 * The event-sourced aggregate contract, implemented by AggregateRoot: GetChanges returns pending
 * events, LoadFromHistory replays stored ones, Clear drops the pending ones, and Version holds the
 * last applied version.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Common.Infrastructure.EventStore;

public interface IEventProvider<TEvent> where TEvent : IDomainEvent
{
    IEnumerable<TEvent> GetChanges();
    void Clear();
    void LoadFromHistory(IEnumerable<TEvent> events);

    int Version { get; }
    
    Guid Id { get; }

    void UpdateVersion(int version);
}
