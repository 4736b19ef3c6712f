/*
 * The event contract; extending INotification lets MediatR publish events, and Id is read-only
 * here even though DomainEvent adds a setter.
 */
using MediatR;

namespace PriraTor.WebApps.Common.Domain;

public interface IDomainEvent : INotification
{
    Guid Id { get; }
    Guid AggregateId { get; set; }
    int Version { get; set; }
    Guid? CorrelationId { get; set; }
    Guid? CausationId { get; set; }

    DateTimeOffset Timestamp { get; set; }
}
