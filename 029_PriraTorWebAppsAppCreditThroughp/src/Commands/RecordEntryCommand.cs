/*
 * Request to record credit usage by an entity against a specific pool; the handler replies with
 * the new entry's Id.
 */
using MediatR;

namespace PriraTor.WebApps.AppCredit.Throughput.Commands;

public class RecordEntryCommand(Guid entityId, string entity, decimal creditCount, Guid poolId, string? pageId) : IRequest<Guid>
{
    public Guid EntityId { get; } = entityId;
    public string Entity { get; } = entity;
    public decimal CreditCount { get; } = creditCount;
    public Guid PoolId { get; } = poolId;
    public string? PageId { get; } = pageId;
}
