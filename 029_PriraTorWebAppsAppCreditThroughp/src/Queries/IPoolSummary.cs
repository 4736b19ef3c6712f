/*
 * Read view of a pool: its total as an integer and its usage as decimal credits.
 */
namespace PriraTor.WebApps.AppCredit.Throughput.Queries;

public interface IPoolSummary
{
    Guid Id { get; }
    DateTime Expiry { get; }
    int TotalQuota { get; }
    decimal UsedQuota { get; }
}
