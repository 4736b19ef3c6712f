using PriraTor.WebApps.Common.Infrastructure.EventStore;
using Serilog;
using Serilog.Context;

namespace PriraTor.WebApps.Common.Domain;

/// <summary>
/// Base for event-sourced aggregates: state changes only through Apply, which stamps, routes and
/// records each event.
/// </summary>
public abstract class AggregateRoot<TDomainEvent> : IEventProvider<TDomainEvent>
    where TDomainEvent : class, IDomainEvent
{
    public Guid Id { get; protected set; }
    public void UpdateVersion(int version)
    {
        Version = version;
    }

    public int Version { get; protected set; }
    protected readonly ILogger Logger;

    private readonly Dictionary<Type, Action<TDomainEvent>> _handlers = new Dictionary<Type, Action<TDomainEvent>>();
    private readonly List<TDomainEvent> _appliedEvents = new List<TDomainEvent>();

    /// <summary>
    /// Without an injected logger, a Serilog logger tagged with the concrete type is used.
    /// </summary>
    protected AggregateRoot(ILogger? logger = null)
    {
        Logger = logger ?? Log.ForContext(GetType());
    }

    /// <summary>
    /// Stamps the event with this aggregate's Id and the next version before handling, so Id must
    /// be set before the first Apply.
    /// </summary>
    protected void Apply<TEvent>(TEvent domainEvent) where TEvent : class, TDomainEvent, new()
    {
        // Create event
        domainEvent.AggregateId = Id;
        // Versions rise by one per applied event: after loading version 3, the next two events get
        // 4 and 5.
        domainEvent.Version = GetNewEventVersion(); // increment event counter (for the aggregate)
        // Apply the event to the aggregate
        apply(domainEvent.GetType(), domainEvent);
        // Add the event to our internal list
        _appliedEvents.Add(domainEvent);
    }

    private int GetNewEventVersion()
    {
        EventVersion = EventVersion + 1;
        return EventVersion;
    }

    public int EventVersion { get; protected set; }

    /// <summary>
    /// Registers one handler per event type; registering the same type twice throws from
    /// Dictionary.Add.
    /// </summary>
    protected void Handle<TEvent>(Action<TEvent>
        handler) where TEvent : class, TDomainEvent => _handlers.Add(typeof(TEvent), e => handler(e as TEvent));

    /// <summary>
    /// Looks up by the runtime type, so a handler for a base event type never sees derived events.
    /// </summary>
    private void apply<TEvent>(Type type, TEvent domainEvent)
        where TEvent : class, TDomainEvent
    {
        using (LogContext.PushProperty("eventId", domainEvent.Id))
        using (LogContext.PushProperty("eventType", domainEvent.GetType().FullName))
        {
            Logger.Verbose("Applying event {eventId} to aggregate {id}", domainEvent.Id, Id);
            if (!_handlers.TryGetValue(type, out var handler))
            {
                // An event with no handler is logged and skipped; it is still recorded by Apply.
                Logger.Debug("No event handler found for event {type} on aggregate");
            }
            else
            {
                handler(domainEvent);
                Logger.Verbose("Event {eventId} successfully applied to aggregate {aggregateId}", domainEvent.Id, Id);
            }
        }
    }
        
    /// Gets the changes that have happened to this aggregate  
    public IEnumerable<TDomainEvent> GetChanges() =>
        _appliedEvents.OrderBy(e => e.Version);

    /// Clears the list of changes. This is useful when we load an Aggregate
    /// from an Event Stream - and using the same instance for Snapshotting,
    /// for example.
    ///
    /// This is a non-standard feature offered by Event Store
    public void Clear()
    {
        _appliedEvents.Clear();
    }

    /// Will handle all events for an aggregate using the apply mechanism.
    /// All events must be ordered before calling this function.
    /// This will handle both event streams and snapshots.
    public void LoadFromHistory(IEnumerable<TDomainEvent> events)
    {
        // An empty history leaves Version and EventVersion unchanged.
        if (!events.Any())
        {
            return;
        }

        foreach (var e in events)
        {
            apply(e.GetType(), e);
            // Set the index once we have successfully deserialised the event and applied it to the aggregate
            Version = e.Version;
        }
        // Resumes the event counter from the last loaded version so new events continue the
        // sequence.
        EventVersion = Version;
    }
}
