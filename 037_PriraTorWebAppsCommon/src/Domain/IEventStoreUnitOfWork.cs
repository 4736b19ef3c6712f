/*
 * A unit of work over an event store that loads aggregates by id, with or without tracking, and
 * takes new or loaded aggregates into tracking alongside the Commit and Rollback it inherits.
 */
using PriraTor.WebApps.Common.Infrastructure.EventStore;

namespace PriraTor.WebApps.Common.Domain;

public interface IEventStoreUnitOfWork<TDomainEvent>  : IUnitOfWork where TDomainEvent : IDomainEvent
{
    /// <summary>
    /// Repository.Get falls back to this method when the identity map has no entry, while
    /// Repository.GetNoTracking goes to GetByIdNoTracking.
    /// </summary>
    TAggregate GetById<TAggregate>(Guid id)
        where TAggregate : class, IEventProvider<TDomainEvent>, new();

    TAggregate GetByIdNoTracking<TAggregate>(Guid id)
        where TAggregate : class, IEventProvider<TDomainEvent>, new();

    void Add<TAggregate>(TAggregate aggregate)
        where TAggregate : class, IEventProvider<TDomainEvent>, new();

    void RegisterForTracking<TAggregate>(TAggregate aggregate)
        where TAggregate : class, IEventProvider<TDomainEvent>, new();
}
