// Written for the build (not shipped): the routing events the route server publishes for the web API
// (RoutingEventsAdapter), and the bus that hands each one to its subscribers.
using PriraTor.Documents.Abstractions;

namespace PriraTor.Server.Events;

/// <summary>
/// What every routing event is: the desktop client's route form takes them all through one
/// <see cref="IRoutingEventSubscriber"/>.
/// </summary>
public interface IRoutingEvent { }

public interface IRoutingEventSubscriber
{
    void EventReceived(IRoutingEvent message);
}

public interface IRoutingEventPublisher
{
    void Publish<TEvent>(TEvent routing_event) where TEvent : class;
}

/// <summary>
/// Hands each published event to the subscribers of its type, in the order they subscribed.
/// </summary>
public sealed class RoutingEventBus : IRoutingEventPublisher
{
    private readonly object _lock = new();
    private readonly List<(Type EventType, Action<object> Handler)> _subscribers = new();

    public IDisposable Subscribe<TEvent>(Action<TEvent> handler) where TEvent : class
    {
        var subscription = (typeof(TEvent), (Action<object>)(e => handler((TEvent)e)));
        lock (_lock)
        {
            _subscribers.Add(subscription);
        }
        return new Unsubscriber(() =>
        {
            lock (_lock)
            {
                _subscribers.Remove(subscription);
            }
        });
    }

    /// <summary>
    /// Hands every routing event to <paramref name="subscriber"/>.
    /// </summary>
    public IDisposable Subscribe(IRoutingEventSubscriber subscriber)
    {
        return Subscribe<IRoutingEvent>(subscriber.EventReceived);
    }

    public void Publish<TEvent>(TEvent routing_event) where TEvent : class
    {
        (Type EventType, Action<object> Handler)[] subscribers;
        lock (_lock)
        {
            subscribers = _subscribers.ToArray();
        }
        foreach (var subscriber in subscribers)
        {
            if (subscriber.EventType.IsInstanceOfType(routing_event))
            {
                subscriber.Handler(routing_event);
            }
        }
    }

    private sealed class Unsubscriber(Action unsubscribe) : IDisposable
    {
        public void Dispose() => unsubscribe();
    }
}

public class StartRouteEvent : IRoutingEvent { public string RouteName { get; init; } = string.Empty; }

public class StatusChangedEvent : IRoutingEvent { public string StatusText { get; init; } = string.Empty; }

public class ScheduleInfoChangedEvent : IRoutingEvent
{
    public string Text { get; init; } = string.Empty;
    public bool UsesScheduling { get; init; }
}

public class PollingCountdownEvent : IRoutingEvent { public int SecondsRemaining { get; init; } }

public class StartDocumentEvent : IRoutingEvent { public IFilePageReference? PageReference { get; init; } }

public class RuleTextChangedEvent : IRoutingEvent { public string MatchedText { get; init; } = string.Empty; }

public class StartRuleEvent : IRoutingEvent
{
    public string TargetFileName { get; init; } = string.Empty;
    public string RuleAction { get; init; } = string.Empty;
    public string RuleName { get; init; } = string.Empty;
}

public class FinishRuleEvent : IRoutingEvent { public string RuleAction { get; init; } = string.Empty; }

public class FinishDocumentEvent : IRoutingEvent { public long RoutedDocumentCount { get; init; } }

public class StartBatchEvent : IRoutingEvent { public Guid BatchId { get; init; } }

public class FinishBatchEvent : IRoutingEvent { public Guid BatchId { get; init; } }
