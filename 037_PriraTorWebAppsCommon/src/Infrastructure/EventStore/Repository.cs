/*
 * Serves aggregates from the identity map first and otherwise from the event-store unit of work.
 * Identity-map hits and added aggregates are registered with the unit of work for tracking, while
 * GetNoTracking skips the identity map entirely.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Common.Infrastructure.EventStore;

public class Repository<TEvent> : IRepository<TEvent>
    where TEvent : IDomainEvent
{
    public Repository(IEventStoreUnitOfWork<TEvent> uow, IIdentityMap<TEvent> identityMap)
    {
        _uow = uow;
        _identityMap = identityMap;
    }

    public TAggregate Get<TAggregate>(Guid guid)
        where TAggregate : class, IEventProvider<TEvent>, new()
    {
        // A cached aggregate is registered with the unit of work again before it is returned, so a
        // hit is tracked in this unit of work too.
        var fromIdentityMap = registerForTracking(_identityMap.Get<TAggregate>(guid));
        if (fromIdentityMap != null)
        {
            return fromIdentityMap;
        }
        // On a miss the unit of work loads the aggregate itself, and this path does not call
        // RegisterForTracking.
        return _uow.GetById<TAggregate>(guid);
    }

    public TAggregate GetNoTracking<TAggregate>(Guid guid) where TAggregate : class, IEventProvider<TEvent>, new()
    {
        // Goes straight to the unit of work, so an aggregate already held in the identity map is
        // not reused.
        return _uow.GetByIdNoTracking<TAggregate>(guid);
    }

    public void Add<TAggregate>(TAggregate aggregate)
        where TAggregate : class, IEventProvider<TEvent>, new()
    {
        // Add events from the aggregate to the event store and flag the aggregate for storage
        _uow.RegisterForTracking(aggregate);
    }

    /// <summary>
    /// This is the same object given to the constructor, seen through the domain IUnitOfWork, so
    /// Commit and Rollback act on it directly.
    /// </summary>
    public IUnitOfWork UnitOfWork => _uow;

    private TAggregate? registerForTracking<TAggregate>(TAggregate? aggregate)
        where TAggregate : class, IEventProvider<TEvent>, new()
    {
        // A null passes through unchanged, so Get can treat it as a cache miss.
        if (aggregate == null)
        {
            return null;
        }
        _uow.RegisterForTracking(aggregate);
        return aggregate;
    }

    private readonly IEventStoreUnitOfWork<TEvent> _uow;
    private readonly IIdentityMap<TEvent> _identityMap;
}
