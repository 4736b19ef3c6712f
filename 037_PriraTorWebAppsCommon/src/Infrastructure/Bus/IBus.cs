namespace PriraTor.WebApps.Common.Infrastructure.Bus;

/// <summary>
/// Facilitates publishing of events using the Publish / Subscribe or Producer / Consumer pattern.
/// A UoW for the event pub/sub storage bindings that may allow for publishing of events after a commit has
/// been successfully made to the event store.
/// Commits may publish events to the logically, deferring event publish until after the commit.
/// Pub/Sub binding implementation must implement virtual methods to defer publishing until after a commit.
/// </summary>
public interface IBus : IUnitOfWork
{
    /// <summary>
    /// Messages are published through the bus as a unit of work.
    /// </summary>
    void Publish(object message);
    void Publish(IEnumerable<object> messages);
}
