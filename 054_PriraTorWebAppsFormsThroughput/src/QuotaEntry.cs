/*
 * Quota entry aggregate recording one charge against a pool for a submission's page. New entries
 * come from CreateEntryForPool, and stored ones are restored through FromMomento.
 */
using PriraTor.WebApps.Common;
using PriraTor.WebApps.Forms.Throughput.Momento;

namespace PriraTor.WebApps.Forms.Throughput;

public class QuotaEntry : IOriginator<QuotaEntryMomento>
{
    public Id<QuotaEntry> Id { get; private set; }
    public Id<Pool> PoolId { get; private set; }
    public Guid SubmissionId { get; private set; }
    public DateTimeOffset Timestamp { get; private set; }
    public int Units { get; private set; }
    public string PageId { get; private set; }

    /// <summary>
    /// Left empty for FromMomento, which fills every property through SetMomento.
    /// </summary>
    private QuotaEntry()
    {
    }

    private QuotaEntry(Id<Pool> pool, Guid submissionId, DateTimeOffset timestamp, int units, string pageId)
    {
        Id = (Id<QuotaEntry>)Guid.NewGuid();
        PoolId = pool;
        SubmissionId = submissionId;
        Timestamp = timestamp;
        Units = units;
        PageId = pageId;
    }

    public static QuotaEntry CreateEntryForPool(Id<Pool> poolId, Guid submissionId, string pageId)
    {
        // Each entry costs exactly one unit and is stamped with the local time and offset at
        // creation.
        return new QuotaEntry(poolId, submissionId, DateTimeOffset.Now, 1, pageId);
    }

    public static QuotaEntry FromMomento(QuotaEntryMomento momento)
    {
        var p = new QuotaEntry();
        p.SetMomento(momento);

        return p;
    }

    public QuotaEntryMomento CreateMomento() => new()
    {
        PoolId = PoolId,
        SubmissionId = SubmissionId,
        Timestamp = Timestamp,
        Units = Units,
        PageId = PageId
    };

    public void SetMomento(QuotaEntryMomento momento)
    {
        // Copies every field, including the id, so a restored entry keeps its stored identity.
        Id = momento.Id;
        PoolId = momento.PoolId;
        SubmissionId = momento.SubmissionId;
        Timestamp = momento.Timestamp;
        Units = momento.Units;
        PageId = momento.PageId;
    }
}
