/*
 * The base event gives each instance a fresh Id and a UTC creation Timestamp; AggregateId and
 * Version stay empty and zero until AggregateRoot.Apply sets them.
 */
namespace PriraTor.WebApps.Common.Domain;

public abstract class DomainEvent : IDomainEvent
{
    public Guid Id { get; set; } = Guid.NewGuid();
    public Guid AggregateId { get; set; }
    public int Version { get; set; }
    public Guid? CorrelationId { get; set; }
    public Guid? CausationId { get; set; }
    public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;
}
