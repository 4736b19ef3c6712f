using PriraTor.WebApps.Common.Infrastructure.Bus;

namespace WebApps.Tests;

/// <summary>A bus that publishes nothing, for tests of the units of work that commit through one.</summary>
internal class NullBus : IBus
{
    public void Publish(object message) { }
    public void Publish(IEnumerable<object> messages) { }
    public Task Commit(CancellationToken ct, Guid? correlationId = null, Guid? causationId = null) => Task.CompletedTask;
    public void Rollback() { }
}
