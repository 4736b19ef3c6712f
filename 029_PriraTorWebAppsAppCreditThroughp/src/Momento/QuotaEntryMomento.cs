/*
 * Plain mutable snapshot of every QuotaEntry field, filled by CreateMomento and read back by
 * SetMomento.
 */
namespace PriraTor.WebApps.AppCredit.Throughput.Momento;

public class QuotaEntryMomento
{
    public Guid Id { get; set; }
    public DateTime Timestamp { get; set; }
    public Guid EntityId { get; set; }
    public string Entity { get; set; }
    public decimal Units { get; set; }
    public Guid PoolId { get; set; }
    public string? PageId { get; set; }
}
