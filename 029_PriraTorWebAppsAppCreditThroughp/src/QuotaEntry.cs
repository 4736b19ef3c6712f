/*
 * Record of credits consumed by one entity, optionally on a page, charged to one pool. Properties
 * have private setters, so only CaptureForPool and SetMomento assign them. CaptureForPool stamps
 * each new entry with a fresh Guid and the current UTC time.
 */
using PriraTor.WebApps.AppCredit.Throughput.Momento;

namespace PriraTor.WebApps.AppCredit.Throughput;

public class QuotaEntry : IOriginator<QuotaEntryMomento>
{
    private QuotaEntry(Guid id, Guid pool, DateTime utcNow, Guid entityId, string entity, decimal units, string? pageId)
    {
        Id = id;
        PoolId = pool;
        Timestamp = utcNow;
        EntityId = entityId;
        Entity = entity;
        Units = units;
        PageId = pageId;
    }

    /// <summary>
    /// usage defaults to one credit when omitted.
    /// </summary>
    public static QuotaEntry CaptureForPool(Guid poolId, Guid entityId, string entity, string? pageId, decimal usage = 1m)
    {
        return new QuotaEntry(Guid.NewGuid(), poolId, DateTime.UtcNow, entityId, entity, usage, pageId);
    }

    public Guid Id { get; private set; }
    public Guid PoolId { get; private set; }
    public DateTime Timestamp { get; private set; }
    public Guid EntityId { get; private set; }
    public string Entity { get; private set; }
    public decimal Units { get; private set; }
    public string? PageId { get; private set; }

    /// <summary>
    /// Id is copied into the momento along with every other field.
    /// </summary>
    public QuotaEntryMomento CreateMomento()
    {
        return new QuotaEntryMomento()
        {
            Id = Id,
            PoolId = PoolId,
            Timestamp = Timestamp,
            EntityId = EntityId,
            Entity = Entity,
            Units = Units,
            PageId = PageId
        };
    }

    /// <summary>
    /// Overwrites all seven fields, including Id and Timestamp, so a restored entry matches the
    /// snapshotted one exactly.
    /// </summary>
    public void SetMomento(QuotaEntryMomento momento)
    {
        Id = momento.Id;
        PoolId = momento.PoolId;
        Timestamp = momento.Timestamp;
        Units = momento.Units;
        EntityId = momento.EntityId;
        Entity = momento.Entity;
        PageId = momento.PageId;
    }
}
