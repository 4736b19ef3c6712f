/*
 * Sends domain events to handlers that subclasses register per event type, passing each handler
 * the manager repository. The handlers sit in a static dictionary, so every instance of the same
 * closed generic type shares them, and lookup uses the event's exact runtime type.
 */
using PriraTor.WebApps.Common.Domain;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Common.Application.ProcessManagers;

public class ProcessManagerBase<TRepository, TManager, TMomento> 
    where TRepository : IManagerRepository<TManager, TMomento> 
    where TManager : IManager<TMomento>
{
    private static readonly Dictionary<Type, Func<TRepository, IDomainEvent, Task>> Handlers = new Dictionary<Type, Func<TRepository, IDomainEvent, Task>>();

    protected readonly TRepository Storage;
    protected readonly ILogger Logger;

    protected ProcessManagerBase(TRepository storage, ILogger logger)
    {
        Storage = storage;
        Logger = logger;
    }

    /// <summary>
    /// Registering the same event type a second time throws, because Dictionary.Add rejects
    /// duplicate keys.
    /// </summary>
    protected static void register<TEvent>(Func<TRepository, TEvent, Task> handler) where TEvent : class, IDomainEvent
    {
        Handlers.Add(typeof(TEvent), (storage, e) => handler(storage, (TEvent) e));
    }

    public async Task Handle(IDomainEvent domainEvent)
    {
        // An event with no registered handler, including a subclass of a registered event type, is
        // only traced and then ignored.
        if (!Handlers.TryGetValue(domainEvent.GetType(), out var handler))
        {
            Logger.LogTrace("No method for event {eventId} - {eventType} found", domainEvent.Id, domainEvent.GetType());
            return;
        }
        try
        {
            await handler(Storage, domainEvent);
        }
        catch (Exception e)
        {
            // A failing handler is logged as a warning and not rethrown, so the caller never sees
            // the failure.
            Logger.LogWarning(e, "Handling of processing manager event {eventId} - {eventType} failed", domainEvent.Id, domainEvent.GetType());
        }
    }
}
