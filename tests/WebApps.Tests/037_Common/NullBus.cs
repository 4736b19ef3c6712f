using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;

namespace WebApps.Tests;

/// <summary>A bus that publishes nothing, for tests of the units of work that commit through one.</summary>
internal class NullBus : IBus
{
    public void Publish(object message) { }
    public void Publish(IEnumerable<object> messages) { }
    public Task Commit(CancellationToken ct, Guid? correlationId = null, Guid? causationId = null) => Task.CompletedTask;
    public void Rollback() { }

    /// <summary>A repository over a unit of work that saves into the given store and commits through a NullBus.</summary>
    public static Repository<IDomainEvent> Repository(IEventStorage<IDomainEvent> storage)
    {
        var identityMap = new IdentityMap<IDomainEvent>();
        return new Repository<IDomainEvent>(new EventStoreUnitOfWork<IDomainEvent>(new NullBus(), storage, identityMap), identityMap);
    }
}
