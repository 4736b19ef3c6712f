/*
 * Aggregate access: Get returns a tracked aggregate, GetNoTracking returns an untracked one, Add
 * registers a new one, and UnitOfWork exposes the commit and rollback behind them.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Common.Infrastructure.EventStore;

public interface IRepository<TEvent> where TEvent : IDomainEvent
{
    TEntity Get<TEntity>(Guid guid)
        where TEntity : class, IEventProvider<TEvent>, new();

    void Add<TEntity>(TEntity aggregate)
        where TEntity : class, IEventProvider<TEvent>, new();
    
    IUnitOfWork UnitOfWork { get; }
    TEntity GetNoTracking<TEntity>(Guid guid) where TEntity : class, IEventProvider<TEvent>, new();
}
