namespace PriraTor.WebApps.Forms.Throughput.Queries;

/// <summary>
/// Read-only pool view; QuotaFacade treats a pool as available while UsedQuota is below TotalQuota.
/// </summary>
public interface IPoolSummary
{
    Guid Id { get; }
    DateTime Expiry { get; }
    int TotalQuota { get; }
    int UsedQuota { get; }
}
