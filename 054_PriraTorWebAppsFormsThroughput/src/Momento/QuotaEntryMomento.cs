/*
 * Plain mutable snapshot of a quota entry, read and written by QuotaEntry's SetMomento and
 * CreateMomento.
 */
namespace PriraTor.WebApps.Forms.Throughput.Momento;

public class QuotaEntryMomento
{
    public Id<QuotaEntry> Id { get; set; }
    public Id<Pool> PoolId { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public Guid SubmissionId { get; set; }
    public int Units { get; set; }
    public string PageId { get; set; }
}
