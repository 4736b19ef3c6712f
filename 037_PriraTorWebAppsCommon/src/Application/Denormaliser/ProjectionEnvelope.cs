/*
 * Wraps a domain event in its own MediatR notification type, so handlers can subscribe to
 * ProjectionEnvelope<TEvent> apart from handlers of the bare event; Enveloped is the shorthand for
 * wrapping.
 */
using PriraTor.WebApps.Common.Domain;
using MediatR;

namespace PriraTor.WebApps.Common.Application.Denormaliser;

public class ProjectionEnvelope<TEvent> : INotification where TEvent : IDomainEvent
{
    public ProjectionEnvelope(TEvent @event)
    {
        Event = @event;
    }

    public TEvent Event { get; }
}

public static class ProjectionEnvelopeExtensions
{
    public static ProjectionEnvelope<TEvent> Enveloped<TEvent>(this TEvent e) where TEvent : IDomainEvent
    {
        return new ProjectionEnvelope<TEvent>(e);
    }
}
