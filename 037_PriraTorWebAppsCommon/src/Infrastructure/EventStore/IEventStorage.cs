/*
 * Event storage that reads an aggregate's events by id and saves an event provider's changes
 * inside a transaction opened with BeginTransaction and closed by Commit or Rollback. It also
 * offers counts and paged reads across all events.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Common.Infrastructure.EventStore;

public interface IEventStorage<TEvent> where TEvent : IDomainEvent
{
    IEnumerable<TEvent> GetEvents(Guid id);
    
    void BeginTransaction();
    void Save(IEventProvider<TEvent> eventProvider, Guid? correlationId = null, Guid? causationId = null);
    Task Commit(CancellationToken ct);
    void Rollback();
    Task<long> GetEventCount(CancellationToken cancellationToken);
    Task<long> GetEventCountSince(Guid? id = null, CancellationToken cancellationToken = default);
    Task<IEnumerable<TEvent>> GetEvents(long skip = 0, long take = 0);
    Task<IEnumerable<TEvent>> GetEventsSince(Guid? id = null, long take = 0);
}
