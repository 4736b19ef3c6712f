/*
 * Lets an entity apply domain events through handlers registered per event type, with the event id
 * and type pushed onto the Serilog log context for the duration of each call. Subclasses register
 * handlers with Handle, and callers feed events in through Route.
 */
using Serilog;
using Serilog.Context;

namespace PriraTor.WebApps.Common.Domain;

public class EntityBase
{
    protected ILogger Logger;
    public EntityBase(ILogger? logger = null)
    {
        // Without a logger, the entity uses one tagged with its runtime subclass type.
        Logger = logger ?? Log.ForContext( GetType());
    }

    private readonly Dictionary<Type, Action<IDomainEvent>> _handlers = new();
        
    public  void Route(IDomainEvent domainEvent)
    {
        apply(domainEvent.GetType(), domainEvent);
    }
        
    private void apply<TEvent>(Type type, TEvent domainEvent)
        where TEvent : class, IDomainEvent
    {
        using (LogContext.PushProperty("eventId", domainEvent.Id))
        using (LogContext.PushProperty("eventType", domainEvent.GetType().FullName))
        {
            Logger.Verbose("Applying event {eventId} to entity", domainEvent.Id);
            // Lookup uses the exact runtime type; an event with no handler is logged at debug
            // level and otherwise ignored.
            if (!_handlers.TryGetValue(type, out var handler))
            {
                Logger.Debug("No event handler found for event {type} on aggregate");
            }
            else
            {
                handler(domainEvent);
                Logger.Verbose("Event {eventId} successfully applied to entity",domainEvent.Id);
            }
        }
    }

    /// <summary>
    /// Registering the same event type twice throws, and the cast always succeeds because the key
    /// is the event's exact type.
    /// </summary>
    protected void Handle<TEvent>(Action<TEvent> handler) where TEvent : class, IDomainEvent => _handlers.Add(typeof(TEvent), e => handler((e as TEvent)));
}
